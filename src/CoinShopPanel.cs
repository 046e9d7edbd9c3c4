/*
 * Shows the coin shop, where each of three buttons buys a coin pack through ShopManager.
 * Initialize wires the buttons once. Init slides the bars in and refills the coins-still-needed
 * hint, the coin amount per pack and the localized prices. Purchases are refused with a popup when
 * the device is offline. Back or Escape returns to the game state that was active before the shop.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;

public class CoinShopPanel : PanelBase
{
    [SerializeField] private Button back;
    [SerializeField] private Button fewCoins;
    [SerializeField] private Button coinsBucket;
    [SerializeField] private Button coinsBox;

    // animations
    [SerializeField] private RectTransform top;
    [SerializeField] private RectTransform middle;
    [SerializeField] private RectTransform bottom;
    [SerializeField] private RectTransform backButton;
    [SerializeField] private TextMeshProUGUI coinNeededLabel;
    [SerializeField] private TextMeshProUGUI[] CoinShopLabels;
    [SerializeField] private TextMeshProUGUI[] PriceLabels;

    [SerializeField] private RectTransform coinLabel;
    [SerializeField] private GameObject coinNeededtransform;
    
    ProductCatalog catalog;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        back.onClick.AddListener(Back_OnClick);
        // Each lambda passes a fixed pack, so the buttons need no shared state to tell which pack
        // was chosen.
        fewCoins.onClick.AddListener(() => CoinButton_OnClick(ShopManager.ProductPack.FewCoins));
        coinsBucket.onClick.AddListener(() => CoinButton_OnClick(ShopManager.ProductPack.CoinsBucket));
        coinsBox.onClick.AddListener(() => CoinButton_OnClick(ShopManager.ProductPack.CoinsBox));
    }

    public override void Init()
    {
        base.Init();
        AnimateBars();
        CoinsLeftToSpin();
        CoinsAmountText();
        CoinPriceDisplay();
    }

    public void AnimateBars()
    {
        // The zero-duration tween snaps each bar off to the right before it slides back to 0. The
        // delays of 0, 0.1 and 0.2 seconds make top, middle and bottom arrive one after another.
        // The back button enters from the left at -200.
        top.DOAnchorPosX(1000, 0);
        top.DOAnchorPosX(0, 0.5f).SetDelay(0).SetEase(Ease.OutSine);

        middle.DOAnchorPosX(1000, 0);
        middle.DOAnchorPosX(0, 0.5f).SetDelay(0.1f).SetEase(Ease.OutSine);

        bottom.DOAnchorPosX(1000, 0);
        bottom.DOAnchorPosX(0, 0.5f).SetDelay(0.2f).SetEase(Ease.OutSine);

        backButton.DOAnchorPosX(-200, 0);
        backButton.DOAnchorPosX(0, 0.5f).SetDelay(0).SetEase(Ease.OutSine);
    }

    private void Update()
    {
        // Escape only closes the shop while the game state is Shop, so a press in another state is
        // ignored here.
        if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.CurrentGameState == GameState.Shop)
        {
            Back_OnClick();
        }
    }

    /// <summary>
    /// Buys the product, depending which button was clicked.
    /// </summary>
    /// <param name="pack">Pack.</param>
    void CoinButton_OnClick(ShopManager.ProductPack pack)
    {
        // When there is no network, BuyProduct is never called and only the no-internet popup is
        // shown.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup("ui.popup.nointernet.header",
                "ui.popup.nointernet.body", "ui.popup.nointernet.button");
        }
        else
        {
            ShopManager.Instance.BuyProduct(pack);
            // Refreshes the hint from whatever coin count StatisticsManager holds once BuyProduct
            // returns.
            CoinsLeftToSpin();
        }
    }

    /// <summary>
    /// OnClick Event for the button at the left top corner. Switch the state back to the screen the
    /// shop was opened from.
    /// </summary>
    void Back_OnClick()
    {
        UIManager.Instance.CloseModal<SettingsPanel>();
        // Leaving the shop works by setting the current state back to the stored previous state.
        GameManager.Instance.CurrentGameState = GameManager.Instance.PreviousGameState;
    }

    void CoinPriceDisplay()
    {
        // The loop index is cast to ProductPack, so the order of PriceLabels must follow the order
        // of the enum values.
        for (int i = 0; i < PriceLabels.Length; i++)
        {
            string price = ShopManager.Instance.GetLocalizedPrice((ShopManager.ProductPack)i);
            PriceLabels[i].text = price;
        }
    }

    /// <summary>
    /// Sets the amount of coins from the packs to the UI text.
    /// </summary>
    void CoinsAmountText()
    {
        for (int i = 0; i < CoinShopLabels.Length; i++)
        {
            int amount = ShopManager.Instance.GetCoinReward((ShopManager.ProductPack)i);
            string text = amount.ToString();
            string localised = LocalisationManager.Instance.GetTextByKey("ui.screen.shop.coins.amount");
            // The localized text is a format string, and the pack's coin amount fills its {0}
            // placeholder.
            CoinShopLabels[i].text = string.Format(localised, text);
        }
    }

    /// <summary>
    /// Displays the missing coins from the user. Also check if the colltectible is bought. If so, don't shows the needed coins.
    /// </summary>
    void CoinsLeftToSpin()
    {
        int actualCoins = StatisticsManager.Instance.Coins;

        // With RouletteCost 100 and 70 coins, the label shows 30. The hint appears only while
        // IsOpenedCoinsNeeded is set; otherwise it is hidden and its text is cleared.
        if (actualCoins < StatisticsManager.Instance.RouletteCost && StatisticsManager.Instance.IsOpenedCoinsNeeded)
        {
            string nededCoins = (StatisticsManager.Instance.RouletteCost - actualCoins).ToString();
            string localised = LocalisationManager.Instance.GetTextByKey("ui.screen.shop.coinsneededtext"); ;
            coinNeededLabel.text = string.Format(localised, nededCoins);
            coinNeededtransform.SetActive(true);
        }
        else
        {
            coinNeededtransform.SetActive(false);
            coinNeededLabel.text = string.Empty;
        }
    }
}

using UnityEngine;
using DG.Tweening;

/// <summary>
/// Manages everything that is neccessary for the coins display on UI.
/// </summary>
public class CoinsPanel : PanelBase
{
    [SerializeField]
    private TMPro.TextMeshProUGUI amountLabel;

    [SerializeField]
    private ParticleSystem coinsParticles;

    [SerializeField]
    private UnityEngine.UI.Button coinButton;

    /// <summary>
    /// Add the initializing funciton to the corresponding subscriber.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Init subscribes and Finish unsubscribes. The event is static, so a missed Finish keeps
        // calling this panel.
        coinButton.onClick.AddListener(CoinShopButton);
        StatisticsManager.OnCoinsChanged += StatisticsManager_OnCoinsChanged;
        amountLabel.text = StatisticsManager.Instance.Coins.ToString();
    }

    public override void Finish()
    {
        base.Finish();
        StatisticsManager.OnCoinsChanged -= StatisticsManager_OnCoinsChanged;
    }

    /// <summary>
    /// If this button is pressed the state switches from result to shop and the collectible needed popup will be deactivated.
    /// </summary>
    public void CoinShopButton()
    {
        // Entering the shop from here clears the flag, so the shop hides its coins-needed hint.
        StatisticsManager.Instance.IsOpenedCoinsNeeded = false;
        GameManager.Instance.CurrentGameState = GameState.Shop;
        UIManager.Instance.CloseModal<DistancePanel>();
    }

    /// <summary>
    /// Update the coins amount in the result panel.
    /// </summary>
    /// <param name="newCoins"></param>
    private void StatisticsManager_OnCoinsChanged(int newCoins)
    {
        // This finishes any running punch first, so the scale returns to normal before the next
        // punch and punches do not compound.
        amountLabel.rectTransform.DOComplete();
        amountLabel.rectTransform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 10, 1f);
        amountLabel.text = newCoins.ToString();
        AudioManager.PlayAudioWithKey("multiplier_coins");
        coinsParticles.Play();
    }

    protected override void Show()
    {
        base.Show();
        Rect.DOAnchorPosX(400, 0);
        Rect.DOAnchorPosX(0, 0.7f).SetEase(Ease.InOutExpo);
    }

    protected override void Hide()
    {
        // base.Hide is deferred until the slide-out ends, so the panel stays visible during the
        // bounce.
        Rect.DOAnchorPosX(400, 0.3f).SetEase(Ease.InBounce).OnComplete(base.Hide);
    }
}

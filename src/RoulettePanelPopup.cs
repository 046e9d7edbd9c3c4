using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The roulette: each opening is one spin, paid with RouletteCost or free. The prize is drawn by
/// the weights of the roulette that matches the player's coins (as ResultPanel shows it), granted
/// and shown; the button returns to the screen the roulette was opened from.
/// </summary>
public class RoulettePanelPopup : PanelPopup
{
    private const string PRIZE_KEY_COINS = "ui.popup.roulette.prize.coins";
    private const string PRIZE_KEY_TOKENS = "ui.popup.roulette.prize.tokens";
    private const string PRIZE_KEY_HEADSTARTS = "ui.popup.roulette.prize.headstarts";
    private const string PRIZE_KEY_REVIVES = "ui.popup.roulette.prize.revives";

    // Prize slots of the weights and amounts arrays.
    private const int SLOT_CHARACTER_TOKENS = 0;
    private const int SLOT_HEADSTARTS = 1;

    [SerializeField] private Button closeButton;
    [SerializeField] private TextMeshProUGUI prizeLabel;

    private bool isFreeSpin;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        closeButton.onClick.AddListener(CloseButton_OnClick);
    }

    public override void Init()
    {
        base.Init();
        Spin(isFreeSpin);
        isFreeSpin = false;
    }

    /// <summary>
    /// Opens the roulette for a spin that costs nothing.
    /// </summary>
    public void ShowFree()
    {
        isFreeSpin = true;
        GameManager.Instance.CurrentGameState = GameState.Roulette;
    }

    private void Spin(bool free)
    {
        Settings settings = OnlineSettingsManager.Settings;
        StatisticsManager statistics = StatisticsManager.Instance;

        int tier = GetRouletteIndex(statistics.Coins, settings.costInterval);
        int[] weights = new[] { settings.firstRouletteWeights, settings.secondRouletteWeights,
            settings.thirdRouletteWeights, settings.forthRouletteWeights }[tier];
        int[] amounts = new[] { settings.FirstRoulleteAmountRewards, settings.SecondRouletteAmountRewards,
            settings.ThirdRouletteAmountRewards, settings.FourtRouletteAmountRewards }[tier];

        if (!free)
        {
            statistics.Coins -= statistics.RouletteCost;
        }

        int slot = PickSlot(weights);
        int amount = amounts[slot];
        string key;
        string prize = string.Empty;
        List<ShopItemCharacter> notBought = ShopManager.Instance.NoBoughtCharacters;

        if (slot == SLOT_CHARACTER_TOKENS && notBought.Count > 0 && !RouletteManager.Instance.givingCandies)
        {
            ShopItemCharacter character = notBought[Random.Range(0, notBought.Count)];
            character.AddTokens(amount);
            key = PRIZE_KEY_TOKENS;
            prize = " " + character.LocalizedName;
        }
        else if (slot == SLOT_CHARACTER_TOKENS)
        {
            amount *= settings.tokenToCandyMultiplier;
            statistics.Coins += amount;
            key = PRIZE_KEY_COINS;
        }
        else if (slot == SLOT_HEADSTARTS)
        {
            statistics.Headstarts += amount;
            key = PRIZE_KEY_HEADSTARTS;
        }
        else
        {
            statistics.ReviveTokens += amount;
            key = PRIZE_KEY_REVIVES;
        }

        prizeLabel.text = string.Format(LocalisationManager.Instance.GetTextByKey(key), amount) + prize;
    }

    /// <summary>
    /// The roulette for the coins: below costInterval[1] the first, below [2] the second, below
    /// [3] the third, else the fourth.
    /// </summary>
    private static int GetRouletteIndex(int coins, int[] costInterval)
    {
        int index = 0;
        while (index < 3 && coins >= costInterval[index + 1])
        {
            index++;
        }
        return index;
    }

    private static int PickSlot(int[] weights)
    {
        int total = 0;
        foreach (int weight in weights)
        {
            total += weight;
        }

        int roll = Random.Range(0, total);
        int slot = 0;
        while (roll >= weights[slot])
        {
            roll -= weights[slot];
            slot++;
        }
        return slot;
    }

    private void CloseButton_OnClick()
    {
        GameManager.Instance.CurrentGameState = GameManager.Instance.PreviousGameState;
        Hide();
    }
}

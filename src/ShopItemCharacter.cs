using UnityEngine;

/// <summary>
/// A character for sale. Its tokens are kept by StatisticsManager under its ProductID; it is
/// bought (Availible) once they reach its cost from the settings.
/// </summary>
public class ShopItemCharacter : ShopItem
{
    private const string NAME_KEY_PREFIX = "character.name.";

    [SerializeField] private int id;
    [SerializeField] private CharacterType characterType;
    [SerializeField] private string productID;
    [SerializeField] private string shopItemID;
    [SerializeField] private Sprite characterImage;
    [SerializeField] private SkinComponent skinComponent;
    [SerializeField] private bool needsSpecialRotation;

    public int ID { get { return id; } }

    public CharacterType CharacterType { get { return characterType; } }

    public string ProductID { get { return productID; } }

    public string ShopItemID { get { return shopItemID; } }

    public Sprite CharacterImage { get { return characterImage; } }

    public SkinComponent SkinComponent { get { return skinComponent; } }

    public string LocalizedName
    {
        get { return LocalisationManager.Instance.GetTextByKey(NAME_KEY_PREFIX + id); }
    }

    public int CharacterTokens
    {
        get { return StatisticsManager.Instance.GetCharacterTokens(productID); }
    }

    public bool Availible
    {
        get { return CharacterTokens >= Cost; }
    }

    private int Cost
    {
        get { return OnlineSettingsManager.Settings.GetCharacterCost(id); }
    }

    /// <summary>
    /// Adds tokens up to the cost; reaching it unlocks the character.
    /// </summary>
    public void AddTokens(int amount)
    {
        SetTokens(Mathf.Min(CharacterTokens + amount, Cost));
    }

    /// <summary>
    /// Unlocks the character: its tokens become its cost.
    /// </summary>
    public void OpenCharacter()
    {
        SetTokens(Cost);
    }

    public bool NeedsSpecialRotation()
    {
        return needsSpecialRotation;
    }

    private void SetTokens(int tokens)
    {
        StatisticsManager statistics = StatisticsManager.Instance;
        statistics.ProductID = productID;
        statistics.CharacterTokens = tokens;
    }
}

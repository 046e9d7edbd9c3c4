using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces a character that the free gift just unlocked; closing it ends the gift and returns to
/// the result screen.
/// </summary>
public class NewCharacterPopUp : PanelPopup
{
    private const string TITLE_KEY = "ui.popup.newcharacter.title";

    [SerializeField] private Button closeButton;
    [SerializeField] private TextMeshProUGUI titleText;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        closeButton.onClick.AddListener(CloseButton_OnClick);
    }

    public void NewCharacterInfo(CharacterType type)
    {
        string characterName = ShopManager.Instance.GetCharacter(type).LocalizedName;
        titleText.text = LocalisationManager.Instance.GetTextByKey(TITLE_KEY) + " " + characterName;
    }

    private void CloseButton_OnClick()
    {
        // The gift popup stays open under this one; it would offer the same character again.
        UIManager.Instance.CloseModal<FreeGiftPanelPopup>();
        GameManager.Instance.CurrentGameState = GameState.Result;
        Hide();
    }
}

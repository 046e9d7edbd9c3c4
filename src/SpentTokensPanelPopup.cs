/*
 * Shows a localised confirmation popup whose title, description, button text and cost are set by
 * SetPopup, with one icon chosen by token type. Its close button only hides it. The main button
 * hides it and then runs the callback stored by the latest SetPopup. Disabling the popup clears
 * the shared popup-active flag in the statistics manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpentTokensPanelPopup : PanelPopup
{
    /// <summary>
    /// The enum value indexes icons, so Coin uses entry 0, Heart 1 and Headstart 2, and the array
    /// needs at least three entries.
    /// </summary>
    public enum TokenType
    {
        Coin,
        Heart,
        Headstart
    }
    
    [SerializeField] private Button closeButton;
    [SerializeField] private Button mainButton;
    [SerializeField] private TMPro.TextMeshProUGUI titleText;
    [SerializeField] private TMPro.TextMeshProUGUI descText;
    [SerializeField] private TMPro.TextMeshProUGUI buttonText;
    [SerializeField] private TMPro.TextMeshProUGUI quantityText;
    [SerializeField] private Image quantityIcon;
    [SerializeField] private Image buttonIcon;
    [SerializeField] private Sprite[] icons;

    private Action mainCallback;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);

        this.closeButton.onClick.AddListener(this.CloseButton_OnClick);
        this.mainButton.onClick.AddListener(this.MainButton_OnClick);
    }

    public void SetPopup(string titleKey, string titleDesc, string titleButton, String costText, TokenType type, Action buttonCallback = null)
    {
        // All four texts go through LocalizedStringOrSource, so each argument is a localisation
        // key or the text itself.
        this.titleText.text = LocalisationManager.LocalizedStringOrSource(titleKey);
        this.descText.text = LocalisationManager.LocalizedStringOrSource(titleDesc);
        this.buttonText.text = LocalisationManager.LocalizedStringOrSource(titleButton);
        this.quantityText.text = LocalisationManager.LocalizedStringOrSource(costText);
        this.quantityIcon.sprite = this.icons [(int)type];
        this.buttonIcon.sprite = this.icons [(int)type];
        // Each call replaces the earlier callback, and null leaves the main button only hiding the
        // popup.
        this.mainCallback = buttonCallback;
    }

    private void OnDisable()
    {
        // The popup-active flag is cleared whenever this popup is disabled, whichever button
        // closed it.
        StatisticsManager.Instance.IsPopUpActive = 0;
    }
    
    private void CloseButton_OnClick()
    {
        this.Hide();
    }

    private void MainButton_OnClick()
    {
        // Hiding comes first, so a callback that opens another popup runs after this one has
        // started to close.
        this.Hide();

        if (this.mainCallback != null)
        {
            this.mainCallback();
        }
    }
}

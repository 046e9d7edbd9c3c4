/*
 * A developer popup. Initialize wires the close button to Hide, and DevScreenPopUp fills the title
 * from a fixed localisation key, then lists the app version, the device model, the operating
 * system and the name of the active online settings, and finally labels the button from the key it
 * is given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Developer popup: the game's version, the device and the name of the settings in use.
/// </summary>
public class DevInfoPopUp : PanelPopup
{
    private const string TITLE_KEY = "ui.popup.devinfo.title";

    [SerializeField] private Button closeButton;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI infoText;
    [SerializeField] private TextMeshProUGUI buttonText;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        closeButton.onClick.AddListener(Hide);
    }

    public void DevScreenPopUp(string buttonKey)
    {
        titleText.text = LocalisationManager.Instance.GetTextByKey(TITLE_KEY);
        // The labels in this info block are fixed English text and are not localised.
        infoText.text = string.Format("Version: {0}\nDevice: {1}\nOS: {2}\nSettings: {3}",
            Application.version, SystemInfo.deviceModel, SystemInfo.operatingSystem, OnlineSettingsManager.Settings.Name);
        buttonText.text = LocalisationManager.LocalizedStringOrSource(buttonKey);
    }
}

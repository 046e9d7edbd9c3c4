using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a candy reward (a claimed mission's); its button closes it.
/// </summary>
public class CandyRewardPopup : PanelPopup
{
    [SerializeField] private Button mainButton;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descText;
    [SerializeField] private TextMeshProUGUI buttonText;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        mainButton.onClick.AddListener(Hide);
    }

    /// <summary>
    /// The description is shown as given, followed by the reward.
    /// </summary>
    public void SetCandyPopup(int reward, string titleKey, string description, string buttonKey)
    {
        titleText.text = LocalisationManager.LocalizedStringOrSource(titleKey);
        descText.text = description + " " + reward;
        buttonText.text = LocalisationManager.LocalizedStringOrSource(buttonKey);
    }

    private void OnDisable()
    {
        // Clears the shared popup flag however the popup was closed.
        StatisticsManager.Instance.IsPopUpActive = 0;
    }
}

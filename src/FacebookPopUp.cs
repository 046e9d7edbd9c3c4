/*
 * Offers a reward for connecting Facebook. Awake fills the localized title, subtitle and button
 * text and the candy, head start and revive counts from online settings, then switches an existing
 * ResultPanel clone to its roulette model. Closing, by button or Escape, sets the Result state,
 * evaluates missions and hides. The main button hides, evaluates missions, starts the Facebook
 * login only when the player is not logged in, and sets the Result state in both cases.
 */
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FacebookPopUp : PanelPopup {
    private const string TITLE = "ui.popup.facebook.title";
    private const string SUB_TITLE = "ui.popup.facebook.subtitle";
    private const string CONNECT_NOW = "ui.popup.facebook.connect";
    [SerializeField] protected UnityEngine.UI.Button closeButton;
    [SerializeField] protected UnityEngine.UI.Button mainButton;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI subTitle;
    [SerializeField] private TextMeshProUGUI buttonText;
    [SerializeField] private TextMeshProUGUI candyReward;
    [SerializeField] private TextMeshProUGUI headStarReward;
    [SerializeField] private TextMeshProUGUI reviveReward;
    [SerializeField] private GameObject interactableElements;
    [SerializeField] private GameObject waitElements;
    private System.Action mainCallback;

    private GameObject resultpanel;

    public override void Initialize(Transform active, Transform inactive) {
        base.Initialize(active, inactive);
        // Listeners are added here rather than in Awake, so each call to Initialize adds another
        // pair of handlers.
        closeButton.onClick.AddListener(CloseButton_OnClick);
        mainButton.onClick.AddListener(MainButton_OnClick);
    }

    private void Awake() {
        titleText.text = LocalisationManager.Instance.GetTextByKey(TITLE);
        subTitle.text = LocalisationManager.Instance.GetTextByKey(SUB_TITLE);
        buttonText.text = LocalisationManager.Instance.GetTextByKey(CONNECT_NOW);
        // Each count gets a leading X; for example, an fbRewardCandies of 3 shows "X3".
        candyReward.text = "X" + OnlineSettingsManager.Settings.fbRewardCandies.ToString();
        headStarReward.text = "X" + OnlineSettingsManager.Settings.fbRewardHeadStart.ToString();
        reviveReward.text = "X" + OnlineSettingsManager.Settings.fbRewardRevives.ToString();

        StartModel();
    }

    /// <summary>
    /// Escape does what the close button does.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            CloseButton_OnClick();
        }
    }

    private void CloseButton_OnClick() {
        GameManager.Instance.CurrentGameState = GameState.Result;
        MissionManager.Instance.Evaluate();
        Hide();
    }

    public virtual void MainButton_OnClick() {
        Hide();

        MissionManager.Instance.Evaluate();

        // The state is set right after FBLogIn returns, in the same way as in the logged-in
        // branch.
        if (!FB.IsLoggedIn) {
            FBManager.Instance.FBLogIn();
            GameManager.Instance.CurrentGameState = GameState.Result;
        } else {
            GameManager.Instance.CurrentGameState = GameState.Result;
        }
    }

    private void StartModel() {
        // The panel is found by the name Unity gives an instantiated clone, and the roulette step
        // is skipped when no such object exists.
        resultpanel = GameObject.Find("ResultPanel(Clone)");

        if(resultpanel != null) resultpanel.GetComponent<ResultPanel>().SetRouletteModel();
    }
}

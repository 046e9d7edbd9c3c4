using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start screen ("home"): play, settings, the daily challenge and the daily leaderboard.
/// </summary>
public class StartPanel : PanelBase
{
    [SerializeField] private Button playButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button dailyChallengeButton;
    [SerializeField] private Button leaderboardButton;

    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        playButton.onClick.AddListener(() => GameManager.Instance.StartRun());
        settingsButton.onClick.AddListener(() => GameManager.Instance.CurrentGameState = GameState.Settings);
        dailyChallengeButton.onClick.AddListener(() => UIManager.Instance.OpenModal<DailyChallangePopUp>().Initialize());
        leaderboardButton.onClick.AddListener(() => UIManager.Instance.OpenModal<LeaderBoardPanel>());
    }

    /// <summary>
    /// The back key on the start screen quits, unless a popup takes it.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !UIManager.Instance.HasOpenPopup)
        {
            GameManager.Instance.AndroidbackButton(GameState.TapToStart);
        }
    }
}

using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The start of the game: holds the game state and opens the panels of each state.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    /// <summary>
    /// Raised with the previous state first, then the new one.
    /// </summary>
    public static event Action<GameState, GameState> OnGameStateChanged;

    /// <summary>
    /// Seconds between a crash and the save-me offer.
    /// </summary>
    [SerializeField] private float crashDelay = 0.3f;

    private GameState currentGameState = GameState.TapToStart;
    private bool runToRecord;
    private int stateChangeFrame = -1;
    private int stateTask;

    public GameState CurrentGameState
    {
        get { return currentGameState; }
        set { ChangeState(value); }
    }

    /// <summary>
    /// The state before the current one; setting the current state again keeps it.
    /// </summary>
    public GameState PreviousGameState { get; private set; }

    public DateTime Date
    {
        get { return DateTime.Now; }
    }

    public bool IsTapToStartScreenExist { get; set; }

    void Start()
    {
        OpenPanels(currentGameState);
    }

    void OnApplicationQuit()
    {
        AnalyticsManager.Instance.LogSessionEndedEvent();
    }

    void ChangeState(GameState next)
    {
        GameState previous = currentGameState;
        if (previous != next)
        {
            PreviousGameState = previous;
        }
        currentGameState = next;
        stateChangeFrame = Time.frameCount;
        stateTask++;
        bool runEnded = next == GameState.Result && runToRecord;
        if (runEnded)
        {
            runToRecord = false;
            StatisticsManager.Instance.EndRun();
            MissionManager.Instance.Evaluate();
        }
        OpenPanels(next);
        if (OnGameStateChanged != null)
        {
            OnGameStateChanged(previous, next);
        }
        if (runEnded)
        {
            RecordRun();
        }
    }

    void OpenPanels(GameState state)
    {
        UIManager ui = UIManager.Instance;
        switch (state)
        {
            case GameState.TapToStart:
                ui.OpenMenu<StartPanel>();
                ui.OpenModal<DistancePanel>().ShowInfo();
                ui.OpenModal<CoinsPanel>();
                break;
            case GameState.Game:
                ui.CloseMenu();
                ui.CloseModal<CoinsPanel>();
                ui.OpenModal<DistancePanel>().ShowInfo();
                break;
            case GameState.Popup:
                if (runToRecord)
                {
                    ui.OpenModal<SaveMePanelPopup>();
                }
                else
                {
                    ui.OpenModal<HighscorePanelPopup>();
                }
                break;
            case GameState.Result:
                ui.OpenMenu<ResultPanel>().PresentFacebookProposal();
                ui.OpenModal<CoinsPanel>();
                ui.OpenModal<DistancePanel>().ShowInfo();
                break;
            case GameState.Shop:
                ui.OpenMenu<CoinShopPanel>();
                break;
            case GameState.Roulette:
                ui.CloseModal<CoinsPanel>();
                ui.OpenModal<RoulettePanelPopup>();
                break;
            case GameState.Settings:
                ui.CloseModal<DistancePanel>();
                ui.CloseModal<CoinsPanel>();
                ui.OpenMenu<SettingsPanel>();
                break;
            case GameState.FacebookIncentive:
                ui.OpenModal<FacebookPopUp>();
                break;
        }
    }

    /// <summary>
    /// The run, counted when it ended, is shown: its score, the mission evaluated, and a new high
    /// score celebrated over the result screen.
    /// </summary>
    void RecordRun()
    {
        StatisticsManager stats = StatisticsManager.Instance;
        stats.LastScore = stats.Score;
        Mission mission = MissionManager.Instance.CurrentMission;
        AnalyticsManager.Instance.LogEndOfRunEvent(stats.Score, mission != null ? mission.Description : null,
            Enum.GetName(typeof(CharacterType), stats.CurrentCharacterID));
        if (stats.IsNewHighScore)
        {
            ChangeState(GameState.Popup);
        }
    }

    /// <summary>
    /// Starts a run from the start screen or the result screen.
    /// </summary>
    public void StartRun()
    {
        LevelManager.Instance.ResetLevel();
        StatisticsManager.Instance.StartRun();
        runToRecord = true;
        ChangeState(GameState.Game);
    }

    /// <summary>
    /// A run with a headstart, which HeadstartManager has already begun.
    /// </summary>
    public void HeadRestart()
    {
        StartRun();
    }

    /// <summary>
    /// Back to the start screen, with the level and character set up anew.
    /// </summary>
    public void RestartGame()
    {
        runToRecord = false;
        LevelManager.Instance.ResetLevel();
        ChangeState(GameState.TapToStart);
    }

    /// <summary>
    /// The character crashed: after a short delay the save-me offer opens.
    /// </summary>
    public void Crash()
    {
        int task = ++stateTask;
        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            if (task == stateTask)
            {
                ChangeState(GameState.Popup);
            }
        }, crashDelay);
    }

    /// <summary>
    /// Skips the wait before the next state.
    /// </summary>
    public void StopGameStateTask()
    {
        if (currentGameState == GameState.Game && runToRecord && LevelManager.Instance.Character.IsCrashed)
        {
            ChangeState(GameState.Popup);
        }
    }

    /// <summary>
    /// The run goes on after a revive.
    /// </summary>
    public void SaveGame()
    {
        ChangeState(GameState.Game);
    }

    /// <summary>
    /// The device's back button: the result and settings screens go to the start screen, the start
    /// screen quits. A press that already changed the state this frame, or one over a popup, does
    /// nothing more.
    /// </summary>
    public void AndroidbackButton(GameState state)
    {
        if (stateChangeFrame == Time.frameCount || state != currentGameState || UIManager.Instance.HasOpenPopup)
        {
            return;
        }
        switch (state)
        {
            case GameState.Result:
                RestartGame();
                break;
            case GameState.Settings:
                UIManager.Instance.CloseMenu();
                ChangeState(GameState.TapToStart);
                break;
            case GameState.TapToStart:
                Application.Quit();
                break;
        }
    }

    /// <summary>
    /// The day's best score goes on the daily leaderboard.
    /// </summary>
    public void UpdateDailyChallenge(int score)
    {
        FacebookUser user = FBManager.Instance.FBUser;
        user.score = score;
        if (user.fbldb != null)
        {
            user.fbldb.Initialize(user);
        }
        if (FB.IsLoggedIn)
        {
            FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", score.ToString() } });
        }
    }
}

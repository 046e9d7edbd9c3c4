using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System;

/// <summary>
/// Handles the distance panel that informs user about the current progress in stage.
/// </summary>
public class DistancePanel : PanelBase
{
    /// <summary>
    /// This is TextMeshPro rich text: a spacer, then "x2" in a specific font, material and colour.
    /// </summary>
    const string MULTIPLIER_TEXT = "<space=1.2em><font=\"BOONTOOK-MON-ULTRA SDF\" material=\"BOONTOOK-MON-ULTRA SDF Underlay Yellow\"><color=#FEF135FF>x2</font>";
    private Camera WorldCamera;

    [Header("Score")]
    [SerializeField] private TextMeshProUGUI distanceLabel;
    [SerializeField] private TextMeshProUGUI scorePointsLabel;
    [SerializeField] private Transform scorePointsLabelTransform;
    [SerializeField] private GameObject scorePointsLabelGameObject;

    [Header("Effects+Scales")]
    [SerializeField] private RectTransform scoreTransform;
    [SerializeField] private RectTransform missionComplete;
    [SerializeField] private ParticleSystem particleMission;
    private StatisticsManager statisticsManager;

    [Header("Display Level")]
    [SerializeField] private Image levelProgress;
    [SerializeField] private TextMeshProUGUI levelLabel;
    [SerializeField] private RectTransform LevelDisplayTransform;
    private int levelExperience;
    private int currentExperience;

    public static event Action UnpauseOnScreenTapped;

    private bool previousMultiplier;
    private int previousScore;
    private bool delay;

    [SerializeField] private float scaleScoreTweenerDelay = 0.3f;

    /// <summary>
    /// Binds instance, UI elements and subscribes handlers.
    /// </summary>
    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        statisticsManager = StatisticsManager.Instance;
        // This takes the second entry of Camera.allCameras, so at least two enabled cameras must
        // exist here.
        WorldCamera = Camera.allCameras[1];
    }

    /// <summary>
    /// Subscribe handlers.
    /// </summary>
    void OnEnable()
    {
        DisplayLevel();
        distanceLabel.text = string.Empty;
        // Handlers are attached on enable and detached on disable, so a hidden panel receives no
        // distance or mission events.
        StatisticsManager.OnDistanceChange += StatisticsManager_OnDistanceChanged;
        StatisticsManager.OnMissionCompleted += DisplayMissionComplete;
        
    }
    /// <summary>
    /// Unsubscribe handlers.
    /// </summary>
    void OnDisable()
    {
        StatisticsManager.OnDistanceChange -= StatisticsManager_OnDistanceChanged;
        StatisticsManager.OnMissionCompleted -= DisplayMissionComplete;

    }

    /// <summary>
    /// Updates the level display outside of the game state.
    /// </summary>
    void Update()
    {
        // This is called every frame outside gameplay. DisplayLevel itself acts only while the
        // current state differs from the previous state.
        if (GameManager.Instance.CurrentGameState != GameState.Game)
        {
            DisplayLevel();
        }
    }

    /// <summary>
    /// Animates panel displaying.
    /// </summary>
    public void ShowInfo()
    {
        if (GameManager.Instance.CurrentGameState == GameState.Game || GameManager.Instance.CurrentGameState == GameState.Pause)
        {
            scoreTransform.gameObject.SetActive(true);
            LevelDisplayTransform.gameObject.SetActive(false);
        }
        else
        {
            scoreTransform.gameObject.SetActive(false);
            LevelDisplayTransform.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Animates panel displaying.
    /// </summary>
    public void HideInfo()
    {
        Hide();
    }
    /// <summary>
    /// Animates panel displaying.
    /// </summary>
    protected override void Show()
    {
        base.Show();
        if (GameManager.Instance.CurrentGameState == GameState.Game || GameManager.Instance.CurrentGameState == GameState.Pause)
        {
            scoreTransform.gameObject.SetActive(true);
            scoreTransform.DOAnchorPosY(-100, 0);
            scoreTransform.DOAnchorPosY(0, 0.15f);
            LevelDisplayTransform.gameObject.SetActive(false);
        }
        else
        {
            scoreTransform.gameObject.SetActive(false);
            LevelDisplayTransform.gameObject.SetActive(true);
            LevelDisplayTransform.DOAnchorPosY(-75, 0);
            LevelDisplayTransform.DOAnchorPosY(-50, 0.15f);
        }
    }

    /// <summary>
    /// Animates panel hiding.
    /// </summary>
    protected override void Hide()
    {
        scoreTransform.DOAnchorPosY(-100, 0);
        // Both the score tween and the level tween call base.Hide when they finish.
        scoreTransform.DOAnchorPosY(0, 0.1f).OnComplete(base.Hide);
        scoreTransform.gameObject.SetActive(false);

        LevelDisplayTransform.DOAnchorPosY(-200, 0);
        LevelDisplayTransform.DOAnchorPosY(100, 0.1f).OnComplete(base.Hide);
        LevelDisplayTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// This method instantiates the score points label from a given position.
    /// </summary>
    /// <param name="scorePoints">Score points.</param>
    public void InstantiateScorePoints(int scorePoints, Vector3 originalPosition)
    {
        // Passing true also fires the pending OnComplete, so points from an unfinished flight are
        // credited before a new flight starts.
        scorePointsLabelTransform.DOComplete(true);

        scorePointsLabelGameObject.SetActive(true);
        string score = StatisticsManager.Instance.IsMultiplierActive ? scorePoints + " <color=\x23FFBA00FF>x2</color>" : scorePoints.ToString();
        scorePointsLabel.text = score;

        // These fixed offsets map the pickup position to the spot where the label starts.
        originalPosition.x -= 3.35f;
        originalPosition.y = originalPosition.y / 2f + 100f;
        scorePointsLabelTransform.position = originalPosition;

        Vector3 destinationPosition = scoreTransform.position;
        destinationPosition.x -= 0.6f;

        scorePointsLabelTransform
            .DOMove(destinationPosition, 1f)
            .OnComplete(() =>
            {
                scorePointsLabelGameObject.SetActive(false);
                BounceScore(0.5f);
                // Points are added only when the label reaches the score, so a flight cut short by
                // DOComplete still credits them.
                StatisticsManager.Instance.PointsPickupsSession += scorePoints;
            });
    }
    /// <summary>
    /// Score bouncing in case of new maximum.
    /// </summary>
    public void BounceScore(float bounceFactor)
    {
        scoreTransform.DOComplete();

        scoreTransform.DOPunchScale(new Vector3(bounceFactor, bounceFactor, 1f), 0.3f, 10, 1f);
    }

    /// <summary>
    /// Displays the level and the according experience bar on the main menu.
    /// </summary>
    void DisplayLevel()
    {
        if (GameManager.Instance.CurrentGameState != GameManager.Instance.PreviousGameState)
        {
            levelLabel.text = string.Format(LocalisationManager.LocalizedStringOrSource("ui.startpanel.level"), StatisticsManager.Instance.CurrentLevelFromTotalExperience);
            currentExperience = StatisticsManager.Instance.CurrentLevelExperience;
            // For example, at level 4 this is 36 + 16 = 52.
            levelExperience = 36 + StatisticsManager.Instance.CurrentLevelFromTotalExperience * StatisticsManager.Instance.CurrentLevelFromTotalExperience;
            levelProgress.fillAmount = ((float)currentExperience + levelExperience) / levelExperience;
        }
    }

    /// <summary>
    /// Sets the gameobjects active depending on the isActive boolean.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    /// <param name="objects">Objects.</param>
    void SetActiveForGameObjects(bool isActive, params GameObject[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(isActive);
        }
    }

    /// <summary>
    /// Displays the point from the results state.
    /// </summary>
    /// <param name="prevState">Previous state.</param>
    void ResultState(GameState prevState)
    {
        if (prevState == GameState.Game || prevState == GameState.Popup)
        {
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                scoreTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 1f), 0.2f, 10, 1f);
                if (StatisticsManager.Instance.GamesCount > 1)
                {
                    SoundManager.Instance.Play("multiplier_coins", false);
                }
            }, scaleScoreTweenerDelay);
        }
    }

    /// <summary>
    /// Bounces score if current score is maximum.
    /// </summary>
    /// <param name="currentScore">Current score.</param>
    void BounceScoreIfNeeded(int currentScore)
    {
        // The score bounces at each multiple of 100, such as 100 or 200, and never at 0.
        if (currentScore > 0 && currentScore % 100 == 0)
        {
            BounceScore(0.2f);
        }
    }

    /// <summary>
    /// Calls method to stop going to next state immediately.
    /// </summary>
    void SkipButton_OnClick()
    {
        GameManager.Instance.StopGameStateTask();
    }

    /// <summary>
    /// Sets distance label.
    /// </summary>
    /// <param name="distance">Distance.</param>
    void StatisticsManager_OnDistanceChanged(int distance)
    {
        distanceLabel.text = string.Empty;
        if (distance == 0)
        {
            return;
        }

        distanceLabel.text = distance.ToString();
        // A repeated value does not bounce again, so a distance that stays on 100 bounces once.
        if (previousScore != distance)
        {
            BounceScoreIfNeeded(distance);
        }
        previousScore = distance;
    }

    /// <summary>
    /// Displays the mission compeleted for a given time
    /// </summary>
    /// <param name="b">if set to <c>true</c> [b].</param>
    void DisplayMissionComplete(bool b)
    {
        if (b)
        {
            // The banner slides in to -52, then slides back to 57 after 2 seconds. Calls with
            // false do nothing.
            missionComplete.DOAnchorPosY(-52, 0.5f);
            particleMission.Play();
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {

                missionComplete.DOAnchorPosY(57, 0.5f);

            }, 2);
        }
        else
        {
            return;
        }
    }
}

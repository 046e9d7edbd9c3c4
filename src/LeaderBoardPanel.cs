/*
 * Shows the daily-challenge leaderboard: Facebook friends plus the player when logged in,
 * otherwise fake users plus the player, each as an instantiated row under playerParent. Initialize
 * sets labels and builds the user list and rows. Init re-sorts users, reorders rows by score,
 * updates the chest, checks the daily reward and shows the login button only when logged out.
 * Update refreshes the countdown every frame and treats Escape as close. The gameManager field
 * cached in Start is used by TimeSetter and SetAfterDailyScreen.
 */
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardPanel : PanelPopup {

    [SerializeField] protected UnityEngine.UI.Button closeButton;
    [SerializeField] protected UnityEngine.UI.Button mainButton;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI fbButton;
    [SerializeField] private TextMeshProUGUI timerLabel;
    [SerializeField] private GameObject playerData;
    [SerializeField] private GameObject rivalsDataObject;
    [SerializeField] private RectTransform playerParent;
    [SerializeField] private GameObject opnenedChest;
    [SerializeField] private GameObject closedChest;

    private System.Action mainCallback;
    private GameManager gameManager;
    private int rivalsNum = 3;
    private List<FacebookUser> allUsers;
    [Header("List of FBusers Object")]
    public List<FBFriendLeaderboardObject> fakeFBFriendsLeaderboardObjects;
    private int myIndex;

    public override void Initialize(Transform active, Transform inactive) {
        base.Initialize(active, inactive);
        closeButton.onClick.AddListener(CloseButton_OnClick);
        mainButton.onClick.AddListener(MainButton_OnClick);

        SetLeaderBoardPopup();

        SortFakeFriends();
        SetupPlayerobjects();
    }

    public override void Init() {
        base.Init();

        SortFakeFriends();
        SortPrefabs();
        MovePrefabs();
        SetChest();

            GiveReward();
        
        if (FB.IsLoggedIn) {
            mainButton.gameObject.SetActive(false);
        } else {
            mainButton.gameObject.SetActive(true);
        } 
    }

    private void Start() {
        gameManager = GameManager.InstanceIfExist;
    }

    public void SetLeaderBoardPopup() {
        title.text = LocalisationManager.Instance.GetTextByKey("ui.popup.fbleaderboard.title");
        fbButton.text = LocalisationManager.Instance.GetTextByKey("ui.popup.fbleaderboard.mainbutton");
    }

    private void Update() {
        TimeSetter();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            CloseButton_OnClick();
        }
    }

    private void CloseButton_OnClick() {
        SetAfterDailyScreen();
        MissionManager.Instance.Evaluate();
        Hide();
    }

    public virtual void MainButton_OnClick() {
        Hide();

        MissionManager.Instance.Evaluate();

        if (!FB.IsLoggedIn) {
            FBManager.Instance.FBLogIn();
            SetAfterDailyScreen();
        } else {
            SetAfterDailyScreen();
        }
    }

    private void SetAfterDailyScreen() {
        // Keeps TapToStart when the board was opened from the start screen; every other state
        // becomes Result.
        if (gameManager.CurrentGameState == GameState.TapToStart) {
            gameManager.CurrentGameState = GameState.TapToStart;
        } else {
            gameManager.CurrentGameState = GameState.Result;
        }
    }

    private void SetupPlayerobjects() {
        for (int i = 0; i < allUsers.Count; i++) {
            // The player's row uses the playerData prefab and all others use rivalsDataObject.
            // indexOfMyCharacter is recomputed with IndexOf on each pass.
            GameObject rival = Instantiate(i == indexOfMyCharacter ? playerData : rivalsDataObject);
            rival.transform.SetParent(playerParent, false);
            rival.transform.localScale = Vector3.one;
            rival.transform.localRotation = Quaternion.identity;
            rival.GetComponent<FBFriendLeaderboardObject>().Initialize(allUsers[i]);
            fakeFBFriendsLeaderboardObjects.Add(rival.GetComponent<FBFriendLeaderboardObject>());
        }
    }

    public void SortFakeFriends() {
        if (FB.IsLoggedIn) {
            FBManager.Instance.CheckFBUsersAvailability();
            allUsers = new List<FacebookUser>(FBManager.Instance.elegibleFBusers);
            // Adds the player, then sets the score before sorting, so ranking uses today's
            // DailyScore.
            allUsers.Add(FBManager.Instance.FBUser);
            FBManager.Instance.FBUser.score = StatisticsManager.Instance.DailyScore;
            myIndex = indexOfMyCharacter;
            // Sorting is descending, so scores 40, 90 and 60 become 90, 60, 40. The player's
            // DailyScore is ranked among them.
            allUsers = allUsers.OrderByDescending(i => i.score).ToList();
            DestroyPlayerObjects();
            SetupPlayerobjects();
        } else {
            allUsers = new List<FacebookUser>(FBManager.Instance.fakeFBUsers);
            allUsers = allUsers.OrderByDescending(i => i.score).ToList();
            // The player is appended after sorting, so in this branch the player is always the
            // last entry, whatever the score.
            allUsers.Add(FBManager.Instance.FBUser);
            // myIndex is only written to the log.
            myIndex = indexOfMyCharacter;
        }

        Debug.Log(myIndex);
    }

    public void SortPrefabs() {
        // Rows are sorted ascending by score, for example 10, 50, 30 becoming 10, 30, 50.
        fakeFBFriendsLeaderboardObjects = new List<FBFriendLeaderboardObject>(fakeFBFriendsLeaderboardObjects.OrderBy(i => i.score).ToList());
    }

    public void MovePrefabs() {
        foreach (var item in fakeFBFriendsLeaderboardObjects) {
            if (item != null) {
                // Each row in turn moves to the first sibling position, so the last one, with the
                // highest score, ends up on top, giving the order 50, 30, 10.
                item.transform.SetAsFirstSibling();
            }
        }
    }

    private int indexOfMyCharacter {
        // Returns -1 when the player's object is not in allUsers.
        get { return allUsers.IndexOf(FBManager.Instance.FBUser); }
    }

    private void TimeSetter() {
        int timeValue = 0;

        // A negative interval means the reset time has passed. The daily score, the game manager's
        // challenge value and the completion flag are reset, and the timer shows zero.
        if (StatisticsManager.Instance.LastDailyChallengeInterval.TotalSeconds < 0) {
            timeValue = 0;
            StatisticsManager.Instance.DailyScore = 0;
            gameManager.UpdateDailyChallenge(0);
            StatisticsManager.Instance.IsDailyChallengeCompleted = false;
            StatisticsManager.Instance.ResetDailyChallenge();
        } else {
            timeValue = (int)StatisticsManager.Instance.LastDailyChallengeInterval.TotalSeconds;
        }

         // The time is split into whole hours, minutes and seconds; for example, 3725 seconds
         // gives 1, 2 and 5.
         var hours = timeValue / 60 / 60;
         var minuts = (timeValue - (hours*60*60)) / 60;
         var seconds = timeValue - (hours * 60 * 60) - (minuts * 60);

        System.TimeSpan time = new System.TimeSpan(hours, minuts, seconds);
        // The colons are escaped for the TimeSpan custom format, so the example shows "01:02:05".
        timerLabel.text = string.Format("{0:hh\\:mm\\:ss}", time);
    }

    private void SetChest() {
        if (StatisticsManager.Instance.IsDailyChallengeCompleted) {
            opnenedChest.SetActive(true);
            closedChest.SetActive(false);
        } else {
            opnenedChest.SetActive(false);
            closedChest.SetActive(true);
        }
    }

    private void GiveReward() {
        List<FacebookUser> tmpallUsers = new List<FacebookUser>(allUsers);
        // Removing the player's entry leaves the other users in descending order, so index 0 is
        // the best rival.
        tmpallUsers.RemoveAt(indexOfMyCharacter);

        // The reward is granted once per challenge, when the best rival scores below the player's
        // fbldb score, the challenge is not yet completed and the leaderboard has been shown.
        // Setting IsDailyChallengeCompleted blocks a second grant.
        if (tmpallUsers[0].score < allUsers[indexOfMyCharacter].fbldb.score && !StatisticsManager.Instance.IsDailyChallengeCompleted && StatisticsManager.Instance.IsLeaderBoardShown) {
            StatisticsManager.Instance.Coins += OnlineSettingsManager.Settings.DailyChallengeCandyReward;
            StatisticsManager.Instance.Headstarts += OnlineSettingsManager.Settings.DailyChallengeHeadStartReward;
            StatisticsManager.Instance.ReviveTokens += OnlineSettingsManager.Settings.DailyChallengeReviveReward;
            StatisticsManager.Instance.IsDailyChallengeCompleted = true;
            SetChest();
        } 
    }

    private void DestroyPlayerObjects() {
        foreach (var item in fakeFBFriendsLeaderboardObjects) {
            if (item != null) {
                Destroy(item.gameObject);
            }
        }
        // Clearing the list after destroying the rows keeps SetupPlayerobjects from appending to
        // stale entries.
        fakeFBFriendsLeaderboardObjects.Clear();
    }
}

/*
 * Exercises the settings, popup, leaderboard, Facebook, analytics and cloud-save flows. Each test
 * starts from a freshly built scene with no saved progress. Tests drive the game by button names
 * and read results back from Screen, from StatisticsManager or from files under the test's data
 * folder. A few swap Console.Out to count log lines and then restore it. Some call Restart to act
 * as a new launch that keeps saved progress but clears the game's static events and settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using com.veltano.android;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Game.Tests
{
    public class MetaTests : GameFixture
    {
        /// <summary>
        /// A single tap turns each switch off, so all three start on in a fresh game; a second tap
        /// on Sound turns it back on.
        /// </summary>
        [Fact]
        public void SettingsSwitchesFlipStateAndLabels()
        {
            Tap("settingsButton");
            Tap("Sound");
            Tap("Music");
            Tap("Notify");
            Assert.False(AudioManager.Instance.IsSoundsEnabled);
            Assert.False(AudioManager.Instance.IsMusicEnabled);
            Assert.False(NotifyManager.Instance.IsLocalNotificationsEnable);
            // The sound switch is also persisted, as 0 under SoundsEnabled.
            Assert.Equal(0, PlayerPrefs.GetInt("SoundsEnabled"));
            Assert.Contains("SoundLabel: SOUND: OFF", Screen);
            Assert.Contains("MusicLabel: MUSIC: OFF", Screen);
            Assert.Contains("NotifyLabel: NOTIFICATIONS: OFF", Screen);
            // Console output is captured only around the one Play call: with sounds off, nothing
            // naming the clip may be written.
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            SoundManager.Instance.Play("no_money");
            Console.SetOut(console);
            Assert.DoesNotContain("no_money", output.ToString());
            Tap("Sound");
            Assert.True(AudioManager.Instance.IsSoundsEnabled);
            Assert.Contains("SoundLabel: SOUND: ON", Screen);
        }

        [Fact]
        public void RestoreIsAskedAgainUntilItSucceeds()
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // The finally puts the console back even when an assertion fails, so later tests still
            // write to the real output.
            try
            {
                Tap("settingsButton");
                Tap("Restore");
                // Lines containing "Universal callback" count the store's answers. The first
                // restore is answered unpaid, the fixture's default, and leaves the flag false, so
                // the next tap must ask again.
                int answers = Regex.Matches(log.ToString(), "Universal callback").Count;
                Assert.False(Stats.IsPurchaseRestored);
                StoreManger.AnswerPaid(true);
                Tap("Restore");
                Assert.True(Regex.Matches(log.ToString(), "Universal callback").Count > answers);
                Assert.True(Stats.IsPurchaseRestored);
                answers = Regex.Matches(log.ToString(), "Universal callback").Count;
                // Once a paid answer has restored the purchase, a further tap must not reach the
                // store at all.
                Tap("Restore");
                Assert.Equal(answers, Regex.Matches(log.ToString(), "Universal callback").Count);
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void FourTapsOnVersionOpenDeveloperPopup()
        {
            // Three taps on the version label must not open the developer popup; the fourth does,
            // showing the app version, the device model and the online settings' name.
            Tap("settingsButton");
            for (int i = 0; i < 3; i++)
            {
                Tap("version");
            }
            Assert.DoesNotContain("[DevInfoPopUp]", Screen);
            Tap("version");
            string screen = Screen;
            Assert.Contains("[DevInfoPopUp]", screen);
            Assert.Contains("Version: " + Application.version, screen);
            Assert.Contains("Device: " + SystemInfo.deviceModel, screen);
            Assert.Contains("Settings: " + OnlineSettingsManager.Settings.Name, screen);
        }

        [Fact]
        public void BackAfterOneVersionTapLeavesSettings()
        {
            // One version tap, short of the four needed, must not change where back goes: it still
            // leaves settings for the start screen.
            Tap("settingsButton");
            Tap("version");
            Commands.Back();
            Assert.Equal(GameState.TapToStart, State);
        }

        [Fact]
        public void NewHighScoreShowsPopupOverResultAndCloseReturnsToResult()
        {
            // A ten-second run beats the empty saved best. After the save-me offer is closed, the
            // high-score popup shows over the result panel with 10, and closing it leaves only the
            // result.
            PlayAndCrash(10f);
            Tap("closeButton");
            string screen = Screen;
            Assert.Contains("[ResultPanel]", screen);
            Assert.Contains("[HighscorePanelPopup]", screen);
            Assert.Contains("highScoreLabel: 10", screen);
            Tap("closeButton");
            Assert.Equal(GameState.Result, State);
            Assert.DoesNotContain("[HighscorePanelPopup]", Screen);
        }

        [Fact]
        public void HighScoreShareWritesTheImage()
        {
            // Sharing from the high-score popup must write exactly one share_image.png below the
            // data folder's shared directory (Single fails on none or several). Its first four
            // bytes must be the PNG signature.
            PlayAndCrash(10f);
            Tap("closeButton");
            Tap("shareButton");
            string shared = Path.Combine(DataPath, "shared");
            Assert.True(Directory.Exists(shared), "nothing shared");
            byte[] png = File.ReadAllBytes(Directory.GetFiles(shared, "share_image.png", SearchOption.AllDirectories).Single());
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4).ToArray());
        }

        [Fact]
        public void DailyChallengeButtonShowsMissionAndTimer()
        {
            // The back key before the popup is built closes it.
            Host.Tap(Commands.Buttons().Find(b => b.name == "dailyChallengeButton"));
            // Escape is pressed before any time runs after the tap; the half-second run that
            // follows must log no errors.
            Host.PressKey(KeyCode.Escape);
            Host.Run(0.5f);
            Assert.Empty(Host.Errors);
            // Tapped again normally, the popup shows the active-daily text and a timer just under
            // a day, after the localised daily prefix.
            Tap("dailyChallengeButton");
            string screen = Screen;
            Assert.Contains("[DailyChallangePopUp]", screen);
            Assert.Contains("descText: " + LocalisationManager.Instance.GetTextByKey("ui.popup.activedaily"), screen);
            Assert.Matches("timerLabel: " + LocalisationManager.Instance.GetTextByKey("ui.popup.daily") + @"23:59:\d\d", screen);
            Transform content = Editor.Get<Transform>(UIManager.Instance.GetModal<DailyChallangePopUp>(), "content");
            // One child is expected under content for each unit of the saved mission's last
            // objective value.
            Assert.Equal((int)DailyChallengeManager.Instance.SavedMission.Objectives.Last().Value, content.childCount);
        }

        [Fact]
        public void LeaderboardRanksByScoreAndRewardsOncePerDay()
        {
            Settings settings = OnlineSettingsManager.Settings;
            // The best is set to the settings' daily minimum before a 305-second run. Counters are
            // read after the crash but before the save-me offer is closed. Closing it opens the
            // leaderboard and must add each daily reward once.
            Stats.HighScore = settings.minimumScoreToDaily;
            PlayAndCrash(305f);
            int coins = Stats.Coins, headstarts = Stats.Headstarts, revives = Stats.ReviveTokens;
            Tap("closeButton");
            Assert.Contains("[LeaderBoardPanel]", Screen);
            Transform rows = Editor.Get<RectTransform>(UIManager.Instance.GetModal<LeaderBoardPanel>(), "playerParent");
            List<int> scores = rows.GetComponentsInChildren<FBFriendLeaderboardObject>().Select(r => r.score).ToList();
            // Rows must be in descending score order, with the player's daily score first.
            Assert.Equal(scores.OrderByDescending(s => s), scores);
            Assert.Equal(Stats.DailyScore, scores[0]);
            Assert.Equal(coins + settings.DailyChallengeCandyReward, Stats.Coins);
            Assert.Equal(headstarts + settings.DailyChallengeHeadStartReward, Stats.Headstarts);
            Assert.Equal(revives + settings.DailyChallengeReviveReward, Stats.ReviveTokens);

            // Leaving through the popups to the start screen and opening the leaderboard again the
            // same day must pay nothing more.
            Tap("closeButton");
            Tap("closeButton");
            Tap("HomeButton");
            coins = Stats.Coins;
            Tap("leaderboardButton");
            Assert.Contains("[LeaderBoardPanel]", Screen);
            Assert.Equal(coins, Stats.Coins);
        }

        [Fact]
        public void FriendsFromTheFileReachLeaderboardAndStripWithPictures()
        {
            // The data folder's facebook.json supplies two friends, Ann at 40 and Bob at 70.
            File.WriteAllText(Path.Combine(DataPath, "facebook.json"), "{'friends': [{'id': '2', 'name': 'Ann', 'score': 40}, {'id': '3', 'name': 'Bob', 'score': 70}]}");
            // The first leaderboard visit logs in through mainButton; the second lists Bob, then
            // Ann, then the player's 0.
            Tap("leaderboardButton");
            Tap("mainButton");
            Tap("leaderboardButton");
            Assert.Matches(@"scoretext: 70\s+nameText: Bob\s+scoretext: 40\s+nameText: Ann\s+scoretext: 0\s", Screen);
            Tap("closeButton");
            // After a run the result screen's strip shows Ann's 40 before Bob's 70, the reverse of
            // the leaderboard.
            FinishRun();
            Assert.Matches(@"scoretext: 40\s+nameText: Ann\s+scoretext: 70\s+nameText: Bob", Screen);
            foreach (FBFriendLeaderboardObject row in FBLeaderboardManager.Instance.fbFriends)
            {
                // Each friend row's picture must hold a sprite whose texture is 50 pixels wide.
                Assert.Equal(50, Editor.Get<UnityEngine.UI.Image>(row, "picture").sprite.texture.width);
            }
        }

        [Fact]
        public void FacebookIncentiveLogInRewardsOnce()
        {
            Settings settings = OnlineSettingsManager.Settings;
            // The pineapple's points still fly at the crash, yet count for the session's best.
            Tap("playButton");
            Commands.Wait(3f);
            Commands.Pickup("Pineapple");
            Commands.Hit();
            // These two closes dismiss the save-me offer and the new high score's popup, as
            // FinishRun does. PlayButton is the result screen's replay; playButton is the start
            // screen's.
            Tap("closeButton");
            Tap("closeButton");
            Tap("PlayButton");
            Commands.Wait(5f);
            Commands.Hit();
            Tap("closeButton");
            Assert.Contains("[FacebookPopUp]", Screen);
            // Counters are read while the Facebook popup is shown; mainButton logs in and must add
            // each Facebook reward from the settings.
            int coins = Stats.Coins, headstarts = Stats.Headstarts, revives = Stats.ReviveTokens;
            Tap("mainButton");
            Assert.True(FB.IsLoggedIn);
            Assert.Equal(coins + settings.fbRewardCandies, Stats.Coins);
            Assert.Equal(headstarts + settings.fbRewardHeadStart, Stats.Headstarts);
            Assert.Equal(revives + settings.fbRewardRevives, Stats.ReviveTokens);

            // The next launch starts logged out; logging in from the leaderboard gives nothing more.
            Restart(true);
            Tap("leaderboardButton");
            Tap("mainButton");
            Assert.True(FB.IsLoggedIn);
            // Coins stay at the value after the first reward, so the log-in reward is paid only
            // once across launches.
            Assert.Equal(coins + settings.fbRewardCandies, Stats.Coins);
        }

        [Fact]
        public void RunEndingThroughFacebookIncentiveShowsItsOwnMission()
        {
            // The onboarding count is saved before Restart so the relaunched game loads it.
            Stats.OnboardingCount = 4;
            Restart(true);
            Stats.HighScore = OnlineSettingsManager.Settings.minimumScoreToDaily;
            PlayAndCrash(10f);
            Tap("closeButton");
            // Back after the save-me offer must stay on the result screen rather than going to the
            // start screen.
            Commands.Back();
            Assert.Equal(GameState.Result, State);
            Tap("PlayButton");
            // The cheese is picked up at the very start of the replay, with no wait.
            Commands.Pickup("Cheese");
            Commands.Hit();
            Tap("closeButton");
            Assert.Contains("[FacebookPopUp]", Screen);
            // Closing the Facebook popup with back must land on the result screen, with the
            // mission's claim button offered.
            Commands.Back();
            Assert.Equal(GameState.Result, State);
            Assert.Contains("MissionClaimButton", Screen);
        }

        [Fact]
        public void GenericPopupMainButtonHidesAndRunsCallback()
        {
            int calls = 0;
            // The popup is opened directly through UIManager; mainButton must close it and run the
            // callback exactly once.
            UIManager.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup("Title", "Body", "OK", () => calls++);
            Assert.Contains("descText: Body", Screen);
            Tap("mainButton");
            Assert.Equal(1, calls);
            Assert.DoesNotContain("[GenericPanelPopup]", Screen);
        }

        [Fact]
        public void AnalyticsEventsBeforeSetupAreSentOnceSetupEnds()
        {
            // Restart(false) builds the scene without running time, so setup has not finished when
            // the event is logged.
            Restart(false);
            AnalyticsManager.Instance.LogEvent("QueuedEvent", new Dictionary<string, object> { { "Level", 3 } });
            string events = Path.Combine(Application.temporaryCachePath, "events.jsonl");
            // The event must not be in events.jsonl yet, whether or not the file exists.
            Assert.False(File.Exists(events) && File.ReadAllText(events).Contains("QueuedEvent"));
            Host.Run(1f);
            // After a second of running, exactly one line carries the event. Its integer parameter
            // is written as the string "3", and the session-start event appears too.
            string line = File.ReadAllLines(events).Single(l => l.Contains("\"QueuedEvent\""));
            Assert.Contains("\"Level\":\"3\"", line);
            Assert.Contains(AnalyticsManager.EVENT_SESSION_START, File.ReadAllText(events));
        }

        [Fact]
        public void CloudSaveRoundTripsIntoStatistics()
        {
            // Cloud writes land in savedgames/SavedMatchv2 but leave the local statistics
            // untouched, so coins stay 0.
            AndroidCloud.Instance.SetInt("coins", 77);
            AndroidCloud.Instance.SetInt("character.cupcake", 4);
            var saved = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(Path.Combine(DataPath, "savedgames", "SavedMatchv2")));
            Assert.Equal(77, saved["coins"]);
            Assert.Equal(0, Stats.Coins);

            // A second AndroidCloud on a new object is set to 5 coins. After its Initialize, the
            // statistics hold the first device's 77 coins and 4 cupcake tokens.
            AndroidCloud otherDevice = new GameObject("OtherDevice").AddComponent<AndroidCloud>();
            otherDevice.SetInt("coins", 5);
            otherDevice.Initialize();
            Assert.Equal(77, Stats.Coins);
            Assert.Equal(4, Stats.GetCharacterTokens("character.cupcake"));
        }

        [Theory]
        [InlineData(50, 500)]
        [InlineData(500, 50)]
        public void CloudConflictKeepsHigherHighScore(int mine, int otherDevice)
        {
            // The save file and its ".other" copy differ only in highscore. Whichever side holds
            // 500, the relaunch must resolve to 500 in the statistics and in the rewritten save
            // file.
            string file = Path.Combine(DataPath, "savedgames", "SavedMatchv2");
            var save = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file));
            save["highscore"] = mine;
            File.WriteAllText(file, JsonConvert.SerializeObject(save));
            save["highscore"] = otherDevice;
            File.WriteAllText(file + ".other", JsonConvert.SerializeObject(save));

            Restart(true);
            Assert.Equal(500, Stats.HighScore);
            Assert.Equal(500, JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file))["highscore"]);
        }
    }
}

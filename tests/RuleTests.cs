/*
 * Tests the game's rule code by calling managers and extension methods directly, outside of normal
 * play. It covers the ranking lookup, score tiers, character cost, number formatting, the settings
 * download, the daily leaderboard reset and merging an old cloud save. Each test sets the state it
 * needs through the fixture's Stats, PlayerPrefs and files under DataPath. The tests then check
 * the result either directly or after Tap drives the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RuleTests : GameFixture
    {
        [Fact]
        public void NextFriendsGivesTheLowestRivalOnlyAtItsScore()
        {
            // The rival with the lowest score is the only one a query at exactly its score may
            // return. The second identical call shows that the lookup does not consume it. A score
            // one point higher must find nobody.
            FacebookUser lowest = FBManager.Instance.fakeFBUsers.OrderBy(u => u.score).First();
            Assert.Same(lowest, ScoreManager.Instance.NextFriends(lowest.score));
            Assert.Same(lowest, ScoreManager.Instance.NextFriends(lowest.score));
            Assert.Null(ScoreManager.Instance.NextFriends(lowest.score + 1));
        }

        /// <summary>
        /// The rows mark tier bounds: 0 and 99 share the first tier, 100 starts the second and 500
        /// the third. At 5000 the multiplier reaches 5 while the price and the next multiple stay
        /// capped at 50 and 1000.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 10, 100)]
        [InlineData(99, 1, 10, 100)]
        [InlineData(100, 2, 20, 500)]
        [InlineData(500, 3, 50, 1000)]
        [InlineData(999, 3, 50, 1000)]
        [InlineData(5000, 5, 50, 1000)]
        public void ScoreTiers(int score, int multiplier, int price, int nextMultiple)
        {
            Assert.Equal(multiplier, ScoreManager.Instance.Multiplier(score));
            Assert.Equal(price, ScoreManager.Instance.Price(score));
            Assert.Equal(nextMultiple, ScoreManager.Instance.NextMultiple(score));
        }

        /// <summary>
        /// Id 3 is inside the default cost table and costs 20. Both -1 and 19 fall outside it and
        /// get the fallback of 100.
        /// </summary>
        [Theory]
        [InlineData(3, 20)]
        [InlineData(-1, 100)]
        [InlineData(19, 100)]
        public void CharacterCostFallsBackTo100OutOfRange(int id, int cost)
        {
            Assert.Equal(cost, new Settings().GetCharacterCost(id));
        }

        [Fact]
        public void SettingsJsonRoundTripsThroughTheDownload()
        {
            string json = new Settings().ToJSONString();
            string folder = Path.Combine(DataPath, "server");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "test.json"), json);
            // Points the private baseUrl at a file URI for the local folder, so the Test download
            // reads the test.json written above instead of a server.
            Editor.Set(OnlineSettingsManager.Instance, "baseUrl", new Uri(folder).AbsoluteUri);
            OnlineSettingsManager.Instance.DownloadSettings(OnlineSettingsManager.OnlineSettingType.Test);
            // Gives the download half a second to finish before OnlineSettingsManager.Settings is
            // read.
            Example.Commands.Wait(0.5f);

            Settings settings = OnlineSettingsManager.Settings;
            Assert.Equal("DefaultName", settings.Name);
            // Serialising the downloaded settings must reproduce the uploaded JSON exactly, so no
            // field is lost or reformatted in the round trip.
            Assert.Equal(json, settings.ToJSONString());
            Condition distance = settings.Missions[6].Objectives[1];
            Assert.Equal(Condition.PropertyType.Distance, distance.Property);
            Assert.Equal(80f, distance.Value);
            Assert.False(distance.Accumulative);
        }

        [Theory]
        [InlineData(999f, "999")]
        [InlineData(1500f, "1.5K")]
        [InlineData(2500000f, "2.5M")]
        public void ShortNumbers(float value, string text)
        {
            Assert.Equal(text, value.GetShortNumberValue());
        }

        /// <summary>
        /// Rounds to the nearest ten, with a remainder of 5 going up: 14 gives 10 and 15 gives 20.
        /// </summary>
        [Theory]
        [InlineData(10, 10)]
        [InlineData(14, 10)]
        [InlineData(15, 20)]
        public void RoundIntToTens(int value, int rounded)
        {
            Assert.Equal(rounded, value.RoundInt());
        }

        [Fact]
        public void LeaderboardDayOverResetsScoreAndReward()
        {
            Stats.DailyScore = 50;
            Stats.IsDailyChallengeCompleted = true;
            // Stores an end time five seconds in the past, in ticks, so the daily challenge has
            // already expired when the leaderboard opens.
            PlayerPrefs.SetString("daily_challenge_end", DateTime.UtcNow.AddSeconds(-5).Ticks.ToString());
            Tap("leaderboardButton");
            Assert.Equal(0, Stats.DailyScore);
            Assert.False(Stats.IsDailyChallengeCompleted);
            // A new interval of more than 23 hours must be started.
            Assert.True(Stats.LastDailyChallengeInterval.TotalHours > 23);
        }

        [Fact]
        public void NewLeaderboardDayPaysNothingForYesterdaysScore()
        {
            Stats.HighScore = 1000;
            Stats.DailyScore = 1000;
            Stats.IsDailyChallengeCompleted = true;
            PlayerPrefs.SetString("daily_challenge_end", DateTime.UtcNow.AddSeconds(-5).Ticks.ToString());
            // Restarts with yesterday's 1000 points still recorded. Opening the leaderboard twice,
            // with a close in between, checks that no reward and no ranking score is paid out on
            // either visit.
            Restart(true);
            Tap("leaderboardButton");
            Tap("closeButton");
            Tap("leaderboardButton");
            Assert.Equal(0, Stats.Coins);
            Assert.Equal(0, FBManager.Instance.FBUser.score);
        }

        [Fact]
        public void OldCloudSaveGetsMissingKeysFromStatistics()
        {
            Stats.IsFacebookGiftCloudSaved = 1;
            Stats.OnBoardingMissionsSaved = 1;
            Stats.ProductID = "character.cupcake";
            Stats.CharacterTokens = 3;
            string file = Path.Combine(DataPath, "savedgames", "SavedMatchv2");
            // Rewrites the saved game as an older save that lacks three keys and has its own coin
            // value of 12.
            var old = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file));
            old.Remove("facebook_cloud_bool");
            old.Remove("onboarding_save");
            old.Remove("character.cupcake");
            old["coins"] = 12;
            File.WriteAllText(file, JsonConvert.SerializeObject(old));

            // A fresh AndroidCloud stands in for a second device loading that save. Coins come
            // from the file, while the missing keys are filled from local statistics and written
            // into the cloud data.
            AndroidCloud cloud = new GameObject("OtherDevice").AddComponent<AndroidCloud>();
            cloud.Initialize();
            Assert.Equal(12, Stats.Coins);
            Assert.Equal(1, Stats.IsFacebookGiftCloudSaved);
            Assert.Equal(1, Stats.OnBoardingMissionsSaved);
            Assert.Equal(1, cloud.GetInt("facebook_cloud_bool"));
            Assert.Equal(3, Stats.GetCharacterTokens("character.cupcake"));
        }
    }
}

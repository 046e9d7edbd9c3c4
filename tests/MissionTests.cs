/*
 * Drives the mission flow: runs that pick up given kinds, claiming and skipping the current
 * mission, the cooldown before the next one, and Condition's counting over all games or from a
 * start point. Results are read from MissionManager, the statistics and the screen dump.
 */
using Example;
using UnityHost;
using Xunit;

namespace Game.Tests
{
    public class MissionTests : GameFixture
    {
        static MissionManager Missions
        {
            get { return MissionManager.Instance; }
        }

        /// <summary>
        /// Plays a run that picks up the given kinds, then skips the save-me offer to the result.
        /// </summary>
        static void PlayToResult(params string[] pickups)
        {
            // High best and daily scores keep a short run from setting a new record, so the one
            // close below, on the save-me offer, reaches the result screen.
            Stats.HighScore = 1000;
            Stats.DailyScore = 1000;
            Tap("playButton");
            foreach (string kind in pickups)
            {
                Commands.Pickup(kind);
            }
            Commands.Hit();
            Tap("closeButton");
        }

        [Fact]
        public void ClaimingCompletedMissionGivesCoinsAndShowsReward()
        {
            // A strawberry completes the first mission; claiming pays 20 coins, shows that amount
            // and moves the onboarding count from 0 to 1.
            PlayToResult("Strawberry");
            Assert.True(Missions.IsCurrentMissionCompleted);
            int coins = Stats.Coins;
            Tap("MissionClaimButton");
            Assert.Equal(coins + 20, Stats.Coins);
            Assert.Contains("descText: Here is your reward: 20", Screen);
            Assert.Equal(1, Stats.OnboardingCount);
        }

        [Fact]
        public void SkipMissionWithEnoughCoinsMovesOnAndPays()
        {
            // A player past the onboarding starts the game anew.
            Stats.OnboardingCount = 8;
            Restart(true);
            Stats.Coins = 5;
            PlayToResult();
            // The skip costs 10, so with 5 coins the first tap changes nothing. With 50 it moves
            // to mission 1, charges SkipButtonAmount and replaces the skip button with a
            // next-mission timer.
            Assert.Contains("CostSkipLabel: 10", Screen);
            Tap("SkipMissionButton");
            Assert.Equal(0, Stats.MissionIndex);
            Assert.Equal(5, Stats.Coins);
            Stats.Coins = 50;
            Tap("SkipMissionButton");
            Assert.Equal(1, Stats.MissionIndex);
            Assert.Equal(50 - Stats.SkipButtonAmount, Stats.Coins);
            Assert.Contains("MissionNextTimerLabel: 00:", Screen);
            Assert.DoesNotContain("SkipMissionButton", Screen);
        }

        [Fact]
        public void ConditionsCompareOverAllGamesOrTheLastOne()
        {
            Stats.OnboardingCount = 3;
            // Six candies count toward the current mission without completing it.
            PlayToResult("Candy", "Candy", "Candy", "Candy", "Candy", "Candy");
            Assert.False(Missions.IsCurrentMissionCompleted);
            Assert.Equal(6, Missions.CurrentMission.GetObjectiveCurrentValue());
            // A Condition started before the next run counts only from then, so four more candies
            // meet its Equal 4.
            var since = new Condition(Condition.PropertyType.CandyPickUp, Condition.OperatorType.Equal, 4, true);
            since.StartCounting();
            Tap("PlayButton");
            for (int i = 0; i < 4; i++)
            {
                Commands.Pickup("Candy");
            }
            Assert.True(Missions.IsCurrentMissionCompleted);
            Assert.True(since.IsMet());
            // Built and read with true, the candy count covers all games (6 + 4 = 10); with false
            // it is the current run's 4.
            Assert.Equal(10f, new Condition(Condition.PropertyType.CandyPickUp, Condition.OperatorType.Higher, 10, true).GetCurrentValue(true));
            Assert.Equal(4f, new Condition(Condition.PropertyType.CandyPickUp, Condition.OperatorType.Higher, 10, false).GetCurrentValue(false));
            // Higher is met at 4 with target 4 but not with target 5, and the Coins property reads
            // exactly 4 here.
            Assert.True(new Condition(Condition.PropertyType.CandyPickUp, Condition.OperatorType.Higher, 4, false).IsMet());
            Assert.False(new Condition(Condition.PropertyType.CandyPickUp, Condition.OperatorType.Higher, 5, false).IsMet());
            Assert.True(new Condition(Condition.PropertyType.Coins, Condition.OperatorType.Equal, 4, false).IsMet());
            Assert.False(new Condition(Condition.PropertyType.Coins, Condition.OperatorType.Equal, 3, false).IsMet());
        }

        [Fact]
        public void ClaimStartsCooldownBeforeNextMission()
        {
            PlayToResult("Strawberry");
            Tap("MissionClaimButton");
            // Claiming starts a 1800-second timer, shown as 00:30:00. While it runs no progress is
            // shown, and a grape in the next run completes nothing.
            Assert.InRange(ProposalManager.Instance.NextMissionTimer.TimerInSeconds, 1790f, 1800f);
            Assert.Contains("MissionNextTimerLabel: 00:30:00", Screen);
            Assert.DoesNotContain("MissionProgressLabel", Screen);
            Tap("mainButton");
            Tap("PlayButton");
            Commands.Pickup("Grape");
            Assert.False(Missions.IsCurrentMissionCompleted);
        }

        [Fact]
        public void TimersAtZeroBringBackFreeGiftAndMissionProgress()
        {
            // Both timers are cut to 4 seconds. By the result they read 3 seconds left, and four
            // more seconds bring back the free gift button and the next mission at 0 of 1
            // strawberries.
            ProposalManager.Instance.FreeChestTimer.Restart(4f);
            ProposalManager.Instance.NextMissionTimer.Restart(4f);
            PlayToResult();
            Assert.Contains("FreeGiftTimerLabel: 00:00:03", Screen);
            Assert.Contains("MissionNextTimerLabel: 00:00:03", Screen);
            Assert.DoesNotContain("FreeGiftButton", Screen);
            Assert.DoesNotContain("MissionProgressLabel", Screen);
            Commands.Wait(4f);
            Assert.DoesNotContain("TimerLabel", Screen);
            Assert.Contains("FreeGiftButton", Screen);
            Assert.Contains("MissionProgressLabel: Collect strawberries: 0/1", Screen);
        }
    }
}

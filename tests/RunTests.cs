/*
 * Plays runs through the fixture's Tap, Commands.Wait, Commands.Hit and Commands.Pickup, then
 * checks game state, stats and the rendered Screen text. The runs cover distance and scoring, the
 * save-me offer with its revive cost, countdown and timeout, and the result panel labels. They
 * also check the camera shake on a block and pickup effects taken from an object pool.
 * PlayAndCrash and FinishRun from the fixture put a run into the crashed or finished state before
 * the test goes on.
 */
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Game.Tests
{
    public class RunTests : GameFixture
    {
        /// <summary>
        /// The runner the LevelManager currently holds, read fresh on each access.
        /// </summary>
        static Character Runner
        {
            get { return LevelManager.Instance.Character; }
        }

        [Fact]
        public void RunClimbsDistanceAndCrashOpensSaveMeOffer()
        {
            Vector3 start = Runner.transform.position;
            Tap("playButton");
            Assert.Equal(GameState.Game, State);
            Commands.Wait(5f);
            Assert.Equal(5, Stats.Score);
            // The runner stays in place while the world moves: after 5 seconds the chunk spawner
            // is 5 units or more to the left. It is at most the runner's distance plus a 0.1
            // tolerance.
            Assert.Equal(start, Runner.transform.position);
            Assert.InRange(ChunkSpawner.Instance.transform.localPosition.x, -Runner.Distance - 0.1f, -5f);
            Commands.Hit();
            Assert.Equal(GameState.Popup, State);
            Assert.Contains("[SaveMePanelPopup]", Screen);
            // The first save-me offer costs one token.
            Assert.Contains("priceLabel: 1", Screen);
        }

        [Fact]
        public void ReviveWithTokensPaysCountsDownAndRunGoesOnShielded()
        {
            Stats.ReviveTokens = 3;
            PlayAndCrash(3f);
            Tap("reviveButton");
            // Paying one of the three tokens starts a countdown that shows 2 and keeps the popup
            // open until it ends.
            Assert.Contains("reviveCountDownlabel: 2", Screen);
            Assert.Equal(GameState.Popup, State);
            Commands.Wait(2f);
            Assert.Equal(GameState.Game, State);
            Assert.Equal(2, Stats.ReviveTokens);
            Assert.True(Runner.IsShielded);
            int score = Stats.Score;
            // While shielded, a hit does not end the run, and scoring continues over the next two
            // seconds.
            Commands.Hit();
            Commands.Wait(2f);
            Assert.Equal(GameState.Game, State);
            Assert.True(Stats.Score > score);
        }

        [Fact]
        public void RunFromTheStartScreenStartsDistanceAndLevelAnew()
        {
            FinishRun(6f);
            Tap("HomeButton");
            Tap("playButton");
            // After a finished run of 6 seconds, going home and playing again must not carry the
            // distance over. It must also spawn chunks for the new level.
            Assert.DoesNotContain("distanceLabel: 6", Screen);
            Assert.NotEmpty(ChunkCleaner.Instance.chunks);
        }

        [Fact]
        public void SaveMeCloseButtonGoesToResult()
        {
            Stats.HighScore = 1000;
            Stats.DailyScore = 1000;
            PlayAndCrash(2f);
            Tap("closeButton");
            Assert.Equal(GameState.Result, State);
            Assert.Contains("[ResultPanel]", Screen);
            Assert.DoesNotContain("[SaveMePanelPopup]", Screen);
        }

        /// <summary>
        /// A 3 second run beats a high score of 0 and is labelled as a high score. Against 1000 it
        /// gets the plain score label.
        /// </summary>
        [Theory]
        [InlineData(0, "ScoreLabel: HIGH SCORE: 3")]
        [InlineData(1000, "ScoreLabel: SCORE: 3")]
        public void ResultScoreLabelTellsScoreFromHighScore(int highScore, string label)
        {
            Stats.HighScore = highScore;
            Stats.DailyScore = highScore;
            PlayAndCrash(3f);
            Tap("closeButton");
            Assert.Contains(label, Screen);
        }

        [Fact]
        public void SaveMePriceDoublesPerReviveAndTooFewTokensKeepTheOffer()
        {
            Stats.ReviveTokens = 2;
            PlayAndCrash(2f);
            Tap("reviveButton");
            // The first revive spends one of the two tokens, leaving one.
            Commands.Wait(2f);
            Assert.Equal(1, Stats.ReviveTokens);
            // Waits long enough after the revive for the next hit to bring up the offer again.
            Commands.Wait(8f);
            Commands.Hit();
            // The second offer costs 2, double the first, so the single remaining token is too
            // few.
            Assert.Contains("priceLabel: 2", Screen);
            Tap("reviveButton");
            Commands.Wait(2f);
            // The refused revive leaves the token count unchanged and keeps the offer on screen.
            Assert.Equal(1, Stats.ReviveTokens);
            Assert.Equal(GameState.Popup, State);
            Assert.Contains("[SaveMePanelPopup]", Screen);
        }

        [Fact]
        public void UnansweredOfferTimesOutIntoResult()
        {
            Stats.HighScore = 1000;
            Stats.DailyScore = 1000;
            PlayAndCrash(2f);
            // Together with the next wait, this brackets the offer's timeout: it is still open 4
            // seconds after the crash and has become the result 5.5 seconds after it.
            Commands.Wait(4f);
            Assert.Equal(GameState.Popup, State);
            Commands.Wait(1.5f);
            Assert.Equal(GameState.Result, State);
            Assert.Contains("[ResultPanel]", Screen);
        }

        [Fact]
        public void BlockShakesCameraThenItReturnsToDefault()
        {
            Tap("playButton");
            Commands.Wait(2f);
            Transform camera = GameObject.Find("WorldCamera").transform;
            // Reads the camera controller's private defaultPosition as the position it must return
            // to after shaking.
            Vector3 home = Editor.Get<Vector3>(camera.GetComponent<CameraController>(), "defaultPosition");
            Assert.Equal(home, camera.position);
            GameObject block = new GameObject("Block");
            block.tag = "Block";
            block.AddComponent<Collider>();
            // A collider tagged Block hits the runner, and one frame is enough to move the camera
            // off its home position.
            Host.Trigger(Runner.gameObject, block);
            Host.Frame();
            Assert.NotEqual(home, camera.position);
            Commands.Wait(0.5f);
            Assert.Equal(home, camera.position);
        }

        [Fact]
        public void PickupEffectReturnsToItsPoolAndIsReused()
        {
            Tap("playButton");
            Commands.Pickup("Strawberry");
            ObjectPoolRoot pool = ObjectPoolManager.Instance.PoolForObject(Editor.Get<ObjectFromPool>(Runner, "pickupEffect"));
            // The first pickup creates exactly one effect in the pool, taken out and active.
            Assert.Equal(1, pool.transform.childCount);
            ObjectFromPool effect = pool.transform.GetChild(0).GetComponent<ObjectFromPool>();
            Assert.False(effect.inPool);
            Assert.True(effect.gameObject.activeSelf);
            Commands.Wait(1f);
            // After one second the effect is back in the pool and deactivated.
            Assert.True(effect.inPool);
            Assert.False(effect.gameObject.activeSelf);
            Commands.Pickup("Grape");
            // The second pickup reuses that same object instead of adding a child.
            Assert.Equal(1, pool.transform.childCount);
            Assert.False(effect.inPool);
            Assert.True(effect.gameObject.activeSelf);
        }

        [Fact]
        public void LevelLabelIsLocalised()
        {
            Assert.Contains("levelLabel: Level 1", Screen);
        }
    }
}

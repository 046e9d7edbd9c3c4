/*
 * Covers the result screen's rewards: the free gift and its video doubling, paid and free roulette
 * spins, coins for an ad, trying a character, and the save-me video, both online and with no
 * network. Amounts are compared with OnlineSettingsManager.Settings rather than fixed numbers.
 * Tokens sums character tokens over the available shop characters, so a prize or gift is seen
 * whichever character received it.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Game.Tests
{
    public class RewardTests : GameFixture
    {
        static Settings Settings
        {
            get { return OnlineSettingsManager.Settings; }
        }

        static int Tokens()
        {
            return ShopManager.Instance.AvailableCharacters.Sum(c => c.CharacterTokens);
        }

        [Fact]
        public void FreeGiftGivesTokensToALockedCharacterAndVideoDoublesThem()
        {
            ShopItemCharacter locked = ShopManager.Instance.GetCharacter(CharacterType.Truffle);
            // Every character except Truffle is unlocked, so the gift's tokens can only go to
            // Truffle.
            ShopManager.Instance.NoBoughtCharacters.FindAll(c => c != locked).ForEach(c => c.OpenCharacter());
            FinishRun();
            Tap("FreeGiftButton");
            // The gift popup is checked only after three seconds of game time.
            Commands.Wait(3f);
            Assert.Contains("[FreeGiftPanelPopup]", Screen);
            Assert.Equal(Settings.FreeGiftReward, locked.CharacterTokens);
            Tap("DoubleByVideoButton");
            Assert.Equal(2 * Settings.FreeGiftReward, locked.CharacterTokens);
            // Accepting returns to Result after a second, with the gift's cooldown timer in place
            // of its button.
            Tap("AcceptButton");
            Commands.Wait(1f);
            Assert.Equal(GameState.Result, State);
            Assert.DoesNotContain("[FreeGiftPanelPopup]", Screen);
            Assert.Contains("FreeGiftTimerLabel: ", Screen);
            Assert.DoesNotContain("FreeGiftButton", Screen);
        }

        [Fact]
        public void RouletteSpinPaysItsCostGrantsAPrizeAndReturnsToResult()
        {
            FinishRun();
            // Coins are set after the run to cover one spin. OpenedChestsCount 1 skips the
            // confirmation that FirstPaidSpinAsksForConfirmationThenSpins expects at count 0.
            Stats.Coins = 150;
            Stats.OpenedChestsCount = 1;
            int prizes = Tokens() + Stats.Headstarts + Stats.ReviveTokens;
            Tap("RouletteSpinButton");
            Assert.Equal(GameState.Roulette, State);
            Assert.Equal(150 - Settings.SpinRouletteCost, Stats.Coins);
            // The sum of tokens, headstarts and revive tokens must grow whichever prize was won;
            // the screen dump is the failure message.
            Assert.True(Tokens() + Stats.Headstarts + Stats.ReviveTokens > prizes, Screen);
            Assert.Contains("prizeLabel: ", Screen);
            Assert.Contains("acceptLabel: ACCEPT", Screen);
            Tap("closeButton");
            Assert.Equal(GameState.Result, State);
            // Back from the result leads to the start screen.
            Commands.Back();
            Assert.Equal(GameState.TapToStart, State);
        }

        [Fact]
        public void DailyChallengeFreeSpinReturnsToTheStartScreenWhereCoinsFollow()
        {
            Assert.True(DailyChallengeManager.Instance.IsChallengeActive);
            // With the daily marked completed, its popup's main button opens a free spin. Closing
            // it returns to the start screen, not the result, and the daily index moves to 1.
            Stats.IsDailyCompleted = true;
            Tap("dailyChallengeButton");
            Tap("mainButton");
            Assert.Equal(GameState.Roulette, State);
            Tap("closeButton");
            Assert.Equal(GameState.TapToStart, State);
            Assert.Equal(1, PlayerPrefs.GetInt("daily_mission_index"));
            // Coins changed on the start screen must show at once in its amount label.
            Stats.Coins = 7;
            Assert.Contains("amountLabel: 7", Screen);
        }

        [Fact]
        public void FirstPaidSpinAsksForConfirmationThenSpins()
        {
            FinishRun();
            Stats.Coins = 150;
            Tap("RouletteSpinButton");
            Tap("closeButton");
            // After one spin-button tap and a close, OpenedChestsCount is still 0. The next tap
            // asks for confirmation without charging, and only mainButton spins and takes
            // SpinRouletteCost.
            Assert.Equal(0, Stats.OpenedChestsCount);
            Tap("RouletteSpinButton");
            Assert.Contains("[SpentTokensPanelPopup]", Screen);
            Assert.Equal(GameState.Result, State);
            Assert.Equal(150, Stats.Coins);
            Tap("mainButton");
            Assert.Equal(GameState.Roulette, State);
            Assert.Equal(150 - Settings.SpinRouletteCost, Stats.Coins);
        }

        [Fact]
        public void AdToCoinsGivesTheRewardAfterTheVideo()
        {
            FinishRun();
            Tap("AdToCoinsButton");
            Commands.Wait(1f);
            // The fresh game has no coins, so after the one-second video the balance is exactly
            // AdToCoinsReward, and a completion label replaces the button.
            Assert.Equal(Settings.AdToCoinsReward, Stats.Coins);
            Assert.Contains("AdToCoinsCompleteLabel: " + Settings.AdToCoinsReward, Screen);
            Assert.DoesNotContain("AdToCoinsButton", Screen);
            Commands.Back();
            Assert.Equal(GameState.TapToStart, State);
        }

        [Fact]
        public void WithEveryCharacterOwnedCoinsVideoWaitsForItsCooldown()
        {
            // With every character owned, the coins button stays hidden on the next result, and
            // the reward is not paid again.
            ShopManager.Instance.NoBoughtCharacters.ForEach(c => c.OpenCharacter());
            FinishRun();
            Tap("AdToCoinsButton");
            Commands.Wait(1f);
            Tap("PlayButton");
            Commands.Wait(2f);
            Commands.Hit();
            Tap("closeButton");
            Assert.Contains("[ResultPanel]", Screen);
            Assert.DoesNotContain("AdToCoinsButton", Screen);
            Assert.Equal(Settings.AdToCoinsReward, Stats.Coins);
        }

        [Fact]
        public void TryForFreeRunsWithTheCharacterThenOffersToBuyIt()
        {
            // games_count one short of MatchesForTryCharacter makes the next finished run offer a
            // character to try.
            PlayerPrefs.SetInt("games_count", Settings.MatchesForTryCharacter - 1);
            FinishRun();
            ShopItemCharacter tried = ProposalManager.Instance.TryCharacter;
            Assert.NotNull(tried);
            Tap("TryForFreeButton");
            Assert.Equal(GameState.TapToStart, State);
            FinishRun(1f);
            // The following run is played with that character, after which a buy button is offered
            // while the character is still not Availible.
            Assert.Equal(tried.ID, Stats.CurrentCharacterID);
            Assert.Contains("BuyTriedCharacterButton", Screen);
            Assert.False(tried.Availible);
        }

        [Fact]
        public void ResultScreenVideosWithoutNetworkShowNoInternetAndGrantNothing()
        {
            FinishRun();
            Host.SetReachability(NetworkReachability.NotReachable);
            Tap("AdToCoinsButton");
            // Offline, the coins video shows a No connection popup, and back closes only that
            // popup.
            Assert.Contains("titleText: No connection", Screen);
            Commands.Back();
            Assert.Equal(GameState.Result, State);
            Assert.DoesNotContain("[GenericPanelPopup]", Screen);
            Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Tap("FreeGiftButton");
            Commands.Wait(3f);
            Host.SetReachability(NetworkReachability.NotReachable);
            // A gift opened online and then doubled offline keeps its single reward and no coins.
            // A later online coins video still adds no tokens.
            Tap("DoubleByVideoButton");
            Commands.Wait(1f);
            Assert.Contains("[GenericPanelPopup]", Screen);
            Assert.Equal(Settings.FreeGiftReward, Tokens());
            Assert.Equal(0, Stats.Coins);
            Commands.Back();
            Assert.DoesNotContain("[FreeGiftPanelPopup]", Screen);
            Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Tap("AdToCoinsButton");
            Commands.Wait(1f);
            Assert.Equal(Settings.FreeGiftReward, Tokens());
        }

        [Fact]
        public void OfflineFreeGiftTellsTokensLeftCountingThoseHeld()
        {
            ShopItemCharacter locked = ShopManager.Instance.GetCharacter(CharacterType.Truffle);
            ShopManager.Instance.NoBoughtCharacters.FindAll(c => c != locked).ForEach(c => c.OpenCharacter());
            // Truffle, the only locked character, already holds 3 tokens; the offline gift text
            // must subtract those and the gift from its cost.
            locked.AddTokens(3);
            FinishRun();
            Host.SetReachability(NetworkReachability.NotReachable);
            Tap("FreeGiftButton");
            Commands.Wait(3f);
            Assert.Contains("amountLeft: " + (Settings.GetCharacterCost(locked.ID) - 3 - Settings.FreeGiftReward) + " more", Screen);
        }

        [Fact]
        public void SaveMeVideoWithoutNetworkShowsNoInternetAndDoesNotRevive()
        {
            // High scores leave only the save-me offer after the crash, and IsSaveMeVideo makes it
            // offer the video. Offline it shows No connection, and six seconds later the offer is
            // gone with no revive.
            Stats.HighScore = 1000;
            Stats.DailyScore = 1000;
            Stats.IsSaveMeVideo = true;
            PlayAndCrash(2f);
            Host.SetReachability(NetworkReachability.NotReachable);
            Tap("watchAndReviveButton");
            Assert.Contains("titleText: No connection", Screen);
            Commands.Wait(6f);
            Assert.NotEqual(GameState.Game, State);
            Assert.DoesNotContain("[SaveMePanelPopup]", Screen);
            Assert.Equal(0, Stats.ReviveTokens);
            Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            // Back online, a coins video and a new run: the next crash shows the offer again in
            // the Popup state, still with no revive tokens.
            Tap("AdToCoinsButton");
            Commands.Wait(1f);
            Tap("PlayButton");
            Commands.Wait(1f);
            Commands.Hit();
            Commands.Wait(2f);
            Assert.Equal(GameState.Popup, State);
            Assert.Equal(0, Stats.ReviveTokens);
        }

        [Fact]
        public void SaveMeVideoRevivesWithoutPayingTokens()
        {
            Stats.IsSaveMeVideo = true;
            PlayAndCrash(2f);
            // Online, the video revives the run within three seconds, and the revive tokens stay
            // at 0.
            Tap("watchAndReviveButton");
            Commands.Wait(3f);
            Assert.Equal(GameState.Game, State);
            Assert.Equal(0, Stats.ReviveTokens);
        }
    }
}

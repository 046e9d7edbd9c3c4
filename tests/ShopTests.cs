/*
 * Checks the coin shop and the purchases it starts, using the StoreManger test double. AnswerPaid
 * decides whether a purchase succeeds, and Host.SetReachability decides whether the network is up.
 * Prices come from the store's product JSON and pack sizes come from
 * OnlineSettingsManager.Settings, both compared against the rendered Screen text. The tests also
 * cover the coin overlay, the roulette shortfall, a failed character purchase and the
 * no-connection case.
 */
using System;
using System.IO;
using com.veltano.android;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : GameFixture
    {
        static Settings Settings
        {
            get { return OnlineSettingsManager.Settings; }
        }

        /// <summary>
        /// Parses the store's product JSON for the id and returns its "price" field as text.
        /// </summary>
        static string StorePrice(string productId)
        {
            return (string)JObject.Parse(StoreManger.GetInstance().GetProductJSONWithID(productId))["price"];
        }

        [Fact]
        public void CoinShopShowsStorePricesAndPackAmountsWithoutTheHint()
        {
            Tap("coinButton");
            Assert.Equal(GameState.Shop, State);
            string screen = Screen;
            Assert.Contains("fewCoinsPrice: " + StorePrice("coins.few"), screen);
            Assert.Contains("coinsBucketPrice: " + StorePrice("coins.bucket"), screen);
            Assert.Contains("coinsBoxPrice: " + StorePrice("coins.box"), screen);
            // The trailing space makes each amount match exactly, so a pack of 10 cannot be
            // matched by a label showing 100.
            Assert.Contains("fewCoinsAmount: " + Settings.CoinPack1 + " ", screen);
            Assert.Contains("coinsBucketAmount: " + Settings.CoinPack2 + " ", screen);
            Assert.Contains("coinsBoxAmount: " + Settings.CoinPack3 + " ", screen);
            // Opened straight from the coin button, the shop shows no coins-needed hint.
            Assert.DoesNotContain("coinNeededLabel", screen);
        }

        [Fact]
        public void ShopBackReturnsToTheStartScreenItWasOpenedFrom()
        {
            FinishRun();
            Tap("HomeButton");
            Tap("coinButton");
            Tap("back");
            Assert.Equal(GameState.TapToStart, State);
            Assert.Contains("[StartPanel]", Screen);
        }

        [Fact]
        public void CoinPurchaseAddsThePackOnlyWhenPaid()
        {
            Tap("coinButton");
            Tap("fewCoins");
            // With no paid answer set yet, the first tap buys nothing.
            Assert.Equal(0, Stats.Coins);
            StoreManger.AnswerPaid(true);
            // 600 seconds of play must be reported as 10 whole minutes in the purchase log line.
            PlayerPrefs.SetFloat("total_game_seconds", 600);
            TextWriter console = Console.Out;
            var log = new StringWriter();
            // Captures console output for the second tap, then restores the original writer before
            // asserting.
            Console.SetOut(log);
            Tap("fewCoins");
            Console.SetOut(console);
            // The trailing comma ends the field, so only the exact value 10 passes.
            Assert.Contains("TotaInGameMinutesPlayed=10,", log.ToString());
            // Each paid pack adds its amount to the running total.
            Assert.Equal(Settings.CoinPack1, Stats.Coins);
            Tap("coinsBucket");
            Assert.Equal(Settings.CoinPack1 + Settings.CoinPack2, Stats.Coins);
            Tap("coinsBox");
            Assert.Equal(Settings.CoinPack1 + Settings.CoinPack2 + Settings.CoinPack3, Stats.Coins);
        }

        [Fact]
        public void CoinsOverlayFollowsTheBalance()
        {
            Assert.Contains("amountLabel: 0", Screen);
            Stats.Coins = 250;
            Assert.Contains("amountLabel: 250", Screen);
            // The overlay keeps following the balance after a run has finished.
            FinishRun();
            Stats.Coins = 40;
            Assert.Contains("amountLabel: 40", Screen);
        }

        [Fact]
        public void SpinWithoutCoinsSendsToTheShopWithTheCoinsNeeded()
        {
            FinishRun();
            Stats.Coins = 30;
            Tap("RouletteSpinButton");
            Assert.Equal(GameState.Shop, State);
            // The hint is the localised text filled with the shortfall, SpinRouletteCost minus the
            // 30 coins held.
            string needed = string.Format(LocalisationManager.Instance.GetTextByKey("ui.screen.shop.coinsneededtext"), Settings.SpinRouletteCost - 30);
            Assert.Contains("coinNeededLabel: " + needed, Screen);
            // Being sent to the shop does not charge for the spin.
            Assert.Equal(30, Stats.Coins);
        }

        [Fact]
        public void FailedCharacterPurchaseRaisesFailureAndOpensNothing()
        {
            // Sets the game count one below the trial threshold so that the next finished run
            // offers a character to try.
            PlayerPrefs.SetInt("games_count", Settings.MatchesForTryCharacter - 1);
            FinishRun();
            ShopItemCharacter tried = ProposalManager.Instance.TryCharacter;
            Tap("TryForFreeButton");
            FinishRun(1f);
            int failures = 0;
            tried.OnItemPurchaseFailed += item => failures++;
            // No paid answer is set in this test, so the store purchase fails. The failure event
            // fires once and the character stays unavailable.
            Tap("BuyTriedCharacterButton");
            Assert.Equal(1, failures);
            Assert.False(tried.Availible);
            Assert.Equal(GameState.Result, State);
            Assert.DoesNotContain("[NewCharacterPopUp]", Screen);
        }

        [Fact]
        public void CoinShopWithoutNetworkShowsNoInternetAndBuysNothing()
        {
            StoreManger.AnswerPaid(true);
            Tap("coinButton");
            // The network drops only after the shop has opened, so each pack tap hits the
            // no-connection popup even though payment would be accepted.
            Host.SetReachability(NetworkReachability.NotReachable);
            foreach (string pack in new[] { "fewCoins", "coinsBucket", "coinsBox" })
            {
                Tap(pack);
                Assert.Contains("titleText: No connection", Screen);
                Tap("closeButton");
            }
            Assert.Equal(0, Stats.Coins);
        }
    }
}

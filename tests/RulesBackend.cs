/*
 * Checks login and registration, wallets, hint and coin-pack purchases, and client properties by
 * starting the game through the shared GameFixture, often with a saves folder made by Rules.Saves,
 * then comparing the Spitfire singleton, the game's managers and the screen. Rules.Pump steps
 * frames until the queue executor is idle and returns the activity recorded meanwhile, so
 * asynchronous backend answers are read only after it. As part of the "Game" collection these
 * tests share one fixture, and xUnit does not run them in parallel with the rest of that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using SpitfireApi;
using TorroVel;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>Login and registration, wallets and coins, products and store receipts, client properties: against the server stand-in.</summary>
    [Collection("Game")]
    public class RulesBackend
    {
        private readonly GameFixture m_fixture;

        public RulesBackend(GameFixture fixture)
        {
            m_fixture = fixture;
        }

        /// <summary>
        /// The name becomes the file commerce_wallet_1.json when passed to Rules.Saves.
        /// </summary>
        static (string, object) Wallet(int amount)
        {
            return ("commerce_wallet_1", new CommerceWallet { amount = amount });
        }

        static long ServerBalance()
        {
            // Starts at -1, so a balance request that never answers shows as -1; the Then callback
            // sets it only while Pump runs frames.
            long amount = -1;
            Spitfire.Instance.Commerce.GetBalance(SpitfireConfig.CurrencyId.Coin).Then(wallet => { amount = wallet.amount; });
            Rules.Pump();
            return amount;
        }

        [Theory]
        [InlineData(false)]
        // A player kept on the device whose username the server doesn't know.
        [InlineData(true)]
        public void AnUnknownDeviceRegistersAndThenLogsInAsThatPlayer(bool stalePlayer)
        {
            // Id 999999 with a username the server has not registered.
            var stale = new SessionUser { userId = 999999, username = "ghost", password = "secret" };
            string saves = stalePlayer ? Rules.Saves(("player", stale)) : Rules.Saves();

            Session first = m_fixture.Start(saves);
            SessionUser player = Spitfire.Instance.Player;

            // Either way a new id is registered, never the stale one.
            Assert.True(player.userId > 0 && player.userId != stale.userId);
            Assert.Equal("player" + player.userId, player.username);
            Assert.Equal(player.userId.ToString(), Spitfire.Instance.QueueExecutor.UserId);
            // Quitting and starting again on the same saves folder must read back the registered
            // player, not register another.
            first.Do("quit");
            m_fixture.Start(saves);
            Assert.Equal(player.userId, Spitfire.Instance.Player.userId);
            Assert.Equal(player.userId.ToString(), Spitfire.Instance.QueueExecutor.UserId);
        }

        [Fact]
        public void AFailedLoginGoesNoFurtherThanTheFailure()
        {
            // Without the server every login fails.
            var errors = new List<string>();
            // Every log message is collected; the callback is removed in finally so it is gone
            // even if Start throws.
            UnityEngine.Application.LogCallback log = (text, stack, type) => errors.Add(text);
            UnityEngine.Application.logMessageReceived += log;
            try
            {
                m_fixture.Start(withServer: false);
            }
            finally
            {
                UnityEngine.Application.logMessageReceived -= log;
            }

            Assert.DoesNotContain(errors, e => e.Contains("NullReferenceException"));
        }

        [Fact]
        public void AStoredPlayerTheServerKeepsRejectingIsRetriedOnceWithoutRegistering()
        {
            var ghost = new SessionUser { userId = 999999, username = "ghost", password = "secret" };
            // With manual registration nothing registers the device, so the server refuses every login.
            m_fixture.Start(Rules.Saves(("player", ghost)), scene => UnityEngine.EngineHost.SetSerializedField(SpitfireConfig.Instance, "_registrationType", SpitfireConfig.LoginRegistrationType.Manual));

            // The rejected login is retried once and then stops: the queue is idle and the stored
            // player is kept.
            Assert.False(Spitfire.Instance.QueueExecutor.Busy);
            Assert.Equal("ghost", Spitfire.Instance.Player.username);
        }

        [Theory]
        [InlineData(-1, 50)]
        [InlineData(30, 30)]
        public void ANewServerWalletStartsAtTheWalletKeptOnTheDeviceOrTheDefault(int kept, int balance)
        {
            // kept -1 writes no wallet, so the default 50 is used; kept 30 gives 30. Server,
            // client wallet, CoinManager and the label must agree.
            m_fixture.Start(kept < 0 ? Rules.Saves() : Rules.Saves(Wallet(kept)));

            Assert.Equal(balance, ServerBalance());
            Assert.Equal(balance, Spitfire.Instance.Commerce.GetWallet(SpitfireConfig.CurrencyId.Coin).amount);
            Assert.Equal(balance, CoinManager.Instance.CoinBalance);
            Assert.Equal(balance.ToString(), Rules.Text("CoinCount"));
        }

        [Fact]
        public void AWalletOfACurrencyNotConfiguredIsRefusedWithoutARequest()
        {
            m_fixture.Start();
            Exception refused = null;

            // Star has no configured wallet; the refusal is asserted right away, without Pump, and
            // nothing is left queued.
            Spitfire.Instance.Commerce.GetBalance(SpitfireConfig.CurrencyId.Star).Catch(e => refused = e);

            Assert.Equal("[Commerce] No wallet for currencyId 2", refused?.Message);
            Assert.False(Spitfire.Instance.QueueExecutor.Busy);
        }

        /// <summary>A hint costs 10 coins.</summary>
        [Theory]
        [InlineData(10, true)]
        [InlineData(9, false)]
        public void AHintIsBoughtOnlyWithEnoughCoinsAndTheServerRefusesAShortWallet(int coins, bool bought)
        {
            m_fixture.Start(Rules.Saves(Wallet(coins)));
            // With 10 coins the 10-coin hint is bought and 0 are left; with 9 it is refused and 9
            // stay.
            int left = bought ? 0 : coins;

            Assert.Equal(bought, IAPManager.Instance.PurchaseHint());
            Assert.Equal(left, ServerBalance());
            Assert.Equal(left, CoinManager.Instance.CoinBalance);

            Exception refused = null;
            CommerceProduct hint = Spitfire.Instance.Commerce.Products.Single(p => p.name == "hint_product");
            // Asked directly, the server refuses the hint in both cases: 0 or 9 coins are short.
            Spitfire.Instance.Commerce.PurchaseProduct(hint, "1").Catch(e => refused = e);
            Rules.Pump();
            Assert.Equal("insufficient funds", refused?.Message);
            Assert.Equal(left, ServerBalance());
        }

        [Theory]
        [InlineData(true)]
        // Without the server the built-in products stand in.
        [InlineData(false)]
        public void CoinPacksAreTheProductsNamedAsPacksAndAFreshListReplacesThem(bool withServer)
        {
            m_fixture.Start(withServer: withServer);
            IAPManager iap = IAPManager.Instance;

            // The same list before and after a second fetch shows the fresh list replaces the old
            // one rather than adding to it.
            for (int fetch = 0; fetch < 2; fetch++)
            {
                Assert.Equal(withServer ? new[] { "coin_pack_small", "coin_pack_large" } : new string[0], iap.CoinPacks.Select(p => p.name));
                Spitfire.Instance.Commerce.GetProducts();
                Rules.Pump();
            }
            // ?. and ?? turn a missing pack into -1.
            Assert.Equal(withServer ? 600 : -1, iap.GetCoinPack("coins_large")?.walletAmount.amount ?? -1);
            Assert.Null(iap.GetCoinPack("coins_medium"));
            // Without the server the level-complete product has no name but still grants 5 coins.
            Assert.Equal(withServer ? "level_complete" : null, iap.LevelCompleteProduct.name);
            Assert.Equal(5, iap.LevelCompleteProduct.walletAmount.amount);
        }

        [Theory]
        [InlineData("")]
        // The failure carries the receipt, unwrapped as the purchase's was.
        [InlineData("receipt")]
        // The failure carries no receipt, only the product.
        [InlineData("product")]
        public void APaidReceiptIsVerifiedAndReportedUnlessItsPurchaseFailedMeanwhile(string failure)
        {
            m_fixture.Start();
            Product paid = null;
            // Paying is on only for this purchase; the paid product is taken from the success
            // callback.
            StoreStandIn.SetPays(true);
            try
            {
                StoreStandIn.Purchase("coins_small", p => paid = p, (p, reason) => { });
            }
            finally
            {
                StoreStandIn.SetPays(false);
            }
            IAPManager iap = IAPManager.Instance;

            Assert.True(iap.PurchaseProduct(iap.GetCoinPack("coins_small"), paid));
            if (failure.Length > 0)
            {
                // "receipt" keeps the receipt on the failed product, "product" clears it; ""
                // reports no failure.
                paid.receipt = failure == "receipt" ? paid.receipt : null;
                iap.OnPurchaseFailed(paid, PurchaseFailureReason.PaymentDeclined);
            }
            List<string> activity = Rules.Pump();

            // The coins are granted in all three cases: 50 + 100 = 150.
            Assert.Equal(150, CoinManager.Instance.CoinBalance);
            // The revenue event with its receipt is sent only when no failure followed the
            // purchase.
            Assert.Equal(failure.Length == 0, activity.Contains("adjust: event purchase revenue 0.99 USD transaction " + paid.transactionID + " with receipt"));
            // A store product that is no coin pack sends nothing.
            Assert.False(iap.PurchaseProduct(iap.GetCoinPack("coins_medium"), paid));
            Assert.False(Spitfire.Instance.QueueExecutor.Busy);
        }

        [Fact]
        public void SettingsReadBeforePersistenceExistsAreNull()
        {
            // On an inactive GameObject the added Spitfire component is not awakened, so
            // CommonMethods runs before any persistence is set up.
            var unwoken = new UnityEngine.GameObject("Spitfire");
            unwoken.SetActive(false);
            var common = new CommonMethods(unwoken.AddComponent<Spitfire>(), null, null);

            Assert.Null(common.BannerCampaigns);
            Assert.Null(common.AdConfig);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClientPropertiesAreReadByTypeAndFallBackToTheDefault(bool stored)
        {
            // Values are stored as strings; each accessor below parses by the type of its default.
            var settings = new Settings { properties = new List<Settings.SettingProperty>() };
            foreach (string[] property in new[] { new[] { "count", "7" }, new[] { "email", "e@example.com" }, new[] { "levels", "1,2,3" },
                new[] { "names", "a,b" }, new[] { "enabled", "True" }, new[] { "config", "{\"x\":1}" }, new[] { "config@android", "{\"x\":2}" } })
            {
                settings.properties.Add(new Settings.SettingProperty { key = property[0], value = property[1] });
            }
            // Without the server only the stored client_settings.json supplies properties, so the
            // unstored run returns every default.
            m_fixture.Start(stored ? Rules.Saves(("client_settings", settings)) : Rules.Saves(), withServer: false);
            CommonMethods common = Spitfire.Instance.Common;

            Assert.Equal(stored ? 7 : -1, common.GetClientProperty("count", -1));
            Assert.Equal(stored ? 7 : (int?)null, common.GetClientProperty("count", (int?)null));
            Assert.Equal(stored ? "e@example.com" : "none", common.GetClientProperty("email", "none"));
            // "1,2,3" splits on commas into ints; "a,b" into strings; "True" reads as a bool.
            Assert.Equal(stored ? new[] { 1, 2, 3 } : new int[0], common.GetClientProperty("levels", new int[0]));
            Assert.Equal(stored ? new[] { "a", "b" } : new string[0], common.GetClientProperty("names", new string[0]));
            Assert.Equal(stored, common.GetClientProperty("enabled", false));
            // The Android value of a key wins over the plain one.
            Assert.Equal(stored ? 2 : 0, common.GetClientProperty("config", new Dictionary<string, int> { { "x", 0 } })["x"]);
            // A key absent from the settings returns its default either way.
            Assert.Equal(5, common.GetClientProperty("missing", 5));
        }
    }
}

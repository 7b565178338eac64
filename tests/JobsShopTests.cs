/*
 * Tests the coin shop and the backend player setup by reading the game screen alongside the state
 * kept by the Spitfire singleton, CoinManager and IAPManager, and the event lines collected in the
 * fixture's shared ServerLines list.
 */
using System.Collections.Generic;
using System.Linq;
using SpitfireApi;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 8 and 20: the shop and the backend.</summary>
    public class JobsShopTests : JobsBase
    {
        public JobsShopTests(GameFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Copies the list while holding its lock, so the asserts work on a snapshot rather than on
        /// the live list.
        /// </summary>
        List<string> ServerLines()
        {
            lock (Fixture.ServerLines)
            {
                return Fixture.ServerLines.ToList();
            }
        }

        [Fact]
        public void Job08_TheShopSellsCoinPacksOnlyWhenTheStorePays()
        {
            // Started with the fixture's third argument false, tapping Coins opens no shop.
            Game = Fixture.Start(null, null, false);
            Assert.DoesNotContain("== ShopScreen ==", Do("tap Play", IceCream, "tap Coins"));

            Start();
            Do("tap Play", IceCream);
            string screen = Do("tap Coins");
            Assert.Contains("[coins_small 100 coins for 0.99 USD] [coins_large 600 coins for 4.99 USD]", screen);

            // While the store does not pay, a tap leaves the balance at 50.
            screen = Do("tap coins_small");
            Assert.Contains("store: coins_small answered unpaid", screen);
            Assert.Equal("50", Line(screen, "ShopCoins"));

            // Paying is turned back off in finally, so a failing tap cannot leave later tests
            // paying.
            StoreStandIn.SetPays(true);
            try
            {
                screen = Do("tap coins_small");
            }
            finally
            {
                StoreStandIn.SetPays(false);
            }
            Assert.Contains("store: coins_small paid", screen);
            // After the wait the balance is 50 + 100 = 150, on screen, in CoinManager and in the
            // server wallet.
            Assert.Equal("150", Line(Do("wait 5"), "ShopCoins"));
            Assert.Equal(150, CoinManager.Instance.CoinBalance);
            Assert.Equal(150, Spitfire.Instance.Commerce.GetWallet(SpitfireConfig.CurrencyId.Coin).amount);
            Assert.Contains(ServerLines(), l => l.StartsWith("custom event PurchaseSuccess (player " + Spitfire.Instance.Player.userId + "): productName=coin_pack_small"));

            // With 150 coins held, Coins shows the balance instead of opening the shop.
            screen = Do("tap Coins");
            Assert.DoesNotContain("== ShopScreen ==", screen);
            Assert.Contains("[Coins 150]", screen);
        }

        [Fact]
        public void Job20_ANewPlayerRegistersGetsItsDataAndSendsEvents()
        {
            Start();
            // Registration gives a positive id, the username "player" + id and the same id as the
            // queue's user id.
            long id = Spitfire.Instance.Player.userId;
            Assert.True(id > 0);
            Assert.Equal("player" + id, Spitfire.Instance.Player.username);
            Assert.Equal(id.ToString(), Spitfire.Instance.QueueExecutor.UserId);
            Assert.Equal("support@example.com", Spitfire.Instance.Common.GetClientProperty("support_email", ""));
            Assert.Equal(new[] { "coins_small", "coins_large" }, IAPManager.Instance.CoinPacks.Select(p => p.foreignId));
            Assert.Equal(50, Spitfire.Instance.Commerce.GetWallet(SpitfireConfig.CurrencyId.Coin).amount);

            // The first Play sends the first-launch event and records a LevelStart with
            // LevelNumber=0.
            Assert.Contains("adjust: event firstlaunch", Do("tap Play"));
            Assert.Contains(ServerLines(), l => l.StartsWith("custom event LevelStart (player " + id + "): LevelNumber=0"));

            // A second Start keeps the same player and sends no first-launch event.
            Start();
            Assert.Equal(id, Spitfire.Instance.Player.userId);
            Assert.DoesNotContain("adjust: event", Do("tap Play"));
        }
    }
}

using System.IO;
using System.Linq;
using Host;
using Xunit;

namespace Tests
{
    /// <summary>A game started per test from the host's scene, driven by the host's player actions.</summary>
    [Collection("Game")]
    public abstract class JobsBase
    {
        /// <summary>Easy level 1 (8x8): each word's swipe.</summary>
        protected const string IceCream = "swipe 0 2 7 2", Basket = "swipe 7 5 2 5", Apple = "swipe 0 3 0 7", Cake = "swipe 2 3 5 6", Juice = "swipe 1 7 1 3";

        /// <summary>The words of the three playable Easy levels.</summary>
        protected static readonly string[][] EasyLevels =
        {
            new[] { IceCream, Basket, Apple, Cake, Juice },
            new[] { "swipe 0 6 4 6", "swipe 6 0 6 4", "swipe 4 2 0 2", "swipe 2 5 5 2", "swipe 2 3 0 5" },
            new[] { "swipe 1 5 4 5", "swipe 5 6 5 2", "swipe 3 4 0 1", "swipe 3 0 0 0", "swipe 6 0 6 4" },
        };

        protected readonly GameFixture Fixture;
        protected Session Game;
        protected string Saves = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));

        protected JobsBase(GameFixture fixture)
        {
            Fixture = fixture;
        }

        /// <summary>Starts (or restarts) the game on this test's saves folder.</summary>
        protected string Start(System.Action<Scene> configure = null)
        {
            Game = Fixture.Start(Saves, configure);
            return Game.Screen();
        }

        /// <summary>Runs the player's actions, each of which must be accepted; returns the screen after the last.</summary>
        protected string Do(params string[] actions)
        {
            foreach (string action in actions)
            {
                Assert.Null(Game.Do(action));
            }
            return Game.Screen();
        }

        /// <summary>The screens after each of the actions, joined: what the stand-ins did during all of them.</summary>
        protected string DoAll(params string[] actions)
        {
            return string.Join("\n", actions.Select(a => Do(a)));
        }

        protected static string Line(string screen, string name)
        {
            return screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
        }
    }
}

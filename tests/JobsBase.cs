using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A game started per test from the host's scene, driven by the host's player actions.</summary>
    [Collection("Game")]
    public abstract class JobsBase
    {
        /// <summary>Easy level 1 (8x8): each word's swipe.</summary>
        protected const string IceCream = "swipe 0 2 7 2", Basket = "swipe 7 5 2 5", Apple = "swipe 0 3 0 7", Cake = "swipe 2 3 5 6", Juice = "swipe 1 7 1 3";

        /// <summary>The words of the ten Easy levels.</summary>
        protected static readonly string[][] EasyLevels =
        {
            new[] { IceCream, Basket, Apple, Cake, Juice },
            new[] { "swipe 0 6 4 6", "swipe 6 0 6 4", "swipe 4 2 0 2", "swipe 2 5 5 2", "swipe 2 3 0 5" },
            new[] { "swipe 1 5 4 5", "swipe 5 6 5 2", "swipe 3 4 0 1", "swipe 3 0 0 0", "swipe 6 0 6 4" },
            new[] { "swipe 1 1 4 1", "swipe 5 2 2 5", "swipe 0 1 0 4", "swipe 4 0 1 0", "swipe 1 5 1 2" },
            new[] { "swipe 2 2 2 0", "swipe 0 1 4 5", "swipe 0 6 6 6", "swipe 3 5 0 5", "swipe 4 1 4 4" },
            new[] { "swipe 5 4 3 2", "swipe 4 1 2 1", "swipe 1 5 1 2", "swipe 2 2 2 5", "swipe 0 0 5 0" },
            new[] { "swipe 3 5 5 5", "swipe 6 1 6 6", "swipe 2 5 5 2", "swipe 7 5 7 1", "swipe 7 0 1 0" },
            new[] { "swipe 5 6 2 6", "swipe 5 1 2 4", "swipe 0 6 0 1", "swipe 0 0 5 0", "swipe 1 2 1 6" },
            new[] { "swipe 7 1 7 3", "swipe 6 5 6 1", "swipe 7 0 3 0", "swipe 1 1 4 4", "swipe 0 7 7 7" },
            new[] { "swipe 1 5 1 1", "swipe 4 4 0 0", "swipe 4 1 1 1", "swipe 2 0 5 3", "swipe 0 4 3 4" },
        };

        protected readonly GameFixture Fixture;
        protected Session Game;
        protected readonly string Saves = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));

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

        /// <summary>The screens after each action, joined: what the stand-ins did during all of them.</summary>
        protected string DoAll(params string[] actions)
        {
            return string.Join("\n", actions.Select(a => Do(a)));
        }

        /// <summary>The text shown by the named label, or null.</summary>
        protected static string Line(string screen, string name)
        {
            return screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
        }

        /// <summary>Sets a scene value on the managers' object before the game wakes.</summary>
        protected static void Set<T>(Scene scene, string field, object value) where T : Component
        {
            EngineHost.SetSerializedField(scene.Managers.GetComponent<T>(), field, value);
        }

        /// <summary>Review and notification requests at the given levels (a high first level keeps them away).</summary>
        protected static void Asks(Scene scene, int review, int notify, int between = 1)
        {
            Set<SettingsManager>(scene, "m_reviewSettings", new ReviewSettings { InitialLevel = review, LevelsBetween = between });
            Set<SettingsManager>(scene, "m_notificationSettings", new NotificationSettings { InitialLevel = notify, LevelsBetween = between });
        }
    }
}

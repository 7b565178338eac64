/*
 * Drives hint buying, rewarded-video hints and tutorial prompts through the JobsBase helpers:
 * Start begins a game, Do feeds text commands and returns the screen text, and Line picks one
 * labelled line out of it. Some asserts also read SaveGameManager and CoinManager, so the screen
 * and the saved state must agree. Within a test each step reads the state the earlier steps left,
 * so the order of commands matters.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 5, 6 and 15: bought hints, video hints, tutorials.</summary>
    public class JobsHintTests : JobsBase
    {
        public JobsHintTests(GameFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Each underscore is a letter of the clue not yet shown, so "B _ _ _ E _" gives 4.
        /// </summary>
        static int Blanks(string clue)
        {
            return clue.Count(c => c == '_');
        }

        [Fact]
        public void Job05_AHintShowsALetterForCoinsWhileTheyLast()
        {
            Start();
            // Finding IceCream moves the clue to BASKET with two letters already shown: 4 blanks
            // and 50 coins to start from.
            Assert.Equal("B _ _ _ E _", Line(Do("tap Play", IceCream), "Clue"));
            // A tap while the hint before it still plays is let go: it takes no coins.
            UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>(true).Last(b => b.name == "Hint").onClick.Invoke();
            string screen = Do("tap Hint");
            string clue = Line(screen, "Clue");
            Assert.Equal(3, Blanks(clue));
            Assert.Contains("[Coins 40]", screen);
            Assert.Equal(40, SaveGameManager.Instance.GetCoinBalance());
            // The shown clue is saved per board under the level's path, keyed by the word, so the
            // saved entry must equal the screen line.
            Assert.True(SaveGameManager.Instance.GetBoardClues("Levels/easy_1", out Dictionary<string, string> saved));
            Assert.Equal(clue, saved["BASKET"]);

            // Three more hints fill the last three blanks and spend 30 coins: 40 to 10.
            Assert.Equal("B A S K E T", Line(Do("tap Hint", "tap Hint", "tap Hint"), "Clue"));
            // The next clue takes the last 10 coins for one letter, leaving 0.
            screen = Do("tap NextClue", "tap Hint");
            clue = Line(screen, "Clue");
            Assert.Equal(2, Blanks(clue));
            Assert.Contains("[Coins 0]", screen);

            // With 0 coins a hint changes neither the clue nor the balance.
            screen = Do("tap Hint");
            Assert.Equal(clue, Line(screen, "Clue"));
            Assert.Contains("[Coins 0]", screen);
            Assert.Equal(0, CoinManager.Instance.CoinBalance);
        }

        [Fact]
        public void Job06_AWatchedVideoGivesAFreeLetterOncePerLevel()
        {
            Start();
            Assert.Contains("[WatchAd]", Do("tap Play", IceCream));
            // The video shows a letter for free: 4 blanks to 3, coins stay at 50, and the button
            // goes away.
            string screen = Do("tap WatchAd");
            Assert.Contains("ad: rewarded video shown", screen);
            Assert.Equal(3, Blanks(Line(screen, "Clue")));
            Assert.Contains("[Coins 50]", screen);
            Assert.DoesNotContain("[WatchAd]", screen);

            // It stays hidden for the rest of the level, even after waiting.
            Assert.DoesNotContain("[WatchAd]", Do(Basket, Apple, "wait 5"));
            // Finishing the level and continuing brings it back on the next one.
            Assert.Contains("[WatchAd]", Do(Cake, Juice, "tap Continue"));
        }

        [Fact]
        public void Job15_TutorialsShowAtTheirLevelsAndGoOnTheirActionForGood()
        {
            Start();
            // The first Play shows the swipe tutorial and no Hint button yet.
            string screen = Do("tap Play");
            Assert.Equal("Swipe across the letters to find the word of the clue", Line(screen, "TutorialText"));
            Assert.DoesNotContain("[Hint]", screen);
            screen = Do(IceCream);
            Assert.DoesNotContain("TutorialText", screen);
            Assert.Contains("[Hint]", screen);

            // IceCream was already found, so the rest of level 1's swipes are skipped by one;
            // continuing opens level 2 with the arrows tutorial.
            screen = Do(EasyLevels[0].Skip(1).Concat(new[] { "tap Continue" }).ToArray());
            Assert.Equal("Tap the arrows to see the other clues", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap NextClue"));

            // EasyLevels[k] is level k + 1, so this finishes level 2 and opens level 3.
            screen = Do(EasyLevels[1].Concat(new[] { "tap Continue" }).ToArray());
            Assert.Equal("Stuck? Tap Hint to show a letter for 10 coins", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap Hint"));

            // Level 4's tutorial is closed by its first swipe, EasyLevels[3][0].
            screen = Do(EasyLevels[2].Concat(new[] { "tap Continue" }).ToArray());
            Assert.Equal("Find the words in any order", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do(EasyLevels[3][0]));

            // Levels 5 and 6 open the rate and notification popups; level 7 has a video ready.
            screen = Do(EasyLevels[3].Skip(1).Concat(new[] { "tap Continue", "tap Dismiss" }).Concat(EasyLevels[4])
                .Concat(new[] { "tap Continue", "tap Dismiss" }).Concat(EasyLevels[5]).Concat(new[] { "tap Continue" }).ToArray());
            Assert.Equal("Watch a video for a free hint", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap Close"));

            // None of these direct loads shows a tutorial: the ones already closed stay gone.
            foreach (string level in new[] { "1", "2", "3", "4", "8" })
            {
                Assert.DoesNotContain("TutorialText", Do("tap Home", "type " + level, "tap LoadLevel"));
            }

            // Level 8 opened the rate popup again; level 10 follows level 9.
            screen = Do(new[] { "tap Dismiss", "tap Home", "type 9", "tap LoadLevel" }.Concat(EasyLevels[8]).Concat(new[] { "tap Continue" }).ToArray());
            // Level 10 shows the shared-letters tutorial, and Close ends it.
            Assert.Equal("Words can share their letters", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap Close"));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 5, 6 and 15: bought hints, video hints, tutorials.</summary>
    public class JobsHintTests : JobsBase
    {
        public JobsHintTests(GameFixture fixture) : base(fixture)
        {
        }

        static int Blanks(string clue)
        {
            return clue.Count(c => c == '_');
        }

        [Fact]
        public void Job05_AHintShowsALetterForCoinsWhileTheyLast()
        {
            Start();
            Assert.Equal("B _ _ _ E _", Line(Do("tap Play", IceCream), "Clue"));
            string screen = Do("tap Hint");
            string clue = Line(screen, "Clue");
            Assert.Equal(3, Blanks(clue));
            Assert.Contains("[Coins 40]", screen);
            Assert.Equal(40, SaveGameManager.Instance.GetCoinBalance());
            Assert.True(SaveGameManager.Instance.GetBoardClues("Levels/easy_1", out Dictionary<string, string> saved));
            Assert.Equal(clue, saved["BASKET"]);

            Assert.Equal("B A S K E T", Line(Do("tap Hint", "tap Hint", "tap Hint"), "Clue"));
            screen = Do("tap NextClue", "tap Hint");
            clue = Line(screen, "Clue");
            Assert.Equal(2, Blanks(clue));
            Assert.Contains("[Coins 0]", screen);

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
            string screen = Do("tap WatchAd");
            Assert.Contains("ad: rewarded video shown", screen);
            Assert.Equal(3, Blanks(Line(screen, "Clue")));
            Assert.Contains("[Coins 50]", screen);
            Assert.DoesNotContain("[WatchAd]", screen);

            Assert.DoesNotContain("[WatchAd]", Do(Basket, Apple, "wait 5"));
            Assert.Contains("[WatchAd]", Do(Cake, Juice, "tap Continue"));
        }

        [Fact]
        public void Job15_TutorialsShowAtTheirLevelsAndGoOnTheirActionForGood()
        {
            Start(scene =>
            {
                Asks(scene, 1000, 1000);
                List<LevelConfig> levels = Resources.Load<LevelOrder>("EasyLevels").Levels;
                LevelOrder longer = ScriptableObject.CreateInstance<LevelOrder>();
                longer.Levels = levels.Concat(levels).ToList();
                Set<BoardProgressManager>(scene, "m_easyLevels", longer);
            });
            string screen = Do("tap Play");
            Assert.Equal("Swipe across the letters to find the word of the clue", Line(screen, "TutorialText"));
            Assert.DoesNotContain("[Hint]", screen);
            screen = Do(IceCream);
            Assert.DoesNotContain("TutorialText", screen);
            Assert.Contains("[Hint]", screen);

            screen = Do(EasyLevels[0].Skip(1).Concat(new[] { "tap Continue" }).ToArray());
            Assert.Equal("Tap the arrows to see the other clues", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap NextClue"));

            screen = Do(EasyLevels[1].Concat(new[] { "tap Continue" }).ToArray());
            Assert.Equal("Stuck? Tap Hint to show a letter for 10 coins", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap Hint"));

            screen = Do("tap Home", "type 7", "tap LoadLevel");
            Assert.Equal("Watch a video for a free hint", Line(screen, "TutorialText"));
            Assert.DoesNotContain("TutorialText", Do("tap Close"));

            foreach (string level in new[] { "1", "2", "3", "8" })
            {
                Assert.DoesNotContain("TutorialText", Do("tap Home", "type " + level, "tap LoadLevel"));
            }
        }
    }
}

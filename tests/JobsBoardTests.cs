/*
 * Each test drives a fresh game through JobsBase.Start and Do, reading the text screen returned
 * after every player action. Labels are read with Line, board rows and word lines are matched as
 * text, and coins, progress and saved words are checked through the managers. Calling Start again
 * restarts the game on the same per-test saves folder, so anything saved before carries over,
 * which is how the resume and difficulty tests work.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 1-4, 7, 13, 14 and 18: the start, the board, levels, clues, resuming, difficulty, the level selector, home.</summary>
    public class JobsBoardTests : JobsBase
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own Saves folder, while
        /// the GameFixture and its server are shared by the whole "Game" collection.
        /// </summary>
        public JobsBoardTests(GameFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void Job01_StartScreenThenPlayLoadsTheNextLevel()
        {
            string screen = Start();
            Assert.Contains("== StartScreen ==", screen);
            Assert.DoesNotContain("== GameScreen ==", screen);

            screen = Do("tap Play");
            Assert.DoesNotContain("== StartScreen ==", screen);
            Assert.Contains("board 8x8", screen);
            Assert.Contains("  2  I   C   E   C   R   E   A   M ", screen);
            Assert.Equal("I _ E   _ _ _ _ _", Line(screen, "Clue"));
            Assert.Equal("0", Line(screen, "CluesFound"));
            Assert.Equal("/5", Line(screen, "CluesToFind"));
            // The coins come back with the hint bar once the first tutorial is done.
            Assert.Contains("[Coins 50]", Do(IceCream));
        }

        [Fact]
        public void Job02_SwipesFindForwardBackwardDiagonalAndSpacedWords()
        {
            Start();
            Do("tap Play");
            // A swipe from (0,0) to (1,1) matches no word, so no cell gets brackets or parentheses
            // and no word lines appear.
            string screen = Do("swipe 0 0 1 1");
            Assert.Equal("0", Line(screen, "CluesFound"));
            Assert.DoesNotContain(screen.Split('\n'), row => row.StartsWith("  ") && (row.Contains("[") || row.Contains("(")));
            Assert.DoesNotContain("word lines", screen);

            // APPLE is left out, so four of the five words are found and the level stays open.
            screen = Do(IceCream, Basket, Cake, Juice);
            Assert.Equal("4", Line(screen, "CluesFound"));
            Assert.Contains("  2 [I] [C] [E] [C] [R] [E] [A] [M]", screen);
            Assert.Contains("  5  P  [I] [T] [E] [K] [S] [A] [B]", screen);
            // Word-line ends are the swipe's own coordinates, for example IceCream "swipe 0 2 7 2"
            // gives (0,2)-(7,2), in the order the words were found.
            Assert.Equal("(0,2)-(7,2) alpha 0.80, (7,5)-(2,5) alpha 0.80, (2,3)-(5,6) alpha 0.80, (1,7)-(1,3) alpha 0.80", Line(screen, "word lines"));
            Assert.True(SaveGameManager.Instance.GetWordsFound("Levels/easy_1", out List<string> saved));
            Assert.Equal(new[] { "ICE CREAM", "BASKET", "CAKE", "JUICE" }, saved);
        }

        [Fact]
        public void Job03_CompletingLevelsRewardsThenTheLastOneCompletesTheGame()
        {
            // Review and notification requests start at level 1000, past the ten levels played,
            // which keeps them away.
            Start(scene => Asks(scene, 1000, 1000));
            string screen = Do(new[] { "tap Play" }.Concat(EasyLevels[0]).ToArray());
            Assert.Equal("LEVEL 1", Line(screen, "LevelComplete"));
            Assert.Equal("COMPLETE", Line(screen, "Complete"));
            Assert.Equal("+5 Coins", Line(screen, "Reward"));
            // The coins go from the 50 shown after the first word to 55 after the +5 reward, both
            // in memory and in the save.
            Assert.Equal(55, CoinManager.Instance.CoinBalance);
            Assert.Equal(55, SaveGameManager.Instance.GetCoinBalance());
            Assert.Equal(0, SaveGameManager.Instance.GetProgress());

            screen = Do("tap Continue");
            Assert.Equal("S _ _ O _", Line(screen, "Clue"));
            // Continue moves on to level 2, a 7x7 board.
            Assert.Contains("board 7x7", screen);

            // The level selector skips to level 9; after it, level 10 is the last.
            screen = Do(new[] { "tap Home", "type 9", "tap LoadLevel" }.Concat(EasyLevels[8]).Concat(new[] { "tap Continue" }).Concat(EasyLevels[9]).ToArray());
            Assert.Equal("CONGRATULATIONS", Line(screen, "LevelComplete"));
            Assert.Equal("GAME COMPLETE!", Line(screen, "Complete"));
            // The last level gives no reward, so the Reward label is absent.
            Assert.Null(Line(screen, "Reward"));

            screen = Do("tap Continue");
            Assert.Equal("I _ E   _ _ _ _ _", Line(screen, "Clue"));
            Assert.Equal("0", Line(screen, "CluesFound"));
            // After the game is complete, Continue returns to level 1 with nothing found, and
            // GetProgress reads -1 where it read 0 after level 1.
            Assert.Equal(-1, SaveGameManager.Instance.GetProgress());
        }

        [Fact]
        public void Job04_NextAndPreviousWrapAmongTheCluesNotFound()
        {
            Start();
            Do("tap Play");
            // From the first clue, Previous wraps to the last one (JUICE) and Next comes back.
            // Finding ICE CREAM moves the clue on to BASKET.
            Assert.Equal("J _ I _ _", Line(Do("tap PreviousClue"), "Clue"));
            Assert.Equal("I _ E   _ _ _ _ _", Line(Do("tap NextClue"), "Clue"));
            Assert.Equal("B _ _ _ E _", Line(Do(IceCream), "Clue"));

            var clues = new List<string>();
            // With BASKET, APPLE, CAKE and JUICE left, four Nexts go A, C, J and then wrap to B,
            // and two Previous go back to J and then C.
            for (int i = 0; i < 4; i++)
            {
                clues.Add(Line(Do("tap NextClue"), "Clue"));
            }
            clues.Add(Line(Do("tap PreviousClue"), "Clue"));
            clues.Add(Line(Do("tap PreviousClue"), "Clue"));
            Assert.Equal(new[] { "A _ P _ _", "C _ _ _", "J _ I _ _", "B _ _ _ E _", "J _ I _ _", "C _ _ _" }, clues);
        }

        [Fact]
        public void Job07_ARestartBringsBackTheFoundWordsAndShownLetters()
        {
            Start();
            // The hint lands on the clue shown after two words, so one more letter of APPLE's clue
            // is visible.
            string clue = Line(Do("tap Play", IceCream, Basket, "tap Hint"), "Clue");
            Assert.NotEqual("A _ P _ _", clue);

            // This restarts on the same saves folder, so the found words and the hint are read
            // back from it.
            Start();
            string screen = Do("tap Play");
            Assert.Equal("2", Line(screen, "CluesFound"));
            // The replayed words move the clue on; the hinted one comes round with the others.
            Assert.Contains(clue, Enumerable.Range(0, 3).Select(i => Line(Do("tap NextClue"), "Clue")));
            Assert.Contains("  2 [I] [C] [E] [C] [R] [E] [A] [M]", screen);
            Assert.Equal("(0,2)-(7,2) alpha 0.80, (7,5)-(2,5) alpha 0.80", Line(screen, "word lines"));
        }

        [Fact]
        public void Job13_EachDifficultyPlaysItsOwnLevelsAndAForcedOneWins()
        {
            Start();
            Assert.Equal("I _ E   _ _ _ _ _", Line(Do("tap Play"), "Clue"));

            // The difficulty is saved to this test's folder and is picked up by the next Start.
            SaveGameManager.Instance.SaveDifficultySetting(DifficultyEnum.Normal);
            Start();
            string screen = Do("tap Play");
            Assert.Equal("H _ _   _ O _", Line(screen, "Clue"));
            Assert.Equal("/6", Line(screen, "CluesToFind"));

            // Hard has no levels of its own and plays the Normal ones.
            SaveGameManager.Instance.SaveDifficultySetting(DifficultyEnum.Hard);
            Start();
            Assert.Equal("H _ _   _ O _", Line(Do("tap Play"), "Clue"));

            // The forced difficulty in the scene wins over the Hard setting that was saved.
            Start(scene =>
            {
                Set<SettingsManager>(scene, "m_forceDifficulty", true);
                Set<SettingsManager>(scene, "m_forcedDifficulty", DifficultyEnum.Easy);
            });
            Assert.Equal("I _ E   _ _ _ _ _", Line(Do("tap Play"), "Clue"));
        }

        [Fact]
        public void Job14_TheLevelSelectorLoadsATypedNumberOnly()
        {
            Start();
            // Empty text and non-digits both leave the start screen up.
            foreach (string text in new[] { "type ", "type abc" })
            {
                string unchanged = Do(text, "tap LoadLevel");
                Assert.Contains("== StartScreen ==", unchanged);
                Assert.DoesNotContain("== GameScreen ==", unchanged);
            }

            string screen = Do("type 3", "tap LoadLevel");
            Assert.DoesNotContain("== StartScreen ==", screen);
            Assert.Equal("S _ _ _", Line(screen, "Clue"));
            Assert.Contains("  0  B   A   R   C   M   Q   T ", screen);
        }

        [Fact]
        public void Job18_HomeReturnsToTheStartScreen()
        {
            Start();
            Do("tap Play", IceCream);
            string screen = Do("tap Home");
            Assert.Contains("== StartScreen ==", screen);
            Assert.DoesNotContain("== GameScreen ==", screen);
            // Home keeps the word found before it, and Play brings it back.
            Assert.Equal("1", Line(Do("tap Play"), "CluesFound"));

            // The clue kept from before (CAKE, the third) is past the two words left when the board comes back.
            Do("tap NextClue", Basket, Apple, "tap Home");
            Assert.Equal("3", Line(Do("tap Play"), "CluesFound"));
        }
    }
}

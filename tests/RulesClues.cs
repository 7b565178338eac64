using System.Collections.Generic;
using System.Linq;
using Host;
using Xunit;

namespace Tests
{
    /// <summary>Clue browsing, letter reveals, and the clues and words saved for a board.</summary>
    [Collection("Game")]
    public class RulesClues
    {
        private readonly GameFixture m_fixture;

        public RulesClues(GameFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void BrowsingSkipsFoundWordsAndWrapsBothWays()
        {
            Session session = m_fixture.Start();
            session.Do("tap Play");
            // Clues in order: ICE CREAM, BASKET, APPLE, CAKE, JUICE; BASKET and JUICE found, JUICE being the last.
            session.Do("swipe 7 5 2 5");
            session.Do("swipe 1 7 1 3");
            Assert.Equal("I _ E   _ _ _ _ _", Rules.Text("Clue"));

            var seen = new List<string>();
            foreach (string button in new[] { "NextClue", "NextClue", "NextClue", "PreviousClue", "PreviousClue", "PreviousClue" })
            {
                Assert.Null(session.Do("tap " + button));
                seen.Add(Rules.Text("Clue"));
            }

            Assert.Equal(new[] { "A _ P _ _", "C _ _ _", "I _ E   _ _ _ _ _", "C _ _ _", "A _ P _ _", "I _ E   _ _ _ _ _" }, seen);
        }

        [Theory]
        // A bought hint may show any hidden letter, the ends too.
        [InlineData("CAKE", "C _ _ _", false, "C A K E")]
        // A video hint keeps the ends for last, but a single hidden letter is always shown.
        [InlineData("ICE CREAM", "I _ E   _ _ _ _ _", true, "I C E   C R E A M")]
        // With only the two ends hidden, a video hint shows nothing more.
        [InlineData("ICE CREAM", "_ _ _   _ _ _ _ _", true, "_ C E   C R E A _")]
        public void HintsShowOneHiddenLetterEachUntilNoneMayBeShown(string word, string clue, bool videoHint, string last)
        {
            m_fixture.Start();
            ClueHandler clues = ClueHandler.Instance;
            clues.UpdateClues(new Dictionary<string, string> { { word, clue } }, "Levels/test", false, new List<string> { word });

            int shown = 0;
            while (shown < 20 && clues.AddLetterToClue(videoHint))
            {
                shown++;
            }

            Assert.Equal(last, Rules.Text("Clue"));
            Assert.Equal(clue.Count(c => c == '_') - last.Count(c => c == '_'), shown);
            Assert.Equal(!last.Contains('_'), clues.AllLettersOfClueShown());
            Assert.True(SaveGameManager.Instance.GetBoardClues("Levels/test", out Dictionary<string, string> saved));
            Assert.Equal(last, saved[word]);
        }

        [Theory]
        [InlineData("Levels/easy_1", true)]
        [InlineData("Levels/easy_2", false)]
        [InlineData("", false)]
        public void SavedCluesAndWordsBelongToTheLastBoardSaved(string board, bool matched)
        {
            m_fixture.Start();
            SaveGameManager save = SaveGameManager.Instance;
            save.SaveBoardClues("Levels/easy_1", new Dictionary<string, string> { { "CAKE", "C A _ _" } });
            save.SaveWordsFound("Levels/easy_1", new List<string> { "CAKE" });

            Assert.Equal(matched, save.GetWordsFound(board, out List<string> words));
            Assert.Equal(matched ? new[] { "CAKE" } : new string[0], words);
            Assert.Equal(matched, save.GetBoardClues(board, out Dictionary<string, string> clues));
            Assert.Equal(matched ? "C A _ _" : null, clues.GetValueOrDefault("CAKE"));

            // A completed level clears its words but keeps its clues.
            save.ClearSavedWords();
            Assert.False(save.GetWordsFound(board, out words));
            Assert.Equal(matched, save.GetBoardClues(board, out clues));

            // Words saved for another board take the board's place, and clues another's: neither keeps the other's.
            save.SaveWordsFound("Levels/easy_2", new List<string> { "PIE" });
            Assert.False(save.GetBoardClues("Levels/easy_1", out clues));
            Assert.False(save.GetBoardClues("Levels/easy_2", out clues));
            save.SaveBoardClues("Levels/easy_3", new Dictionary<string, string> { { "TEA", "T _ _" } });
            Assert.False(save.GetWordsFound("Levels/easy_3", out words));
        }
    }
}

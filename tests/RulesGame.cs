/*
 * These tests check four things: which tutorial each difficulty shows and what tutorial progress
 * is saved, how far apart interstitials are shown, what happens at and after the last level, and
 * how the console window buffers log lines. Each test first calls m_fixture.Start(), sometimes
 * with values from Rules.Saves. It then acts through session taps, the managers' Instance
 * singletons or EngineHost GUI clicks and steps. It reads the results back through Rules.Active,
 * Rules.Text, the save manager and EngineHost.GuiLabels. The "Game" collection makes xUnit run
 * these tests one at a time, so the shared singletons are never driven by two tests at once.
 */
using System;
using System.Linq;
using Host;
using SpitfireApi;
using UnityEngine;
using Xunit;
using ZalviZo;

namespace Tests
{
    /// <summary>Tutorial tables and flags, interstitial spacing, the last level and the console's buffer.</summary>
    [Collection("Game")]
    public class RulesGame
    {
        private readonly GameFixture m_fixture;

        public RulesGame(GameFixture fixture)
        {
            m_fixture = fixture;
        }

        /// <summary>
        /// Each row gives a difficulty, a level, the tutorial expected there (empty for none) and
        /// whether that tutorial hides the hints. Gaps between table entries show nothing: Easy
        /// level 5 has no tutorial, while Easy level 6 shows VideoHint.
        /// </summary>
        [Theory]
        [InlineData(DifficultyEnum.Easy, 0, "Onboarding", true)]
        [InlineData(DifficultyEnum.Easy, 1, "ClueOrder", false)]
        [InlineData(DifficultyEnum.Easy, 2, "UseHint", false)]
        [InlineData(DifficultyEnum.Easy, 3, "SwipeOtherWords", false)]
        [InlineData(DifficultyEnum.Easy, 5, "", false)]
        [InlineData(DifficultyEnum.Easy, 6, "VideoHint", false)]
        [InlineData(DifficultyEnum.Easy, 9, "OverlappingWords", true)]
        [InlineData(DifficultyEnum.Easy, 50, "DiagonalWords", true)]
        [InlineData(DifficultyEnum.Easy, 64, "BackwardDiagonalWords", true)]
        [InlineData(DifficultyEnum.Easy, 74, "BackwardWords", true)]
        [InlineData(DifficultyEnum.Easy, 84, "UpwardWords", true)]
        [InlineData(DifficultyEnum.Easy, 94, "UpBackDiagonalWords", false)]
        [InlineData(DifficultyEnum.Normal, 4, "DiagonalWords", true)]
        [InlineData(DifficultyEnum.Normal, 5, "BackwardDiagonalWords", true)]
        [InlineData(DifficultyEnum.Normal, 6, "OverlappingWords", true)]
        [InlineData(DifficultyEnum.Normal, 7, "VideoHint", false)]
        [InlineData(DifficultyEnum.Normal, 8, "BackwardWords", true)]
        [InlineData(DifficultyEnum.Normal, 10, "UpwardWords", true)]
        [InlineData(DifficultyEnum.Hard, 0, "", false)]
        public void EachDifficultyShowsTheTutorialOfItsTable(DifficultyEnum difficulty, int level, string tutorial, bool hidesHints)
        {
            m_fixture.Start();
            // The difficulty is saved before CheckTutorial, so the check reads that difficulty's
            // table.
            SaveGameManager.Instance.SaveDifficultySetting(difficulty);

            TutorialManager.Instance.CheckTutorial(level);

            // A null ActiveTutorial maps to "", so the rows with no tutorial compare against the
            // empty string.
            Assert.Equal(tutorial, TutorialManager.Instance.ActiveTutorial?.name ?? "");
            Assert.Equal(tutorial.Length > 0, Rules.Active(tutorial));
            // Hints count as shown only when both the hint bar and the coins are active.
            Assert.Equal(!hidesHints, Rules.Active("HintBar") && Rules.Active("Coins"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ACompletedTutorialIsSavedAndDoesNotComeBackButAPausedOneDoes(bool completed)
        {
            m_fixture.Start();
            TutorialManager tutorials = TutorialManager.Instance;
            // Showing and then hiding level 1's tutorial marks ClueOrder done, and the flags
            // checked at the end expect that.
            tutorials.CheckTutorial(1);
            tutorials.HideCurrentTutorial();
            tutorials.CheckTutorial(0);

            if (completed)
            {
                tutorials.HideCurrentTutorial();
            }
            else
            {
                tutorials.PauseTutorial();
            }
            // Completed or paused, the tutorial closes and the hint bar comes back.
            Assert.True(tutorials.ActiveTutorial == null && !Rules.Active("Onboarding") && Rules.Active("HintBar"));
            tutorials.CheckTutorial(0);

            // Checking level 0 again reopens Onboarding only when it was paused.
            Assert.Equal(completed ? null : "Onboarding", tutorials.ActiveTutorial?.name);
            // ClueOrder is always saved and Onboarding only when completed. A paused run therefore
            // expects None | ClueOrder.
            TutorialProgress saved = TutorialProgress.None | TutorialProgress.ClueOrder | (completed ? TutorialProgress.Onboarding : 0);
            Assert.Equal(saved, SaveGameManager.Instance.GetTutorialProgress());
        }

        /// <summary>The scene spaces interstitials 2 levels or 3 minutes apart.</summary>
        [Theory]
        // Nothing saved reads as an interstitial just shown.
        [InlineData(0, -1, false, 1)]
        [InlineData(2, -1, true, 0)]
        [InlineData(1, 4, true, 0)]
        public void AnInterstitialIsShownOnceEnoughLevelsOrMinutesHavePassed(int levels, int minutesAgo, bool shown, int levelsAfter)
        {
            m_fixture.Start();
            SaveGameManager.Instance.SetLevelsSinceInterstitial(levels);
            // A negative minutesAgo writes no timestamp. Otherwise the timestamp is set that many
            // minutes in the past.
            if (minutesAgo >= 0)
            {
                Spitfire.Instance.Persistence.Put("TimeSinceInterstitial", DateTime.Now.AddMinutes(-minutesAgo));
            }
            // Loading first makes an interstitial ready, so readiness turning false after
            // ShowInterstitial shows that one was played.
            AdManager.Instance.LoadInterstitial();

            AdManager.Instance.ShowInterstitial();

            Assert.Equal(shown, !AdManager.Instance.IsInterstitialReady());
            // Showing an interstitial resets the level count to 0, and skipping one adds one. For
            // example, 0 levels becomes 1.
            Assert.Equal(levelsAfter, SaveGameManager.Instance.GetLevelsSinceInterstitial());
            // Showing one starts the spacing again, so the next level shows none.
            AdManager.Instance.ShowInterstitial();
            Assert.Equal(shown, !AdManager.Instance.IsInterstitialReady());
            // The count grows by one again. In the row with nothing saved, the second call still
            // shows nothing and the count reaches 2.
            Assert.Equal(levelsAfter + 1, SaveGameManager.Instance.GetLevelsSinceInterstitial());
        }

        [Fact]
        public void TheLastLevelOfTheListIsPlayed()
        {
            // Saved progress p plays list index p + 1, so 8 opens easy_10, the last board in the
            // list.
            Session session = m_fixture.Start(Rules.Saves(("Progress", 8)));

            session.Do("tap Play");

            Assert.Equal("Levels/easy_10", BoardProgressManager.Instance.GetCurrentLevel().ImageReference);
            Assert.True(Rules.Active("GameScreen") && !Rules.Active("LevelCompleteScreen"));
        }

        [Fact]
        public void AfterTheLastLevelPlayShowsTheGameCompleteAndContinueStartsAgain()
        {
            // Progress 9 points one past the end of the list, so Play goes straight to the
            // game-complete screen.
            Session session = m_fixture.Start(Rules.Saves(("Progress", 9)));

            session.Do("tap Play");

            // The game-complete screen shows Feedback but no coin reward.
            Assert.True(Rules.Active("LevelCompleteScreen") && !Rules.Active("GameScreen") && !Rules.Active("CoinReward") && Rules.Active("Feedback"));
            Assert.Equal(("CONGRATULATIONS", "GAME COMPLETE!"), (Rules.Text("LevelComplete"), Rules.Text("Complete")));
            // The rate and notification popups ask over it first.
            Assert.Null(session.Do("tap Dismiss"));
            Assert.Null(session.Do("tap Continue"));
            Assert.Equal("Levels/easy_1", BoardProgressManager.Instance.GetCurrentLevel().ImageReference);
            // Continue sets progress to -1, so index -1 + 1 = 0 replays easy_1.
            Assert.Equal(0, SaveGameManager.Instance.GetProgress() + 1);
        }

        [Fact]
        public void TheConsoleKeepsTheLatestLinesOneLessThanItsSize()
        {
            m_fixture.Start();
            // A size of 4 keeps 3 lines. "two\nthree" is split into two lines, which pushes "one"
            // out.
            ConsoleWindow.Instance.SetLogSize(4);
            Debug.Log("one");
            Debug.Log("two\nthree");
            Debug.Log("four");
            // Logging is switched off so that nothing logged while the GUI is stepped adds lines.
            Debug.unityLogger.logEnabled = false;

            EngineHost.ClickGuiButton("CONSOLE");
            EngineHost.Step(2);

            // The first label is the CLOSE button, followed by the kept lines from oldest to
            // newest.
            Assert.Equal(new[] { "CLOSE", "two", "three", "four" }, EngineHost.GuiLabels);
            EngineHost.ClickGuiButton("CLOSE");
            EngineHost.Step(2);
            Assert.Equal(new[] { "CONSOLE" }, EngineHost.GuiLabels);
        }

        [Theory]
        [InlineData(LogType.Warning, false)]
        [InlineData(LogType.Error, false)]
        [InlineData(LogType.Exception, true)]
        public void OnlyAnExceptionOpensTheConsoleAndErrorsBringTheirCallStack(LogType type, bool opens)
        {
            m_fixture.Start();
            // The buffer is made large so that no line of the message or its call stack is
            // dropped.
            ConsoleWindow.Instance.SetLogSize(1024);
            switch (type)
            {
                case LogType.Warning:
                    Debug.LogWarning("odd");
                    break;
                case LogType.Error:
                    Debug.LogError("odd");
                    break;
                default:
                    Debug.LogException(new InvalidOperationException("odd"));
                    break;
            }
            Debug.unityLogger.logEnabled = false;

            EngineHost.Step(2);
            // The CLOSE label appears only while the window is open, and only an exception opens
            // it without a click.
            Assert.Equal(opens, EngineHost.GuiLabels.Contains("CLOSE"));
            EngineHost.ClickGuiButton("CONSOLE");
            EngineHost.Step(2);

            // Skipping the first label drops the CLOSE button and leaves only the log lines.
            string[] lines = EngineHost.GuiLabels.Skip(1).ToArray();
            Assert.EndsWith("odd", lines[0]);
            // Errors and exceptions put a "Call stack:" line right after their message, and
            // warnings do not.
            Assert.Equal(type != LogType.Warning, lines.Length > 1 && lines[1] == "Call stack:");
        }
    }
}

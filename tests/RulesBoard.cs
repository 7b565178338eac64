using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json;
using SpitfireApi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZalviZo;

namespace Tests
{
    /// <summary>What the rule tests share: scene lookups, a saves folder with stored values, frames until the backend is idle.</summary>
    internal static class Rules
    {
        public static string Text(string name)
        {
            return Object.FindObjectsOfType<Text>(true).Last(t => t.name == name).text;
        }

        public static bool Active(string name)
        {
            return Object.FindObjectsOfType<Transform>(true).Any(t => t.name == name && t.gameObject.activeSelf);
        }

        public static BoardTile Tile(int x, int y)
        {
            return Singleton<BoardLoader>.Instance.Tiles.Find(t => t.XPos() == x && t.YPos() == y && t.gameObject.activeInHierarchy);
        }

        /// <summary>A new saves folder holding values as the game's persistence keeps them (name.json).</summary>
        public static string Saves(params (string Name, object Value)[] stored)
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "persistence"));
            foreach ((string name, object value) in stored)
            {
                File.WriteAllText(Path.Combine(folder, "persistence", name + ".json"), JsonConvert.SerializeObject(value));
            }
            return folder;
        }

        /// <summary>Runs frames until the backend has nothing out; returns what the stand-ins were asked meanwhile.</summary>
        public static List<string> Pump()
        {
            var lines = new List<string>();
            Stopwatch clock = Stopwatch.StartNew();
            EngineHost.Step(10);
            while (Spitfire.Instance.QueueExecutor.Busy && clock.Elapsed.TotalSeconds < 5)
            {
                System.Threading.Thread.Sleep(2);
                EngineHost.Step(1);
            }
            EngineHost.Step(10);
            lines.AddRange(EngineHost.TakeActivity());
            return lines;
        }

        /// <summary>
        /// Presses the first tile of "x y, x y, ..." and enters the others with the button held, a frame each, skipping
        /// nothing in between; returns the letters the clue shows while held, then releases.
        /// </summary>
        public static string Drag(string path)
        {
            List<BoardTile> tiles = path.Split(',').Select(p => p.Trim().Split(' ').Select(int.Parse).ToArray()).Select(c => Tile(c[0], c[1])).ToList();
            var data = new PointerEventData();
            EngineHost.SetMouseButton(true);
            tiles[0].OnPointerDown(data);
            EngineHost.Step(1);
            foreach (BoardTile tile in tiles.Skip(1))
            {
                tile.OnPointerEnter(data);
                EngineHost.Step(1);
            }
            string held = Text("Clue");
            EngineHost.SetMouseButton(false);
            tiles[0].OnPointerUp(data);
            EngineHost.Step(20);
            return held;
        }
    }

    /// <summary>The word search that puts saved words back on the board.</summary>
    public class RulesWordSearch
    {
        static char[,] Board(string rows)
        {
            string[] r = rows.Split('/');
            var board = new char[r[0].Length, r.Length];
            for (int y = 0; y < r.Length; y++)
            {
                for (int x = 0; x < r[y].Length; x++)
                {
                    board[x, y] = r[y][x];
                }
            }
            return board;
        }

        [Theory]
        [InlineData("XXXX/XCAT/XXXX", 1, 1, Direction.Right)]
        [InlineData("XXXX/TACX/XXXX", 2, 1, Direction.Left)]
        [InlineData("XXTX/XXAX/XXCX", 2, 2, Direction.Up)]
        [InlineData("XCXX/XAXX/XTXX", 1, 0, Direction.Down)]
        // A broken diagonal start (C, A, then X) comes before the word: the scan goes back to the cell after it.
        [InlineData("CCXX/XAAX/XXXT", 1, 0, Direction.RightDown)]
        [InlineData("XXCC/XAAX/TXXX", 2, 0, Direction.LeftDown)]
        [InlineData("XXXT/XAAX/CCXX", 1, 2, Direction.RightUp)]
        [InlineData("TXXX/XAAX/XXCC", 2, 2, Direction.LeftUp)]
        public void EachDirectionFindsTheWordFromItsFirstLetter(string rows, int x, int y, Direction direction)
        {
            List<PlacedWord> found = BoardHelperFunctions.FindPlacedWords(Board(rows), new List<string> { "CAT" });

            Assert.Equal(new[] { (x, y, direction, "CAT") }, found.Select(w => (w.x, w.y, w.direction, w.word)));
        }

        [Fact]
        public void AStraightRunWithAFalseStartStillYieldsTheWord()
        {
            List<PlacedWord> found = BoardHelperFunctions.FindPlacedWords(Board("XCCAT"), new List<string> { "CAT" });

            Assert.Equal(new[] { (2, 0, Direction.Right) }, found.Select(w => (w.x, w.y, w.direction)));
        }

        [Fact]
        public void SavedSpellingIsFoundIgnoringCaseAndSpacesAndAnAbsentWordIsLeftOut()
        {
            char[,] board = Board("ICECREAM/XPXXXXXX/XIXXXXXX/XEXXXXXX");

            List<PlacedWord> found = BoardHelperFunctions.FindPlacedWords(board, new List<string> { "Ice Cream", "ZEBRA", "pie" });

            Assert.Equal(new[] { (0, 0, Direction.Right, "IceCream"), (1, 1, Direction.Down, "pie") }, found.Select(w => (w.x, w.y, w.direction, w.word)));
        }
    }

    /// <summary>Swipes on the first easy level's board, dragged tile by tile through the tiles' pointer events.</summary>
    [Collection("Game")]
    public class RulesSwipe
    {
        // The board of Levels/easy_1:
        //    0 1 2 3 4 5 6 7
        // 0  M E S D S E Q T
        // 1  V M Z G W S W W
        // 2  I C E C R E A M
        // 3  A E C D D N K O
        // 4  P C B A P J O B
        // 5  P I T E K S A B
        // 6  L U H I M E M F
        // 7  E J P H D F W D
        private readonly GameFixture m_fixture;

        public RulesSwipe(GameFixture fixture)
        {
            m_fixture = fixture;
        }

        /// <summary>A fast drag enters only the first and last tiles: the tiles between are filled in, in swipe order.</summary>
        [Theory]
        [InlineData("0 2, 7 2", "ICECREAM", "ICE CREAM")]
        [InlineData("7 5, 2 5", "BASKET", "BASKET")]
        [InlineData("1 7, 1 3", "JUICE", "JUICE")]
        [InlineData("0 3, 0 7", "APPLE", "APPLE")]
        [InlineData("2 3, 5 6", "CAKE", "CAKE")]
        [InlineData("0 7, 3 4", "EUTA", "")]
        [InlineData("7 0, 4 3", "TWED", "")]
        [InlineData("5 6, 2 3", "EKAC", "")]
        // Two right and one down is on no line: the swipe stays on its first tile.
        [InlineData("0 0, 2 1", "M", "")]
        public void ASkippingDragReadsEveryTileOnItsLine(string path, string held, string found)
        {
            Session session = m_fixture.Start();
            session.Do("tap Play");

            Assert.Equal(held, Rules.Drag(path));
            Assert.Equal(found.Length > 0 ? new[] { found } : new string[0], Singleton<BoardLoader>.Instance.GetBoardManager.GetCompletedWords());
        }

        [Theory]
        // From two tiles, a tile next to the first turns the swipe.
        [InlineData("0 2, 1 2, 1 3", "IE")]
        // From two tiles, a tile further along their line fills the gap.
        [InlineData("0 2, 1 2, 3 2", "ICEC")]
        // From two tiles, a far tile on another line through the first rebuilds the swipe along it.
        [InlineData("0 2, 1 2, 2 4", "IEB")]
        // From three tiles, a tile on another line through the first rebuilds the swipe along it.
        [InlineData("0 2, 1 2, 2 2, 2 4", "IEB")]
        // From three tiles, a tile on no line through the first changes nothing.
        [InlineData("0 2, 1 2, 2 2, 1 4", "ICE")]
        // Going back over the swipe drops the tiles past the one re-entered.
        [InlineData("0 2, 1 2, 2 2, 3 2, 1 2", "IC")]
        public void ASwipeThatLeavesItsLineIsRebuiltFromItsFirstTile(string path, string held)
        {
            Session session = m_fixture.Start();
            session.Do("tap Play");

            Assert.Equal(held, Rules.Drag(path));
        }
    }
}

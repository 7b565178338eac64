// The host's part: one run of the game in this process. It loads the scene, turns player actions into the input and
// pointer events the EventSystem would deliver, runs frames, and reads the screen back as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using IxvoRa;
using SpitfireApi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalviZo;

namespace Host
{
    public class Session
    {
        /// <summary>Frames run after each action (3 s of game time), before more while the backend is busy.</summary>
        public const int SettleFrames = 60;

        public Scene Scene { get; private set; }
        public bool Quit { get; private set; }

        private List<string> m_activity = new List<string>();

        /// <summary>
        /// Loads the scene with its saves under savesFolder and its data under resourcesRoot, runs its first frames.
        /// configure, if given, sees the scene before it wakes (as a test changes a scene value).
        /// </summary>
        public void Start(string savesFolder, string resourcesRoot, Action<Scene> configure = null)
        {
            // The game's event lists are static: an earlier run's receivers are taken off before its objects go.
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                if (behaviour is IGameEventReceiverBase receiver)
                {
                    GameEvents.DeRegisterForEvent(receiver);
                }
            }
            Directory.CreateDirectory(savesFolder);
            EngineHost.Reset(savesFolder, resourcesRoot);
            Scene = SceneBuilder.Build();
            configure?.Invoke(Scene);
            Scene.Activate();
            Settle();
        }

        /// <summary>
        /// Runs one action and the frames after it. Returns null, or what was wrong with the action (which then
        /// changed nothing) or what the game threw.
        /// </summary>
        public string Do(string actionLine)
        {
            string line = actionLine.Trim();
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            string problem;
            switch (verb)
            {
                case "tap":
                    problem = Tap(arg);
                    break;
                case "swipe":
                    problem = Swipe(arg);
                    break;
                case "type":
                    Text field = Active<Text>("LevelField");
                    problem = field == null ? "no level field on the screen" : null;
                    if (field != null)
                    {
                        field.text = arg;
                    }
                    break;
                case "wait":
                    bool seconds = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s >= 0f;
                    problem = seconds ? null : "wait needs a number of seconds";
                    if (seconds)
                    {
                        EngineHost.Step((int)Math.Round(s / Time.deltaTime));
                    }
                    break;
                case "pause":
                case "resume":
                    EngineHost.SetApplicationPause(verb == "pause");
                    problem = null;
                    break;
                case "orient":
                    bool known = Enum.TryParse(arg, true, out DeviceOrientation orientation) && arg.Length > 0 && !char.IsDigit(arg[0]);
                    problem = known ? null : "unknown orientation: " + arg;
                    if (known)
                    {
                        EngineHost.SetDeviceOrientation(orientation);
                    }
                    break;
                case "quit":
                    // Unity writes PlayerPrefs as the app quits.
                    PlayerPrefs.Save();
                    Quit = true;
                    return null;
                default:
                    problem = "unknown action: " + line;
                    break;
            }
            if (problem != null && !problem.StartsWith("exception"))
            {
                m_activity = new List<string>();
                return problem;
            }
            Settle();
            return problem;
        }

        /// <summary>A click on the button called name that the screen shows, else on the IMGUI button drawn with that text.</summary>
        private string Tap(string name)
        {
            Button button = Reachable().OfType<Button>().LastOrDefault(b => b.name == name);
            if (button == null && !EngineHost.GuiLabels.Contains(name))
            {
                return "no button called " + name;
            }
            if (button != null && !button.interactable)
            {
                return name + " is not interactable";
            }
            EngineHost.SetMouseButton(true);
            EngineHost.Step(1);
            EngineHost.SetMouseButton(false);
            if (button == null)
            {
                EngineHost.ClickGuiButton(name);
                return null;
            }
            return Deliver(() => button.OnPointerClick(new PointerEventData()));
        }

        /// <summary>
        /// Presses the tile at (x1, y1), enters each tile on the way to (x2, y2) with the button held, a frame each,
        /// and releases: OnPointerUp goes to the pressed tile.
        /// </summary>
        private string Swipe(string arg)
        {
            int[] n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => int.TryParse(p, out int v) ? v : int.MinValue).ToArray();
            if (n.Length != 4 || n.Contains(int.MinValue))
            {
                return "swipe needs X1 Y1 X2 Y2";
            }
            int dx = n[2] - n[0], dy = n[3] - n[1], steps = Math.Max(Math.Abs(dx), Math.Abs(dy));
            bool reachable = Reachable().Contains(Singleton<BoardLoader>.Instance.GetBoardManager);
            var path = new List<BoardTile>();
            for (int i = 0; i <= steps; i++)
            {
                int x = n[0] + (int)Math.Round((double)dx * i / Math.Max(steps, 1), MidpointRounding.AwayFromZero);
                int y = n[1] + (int)Math.Round((double)dy * i / Math.Max(steps, 1), MidpointRounding.AwayFromZero);
                BoardTile tile = Singleton<BoardLoader>.Instance.Tiles.Find(t => t.XPos() == x && t.YPos() == y);
                if (tile == null || !reachable)
                {
                    return string.Format("no tile at {0} {1}", x, y);
                }
                path.Add(tile);
            }
            var data = new PointerEventData();
            EngineHost.SetMouseButton(true);
            string thrown = Deliver(() => path[0].OnPointerDown(data));
            EngineHost.Step(1);
            foreach (BoardTile tile in path.Skip(1))
            {
                thrown = thrown ?? Deliver(() => tile.OnPointerEnter(data));
                EngineHost.Step(1);
            }
            EngineHost.SetMouseButton(false);
            return thrown ?? Deliver(() => path[0].OnPointerUp(data));
        }

        /// <summary>An event handler's exception is logged and the game goes on, as the EventSystem does.</summary>
        private static string Deliver(Action handler)
        {
            try
            {
                handler();
                return null;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return "exception: " + e.GetType().Name + ": " + e.Message;
            }
        }

        /// <summary>A fixed number of frames, then more while the backend has requests out (a few seconds at most).</summary>
        private void Settle()
        {
            EngineHost.Step(SettleFrames);
            Stopwatch clock = Stopwatch.StartNew();
            while (Spitfire.Instance.QueueExecutor.Busy && clock.Elapsed.TotalSeconds < 5)
            {
                System.Threading.Thread.Sleep(2);
                EngineHost.Step(1);
            }
            EngineHost.Step(2);
            m_activity = EngineHost.TakeActivity();
        }

        private static T Active<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(c => c.name == name && c.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// The texts and buttons of each shown screen (the popup and shop over the others), the board, the console
        /// when drawn, the banner, and what the stand-ins were asked to do during the last action.
        /// </summary>
        public string Screen()
        {
            var text = new StringBuilder();
            foreach (object shown in Shown())
            {
                if (shown is UIScreen screen)
                {
                    text.AppendLine("== " + screen.name + " ==");
                }
                else if (shown is Text label)
                {
                    text.AppendLine(label.name + ": " + label.text);
                }
                else if (shown is BoardManager)
                {
                    Board(text);
                }
                else if (shown is string line)
                {
                    text.AppendLine(line);
                }
                else if (shown is List<Button> buttons && buttons.Count > 0)
                {
                    text.AppendLine("buttons: " + string.Join(" ", buttons.Select(ButtonText)));
                }
            }
            text.AppendLine("banner: " + (Singleton<AdManager>.Instance.BannerShowing ? "shown" : "not shown"));
            if (EngineHost.GuiLabels.Count > 0)
            {
                text.AppendLine("== console ==");
                foreach (string label in EngineHost.GuiLabels)
                {
                    text.AppendLine(label);
                }
            }
            if (m_activity.Count > 0)
            {
                text.AppendLine("== activity ==");
                m_activity.ForEach(line => text.AppendLine(line));
            }
            return text.ToString();
        }

        /// <summary>
        /// What the player sees, in order: each shown screen, then its texts, the board (as its BoardManager), notes,
        /// and the list of its buttons (each button also on its own). The game area slid off the screen hides its content.
        /// </summary>
        private List<object> Shown()
        {
            var shown = new List<object>();
            foreach (Transform screen in Children(Scene.Canvas.transform).Where(t => t.gameObject.activeSelf && t.GetComponent<UIScreen>() != null))
            {
                shown.Add(screen.GetComponent<UIScreen>());
                var buttons = new List<Button>();
                foreach (Transform child in Children(screen))
                {
                    Walk(child, shown, buttons);
                }
                shown.AddRange(buttons);
                shown.Add(buttons);
            }
            return shown;
        }

        /// <summary>What a press can reach: a shown popup covers the screens under it.</summary>
        private List<object> Reachable()
        {
            List<object> shown = Shown();
            int popup = shown.FindLastIndex(o => o is PopupScreen);
            return popup < 0 ? shown : shown.GetRange(popup, shown.Count - popup);
        }

        private void Walk(Transform t, List<object> shown, List<Button> buttons)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
            {
                return;
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                buttons.Add(button);
                return;
            }
            if (go.GetComponent<GameArea>() != null && ((RectTransform)t).anchoredPosition.y < -1f)
            {
                shown.Add(go.name + ": hidden");
                return;
            }
            if (go.name == "BoardHolder")
            {
                shown.Add(Singleton<BoardLoader>.Instance.GetBoardManager);
                return;
            }
            Text label = go.GetComponent<Text>();
            if (label != null && label.enabled && label.text.Length > 0)
            {
                shown.Add(label);
            }
            foreach (Transform child in Children(t))
            {
                Walk(child, shown, buttons);
            }
        }

        /// <summary>[Name texts-inside icon=sprite], with (portrait) for a turned picture and (locked) when not interactable.</summary>
        private static string ButtonText(Button button)
        {
            var parts = new List<string> { button.name };
            parts.AddRange(button.GetComponentsInChildren<Text>().Where(l => l.enabled && l.text.Length > 0).Select(l => l.text));
            Sprite sprite = button.GetComponent<Image>()?.sprite;
            if (sprite != null && !string.IsNullOrEmpty(sprite.name))
            {
                parts.Add("icon=" + sprite.name);
            }
            if (Math.Abs(button.transform.localRotation.z) > 0.01f)
            {
                parts.Add("(portrait)");
            }
            if (!button.interactable)
            {
                parts.Add("(locked)");
            }
            return "[" + string.Join(" ", parts) + "]";
        }

        /// <summary>The letters by row, [X] on a found word, (X) in the swipe; then the found words' lines.</summary>
        private static void Board(StringBuilder text)
        {
            BoardLoader loader = Singleton<BoardLoader>.Instance;
            List<BoardTile> tiles = loader.Tiles;
            if (tiles.Count == 0)
            {
                return;
            }
            text.AppendLine(string.Format("board {0}x{1}, [X] found, (X) swiped:", loader.BoardWidth, loader.BoardHeight));
            text.AppendLine("   " + string.Concat(Enumerable.Range(0, loader.BoardWidth).Select(x => " " + x.ToString().PadLeft(2) + " ")));
            for (int y = 0; y < loader.BoardHeight; y++)
            {
                var row = new StringBuilder(y.ToString().PadLeft(3));
                for (int x = 0; x < loader.BoardWidth; x++)
                {
                    BoardTile tile = tiles.Find(t => t.XPos() == x && t.YPos() == y);
                    Color c = tile.GetComponentInChildren<Text>(true).material.color;
                    string mark = Same(c, Scene.Found) ? "[]" : Same(c, Scene.Swiped) ? "()" : "  ";
                    row.Append(" ").Append(mark[0]).Append(tile.GetTileLetter()).Append(mark[1]);
                }
                text.AppendLine(row.ToString());
            }
            BoardManager board = loader.GetBoardManager;
            var lines = board.GetComponentsInChildren<LineRenderer>(true).Where(l => l != board.LineRenderer)
                .Select(l => string.Format(CultureInfo.InvariantCulture, "{0}-{1} {2}", Nearest(tiles, l.GetPosition(0)), Nearest(tiles, l.GetPosition(1)),
                    l.gameObject.activeSelf ? "alpha " + l.sharedMaterial.color.a.ToString("0.00", CultureInfo.InvariantCulture) : "hidden")).ToList();
            if (lines.Count > 0)
            {
                text.AppendLine("word lines: " + string.Join(", ", lines));
            }
        }

        private static string Nearest(List<BoardTile> tiles, Vector3 position)
        {
            BoardTile tile = tiles.OrderBy(t => Math.Pow(t.transform.position.x - position.x, 2) + Math.Pow(t.transform.position.y - position.y, 2)).First();
            return string.Format("({0},{1})", tile.XPos(), tile.YPos());
        }

        private static bool Same(Color a, Color b)
        {
            return Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b) < 0.01f;
        }

        private static IEnumerable<Transform> Children(Transform t)
        {
            return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
        }
    }
}

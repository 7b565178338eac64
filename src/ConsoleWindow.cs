/*
 * Keeps an in-game log console. A fixed-size ring buffer of Line entries is filled by Log, which
 * OnEnable subscribes to DebugLogDelegator's OnLog event, and OnGUI draws it either as a small
 * button or as a full-screen scrolling list. Log stores each text line of a message in its own
 * entry, and for errors and exceptions it also stores each line of the stack trace. Once the
 * buffer wraps, new entries overwrite the oldest ones. m_consoleState is raised by warnings and
 * errors and reset by the close button, and it picks the button's colour. Log stores nothing until
 * SetLogSize has built the buffer, which Start does.
 */
using UnityEngine;
using ZalviZo;

public class ConsoleWindow : Singleton<ConsoleWindow>
{
	/// <summary>
	/// m_firstLine is the oldest entry and m_currentLine is the next slot to write. Log pushes
	/// m_firstLine forward whenever writing catches up with it, so one slot always stays empty.
	/// With size 4, a fourth write sets m_currentLine to 0, which equals m_firstLine, so
	/// m_firstLine moves to 1 and slots 1–3 are shown.
	/// </summary>
	Line[] m_line;
	int m_firstLine = 0;
	int m_currentLine = 0;
	[SerializeField] bool m_openOnError = false;
	[SerializeField] int m_logSize = 256;
	[SerializeField] GameObject m_backgroundTint;
	GUIStyle m_buttonConsoleStyle;
	GUIStyle m_buttonNormal;
	GUIStyle m_buttonWarning;
	GUIStyle m_buttonError;
	Vector2 m_scrollPosition = Vector2.zero;
	Vector2 m_textSize = Vector2.zero;
	static Vector2 m_screenPosition = new Vector2 (0.025f, 0.15f);
	static Vector2 m_screenSize = new Vector2 (0.975f - m_screenPosition.x, 0.9f - m_screenPosition.y);
	bool m_minimized = true;
	bool m_hasCheckedLogin = false;

	enum ConsoleState
	{
		Clear,
		Warning,
		Error
	}

	private bool m_invisibleDebugButtons = false;

	private class Line
	{
		public LogType	type;
		public string	stack;
		public string	log;
		public Color	color;
		public int		pixelWidth;
	}

	void Start()
	{
		// Messages logged after OnEnable subscribes but before this runs are dropped, because Log
		// returns while m_line is null.
		SetLogSize(m_logSize);
	}

	/// <summary>
	/// Pairs the subscribe in OnEnable with the unsubscribe in OnDisable, so Log is attached to
	/// OnLog at most once.
	/// </summary>
	bool m_registered = false;

	void OnEnable()
	{
		if (!m_registered)
		{
			DebugLogDelegator.Instance.OnLog += Log;
			m_registered = true;
		}
	}

	void OnDisable()
	{
		if (m_registered)
		{
			if (DebugLogDelegator.Instance != null)
			{
				DebugLogDelegator.Instance.OnLog -= Log;
			}
			m_registered = false;
		}
	}

	/// <summary>
	/// Throws away every stored line and resets both indices. newSize must be at least 1: with 0,
	/// the modulo in Log divides by zero and OnGUI indexes an empty array.
	/// </summary>
	public void SetLogSize(int newSize)
	{
		m_currentLine = 0;
		m_firstLine = 0;
		m_line = new Line[newSize];
		for (int i = 0; i < m_line.Length; i++)
		{
			m_line[i] = new Line();
			m_line[i].type = LogType.Log;
			m_line[i].stack = string.Empty;
			m_line[i].log = string.Empty;
			m_line[i].color = Color.white;
			m_line[i].pixelWidth = 0;
		}
	}

	/// <summary>
	/// Keeps the current capacity, and so needs m_line to exist already, which means Start must
	/// have run.
	/// </summary>
	public void Clear()
	{
		SetLogSize(m_line.Length);
	}

	private ConsoleState m_consoleState = ConsoleState.Clear;

	/// <summary>
	/// With the threaded callback this may run off the main thread. An error reading "a\nb" with a
	/// two-line stack uses 5 slots: 2 message lines, the "Call stack:" header and 2 stack lines,
	/// all with the same type and colour.
	/// </summary>
	void Log(string log, string stack, LogType type)
	{
		if (m_line == null)
		{
			return;
		}

		// Log and Assert entries stay white. An Exception always opens the window, while an Error
		// opens it only when m_openOnError is set.
		Color color = Color.white;
		if (type == LogType.Error)
		{
			color = Color.red;
			if (m_openOnError)
			{
				ShowConsoleWindow(true);
			}
		}
		else if (type == LogType.Exception)
		{
			color = Color.red;
			ShowConsoleWindow(true);
		}
		else if (type == LogType.Warning)
		{
			// A warning only raises the state from Clear, so it never hides an earlier error.
			if (m_consoleState == ConsoleState.Clear)
			{
				m_consoleState = ConsoleState.Warning;
			}
			color = Color.yellow;
		}

		string[] split = log.Split('\n');
		foreach (string line in split)
		{
			m_line[m_currentLine].type = type;
			m_line[m_currentLine].stack = stack;
			m_line[m_currentLine].log = line;
			m_line[m_currentLine].color = color;
			m_currentLine = (m_currentLine + 1) % m_line.Length;
			if (m_currentLine == m_firstLine)
			{
				m_firstLine = (m_firstLine + 1) % m_line.Length;
			}
		}

		if (type == LogType.Exception || type == LogType.Error)
		{
			if (m_consoleState == ConsoleState.Clear || m_consoleState == ConsoleState.Warning)
			{
				m_consoleState = ConsoleState.Error;
			}
			m_line[m_currentLine].type = type;
			m_line[m_currentLine].stack = stack;
			m_line[m_currentLine].log = "Call stack:";
			m_line[m_currentLine].color = color;
			m_currentLine = (m_currentLine + 1) % m_line.Length;
			if (m_currentLine == m_firstLine)
			{
				m_firstLine = (m_firstLine + 1) % m_line.Length;
			}

			split = stack.Split('\n');
			foreach (string line in split)
			{
				m_line[m_currentLine].type = type;
				m_line[m_currentLine].stack = stack;
				m_line[m_currentLine].log = line;
				m_line[m_currentLine].color = color;
				m_currentLine = (m_currentLine + 1) % m_line.Length;
				if (m_currentLine == m_firstLine)
				{
					m_firstLine = (m_firstLine + 1) % m_line.Length;
				}
			}
		}
	}

	/// <summary>
	/// Log calls this on whichever thread logged, so the tint follows m_minimized in OnGUI, on the
	/// main thread.
	/// </summary>
	private void ShowConsoleWindow(bool show)
	{
		m_minimized = !show;
	}

	void OnGUI()
	{
		if (m_backgroundTint != null)
		{
			m_backgroundTint.SetActive(!m_minimized);
		}

		// Word wrap is off so each entry stays on one line and CalcSize measures its full width.
		GUIStyle verticalStyle = new GUIStyle(GUI.skin.label);
		verticalStyle.wordWrap = false;

		// Scrollbars scale with screen width against a 768-pixel reference: at 1536 pixels wide
		// they are 2 × 32 = 64 pixels.
		GUI.skin.verticalScrollbar.fixedWidth = (Screen.width / 768f) * 32f;
		GUI.skin.verticalScrollbarThumb.fixedWidth = (Screen.width / 768f) * 32f;
		GUI.skin.horizontalScrollbar.fixedHeight = (Screen.width / 768f) * 32f;
		GUI.skin.horizontalScrollbarThumb.fixedHeight = (Screen.width / 768f) * 32f;

		// The button styles are built once, on the first OnGUI call, from GUI.skin.
		if (m_buttonConsoleStyle == null)
		{
			m_buttonNormal = new GUIStyle(GUI.skin.button);
			m_buttonWarning = new GUIStyle(GUI.skin.button);
			m_buttonError = new GUIStyle(GUI.skin.button);

			m_buttonNormal.normal.textColor = Color.white;
			m_buttonWarning.normal.textColor = Color.yellow;
			m_buttonWarning.fontStyle = FontStyle.Bold;
			m_buttonError.normal.textColor = Color.red;
			m_buttonError.fontStyle = FontStyle.Bold;

			m_buttonConsoleStyle = m_buttonNormal;
		}

		switch (m_consoleState)
		{
			case ConsoleState.Clear:
			{
				m_buttonConsoleStyle = m_buttonNormal;
				break;
			}
			case ConsoleState.Warning:
			{
				m_buttonConsoleStyle = m_buttonWarning;
				break;
			}
			case ConsoleState.Error:
			{
				m_buttonConsoleStyle = m_buttonError;
				break;
			}
		}

		if (m_minimized)
		{
			// At 768 pixels wide the button is 100×50, anchored to the bottom-left corner.
			Vector2 buttonSize = new Vector2((Screen.width / 768f) * 100.0f, (Screen.width / 768f) * 50.0f);
			Rect buttonRect = new Rect(0, Screen.height - buttonSize.y, buttonSize.x, buttonSize.y);
			// With alpha 0 the button is not drawn but still takes clicks. Alpha is restored
			// straight afterwards so later GUI drawing is not hidden.
			if (m_invisibleDebugButtons)
			{
				SetGUIColorTransparent(true);
			}
			if (GUI.Button(buttonRect, "CONSOLE", m_buttonConsoleStyle))
			{
				ShowConsoleWindow(true);
			}
			if (m_invisibleDebugButtons)
			{
				SetGUIColorTransparent(false);
			}
		}
		else
		{
			Rect rectTop = new Rect(0, 0, Screen.width, 100);
			if (GUI.Button(rectTop, "CLOSE"))
			{
				// Closing sets the button back to white until the next warning or error.
				m_consoleState = ConsoleState.Clear;
				ShowConsoleWindow(false);
			}

			Rect rect = new Rect(0, 100, Screen.width, Screen.height - 100);
			GUI.Box(rect, string.Empty);
			bool onBottom = (m_scrollPosition.y >= m_textSize.y - rect.height);
			// The content area uses m_textSize from the previous frame, because this frame's size
			// is only known after every line has been drawn.
			m_scrollPosition = GUI.BeginScrollView(rect, m_scrollPosition, new Rect(0, 0, m_textSize.x, m_textSize.y), true, true);
			int lineHeight = (int)verticalStyle.CalcHeight(new GUIContent("WWW"), 999f);
			Rect place = new Rect(20, 0, m_textSize.x, lineHeight);
			m_textSize.x = 0;
			// Draws from oldest to newest. As a do-while, when both indices are equal, as they are
			// right after SetLogSize, it draws the whole blank buffer once.
			int i = m_firstLine;
			do
			{
				verticalStyle.normal.textColor = m_line[i].color;
				GUI.Label(place, m_line[i].log, verticalStyle);
				place.y += lineHeight;
				int width = (int)verticalStyle.CalcSize(new GUIContent(m_line[i].log)).x;
				m_textSize.x = Mathf.Max(width, m_textSize.x, rect.width);
				i = (i + 1) % m_line.Length;
			}
			while (i != m_currentLine);
			m_textSize.y = place.y;
			GUI.EndScrollView();
		}
	}

	void SetGUIColorTransparent(bool transparent)
	{
		float alpha = 1.0f;
		if (transparent)
		{
			alpha = 0.0f;
		}
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
	}

	public void SetDebugButtonsInvisible(bool invisible)
	{
		m_invisibleDebugButtons = invisible;
	}
}

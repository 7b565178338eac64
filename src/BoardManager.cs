/*
 * Tracks a swipe across a word-search board. It turns tile events into a straight-line selection
 * of tiles, draws a line along that selection, and checks the spelled letters against the current
 * level's word list. OnTileDown starts a selection and OnTilePressed extends, rebuilds or trims it
 * as the pointer moves. OnTileUp, which Update also calls when the mouse button is released,
 * checks the word through CheckPressedTiles and restores tile colours. The methods share
 * m_pressedTiles (the live selection, with index 0 as its anchor), m_usedTiles and m_createdWords
 * (found words), and m_createdLineRenderers (one pooled line per found word). InitBoard must run
 * before swiping, because the delayed Initialise derives the tile spacing that line drawing uses
 * and replays saved words through the same handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxvoRa;

/// <summary>
/// Receives tile events carrying a BoardTile. It registers itself in Awake, so only events raised
/// after Awake reach it.
/// </summary>
public class BoardManager : MonoBehaviour, IGameEventReceiver<EventTypes.TileEvents, BoardTile>
{
    /// <summary>
    /// The live swipe line, which has two positions. Position 0 sits behind the first selected tile
    /// and position 1 sits just past the latest tile. OnTileUp collapses both to the origin at
    /// m_lineRendererZPos.
    /// </summary>
    [SerializeField]
    LineRenderer m_lineRenderer;

    public LineRenderer LineRenderer { get { return m_lineRenderer; } }

    [SerializeField]
    float m_initialLineWidth = 0.7f;
    [SerializeField]
    float m_lineRendererZPos = -1.0f;
    [SerializeField]
    float m_levelCompleteTime = 1.5f;
    [SerializeField]
    float m_lineFadeTime = 0.25f;

    [SerializeField]
    GameObject m_boardCompleteParticlesPrefab;

    /// <summary>
    /// Created from the prefab by whichever of DeactivateParticles, CompleteLevel or
    /// ActivateBoardCompleteParticles runs first, and parented five transforms above this one.
    /// </summary>
    ParticleSystem m_boardCompleteParticles;

    /// <summary>
    /// Alpha read once from the pool material in Awake. It is the visible alpha for found-word
    /// lines, used when they are created and as the target when fading them in.
    /// </summary>
    float m_lineRendererAlphaColor;

    /// <summary>
    /// The word lines' running fade, stopped when the lines are shown or hidden again.
    /// </summary>
    Coroutine m_fadeLinesRoutine;

    /// <summary>
    /// The current selection. Every add checks Contains first, so it never holds a tile twice.
    /// Index 0 is treated as the anchor, but ReorderBoardTiles sorts this list in place, so after a
    /// reorder the anchor is whichever tile the direction's sort puts first.
    /// </summary>
    List<BoardTile> m_pressedTiles = new List<BoardTile>();
    /// <summary>
    /// Tiles belonging to found words, filled by AddRange without a duplicate check. A deselected
    /// tile takes the entered-word colour if it is in here, and the plain colour otherwise.
    /// </summary>
    List<BoardTile> m_usedTiles = new List<BoardTile>();
    /// <summary>
    /// Found words stored as written in the level's BoardWords, spaces included. Its count is
    /// compared with BoardWords.Count to detect that the level is complete.
    /// </summary>
    List<string> m_createdWords = new List<string>();
    /// <summary>
    /// Words loaded from the save in Initialise. They drive the replay in HighlightFoundWords and
    /// tell ClueHandler whether a newly made word had already been saved.
    /// </summary>
    List<string> m_savedWords = new List<string>();
    /// <summary>
    /// One pooled line per found word, created in WordMade and handed back to the pool in
    /// CleanBoard.
    /// </summary>
    List<LineRenderer> m_createdLineRenderers = new List<LineRenderer>();

    void Awake()
    {
        GameEvents.RegisterForEvents(this);
        // The alpha is cached here as a float, so later changes to the pool's material alpha are
        // not seen by this board.
        m_lineRendererAlphaColor = LineRendererPool.Instance.GetMaterialAlpha();
    }

    #region Events
    public void OnEventReceived(EventTypes.TileEvents flag, BoardTile payload)
    {
        // Only Pressed, OnDown and OnUp are handled; other tile flags fall through and do nothing.
        switch (flag)
        {
            case EventTypes.TileEvents.Pressed:
                OnTilePressed(payload);
                break;
            case EventTypes.TileEvents.OnDown:
                OnTileDown(payload);
                break;
            case EventTypes.TileEvents.OnUp:
                OnTileUp();
                break;
        }
    }
    /// <summary>
    /// Tile events without a payload are ignored.
    /// </summary>
    public void OnEventReceived(EventTypes.TileEvents flag) { }

    /// <summary>
    /// Called as the pointer enters a tile during a swipe. It has three cases: a new tile that
    /// continues the line, a new tile that breaks the line (the selection is rebuilt from the
    /// anchor), and a tile already selected (the selection is trimmed back to the line from the
    /// anchor to that tile). If any tile was drawn, the selection is then sorted and the clue text
    /// shows the word read so far.
    /// </summary>
    void OnTilePressed(BoardTile payload)
    {
        // m_tilesSwiped lets Update end the swipe when the button is released away from any tile,
        // because only this handler sets it.
        m_tilesSwiped = true;
        m_currentTile = payload;

        if (!m_pressedTiles.Contains(payload))
        {
            // With an empty selection the tile becomes the anchor in the else branch below.
            if (m_pressedTiles.Count >= 1)
            {
                BoardTile firstTile = m_pressedTiles[0];
                BoardTile lastTile = m_pressedTiles[m_pressedTiles.Count - 1];

                Direction swipeDir;

                // With one tile, the direction runs from the anchor to the new tile; with more,
                // from the anchor to the last tile, so a new tile must continue the established
                // line. Example: anchor (2,2) and last (3,3) give RightDown, and a payload at
                // (4,4) then passes CheckValidTile because both coordinates step by +1.
                if (m_pressedTiles.Count == 1)
                    swipeDir = GetDirectionFromTiles(firstTile, payload);
                else
                    swipeDir = GetDirectionFromTiles(firstTile, lastTile);

                // The payload must be exactly one step beyond the last tile in swipeDir. With one
                // tile and a non-straight offset, swipeDir is None and this fails.
                if (CheckValidTile(lastTile, payload, swipeDir))
                {
                    m_pressedTiles.Add(payload);
                    payload.SetHighlightedWordTextColour();
                    DrawSwipeLines(payload, swipeDir);

                    // GetTilesBetween excludes both ends and returns the tiles strictly between
                    // the anchor and the current tile; any not yet selected are added and drawn.
                    List<BoardTile> tilesBetween = GetTilesBetween(m_pressedTiles[0], m_currentTile);

                    for (int i = 0; i < tilesBetween.Count; i++)
                    {
                        if (!m_pressedTiles.Contains(tilesBetween[i]))
                        {
                            m_pressedTiles.Add(tilesBetween[i]);
                            tilesBetween[i].SetHighlightedWordTextColour();
                            DrawSwipeLines(tilesBetween[i], swipeDir);
                        }
                    }
                }
                else
                {
                    // A two-tile selection that cannot be extended: the pointer has changed
                    // direction close to the anchor.
                    if (m_pressedTiles.Count == 2)
                    {
                        Debug.LogFormat("Pressed tiles 2");

                        // If the new tile touches the anchor, the second tile is dropped and the
                        // line restarts toward the new tile. Example: anchor (2,2), second (3,2),
                        // pointer moves to (3,3); (3,2) is removed and the direction becomes
                        // RightDown.
                        if (IsTileAdjacentTo(m_pressedTiles[0], m_currentTile))
                        {
                            // A tile that leaves the selection reverts to the entered-word colour
                            // if it belongs to a found word, otherwise to the plain colour. The
                            // same pattern recurs wherever tiles are dropped.
                            if (!m_usedTiles.Contains(m_pressedTiles[m_pressedTiles.Count - 1]))
                                m_pressedTiles[m_pressedTiles.Count - 1].ResetTextColour();
                            else
                                m_pressedTiles[m_pressedTiles.Count - 1].SetEnteredWordTextColour();

                            m_pressedTiles.RemoveAt(m_pressedTiles.Count - 1);

                            // The ends are added explicitly because GetTilesBetween omits them.
                            // The anchor is already selected, so the loop below adds only the
                            // missing tiles.
                            List<BoardTile> tilesBetween = GetTilesBetween(m_pressedTiles[0], m_currentTile);

                            if (!tilesBetween.Contains(m_pressedTiles[0]))
                                tilesBetween.Add(m_pressedTiles[0]);
                            if (!tilesBetween.Contains(m_currentTile))
                                tilesBetween.Add(m_currentTile);

                            Debug.LogFormat("Found tiles between tile {0} and tile {1}, amount: {2}",
                                            m_pressedTiles[0].GetTileLetter(), m_currentTile.GetTileLetter(), tilesBetween.Count);

                            swipeDir = GetDirectionFromTiles(m_pressedTiles[0], m_currentTile);

                            for (int i = 0; i < tilesBetween.Count; i++)
                            {
                                if (!m_pressedTiles.Contains(tilesBetween[i]))
                                {
                                    m_pressedTiles.Add(tilesBetween[i]);
                                    tilesBetween[i].SetHighlightedWordTextColour();
                                    DrawSwipeLines(tilesBetween[i], swipeDir);
                                }
                            }
                        }
                        else
                        {
                            // Not adjacent to the anchor: the new direction from the anchor is
                            // compared with the direction the selection already had.
                            Direction dir1 = GetDirectionFromTiles(m_pressedTiles[0], payload);
                            Direction dir2 = GetDirectionFromTiles(m_pressedTiles[0], m_pressedTiles[1]);

                            // Same straight direction means the pointer jumped further along the
                            // line, so the gap is filled. swipeDir still holds the anchor-to-last
                            // direction, which equals dir1 here.
                            if (dir1 == dir2 && dir1 != Direction.None)
                            {
                                List<BoardTile> tilesBetween = GetTilesBetween(m_pressedTiles[0], m_currentTile);

                                if (!tilesBetween.Contains(m_pressedTiles[0]))
                                    tilesBetween.Add(m_pressedTiles[0]);
                                if (!tilesBetween.Contains(m_currentTile))
                                    tilesBetween.Add(m_currentTile);

                                Debug.LogFormat("Found tiles between tile {0} and tile {1}, amount: {2}",
                                            m_pressedTiles[0].GetTileLetter(), m_currentTile.GetTileLetter(), tilesBetween.Count);

                                for (int i = 0; i < tilesBetween.Count; i++)
                                {
                                    if (!m_pressedTiles.Contains(tilesBetween[i]))
                                    {
                                        m_pressedTiles.Add(tilesBetween[i]);
                                        tilesBetween[i].SetHighlightedWordTextColour();
                                        DrawSwipeLines(tilesBetween[i], swipeDir);
                                    }
                                }
                            }
                            else if (dir1 != Direction.None)
                            {
                                // i is decremented and incremented on each pass, so it stays at 1.
                                // Each pass removes whatever is at index 1 until only the anchor
                                // is left; for example, three tiles take two passes to reach one.
                                for (int i = 1; i < m_pressedTiles.Count; i--, i++)
                                {
                                    if (!m_usedTiles.Contains(m_pressedTiles[i]))
                                        m_pressedTiles[i].ResetTextColour();
                                    else
                                        m_pressedTiles[i].SetEnteredWordTextColour();

                                    m_pressedTiles.RemoveAt(i);
                                }

                                List<BoardTile> tilesBetween = GetTilesBetween(m_pressedTiles[0], m_currentTile);

                                if (!tilesBetween.Contains(m_pressedTiles[0]))
                                    tilesBetween.Add(m_pressedTiles[0]);
                                if (!tilesBetween.Contains(m_currentTile))
                                    tilesBetween.Add(m_currentTile);

                                Debug.LogFormat("Found tiles between tile {0} and tile {1}, amount: {2}",
                                            m_pressedTiles[0].GetTileLetter(), m_currentTile.GetTileLetter(), tilesBetween.Count);

                                for (int i = 0; i < tilesBetween.Count; i++)
                                {
                                    if (!m_pressedTiles.Contains(tilesBetween[i]))
                                    {
                                        m_pressedTiles.Add(tilesBetween[i]);
                                        tilesBetween[i].SetHighlightedWordTextColour();
                                        DrawSwipeLines(tilesBetween[i], dir1);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Three or more tiles and the new tile does not continue the line. If it
                        // lies on any straight line from the anchor, the selection collapses and
                        // is rebuilt; otherwise nothing changes.
                        Direction dir = GetDirectionFromTiles(m_pressedTiles[0], payload);

                        if (dir != Direction.None)
                        {
                            // i stays at 1 because of the paired decrement and increment, so this
                            // strips every tile after the anchor.
                            for (int i = 1; i < m_pressedTiles.Count; i--, i++)
                            {
                                if (!m_usedTiles.Contains(m_pressedTiles[i]))
                                    m_pressedTiles[i].ResetTextColour();
                                else
                                    m_pressedTiles[i].SetEnteredWordTextColour();

                                m_pressedTiles.RemoveAt(i);
                            }

                            List<BoardTile> tilesBetween = GetTilesBetween(m_pressedTiles[0], m_currentTile);

                            if (!tilesBetween.Contains(m_pressedTiles[0]))
                                tilesBetween.Add(m_pressedTiles[0]);
                            if (!tilesBetween.Contains(m_currentTile))
                                tilesBetween.Add(m_currentTile);

                            // The direction is recomputed from the anchor to the new tile so the
                            // rebuilt tiles are drawn along the new line.
                            swipeDir = GetDirectionFromTiles(m_pressedTiles[0], m_currentTile);

                            for (int i = 0; i < tilesBetween.Count; i++)
                            {
                                if (!m_pressedTiles.Contains(tilesBetween[i]))
                                {
                                    m_pressedTiles.Add(tilesBetween[i]);
                                    tilesBetween[i].SetHighlightedWordTextColour();
                                    DrawSwipeLines(tilesBetween[i], swipeDir);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // First tile of a swipe arriving as a Pressed event. Drawing with None and one
                // selected tile gives a short horizontal stub centred on it.
                m_pressedTiles.Add(payload);
                payload.SetHighlightedWordTextColour();
                DrawSwipeLines(payload, Direction.None);
            }
        }
        else
        {
            // The pointer has moved back onto a selected tile. The inclusive set from the anchor
            // to this tile is built; selected tiles outside it are dropped, and unselected board
            // tiles inside it are added.
            List<BoardTile> tilesBetween = GetTilesBetween(m_pressedTiles[0], m_currentTile);

            if (!tilesBetween.Contains(m_pressedTiles[0]))
                tilesBetween.Add(m_pressedTiles[0]);
            if (!tilesBetween.Contains(m_currentTile))
                tilesBetween.Add(m_currentTile);

            bool fixMultiTileMistake = false;

            // Every board tile is scanned, so the work done per event grows with board size.
            List<BoardTile> tiles = BoardLoader.Instance.Tiles;

            for (int i = 0; i < tiles.Count; i++)
            {
                BoardTile t = tiles[i];
                if (!tilesBetween.Contains(t))
                {
                    if (m_pressedTiles.Contains(t))
                    {
                        m_pressedTiles.Remove(t);
                        fixMultiTileMistake = true;

                        if (!m_usedTiles.Contains(t))
                            t.ResetTextColour();
                        else
                            t.SetEnteredWordTextColour();
                    }
                }
                else if (!m_pressedTiles.Contains(t))
                {
                    m_pressedTiles.Add(t);
                    t.SetHighlightedWordTextColour();
                }
            }

            // The live line end is always redrawn at the current tile here, which also marks the
            // selection as changed.
            Direction swipeDir = GetDirectionFromTiles(m_pressedTiles[0], m_currentTile);
            DrawSwipeLines(m_currentTile, swipeDir);

            // The flag is set only when trimming removed a tile; the current tile is then made
            // sure to still be in the selection.
            if (fixMultiTileMistake)
            {
                if (!m_pressedTiles.Contains(m_currentTile))
                {
                    m_pressedTiles.Add(m_currentTile);
                    m_currentTile.SetHighlightedWordTextColour();
                }
            }
        }

        // m_pressedTilesChanged is set only by DrawSwipeLines, so the clue text refreshes only
        // when this event drew something. Sorting first puts the tiles in board order along the
        // line so the letters read correctly.
        if (m_pressedTilesChanged)
        {
            Direction swipeDir = GetDirectionFromTiles(m_pressedTiles[0], m_currentTile);
            m_pressedTiles = ReorderBoardTiles(m_pressedTiles, swipeDir);

            // GetSwipedWord returns lower case and may drop tiles that break the line from
            // m_pressedTiles; the result is upper-cased for the clue display.
            string currentWord = GetSwipedWord(m_pressedTiles[0], m_currentTile, swipeDir);
            currentWord = currentWord.ToUpper();
            ClueHandler.Instance.UpdateClueText(currentWord);
            m_pressedTilesChanged = false;
        }
    }
    #endregion

    /// <summary>
    /// The tile from the latest Pressed event. It is the far end used for every rebuild or trim,
    /// and CleanBoard sets it to null.
    /// </summary>
    BoardTile m_currentTile;
    bool m_tilesSwiped;
    bool m_pressedTilesChanged;

    /// <summary>
    /// Direction of the previous DrawSwipeLines call. When the direction changes, line position 0
    /// is re-anchored behind the first tile.
    /// </summary>
    Direction m_previousDirection;
    /// <summary>
    /// World distance between neighbouring columns, derived in Initialise. Both line width and
    /// endpoint offsets scale from it.
    /// </summary>
    float m_widthPerSquare;
    float m_heightPerSquare;

    bool m_highlightingFoundWords;

    /// <summary>
    /// Kept by InitBoard for the delayed Initialise.
    /// </summary>
    BoardTile m_firstTile;

    /// <summary>
    /// Initialise runs after 0.25 seconds through Invoke, which looks the method up by its name
    /// string, so renaming Initialise stops it from being called.
    /// </summary>
    public void InitBoard(BoardTile firstTile)
    {
        m_firstTile = firstTile;
        Invoke("Initialise", 0.25f);
    }

    /// <summary>
    /// Derives tile spacing from the first tile's world position, assuming the board is centred on
    /// the origin. Example: width 5 gives middle column 2; a first tile at column 0 and x = -4 is 2
    /// columns from the middle, so m_widthPerSquare is 2.
    /// </summary>
    void Initialise()
    {
        Vector3 fTilePos = m_firstTile.transform.position;
        float middleWidth = (BoardLoader.Instance.BoardWidth - 1) / 2.0f;

        float xDis;
        if (m_firstTile.XPos() < middleWidth)
            xDis = middleWidth - m_firstTile.XPos();
        else
            xDis = m_firstTile.XPos() - middleWidth;

        m_widthPerSquare = Mathf.Abs(fTilePos.x / xDis);

        // Vertical spacing uses the row index plus a half. Example: row 0 at y = 1 gives yDis 0.5
        // and a height of 2.
        float yDis = m_firstTile.YPos() + 0.5f;

        m_heightPerSquare = Mathf.Abs(fTilePos.y / yDis);

        // The live line is three quarters of a column wide; lines for found words copy this
        // multiplier.
        LineRenderer.widthMultiplier = m_widthPerSquare * 0.75f;

        // Saved words are looked up by the current level's image reference. When some exist, they
        // are replayed after a further 0.25 seconds.
        if (SaveGameManager.Instance.GetWordsFound(BoardProgressManager.Instance.GetCurrentLevel().ImageReference,
                                                out m_savedWords))
        {
            Invoke("HighlightFoundWords", 0.25f);
        }

        // Makes sure the completion particles exist and are stopped, then hides them after their
        // duration plus two seconds.
        StartCoroutine(DeactivateParticles());
    }


    IEnumerator DeactivateParticles()
    {
        if (m_boardCompleteParticles == null)
        {
            m_boardCompleteParticles = GameObject.Instantiate(m_boardCompleteParticlesPrefab).GetComponent<ParticleSystem>();
            // Parented five transforms up with local values kept, so the board must sit at least
            // that deep in the hierarchy.
            m_boardCompleteParticles.transform.SetParent(this.transform.parent.parent.parent.parent.parent, false);
        }

        m_boardCompleteParticles.Stop();
        yield return new WaitForSeconds(m_boardCompleteParticles.main.duration + 2);
        m_boardCompleteParticles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sorts the list in place and returns the same list. Diagonals reuse the vertical sorts: each
    /// tile on a diagonal is in a different row, so ordering by row also orders them along the
    /// line. None leaves the order unchanged.
    /// </summary>
    List<BoardTile> ReorderBoardTiles(List<BoardTile> tiles, Direction swipeDir)
    {
        switch (swipeDir)
        {
            case Direction.Up:
                tiles.Sort(BoardTileSortingMethods.SortByPositionUp);
                break;
            case Direction.Down:
                tiles.Sort(BoardTileSortingMethods.SortByPositionDown);
                break;
            case Direction.Left:
                tiles.Sort(BoardTileSortingMethods.SortByPositionLeft);
                break;
            case Direction.Right:
                tiles.Sort(BoardTileSortingMethods.SortByPositionRight);
                break;
            case Direction.RightDown:
                tiles.Sort(BoardTileSortingMethods.SortByPositionDown);
                break;
            case Direction.RightUp:
                tiles.Sort(BoardTileSortingMethods.SortByPositionUp);
                break;
            case Direction.LeftDown:
                tiles.Sort(BoardTileSortingMethods.SortByPositionDown);
                break;
            case Direction.LeftUp:
                tiles.Sort(BoardTileSortingMethods.SortByPositionUp);
                break;
            case Direction.None:
            break;
        }

        return tiles;
    }

    /// <summary>
    /// First contact with a tile. With zero or one tile already selected, the tile is added with no
    /// line check; with more, it must continue the line from the anchor to the last tile.
    /// HighlightFoundWords also uses this to set the anchor of each replayed word.
    /// </summary>
    void OnTileDown(BoardTile payload)
    {
        if(!m_pressedTiles.Contains(payload))
        {
            if(m_pressedTiles.Count > 1)
            {
                BoardTile firstTile = m_pressedTiles[0];
                BoardTile lastTile = m_pressedTiles[m_pressedTiles.Count - 1];

                Direction swipeDir = GetDirectionFromTiles(firstTile, lastTile);

                if(CheckValidTile(m_pressedTiles[m_pressedTiles.Count - 1],payload, swipeDir))
                {
                    m_pressedTiles.Add(payload);
                    payload.SetHighlightedWordTextColour();
                    DrawSwipeLines(payload, Direction.None);
                }
            }
            else
            {
                m_pressedTiles.Add(payload);
                payload.SetHighlightedWordTextColour();
                DrawSwipeLines(payload, Direction.None);
                // The clue shows the single letter in upper case until a Pressed event builds a
                // longer word.
                ClueHandler.Instance.UpdateClueText(payload.GetTileLetter().ToUpper());
            }
        }
    }

    /// <summary>
    /// Ends a swipe: checks the word, collapses the live line and restores colours. With an empty
    /// selection only m_tilesSwiped is cleared.
    /// </summary>
    void OnTileUp()
    {
        m_tilesSwiped = false;

        if (m_pressedTiles.Count > 0)
        {
            // CheckPressedTiles reads the selection, so it must run before the colours are reset
            // and the list is cleared.
            CheckPressedTiles();

            LineRenderer.SetPosition(0, new Vector3(0, 0, m_lineRendererZPos));
            LineRenderer.SetPosition(1, new Vector3(0, 0, m_lineRendererZPos));
            LineRenderer.numCapVertices = 0;
            m_previousDirection = Direction.None;

            // Every selected tile is reset first and then every used tile is recoloured. That
            // order leaves tiles of a just-found word in the entered-word colour.
            foreach (BoardTile t in m_pressedTiles)
            {
                t.ResetTextColour();
            }

            foreach (BoardTile t2 in m_usedTiles)
            {
                t2.SetEnteredWordTextColour();
            }

            m_pressedTiles.Clear();
        }
    }


    /// <summary>
    /// True when both coordinates differ by at most one, so diagonal neighbours count and a tile is
    /// adjacent to itself.
    /// </summary>
    bool IsTileAdjacentTo(BoardTile tile, BoardTile tile2)
    {
        int tilePosX = tile.XPos();
        int tilePosY = tile.YPos();

        int tile2PosX = tile2.XPos();
        int tile2PosY = tile2.YPos();

        if(tilePosX == tile2PosX ||
            tilePosX + 1 == tile2PosX ||
            tilePosX - 1 == tile2PosX)
        {
            if(tilePosY == tile2PosY ||
                tilePosY + 1 == tile2PosY ||
                tilePosY - 1 == tile2PosY)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Catches the button being released while m_tilesSwiped is set, even when no OnUp event
    /// arrives.
    /// </summary>
    void Update()
    {
        if(m_tilesSwiped)
        {
            if(!Input.GetMouseButton(0))
                OnTileUp();
        }
    }

    /// <summary>
    /// Returns the board tiles strictly between two tiles on a straight line, ends excluded. The
    /// result is empty when the tiles are neighbours or not in line, where the direction is None.
    /// </summary>
    List<BoardTile> GetTilesBetween(BoardTile tile1, BoardTile tile2)
    {
        List<BoardTile> tilesBetween = new List<BoardTile>();

        Direction swipeDir = GetDirectionFromTiles(tile1, tile2);

        List<BoardTile> boardTiles = BoardLoader.Instance.Tiles;

        switch (swipeDir)
        {
            case Direction.Up:
                // Orthogonal cases keep tiles in the same column or row whose other coordinate
                // lies strictly between the two ends.
                tilesBetween = boardTiles.FindAll(t=> t.XPos() == tile1.XPos() && t.YPos() < tile1.YPos() &&
                    t.YPos() > tile2.YPos());
                break;
            case Direction.Down:
                tilesBetween = boardTiles.FindAll(t => t.XPos() == tile1.XPos() && t.YPos() > tile1.YPos() &&
                    t.YPos() < tile2.YPos());
            break;
            case Direction.Left:
                tilesBetween = boardTiles.FindAll(t => t.YPos() == tile1.YPos() && t.XPos() < tile1.XPos() &&
                    t.XPos() > tile2.XPos());
            break;
            case Direction.Right:
                tilesBetween = boardTiles.FindAll(t => t.YPos() == tile1.YPos() && t.XPos() > tile1.XPos() &&
                    t.XPos() < tile2.XPos());
            break;
            case Direction.RightDown:
                // Diagonal cases keep tiles whose x and y offsets from tile1 match in the line's
                // direction, bounded strictly by the ends' x values. Example: RightDown from (1,1)
                // to (4,4) yields (2,2) and (3,3).
                int swipeX1 = tile1.XPos();
                int swipeY1 = tile1.YPos();

                for (int i = 0; i < boardTiles.Count; i++)
                {
                    int tileX = boardTiles[i].XPos();
                    int tileY = boardTiles[i].YPos();

                    int nX = tileX - swipeX1;
                    int nY = tileY - swipeY1;

                    if (nX == nY)
                    {
                        if(tileX < tile2.XPos() && tileX > tile1.XPos())
                            tilesBetween.Add(boardTiles[i]);
                    }
                }
                break;
            case Direction.RightUp:
                int swipeX2 = tile1.XPos();
                int swipeY2 = tile1.YPos();

                for (int i = 0; i < boardTiles.Count; i++)
                {
                    int tileX = boardTiles[i].XPos();
                    int tileY = boardTiles[i].YPos();

                    int nX = tileX - swipeX2;
                    // The y offset is negated because y falls going up. Example: RightUp from
                    // (1,4) to (4,1) yields (2,3) and (3,2).
                    int nY = swipeY2 - tileY;

                    if (nX == nY)
                    {
                        if (tileX < tile2.XPos() && tileX > tile1.XPos())
                            tilesBetween.Add(boardTiles[i]);
                    }
                }
                break;
            case Direction.LeftDown:
                int swipeX3 = tile1.XPos();
                int swipeY3 = tile1.YPos();

                for (int i = 0; i < boardTiles.Count; i++)
                {
                    int tileX = boardTiles[i].XPos();
                    int tileY = boardTiles[i].YPos();

                    // For LeftDown the x offset is negated, and x must lie strictly between
                    // tile2's and tile1's columns.
                    int nX = swipeX3 - tileX;
                    int nY = tileY - swipeY3;

                    if (nX == nY)
                    {
                        if (tileX > tile2.XPos() && tileX < tile1.XPos())
                            tilesBetween.Add(boardTiles[i]);
                    }
                }
                break;
            case Direction.LeftUp:
                int swipeX4 = tile1.XPos();
                int swipeY4 = tile1.YPos();

                for (int i = 0; i < boardTiles.Count; i++)
                {
                    int tileX = boardTiles[i].XPos();
                    int tileY = boardTiles[i].YPos();

                    int nX = swipeX4 - tileX;
                    int nY = swipeY4 - tileY;

                    if (nX == nY)
                    {
                        if (tileX > tile2.XPos() && tileX < tile1.XPos())
                            tilesBetween.Add(boardTiles[i]);
                    }
                }
                break;
            case Direction.None:
                break;
        }

        return tilesBetween;
    }

    /// <summary>
    /// Marks the selection as changed and moves the live line. With one tile, it draws a horizontal
    /// stub 3/8 of a column to each side. Otherwise position 1 goes just past this tile along the
    /// direction: 3/8 of a column on straight lines, and 1/4 in each axis on diagonals. Example: a
    /// spacing of 2 gives 0.75 and 0.5. Vertical offsets also use the column width.
    /// </summary>
    void DrawSwipeLines(BoardTile payload, Direction swipeDir)
    {
        m_pressedTilesChanged = true;

        Vector3 pos = payload.transform.position;

        float swipeLXPos = pos.x;
        float swipeLYPos = pos.y;

        if (m_pressedTiles.Count == 1)
        {
            LineRenderer.SetPosition(0, new Vector3(swipeLXPos - (m_widthPerSquare / 8.0f) * 3.0f, swipeLYPos, m_lineRendererZPos));
            LineRenderer.SetPosition(1, new Vector3(swipeLXPos + (m_widthPerSquare / 8.0f) * 3.0f, swipeLYPos, m_lineRendererZPos));
        }
        else
        {
            switch (swipeDir)
            {
                // With None and more than one tile, position 1 is set to the tile's centre.
                case Direction.None:
                    break;
                case Direction.Up:
                    // This reads as (two tiles and no previous direction) or (direction changed
                    // and not None). Either way, position 0 is re-anchored behind the first tile.
                    if(m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        yPos -= (m_widthPerSquare / 8.0f) * 3.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos,yPos,m_lineRendererZPos));
                    }

                    swipeLYPos += (m_widthPerSquare / 8.0f) * 3.0f;
                    break;
                case Direction.Down:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        yPos += (m_widthPerSquare / 8.0f) * 3.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLYPos -= (m_widthPerSquare / 8.0f) * 3.0f;
                break;
                case Direction.Left:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        xPos += (m_widthPerSquare / 8.0f) * 3.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLXPos -= (m_widthPerSquare / 8.0f) * 3.0f;
                break;
                case Direction.Right:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        xPos -= (m_widthPerSquare / 8.0f) * 3.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLXPos += (m_widthPerSquare / 8.0f) * 3.0f;
                break;
                case Direction.RightDown:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        xPos -= (m_widthPerSquare / 4.0f) * 1.0f;
                        yPos += (m_widthPerSquare / 4.0f) * 1.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLXPos += (m_widthPerSquare / 4.0f) * 1.0f;
                    swipeLYPos -= (m_widthPerSquare / 4.0f) * 1.0f;
                break;
                case Direction.RightUp:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        xPos -= (m_widthPerSquare / 4.0f) * 1.0f;
                        yPos -= (m_widthPerSquare / 4.0f) * 1.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLXPos += (m_widthPerSquare / 4.0f) * 1.0f;
                    swipeLYPos += (m_widthPerSquare / 4.0f) * 1.0f;
                break;
                case Direction.LeftDown:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        xPos += (m_widthPerSquare / 4.0f) * 1.0f;
                        yPos += (m_widthPerSquare / 4.0f) * 1.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLXPos -= (m_widthPerSquare / 4.0f) * 1.0f;
                    swipeLYPos -= (m_widthPerSquare / 4.0f) * 1.0f;
                    break;
                case Direction.LeftUp:
                    if (m_pressedTiles.Count == 2 && m_previousDirection == Direction.None ||
                        m_previousDirection != swipeDir && swipeDir != Direction.None)
                    {
                        Vector3 first = m_pressedTiles[0].transform.position;

                        float xPos = first.x;
                        float yPos = first.y;

                        xPos += (m_widthPerSquare / 4.0f) * 1.0f;
                        yPos -= (m_widthPerSquare / 4.0f) * 1.0f;

                        LineRenderer.SetPosition(0, new Vector3(xPos, yPos, m_lineRendererZPos));
                    }
                    swipeLXPos -= (m_widthPerSquare / 4.0f) * 1.0f;
                    swipeLYPos += (m_widthPerSquare / 4.0f) * 1.0f;
                    break;
            }

            LineRenderer.SetPosition(1, new Vector3(swipeLXPos, swipeLYPos, m_lineRendererZPos));
        }

        // Stored so the next call can tell whether the direction changed.
        m_previousDirection = swipeDir;
    }

    /// <summary>
    /// Validates the released selection. It returns at once when every word is already found. The
    /// direction comes from the first and last tiles in selection order before sorting, and the
    /// tiles are then sorted along it. Ends are always read; inner tiles count only if one step on
    /// from the previous tile, and otherwise they are dropped.
    /// </summary>
    void CheckPressedTiles()
    {
        var currentLevel = BoardProgressManager.Instance.GetCurrentLevel();

        List<string> boardWords = currentLevel.BoardWords;

        if (m_createdWords.Count == boardWords.Count)
            return;

        BoardTile firstPressed = m_pressedTiles[0];
        BoardTile lastPressed = m_pressedTiles[m_pressedTiles.Count - 1];

        Direction swipeDir = GetDirectionFromTiles(firstPressed, lastPressed);

        string swipedWord = string.Empty;

        m_pressedTiles = ReorderBoardTiles(m_pressedTiles, swipeDir);

        for (int i = 0; i < m_pressedTiles.Count; i++)
        {
            BoardTile tile = m_pressedTiles[i];
            // First and last are compared by reference with the tiles recorded before sorting, so
            // their letters are always included.
            if (tile == firstPressed || tile == lastPressed)
            {
                swipedWord += tile.GetTileLetter();
            }
            else
            {
                if (CheckValidTile(m_pressedTiles[i - 1], m_pressedTiles[i], swipeDir))
                {
                    swipedWord += tile.GetTileLetter();
                }
                else
                {
                    if (!m_usedTiles.Contains(m_pressedTiles[i]))
                        m_pressedTiles[i].ResetTextColour();
                    else
                        m_pressedTiles[i].SetEnteredWordTextColour();

                    // After removing, i steps back so the tile that shifted into slot i is checked
                    // next.
                    m_pressedTiles.RemoveAt(i);
                    i--;
                }
            }
        }

       bool wordFound = false;

        swipedWord = swipedWord.ToLower();

        if (!m_createdWords.Contains(swipedWord))
        {
            // Board words are compared with their spaces removed and in lower case, so a
            // multi-word entry matches a swipe over its letters alone.
            foreach (string s in boardWords)
            {
                string sLow = s.ToLower();
                if (s.Contains(" "))
                {
                    sLow = string.Empty;
                    string[] words = s.Split(' ');
                    foreach (string word in words)
                    {
                        sLow += word;
                    }

                    sLow = sLow.ToLower();
                }

                if (sLow == swipedWord)
                {
                    // m_createdWords holds board words as written, so a repeat find is rejected
                    // here. The first matching entry ends the search whether or not it was new.
                    if (!m_createdWords.Contains(s))
                    {
                        WordMade(s, currentLevel);
                        wordFound = true;
                    }
                    break;
                }
            }
        }

        // Runs after every release, including replayed saved words, so a fully saved board
        // completes the level during the replay.
        if (m_createdWords.Count == boardWords.Count)
        {
            ClueHandler.Instance.ShowHideClues(false);
            StartCoroutine(CompleteLevel());
        }

        // A failed match shows the current clue again. A successful one hides an active tutorial
        // whose completion type is entering a word.
        if (!wordFound)
        {
            ClueHandler.Instance.ShowCurrentClue();
        }
        else
        {
            if(TutorialManager.Instance.ActiveTutorial != null)
            {
                if(TutorialManager.Instance.ActiveTutorial.CompletionType == TutorialCompletionType.EnterWord)
                {
                    TutorialManager.Instance.HideCurrentTutorial();
                }
            }
        }
    }

    /// <summary>
    /// Records the word, marks the selected tiles as used, and copies the live line into a
    /// permanent pooled line. It then tells ClueHandler whether the word was already saved and
    /// saves a fresh list of every found word.
    /// </summary>
    void WordMade(string word, LevelConfig lc)
    {
        m_createdWords.Add(word);
        m_usedTiles.AddRange(m_pressedTiles);

        m_createdLineRenderers.Add(GetLineRenderer());

        ClueHandler.Instance.UpdateCluesFoundText(m_createdWords, m_savedWords.Contains(word));

        // A new list is passed so the save manager receives a different list instance from
        // m_createdWords.
        SaveGameManager.Instance.SaveWordsFound(lc.ImageReference, new List<string>(m_createdWords));
    }

    /// <summary>
    /// Takes a pooled line, parents it to this board, and copies the live line's width and
    /// endpoints with z flattened to 0. It must be called before OnTileUp collapses the live line.
    /// </summary>
    LineRenderer GetLineRenderer()
    {
        LineRenderer newLine = LineRendererPool.Instance.GetLineRenderer();
        newLine.transform.SetParent(this.transform);
        newLine.widthMultiplier = LineRenderer.widthMultiplier;

        Vector3 zeroPos = LineRenderer.GetPosition(0);
        Vector3 onePos = LineRenderer.GetPosition(1);

        zeroPos.z = 0.0f;
        onePos.z = 0.0f;

        newLine.SetPosition(0, zeroPos);
        newLine.SetPosition(1, onePos);
        // Reading material on a renderer gives that renderer its own material instance, so setting
        // alpha here affects only this line.
        newLine.material.color = new Color(newLine.material.color.r, newLine.material.color.g,
                                                  newLine.material.color.b, m_lineRendererAlphaColor);

        return newLine;
    }

    /// <summary>
    /// Reads the letters of the current selection in list order and drops, with colour reset, any
    /// inner tile that does not follow its predecessor in swipeDir. It therefore changes
    /// m_pressedTiles as well as returning the word in lower case.
    /// </summary>
    string GetSwipedWord(BoardTile firstPressed, BoardTile lastPressed, Direction swipeDir)
    {
        string swipedWord = string.Empty;

        for (int i = 0; i < m_pressedTiles.Count; i++)
        {
            BoardTile tile = m_pressedTiles[i];
            if (tile == firstPressed || tile == lastPressed)
            {
                swipedWord += tile.GetTileLetter();
            }
            else
            {
                if (CheckValidTile(m_pressedTiles[i - 1], m_pressedTiles[i], swipeDir))
                {
                    swipedWord += tile.GetTileLetter();
                }
                else
                {
                    if (!m_usedTiles.Contains(m_pressedTiles[i]))
                        m_pressedTiles[i].ResetTextColour();
                    else
                        m_pressedTiles[i].SetEnteredWordTextColour();


                    m_pressedTiles.RemoveAt(i);
                    i--;
                }
            }
        }

        swipedWord = swipedWord.ToLower();

        return swipedWord;
    }

    /// <summary>
    /// True only when currentTile is exactly one step from previousTile in the given direction. Y
    /// grows downward, so Down is +1. None or any other value gives false.
    /// </summary>
    bool CheckValidTile(BoardTile previousTile, BoardTile currentTile, Direction direction)
    {
        bool validTile = false;

        int prevX = previousTile.XPos();
        int prevY = previousTile.YPos();

        int currX = currentTile.XPos();
        int currY = currentTile.YPos();

        switch (direction)
        {
            case Direction.Up:
                if (prevX == currX && prevY - 1 == currY)
                    validTile = true;
                break;
            case Direction.Down:
                if (prevX == currX && prevY + 1 == currY)
                    validTile = true;
                break;
            case Direction.Left:
                if (prevY == currY && prevX - 1 == currX)
                    validTile = true;
                break;
            case Direction.Right:
                if (prevY == currY && prevX + 1 == currX)
                    validTile = true;
                break;
            case Direction.RightDown:
                if (prevY + 1 == currY && prevX + 1 == currX)
                    validTile = true;
                break;
            case Direction.RightUp:
                if (prevY - 1 == currY && prevX + 1 == currX)
                    validTile = true;
                break;
            case Direction.LeftDown:
                if (prevY + 1 == currY && prevX - 1 == currX)
                    validTile = true;
                break;
            case Direction.LeftUp:
                if (prevY - 1 == currY && prevX - 1 == currX)
                    validTile = true;
                break;
            default:
                validTile = false;
                break;
        }

        return validTile;
    }

    /// <summary>
    /// Classifies the offset between two tiles; y increases downward. Same column or row gives a
    /// straight direction, and equal horizontal and vertical distances give a diagonal. Anything
    /// else, including identical tiles, gives None. Example: (1,1) to (3,3) is RightDown, and (1,1)
    /// to (3,2) is None.
    /// </summary>
    Direction GetDirectionFromTiles(BoardTile firstTile, BoardTile lastTile)
    {
        Direction swipeDir = Direction.None;

        int firstX = firstTile.XPos();
        int firstY = firstTile.YPos();

        int lastX = lastTile.XPos();
        int lastY = lastTile.YPos();

        int disHor;
        if(firstX > lastX)
        {
            disHor = firstX - lastX;
        }
        else
        {
            disHor = lastX - firstX;
        }

        int disVer;
        if (firstY > lastY)
        {
            disVer = firstY - lastY;
        }
        else
        {
            disVer = lastY - firstY;
        }
        

        if (firstX == lastX)
        {
            if (firstY < lastY)
                swipeDir = Direction.Down;
            else if (lastY < firstY)
                swipeDir = Direction.Up;
        }
        else if (firstY == lastY)
        {
            if (firstX < lastX)
                swipeDir = Direction.Right;
            else if (lastX < firstX)
                swipeDir = Direction.Left;
        }
        else if (firstY < lastY)
        {
            if (firstX < lastX)
            {
                if (disHor == disVer)
                    swipeDir = Direction.RightDown;
            }
            else if (lastX < firstX)
            {
                if (disHor == disVer)
                    swipeDir = Direction.LeftDown;
            }
        }
        else if (lastY < firstY)
        {
            if (firstX < lastX)
            {
                if (disHor == disVer)
                    swipeDir = Direction.RightUp;
            }
            else if (lastX < firstX)
            {
                if (disHor == disVer)
                    swipeDir = Direction.LeftUp;
            }
        }

        return swipeDir;
    }

    /// <summary>
    /// Shows the particles, waits m_levelCompleteTime, clears the board and saved words, and then
    /// advances progress. The saved words are cleared before the level is marked complete.
    /// </summary>
    IEnumerator CompleteLevel()
    {
        if(m_boardCompleteParticles == null)
        {
            m_boardCompleteParticles = GameObject.Instantiate(m_boardCompleteParticlesPrefab).GetComponent<ParticleSystem>();
            m_boardCompleteParticles.transform.SetParent(this.transform.parent.parent.parent.parent.parent, false);
        }

        m_boardCompleteParticles.gameObject.SetActive(true);

        yield return new WaitForSeconds(m_levelCompleteTime);

        CleanBoard();

        SaveGameManager.Instance.ClearSavedWords();
        BoardProgressManager.Instance.CompleteLevel();
    }

    /// <summary>
    /// Resets the found and selected state and returns every found-word line to the pool.
    /// m_savedWords and the live line's positions are left as they are.
    /// </summary>
    public void CleanBoard()
    {
        m_createdWords.Clear();
        m_usedTiles.Clear();
        m_pressedTiles.Clear();

        m_currentTile = null;

        if (m_createdLineRenderers.Count > 0)
        {
            // i stays at 0 because of the paired decrement and increment, so each pass returns and
            // removes the first line until the list is empty.
            for (int i = 0; i < m_createdLineRenderers.Count; i--, i++)
            {
                LineRendererPool.Instance.ReturnLine(m_createdLineRenderers[i]);
                m_createdLineRenderers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Shows or hides the found-word lines with a fade. Any running fade is stopped first so two
    /// fades never write alpha at once.
    /// </summary>
    public void ActivateGeneratedLines(bool active)
    {
        if (m_fadeLinesRoutine != null)
        {
            StopCoroutine(m_fadeLinesRoutine);
        }

        if(active)
        {
            // When showing, the lines are activated first so the fade from 0 is visible.
            for (int i = 0; i < m_createdLineRenderers.Count; i++)
            {
                m_createdLineRenderers[i].gameObject.SetActive(active);
            }

            m_fadeLinesRoutine = StartCoroutine(FadeGeneratedLines(0.0f, m_lineRendererAlphaColor));
        }
        else
        {
            // When hiding, the lines fade to 0 first and are deactivated in the completion
            // callback, where the captured active is false.
            m_fadeLinesRoutine = StartCoroutine(FadeGeneratedLines(m_lineRendererAlphaColor, 0.0f,
                                              () =>
                                              {
                                                  for (int i = 0; i < m_createdLineRenderers.Count; i++)
                                                  {
                                                      m_createdLineRenderers[i].gameObject.SetActive(active);
                                                  }
                                              }));
        }
    }

    /// <summary>
    /// Sets every line to the start alpha, lerps toward the end alpha over m_lineFadeTime using
    /// frame time, then sets the end alpha exactly. With no lines it skips straight to the
    /// callback. Example: a 0.25 second fade at 60 frames per second takes about 15 frames.
    /// </summary>
    IEnumerator FadeGeneratedLines(float initialAlpha, float endAlpha, System.Action onComplete = null)
    {
        if(m_createdLineRenderers.Count > 0)
        {
            float currentAlpha = initialAlpha;
            float time = m_lineFadeTime;
            float timer = 0.0f;

            for (int i = 0; i < m_createdLineRenderers.Count; i++)
            {
                Material mat = m_createdLineRenderers[i].material;

                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b,initialAlpha);

                m_createdLineRenderers[i].material = mat;
            }

            while (timer < time)
            {
                timer += Time.deltaTime;
                // Progress can pass 1 on the last frame; Mathf.Lerp clamps it, and the loop after
                // this one applies the exact end value.
                float progress = timer / time;

                currentAlpha = Mathf.Lerp(initialAlpha, endAlpha, progress);

                for (int i = 0; i < m_createdLineRenderers.Count; i++)
                {
                    Material mat = m_createdLineRenderers[i].material;

                    mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, currentAlpha);

                    m_createdLineRenderers[i].material = mat;
                }

                yield return null;
            }

            for (int i = 0; i < m_createdLineRenderers.Count; i++)
            {
                Material mat = m_createdLineRenderers[i].material;

                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, endAlpha);

                m_createdLineRenderers[i].material = mat;
            }
        }

        onComplete?.Invoke();
    }

    /// <summary>
    /// Replays each saved word as a simulated swipe: press down on its first tile, press its last
    /// tile, then release. This goes through CheckPressedTiles, so the word is re-added, its tiles
    /// are recoloured and its line is created.
    /// </summary>
    void HighlightFoundWords()
    {
        m_highlightingFoundWords = true;

        LevelConfig c = BoardLoader.Instance.GetLevelConfig();
        char[,] board = c.GetBoard();
        List<BoardTile> boardTiles = BoardLoader.Instance.Tiles;

        List<PlacedWord> placedWords = BoardHelperFunctions.FindPlacedWords(board, m_savedWords);

        for (int i = 0; i < placedWords.Count; i++)
        {
            PlacedWord placedWord = placedWords[i];

            // Tiles are indexed as x + y times the board width, so BoardLoader's tile list must be
            // in row-major order.
            int firstTileIndex = placedWord.x + placedWord.y * c.BoardWidth;
            BoardTile firstTile = boardTiles[firstTileIndex];
            OnTileDown(firstTile);

            Direction dir = placedWord.direction;

            // Steps to the last tile are the length minus one, less one for each space, since
            // spaces take no tile. Example: a five-character word with one space gives 3, so Right
            // from (2,1) ends at (5,1).
            int tilesToGo = placedWord.word.Length;
            tilesToGo--;

            if (placedWord.word.Contains(" "))
            {
                int spaces = placedWord.word.Split(' ').Length - 1;

                tilesToGo -= spaces;
            }

            int xPos = placedWord.x;
            int yPos = placedWord.y;

            switch (dir)
            {
                case Direction.Up:
                    yPos -= tilesToGo;
                    break;
                case Direction.Down:
                    yPos += tilesToGo;
                    break;
                case Direction.Left:
                    xPos -= tilesToGo;
                    break;
                case Direction.Right:
                    xPos += tilesToGo;
                    break;
                case Direction.RightDown:
                    xPos += tilesToGo;
                    yPos += tilesToGo;
                    break;
                case Direction.RightUp:
                    xPos += tilesToGo;
                    yPos -= tilesToGo;
                    break;
                case Direction.LeftDown:
                    xPos -= tilesToGo;
                    yPos += tilesToGo;
                    break;
                case Direction.LeftUp:
                    xPos -= tilesToGo;
                    yPos -= tilesToGo;
                    break;
            }

            int lastTileIndex = xPos + yPos * c.BoardWidth;
            BoardTile lastTile = boardTiles[lastTileIndex];
            OnTilePressed(lastTile);
            // Each word is released before the next begins, so each replay starts from an empty
            // selection.
            OnTileUp();
        }

        m_highlightingFoundWords = false;
    }

    /// <summary>
    /// Shows or hides the completion particles, creating them on first use.
    /// </summary>
    public void ActivateBoardCompleteParticles(bool active)
    {
        if (m_boardCompleteParticles == null)
        {
            m_boardCompleteParticles = GameObject.Instantiate(m_boardCompleteParticlesPrefab).GetComponent<ParticleSystem>();
            m_boardCompleteParticles.transform.SetParent(this.transform.parent.parent.parent.parent.parent, false);
        }

        m_boardCompleteParticles.gameObject.SetActive(active);
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changes made by a caller alter the completion
    /// count.
    /// </summary>
    public List<string> GetCompletedWords()
    {
        return m_createdWords;
    }

    /// <summary>
    /// Board words not yet found, in the level's order. The list is empty when there is no current
    /// level.
    /// </summary>
    public List<string> GetUncompletedWords()
    {
        List<string> words = new List<string>();

        LevelConfig lc = BoardProgressManager.Instance.GetCurrentLevel();

        if(lc != null)
        {
            List<string> boardWords = lc.BoardWords;

            for (int i = 0; i < boardWords.Count; i++)
            {
                if(!m_createdWords.Contains(boardWords[i]))
                {
                    words.Add(boardWords[i]);
                }
            }
        }

        return words;
    }
}

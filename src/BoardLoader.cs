/*
 * Builds a word-search board for a level. It settles each word's clue from saved data or from the
 * level, hands the clues to ClueHandler, and shows the level picture on the board and in the
 * background blurer. It then fills the board holder with pooled tiles laid out as a grid. The
 * tiles stay in Tiles, top-left first, until ReturnTiles gives them back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardLoader : ZalviZo.Singleton<BoardLoader>
{

    [SerializeField]
    private Transform m_boardHolder;

    [SerializeField]
    private Image m_boardImage;

    [SerializeField]
    private GameObject m_boardImageHolder;

    [SerializeField]
    private BoardManager m_boardManager;


    private int m_boardWidth;
    private int m_boardHeight;

    private LevelConfig m_currentLevel;

    private List<BoardTile> m_tiles = new List<BoardTile>();
    public List<BoardTile> Tiles
    {
        get { return m_tiles; }
    }

    public int BoardWidth
    {
        get { return m_boardWidth; }
    }

    public int BoardHeight
    {
        get { return m_boardHeight; }
    }

    public BoardManager GetBoardManager
    {
        get { return m_boardManager; }
    }


    public void LoadBoard(LevelConfig level, bool resetTiles = true)
    {
        m_currentLevel = level;
        GetBoardManager.CleanBoard();


        Dictionary<string, string> boardWords = new Dictionary<string, string>();

        bool foundClueSaved = false;
        // Saved clues are looked up by the level's image reference. With none saved, each word is
        // paired with the clue at the same index, and Dictionary.Add throws if a word repeats.
        foundClueSaved = SaveGameManager.Instance.GetBoardClues(level.ImageReference, out boardWords);

        if (!foundClueSaved)
        {
            for (int i = 0; i < level.BoardWords.Count; i++)
            {
                boardWords.Add(level.BoardWords[i], level.BoardWordClues[i]);
            }
        } else
        {
            for (int i = 0; i < level.BoardWords.Count; i++)
            {
                if (!boardWords.ContainsKey(level.BoardWords[i]))
                {
                    boardWords.Add(level.BoardWords[i], level.BoardWordClues[i]);
                }
            }

            // After missing words are added, a count above the level's means the save holds words
            // the level no longer has. For example, 4 saved against 3 level words rebuilds a
            // 3-entry map in level order, keeps the saved clues and treats the result as unsaved.
            if (boardWords.Count != level.BoardWords.Count)
            {
                Dictionary<string, string> tempBoardWords = new Dictionary<string, string>();

                for (int i = 0; i < level.BoardWords.Count; i++)
                {
                    if (boardWords.ContainsKey(level.BoardWords[i]))
                    {
                        tempBoardWords.Add(level.BoardWords[i], boardWords[level.BoardWords[i]]);
                    }
                    else
                    {
                        tempBoardWords.Add(level.BoardWords[i], level.BoardWordClues[i]);
                    }
                }
                boardWords = tempBoardWords;
                foundClueSaved = false;
            }
        }

        ClueHandler.Instance.UpdateClues(boardWords, level.ImageReference, !foundClueSaved, level.BoardWords);


        m_boardWidth = level.BoardWidth;
        m_boardHeight = level.BoardHeight;

        var image = ResourcesTextureCache.Instance.LoadTexture(level.ImageReference, false);

        // Switching the holder off and then on makes Unity run OnDisable and OnEnable on its
        // components.
        m_boardImageHolder.SetActive(false);
        m_boardImageHolder.SetActive(true);
        Sprite sprite = Sprite.Create(image.m_texture, new Rect(0, 0, image.m_texture.width, image.m_texture.height), new Vector2(.5f, .5f), 100.0f);
        m_boardImage.sprite = sprite;

        BackgroundBlurer.Instance.UpdateBackground(sprite);

        for (int y = 0; y < m_boardHeight; y++)
        {
            for (int x = 0; x < m_boardWidth; x++)
            {
                BoardTile tile = TilePool.Instance.GetTile();
                tile.transform.parent.transform.SetParent(m_boardHolder, false);

                RectTransform t = tile.transform.parent.gameObject.GetComponent<RectTransform>();
                // Anchors give each tile an equal slice with y = 0 at the top. On a 5 × 5 board,
                // tile (1, 0) spans anchors (0.2, 0.8) to (0.4, 1.0), and the zero offsets make it
                // fill that slice exactly.
                t.anchorMin = new Vector2((float)x / m_boardWidth, 1 - (float)(y + 1) / m_boardHeight);
                t.anchorMax = new Vector2((float)(x + 1) / m_boardWidth, 1 - (float)y / m_boardHeight);
                t.localScale = Vector3.one;
                t.offsetMax = Vector2.zero;
                t.offsetMin = Vector2.zero;

                tile.UpdateText(level.GetBoard()[x, y].ToString());
                tile.transform.parent.gameObject.SetActive(true);

                tile.UpdatePosition(x, y);
                // Tiles are added row by row, so tile (x, y) sits at index y * BoardWidth + x.
                Tiles.Add(tile);
            }
        }
        // Tiles[0] is the first tile created here, the top-left one.
        GetBoardManager.InitBoard(Tiles[0]);
    }

    public void HideTiles()
    {
        for (int i = 0; i < Tiles.Count; i++)
        {
            Tiles[i].HideTileText(true);
        }
    }

    public void ShowTiles()
    {
        for (int i = 0; i < Tiles.Count; i++)
        {
            Tiles[i].HideTileText(false);
        }
    }

    /// <summary>
    /// Gives every tile back to TilePool and empties the list that LoadBoard appends to.
    /// </summary>
    public void ReturnTiles()
    {
        foreach (BoardTile tile in Tiles)
        {
            TilePool.Instance.ReturnTile(tile);
        }

        Tiles.Clear();

    }

    public LevelConfig GetLevelConfig()
    {
        return m_currentLevel;
    }
}

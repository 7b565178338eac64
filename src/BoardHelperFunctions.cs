/*
 * Locates each word of a list on a letter grid indexed [x, y], with x running over GetLength(0)
 * and y over GetLength(1), by trying eight scan directions one after another. Each direction
 * method walks the cells in its own reading order and hands every cell to CheckIndex, along with
 * state shared by ref: the count of letters matched so far, the first cell, a per-letter flag
 * array and the output list. A direction stops at the first success. The diagonal scans also move
 * their cursor along the diagonal while a run is in progress and rewind it when the run breaks.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class BoardHelperFunctions
{

    /// <summary>
    /// Returns only what the CheckIndex calls add to foundWords; a word with no successful
    /// direction adds nothing here, and the loop moves on.
    /// </summary>
    public static List<PlacedWord> FindPlacedWords(char[,] board, List<string> words)
    {
        // words with spaces: remove the spaces before searching
        List<PlacedWord> foundWords = new List<PlacedWord>();

        for (int i = 0; i < words.Count; i++)
        {
            string wordToFind = words[i];

            // Spaces are stripped so a multi-word entry is searched as one run of letters, e.g.
            // "ICE CREAM" becomes "ICECREAM"; splitting on ' ' and joining also drops repeated
            // spaces.
            if (wordToFind.Contains(" "))
            {
                string[] tempWords = wordToFind.Split(' ');
                wordToFind = string.Empty;
                for (int j = 0; j < tempWords.Length; j++)
                {
                    wordToFind += tempWords[j];
                }
            }


            // Directions are tried in a fixed order, and the first one that succeeds ends the
            // search for this word.
            if (CheckDirectionRight(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionLeft(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionUp(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionDown(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionLeftUp(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionRightUp(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionRightDown(board, wordToFind, ref foundWords))
                continue;

            if (CheckDirectionLeftDown(board, wordToFind, ref foundWords))
                continue;
        }

        return foundWords;
    }


    /// <summary>
    /// Scans each row from right to left, so a word is matched reading leftwards; the rightmost
    /// cell of a row is the first passed to CheckIndex.
    /// </summary>
    private static bool CheckDirectionLeft(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int y = 0; y < board.GetLength(1); y++)
        {
            for (int x = board.GetLength(0) - 1; x >= 0; x--)
            {
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.Left))
                {
                    canReturn = true; break;
                }
            }

            if (canReturn)
                break;

            // Clearing the count and flags at each row end keeps a run from carrying over from the
            // last cell of one row to the first cell of the next.
            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Same as the leftward scan, but walks each row from x = 0 upwards, matching words written
    /// left to right.
    /// </summary>
    private static bool CheckDirectionRight(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int y = 0; y < board.GetLength(1); y++)
        {
            for (int x = 0; x < board.GetLength(0); x++)
            {
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.Right))
                {
                    canReturn = true; break;
                }
            }

            if (canReturn)
                break;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Walks column by column with y increasing, so matches read top to bottom; state is reset
    /// between columns for the same reason as in the row scans.
    /// </summary>
    private static bool CheckDirectionDown(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int x = 0; x < board.GetLength(0); x++)
        {
            for (int y = 0; y < board.GetLength(1); y++)
            {
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.Down))
                {
                    canReturn = true; break;
                }
            }

            if (canReturn)
                break;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Column scan with y falling from the bottom row, matching words that read upwards.
    /// </summary>
    private static bool CheckDirectionUp(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int x = 0; x < board.GetLength(0); x++)
        {
            for (int y = board.GetLength(1) - 1; y >= 0; y--)
            {
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.Up))
                {
                    canReturn = true; break;
                }
            }

            if (canReturn)
                break;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Down-left diagonal: rows top to bottom, cells right to left. While a run is in progress the
    /// cursor is pushed one row down, and the inner loop's x-- then lands on (x - 1, y + 1), the
    /// next cell on the diagonal.
    /// </summary>
    private static bool CheckDirectionLeftDown(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;


        for (int y = 0; y < board.GetLength(1); y++)
        {
            for (int x = board.GetLength(0) - 1; x >= 0; x--)
            {
                // i holds the run length before this cell and is used to rewind to the cell where
                // the run started.
                int i = charIndexFound;
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.LeftDown))
                {
                    canReturn = true;
                    break;
                }
                else if (charIndexFound > 0)
                {
                    // Advance along the diagonal. If that passes the bottom row, undo the step, go
                    // back i cells up-right to the run's start and reset, so scanning resumes at
                    // the cell to the left of that start.
                    y++;
                    if (y >= board.GetLength(1))
                    {
                        y--;
                        y -= i;
                        x += i;

                        charIndexFound = 0;
                        foundLetters = new bool[wordToFind.Length];
                    }
                }
                else
                {
                    // The run broke, or never started, in which case i = 0 and nothing moves.
                    // Example: with i = 2 and a break at (2, 2), y becomes 0 and x becomes 4, and
                    // x-- then resumes at (3, 0), next to the run's first cell (4, 0).
                    y -= i;
                    x += i;
                }
            }

            if (canReturn)
                break;
            // If the diagonal reached the left edge mid-run, y is still charIndexFound rows below
            // the run's starting row; this brings it back before the outer loop moves on.
            y -= charIndexFound;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Down-right diagonal: rows top to bottom, cells left to right, so a continuing run steps to
    /// (x + 1, y + 1); the rewinds mirror the down-left scan, using x -= i in place of x += i.
    /// </summary>
    private static bool CheckDirectionRightDown(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int y = 0; y < board.GetLength(1); y++)
        {
            for (int x = 0; x < board.GetLength(0); x++)
            {
                int i = charIndexFound;
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.RightDown))
                {
                    canReturn = true;
                    break;
                }
                else if (charIndexFound > 0)
                {
                    y++;
                    if (y >= board.GetLength(1))
                    {
                        y--;
                        y -= i;
                        x -= i;

                        charIndexFound = 0;
                        foundLetters = new bool[wordToFind.Length];
                    }
                }
                else
                {
                    y -= i;
                    x -= i;
                }

            }

            if (canReturn)
                break;

            y -= charIndexFound;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Up-right diagonal: rows from the bottom up, cells left to right. y-- while a run continues
    /// gives (x + 1, y - 1), the top row is the edge, and rewinds add i to y.
    /// </summary>
    private static bool CheckDirectionRightUp(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int y = board.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = 0; x < board.GetLength(0); x++)
            {
                int i = charIndexFound;
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.RightUp))
                {
                    canReturn = true;
                    break;
                }
                else if (charIndexFound > 0)
                {
                    y--;
                    // Past the top row: step back, return to the run's start and reset.
                    if (y < 0)
                    {
                        y++;
                        y += i;
                        x -= i;

                        charIndexFound = 0;
                        foundLetters = new bool[wordToFind.Length];
                    }
                }
                else
                {
                    y += i;
                    x -= i;
                }
            }

            if (canReturn)
                break;
            y += charIndexFound;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }

    /// <summary>
    /// Up-left diagonal: rows from the bottom up, cells right to left, so a run steps to (x - 1, y
    /// - 1), and rewinds move i cells down-right with y += i and x += i.
    /// </summary>
    private static bool CheckDirectionLeftUp(char[,] board, string wordToFind, ref List<PlacedWord> placedWords)
    {
        int charIndexFound = 0;
        Vector2 firstIndex = new Vector2(-1, -1);
        bool[] foundLetters = new bool[wordToFind.Length];

        bool canReturn = false;

        for (int y = board.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = board.GetLength(0) - 1; x >= 0; x--)
            {
                int i = charIndexFound;
                if (CheckIndex(board, x, y, wordToFind, ref charIndexFound, ref firstIndex, ref foundLetters, ref placedWords, Direction.LeftUp))
                {
                    canReturn = true;
                    break;
                }
                else if (charIndexFound > 0)
                {
                    y--;
                    if (y < 0)
                    {
                        y++;
                        y += i;
                        x += i;

                        charIndexFound = 0;
                        foundLetters = new bool[wordToFind.Length];
                    }
                }
                else
                {
                    y += i;
                    x += i;
                }
            }

            if (canReturn)
                break;
            // Brings y back down to the row where a run cut off by the edge began.
            y += charIndexFound;

            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];
        }

        return canReturn;
    }
}

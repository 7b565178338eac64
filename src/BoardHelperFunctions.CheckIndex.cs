using System.Collections.Generic;
using UnityEngine;

public static partial class BoardHelperFunctions
{
    /// <summary>
    /// Matches board[x, y] against wordToFind[charIndexFound], ignoring case: saved words come in
    /// the level's spelling while the board holds capitals. A match marks the letter found and
    /// advances charIndexFound, the first matched cell being kept in firstIndex. Once the whole
    /// word has matched, it is added to placedWords from that first cell and true is returned.
    /// A mismatch starts the match afresh, at charIndexFound 0.
    /// </summary>
    private static bool CheckIndex(char[,] board, int x, int y, string wordToFind, ref int charIndexFound, ref Vector2 firstIndex,
                                   ref bool[] foundLetters, ref List<PlacedWord> placedWords, Direction direction)
    {
        char letter = char.ToUpperInvariant(board[x, y]);

        if (letter != char.ToUpperInvariant(wordToFind[charIndexFound]))
        {
            charIndexFound = 0;
            foundLetters = new bool[wordToFind.Length];

            // The diagonal callers rewind to the cell after where the broken match began, so this
            // cell is tried again later. The straight callers do not rewind, so this cell is tried
            // at once as a first letter: a straight run such as CCAT still yields CAT.
            bool diagonal = direction == Direction.RightDown || direction == Direction.RightUp ||
                            direction == Direction.LeftDown || direction == Direction.LeftUp;
            if (diagonal || letter != char.ToUpperInvariant(wordToFind[0]))
            {
                return false;
            }
        }

        if (charIndexFound == 0)
        {
            firstIndex = new Vector2(x, y);
        }

        foundLetters[charIndexFound] = true;
        charIndexFound++;

        if (charIndexFound < wordToFind.Length)
        {
            return false;
        }

        placedWords.Add(new PlacedWord((int)firstIndex.x, (int)firstIndex.y, direction, wordToFind));
        return true;
    }
}

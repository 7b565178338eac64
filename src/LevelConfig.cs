/*
 * ScriptableObject asset holding one level's size, words, clues, image reference and flattened
 * board string; GetBoard turns that string into a grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelConfig : ScriptableObject
{
    public int BoardWidth;
    public int BoardHeight;
    public string LanguageIdentifier;
    public List<string> BoardWords = new List<string>();
    public List<string> BoardWordClues = new List<string>();
    public string ImageReference;
    public string CreatedBoardString;
    public Dictionary<string, List<int>> RevealedLetters = new Dictionary<string, List<int>>();
    public List<PlacedWord> PlacedBoardwords = new List<PlacedWord>();

    public char[,] GetBoard()
    {
        // The grid is filled row by row and indexed [x, y]: with width 3 and height 2, "ABCDEF"
        // gives result[0,1] = 'D'. CreatedBoardString must hold at least width times height
        // characters.
        var result = new char[BoardWidth, BoardHeight];

        int counter = 0;

        for (int yy = 0; yy < BoardHeight; yy++)
        {
            for (int xx = 0; xx < BoardWidth; xx++)
            {
                result[xx, yy] = CreatedBoardString[counter];
                counter++;
            }
        }
        return result;
    }
}

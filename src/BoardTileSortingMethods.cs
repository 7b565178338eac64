/// <summary>
/// Comparison methods for sorting BoardTiles.
/// </summary>
public static class BoardTileSortingMethods
{
    /// <summary>
    /// Sort the board tiles up.
    /// </summary>
    /// <returns>The result of the comparison.</returns>
    public static int SortByPositionUp(BoardTile t1, BoardTile t2)
    {
        // Descending by Y, so the highest Y comes first.
        return t2.YPos().CompareTo(t1.YPos());
    }

    /// <summary>
    /// Sort the board tiles down.
    /// </summary>
    /// <returns>The result of the comparison.</returns>
    public static int SortByPositionDown(BoardTile t1, BoardTile t2)
    {
        // Ascending by Y, so the lowest Y comes first.
        return t1.YPos().CompareTo(t2.YPos());
    }

    /// <summary>
    /// Sort the board tiles left.
    /// </summary>
    /// <returns>The result of the comparison.</returns>
    public static int SortByPositionLeft(BoardTile t1, BoardTile t2)
    {
        // Descending by X, so the highest X comes first.
        return t2.XPos().CompareTo(t1.XPos());
    }

    /// <summary>
    /// Sort the board tiles right.
    /// </summary>
    /// <returns>The result of the comparison.</returns>
    public static int SortByPositionRight(BoardTile t1, BoardTile t2)
    {
        // Ascending by X, so the lowest X comes first.
        return t1.XPos().CompareTo(t2.XPos());
    }
}

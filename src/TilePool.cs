using System.Collections.Generic;
using ZalviZo;
using UnityEngine;

/// <summary>
/// Hands out board tiles, reusing returned ones before copying the prefab. The prefab's root is the
/// object that BoardLoader lays out and activates; the BoardTile sits on its child.
/// </summary>
public class TilePool : Singleton<TilePool>
{
	[SerializeField]
	private GameObject m_tilePrefab;

	private List<BoardTile> m_tiles = new List<BoardTile>();

	/// <summary>
	/// Reuses the oldest returned tile first, else copies the prefab.
	/// </summary>
	public BoardTile GetTile()
	{
		if (m_tiles.Count > 0)
		{
			BoardTile tile = m_tiles[0];
			m_tiles.RemoveAt(0);
			return tile;
		}

		return Instantiate(m_tilePrefab).GetComponentInChildren<BoardTile>(true);
	}

	/// <summary>
	/// Resets the tile's visibility, text and swipe colours, then hides it under the pool.
	/// </summary>
	public void ReturnTile(BoardTile tile)
	{
		tile.HideTileText(false);
		tile.UpdateText(string.Empty);
		tile.ResetTextColour();

		tile.transform.parent.SetParent(transform, false);
		tile.transform.parent.gameObject.SetActive(false);
		m_tiles.Add(tile);
	}
}

/*
 * Holds a word together with its x and y position and its direction.
 */
using UnityEngine;

public class PlacedWord
{
	public int x;
	public int y;
	public string word;

	public Direction direction;

	public PlacedWord(int x, int y, Direction dir, string word)
	{
		this.x = x;
		this.y = y;
		this.direction = dir;
		this.word = word;
	}

}

/*
 * Nine directions: None, four straight ones, and four diagonals combining right or left with up or
 * down.
 */
using UnityEngine;

public enum Direction
{
	None,
	Up,
	Down,
	Left,
	Right,
	RightDown,
	RightUp,
	LeftDown,
	LeftUp
}

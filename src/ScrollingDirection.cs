/*
 * Four scroll directions after None; Length is 5.
 */
using UnityEngine;

public enum ScrollingDirection
{
	None,
	Up,
	Down,
	Left,
	Right,
	Length
}

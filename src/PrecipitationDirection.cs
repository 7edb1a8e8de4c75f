/*
 * Six precipitation directions with no None, so the default 0 is Down.
 */
using UnityEngine;

public enum PrecipitationDirection
{
	Down,
	DiagonalLeft,
	DiagonalRight,
	Right,
	Left,
	Up,
	Length
}

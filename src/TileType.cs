/// <summary>
/// Tiling modes for both axes, for one axis, or None.
/// </summary>
public enum TileType
{
	None,
	XY,
	X,
	Y
}

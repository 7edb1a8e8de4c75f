/// <summary>
/// STRAIGHT_LINE is 0, the default; the wave modes pick the axis or both axes.
/// </summary>
public enum SceneSpriteMovementType
{
	STRAIGHT_LINE,
	TRIGONOMETRIC_WAVE_X,
	TRIGONOMETRIC_WAVE_Y,
	TRIGONOMETRIC_WAVE_BOTH,
	/// <summary>
	/// Plain interpolation from start to end, with no wave: the straight line.
	/// </summary>
	Interpolated = STRAIGHT_LINE,
	NO_MOVEMENT = STRAIGHT_LINE
}

/// <summary>
/// Ways UVs are used, with None as 0, then basic, tiled or stretched.
/// </summary>
public enum UVUseType
{
	None,
	Basic,
	ExtendedTiled,
	ExtendedStretched
}

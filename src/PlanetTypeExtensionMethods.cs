/// <summary>
/// Returns the PlanetTypeData.Lookup entry stored at the PlanetType's integer value.
/// </summary>
public static class PlanetTypeExtensionMethods
{
	public static PlanetTypeData GetData(this PlanetType Type)
	{
		return PlanetTypeData.Lookup[(int)Type];
	}
}

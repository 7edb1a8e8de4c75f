/// <summary>
/// Returns PlanetRawResourceTypeData.Lookup at the enum's integer value; null before Initialize.
/// </summary>
public static class PlanetRawResourceTypeExtensionMethods
{
	public static PlanetRawResourceTypeData GetData(this PlanetRawResourceType Type)
	{
		return PlanetRawResourceTypeData.Lookup[(int)Type];
	}
}

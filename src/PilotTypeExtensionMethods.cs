/// <summary>
/// Returns PilotTypeData.Lookup at the enum's integer value; null before Initialize runs.
/// </summary>
public static class PilotTypeExtensionMethods
{
	public static PilotTypeData GetData(this PilotType Type)
	{
		return PilotTypeData.Lookup[(int)Type];
	}
}

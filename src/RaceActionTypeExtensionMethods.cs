/*
 * Fetches a RaceActionType's data by using its integer value as an index into Lookup.
 */
using System;

public static class RaceActionTypeExtensionMethods
{
	public static RaceActionTypeData GetData(this RaceActionType Type)
	{
		return RaceActionTypeData.Lookup[(int)Type];
	}
}

using System;

/// <summary>
/// This class allows us to specify some useful extension methods to make cleaner syntax in our random code.  
/// </summary>
public static class NodeBuildingTypeExtensionMethods
{
	/// <summary>
	/// Reads NodeBuildingTypeData.Lookup directly, so that table must be filled before calling
	/// this.
	/// </summary>
	public static NodeBuildingTypeData GetData( this NodeBuildingType Type )
	{
		return NodeBuildingTypeData.Lookup[(int)Type];
	}
}

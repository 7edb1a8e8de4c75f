using UnityEngine;

/// <summary>
/// _31 is 1 and Next is 11, so Next - 1 is the current world format.
/// </summary>
public enum WorldSerializationVersion
{
	None,
	_31,
	_32,
	_33,
	_34,
	_35,
	_36,
	_37,
	_38,
	_39_TransformAutoresolve,
	_40_CommandTurns,
	/// <summary>
	/// Add new versions just before Next so older saves keep their numbers.
	/// </summary>
	Next,
	// Names other code reads versions by; each is a version whose fields every save here holds.
	Two = _32, Three = _33, Eight = _38, RemovedVanillaV3Fields = _31, PeopleAndDarknessFixedSaving = _31,
	SeedingTightness = _40_CommandTurns, CombatDetails = _40_CommandTurns
}

public static class WorldSerializationVersionExtensionMethods
{
	public static bool IsOrNewerThan( this WorldSerializationVersion Version, WorldSerializationVersion Other )
	{
		return Version >= Other;
	}
}

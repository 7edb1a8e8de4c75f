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
	Next
}

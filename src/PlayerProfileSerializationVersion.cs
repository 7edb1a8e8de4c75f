/*
 * Profile save format versions; Next, at value 2, follows the only real version _1.
 */
using UnityEngine;

public enum PlayerProfileSerializationVersion
{
	None,
	_1,
	Next
}

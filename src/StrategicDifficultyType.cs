/*
 * Three difficulty levels with no None, so the default is Easy; Length is 3.
 */
using UnityEngine;

public enum StrategicDifficultyType
{
	Easy,
	Normal,
	Hardest,
	Length
}

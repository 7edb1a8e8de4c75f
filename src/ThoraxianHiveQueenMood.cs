/*
 * Six moods of the hive queen after None; Length is 7.
 */
using UnityEngine;

public enum ThoraxianHiveQueenMood
{
	None,
	Warlike,
	Neutral,
	Cooperative,
	Defensive,
	Brooding,
	Contemplative,
	Length
}

/*
 * Three debris sizes after None, with Length at 4.
 */
using UnityEngine;

public enum SpaceJunkSize
{
	None,
	Small,
	Medium,
	Large,
	Length
}

/*
 * Four ship sizes with no None, so the default is Small; LargeScale aliases Large.
 */
using UnityEngine;

public enum ShipScale
{
	Small,
	Medium,
	Large,
	Giant,
	Length,
	LargeScale = Large
}

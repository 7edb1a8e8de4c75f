/*
 * Six raw planetary resources after None; Length, at 7, counts None.
 */
using UnityEngine;

public enum PlanetRawResourceType
{
	None,
	Cesium,
	Molybdenum,
	Perovskite,
	Terbium,
	Uranium,
	Xenotime,
	Length
}

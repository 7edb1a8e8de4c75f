/*
 * The eight pilot kinds, one per race, follow None; Length is 9.
 */
using UnityEngine;

public enum PilotType
{
	None,
	AcutianSpeed,
	AndorDefensive,
	BoarineTanklike,
	BurlustPulverizer,
	EvuckSplitters,
	PeltianExplosive,
	ThoraxianTerrors,
	SkylaxianSnipers,
	Length
}

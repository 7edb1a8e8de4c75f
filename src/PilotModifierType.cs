/*
 * Pilot modifiers by race and weapon, with Length 16 counting None. The first names after None
 * match PilotType at the same values, 1 to 4, but from 7 on they differ: SkylaxianRange is 7,
 * while PilotType's SkylaxianSnipers is 8.
 */
using UnityEngine;

public enum PilotModifierType
{
	None,
	AcutianSpeed,
	AndorDefensive,
	BoarineTanklike,
	BurlustPulverizer,
	EvuckTripleBulletWeak,
	PeltianExplosiveBulletWeak,
	SkylaxianRange,
	ThoraxianTerror,
	AcutianFlagshipSpeed,
	PeltianExplosiveFlagship,
	EvuckTripleSniperBullet,
	PeltianExplosiveBulletInterceptor,
	EvuckTripleBulletInterceptor,
	EvuckTripleMultigun,
	PeltianExplosiveMultigun,
	Length
}

/*
 * Effects a ship modifier can apply, such as hull, speed, range and steering; Length is 13.
 */
using System;
using UnityEngine;

public enum ShipModifierEffectType
{
	None,
	DeploymentSpeed,
	Hull,
	Attack,
	Speed,
	Range,
	WeaponReplacement,
	ObstacleEvasion,
	ShotSpeed,
	IncomingDamage,
	DisableSteering,
	MustTravelAtMaxSpeed,
	WeaponsCannotTrack,
	Length
}

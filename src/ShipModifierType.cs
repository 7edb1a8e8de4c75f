/*
 * Ship modifiers, counting None, with Length at 44. The numbers in names are not values:
 * SpeedBoost50 is 3 and SpeedBoost900 is 38. The list is not sorted by strength either
 * (AttackBonus100 is 12 and AttackBonus50 is 13), so comparing values does not rank modifiers.
 */
using UnityEngine;

public enum ShipModifierType
{
	None,
	ObstacleAvoidance,
	SpeedBoost25,
	SpeedBoost50,
	SpeedBoost100,
	SpeedPenalty20,
	SpeedPenalty50,
	DeploymentSpeed175,
	HealthBoost25,
	HealthBoost100,
	HealthPenalty25,
	AttackPenalty50,
	AttackBonus100,
	AttackBonus50,
	TripleBulletWeak,
	ExplosiveBulletWeak,
	RangeBonus50,
	ShotSpeedBonus75,
	ExplosiveHomingMissileWeak,
	TripleSniperBullet,
	ArmoredHull,
	EnergyAbsorbers,
	MissileJamming,
	ExplosiveBulletInterceptor,
	TripleBulletInterceptor,
	TripleMultigun,
	ExplosiveMultigun,
	BuffAllyAttack150,
	BuffAllySpeed150,
	Immobilize,
	Invincible,
	TakesHalfDamage,
	DisableSteering,
	DeploymentSpeedPenalty75,
	AttackBoost300,
	MustTravelAtMaxSpeed,
	TakesOneFifthDamage,
	WeaponsCannotTrack,
	SpeedBoost900,
	GravityRepulsor,
	LaserRefractive,
	BlastSheath,
	DodgesPiercing,
	EnergyVulnerableField,
	Length
}

/*
 * Projectile kinds, with Length at 29. BugZap and ChemicalStorageExplosion share names with
 * ParticlePattern members, but their values differ (16 and 24 here, 9 and 10 there), so values
 * can't be cast between the two types.
 */
using UnityEngine;

public enum ShotType
{
	None,
	BulletSmall,
	BulletSmallExplosive,
	MissileSmall,
	MissileSmallExplosive,
	GravityLanceWeak,
	GravityLanceStrong,
	LaserBurst,
	InterceptorMissile,
	SniperBullet,
	BurstShot,
	Sine,
	DisruptorSmall,
	EnergyBall,
	StickyBomb,
	MassDriver,
	BugZap,
	Laser,
	RemoteShield,
	OrbitalBomb,
	AntiGravityLance,
	IonShot,
	Gigacannon,
	Dumbfire,
	ChemicalStorageExplosion,
	CaptureBeam,
	Minigun,
	Spreadshot,
	BountyHunterShot,
	Length
}

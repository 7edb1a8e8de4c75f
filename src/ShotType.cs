/// <summary>
/// Lists every shot kind; each member's int value indexes per-type tables, and the final Length
/// member is their size rather than a real shot.
/// </summary>
public enum ShotType
{
	None,
	BulletSmall,
	BulletSmallExplosive,
	MassDriver,
	MissileSmall,
	MissileSmallExplosive,
	StickyBomb,
	GravityLanceWeak,
	GravityLanceStrong,
	CaptureBeam,
	AntiGravityLance,
	Laser,
	LaserBurst,
	InterceptorMissile,
	SniperBullet,
	IonShot,
	Gigacannon,
	Dumbfire,
	Minigun,
	Spreadshot,
	BountyHunterShot,
	RemoteShield,
	OrbitalBomb,
	BurstShot,
	EnergyBall,
	Sine,
	DisruptorSmall,
	BugZap,
	ChemicalStorageExplosion,
	Length
}

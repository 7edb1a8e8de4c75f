/*
 * Names the particle effects for shot hits, ship explosions, exhaust and zaps; Length is 11.
 */
using UnityEngine;

public enum ParticlePattern
{
	None,
	ShotHitShip,
	ShotHitShield,
	ShotHitDebris,
	ExplosionShipSmall,
	ExplosionShipMedium,
	ExplosionShipLarge,
	ExplosionShipGiant,
	FighterExhaust,
	BugZap,
	ChemicalStorageExplosion,
	Length
}

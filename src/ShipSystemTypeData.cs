/*
 * Builds one fixed stat record for each ShipSystemType and provides the formulas that turn those
 * stats into attack power, range, shot speed, fire rate and damage per second. The constructor
 * starts every type as a Weapon. A large switch then sets shared values for each family, and
 * nested switches override or scale them per variant. A final pass fixes the category, cone start
 * and range defaults, loads localized text and the icon, and then halves FireRateMultiplier and
 * doubles AttackMultiplier. Initialize fills the static Lookup once and must run before Lookup is
 * read, with Language.Current and Game.Instance already usable.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


//change the data layout for each ship system in here
public class ShipSystemTypeData
{
    /// <summary>
    /// Type is the key for everything else: Initialize stores each record at Lookup[(int)Type], and
    /// the constructor switches on this value to decide every other field.
    /// </summary>
    public readonly ShipSystemType Type;
    public readonly ShipSystemCategory Category;
    /// <summary>
    /// Name and SpecialAbilityDescription are only filled from Language.Current by the pass after
    /// the switch, so they stay null for None and Length, which skip that pass; the description is
    /// loaded only for types with a flagship ability or the PlayerDirectedWeapon category.
    /// </summary>
    public readonly String Name;
    public readonly String SpecialAbilityDescription;
    public readonly String Abbreviation;
    /// <summary>
    /// Loaded only for types whose FlagshipAbilityType is not None, from Ships/SpecialAbilities/
    /// plus the enum name at size 48; for every other type it stays null.
    /// </summary>
    public readonly GameImage SpecialAbilityIcon;

    public readonly ShotType ShotType;
    /// <summary>
    /// Shots per salvo feed straight into GetDPS as a multiplier; where a case also sets
    /// ForcedAngleOffsetDegreesByShotIndex or ShotSineMagnitude, those arrays hold one entry per
    /// shot.
    /// </summary>
    public readonly int NumberOfShotsPerSalvo;
    public readonly ShipType CanDeployDroneOfType;
    public readonly int MaxDroneCapacity;
    /// <summary>
    /// Stunner is the only case that sets this, to 20; every other type keeps 0.
    /// </summary>
    public readonly int DisablesAllTargetSystemsForSeconds;
    public readonly bool FiresAtMostOneShotPerTarget;
    public readonly bool KillsShieldsIfHitsThem;
    public readonly bool IgnoresShields;

    /// <summary>
    /// The sound arrays are not readonly because they are assigned through SetPlayerSystemUseSounds
    /// and SetEnemySystemUseSounds. The constructor relies on PlayerSystemUseSounds still being
    /// null when a case sets none, so it can give drone bays a default and log the rest.
    /// </summary>
    public String[] PlayerSystemUseSounds;
    public String[] EnemySystemUseSounds;

    /// <summary>
    /// Per-shot sine offsets, indexed like the salvo: the sine families use -200 and 200 for their
    /// two shots, and the CenterOfSineShot variants set it back to null along with a single shot.
    /// </summary>
    public readonly float[] ShotSineMagnitude;

    /// <summary>
    /// GetAttackRange reads RangeActual when IsForActual is true and RangeDoNotFireUntil otherwise;
    /// the pass after the switch copies RangeActual into RangeDoNotFireUntil while it is still
    /// WeaponRange._0.
    /// </summary>
    public readonly WeaponRange RangeActual;
    public readonly WeaponRange RangeDoNotFireUntil;
    /// <summary>
    /// Angle offsets per shot index; in each case that sets it, the array length equals
    /// NumberOfShotsPerSalvo, for example Spreadshot's 13 entries fanning out symmetrically to plus
    /// and minus 40 degrees.
    /// </summary>
    public readonly int[] ForcedAngleOffsetDegreesByShotIndex;
    public readonly bool DestroysDebrisOnContact;
    public readonly float DamageThroughShieldsMultiplier;
    public readonly bool HitsAllIntersectingTargets;
    /// <summary>
    /// TimeUntilBurstPattern and BurstAngles are set together for the burst shot family: a delay
    /// value and a list of angles in degrees. Scattershot_Burst cuts the delay from 0.2 to 0.02.
    /// </summary>
    public readonly float TimeUntilBurstPattern;
    public readonly int[] BurstAngles;
    public readonly bool IsNotStoppedByDebris;
    public readonly bool InterceptsOtherShots;
    public readonly DamageType DamageType;
    public readonly float RangeToLiveMultiplier;
    public readonly bool FiresFromAnyRange;
    public readonly bool FiresSalvoSequentially;
    public readonly int ShotAreaOfEffect;
    public readonly float ShotSticksForSeconds;
    public readonly bool ShotsDestroyOtherShots;
    public readonly bool DoesNotDrawRangeCircle;
    public readonly bool TargetsHighestHealthTarget;
    public readonly bool TargetsCenterpiecesFirst;
    public readonly bool IsLockOnWeapon;
    public readonly bool AOEHitsFriendlyTargets;
    public readonly bool DestroysParentShipOnUse;
    public readonly bool TargetsAlliedDrones;
    public readonly bool TargetsMustHaveLessThanFullHealth;
    /// <summary>
    /// No case sets this field; it is derived after the switch. When Cone reports a nonzero angular
    /// width, the start becomes 360 minus half that width using integer division, so a width of 110
    /// would give 305, and an odd width such as 75 gives 360 - 37 = 323.
    /// </summary>
    public readonly int LimitedAngleConeStartDegrees;
    public readonly FiringCone Cone;
    public readonly PlayerFlagshipAbilityType FlagshipAbilityType;
    public readonly float OverrideWeaponChargeTime;
    public readonly bool IsPlanetaryBombingWeapon;
    public readonly bool RequiresGravityWell;
    public readonly bool IsDisabledDuringDuels;
    public readonly bool AppliesOnlyToOwnSide;
    public readonly bool AppliesOnlyToOwnAndAlliedSides;
    public readonly bool DoesNotApplyToSelf;
    public readonly bool OnlyTargetsNearestFlagship;
    public readonly bool ShotIsNotStoppedByHitting;
    public readonly bool DoesEnvironmentalDamage;
    public readonly bool DoesNotApplyToCenterpieces;
    public readonly bool OnlyAppliesToCenterpieces;
    public readonly ShipSystemType AddsWeaponType;
    public readonly bool IsDumbfire;
    public readonly bool OnlyFiresOnDeath;
    /// <summary>
    /// Unlike most fields, this one is not readonly. The sniper weapons raise this floor to Large.
    /// CanOnlyTargetShipsOfScaleAndDown starts at Giant, and only the anti-swarm lasers lower it,
    /// to Small, so the two fields together set the lower and upper ship scale a system may target.
    /// </summary>
    public ShipScale CanOnlyTargetShipsOfScaleAndUp;
    public readonly InfluenceFactorType OnKill_InfluenceTypeIfCausedByPlayer;
    public readonly int OnKill_InfluenceAmountIfCausedByPlayer;
    public readonly bool SalvoSpreadRespondsToPlayerDirection;
    public readonly bool RestoresAllShieldsToAffectedTargets;

    /// <summary>
    /// The defaults of -1 for ammunition and 1 for the multipliers leave an untouched field neutral
    /// in the getters' products. GetDPS drops the fire rate factor only when BaseMaxAmmunition is
    /// exactly 1, as for DivertPowerToTheShields, MercenaryHotline and
    /// SelfDestructBomb_ZeroInterceptor.
    /// </summary>
    public readonly int BaseMaxAmmunition = -1;
    public readonly FlockFormationType DeployDrone_Formation = FlockFormationType.FollowTheLeader;
    public readonly FlockBehaviorType DeployDrone_Behavior = FlockBehaviorType.Attacker;
    public readonly float DamageMultiplierVsShields = 1f;
    public readonly float DamageMultiplierVsHull = 1f;
    /// <summary>
    /// The values written in the cases are pre-scale. After the switch, every type except None and
    /// Length has AttackMultiplier doubled and FireRateMultiplier halved, so Spreadshot's 1 and 5
    /// end up as 2 and 2.5.
    /// </summary>
    public readonly float AttackMultiplier = 1f;
    public readonly float FireRateMultiplier = 1f;
    public readonly float DamageMultiplierWhenHittingShields = 1f;
    public readonly float TimeToLive = 10f;
    /// <summary>
    /// Each instance gets its own lists, which cases add to, so an entry added for one type never
    /// shows up on another; Afterburner is the only case that adds three on-hit modifiers.
    /// </summary>
    public readonly List<TemporaryModifierEntry> OnHitTemporaryModifiers = new List<TemporaryModifierEntry>();
    public readonly List<ShipType> AppliesToShipTypes = new List<ShipType>();
    public readonly List<ShipScale> AppliesToShipScales = new List<ShipScale>();
    public readonly float ShotSpeedMultiplier = 1f;
    public ShipScale CanOnlyTargetShipsOfScaleAndDown = ShipScale.Giant;

    /// <summary>
    /// Fills every field for one type. Category starts as Weapon so weapon cases need not set it.
    /// Other cases override it, and the reconciliation after the switch can change it again.
    /// </summary>
    public ShipSystemTypeData( ShipSystemType Type )
    {
        this.Type = Type;
        this.Category = ShipSystemCategory.Weapon;
        // any stays true for every real type and is cleared only for the None and Length
        // placeholders. Those two then skip the whole pass after the switch and keep their field
        // defaults, including a null Name and the unscaled multipliers.
        bool any = true;

        // Each top-level case sets values shared by a family of types, then a nested switch on the
        // same Type overrides or multiplies them per member. Members without a nested case keep
        // the family values, so editing a family block changes all of its members.
        switch ( this.Type )
        {
            case ShipSystemType.None:
            case ShipSystemType.Length:
                {
                    any = false;
                }
                break;



            // A 13-shot fan whose offsets come from the array below;
            // SalvoSpreadRespondsToPlayerDirection is set only in this case.
            case ShipSystemType.PlayerDirected_Spreadshot:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                    this.ShotType = global::ShotType.Spreadshot;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 5f;
                    this.ShotSpeedMultiplier = 2f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 13;
                    this.RangeToLiveMultiplier = 2f;
                    this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, -3, 3, -6, 6, -10, 10, -20, 20, -30, 30, -40, 40 };
                    this.SalvoSpreadRespondsToPlayerDirection = true;
                    this.SetPlayerSystemUseSounds( new String[] { "ExplosivePop1", "ExplosivePop2" } );
                }
                break;

            case ShipSystemType.PlayerDirected_Minigun:
            case ShipSystemType.PlayerDirected_Minigun_SecondaryShips:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.ShotType = global::ShotType.Minigun;
                    this.DamageType = global::DamageType.Ballistic;
                    // The family base is 6 attack and 12 fire rate. The flagship minigun keeps
                    // these and gets the DirectFireWeapon ability, and so an icon. The
                    // secondary-ships variant cuts attack to 0.5, doubles shot speed and has no
                    // ability.
                    this.AttackMultiplier = 6f;
                    this.FireRateMultiplier = 12f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 2f;

                    switch ( this.Type )
                    {
                        case ShipSystemType.PlayerDirected_Minigun:
                            {
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.SetPlayerSystemUseSounds( new String[] { "BulletDull1", "BulletDull2", "BulletDull3", "BulletDull4" } );
                            }
                            break;



                        case ShipSystemType.PlayerDirected_Minigun_SecondaryShips:
                            {
                                this.AttackMultiplier = 0.5f;
                                this.ShotSpeedMultiplier = 2f;
                                // The secondary-ships variants store a one-element array holding
                                // String.Empty rather than leaving the sounds null. The array
                                // itself is non-null, so the missing-sounds log after the switch
                                // does not fire for them.
                                this.SetPlayerSystemUseSounds( new String[] { String.Empty } );
                            }
                            break;
                    }
                }
                break;



            case ShipSystemType.PlayerDirected_Singleshot_SecondaryShips:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.ShotType = global::ShotType.BulletSmall;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 4f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 2f;
                    this.SetPlayerSystemUseSounds( new String[] { String.Empty } );
                }
                break;



            case ShipSystemType.PlayerDirected_ArmorPiercing:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                    // The armor-piercing shot passes through debris, destroys it and keeps going
                    // after a hit; the Gigacannon case sets the same three flags.
                    this.ShotType = global::ShotType.Gigacannon;
                    this.DamageType = global::DamageType.Piercing;
                    this.AttackMultiplier = 10f;
                    this.FireRateMultiplier = 2.5f;
                    this.ShotSpeedMultiplier = 5f;
                    this.RangeActual = WeaponRange._600;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 2f;
                    this.IsNotStoppedByDebris = true;
                    this.DestroysDebrisOnContact = true;
                    this.ShotIsNotStoppedByHitting = true;
                    this.SetPlayerSystemUseSounds( new String[] { "ExplosivePop1", "ExplosivePop2" } );
                }
                break;

            case ShipSystemType.PlayerDirected_EnergyBlaster:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                    this.ShotType = global::ShotType.Dumbfire;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 7f;
                    this.FireRateMultiplier = 5f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 2f;
                    this.ShotSpeedMultiplier = 1.1f;
                    this.DestroysDebrisOnContact = true;
                    // This is the only case that sets DamageMultiplierWhenHittingShields, raising
                    // it from the default 1 to 4.
                    this.DamageMultiplierWhenHittingShields = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "ExplosivePop1", "ExplosivePop2" } );
                }
                break;

            case ShipSystemType.PlayerDirected_GravityLance:
            case ShipSystemType.PlayerDirected_GravityLance_SecondaryShips:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.ShotType = global::ShotType.GravityLanceWeak;
                    this.DamageType = global::DamageType.Gravity;
                    this.AttackMultiplier = 5f;
                    this.FireRateMultiplier = 3.5f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;

                    // The player-directed lance starts from the weak lance shot, while the
                    // non-player GravityLance family below starts from the strong one. The
                    // flagship variant replaces the base attack of 5 with 20 but takes 0.25 damage
                    // versus shields. The secondary-ships variant uses 0.5 for both.
                    switch ( this.Type )
                    {
                        case ShipSystemType.PlayerDirected_GravityLance:
                            {
                                this.AttackMultiplier = 20f;
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.SetPlayerSystemUseSounds( new String[] { "Electric1", "Electric2", "Electric3", "Electric4" } );
                                this.DamageMultiplierVsShields = 0.25f;
                            }
                            break;



                        case ShipSystemType.PlayerDirected_GravityLance_SecondaryShips:
                            {
                                this.AttackMultiplier = 0.5f;
                                this.ShotSpeedMultiplier = 2f;
                                this.SetPlayerSystemUseSounds( new String[] { String.Empty } );
                                this.DamageMultiplierVsShields = 0.5f;
                            }
                            break;
                    }
                }
                break;

            case ShipSystemType.PlayerDirected_SineShot_SecondaryShips:
            case ShipSystemType.PlayerDirected_CenterOfSineShot_SecondaryShips:
                {
                    this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.None;
                    this.ShotType = global::ShotType.Sine;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 4f;
                    this.FireRateMultiplier = 0.7f;
                    this.RangeActual = WeaponRange._700;
                    this.NumberOfShotsPerSalvo = 2;
                    this.ShotSineMagnitude = new float[] { -200f, 200f };
                    this.RangeToLiveMultiplier = 60f;
                    this.SetPlayerSystemUseSounds( new String[] { String.Empty } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.PlayerDirected_SineShot_SecondaryShips:
                            {
                            }
                            break;



                        case ShipSystemType.PlayerDirected_CenterOfSineShot_SecondaryShips:
                            {
                                // The center variant reuses the sine block, then drops to one shot
                                // and clears the offsets; the empty SineShot case keeps both shots
                                // and both offsets.
                                this.NumberOfShotsPerSalvo = 1;
                                this.ShotSineMagnitude = null;
                            }
                            break;
                    }
                }
                break;
            
            case ShipSystemType.PlayerDirected_Sniper_SecondaryShips:
                {
					// Same shot as the SniperBullet family below, but with twice that family's
					// base attack (2.2 against 1.1) and without its Large-and-up target
					// restriction.
					this.Category = ShipSystemCategory.PlayerDirectedWeapon;
					this.FlagshipAbilityType = PlayerFlagshipAbilityType.None;
                    this.ShotType = global::ShotType.SniperBullet;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 2.2f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._1400;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { String.Empty } );

                }
break;
            

            case ShipSystemType.SingleBulletWeak:
            case ShipSystemType.TripleBulletWeak:
            case ShipSystemType.TetraBulletWeak:
            case ShipSystemType.ExplosiveBulletWeak:
            case ShipSystemType.TripleBulletStrong:
            case ShipSystemType.TetraBulletStrong:
            case ShipSystemType.SingleBulletInterceptor:
            case ShipSystemType.ExplosiveBulletInterceptor:
            case ShipSystemType.TripleBulletInterceptor:
            case ShipSystemType.SingleBulletWeak_Pirate:
                {
                    // Shared base for the small bullet family: 0.3 attack, 1 fire rate, one shot.
                    // Variants then multiply or replace these values, so changing the base shifts
                    // every variant that multiplies. SingleBulletWeak has no nested case and keeps
                    // the base as is.
                    this.SetPlayerSystemUseSounds( new String[] { "SoftShot1", "SoftShot2", "SoftShot3" } );

                    this.ShotType = global::ShotType.BulletSmall;
                    this.DamageType = global::DamageType.Ballistic;

                    AttackMultiplier = 0.3f;
                    FireRateMultiplier = 1f;
                    RangeActual = WeaponRange._500;
                    NumberOfShotsPerSalvo = 1;
                    RangeToLiveMultiplier = 4f;

                    switch ( this.Type )
                    {
                        case ShipSystemType.SingleBulletWeak_Pirate:
                            {
                                // Pirate variant: 0.3 * 2.5 = 0.75 attack and 1 * 1.5 = 1.5 fire
                                // rate, which the pass after the switch turns into 1.5 and 0.75.
                                AttackMultiplier *= 2.5f;
                                FireRateMultiplier *= 1.5f;
                            }
                            break;



                        case ShipSystemType.ExplosiveBulletWeak:
                            {
                                // The explosive variants swap in the explosive bullet and keep 90
                                // percent of the attack, 0.3 * 0.9 = 0.27 here. They also set
                                // DamageThroughShieldsMultiplier to 0.01 and destroy debris on
                                // contact; the interceptor, missile and multigun families repeat
                                // the shield and debris settings.
                                this.ShotType = global::ShotType.BulletSmallExplosive;

                                this.AttackMultiplier *= 0.9f;
                                this.DamageThroughShieldsMultiplier = 0.01f;
                                this.DestroysDebrisOnContact = true;
                            }
                            break;



                        case ShipSystemType.SingleBulletInterceptor:
                        case ShipSystemType.ExplosiveBulletInterceptor:
                        case ShipSystemType.TripleBulletInterceptor:
                            {
                                // Interceptor variants replace the family base with 0.27 attack
                                // and 0.4 fire rate before the inner switch applies the explosive
                                // or triple changes. SingleBulletInterceptor keeps those two
                                // values, and the explosive interceptor gets 0.27 * 0.9 = 0.243
                                // attack.
                                AttackMultiplier = 0.27f;
                                FireRateMultiplier = 0.4f;

                                switch ( this.Type )
                                {
                                    case ShipSystemType.ExplosiveBulletInterceptor:
                                        {
                                            this.ShotType = global::ShotType.BulletSmallExplosive;

                                            this.AttackMultiplier *= 0.9f;
                                            this.DamageThroughShieldsMultiplier = 0.01f;
                                            this.DestroysDebrisOnContact = true;
                                        }
                                        break;



                                    case ShipSystemType.TripleBulletInterceptor:
                                        {
                                            // Triple interceptor: three shots at 0, 30 and -30
                                            // degrees, fire rate 0.4 * 0.9 = 0.36 and attack 0.27
                                            // * 0.2 = 0.054 per shot, or about 0.16 for a full
                                            // salvo.
                                            this.FireRateMultiplier *= 0.9f;
                                            NumberOfShotsPerSalvo = 3;
                                            this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 30, -30 };

                                            AttackMultiplier *= 0.2f;
                                        }
                                        break;
                                }
                            }
                            break;



                        case ShipSystemType.TripleBulletWeak:
                            {
                                // TripleBulletWeak and TripleBulletStrong share the shot count and
                                // angles and differ only in attack per shot: 0.3 * 0.2 = 0.06
                                // against 0.3 * 0.9 = 0.27.
                                this.FireRateMultiplier *= 0.9f;
                                NumberOfShotsPerSalvo = 3;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 30, -30 };

                                AttackMultiplier *= 0.2f;
                            }
                            break;



                        case ShipSystemType.TripleBulletStrong:
                            {
                                this.FireRateMultiplier *= 0.9f;
                                NumberOfShotsPerSalvo = 3;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 30, -30 };

                                AttackMultiplier *= 0.9f;
                            }
                            break;



                        case ShipSystemType.TetraBulletWeak:
                            {
                                // The five-shot variants fan out 25 and 50 degrees to either side
                                // and scale fire rate by 0.8. Attack per shot is 0.06 for weak and
                                // 0.27 for strong, as with the triple variants.
                                this.FireRateMultiplier *= 0.8f;
                                NumberOfShotsPerSalvo = 5;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 25, -25, 50, -50 };

                                AttackMultiplier *= 0.2f;
                            }
                            break;



                        case ShipSystemType.TetraBulletStrong:
                            {
                                this.FireRateMultiplier *= 0.8f;
                                NumberOfShotsPerSalvo = 5;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 25, -25, 50, -50 };

                                AttackMultiplier *= 0.9f;
                            }
                            break;
                    }
                }
                break;



            case ShipSystemType.HomingMissileWeak:
            case ShipSystemType.HomingMissileVeryStrong:
            case ShipSystemType.HomingMissileModerate:
            case ShipSystemType.HomingMissileWeakExplosive:
            case ShipSystemType.HomingMissileModerateExplosive:
                {
                    this.SetPlayerSystemUseSounds( new String[] { "LowShot1", "LowShot2" } );

                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;

                    // Homing missile base: 4 attack at 0.5 fire rate. HomingMissileWeak keeps 4,
                    // the weak explosive gets 3.6, Moderate doubles to 8, the moderate explosive
                    // takes 90 percent of that for 7.2, and VeryStrong reaches 4 * 3.5 = 14.
                    this.AttackMultiplier = 4f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 5f;

                    switch ( this.Type )
                    {
                        case ShipSystemType.HomingMissileWeakExplosive:
                            {
                                this.ShotType = global::ShotType.MissileSmallExplosive;

                                this.AttackMultiplier *= 0.9f;
                                this.DamageThroughShieldsMultiplier = 0.01f;
                                this.DestroysDebrisOnContact = true;
                            }
                            break;



                        case ShipSystemType.HomingMissileModerate:
                        case ShipSystemType.HomingMissileModerateExplosive:
                            {
                                // Moderate and ModerateExplosive share this doubling first, so the
                                // explosive adjustment in the inner switch works on 8 rather than
                                // 4.
                                this.AttackMultiplier *= 2f;

                                switch ( this.Type )
                                {
                                    case ShipSystemType.HomingMissileModerateExplosive:
                                        {
                                            this.ShotType = global::ShotType.MissileSmallExplosive;

                                            this.AttackMultiplier *= 0.9f;
                                            this.DamageThroughShieldsMultiplier = 0.01f;
                                            this.DestroysDebrisOnContact = true;
                                        }
                                        break;
                                }
                            }
                            break;

                        case ShipSystemType.HomingMissileVeryStrong:
                            {
                                this.AttackMultiplier *= 3.5f;
                            }
                            break;
                    }
                }
                break;



            case ShipSystemType.HomingMissileWeakMulti:
            case ShipSystemType.HomingMissileStrongMulti:
                {
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;

                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._800;
                    // Multi launchers fire four missiles but at most one per target. The shared
                    // block never sets AttackMultiplier, so each variant assigns it (0.4 or 1.1);
                    // a new variant without its own case would keep the field default of 1.
                    this.NumberOfShotsPerSalvo = 4;
                    this.FiresAtMostOneShotPerTarget = true;
                    this.RangeToLiveMultiplier = 5f;
                    this.SetPlayerSystemUseSounds( new String[] { "LowShot1", "LowShot2" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.HomingMissileWeakMulti:
                            {
                                AttackMultiplier = 0.4f;
                            }
                            break;

                        case ShipSystemType.HomingMissileStrongMulti:
                            {
                                AttackMultiplier = 1.1f;
                            }
                            break;
                    }
                }
                break;



            case ShipSystemType.GravityLanceWeak:
            case ShipSystemType.GravityLanceStrong:
            case ShipSystemType.MegaLance_Beam:
            case ShipSystemType.SmugglerGravityLance:
                {
                    // The lance family starts from the strong shot and 2 attack.
                    // GravityLanceStrong has no nested case and keeps these. GravityLanceWeak
                    // switches to the weak shot and 0.8. MegaLance_Beam raises attack to 4 and
                    // limits firing to FiringCone._110. The smuggler lance doubles attack to 4,
                    // with 3.5 fire rate and _1400 range.
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;

                    this.AttackMultiplier = 2f;
                    this.FireRateMultiplier = 0.9f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "Electric1", "Electric2", "Electric3", "Electric4" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.GravityLanceWeak:
                            {
                                this.ShotType = global::ShotType.GravityLanceWeak;
                                this.AttackMultiplier = 0.8f;
                            }
                            break;



                        case ShipSystemType.MegaLance_Beam:
                            {
                                this.ShotType = global::ShotType.GravityLanceStrong;
                                this.AttackMultiplier = 4f;
                                // MegaLance_Beam is the only type that sets KillsShieldsIfHitsThem
                                // and TargetsCenterpiecesFirst.
                                this.KillsShieldsIfHitsThem = true;
                                this.TargetsCenterpiecesFirst = true;
                                this.Cone = FiringCone._110;
                            }
                            break;



                        case ShipSystemType.SmugglerGravityLance:
                            {
                                this.ShotType = global::ShotType.GravityLanceStrong;
                                this.AttackMultiplier *= 2f;
                                this.FireRateMultiplier = 3.5f;
                                this.RangeActual = WeaponRange._1400;
                            }
                            break;

                    }
                }
                break;



            case ShipSystemType.InterceptorBay:
                {
                    // Drone bays set no ShotType, so Category stays Weapon through the switch and
                    // becomes DroneBay only in the reconciliation after it, because
                    // CanDeployDroneOfType is set. The AttackMultiplier zeroing runs before that,
                    // so these bays keep the default 1 and end at 2.
                    CanDeployDroneOfType = ShipType.Interceptor;
                    this.SetPlayerSystemUseSounds( new String[] { "ScaryEnemy" } );
                    this.DamageType = global::DamageType.Deployment;
                    // Holds up to 30 interceptors and launches 3 per salvo at a case fire rate of
                    // 0.05, which is halved to 0.025 after the switch.
                    MaxDroneCapacity = 30;
                    FireRateMultiplier = 0.05f;
                    NumberOfShotsPerSalvo = 3;
                    RangeToLiveMultiplier = 4f;
                }
                break;

            case ShipSystemType.CutterBay_Ranged:
            case ShipSystemType.MonitorBay_Ranged:
            case ShipSystemType.PredatorBay_Ranged:
            case ShipSystemType.ClaymoreBay_Ranged:
                {
                    this.DamageType = global::DamageType.Deployment;
                    this.SetPlayerSystemUseSounds( new String[] { "ScaryEnemy" } );
                    FireRateMultiplier = 0.05f;
                    RangeToLiveMultiplier = 4f;
                    NumberOfShotsPerSalvo = 1;
                    // The ranged bays share 0.05 fire rate and _1400 range; each variant picks the
                    // drone type and capacity. The monitor bay slows to 0.05 * 0.7 = 0.035 and
                    // launches two, the predator bay to 0.025, and the claymore bay to 0.015. The
                    // cutter bay keeps 0.05 but launches three.
                    RangeActual = WeaponRange._1400;

                    switch ( this.Type )
                    {
                        case ShipSystemType.CutterBay_Ranged:
                            {
                                CanDeployDroneOfType = ShipType.Cutter;
                                MaxDroneCapacity = 10;
                                NumberOfShotsPerSalvo = 3;
                            }
                            break;

                        case ShipSystemType.MonitorBay_Ranged:
                            {
                                CanDeployDroneOfType = ShipType.Monitor;
                                MaxDroneCapacity = 8;
                                FireRateMultiplier *= 0.7f;
                                NumberOfShotsPerSalvo = 2;
                            }
                            break;

                        case ShipSystemType.PredatorBay_Ranged:
                            {
                                CanDeployDroneOfType = ShipType.Predator;
                                MaxDroneCapacity = 7;
                                FireRateMultiplier *= 0.5f;
                            }
                            break;

                        case ShipSystemType.ClaymoreBay_Ranged:
                            {
                                CanDeployDroneOfType = ShipType.Claymore;
                                MaxDroneCapacity = 5;
                                FireRateMultiplier *= 0.3f;
                            }
                            break;
                    }
                }
                break;



            case ShipSystemType.LaserRing:
                {
                    // Eight laser shots at 45-degree steps cover the full circle, from 0 round to
                    // 180 on both sides.
                    this.ShotType = global::ShotType.LaserBurst;
                    this.DamageType = global::DamageType.Laser;

                    this.AttackMultiplier = 0.9f;
                    this.FireRateMultiplier = 0.7f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 8;
                    this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 45, -45, 90, -90, 135, -135, 180 };
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "ThunderPlate1", "ThunderPlate2", "ThunderPlate3" } );
                }
                break;

            case ShipSystemType.InterceptorMissile:
            case ShipSystemType.MissileShield_InterceptorMissiles:
                {
                    this.ShotType = global::ShotType.InterceptorMissile;
                    this.DamageType = global::DamageType.Tracking;

                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    // Interceptor missiles are the only shots here with InterceptsOtherShots, and
                    // they carry 200 rounds. The missile shield variant raises that to 2000, fires
                    // 30 per salvo at 0.2 of the rate, and is limited to FiringCone._170.
                    this.BaseMaxAmmunition = 200;
                    this.InterceptsOtherShots = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "Rocket" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.MissileShield_InterceptorMissiles:
                            {
                                this.FireRateMultiplier *= 0.2f;
                                this.NumberOfShotsPerSalvo = 30;
                                this.BaseMaxAmmunition *= 10;
                                this.Cone = FiringCone._170;
                            }
                            break;
                    }
                }
                break;

            case ShipSystemType.SniperBullet:
            case ShipSystemType.TripleSniperBullet:
                {
                    this.ShotType = global::ShotType.SniperBullet;
                    this.DamageType = global::DamageType.Energy;

                    this.AttackMultiplier = 1.1f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._1400;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    // Sniper bullets may target only ships of scale Large and up. The triple
                    // variant fires three, at 0 and plus or minus 10 degrees, with 1.1 * 0.9 =
                    // 0.99 attack and 0.5 * 0.9 = 0.45 fire rate.
                    this.CanOnlyTargetShipsOfScaleAndUp = ShipScale.Large;
                    this.SetPlayerSystemUseSounds( new String[] { "Gunshot", "Gunshot2" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.TripleSniperBullet:
                            {
                                this.AttackMultiplier *= 0.9f;
                                this.FireRateMultiplier *= 0.9f;
                                this.NumberOfShotsPerSalvo = 3;
                                this.ForcedAngleOffsetDegreesByShotIndex = new int[] { 0, 10, -10 };
                            }
                            break;
                    }
                }
                break;

            // The sniper cannon sets its own values instead of sharing the SniperBullet block. It
            // repeats the Large-and-up restriction and adds FiringCone._110, double shot speed and
            // _6000 range.
            case ShipSystemType.SniperCannon:
                {
                    this.ShotType = global::ShotType.SniperBullet;
                    this.DamageType = global::DamageType.Energy;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.ShotSpeedMultiplier = 2f;
                    this.FireRateMultiplier = 0.5f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 2f;
                    this.CanOnlyTargetShipsOfScaleAndUp = ShipScale.Large;
                    this.Cone = FiringCone._110;
                    this.SetPlayerSystemUseSounds( new String[] { "ExplosivePop1", "ExplosivePop2" } );
                }
                break;

            case ShipSystemType.BurstShot:
            case ShipSystemType.BurstShotLarge:
            case ShipSystemType.Scattershot_Burst:
                {
                    this.ShotType = global::ShotType.BurstShot;
                    this.DamageType = global::DamageType.Energy;

                    this.AttackMultiplier = 0.25f;
                    this.FireRateMultiplier = 0.2f;
                    this.RangeActual = WeaponRange._700;
                    this.NumberOfShotsPerSalvo = 10;
                    // Burst shots: ten shots with a burst delay of 0.2 and nine burst angles. The
                    // large variant moves to 17 shots and 17 angles in 15-degree steps.
                    // Scattershot_Burst reuses those 17 angles with explosive ballistic bullets, a
                    // 0.02 delay and _800 range.
                    this.TimeUntilBurstPattern = 0.2f;
                    this.BurstAngles = new int[] { 0, 30, 60, -30, -60, 90, 120, -90, -120 };
                    this.RangeToLiveMultiplier = 8f;
                    this.SetPlayerSystemUseSounds( new String[] { "ThunderPlate1", "ThunderPlate2", "ThunderPlate3" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.BurstShotLarge:
                            {
                                this.NumberOfShotsPerSalvo = 17;
                                this.BurstAngles = new int[] { 0, 15, 30, 45, 60, 75, -15, -30, -45, -60, -75, 90, 105, 120, -90, -105, -120 };
                            }
                            break;

                        case ShipSystemType.Scattershot_Burst:
                            {
                                this.ShotType = global::ShotType.BulletSmallExplosive;
                                this.DamageType = global::DamageType.Ballistic;

                                this.RangeActual = WeaponRange._800;
                                this.NumberOfShotsPerSalvo = 17;
                                this.TimeUntilBurstPattern = 0.02f;
                                this.RangeToLiveMultiplier = 4f;
                                this.BurstAngles = new int[] { 0, 15, 30, 45, 60, 75, -15, -30, -45, -60, -75, 90, 105, 120, -90, -105, -120 };
                            }
                            break;
                    }
                }
                break;
            
            case ShipSystemType.EnergyBall:
                {
                    this.ShotType = global::ShotType.EnergyBall;
                    this.DamageType = global::DamageType.Energy;

                    this.AttackMultiplier = 0.4f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 10f;
                    this.SetPlayerSystemUseSounds( new String[] { "ZapEcho" } );
                }
                break;
            
            case ShipSystemType.SineShot:
            case ShipSystemType.CenterOfSineShot:
                {
                    this.ShotType = global::ShotType.Sine;
                    this.DamageType = global::DamageType.Energy;

                    // Non-directed sine shots have half the attack of the secondary-ships version
                    // (2 against 4), with the same two offsets of -200 and 200.
                    this.AttackMultiplier = 2f;
                    this.FireRateMultiplier = 0.7f;
                    this.RangeActual = WeaponRange._700;
                    this.NumberOfShotsPerSalvo = 2;
                    this.ShotSineMagnitude = new float[] { -200f, 200f };
                    this.RangeToLiveMultiplier = 60f;
                    this.SetPlayerSystemUseSounds( new String[] { "TinySnapShot", "TinySnapShot2" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.SineShot:
                            {
                            }
                            break;



                        case ShipSystemType.CenterOfSineShot:
                            {
                                this.NumberOfShotsPerSalvo = 1;
                                this.ShotSineMagnitude = null;
                            }
                            break;
                    }
                }
                break;

            case ShipSystemType.DisruptorShot:
            case ShipSystemType.PlayerDirected_DisruptorShot:
                {
                    this.ShotType = global::ShotType.DisruptorSmall;
                    this.DamageType = global::DamageType.Laser;

                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 0.35f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    // DamageThroughShieldsMultiplier is 1 here, against 0.01 for the explosive
                    // variants. The player-directed disruptor reuses this block, then sets its own
                    // category, 5 attack, 7 fire rate and double shot speed. Setting Category here
                    // is what stops the reconciliation after the switch from turning it back into
                    // a Weapon.
                    this.DamageThroughShieldsMultiplier = 1f;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "Sparks1", "Sparks2", "SparksHit" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.PlayerDirected_DisruptorShot:
                            {
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                                this.RangeToLiveMultiplier = 2f;
                                this.FireRateMultiplier = 7f;
                                this.AttackMultiplier = 5f;
                                this.ShotSpeedMultiplier = 2f;
                            }
                            break;
                    }
                }
                break;


            case ShipSystemType.Multigun:
            case ShipSystemType.ExplosiveMultigun:
            case ShipSystemType.TripleMultigun:
            case ShipSystemType.SkylaxianMultigun:
            case ShipSystemType.BountyHunterGun:
                {
                    this.ShotType = global::ShotType.BountyHunterShot;
                    this.DamageType = global::DamageType.Laser;

                    this.AttackMultiplier = 0.3f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._500;
                    // Multiguns fire their three shots in sequence. TripleMultigun and
                    // SkylaxianMultigun multiply the count to 9, with the Skylaxian at 0.21 attack
                    // and 4 fire rate. BountyHunterGun drops to 1 shot with 0.6 attack, 5 fire
                    // rate and _1400 range.
                    this.FiresSalvoSequentially = true;
                    this.NumberOfShotsPerSalvo = 3;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "BulletDull1", "BulletDull2", "BulletDull3", "BulletDull3" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.ExplosiveMultigun:
                            {
                                this.AttackMultiplier *= 0.9f;
                                this.DamageThroughShieldsMultiplier = 0.01f;
                                this.DestroysDebrisOnContact = true;
                            }
                            break;



                        case ShipSystemType.TripleMultigun:
                            {
                                this.AttackMultiplier *= 0.9f;
                                this.FireRateMultiplier *= 0.9f;
                                this.NumberOfShotsPerSalvo *= 3;
                            }
                            break;



                        case ShipSystemType.SkylaxianMultigun:
                            {
                                this.AttackMultiplier *= 0.7f;
                                this.FireRateMultiplier *= 4f;
                                this.NumberOfShotsPerSalvo *= 3;
                                this.RangeActual = WeaponRange._700;
                            }
                            break;



                        case ShipSystemType.BountyHunterGun:
                            {
                                this.AttackMultiplier *= 2f;
                                this.FireRateMultiplier *= 5f;
                                this.NumberOfShotsPerSalvo = 1;
                                this.RangeActual = WeaponRange._1400;
                            }
                            break;
                    }
                }
                break;

            case ShipSystemType.Stickybomb:
                {
                    this.ShotType = global::ShotType.StickyBomb;
                    this.DamageType = global::DamageType.Concussive;

                    this.AttackMultiplier = 0.4f;
                    this.FireRateMultiplier = 0.3f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 5f;
                    this.DestroysDebrisOnContact = true;
                    this.ShotAreaOfEffect = 100;
                    this.AOEHitsFriendlyTargets = true;
                    // The sticky bomb is the only case that sets ShotSticksForSeconds; its 100
                    // area of effect also hits friendly targets.
                    this.ShotSticksForSeconds = 5f;
                    this.SetPlayerSystemUseSounds( new String[] { "Artillery" } );
                }
                break;

            case ShipSystemType.MassDriver:
            case ShipSystemType.PlayerDirected_MassDriver:
                {
                    this.ShotType = global::ShotType.MassDriver;
                    this.DamageType = global::DamageType.Concussive;

                    this.AttackMultiplier = 4f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    // The mass driver pair is the only one that sets ShotsDestroyOtherShots, and
                    // it cuts damage versus shields to 0.1. Like the disruptor, the
                    // player-directed variant sets its own category and moves to _600 range with 7
                    // attack and 7 fire rate.
                    this.ShotsDestroyOtherShots = true;
                    this.DamageMultiplierVsShields = 0.1f;
                    this.SetPlayerSystemUseSounds( new String[] { "Explosion", "Explosion2" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.PlayerDirected_MassDriver:
                            {
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.DirectFireWeapon;
                                this.Category = ShipSystemCategory.PlayerDirectedWeapon;
                                this.RangeActual = WeaponRange._600;
                                this.RangeToLiveMultiplier = 2f;
                                this.FireRateMultiplier = 7f;
                                this.AttackMultiplier = 7f;
                                this.ShotSpeedMultiplier = 2f;
                            }
                            break;
                    }
                }
                break;
            
            case ShipSystemType.IonCannon:
                {
                    this.ShotType = global::ShotType.IonShot;
                    this.DamageType = global::DamageType.Ion;

                    this.AttackMultiplier = 15f;
                    this.FireRateMultiplier = 0.75f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.ShotSpeedMultiplier = 5f;
                    // The ion cannon is the only type that sets TargetsHighestHealthTarget. Its 15
                    // attack becomes 30 after the doubling, which is 9000 base attack power in
                    // GetAttackPower before design and modifier factors.
                    this.TargetsHighestHealthTarget = true;
                    this.SetPlayerSystemUseSounds( new String[] { "Explosion", "Explosion2" } );
                }
                break;
            
            case ShipSystemType.BugZapper:
                {
                    this.ShotType = global::ShotType.BugZap;
                    this.DamageType = global::DamageType.Energy;

                    this.AttackMultiplier = 1f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._600;
                    this.NumberOfShotsPerSalvo = 1;
                    // Area types such as this one set RangeToLiveMultiplier to 0 and use
                    // ShotAreaOfEffect instead: 400 here, and 800 for AOETurretWeapon and
                    // OnDeathExplosion.
                    this.ShotAreaOfEffect = 400;
                    this.RangeToLiveMultiplier = 0f;
                    this.SetPlayerSystemUseSounds( new String[] { "ZapScary" } );
                }
                break;

            case ShipSystemType.Pigsticker:
                {
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;

                    // Pigsticker deals almost no damage: 0.02, doubled to 0.04, gives 12 base
                    // attack power. Instead it locks on and applies an Immobilize modifier with
                    // value 1 on hit; TaserTurretWeapon repeats the same pairing.
                    this.AttackMultiplier = 0.02f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._500;
                    this.NumberOfShotsPerSalvo = 1;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.IsLockOnWeapon = true;
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.Immobilize, 1f ) );
                    this.SetPlayerSystemUseSounds( new String[] { "Electric1", "Electric2", "Electric3", "Electric4" } );
                }
                break;

            case ShipSystemType.RemoteShield:
                {
                    this.ShotType = global::ShotType.RemoteShield;
                    // Aims at allied drones that are below full health and applies an Invincible
                    // modifier with value 2; its 0.1 attack becomes 0.2 after the doubling.
                    this.TargetsAlliedDrones = true;
                    this.TargetsMustHaveLessThanFullHealth = true;

                    this.AttackMultiplier = 0.1f;
                    this.FireRateMultiplier = 1f;
                    this.RangeActual = WeaponRange._800;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.Invincible, 2f ) );
                    this.ShotSpeedMultiplier = 10f;
                    this.SetPlayerSystemUseSounds( new String[] { String.Empty } );
                }
                break;
            
            case ShipSystemType.OperationKamichi:
            case ShipSystemType.OperationRaptor:
            case ShipSystemType.OperationWolf:
            case ShipSystemType.OperationSharpshooter:
            case ShipSystemType.OperationZero:
                {
                    // The operations share the DroneBay category and the Operations ability. After
                    // the switch, each therefore loads a description and an icon, is disabled
                    // during duels, and gets the ScaryEnemy sound because none sets its own. Their
                    // AttackMultiplier is zeroed because the category is not a weapon.
                    this.Category = ShipSystemCategory.DroneBay;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Operations;

                    switch ( this.Type )
                    {
                        case ShipSystemType.OperationKamichi:
                            {
                                // The operations differ in drones per salvo, formation and
                                // behavior. OperationZero alone recharges with 10 instead of 30
                                // and holds 2 drones instead of 3.
                                this.MaxDroneCapacity = 3;
                                this.OverrideWeaponChargeTime = 30f;
                                this.NumberOfShotsPerSalvo = 10;
                                this.CanDeployDroneOfType = ShipType.KamichiInterceptor;
                                this.DeployDrone_Formation = FlockFormationType.Orbiting;
                                this.DeployDrone_Behavior = FlockBehaviorType.Buddy;
                            }
                            break;

                        case ShipSystemType.OperationRaptor:
                            {
                                this.MaxDroneCapacity = 3;
                                this.OverrideWeaponChargeTime = 30f;
                                this.NumberOfShotsPerSalvo = 5;
                                this.CanDeployDroneOfType = ShipType.RaptorLancer;
                                this.DeployDrone_Formation = FlockFormationType.FollowTheLeader;
                                this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
                            }
                            break;

                        case ShipSystemType.OperationWolf:
                            {
                                this.MaxDroneCapacity = 3;
                                this.OverrideWeaponChargeTime = 30f;
                                this.NumberOfShotsPerSalvo = 3;
                                this.CanDeployDroneOfType = ShipType.WolfPredator;
                                this.DeployDrone_Formation = FlockFormationType.Diamond;
                                this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
                            }
                            break;

                        case ShipSystemType.OperationSharpshooter:
                            {
                                this.MaxDroneCapacity = 3;
                                this.OverrideWeaponChargeTime = 30f;
                                this.NumberOfShotsPerSalvo = 2;
                                this.CanDeployDroneOfType = ShipType.Sharpshooter;
                                this.DeployDrone_Formation = FlockFormationType.Orbiting;
                                this.DeployDrone_Behavior = FlockBehaviorType.Buddy;
                            }
                            break;

                        case ShipSystemType.OperationZero:
                            {
                                this.OverrideWeaponChargeTime = 10f;
                                this.MaxDroneCapacity = 2;
                                this.NumberOfShotsPerSalvo = 20;
                                this.CanDeployDroneOfType = ShipType.ZeroInterceptor;
                                this.DeployDrone_Formation = FlockFormationType.Diamond;
                                this.DeployDrone_Behavior = FlockBehaviorType.Attacker;
                            }
                            break;
                    }
                }
                break;
            
            case ShipSystemType.DivertPowerToTheShields:
                {
                    // Direct-use systems use BaseMaxAmmunition for their charges and
                    // OverrideWeaponChargeTime for their recharge value. They set no ShotType, and
                    // their AttackMultiplier is zeroed after the switch because their category is
                    // not a weapon.
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 1;
                    this.OverrideWeaponChargeTime = 10f;
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;

            case ShipSystemType.CloakingDevice:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 8;
                    this.OverrideWeaponChargeTime = 30f;
                    this.SetPlayerSystemUseSounds( new String[] { "Ominous" } );
                }
                break;

            case ShipSystemType.CloakingField:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 4;
                    this.OverrideWeaponChargeTime = 60f;
                    this.RangeActual = WeaponRange._800;
                    this.SetPlayerSystemUseSounds( new String[] { "Ominous" } );
                }
                break;

            case ShipSystemType.DeployOrbitalBomber:
                {
                    this.Category = ShipSystemCategory.DroneBay;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Operations;
                    this.OverrideWeaponChargeTime = 30f;

                    this.MaxDroneCapacity = 3;
                    this.RequiresGravityWell = true;
                    this.CanDeployDroneOfType = ShipType.OrbitalBomber;
                    // Needs a gravity well; it uses the Calm formation and keeps the default
                    // Attacker behavior. Like the operations, it receives the ScaryEnemy sound and
                    // the duel flag after the switch.
                    this.DeployDrone_Formation = FlockFormationType.Calm;
                }
                break;

            case ShipSystemType.MercenaryHotline:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Operations;
                    this.BaseMaxAmmunition = 1;
                    this.OverrideWeaponChargeTime = 300f;
                    // MercenaryHotline sets the duel flag itself; for drone bays with an ability,
                    // the pass after the switch sets it instead.
                    this.IsDisabledDuringDuels = true;
                    this.SetPlayerSystemUseSounds( new String[] { "ScaryEnemy" } );
                }
                break;
            
            case ShipSystemType.Gigacannon:
                {
                    // Offensive flagship weapons keep the Weapon category and so keep their
                    // attack: 100 here, 200 after doubling, with 5 rounds, a 0.3 charge override,
                    // and shots that target only the nearest flagship.
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTime = 0.3f;
                    this.ShotType = global::ShotType.Gigacannon;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 100f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 4f;
                    this.OnlyTargetsNearestFlagship = true;
                    this.IsNotStoppedByDebris = true;
                    this.DestroysDebrisOnContact = true;
                    this.ShotIsNotStoppedByHitting = true;
                    this.SetPlayerSystemUseSounds( new String[] { "Explosion", "Explosion2" } );
                }
                break;
            
            case ShipSystemType.AntiSwarmLasers:
            case ShipSystemType.LaserPod_AntiSwarmLasers:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.ShotType = global::ShotType.Laser;
                    this.DamageType = global::DamageType.Laser;
                    this.AttackMultiplier = 2f;
                    this.RangeActual = WeaponRange._800;
                    this.FiresAtMostOneShotPerTarget = true;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.CanOnlyTargetShipsOfScaleAndDown = ShipScale.Small;
                    this.SetPlayerSystemUseSounds( new String[] { "ZapScary" } );

                    switch ( this.Type )
                    {
                        case ShipSystemType.AntiSwarmLasers:
                            {
                                this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                                this.OverrideWeaponChargeTime = 0.3f;
                                this.BaseMaxAmmunition = 6;
                                this.FireRateMultiplier = 0.9f;
                                // AntiSwarmLasers fires up to 300 shots, at most one per target
                                // and only at scales up to Small. Its attack is 2 * 4 = 8, doubled
                                // to 16. The laser pod variant keeps 2 and holds fire until
                                // targets are within _600, while its actual range stays _800.
                                this.NumberOfShotsPerSalvo = 300;
                                this.AttackMultiplier *= 4f;
                            }
                            break;

                        case ShipSystemType.LaserPod_AntiSwarmLasers:
                            {
                                this.BaseMaxAmmunition = 10;
                                this.FireRateMultiplier = 0.05f;
                                this.NumberOfShotsPerSalvo = 300;
                                this.RangeDoNotFireUntil = WeaponRange._600;
                            }
                            break;
                    }
                }
                break;
            
            case ShipSystemType.GravityMissile:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    // Offensive flagship missile with 30 rounds and 50 attack (100 after doubling)
                    // that targets only the nearest flagship, with DamageThroughShieldsMultiplier
                    // 1.
                    this.BaseMaxAmmunition = 30;
                    this.OverrideWeaponChargeTime = 0.3f;
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    this.AttackMultiplier = 50f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 5f;
                    this.OnlyTargetsNearestFlagship = true;
                    this.DamageThroughShieldsMultiplier = 1f;
                    this.SetPlayerSystemUseSounds( new String[] { "DistantExplosion" } );
                }
                break;
            
            case ShipSystemType.Nuke:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTime = 4f;
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    this.AttackMultiplier = 150f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 5f;
                    this.OnlyTargetsNearestFlagship = true;
                    this.DamageThroughShieldsMultiplier = 1f;
                    // The nuke is the only case that sets DoesEnvironmentalDamage.
                    this.DoesEnvironmentalDamage = true;
                    // This later assignment replaces the 1 set above, so the nuke ends with
                    // DamageThroughShieldsMultiplier 2.
                    this.DamageThroughShieldsMultiplier = 2f;
                    this.SetPlayerSystemUseSounds( new String[] { "DistantExplosion" } );
                }
                break;
            
            case ShipSystemType.Stunner:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.OverrideWeaponChargeTime = 3f;
                    this.BaseMaxAmmunition = 5;
                    this.ShotType = global::ShotType.BugZap;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 0.5f;
                    this.FireRateMultiplier = 0.5f;
                    this.RangeActual = WeaponRange._600;
                    this.NumberOfShotsPerSalvo = 1;
                    // The Stunner's 400 area also hits friendlies, and it applies only to Small
                    // and Medium scales. It fires from any range, disables steering with value 20,
                    // and disables all target systems for 20.
                    this.ShotAreaOfEffect = 400;
                    this.RangeToLiveMultiplier = 0f;
                    this.AOEHitsFriendlyTargets = true;
                    this.AppliesToShipScales.Add( ShipScale.Small );
                    this.AppliesToShipScales.Add( ShipScale.Medium );
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.DisableSteering, 20f ) );
                    this.DisablesAllTargetSystemsForSeconds = 20;
                    this.FiresFromAnyRange = true;
                    this.SetPlayerSystemUseSounds( new String[] { "Electric1", "Electric2", "Electric3", "Electric4" } );
                }
                break;
            
            case ShipSystemType.EjectGarbage:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTime = 0.3f;
                    this.SetPlayerSystemUseSounds( new String[] { "LowShot1", "LowShot2" } );
                }
                break;
            
            case ShipSystemType.DeploymentJammer:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 4;
                    this.OverrideWeaponChargeTime = 60f;
                    // A direct-use system that still carries an on-hit modifier:
                    // DeploymentSpeedPenalty75 with value 30.
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.DeploymentSpeedPenalty75, 30f ) );
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;
            
            case ShipSystemType.TransferPower:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTime = 300f;
                    // TransferPower and Afterburner apply only to their own side and only to
                    // centerpieces. TransferShielding instead covers own and allied sides,
                    // excludes the user, and restores all shields.
                    this.AppliesOnlyToOwnSide = true;
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.AttackBoost300, 30f ) );
                    this.OnlyAppliesToCenterpieces = true;
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;
            
            case ShipSystemType.EmergencyShieldRepairs:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTime = 30f;
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;

            case ShipSystemType.Afterburner:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTime = 20f;
                    this.AppliesOnlyToOwnSide = true;
                    this.OnlyAppliesToCenterpieces = true;
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.SpeedBoost900, 20f ) );
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.MustTravelAtMaxSpeed, 20f ) );
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.TakesHalfDamage, 20f ) );
                    this.SetPlayerSystemUseSounds( new String[] { "WarpOut1", "WarpOut2", "WarpOut3" } );
                }
                break;

            case ShipSystemType.TransferShielding:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Specialty;
                    this.BaseMaxAmmunition = 3;
                    this.OverrideWeaponChargeTime = 300f;
                    this.DoesNotApplyToSelf = true;
                    this.AppliesOnlyToOwnAndAlliedSides = true;
                    this.RestoresAllShieldsToAffectedTargets = true;
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;
            
            case ShipSystemType.ShortwaveVirus:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 4;
                    this.RangeActual = WeaponRange._500;
                    this.OverrideWeaponChargeTime = 40f;
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;
            
            case ShipSystemType.SignalJammer:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 5;
                    this.OverrideWeaponChargeTime = 10f;
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.WeaponsCannotTrack, 30f ) );
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;

            case ShipSystemType.DisableGravitySystems:
                {
                    this.Category = ShipSystemCategory.DirectUseSystem;
                    this.FlagshipAbilityType = PlayerFlagshipAbilityType.Offensive;
                    this.BaseMaxAmmunition = 2;
                    this.OverrideWeaponChargeTime = 180f;
                    this.SetPlayerSystemUseSounds( new String[] { "ComputerSound2" } );
                }
                break;


            case ShipSystemType.OrbitalBomb:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    // The only planetary bombing weapon; it fires from any range, and its
                    // RangeToLiveMultiplier of 400 is the largest set here.
                    this.ShotType = global::ShotType.OrbitalBomb;
                    this.DamageType = global::DamageType.Ballistic;
                    this.AttackMultiplier = 3f;
                    this.FireRateMultiplier = 0.05f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.RangeToLiveMultiplier = 400f;
                    this.IsPlanetaryBombingWeapon = true;
                    this.FiresFromAnyRange = true;
                    this.ShotSpeedMultiplier = 2f;
                    this.SetPlayerSystemUseSounds( new String[] { "Explosion", "Explosion2" } );
                }
                break;

            // Single-use blast with one round: it fires only once targets are within _100, though
            // its actual range is _300, and it destroys its parent ship. With BaseMaxAmmunition 1,
            // GetDPS leaves out its fire rate.
            case ShipSystemType.SelfDestructBomb_ZeroInterceptor:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.ShotType = global::ShotType.BugZap;
                    this.DamageType = global::DamageType.Concussive;
                    this.AttackMultiplier = 12f;
                    this.FireRateMultiplier = 10f;
                    this.BaseMaxAmmunition = 1;
                    this.RangeActual = WeaponRange._300;
                    this.RangeDoNotFireUntil = WeaponRange._100;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotAreaOfEffect = 400;
                    this.DestroysParentShipOnUse = true;
                    this.RangeToLiveMultiplier = 0f;
                    this.DamageThroughShieldsMultiplier = 0.3f;
                    this.SetPlayerSystemUseSounds( new String[] { "Explosion", "Explosion2" } );
                }
                break;


            case ShipSystemType.GravityLanceTurretWeapon:
                {
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;
                    this.RangeActual = WeaponRange._800;
                    this.ShotSpeedMultiplier = 3f;
                    this.FireRateMultiplier = 1.3f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 1f;
                    // The turret weapons differ mainly by cone: _170 for the lance and AOE
                    // turrets, _90 for the taser and _150 for the MLRS. Each cone gives a derived
                    // LimitedAngleConeStartDegrees after the switch.
                    this.Cone = FiringCone._170;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.SetPlayerSystemUseSounds( new String[] { "Electric1", "Electric2", "Electric3", "Electric4" } );
                }
                break;

            case ShipSystemType.TaserTurretWeapon:
                {
                    this.ShotType = global::ShotType.GravityLanceStrong;
                    this.DamageType = global::DamageType.Gravity;
                    this.Cone = FiringCone._90;
                    this.RangeActual = WeaponRange._700;
                    this.ShotSpeedMultiplier = 2f;
                    this.FireRateMultiplier = 3f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 0.8f;
                    this.IsNotStoppedByDebris = true;
                    this.HitsAllIntersectingTargets = true;
                    this.RangeToLiveMultiplier = 4f;
                    this.IsLockOnWeapon = true;
                    this.OnHitTemporaryModifiers.Add( TemporaryModifierEntry.Create( ShipModifierType.Immobilize, 1f ) );
                    this.SetPlayerSystemUseSounds( new String[] { "Electric1", "Electric2", "Electric3", "Electric4" } );
                }
                break;

            case ShipSystemType.AOETurretWeapon:
                {
                    this.ShotType = global::ShotType.BugZap;
                    this.DamageType = global::DamageType.Energy;
                    this.Cone = FiringCone._170;
                    this.RangeActual = WeaponRange._800;
                    this.ShotSpeedMultiplier = 1f;
                    this.FireRateMultiplier = 1f;
                    this.NumberOfShotsPerSalvo = 1;
                    this.AttackMultiplier = 1f;
                    this.ShotAreaOfEffect = 800;
                    this.RangeToLiveMultiplier = 0f;
                    this.SetPlayerSystemUseSounds( new String[] { "ZapScary" } );
                }
                break;

            case ShipSystemType.MLRSTurretWeapon:
                {
                    this.ShotType = global::ShotType.MissileSmall;
                    this.DamageType = global::DamageType.Tracking;
                    this.Cone = FiringCone._150;
                    this.RangeActual = WeaponRange._1400;
                    this.ShotSpeedMultiplier = 6f;
                    this.FireRateMultiplier = 0.2f;
                    // Fifteen missiles per salvo at six times the shot speed, at a 0.2 case fire
                    // rate.
                    this.NumberOfShotsPerSalvo = 15;
                    this.AttackMultiplier = 1.1f;
                    this.RangeToLiveMultiplier = 5f;
                    this.SetPlayerSystemUseSounds( new String[] { "LowShot1", "LowShot2" } );
                }
                break;

            case ShipSystemType.OnDeathExplosion:
                {
                    this.Category = ShipSystemCategory.Weapon;
                    this.ShotType = global::ShotType.ChemicalStorageExplosion;
                    this.DamageType = global::DamageType.Energy;
                    this.AttackMultiplier = 30f;
                    this.FireRateMultiplier = 10f;
                    this.RangeActual = WeaponRange._6000;
                    this.NumberOfShotsPerSalvo = 1;
                    this.ShotAreaOfEffect = 800;
                    this.AOEHitsFriendlyTargets = true;
                    this.RangeToLiveMultiplier = 0f;
                    // Fires only when its ship dies. If the player caused that kill, it carries
                    // one point of CollateralDamageAgainstOurShips influence. Its 800 area hits
                    // friendlies too.
                    this.OnlyFiresOnDeath = true;
                    this.OnKill_InfluenceTypeIfCausedByPlayer = InfluenceFactorType.CollateralDamageAgainstOurShips;
                    this.OnKill_InfluenceAmountIfCausedByPlayer = 1;
                    this.SetPlayerSystemUseSounds( new String[] { "Explosion", "Explosion2" } );
                }
                break;



            default:
                {
                    // Any enum value without a case, including a newly added one, makes the
                    // constructor throw. Initialize then stops partway and leaves the later Lookup
                    // slots null.
                    throw new System.Exception( "ShipSystemTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!" );
                }
        }

        if ( any )
        {
            // The drone bay default must come before the null check below, so bays without sounds
            // get ScaryEnemy instead of a log line. Any other type still without sounds is logged
            // but fully constructed.
            if ( this.PlayerSystemUseSounds == null && this.Category == ShipSystemCategory.DroneBay )
                this.SetPlayerSystemUseSounds( new String[] { "ScaryEnemy" } );
            if ( this.PlayerSystemUseSounds == null )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Missing sounds for ShipSystem " + this.Type, Verbosity.Displayed );



            // The first condition holds only when no case set a start; none here does, so every
            // type whose cone reports a width gets the derived start.
            if ( this.Cone.GetData().AngularWidthDegrees > 0 && this.LimitedAngleConeStartDegrees == 0 ) this.LimitedAngleConeStartDegrees = 360 - this.Cone.GetData().AngularWidthDegrees / 2;

            // This runs before the category reconciliation below, so it sees the category as the
            // switch left it. Direct-use systems and the Operations drone bays drop to 0. Drone
            // bays that were still Weapon keep their multiplier.
            if ( this.Category != ShipSystemCategory.Weapon && this.Category != ShipSystemCategory.PlayerDirectedWeapon ) this.AttackMultiplier = 0f;

            // Any type whose range data reports 6000 or more gets DoesNotDrawRangeCircle set.
            if ( this.RangeActual.GetData().Range >= 6000 ) this.DoesNotDrawRangeCircle = true;

            // Only LaserPod_AntiSwarmLasers and SelfDestructBomb_ZeroInterceptor keep their own
            // thresholds. Every other type ends with equal values in both fields, so
            // GetAttackRange gives the same result for either flag.
            if ( this.RangeDoNotFireUntil == WeaponRange._0 ) this.RangeDoNotFireUntil = this.RangeActual;

            // This only logs: such a system is still built, and GetDPS multiplies by its zero shot
            // count and returns 0.
            if ( this.AttackMultiplier > 0f && this.NumberOfShotsPerSalvo <= 0 ) ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Warning: system " + this.Type + " has attack power > 0 but no shots per salvo!", Verbosity.Displayed );

            // Reconciles the category. Any type with a shot becomes Weapon unless it is
            // player-directed, which is why the player-directed cases set their own category. A
            // type without a shot but with a drone type becomes DroneBay, and the rest keep what
            // the switch set.
            if ( this.ShotType != global::ShotType.None && this.Category != ShipSystemCategory.PlayerDirectedWeapon ) this.Category = ShipSystemCategory.Weapon;
            else if ( this.CanDeployDroneOfType != ShipType.None ) this.Category = ShipSystemCategory.DroneBay;

            // Keys are built from the enum name, for example ShipSystem_Nuke_Name and
            // ShipSystem_Nuke_SpecialAbilityDesc.
            this.Name = Language.Current.GetValue( "ShipSystem_" + this.Type + "_Name" );
            // Player-directed weapons get a description even without a flagship ability, as the
            // secondary-ships variants do, but only types with an ability load an icon on the next
            // line.
            if ( this.FlagshipAbilityType != PlayerFlagshipAbilityType.None || this.Category == ShipSystemCategory.PlayerDirectedWeapon ) this.SpecialAbilityDescription = Language.Current.GetValue( "ShipSystem_" + this.Type + "_SpecialAbilityDesc" );

            if ( this.FlagshipAbilityType != PlayerFlagshipAbilityType.None ) this.SpecialAbilityIcon = Game.Instance.LoadImage( "Ships/SpecialAbilities/" + this.Type, 48 );

            // This runs after the reconciliation, so it catches drone bays with an ability whether
            // the switch or the reconciliation gave them that category.
            if ( this.FlagshipAbilityType != PlayerFlagshipAbilityType.None && this.Category == ShipSystemCategory.DroneBay ) this.IsDisabledDuringDuels = true;

            // Applied last, to every real type. Because FireRateMultiplier is halved,
            // GetWeaponFireRate returns 2 * 0.5 * case value, which is the case value itself.
            // Because AttackMultiplier is doubled, GetAttackPower starts from 300 * 2 * case
            // value.
            this.FireRateMultiplier *= 0.5f;
            this.AttackMultiplier *= 2f;
        }
    }

    /// <summary>
    /// One slot per enum value below Length, indexed by (int)Type; every slot is null until
    /// Initialize runs.
    /// </summary>
    public static ShipSystemTypeData[] Lookup = new ShipSystemTypeData[(int)ShipSystemType.Length];
    private static bool HasInitialized = false;

    /// <summary>
    /// Builds a record for each value from 0 up to but not including Length. The flag makes repeat
    /// calls return at once. It is set before the loop, so if a constructor throws, the table stays
    /// partly filled and later calls do not retry.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized ) return;
        HasInitialized = true;

        for ( ShipSystemType Type = (ShipSystemType)( 0 ); Type < ShipSystemType.Length; Type++ )
        {
            Lookup[(int)Type] = new ShipSystemTypeData( Type );
        }
    }

    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// Stores the given array as it is, without copying it; params lets callers pass either
    /// separate names or one array, and the cases pass arrays.
    /// </summary>
    public void SetPlayerSystemUseSounds( params String[] SoundFilenames )
    {
        PlayerSystemUseSounds = SoundFilenames;
    }

    /// <summary>
    /// Counterpart for enemy sounds; no constructor case calls it, so EnemySystemUseSounds is null
    /// after construction.
    /// </summary>
    public void SetEnemySystemUseSounds( params String[] SoundFilenames )
    {
        EnemySystemUseSounds = SoundFilenames;
    }

    //SHARED SECTION
    //these apply in several places, and have to stay consistent
    //always multiply all modifiers and design levels by these to ensure they're all consistent

    public int GetAttackPower( CombatSide Side, Ship ShipOrNull, ShipDesign Design, PilotType Pilot )
    {
        // 300 is the base that every factor scales. Worked: a case value of 1 becomes 2 after
        // construction, giving 600. A design level multiplier of 1.5 gives 900, an attack effect
        // of 0.2 gives 1080, and two ShipAttackPower_Penalty_10 modifiers give 1080 * 0.81 =
        // 874.8, which rounds to 875.
        float retVal = 300f;

        retVal *= this.AttackMultiplier;

        if ( Design != null ) retVal *= Design.GetLevelStatMultiplier();
        // With a live ship, its own effects and side decide the result. Without one, the design is
        // judged for the given side and pilot, so callers can compute values before a battle. If
        // both are null, only the base and AttackMultiplier remain.
        if ( ShipOrNull != null )
        {
            retVal *= ( 1f + ShipOrNull.GetEffectMagnitude( ShipModifierEffectType.Attack ) );
            // Ships flocking in CowardlyFlight deal a quarter of their attack.
            if ( ShipOrNull.Flock.Behavior == FlockBehaviorType.CowardlyFlight ) retVal /= 4f;
            // The 10 percent penalty is applied once per active modifier and compounds, so three
            // give 0.9^3 = 0.729. For a live ship it applies only off the player side. For a
            // design it applies to any race-made design, whatever Side is passed.
            if ( !ShipOrNull.Side.IsPlayerSide )
            {
                int count = ShipOrNull.Side.Race.GetData().State.GetCountOfActiveModifiersOfType( MetagameModifierType.ShipAttackPower_Penalty_10 );
                for ( int i = 0; i < count; i++ ) retVal *= 0.9f;
            }
        }
        else if ( Design != null )
        {
            retVal *= ( 1f + Design.GetEffectMagnitude( Side, Pilot, ShipModifierEffectType.Attack ) );
            if ( Design.CreatedByRace != RaceType.None )
            {
                int count = Design.CreatedByRace.GetData().State.GetCountOfActiveModifiersOfType( MetagameModifierType.ShipAttackPower_Penalty_10 );
                for ( int i = 0; i < count; i++ ) retVal *= 0.9f;
            }
        }

        // The race's attack multiplier applies only to race-made designs whose PirateSizeScale is
        // 0 or less, with or without a live ship.
        if ( Design != null && Design.CreatedByRace != RaceType.None && Design.TypeData.PirateSizeScale <= 0 ) retVal *= Design.CreatedByRace.GetData().State.GetShipAttackPowerMultiplier();

        // Mathf.RoundToInt rounds halves to the nearest even integer, so 874.5 would give 874.
        return Mathf.RoundToInt(retVal);
    }
    
    public int GetAttackRange( CombatSide Side, Ship ShipOrNull, ShipDesign Design, PilotType Pilot, bool IsForActual )
    {
        // IsForActual chooses the actual reach or the do-not-fire-until threshold. When ShipOrNull
        // is null, Design is dereferenced on the else branch, so it must not be null then.
        float range = ( IsForActual ? this.RangeActual : this.RangeDoNotFireUntil ).GetData().Range;
        if ( ShipOrNull != null )
            range *= ( 1f + ShipOrNull.GetEffectMagnitude( ShipModifierEffectType.Range ) );
        else
            range *= ( 1f + Design.GetEffectMagnitude( Side, Pilot, ShipModifierEffectType.Range ) );

        // Live ships whose design type is not CanOnlyBePlayerShip get the difficulty range
        // multiplier; design-only queries never do. Worked: a range of 800 with a 0.25 range
        // effect gives 1000, and a difficulty multiplier of 0.9 makes it 900.
        if ( ShipOrNull != null && !ShipOrNull.Design.TypeData.CanOnlyBePlayerShip ) range *= World.Instance.DifficultyCombat.AnythingButPlayerFlagshipRangeMultiplier;

        return Mathf.RoundToInt(range);
    }
    
    public int GetShotSpeed( CombatSide Side, Ship ShipOrNull, ShipDesign Design, PilotType Pilot )
    {
        // Design is dereferenced unconditionally, so it is required even when a ship is given.
        // Worked: 150 * design multiplier 1 * system multiplier 2 = 300, and a 0.5 shot speed
        // effect raises that to 450.
        float shotSpeed = 150f;
        shotSpeed *= Design.ShotSpeedMultiplier;
        shotSpeed *= this.ShotSpeedMultiplier;
        if ( ShipOrNull != null )
            shotSpeed *= ( 1f + ShipOrNull.GetEffectMagnitude( ShipModifierEffectType.ShotSpeed ) );
        else
            shotSpeed *= ( 1f + Design.GetEffectMagnitude( Side, Pilot, ShipModifierEffectType.ShotSpeed ) );

        return Mathf.RoundToInt( shotSpeed );
    }

    public float GetWeaponFireRate( Ship ShipOrNull, ShipDesign Design, PilotType Pilot )
    {
        // Ignores all its parameters: the result is 2 times FireRateMultiplier, so ship and pilot
        // effects do not change it. Because construction halves the multiplier, the result equals
        // the value written in the case, for example 5 for Spreadshot.
        float fireRate = 2f;
        fireRate *= this.FireRateMultiplier;
        return fireRate;
    }

    //long form
    public float GetDPS( ShipDesign Design, CombatSide Side, PilotType Pilot, ShipDesign AgainstDesign, PilotType AgainstPilot )
    {
        //the point of this function is NOT to use the target list, so that it can be called
        //before battle begins. But because distances matter here we have to pass the target design(s) 
        //and getting their distances now, we ASSUME the player's fleet

        float retVal = this.GetAttackPower( Side, null, Design, Pilot );
        // Systems with exactly one charge skip the fire rate factor, so their figure is the damage
        // of a single use. The default -1 and every other count include the rate.
        if ( this.BaseMaxAmmunition != 1 )
        {
            retVal *= this.GetWeaponFireRate( null, Design, Pilot );
            //weapon fire rate isn't impacted by distance, fortunately
        }
        // Shots per salvo multiply the figure directly, as if every shot lands; a zero count gives
        // 0.
        retVal *= this.NumberOfShotsPerSalvo;

        // The target's hull multiplier applies only when a target design is given and DamageType
        // is not None. Worked for Gigacannon with neutral design factors: 300 * 200 = 60000 attack
        // power, times fire rate 0.5 and one shot, gives 30000 before the hull multiplier.
        if (AgainstDesign != null && this.DamageType != DamageType.None)
        {
            float HullMultiplier = AgainstDesign.GetIncomingHullDamageMultiplier(Side, AgainstPilot, DamageType);
            retVal *= HullMultiplier;
        }

        return retVal;
    }
}

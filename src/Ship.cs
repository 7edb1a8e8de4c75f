/*
 * Represents one combat ship and runs its per-step simulation: the ship is built on the server or
 * rebuilt from a buffer, steps forward each frame, takes damage and applies death consequences.
 * Hull and shields are kept as amounts lost against maxima computed from the design, side, pilot
 * type and modifiers. DoShipStepLogic runs once per step in a fixed order: fade-in, modifier
 * expiry, shield timers, squadron deployment charging, cosmetic timers, shield recharge, system
 * steps, ramming and debris checks, then steering and movement toward the flock's destination.
 * Damage enters through TakeShieldDamage and TakeDamage, and the hit that takes hull to zero calls
 * DoOnDeathInCombatLogic, which can also run with DoPredictionOnly to preview consequences.
 * Position must be written through SetWorldLocation so partition membership stays current. Several
 * static scratch lists and random generators are shared by every ship, and each is cleared or
 * reseeded before use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lidgren.Network;


/// <summary>
/// Ships are made only by CreateNewWithExistingID (which CreateNewOnServerOnly calls) and
/// DeserializeFrom, because the constructor is private and sets nothing but the id.
/// </summary>
public class Ship
{
    /// <summary>
    /// Identity used for selection, constellation membership, DeployedByShipID links and the
    /// approach-angle seed. Server-created ships take the next id from World, and loaded ships
    /// raise GlobalLastShipPrimaryKeyID so later ids stay above it.
    /// </summary>
    public readonly int PrimaryKeyID;
    public ShipDesign Design;
    public readonly List<ShipSystem> Systems = new List<ShipSystem>();
    /// <summary>
    /// For named centerpiece ships this ends up holding the combined "prefix name" text, while
    /// LastUsedNamePrefix keeps the prefix alone.
    /// </summary>
    public string Name = string.Empty;
    public string LastUsedNamePrefix = string.Empty;
    /// <summary>
    /// Public so it can be read cheaply, but writes must go through SetWorldLocation; a direct
    /// write skips the partition update and leaves PartitionsIAmCurrentlyWithin describing the old
    /// spot.
    /// </summary>
    public Vector2 neverWriteDirectly_worldLocation;
    /// <summary>
    /// Damage is stored as hull lost, not hull remaining, so the current value is always the
    /// current maximum minus this. Example: max 500 and 120 lost gives 380; if a modifier later
    /// raises max to 600, current becomes 480 with no other change.
    /// </summary>
    public int HullStrengthLost = 0;
    public int ShieldStrengthLost = 0;
    /// <summary>
    /// Fractional shield regeneration. DoShieldChargeLogic adds rate times seconds and removes
    /// whole points from ShieldStrengthLost. A shield hit can push it below zero, which delays the
    /// next restored point.
    /// </summary>
    public float RunningShieldRechargeCounter = 0;
    /// <summary>
    /// Seconds before a shield boost is allowed. Each restored shield point sets it to 2, and
    /// emptied shields raise it to at least 3. It only counts down for designs with a positive
    /// MaxShieldStrengthMultiplier.
    /// </summary>
    public float RemainingShieldBoostCooldown = 0;
    /// <summary>
    /// Set to half a second on every shield hit and counted down in DoShipStepLogic.
    /// </summary>
    public float RemainingRecentlyHitShieldsEffect = 0;
    public float RemainingStrafingTime = 0;
    /// <summary>
    /// While positive, GetMayBeTargeted is false and each step's fade time is taken out of the time
    /// left for systems and movement. Squadrons deployed mid-combat start with 1 second.
    /// </summary>
    public float RemainingFadeInTime = 0;
    public ZenmevelPoint FadingInFromOffset = new ZenmevelPoint();
    /// <summary>
    /// A negative value means the ship has no heading yet. The first move step then points it
    /// straight at its target point. Meteors with a heading of zero or more have steering disabled.
    /// </summary>
    public double CurrentAngleRadians = -1;
    /// <summary>
    /// Kept within (0,1] by the turning code. It scales the distance moved while the ship turns,
    /// and the distance speed boost only applies while it is at least 0.5.
    /// </summary>
    public double CurrentTurningVelocityMultiplier = 1;
    public float CurrentVelocity = 0;
    public Vector2 CurrentVector = new Vector2();
    /// <summary>
    /// Reset at the start of each collision check. While true, attempted speed is halved for
    /// flagships and quartered for others.
    /// </summary>
    public bool IsInContactWithDebris = false;
    public PilotType PilotType = PilotType.None;
    public float TimeSpentRedocking = 0;
    public float TimeSpentChargingDeployment = 0;
    public float LastEffectiveSpeed = 0;
    public float JinkingVelocityMultiplier = 0;
    public float JinkingVelocityTargetMultiplier = 0;
    public float SecondsSinceLastJinkChange = 0;
    public CloakingType CloakingType = CloakingType.None;
    public CombatSide Side;
    public bool IsCaptured = false;
    public Flock Flock;
    public readonly List<Squadron> Squadrons = new List<Squadron>();
    /// <summary>
    /// Index into the deploying ship's Squadrons list, or -1 for ships that were not deployed.
    /// Together with DeployedByShipID it decides GetInSameSquadronAs.
    /// </summary>
    public int SquadronIndex = -1;
    public bool AIGuardTarget = false;
    public bool AIAttackTarget = false;
    public readonly List<TemporaryModifierEntry> TemporaryModifiers = new List<TemporaryModifierEntry>();
    /// <summary>
    /// OriginNodeID and OriginArmadaIndex together locate the defense armada the ship came from.
    /// GetArmadaIfAny returns null if either is -1 or the index no longer fits the node's list.
    /// </summary>
    public int DeployedByShipID = -1;
    public int OriginNodeID = -1;
    public int OriginArmadaIndex = -1;
    public bool PlayerNotAllowedToShoot = false;
    public bool PlayerMayBoardToStealRawResources = false;
    public bool PlayerMayBoardToStealBribeItem = false;
    public readonly NonSimNodeDecoration DockedDecoration = new NonSimNodeDecoration();
    /// <summary>
    /// Hull damage from player-side systems. Death logic compares it with max hull to award
    /// bargaining power and decide influence effects.
    /// </summary>
    public int DamageDoneByPlayer = 0;
    /// <summary>
    /// Counted down by one in each DoShipSecondLogic call. The call that brings it to zero clears
    /// CloakingType.
    /// </summary>
    public int ShadowCloakSeconds = 0;
    public OtherAnimator LitAnimator = null;

    //variables for saving Update cycles, but have no real lasting effect
    public int WorkingInt = 0;
    public float WorkingFloat = 0;
    public bool ToBeRemovedAtEndOfThisFrame = false;
    /// <summary>
    /// Cosmetic pulse that sweeps between 0.25 and 1 at one unit per non-sim second, reversing at
    /// each end, unless reduced visual stimulation pins it at 1.
    /// </summary>
    public float FiringConeOpacity = 1;
    public bool FiringConeOpacityIsCountingUp = false;
    /// <summary>
    /// Cosmetic ring angle that advances 6 degrees per non-sim second and wraps at 360.
    /// </summary>
    public float UnderlyingRingrotationDegrees = 0;
    public float CurrentRedockingCountdownThreshold;
    /// <summary>
    /// How many deployed flocks have been assigned to buddy this ship. A ship whose count is above
    /// zero is no longer offered as a buddy target.
    /// </summary>
    public int BuddyFlockCount = 0;
    public int AttackerFlockCount = 0;
    /// <summary>
    /// Displacement of the most recent move step. Both values are zeroed at the start of every
    /// step, so a ship that does not move reports 0.
    /// </summary>
    public float LastActualDX = 0;
    public float LastActualDY = 0;
    public Vector2 CurrentRedockingTargetCenter = new Vector2();
    /// <summary>
    /// Partitions that currently hold this ship. It is handed to the partitioned space on every
    /// position change so that membership can be updated in place.
    /// </summary>
    public List<PartitionedSpace.Partition> PartitionsIAmCurrentlyWithin = new List<PartitionedSpace.Partition>();

    /// <summary>
    /// Guards the non-prediction death logic so it runs once per ship. A second real call only logs
    /// and returns.
    /// </summary>
    private bool hasAlreadyDoneOnDeath = false;
    /// <summary>
    /// Written by SetHueVariables before particle effects are emitted. A negative nextHueShift in
    /// normal mode turns useHSV off.
    /// </summary>
    public bool useHSV = false;
    public float nextHueShift = -1;
    private static readonly List<ShipSystem> tempStatic_DisableableSystems = new List<ShipSystem>();
    /// <summary>
    /// Shared by all ships and reseeded before each use with the sum of the ship's and the target's
    /// ids. The same pair therefore gets the same approach angle every step. Example: ids 12 and 30
    /// always seed 42.
    /// </summary>
    public static readonly MersenneTwister anglePickingRandom = new MersenneTwister( 1 );
    private static readonly List<int> tempStatic_RenderAttackRange = new List<int>();


    private float workingLastShieldFadeOutTime = 0;
    private float workingLastShieldFadeInTime = 0;
    private float workingLastShieldValue = 0;
    private float workingTimeAtLightspeed = 0;
    /// <summary>
    /// Shared candidate list for GetNearestUnBuddiedBuddyable. It is cleared at the start and end
    /// of each call, so it holds nothing between calls.
    /// </summary>
    private static List<Ship> tempStatic_GetNearestUnBuddiedBuddyable = new List<Ship>();
    private static readonly ZenmevelRandomDrawBag<ShipType> tempStatic_CheckForAIDeploymentChange = new ZenmevelRandomDrawBag<ShipType>();

    /// <summary>
    /// Sets only the id; every other field keeps its initializer until a factory fills it in.
    /// </summary>
    private Ship( int PrimaryKeyID )
    {
        this.PrimaryKeyID = PrimaryKeyID;
    }

    /// <summary>
    /// Shortcut to the world's current combat. It can be null outside combat, so methods that may
    /// run then check it first.
    /// </summary>
    private static CombatEncounter Combat
    {
        get
        {
            return World.Instance.CurrentCombat;
        }
    }

    #region Create
    /// <summary>
    /// Same as the five-argument overload with IsPlayerShip false.
    /// </summary>
    public static Ship CreateNewOnServerOnly(  Flock Flock, ShipType Type, PilotType PilotType, Armada FromArmada )
    {
        return CreateNewOnServerOnly( Flock, Type, PilotType, FromArmada, false );
    }
    /// <summary>
    /// Server-side creation. It throws on a multiplayer client, builds the ship with a fresh id,
    /// adds one system per design weapon, and gives rendered centerpiece ships a name drawn from
    /// the world's name list.
    /// </summary>
    public static Ship CreateNewOnServerOnly( Flock Flock, ShipType Type, PilotType PilotType, Armada FromArmada, bool IsPlayerShip )
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception("CreateNewOnServerOnly called on client!");
        // The next id comes from World, so ids stay unique on the server that assigns them.
        Ship returnMe = Ship.CreateNewWithExistingID( Flock, World.Instance.GetNextShipPrimaryKeyID(),
                                                      Type, PilotType, FromArmada, IsPlayerShip );

        // Systems are appended in design weapon order, so Systems[i] matches weapon index i. The
        // pilot type passed in here can change which weapon the design returns.
        for ( int i = 0; i < returnMe.Design.GetWeaponCount(); i++ )
        {
            returnMe.Systems.Add( ShipSystem.Create( returnMe, returnMe.Design.GetWeaponTypeByIndex( PilotType, i ) ) );
        }

        // Only centerpiece types that render get a name. Drones and invisible helpers keep an
        // empty Name.
        if ( returnMe.Design.TypeData.MayBeCenterpiece && !returnMe.Design.TypeData.NeverRenders )
        {
            //pick a name, etc.
            returnMe.Name = World.Instance.AllPossibleShipBaseNames[Configuration.PermanentRandom.Next( 0,
                                                                                                        World.Instance.AllPossibleShipBaseNames.Count )];
            // The prefix comes from the flock's race or from the ship type, depending on the
            // type's UsesRaceBasedShipPrefix flag.
            if ( returnMe.Design.TypeData.UsesRaceBasedShipPrefix )
                returnMe.LastUsedNamePrefix = Flock.Side.Race.GetData().ShipNamePrefixAcronym;
            else
                returnMe.LastUsedNamePrefix = returnMe.Design.TypeData.ShipNamePrefixAcronym;
            string prefixPlusName = returnMe.LastUsedNamePrefix + " " + returnMe.Name;
            int namingAttempts = 1;
            // While the combined prefix and name is in AllShipNamesEverChosen, a new base name is
            // drawn. After 100 redraws the counter passes 100 and the loop ends through the break.
            while ( World.Instance.AllShipNamesEverChosen.Contains( prefixPlusName ) )
            {
                if ( namingAttempts > 100 )
                {
                    returnMe.Name = returnMe.Name + " " + returnMe.PrimaryKeyID;
                    break;
                }
                namingAttempts++;
                returnMe.Name = World.Instance.AllPossibleShipBaseNames[Configuration.PermanentRandom.Next( 0,
                                                                                                            World.Instance.AllPossibleShipBaseNames.Count )];
                prefixPlusName = returnMe.LastUsedNamePrefix + " " + returnMe.Name;
            }
            // Name is set to the combined prefix-and-name text, and that text is recorded so later
            // ships are checked against it.
            returnMe.Name = prefixPlusName;
            World.Instance.AllShipNamesEverChosen.Add( returnMe.Name );
        }


        {
            returnMe.PreloadAllImages();
        }

        return returnMe;
    }
    /// <summary>
    /// Creates the ship and adds it to the flock, then takes its design from the type and the flock
    /// side's race. It also links the ship to its origin armada and rolls cosmetic start values.
    /// Systems and naming are left to the caller.
    /// </summary>
    public static Ship CreateNewWithExistingID( Flock Flock, int PrimaryKeyID, ShipType Type, PilotType PilotType,
                                                Armada FromArmada, bool IsPlayerShip )
    {
        Ship returnMe = new Ship( PrimaryKeyID );

        // Registering the player ship dereferences CurrentCombat, so a combat must exist when
        // IsPlayerShip is true.
        if ( IsPlayerShip ) World.Instance.CurrentCombat.PlayerShip = returnMe;
        //do not set returnMe.Side, as the side will be set later when its added to the flock
        //do not set returnMe.Flock ever anywhere except here

        Flock.AddShip( returnMe );

        // The design lookup reads Flock.Side, so the flock must already belong to a side.
        returnMe.Design = World.Instance.GetDesignFor(Type,
                                                       Flock.Side.Race);// don't manually populate the systems, it will occur from the design

        if ( returnMe.Design.TypeData.LitAnimatorToCopy != null )
            returnMe.LitAnimator = returnMe.Design.TypeData.LitAnimatorToCopy.CreateCopyStartingOnRandomFrame();

        returnMe.PilotType = PilotType;

        // The armada is found by its position in the parent node's DefenseArmadas. If it is not in
        // that list the index is -1 and OriginNodeID stays -1, so GetArmadaIfAny returns null.
        if ( FromArmada != null && FromArmada.ParentNode != null )
        {
            returnMe.OriginArmadaIndex = FromArmada.ParentNode.DefenseArmadas.IndexOf( FromArmada );
            if ( returnMe.OriginArmadaIndex >= 0 ) returnMe.OriginNodeID = FromArmada.ParentNode.PrimaryKeyID;
        }

        // Random cosmetic start values keep ships from pulsing and rotating their rings in unison.
        returnMe.FiringConeOpacity = Configuration.FrivolousRandom.NextFloat( 0.25f, 1.0f );
        returnMe.FiringConeOpacityIsCountingUp = Configuration.FrivolousRandom.NextBool();
        returnMe.UnderlyingRingrotationDegrees = Configuration.FrivolousRandom.Next( 0, 360 );
        returnMe.PreloadAllImages();

        return returnMe;
    }
    #endregion


    #region serialize
    /// <summary>
    /// Writes the ship state as a flat sequence that DeserializeFrom must read back in exactly this
    /// order. Adding, removing or reordering a field here needs the same change there. The design
    /// is stored as type plus race, and the flock, side, strafing timer, turning multiplier and
    /// cosmetic values are not written.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( this.PrimaryKeyID );
        Buffer.AddItem( (int)this.Design.TypeData.Type );
        Buffer.AddItem( (int)this.Design.CreatedByRace );
        Buffer.AddItem( WorldLocation.x );
        Buffer.AddItem( WorldLocation.y );
        Buffer.AddItem( HullStrengthLost );
        Buffer.AddItem( ShieldStrengthLost );
        Buffer.AddItem( RunningShieldRechargeCounter );
        Buffer.AddItem( RemainingShieldBoostCooldown );
        Buffer.AddItem( RemainingRecentlyHitShieldsEffect );
        Buffer.AddItem( RemainingFadeInTime );
        Buffer.AddItem( FadingInFromOffset.X );
        Buffer.AddItem( FadingInFromOffset.Y );
        Buffer.AddItem( Name );
        Buffer.AddItem( LastUsedNamePrefix );
        // The heading is stored as a float, so a round trip loses double precision.
        Buffer.AddItem( (float)CurrentAngleRadians );
        Buffer.AddItem( CurrentVelocity );
        Buffer.AddItem( CurrentVector.x );
        Buffer.AddItem( CurrentVector.y );
        Buffer.AddItem( SquadronIndex );
        Buffer.AddItem( IsInContactWithDebris );
        Buffer.AddItem( (int)this.PilotType );
        Buffer.AddItem( TimeSpentRedocking );
        Buffer.AddItem( TimeSpentChargingDeployment );
        Buffer.AddItem( LastEffectiveSpeed );
        Buffer.AddItem( JinkingVelocityMultiplier );
        Buffer.AddItem( JinkingVelocityTargetMultiplier );
        Buffer.AddItem( SecondsSinceLastJinkChange );
        Buffer.AddItem( (int)this.CloakingType );
        Buffer.AddItem( DeployedByShipID );
        Buffer.AddItem( IsCaptured );
        Buffer.AddItem( AIGuardTarget );
        Buffer.AddItem( AIAttackTarget );
        Buffer.AddItem( PlayerNotAllowedToShoot );
        Buffer.AddItem( PlayerMayBoardToStealRawResources );
        Buffer.AddItem( DamageDoneByPlayer );
        Buffer.AddItem( OriginNodeID );
        Buffer.AddItem( OriginArmadaIndex );
        Buffer.AddItem( ShadowCloakSeconds );

        // Each system slot gets a presence flag, so null slots survive the round trip and later
        // system indices do not shift.
        Buffer.AddItem( Systems.Count );
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem thisSystem = Systems[i];
            Buffer.AddItem( thisSystem != null );
            if ( thisSystem != null )
                thisSystem.SerializeTo( Buffer, IsForSendingOverNetwork );
        }
        Buffer.AddItem( Squadrons.Count );
        for ( int i = 0; i < Squadrons.Count; i++ )
        {
            Squadrons[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        }
        Buffer.AddItem( TemporaryModifiers.Count );
        for ( int i = 0; i < TemporaryModifiers.Count; i++ )
        {
            TemporaryModifiers[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        }
    }
    /// <summary>
    /// Rebuilds a ship from SerializeTo output. Side is supplied by the caller, and the ship is
    /// neither added to a flock nor given a Flock reference here. Every read must match the write
    /// order field for field.
    /// </summary>
    public static Ship DeserializeFrom( CombatSide Side, ZenmevelDeserializationBuffer InputBuffer,
                                        bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        int primaryKeyID = InputBuffer.ReadInt32();
        Ship returnMe = new Ship( primaryKeyID );

        //do not set returnMe.Flock ever anywhere except here
        returnMe.Side = Side;
        //we don't need to add the ship to the flock, as its already part of the flock when its serialized

        ShipType shipType = (ShipType)InputBuffer.ReadInt32();
        RaceType createdByRace = (RaceType)InputBuffer.ReadInt32();

        returnMe.Design = World.Instance.GetDesignFor(shipType, createdByRace);
        // C# evaluates arguments left to right, so x is read before y, matching the write order.
        returnMe.SetWorldLocation(InputBuffer.ReadFloat(), InputBuffer.ReadFloat());
        returnMe.HullStrengthLost = InputBuffer.ReadInt32();
        returnMe.ShieldStrengthLost = InputBuffer.ReadInt32();
        returnMe.RunningShieldRechargeCounter = InputBuffer.ReadFloat();
        returnMe.RemainingShieldBoostCooldown = InputBuffer.ReadFloat();
        returnMe.RemainingRecentlyHitShieldsEffect = InputBuffer.ReadFloat();
        returnMe.RemainingFadeInTime = InputBuffer.ReadFloat();
        // The fade-in offset is written and read as two integers.
        returnMe.FadingInFromOffset.X = InputBuffer.ReadInt32();
        returnMe.FadingInFromOffset.Y = InputBuffer.ReadInt32();
        returnMe.Name = InputBuffer.ReadString();
        returnMe.LastUsedNamePrefix = InputBuffer.ReadString();
        returnMe.CurrentAngleRadians = InputBuffer.ReadFloat();
        returnMe.CurrentVelocity = InputBuffer.ReadFloat();
        returnMe.CurrentVector.x = InputBuffer.ReadFloat();
        returnMe.CurrentVector.y = InputBuffer.ReadFloat();
        returnMe.SquadronIndex = InputBuffer.ReadInt32();
        returnMe.IsInContactWithDebris = InputBuffer.ReadBool();
        returnMe.PilotType = (PilotType)InputBuffer.ReadInt32();
        returnMe.TimeSpentRedocking = InputBuffer.ReadFloat();
        returnMe.TimeSpentChargingDeployment = InputBuffer.ReadFloat();
        returnMe.LastEffectiveSpeed = InputBuffer.ReadFloat();
        returnMe.JinkingVelocityMultiplier = InputBuffer.ReadFloat();
        returnMe.JinkingVelocityTargetMultiplier = InputBuffer.ReadFloat();
        returnMe.SecondsSinceLastJinkChange = InputBuffer.ReadFloat();
        returnMe.CloakingType = (CloakingType)InputBuffer.ReadInt32();
        returnMe.DeployedByShipID = InputBuffer.ReadInt32();
        returnMe.IsCaptured = InputBuffer.ReadBool();
        returnMe.AIGuardTarget = InputBuffer.ReadBool();
        returnMe.AIAttackTarget = InputBuffer.ReadBool();
        returnMe.PlayerNotAllowedToShoot = InputBuffer.ReadBool();
        returnMe.PlayerMayBoardToStealRawResources = InputBuffer.ReadBool();
        returnMe.DamageDoneByPlayer = InputBuffer.ReadInt32();
        returnMe.OriginNodeID = InputBuffer.ReadInt32();
        returnMe.OriginArmadaIndex = InputBuffer.ReadInt32();
        returnMe.ShadowCloakSeconds = InputBuffer.ReadInt32();

        int count = InputBuffer.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            // A false presence flag keeps a null placeholder so that system indices match those of
            // the saved ship.
            if ( !InputBuffer.ReadBool() )
            {
                returnMe.Systems.Add( null );
                continue;
            }
            returnMe.Systems.Add( ShipSystem.DeserializeFrom( returnMe, InputBuffer, IsLoadingFromNetwork,
                                                              DeserializingWorldVersion ) );
        }
        count = InputBuffer.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            returnMe.Squadrons.Add( Squadron.DeserializeFrom( Side, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }
        count = InputBuffer.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            returnMe.TemporaryModifiers.Add( TemporaryModifierEntry.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }

        // Keeps GlobalLastShipPrimaryKeyID at least as high as any loaded id, so the next server
        // id is above them.
        if ( returnMe.PrimaryKeyID > World.Instance.GlobalLastShipPrimaryKeyID )
            World.Instance.GlobalLastShipPrimaryKeyID = returnMe.PrimaryKeyID;

        if ( returnMe.Design.TypeData.LitAnimatorToCopy != null )
            returnMe.LitAnimator = returnMe.Design.TypeData.LitAnimatorToCopy.CreateCopyStartingOnRandomFrame();


        // Cosmetic state is not saved, so it is rolled again, as it is at creation.
        returnMe.FiringConeOpacity = Configuration.FrivolousRandom.NextFloat( 0.25f, 1.0f );
        returnMe.FiringConeOpacityIsCountingUp = Configuration.FrivolousRandom.NextBool();
        returnMe.UnderlyingRingrotationDegrees = Configuration.FrivolousRandom.Next( 0, 360 );
        returnMe.PreloadAllImages();

        return returnMe;
    }
    #endregion


    public int GetMaxHullStrength()
    {
        return Design.GetMaxHullStrength( Side, this.PilotType );
    }

    /// <summary>
    /// Clamped at zero because HullStrengthLost can exceed a maximum that modifiers have since
    /// lowered.
    /// </summary>
    public int GetCurrentHullStrength()
    {
        int returnMe = GetMaxHullStrength() - HullStrengthLost;

        if ( returnMe < 0 ) returnMe = 0;
        return returnMe;
    }

    /// <summary>
    /// Destroyed is derived from hull, not stored, so it changes when HullStrengthLost or the
    /// maximum changes.
    /// </summary>
    public bool GetHasBeenDestroyed()
    {
        return GetCurrentHullStrength() <= 0;
    }

    /// <summary>
    /// Design speed is scaled by the summed Speed modifiers, quadrupled in cowardly flight,
    /// multiplied for hostile sides in inescapable battles, clamped at zero and rounded. Example:
    /// base 300 with +0.2 gives 360, and cowardly flight makes it 1440. Modifiers summing below -1
    /// give a negative value, which becomes 0.
    /// </summary>
    public int GetSpeed()
    {
        float returnMe = Design.GetSpeed( Side, this.PilotType );
        returnMe *= 1 + GetEffectMagnitude( ShipModifierEffectType.Speed );

        if ( this.Flock.Behavior == FlockBehaviorType.CowardlyFlight ) returnMe *= 4;

        if ( World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.Scenario.GetData().IsInescapeableBattle
             && this.Side.GetIsHostileTowardsPlayer() )
        {
            returnMe *= World.Instance.DifficultyCombat.InescapeableBattleEnemySpeedMultipliers;
        }

        if ( returnMe < 0 ) returnMe = 0;
        return Mathf.RoundToInt( returnMe );
    }

    /// <summary>
    /// Starts from the design multiplier and multiplies in (value + 1) for each IncomingDamage
    /// modifier that covers the damage type. Example: 1.0 with a +0.25 laser modifier gives 1.25,
    /// and a further -0.5 gives 0.625.
    /// </summary>
    public float GetIncomingHullDamageMultiplier( DamageType DamageType )
    {
        float returnMe = Design.GetIncomingHullDamageMultiplier( Side, this.PilotType, DamageType );

        DoForModifiers( delegate( ShipModifierTypeData modifier )
            {
                if ( modifier.EffectType != ShipModifierEffectType.IncomingDamage ) return;
                // A modifier with an empty table is not skipped here; one that has keys but none
                // for this type is skipped.
                if ( modifier.DamageModifierByShotType.GetHasAnyKeys() &&
                     !modifier.DamageModifierByShotType.GetHasKey( DamageType ) ) return;
 
                returnMe *= modifier.DamageModifierByShotType[DamageType] + 1;
            } );

        if ( returnMe < 0 ) returnMe = 0;
        return returnMe;
    }

    public int GetMaxShieldStrength()
    {
        return Design.GetMaxShieldStrength( Side, this.PilotType );
    }

    public int GetCurrentShieldStrength()
    {
        int returnMe = GetMaxShieldStrength() - ShieldStrengthLost;

        if ( returnMe < 0 ) returnMe = 0;
        return returnMe;
    }

    /// <summary>
    /// Out-of-range indexes return null instead of throwing.
    /// </summary>
    public ShipSystem GetSystemByIndex( int Index )
    {
        if ( Index < 0 || Index >= Systems.Count ) return null;

        return Systems[Index];
    }
    /// <summary>
    /// Counts only systems whose ability is DirectFireWeapon. Example: with Systems [missile,
    /// directA, shield, directB], index 1 returns directB.
    /// </summary>
    public ShipSystem GetDirectFireWeaponByIndex( int Index )
    {
        int i = 0;
        for ( int j = 0; j < Systems.Count; j++ )
        {
            ShipSystem thisSystem = Systems[j];
            if ( thisSystem.TypeData.FlagshipAbilityType !=
                 PlayerFlagshipAbilityType.DirectFireWeapon ) continue;
            if ( i == Index ) return thisSystem;
            i++;
        }

        return null;
    }
    /// <summary>
    /// Inverse of GetDirectFireWeaponByIndex. It returns the position among direct-fire systems, or
    /// -1 if the system is not one of them.
    /// </summary>
    public int GetIndexOfDirectFireWeapon( ShipSystem System )
    {
        int i = 0;
        for ( int j = 0; j < Systems.Count; j++ )
        {
            ShipSystem thisSystem = Systems[j];
            if ( thisSystem.TypeData.FlagshipAbilityType !=
                 PlayerFlagshipAbilityType.DirectFireWeapon ) continue;
            if ( thisSystem == System ) return i;
            i++;
        }

        return -1;
    }

    #region World wrapper on location for partitioning
    public Vector2 WorldLocation
    {
        get
        {
            return neverWriteDirectly_worldLocation;
        }
    }
    /// <summary>
    /// Returns at once when the point is unchanged, which avoids a partition update. Otherwise it
    /// stores the point and re-partitions using the mouse collision radius. This needs a current
    /// combat.
    /// </summary>
    public void SetWorldLocation( float x, float y )
    {
        if ( x == neverWriteDirectly_worldLocation.x && y == neverWriteDirectly_worldLocation.y ) return;
        neverWriteDirectly_worldLocation.x = x;
        neverWriteDirectly_worldLocation.y = y;
        Combat.PartitionedSpace.UpdatePartitioningFor( this.PartitionsIAmCurrentlyWithin, WorldLocation.ToZenmevelPoint(),
                                                       this.Design.TypeData.CollisionRadiusMouse, this, null, null );
    }
    public void SetWorldLocation( Vector2 point )
    {
        SetWorldLocation( point.x, point.y );
    }
    #endregion


    #region Damage
    public int TakeDamage( int Damage, ShipSystem FiringSystem )
    {
        return TakeDamage( Damage, FiringSystem, false );
    }
    /// <summary>
    /// Turns raw damage into the hull damage actually applied and returns it. Order: debug log,
    /// player ability multiplier, immunity and cloak checks, per-weapon hull multiplier, speed
    /// deflection, damage-type multiplier, clamp to remaining hull. DisallowModifiers skips
    /// immunity, cloak and every multiplier except the player ability multiplier, and ramming and
    /// meteor removal rely on that.
    /// </summary>
    public int TakeDamage( int Damage, ShipSystem FiringSystem, bool DisallowModifiers )
    {
        if ( Combat != null && Combat.DebugLogWrite && Combat.DebugLogDamageTaken )
        {
            Configuration.AppendTextToFile( World.Instance.CurrentBalanceExport.progressFile,
                                            Environment.NewLine + ( this.Side.IsPlayerSide ? "---Player " : "---Enemy " ) +
                                            this.Design.TypeData.Name + " Instructed To Take Damage: " + Damage.ToString( "#,##0" )
                                            + "   ShipID:" + this.PrimaryKeyID );
            if ( FiringSystem != null )
            {
                Configuration.AppendTextToFile( World.Instance.CurrentBalanceExport.progressFile,
                                                "Damage From:" + FiringSystem.TypeData.Type.ToString() );
            }
        }

        // This multiplier is applied before the DisallowModifiers checks, so it affects even raw
        // damage.
        if ( FiringSystem != null && FiringSystem.TypeData.FlagshipAbilityType !=
             PlayerFlagshipAbilityType.None && !this.Design.TypeData.PlayerNeverAutoTargets )
        {
            Damage =
                Mathf.RoundToInt( Damage * World.Instance.DifficultyCombat.PlayerDirectDamageMultiplier );
        }

        if ( this.Design.TypeData.ImmuneToAllDamage && !DisallowModifiers ) return 0;
        if ( this.CloakingType == CloakingType.Shadow && !DisallowModifiers ) return 0;

        // Types that never render ignore all damage, even with DisallowModifiers.
        if ( this.Design.TypeData.NeverRenders ) return 0;

        if ( FiringSystem != null && FiringSystem.TypeData.DamageMultiplierVsHull !=
             1 && !DisallowModifiers ) Damage = Mathf.RoundToInt( Damage * FiringSystem.TypeData.DamageMultiplierVsHull );
        if ( this.Design.TypeData.DeflectionAtSpeedFactor > 0 && !DisallowModifiers )
        {
            if ( LastEffectiveSpeed > 0 )
            {
                int GetSpeed = this.GetSpeed();
                if ( GetSpeed > 0 )
                {
                    // Deflection reduces damage the closer to full speed the ship was moving. At
                    // half speed with a factor of 0.8, damage is multiplied by 0.6. It has no
                    // effect at standstill or when GetSpeed is 0.
                    float speedFactor = LastEffectiveSpeed / GetSpeed;
                    // multiply by DeflectionAtSpeedFactor
                    float Deflection = 1 - ( speedFactor * Design.TypeData.DeflectionAtSpeedFactor );
                    // LastEffectiveSpeed can exceed GetSpeed after a distance boost, and then the
                    // clamp makes the ship take nothing. Example: ratio 1.5 with factor 0.8 gives
                    // 1 - 1.2, clamped to 0, so damage is 0.
                    if ( Deflection < 0 ) Deflection = 0;
                    Damage = Mathf.RoundToInt( Damage * Deflection );
                }
            }
        }
        if ( FiringSystem != null && FiringSystem.TypeData.DamageType != DamageType.None
             && !DisallowModifiers )
        {
            float Multiplier = GetIncomingHullDamageMultiplier( FiringSystem.TypeData.DamageType );
            if ( Multiplier != 1 ) Damage = Mathf.RoundToInt( Damage * Multiplier );
        }

        // Damage never exceeds remaining hull, so HullStrengthLost tops out at the maximum and the
        // return value is what was really removed. Example: 50 hull left and 80 incoming applies
        // 50.
        int MaxDamage = GetCurrentHullStrength();
        if ( Damage > MaxDamage ) Damage = MaxDamage;


        // Records whether the ship was alive before this hit, so death logic runs only on the hit
        // that takes hull to zero and not on later hits to the wreck.
        bool wasAbleToSurvive = this.GetCurrentHullStrength() > 0;
        this.HullStrengthLost += Damage;
        if ( Combat != null && Combat.DebugLogWrite && Combat.DebugLogDamageTaken )
        {
            Configuration.AppendTextToFile( World.Instance.CurrentBalanceExport.progressFile,
                                            Environment.NewLine + "Actual Damage Taken:" + Damage + " Health Now: " +
                                            this.GetCurrentHullStrength().ToString( "#,##0" ) + "/" +
                                            this.GetMaxHullStrength().ToString( "#,##0" ) + "   ShipID:" +
                                            this.PrimaryKeyID );
        }

        if ( Damage > 0 )
        {

            // DamageDoneByPlayer is updated before death logic runs because that logic reads it.
            if ( FiringSystem != null && FiringSystem.ParentShip.Side.IsPlayerSide ) DamageDoneByPlayer += Damage;
            // ShipDiedFromHit is true only for the hit that crossed to zero, which raises the
            // allegiance-change odds from 1 to 40 percent.
            this.Helper_CheckForAllegianceConsequencesFromDamage( wasAbleToSurvive && !(GetCurrentHullStrength() > 0),
                                                                  FiringSystem );

            Helper_CheckForWithdrawTimerIncrease();

            // Systems that are already disabled keep their own timers; only the others get this
            // weapon's disable time.
            if ( FiringSystem != null && FiringSystem.TypeData.DisablesAllTargetSystemsForSeconds > 0 )
            {
                //disable all the systems
                for ( int i = 0; i < this.Systems.Count; i++ )
                {
                    ShipSystem system = Systems[i];
                    if ( system.GetIsDisabled() ) continue;

                    system.IsTemporarilyDisabledForSeconds = FiringSystem.TypeData.DisablesAllTargetSystemsForSeconds;
                }
            }

            // Death logic is skipped outside combat and during balance export, and also when the
            // ship was already dead before this hit.
            if ( GetCurrentHullStrength() <= 0 )
            {
                if ( wasAbleToSurvive && Combat != null &&
                     !World.Instance.IsBalanceExport ) DoOnDeathInCombatLogic( FiringSystem, false );
            }
            else if ( this.Design.TypeData.IsCoward && GetCurrentHullStrength() <= ( GetMaxHullStrength() * .6f ) )
            {
                PanicCheck_CivilianShipBelow60PercentHull();
            }
        }


        return Damage;
    }
    /// <summary>
    /// While the player is withdrawing, each damaging hit on the player's ship adds one second to
    /// the withdraw countdown, capped at 10. Powerups and protection objectives never add time.
    /// Example: 9.4 becomes 10, not 10.4.
    /// </summary>
    private void Helper_CheckForWithdrawTimerIncrease()
    {
        if ( !Combat.IsPlayerWithdrawing ) return;
        if ( this != World.Instance.CurrentCombat.PlayerShip ) return;
        if ( this.Design.TypeData.IsPowerup ) return;
        //if it is one of the resource objectives, do not let it increase the timer at all
        if ( this.GetIsProtectionObjective() ) return;

        Combat.SecondsLeftUntilWithdrawSuccessful = Math.Min( 10,
                                                              Combat.SecondsLeftUntilWithdrawSuccessful + 1 );
    }

    public bool GetIsProtectionObjective()
    {
        return Side.GetIsProtectionObjective( this );
    }

    /// <summary>
    /// Applies the consequences of this ship's death. With DoPredictionOnly false it runs once,
    /// guarded by hasAlreadyDoneOnDeath, and changes the world. With it true it only makes the
    /// calls that take the flag and adds Contract consequences, so callers can preview the outcome.
    /// The war-influence block runs in prediction even when the player did little damage.
    /// </summary>
    public void DoOnDeathInCombatLogic( ShipSystem FiringSystem, bool DoPredictionOnly )
    {
        if ( !DoPredictionOnly )
        {
            if ( hasAlreadyDoneOnDeath )
            {
                ZenmevelDebugging.ZenmevelDebugLog( "Already done ondeath once!" + this.Design.TypeData.Type,
                                              Verbosity.Displayed );
                return;
            }
            hasAlreadyDoneOnDeath = true;
        }

        if ( !DoPredictionOnly )
        {
            // Systems marked to fire only on death fire their salvo at the moment of death.
            for ( int i = 0; i < Systems.Count; i++ )
            {
                ShipSystem thisSystem = Systems[i];
                if ( !thisSystem.TypeData.OnlyFiresOnDeath ) continue;

                thisSystem.ActuallyFireSalvo();
            }
        }

        // Junk buildup goes to the home fleet's docked node, and only when the combat location has
        // a gravity well.
        if ( this.Design.TypeData.SpaceJunkBuildupOnDeath > 0 && !DoPredictionOnly && Combat.Location.GetData().GravWellIntensity > 0 )
        {
            MetaMapNode parentNode = World.Instance.GetHomeFleetDockedNode( true, false );
            if ( parentNode != null )
                parentNode.SpaceJunkBuildup += this.Design.TypeData.SpaceJunkBuildupOnDeath;
        }
        // Spawns three debris pieces, each a random type of the ship's junk size. Each is offset
        // by an integer from -30 to 29 on each axis, since Next excludes its upper bound.
        if ( this.Design.TypeData.SpaceJunkSizeOnDeath > SpaceJunkSize.None && !DoPredictionOnly )
        {
            for ( int i = 0; i < 3; i++ )
            {
                DebrisTypeData typeToSpawn =
                    DebrisTypeData.SpaceJunksBySize[this.Design.TypeData.SpaceJunkSizeOnDeath][World.Instance.CombatRandom.Next( 0,
                                                                                                                                 DebrisTypeData
                                                                                                                                     .SpaceJunksBySize
                                                                                                                                     [this.Design.TypeData.SpaceJunkSizeOnDeath]
                                                                                                                                     .Count )];
                {
                    {
                        Debris newDebris = Debris.Create( typeToSpawn.Type,
                                                          this.WorldLocation.ToZenmevelPoint().Offset(
                                                              World.Instance.CombatRandom.Next( -30, 30 ),
                                                              World.Instance.CombatRandom.Next( -30, 30 ) ), this, false );
                    }
                }
            }
        }

        switch ( Design.TypeData.Type )
        {
            // Destroying a smuggler in a smuggler contract at a major node raises owner influence
            // and public order by 5 and removes one smuggler from the stockpile, never going below
            // zero.
            case ShipType.SmugglerFreighter:
                if ( Combat.Scenario == ScenarioType.AttackLocalSmugglers && Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode )
                {
                    {
                        Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType
                                                                                          .HelpedWithInternalMatters, 5,
                                                                                      DoPredictionOnly );
                        Combat.RelatedContract.ParentNode.ShiftRCIValue( RCIBarType.PublicOrder, 5, DoPredictionOnly );
                        if ( !DoPredictionOnly )
                        {
                            Combat.RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers] -= 1;
                            if ( Combat.RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers] < 0 )
                                Combat.RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers] = 0;
                        }
                    }
                }
                break;
            // The node owner gains influence only if the probe's race is not the owner's race. The
            // probe's own race always records that the player got in its way. The per-race probe
            // count drops by one when it is positive.
            case ShipType.SpyProbe:
                if ( Combat.Scenario == ScenarioType.AttackLocalSpyProbes &&
                     Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode )
                {
                    {
                        if ( this.Side.Race != Combat.RelatedContract.ParentNode.Owner.Type )
                            Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType
                                                                                              .CameToOurDefense, 5,
                                                                                          DoPredictionOnly );
                        this.Side.Race.GetData().State.ShiftInfluence( InfluenceFactorType.GotInOurWay, 5,
                                                                       DoPredictionOnly );
                        if ( !DoPredictionOnly &&
                             Combat.RelatedContract.ParentNode.SpyProbesByRace[this.Side.Race] > 0 )
                            Combat.RelatedContract.ParentNode.SpyProbesByRace[this.Side.Race]--;
                    }
                }
                break;
            // Environmental RCI always drops by 4 at a major node. The owner's poison influence
            // applies only if player damage exceeds a quarter of max hull, by integer division.
            // Example: max 800 needs more than 200.
            case ShipType.ChemicalStorage:
                if ( Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode )
                {
                    Combat.RelatedContract.ParentNode.ShiftRCIValue( RCIBarType.Environmental, -4, DoPredictionOnly );
                    if ( DamageDoneByPlayer > GetMaxHullStrength()/4 )
                    {
                        Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType
                                                                                          .DispersalOfPoisonsIntoOurAtmosphere,
                                                                                      4, DoPredictionOnly );
                    }
                }
                break;
            // Only for a real death: picks an eligible pirate race, adds a new side hostile to
            // every other side, seeds a pirate armada within 7000 of the player's ship, and
            // schedules two pirate metamap fleets to auto-resolve against the contract node. With
            // no eligible race it stops early.
            case ShipType.RadialScanner:
                if ( !DoPredictionOnly )
                {
                    List<RaceType> eligibleRaces = Combat.GetRacesEligibleForRadialScannerPirateSpawn();
                    if ( eligibleRaces.Count <= 0 ) break;

                    RaceType pirateRace = eligibleRaces[World.Instance.CombatRandom.Next( 0, eligibleRaces.Count )];

                    CombatSide pirateSide;
                    Combat.Sides.Add(pirateSide = CombatSide.Create(false, pirateRace));
                    Combat.DoForSides( delegate( CombatSide side )
                        {
                            if ( side == pirateSide ) return;

                            side.MakeHostileTo( pirateSide );
                            pirateSide.MakeHostileTo( side );
                        } );

                    Armada spawnedArmada = World.Instance.CreateNewPirateArmada( 1, 10 );
                    ZenmevelPoint spawnPoint =
                        Combat.PlayerShip.WorldLocation.GetRandomPointWithinDistance( World.Instance.CombatRandom,
                                                                                      7000, 7000 );
                    Combat.SeedArmada( spawnPoint, spawnedArmada, pirateSide, pirateRace, PilotType.None, false );

                    //now add some metamap fleets
                    for ( int i = 0; i < 2; i++ )
                    {
                        MetaMapNode newPirateFleet = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.PirateFleet,
                                                                                        Combat.RelatedContract.ParentNode.Location,
                                                                                        pirateRace.GetData() );
                        newPirateFleet.PopulateAsPirateEsqueFleet( 1, 10, 1 );
                        newPirateFleet.ScheduleAutoResolveCombatAgainst( Combat.RelatedContract.ParentNode );
                    }
                }
                break;
        }

        if ( DamageDoneByPlayer > 0 && !DoPredictionOnly )
        {

            // With hostile-style contracts kills always earn bargaining power. With friendly-style
            // ones they earn it only when the side at index 1 and this ship's side are hostile in
            // either direction.
            bool usesBPForKills = false;
            if ( Combat.RelatedContract.TypeData.GainBPHostileStyle )
            {
                usesBPForKills = true;
            }
            else if ( Combat.RelatedContract.TypeData.GainBPFriendlyStyle && Combat.Sides.Count > 1 )
            {
                CombatSide nonPlayerSide = Combat.Sides[1];
                if ( nonPlayerSide.GetIsHostileTowards( this.Side ) || this.Side.GetIsHostileTowards( nonPlayerSide ) )
                    usesBPForKills = true;
            }

            if ( usesBPForKills )
            {
                int Power = 0;
                // The player's share of max hull, capped at 1. Each tier below compares against
                // this ratio.
                float DamageDoneRelativeToBaseMax = DamageDoneByPlayer/( float )GetMaxHullStrength();
                if ( DamageDoneRelativeToBaseMax > 1 ) DamageDoneRelativeToBaseMax = 1;

                if ( Design.TypeData.Type == ShipType.SmugglerFreighter &&
                     Combat.Scenario == ScenarioType.AttackLocalSmugglers )
                {
                    if ( DamageDoneRelativeToBaseMax >= 0.1f ) Power = 100;
                }
                else if ( Design.TypeData.Type == ShipType.SpyProbe && Combat.Scenario == ScenarioType.AttackLocalSpyProbes )
                {
                    if ( DamageDoneRelativeToBaseMax >= 0.1f ) Power = 100;
                }
                else if ( !Design.TypeData.IsNonDeployable )
                {
                    // Deployable drones earn 1, 2 or 4 by scale once the player did 100, 75 or 50
                    // percent. Small and other scales earn nothing.
                    switch ( Design.TypeData.Scale )
                    {
                        case ShipScale.Medium:
                            if ( DamageDoneRelativeToBaseMax >= 1.00f ) Power = 1;
                            break;
                        case ShipScale.Large:
                            if ( DamageDoneRelativeToBaseMax >= 0.75f ) Power = 2;
                            break;
                        case ShipScale.Giant:
                            if ( DamageDoneRelativeToBaseMax >= 0.50f ) Power = 4;
                            break;
                    }
                }
                else if ( this.Design.TypeData.MayBeCenterpiece )
                {
                    // Centerpiece awards are split across FlagshipsPerFlotilla. Example with 4:
                    // full damage gives 25, 75 percent gives 18, 50 percent gives 12, and 25
                    // percent gives 5; any award from the 25 percent tier up is raised to at least
                    // 5.
                    if ( DamageDoneRelativeToBaseMax >= 1.00f )
                        Power = Mathf.RoundToInt( 100/World.Instance.DifficultyCombat.FlagshipsPerFlotilla );
                    else if ( DamageDoneRelativeToBaseMax >= 0.75f )
                        Power = Mathf.RoundToInt( 72/World.Instance.DifficultyCombat.FlagshipsPerFlotilla );
                    else if ( DamageDoneRelativeToBaseMax >= 0.50f )
                        Power = Mathf.RoundToInt( 48/World.Instance.DifficultyCombat.FlagshipsPerFlotilla );
                    else if ( DamageDoneRelativeToBaseMax >= 0.25f )
                        Power = Mathf.RoundToInt( 20/World.Instance.DifficultyCombat.FlagshipsPerFlotilla );
                    if ( DamageDoneRelativeToBaseMax >= 0.25f && Power < 5 ) Power = 5;
                }
                else if ( Design.TypeData.IsCivilianGoodie || Design.TypeData.IsDefensiveGoodie )
                {
                    // Goodie ships use a fixed ladder: 9, 5, 3 or 1 for 100, 75, 50 or 25 percent
                    // of max hull.
                    if ( DamageDoneRelativeToBaseMax >= 1.00f )
                        Power = 9;
                    else if ( DamageDoneRelativeToBaseMax >= 0.75f )
                        Power = 5;
                    else if ( DamageDoneRelativeToBaseMax >= 0.50f )
                        Power = 3;
                    else if ( DamageDoneRelativeToBaseMax >= 0.25f )
                        Power = 1;
                }
                if ( Power > 0 ) Combat.BargainingPowerGainedInCombat += Power;
            }
        }

        if ( !DoPredictionOnly )
        {
            // Loss accounting and the insurgent kill below only happen for a real death.
            this.RecordLossAgainstArmadaIfAny();

            //If you attack a nearby AFA target, it kills some insurgents
            if ( Combat.RelatedContract.TypeData.Type == ContractType.ActualFight_AttackAFA &&
                 this.Side.Race == Combat.RelatedContract.ParentNode.Owner.Type )
            {
                MetaMapNode firstFriendlyPlanetWithInsurgents =
                    this.Side.Race.GetData().State.GetPlanetWithResource( StockpileItemType.AntiFederationInsurgents );
                if ( firstFriendlyPlanetWithInsurgents != null )
                {
                    firstFriendlyPlanetWithInsurgents.KillInsurgents( 3 );
                }
            }
        }


        // A kill counts as massive when player damage exceeds a quarter of max hull, by integer
        // division. Example: max 1000 needs more than 250.
        bool massiveKillOfT3 = DamageDoneByPlayer > GetMaxHullStrength()/4;

        // Influence shifts here run in every prediction, but in a real death only after a massive
        // kill.
        if ( DoPredictionOnly || massiveKillOfT3 )
        {
            if ( this.Design.TypeData.HasStandardWarInfluences )
            {
                // Each race at war with the ship's race gains 1 AidedUsInWar. If any such race
                // exists, the ship's race and each of its allies record 2 OpposedUsInWar.
                bool foundRaceAtWarWith = false;
                this.Side.Race.GetData().State.DoForRacesIAmAtWarWith( delegate( RaceState race )
                    {
                        foundRaceAtWarWith = true;
                        race.ShiftInfluence( InfluenceFactorType.AidedUsInWar, 1, DoPredictionOnly );
                    } );
                if ( foundRaceAtWarWith )
                {
                    this.Side.Race.GetData().State.ShiftInfluence( InfluenceFactorType.OpposedUsInWar, 2,
                                                                   DoPredictionOnly );
                    this.Side.Race.GetData().State.DoForRacesIAmAlliedWith( delegate( RaceState race )
                        {
                            race.ShiftInfluence( InfluenceFactorType.OpposedUsInWar, 2, DoPredictionOnly );
                        } );
                }
            }

            if ( this.Design.TypeData.HasStandardFedBetrayalInfluences &&
                 this.Side.Race.GetData().State.CurrentAlliance == AllianceType.Federation )
                this.Side.Race.GetData().State.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation,
                                                               this.Side.Race.GetData().BetrayalFromWithinAmount,
                                                               DoPredictionOnly );

            if ( this.Design.TypeData.OnDeath_InfluenceType != InfluenceFactorType.None )
                Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(
                    this.Design.TypeData.OnDeath_InfluenceType, this.Design.TypeData.OnDeath_InfluenceMagnitude,
                    DoPredictionOnly );
        }

        // Weapon kill influence applies when the killing system belongs to the player side and the
        // dead ship's type differs from the shooter's type. It is passed the prediction flag and
        // not gated by it.
        if ( FiringSystem != null &&
             FiringSystem.TypeData.OnKill_InfluenceTypeIfCausedByPlayer != InfluenceFactorType.None &&
             FiringSystem.ParentShip.Side.IsPlayerSide && this.Design.TypeData.Type != FiringSystem.ParentShip.Design.TypeData.Type )
        {
            Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(
                FiringSystem.TypeData.OnKill_InfluenceTypeIfCausedByPlayer,
                FiringSystem.TypeData.OnKill_InfluenceAmountIfCausedByPlayer, DoPredictionOnly );
        }

        // RCI changes only apply when the contract node is a major dockable node.
        if ( this.Design.TypeData.OnDeath_RCIType != RCIBarType.None && Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode )
            Combat.RelatedContract.ParentNode.ShiftRCIValue( this.Design.TypeData.OnDeath_RCIType,
                                                             this.Design.TypeData.OnDeath_RCIMagnitude,
                                                             DoPredictionOnly );
        // Population, stockpile and modifier effects follow the same pattern: prediction records a
        // readable consequence, and a real death applies it to the node. The stockpile is floored
        // at zero.
        if ( this.Design.TypeData.OnDeath_KillsPopulationType != ProfessionType.None )
        {
            if ( DoPredictionOnly )
                Contract.AddConsequence( ConsequenceType.PopulationKilled,
                                         this.Design.TypeData.OnDeath_KillsPopulationType.GetData().Name,
                                         this.Design.TypeData.OnDeath_KillsPopulationQuantity.ToString() );
            else
                Combat.RelatedContract.ParentNode.KillPopulation( this.Design.TypeData.OnDeath_KillsPopulationType,
                                                                  this.Design.TypeData.OnDeath_KillsPopulationQuantity,
                                                                  false, true, false, false );
        }
        if ( this.Design.TypeData.OnDeath_RemovesStockpileType != StockpileItemType.None )
        {
            if ( DoPredictionOnly )
                Contract.AddConsequence( ConsequenceType.StockpileDestroyed,
                                         this.Design.TypeData.OnDeath_RemovesStockpileType.GetData().Name,
                                         this.Design.TypeData.OnDeath_RemovesStockpileAmount.ToString() );
            else
            {
                Combat.RelatedContract.ParentNode.Stockpile[this.Design.TypeData.OnDeath_RemovesStockpileType] -=
                    this.Design.TypeData.OnDeath_RemovesStockpileAmount;
                if ( Combat.RelatedContract.ParentNode.Stockpile[this.Design.TypeData.OnDeath_RemovesStockpileType] < 0 )
                    Combat.RelatedContract.ParentNode.Stockpile[this.Design.TypeData.OnDeath_RemovesStockpileType] = 0;
            }
        }
        // The previewed duration is the stored duration divided by 20 and floored. Example: 130
        // shows as 6.
        if ( this.Design.TypeData.OnDeath_NodeModifierType != MetagameModifierType.None )
        {
            if ( DoPredictionOnly )
                Contract.AddConsequence( ConsequenceType.PlanetOrRaceModifierAdded,
                                         this.Design.TypeData.OnDeath_NodeModifierType.GetData().Name,
                                         Mathf.FloorToInt( this.Design.TypeData.OnDeath_NodeModifierDuration/20f ).ToString
                                             () );
            else
            {
                Combat.RelatedContract.ParentNode.Modifiers.Add( MetagameModifier.Create
                                                                     ( this.Design.TypeData.OnDeath_NodeModifierType,
                                                                       this.Design.TypeData.OnDeath_NodeModifierDuration ) );
            }
        }
        if ( this.Design.TypeData.OnDeath_RaceModifierType != MetagameModifierType.None )
        {
            if ( DoPredictionOnly )
                Contract.AddConsequence( ConsequenceType.PlanetOrRaceModifierAdded,
                                         this.Design.TypeData.OnDeath_RaceModifierType.GetData().Name,
                                         Mathf.FloorToInt( this.Design.TypeData.OnDeath_RaceModifierDuration/20f ).ToString
                                             () );
            else
            {
                Combat.RelatedContract.ParentNode.Owner.State.Modifiers.Add( MetagameModifier.Create
                                                                                 ( this.Design.TypeData.OnDeath_RaceModifierType,
                                                                                   this.Design.TypeData.OnDeath_RaceModifierDuration ) );
            }
        }

        // Particle effects run last and only for a real death.
        if ( !DoPredictionOnly )
        {
            this.EmitOnDeathParticleEffects();
        }
    }

    /// <summary>
    /// A lost flagship counts as one. A lost deployable ship counts as a fraction of a squadron, so
    /// a whole squadron lost adds 1. Example: 4 ships per squadron adds 0.25 each. Ships with no
    /// armada record nothing.
    /// </summary>
    public void RecordLossAgainstArmadaIfAny()
    {
        Armada parentArmada = GetArmadaIfAny();
        if ( parentArmada != null )
        {
            if ( this.Design.TypeData.IsFlagshipType )
                parentArmada.LostInThisCombat_Flagships++;
            else if ( !this.Design.TypeData.IsNonDeployable && this.Design.TypeData.BaseShipsPerSquadron > 0 )
                parentArmada.LostInThisCombat_Power += 1f/this.Design.TypeData.BaseShipsPerSquadron;
        }
    }

    /// <summary>
    /// Healing is capped at the hull lost, so HullStrengthLost cannot go below zero. Example: 30
    /// lost and 50 healing leaves 0 lost.
    /// </summary>
    public void TakeHealing( int Healing )
    {
        if ( Healing > HullStrengthLost ) Healing = HullStrengthLost;

        HullStrengthLost -= Healing;
    }
    #endregion

    #region Shield Damage
    /// <summary>
    /// Applies damage to shields and returns the amount the shields absorbed before the shield-hit
    /// multiplier. Overflow goes out as BleedThroughDamage, which is zero or negative. Immune and
    /// shadow-cloaked ships return 0 with no bleed-through.
    /// </summary>
    public int TakeShieldDamage( int BaseDamage, ShipSystem FiringSystem, out int BleedThroughDamage )
    {
        BleedThroughDamage = 0;

        if ( this.Design.TypeData.ImmuneToAllDamage ) return 0;
        if ( this.CloakingType == CloakingType.Shadow ) return 0;

        if ( FiringSystem != null )
        {
            if ( FiringSystem.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None && !this.Design.TypeData.PlayerNeverAutoTargets )
            {
                BaseDamage =
                    Mathf.RoundToInt( BaseDamage * World.Instance.DifficultyCombat.PlayerDirectDamageMultiplier );
            }

            if ( FiringSystem.TypeData.DamageMultiplierVsShields != 1 )
                BaseDamage = Mathf.RoundToInt( BaseDamage * FiringSystem.TypeData.DamageMultiplierVsShields );
            // A shield-killing hit is raised to at least the remaining shield, so one hit empties
            // the shields.
            if ( FiringSystem.TypeData.KillsShieldsIfHitsThem )
            {
                int ShieldCurrentHealth = GetCurrentShieldStrength();
                if ( BaseDamage < ShieldCurrentHealth ) BaseDamage = ShieldCurrentHealth;
            }
        }

        int MaxDamage = GetCurrentShieldStrength();
        if ( BaseDamage > MaxDamage )
        {
            // Example: shield 40 and damage 100 give bleed-through -60, and 40 is kept as the
            // absorbed amount.
            BleedThroughDamage = MaxDamage - BaseDamage; //will be negative
            BaseDamage = MaxDamage;
        }

        // The shield loses the absorbed amount times the weapon's shield-hit multiplier, so it can
        // lose more than the return value. Example: 40 times 1.5 is 60 lost.
        // GetCurrentShieldStrength clamps the result at zero.
        ShieldStrengthLost += FiringSystem != null
                                  ? Mathf.RoundToInt( BaseDamage * FiringSystem.TypeData.DamageMultiplierWhenHittingShields )
                                  : BaseDamage;
        // The recent-hit effect restarts even when the hit did no damage.
        RemainingRecentlyHitShieldsEffect = .5f;

        if ( BaseDamage > 0 )
        {
            Helper_CheckForAllegianceConsequencesFromDamage( false, FiringSystem );
            Helper_CheckForWithdrawTimerIncrease();
            //lose some progress in recharging. make sure the player doesnt skimp out on their config aspects
            {
                // The penalty applies only while regeneration progress is positive. Progress is
                // reset to 0, then 3 seconds' worth is subtracted. Example: max shield 500 gives
                // rate 5, so the counter becomes -15. Hits while it is already negative do not
                // stack, so the -12x floor is not reached from one hit.
                if ( RunningShieldRechargeCounter > 0 )
                {
                    float GetShieldRechargeRate = this.GetShieldRechargeRate();
                    if ( RunningShieldRechargeCounter > 0 ) RunningShieldRechargeCounter = 0;
                    RunningShieldRechargeCounter -= ( GetShieldRechargeRate*3 );
                    if ( RunningShieldRechargeCounter < ( -GetShieldRechargeRate*12 ) )
                        RunningShieldRechargeCounter = ( -GetShieldRechargeRate*12 );
                }
            }
        }

        // Emptied shields guarantee at least 3 seconds before a boost.
        if ( GetCurrentShieldStrength() <= 0 && RemainingShieldBoostCooldown < 3 )
            RemainingShieldBoostCooldown = 3;

        return BaseDamage;
    }

    /// <summary>
    /// Applies only to hits from player-side systems. A hit on a side friendly to the player has a
    /// 1 percent chance, or 40 percent on a kill, to turn every side friendly to the victim that is
    /// not yet hostile against the player. A hit on a neutral side has the same odds to turn only
    /// that side hostile.
    /// </summary>
    public void Helper_CheckForAllegianceConsequencesFromDamage( bool ShipDiedFromHit, ShipSystem FiringSystem )
    {
        if ( FiringSystem != null && FiringSystem.ParentShip.Side.IsPlayerSide )
        {
            if ( this.Side.GetIsFriendlyTowards( FiringSystem.ParentShip.Side ) )
            {
                int percent = 1;
                if ( ShipDiedFromHit ) percent = 40;

                if ( World.Instance.CombatRandom.Next( 0, 100 ) < percent )
                {
                    // Each turned side's race also records the betrayal influence, once per side.
                    Combat.DoForSides( delegate( CombatSide side )
                        {
                            if ( side.GetIsFriendlyTowards( this.Side ) &&
                                 !side.GetIsHostileTowards( FiringSystem.ParentShip.Side ) )
                            {
                                side.MakeHostileTo( FiringSystem.ParentShip.Side );
                                if ( FiringSystem.ParentShip.Side.IsPlayerSide )
                                    side.Race.GetData().State.ShiftInfluence
                                        ( InfluenceFactorType.BetrayedUsDuringCombat, 8, false );
                            }
                        } );
                }
            }
            else if ( this.Side.GetIsNeutralTowards( FiringSystem.ParentShip.Side ) )
            {
                int percent = 1;
                if ( ShipDiedFromHit ) percent = 40;

                if ( World.Instance.CombatRandom.Next( 0, 100 ) < percent )
                {
                    this.Side.MakeHostileTo( FiringSystem.ParentShip.Side );
                    if ( FiringSystem.ParentShip.Side.IsPlayerSide ) this.Side.Race.GetData().State.ShiftInfluence(
                        InfluenceFactorType.BrokeNeutralityDuringCombat, 5, false );
                }
            }
        }
    }
    #endregion

    #region process and draw
    /// <summary>
    /// Sets useHSV and nextHueShift for this ship's particles. Types that never hue-shift are
    /// skipped unless overridden. Team colouring applies only once action mode is chosen. In team
    /// mode, friendly non-player sides keep whatever hue shift they had before.
    /// </summary>
    public void SetHueVariables( bool OverridesNeverHueShifts )
    {
        if ( Design.TypeData.NeverHueShifts && !OverridesNeverHueShifts )
        {
            useHSV = false;
            return;
        }

        MinimapMode Mode = MinimapMode.Normal;
        if ( World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.HasOptedIntoActionMode ) Mode = Game.Instance.GameSettings.MinimapMode;

        switch ( Mode )
        {
            case MinimapMode.Normal:
                useHSV = true;
                if ( Side.IsPlayerSide )
                    nextHueShift = 0.35f;
                else
                {
                    // Ships with no creating race borrow a fixed race's hue.
                    if ( Design.CreatedByRace != RaceType.None )
                        nextHueShift = Design.CreatedByRace.GetData().ShipHueShift;
                    else
                        nextHueShift = RaceType.Acutian.GetData().ShipHueShift;
                }

                // A race with a negative hue shift disables recolouring in normal mode.
                if ( nextHueShift < 0 ) useHSV = false;
                break;
            case MinimapMode.ColorByTeams:
                useHSV = true;
                if ( Side.IsPlayerSide )
                    nextHueShift = 0.35f;
                else if ( Side.GetIsHostileTowardsPlayer() )
                    nextHueShift = RaceType.Boarine.GetData().ShipHueShift;
                else if ( Side.GetIsNeutralTowardsPlayer() )
                    nextHueShift = RaceType.Andor.GetData().ShipHueShift;
                break;
        }
    }

    public void PreloadAllImages()
    {
        Design.TypeData.PreloadAllImages();
    }
    public void RenderShip( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow )
    {
    }

    /// <summary>
    /// The shield divisor is floored at 1, so a shieldless ship shows a shield portion of 0.
    /// </summary>
    public void Helper_NonStaticRenderCombatTopCornerGUI( UnityRenderer R, bool flipX, int FlagshipIndex )
    {
        int MaxShieldStrength = GetMaxShieldStrength();
        if ( MaxShieldStrength < 1 ) MaxShieldStrength = 1; //never divide by 0
        Helper_RenderCombatTopCornerGUI( R, flipX, FlagshipIndex, Name,
                                         ( float )GetCurrentHullStrength()/GetMaxHullStrength(),
                                         ( float )GetCurrentShieldStrength()/MaxShieldStrength );
    }

    public static void Helper_RenderCombatTopCornerGUI( UnityRenderer R, bool flipX, int FlagshipIndex, string Name, float HullPortion, float ShieldPortion )
    {
    }

    public static void RenderHullAndShieldBar( UnityRenderer R, float HullPortion, float ShieldPortion,
                                               int FlagshipIndex, bool flipX, ZenmevelPoint backgroundTopLeft,
                                               int FlippedOffset, DrawLayer Layer )
    {
    }

    public void UpdateNonFixedAnimations()
    {
    }

    /// <summary>
    /// Every non-null system starts with 20 minutes of charge time recorded, and centerpiece ships
    /// get a random starting heading from the combat random stream.
    /// </summary>
    public void DoBeginningOfCombatLogic()
    {
        //weapon cooldown
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem thisSystem = Systems[i];
            if ( thisSystem == null ) continue;
            thisSystem.SecondsSpentChargingThisShot = 20*60; //const
        }

        if ( Design.TypeData.MayBeCenterpiece )
        {
            CurrentAngleRadians = World.Instance.CombatRandom.NextFloat( 0, Mat.TwoPIF );
        }
    }

    /// <summary>
    /// Each call removes one second of shadow cloak. The call that reaches zero uncloaks the ship.
    /// </summary>
    public void DoShipSecondLogic()
    {
        if ( ShadowCloakSeconds > 0 )
        {
            ShadowCloakSeconds--;
            if ( ShadowCloakSeconds <= 0 ) this.CloakingType = CloakingType.None;
        }
    }

    /// <summary>
    /// Advances the ship by EffectiveDeltaTime. Later stages depend on earlier ones: collisions are
    /// decided before the move, and a hard debris hit ends the step early. Cosmetic timers use
    /// non-sim time so they keep running at any sim speed.
    /// </summary>
    public void DoShipStepLogic( float EffectiveDeltaTime )
    {
        LastActualDX = 0;
        LastActualDY = 0;

        // Fade-in uses up step time first, and only the remainder drives shield timers and system
        // steps. Example: a 0.1 second step with 0.04 fade left leaves 0.06; a step shorter than
        // the fade leaves 0, so systems do not step.
        float secondsLeftToUseInMovement = EffectiveDeltaTime;
        if ( RemainingFadeInTime > 0 )
        {
            float fadeInTimeUsed = RemainingFadeInTime;
            if ( fadeInTimeUsed > EffectiveDeltaTime ) fadeInTimeUsed = EffectiveDeltaTime;

            RemainingFadeInTime -= fadeInTimeUsed;
            secondsLeftToUseInMovement -= fadeInTimeUsed;
        }

        for ( int i = 0; i < TemporaryModifiers.Count; i++ )
        {
            TemporaryModifierEntry entry = TemporaryModifiers[i];
            entry.RemainingSeconds -= EffectiveDeltaTime;
            // Decrementing i after RemoveAt keeps the entry that slides into this slot from being
            // skipped.
            if ( entry.RemainingSeconds <= 0 ) TemporaryModifiers.RemoveAt( i-- );
        }

        if ( Design.TypeData.MaxShieldStrengthMultiplier > 0 )
        {
            if ( RemainingShieldBoostCooldown > 0 )
            {
                RemainingShieldBoostCooldown -= secondsLeftToUseInMovement;
                if ( RemainingShieldBoostCooldown <= 0 ) RemainingShieldBoostCooldown = 0;
            }
            if ( RemainingRecentlyHitShieldsEffect > 0 )
            {
                RemainingRecentlyHitShieldsEffect -= secondsLeftToUseInMovement;
                if ( RemainingRecentlyHitShieldsEffect <= 0 ) RemainingRecentlyHitShieldsEffect = 0;
            }
        }

        // Constant-rotation types spin by RotationSpeed times delta and wrap at 2 pi, which also
        // gives them a non-negative heading.
        if ( Design.TypeData.RotationSpeed != 0 )
        {
            CurrentAngleRadians += ( Design.TypeData.RotationSpeed*EffectiveDeltaTime );
            if ( CurrentAngleRadians >= Mat.TwoPID ) CurrentAngleRadians -= Mat.TwoPID;
        }


        // Deployment charging pauses for wandering flocks and during an EMP, and the player's ship
        // loses its charge while withdrawing.
        if ( Design.TypeData.DeploySpeedMultiplier > 0 && this.Flock.Behavior != FlockBehaviorType.Wanderer &&
             Combat.EMPSecondsRemaining <= 0 )
        {
            if ( Combat.IsPlayerWithdrawing && this == Combat.PlayerShip )
                TimeSpentChargingDeployment = 0;
            else
            {
                Squadron squadronToDeploy = GetSquadronBeingDeployed();
                if ( squadronToDeploy != null )
                {
                    // The charge needed is 64 times the squadron type's DeployTanks. Example: 3
                    // tanks need 192; at 0.05 seconds per step with all multipliers at 2 and 1,
                    // charge grows 0.1 per step, so deployment takes 1920 steps.
                    float timeToCharge = 64*squadronToDeploy.Type.GetData().DeployTanks;
                    if ( timeToCharge > 0 )
                    {
                        float seconds = ( EffectiveDeltaTime*Design.TypeData.DeploySpeedMultiplier*
                                          squadronToDeploy.GetDeploymentSpeedMulitplier() );
                        // Opportunistic sides charge at 30 percent speed.
                        if ( Side.IsOpportunisticSide ) seconds *= 0.3f; //on this side, force balance
                        TimeSpentChargingDeployment += seconds*Side.CalculateSpawningMultiplierFromActiveFlocks();

                        if ( TimeSpentChargingDeployment >= timeToCharge )
                        {
                            DeploySquadron( squadronToDeploy, false );
                            // Overflow carries into the next squadron instead of being lost.
                            TimeSpentChargingDeployment -= timeToCharge;
                            if ( TimeSpentChargingDeployment < 0 ) TimeSpentChargingDeployment = 0;
                        }
                    }
                }
            }
        }

        // Non-sim time drives the animator, cone pulse and ring spin, so these keep moving
        // independently of combat time scaling.
        float nonSimTime = World.Instance.GetGameDeltaTime( false );
        if ( LitAnimator != null ) LitAnimator.UpdateNonSim( nonSimTime );

        if ( Game.Instance.GameSettings.ReduceVisualStimulation )
        {
            FiringConeOpacity = 1.0f;
        }
        else if ( this.FiringConeOpacityIsCountingUp )
        {
            FiringConeOpacity += nonSimTime;
            if ( FiringConeOpacity >= 1.0f )
            {
                FiringConeOpacity = 1.0f;
                this.FiringConeOpacityIsCountingUp = false;
            }
        }
        else
        {
            FiringConeOpacity -= nonSimTime;
            if ( FiringConeOpacity <= 0.25f )
            {
                FiringConeOpacity = 0.25f;
                this.FiringConeOpacityIsCountingUp = true;
            }
        }

        UnderlyingRingrotationDegrees += nonSimTime*6;
        if ( UnderlyingRingrotationDegrees >= 360 ) UnderlyingRingrotationDegrees -= 360;

        // Shield recharge uses the full step, not the time left after fade-in.
        DoShieldChargeLogic( EffectiveDeltaTime );

        // An uncaptured powerup gets no movement time, so its systems do not step.
        if ( Design.TypeData.IsPowerup && !IsCaptured )
        {
            secondsLeftToUseInMovement = 0;
        }

        if ( secondsLeftToUseInMovement > 0 )
        {
            for ( int i = 0; i < Systems.Count; i++ )
            {
                Systems[i].DoSystemStep( secondsLeftToUseInMovement );
            }
        }


        // A ramming ship and each live, touching, non-immune, uncloaked ship both take damage
        // equal to the smaller of their current hulls. Modifiers are bypassed. Example: 300
        // against 120 destroys the target and leaves the rammer at 180.
        if ( Design.TypeData.RamsOtherShips && !GetHasBeenDestroyed() )
        {
            Combat.DoForShips( delegate( Ship ship )
                {
                    if ( ship == this ) return;
                    if ( ship.GetHasBeenDestroyed() ) return;
                    if ( ship.GetDistanceTo( this, false ) >
                         this.Design.TypeData.CollisionRadiusShot + ship.Design.TypeData.CollisionRadiusShot ) return;
                    if ( ship.Design.TypeData.ImmuneToAllDamage ) return;
                    if ( ship.CloakingType == CloakingType.Shadow ) return;

                    int Damage = Math.Min( this.GetCurrentHullStrength(), ship.GetCurrentHullStrength() );
                    ship.TakeDamage( Damage, null, true );
                    this.TakeDamage( Damage, null, true );
                } );
        }

        // The search stops at the first debris contact. A ship with steering disabled that touches
        // debris destroys it and itself; a steerable ship is only marked as slowed.
        IsInContactWithDebris = false;
        if ( !GetIsImmuneToDebris() )
        {
            Debris collidedHardWithDebris = null;
            Combat.DoForDebris( delegate( Debris debris )
                {
                    if ( IsInContactWithDebris ) return;
                    if ( collidedHardWithDebris != null ) return;


                    int collisionThreshold = Design.TypeData.CollisionRadiusShot + debris.TypeData.Radius;
                    if ( Mat.ApproxDistanceBetweenPointsFast( WorldLocation, debris.WorldLocation, collisionThreshold ) <=
                         collisionThreshold )
                    {
                        if ( GetIsSteeringDisabled() )
                        {
                            collidedHardWithDebris = debris;
                        }
                        else
                        {
                            IsInContactWithDebris = true;
                        }
                    }
                } );
            if ( collidedHardWithDebris != null )
            {
                Combat.DebrisObjects.Remove( collidedHardWithDebris );
                Game.Instance.DoStandardDebrisDrop( ZenmevelPoint.FromUnityVector2(collidedHardWithDebris.WorldLocation), collidedHardWithDebris.TypeData.Image, false, true, false, Mat.RadiansToDegrees( (float)collidedHardWithDebris.CurrentAngleRadians ) );
                // The huge value is clamped to the remaining hull. Without DisallowModifiers an
                // immune or shadow-cloaked ship survives. Returning skips the move for this step.
                TakeDamage( 999999999, null );
                return;
            }
        }

        // A meteor that reaches the debris despawn radius from the combat centre destroys itself,
        // bypassing immunities.
        if ( Design.TypeData.IsMeteor )
        {
            if ( Mat.ApproxDistanceBetweenPointsFast( WorldLocation, Configuration.CombatCenter.ToVector2(),
                                                      Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius() ) >=
                 Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius() )
                TakeDamage( 999999999, null, true );
        }

        //this is the actual move step down here, after the collisions have been decided down above
        if ( Design.TypeData.TurretWithSeedingFrequency <= 0 && GetSpeed() > 0 )
        {
            #region move to flock target
            // Movement below runs only for non-turret types with positive speed. An active order
            // keeps the flock moving while the flock must stay in motion or this ship is not yet
            // in position; otherwise the ship stops.
            FlockOrder CurrentValidOrder = Flock.GetCurrentValidOrder();

            bool setSpeedToZero = false;
            if (CurrentValidOrder != null && (Flock.GetShouldStayInMotion() || !GetIsInOrderedPosition( CurrentValidOrder )))
            {
                switch ( CurrentValidOrder.TypeData.Type )
                {
                    case FlockOrderType.Move:
                        Flock.CombatDestination = CurrentValidOrder.RelatedPoint;
                        Flock.CombatTargetID = -1;
                        break;
                    case FlockOrderType.Attack:
                        Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                        Flock.CombatTargetID = CurrentValidOrder.RelatedShipID;
                        break;
                }
            }
            else
            {
                //nothing to do, so clear out destinations
                if (CurrentValidOrder == null || !GetMustTravelAtMaxSpeed())
                {
                    // With an order active and MustTravelAtMaxSpeed set, this branch is skipped
                    // and the ship keeps its course. Otherwise it clears its destination and
                    // zeroes its motion, and the target id is cleared only when there is no order
                    // at all.
                    Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                    if (CurrentValidOrder == null)
                    {
                        //only clear it out if there is no order running
                        Flock.CombatTargetID = -1;
                    }
                    setSpeedToZero = true;
                    CurrentVector.x = 0;
                    CurrentVector.y = 0;
                    LastEffectiveSpeed = 0;
                } //otherwise, continue to move in the current aiming direction
            }

            Ship targetShip = null;
            if ( Flock.CombatTargetID >= 0 ) targetShip = Combat.GetShipByID( Flock.CombatTargetID );
            // Ships under any cloak are ignored as chase targets.
            if (targetShip != null && targetShip.CloakingType != CloakingType.None) targetShip = null;

            if ( targetShip != null )
            {
                Flock.CombatDestination = ZenmevelPoint.FromUnityVector2( targetShip.WorldLocation );

                // Only steerable armed ships that are not forced to full speed hold at range. For
                // strafing types, only the flock lead does.
                if ( Systems.Count > 0 && !GetIsSteeringDisabled() && !GetMustTravelAtMaxSpeed() )
                {
                    if ( Design.TypeData.StrafingTime <= 0 ||
                         this == this.Flock.GetLeadShip() ) //only the lead ship does long-form strafing
                    {
                        //if it can shoot the target and is close enough, stop
                        int GetAttackRange = Systems[0].GetAttackRange( false );
                        // Holding range is 90 percent of the first system's attack range. Example:
                        // range 1000 stops within 900.
                        int stopThreshold = Mathf.RoundToInt( GetAttackRange * 0.9f);
                        if ( Mat.ApproxDistanceBetweenPointsFast( WorldLocation, this.Flock.CombatDestination.ToVector2(),
                                                                  stopThreshold ) <= stopThreshold )
                        {
                            Flock.CombatDestination = ZenmevelPoint.ZeroZeroPoint;
                            setSpeedToZero = true;

                            // Strafing types keep flying straight through the target for
                            // StrafingTime seconds instead of stopping.
                            if ( Design.TypeData.StrafingTime > 0 ) //no instant stop
                            {
                                RemainingStrafingTime = Design.TypeData.StrafingTime;
                            }
                            else
                            {
                                //instant stop
                                CurrentVector.x = 0;
                                CurrentVector.y = 0;
                                LastEffectiveSpeed = 0;
                            }
                        }
                        else
                        {
                            // Out of range, the ship aims for a point on the attack-range circle
                            // around the target at an angle fixed by the two ids, so it does not
                            // change approach angle every step.
                            anglePickingRandom.ReinitializeWithSeed( PrimaryKeyID + targetShip.PrimaryKeyID );
                            int offsetAngle = anglePickingRandom.Next( 0, 360 );

                            Flock.CombatDestination = Mat.GetPointFromCircleCenterD( this.Flock.CombatDestination, GetAttackRange, offsetAngle );
                        }
                    }
                }
            }

            Vector2 pointToMoveFor = Flock.CombatDestination.ToVector2();

            #region offset adjustment if we have individual offset requirements due to formation type
            bool isAbsoluteOffset;
            // Formation offsets either replace the destination when absolute or shift it when
            // relative.
            ZenmevelPoint selfOffset = this.Flock.GetOffsetFor( this, CurrentValidOrder, out isAbsoluteOffset );
            if ( isAbsoluteOffset )
            {
                pointToMoveFor = selfOffset.ToVector2();
            }
            else
            {
                pointToMoveFor.x += selfOffset.X;
                pointToMoveFor.y += selfOffset.Y;
            }
            #endregion

            #region Strafe override
            if ( RemainingStrafingTime > 0 )
            {
                // Strafing overrides any stop decision and aims at a point 100 units ahead along
                // the current heading, so the ship holds its course.
                setSpeedToZero = false;
                RemainingStrafingTime -= EffectiveDeltaTime;
                //strafe mode
                pointToMoveFor =
                    Mat.GetPointFromCircleCenterD( ZenmevelPoint.FromUnityVector2( this.WorldLocation ), 100d, this.CurrentAngleRadians ).ToVector2();
            }
            #endregion

            #region The calculations on how to move toward the point that was just figured out
            if ( !setSpeedToZero )
            {
                #region Speed

                double attemptedSpeed = GetSpeed();

                // Ships far from their point get a speed boost equal to distance over the boost
                // factor, capped, then scaled by the turning multiplier. Example: factor 400,
                // floor 600, max 3, distance 1000 and turning 0.8 give 2.5 times 0.8, which is 2
                // times speed. Distances under the floor, or ratios of 1 or less, get no boost.
                if ( RemainingStrafingTime <= 0 && Design.TypeData.SpeedBoostByDistanceFactor > 0 &&
                     CurrentTurningVelocityMultiplier >= .5f )
                {
                    float distance = Mat.VeryBasicWrongRange( WorldLocation, pointToMoveFor );
                    if ( distance >= Design.TypeData.SpeedBoostByDistanceFactorFloor )
                    {
                        float speedFactor = distance/Design.TypeData.SpeedBoostByDistanceFactor;
                        if ( speedFactor > 1 )
                        {
                            if ( speedFactor > Design.TypeData.SpeedBoostByDistanceFactorMax )
                                speedFactor = Design.TypeData.SpeedBoostByDistanceFactorMax;
                            attemptedSpeed *= speedFactor*CurrentTurningVelocityMultiplier;
                        }
                    }
                }

                // Only the vertical part of motion is affected by gravity. The weight is 1 for
                // straight up or down, 1 - 0.5|x|/|y| when mostly vertical, 0.5|y|/|x| when mostly
                // horizontal, and 0.5 on a diagonal. Example: vector (30, 60) weighs 0.75 and (60,
                // 30) weighs 0.25.
                if  ( Combat.Location.GetData().GravWellIntensity > 0 && this.CurrentVector.y != 0 )
                {
                    float GetGravityModifierFor = Combat.GetGravityModifierFor( true, this.CurrentVector.y < 0 );
                    if  ( this.CurrentVector.x == 0 )
                        attemptedSpeed *= 1 + GetGravityModifierFor;
                    else
                    {
                        float factor;
                        if  ( Mathf.Abs( this.CurrentVector.y ) > Mathf.Abs( this.CurrentVector.x ) )
                            factor = 1 - 0.5f * (Mathf.Abs( this.CurrentVector.x )/Mathf.Abs( this.CurrentVector.y ));
                        else if  ( Mathf.Abs( this.CurrentVector.y ) < Mathf.Abs( this.CurrentVector.x ) )
                            factor = 0.5f * (Mathf.Abs( this.CurrentVector.y )/Mathf.Abs( this.CurrentVector.x ));
                        else
                            factor = 0.5f;
                        attemptedSpeed *= 1 + GetGravityModifierFor * factor;
                    }
                }
                if ( IsInContactWithDebris )
                {
                    if ( Design.TypeData.IsFlagshipType )
                        attemptedSpeed /= 2; //flagships get hurt less by debris, making them slightly more powerful in combat, which they should be
                    else
                        attemptedSpeed /= 4;
                }


                // Velocity can rise by at most MaxAcceleration times delta per step. Ships with
                // steering disabled, other than meteors, get no acceleration at all.
                double trueSpeed = this.CurrentVelocity;
                if ( !this.GetIsSteeringDisabled() || this.Design.TypeData.IsMeteor )
                    trueSpeed += Design.TypeData.MaxAcceleration*EffectiveDeltaTime;

                double veryBasicRange = Mat.VeryBasicWrongRange( WorldLocation, pointToMoveFor );
                if ( attemptedSpeed >= trueSpeed )
                {
                    attemptedSpeed = trueSpeed;
                }
                else if ( veryBasicRange < ( attemptedSpeed * 0.25D ) && !GetIsSteeringDisabled() && !GetMustTravelAtMaxSpeed() )
                {
                    // Near the point, speed eases off linearly toward 10 percent. Example:
                    // attempted 400 with range 50 gives ratio 0.5 and factor 0.55, so speed 220.
                    attemptedSpeed *=
                        0.1 + ( 0.9 * ( veryBasicRange/( attemptedSpeed*0.25 ) ) );
                }

                if ( this == World.Instance.CurrentCombat.PlayerShip  )
                {
                    attemptedSpeed *= World.Instance.CurrentPlayerFlagshipSpeedMultiplierSimBreaking;
                }
                
                // The 20 floor is applied after all scaling, so a moving ship never drops below 20
                // even when it starts from rest.
                if ( attemptedSpeed < 20 ) attemptedSpeed = 20;

                this.CurrentVelocity = ( float )attemptedSpeed;
                #endregion

                #region Distance
                double distanceMultiplier = 1;
                {
                    double maxDistanceForTimePeriod = attemptedSpeed * EffectiveDeltaTime;

                    double falloff = 1;

                    double angleToPoint = Mat.AngleBetweenPointsRadiansDoubleAdjusted( WorldLocation.x,
                                                                                       WorldLocation.y, pointToMoveFor.x,
                                                                                       pointToMoveFor.y );

                    double trueAngle;

                    //this should only be the case with strafing, or in and out of combat
                    if ( CurrentAngleRadians < 0 )
                    {
                        // A ship without a heading snaps straight to the point, and its turning
                        // slowdown is reset.
                        trueAngle = Mat.SetAngleAndEnsureWithinRange( angleToPoint, Mat.TwoPID );
                        CurrentTurningVelocityMultiplier = 1;
                    }
                    else if ( GetIsSteeringDisabled() )
                    {
                        trueAngle = Mat.SetAngleAndEnsureWithinRange( CurrentAngleRadians, Mat.TwoPID );
                    }
                    else
                    {
                        // Measures the turn in both directions around the circle and takes the
                        // shorter. Example: heading 0.2 toward 6.0 gives 5.8 one way and 0.483 the
                        // other. goRight ends false, so a cap of 0.15 turns the ship to 0.05,
                        // through zero.
                        double twoPi = Mat.TwoPID;
                        double changeToGoLeft;
                        if ( CurrentAngleRadians <= angleToPoint )
                            changeToGoLeft = angleToPoint - CurrentAngleRadians;
                        else
                            changeToGoLeft = twoPi - CurrentAngleRadians + angleToPoint;
                        double changeToGoRight;
                        if ( CurrentAngleRadians >= angleToPoint )
                            changeToGoRight = CurrentAngleRadians - angleToPoint;
                        else
                            changeToGoRight = CurrentAngleRadians + ( twoPi - angleToPoint );
                        bool goRight = changeToGoLeft <= changeToGoRight;

                        double change = goRight ? changeToGoLeft : changeToGoRight;

                        double radsCanTravelInThisCycle = Design.TypeData.MaxAngularVelocityRadiansPerSecond;
                        // The player's ship may turn a full circle per second regardless of
                        // design.
                        if ( World.Instance.CurrentCombat != null && this == World.Instance.CurrentCombat.PlayerShip ) radsCanTravelInThisCycle= Mat.TwoPIF;
                        radsCanTravelInThisCycle *= EffectiveDeltaTime*falloff;
                        double radsWillActuallyTravelInThisCycle = change;
                        if ( radsWillActuallyTravelInThisCycle >= 0 )
                        {
                            if ( radsWillActuallyTravelInThisCycle > radsCanTravelInThisCycle )
                                radsWillActuallyTravelInThisCycle = radsCanTravelInThisCycle;
                        }
                        else
                        {
                            if ( -radsWillActuallyTravelInThisCycle > radsCanTravelInThisCycle )
                                radsWillActuallyTravelInThisCycle = -radsCanTravelInThisCycle;
                        }
                        if ( !goRight ) radsWillActuallyTravelInThisCycle = -radsWillActuallyTravelInThisCycle;

                        trueAngle = Mat.SetAngleAndEnsureWithinRange( CurrentAngleRadians + radsWillActuallyTravelInThisCycle, twoPi );

                       // The slowdown target falls linearly from 1 at no angle to a floor at a
                       // quarter turn or more. The floor is 0.25 when chasing a ship and 0.1
                       // otherwise. Example: pi/4 off while chasing gives 1 - 0.75 times 0.5,
                       // which is 0.625.
                       if( !GetMustTravelAtMaxSpeed() )
                       {
                        double relativeAngularDistance = Math.Abs( change );

                        double speedMultiplier;

                        double minSpeedMultiplierAtMaxAngularDistance = targetShip != null ? 0.25 : 0.1;

                        if ( relativeAngularDistance >= Math.PI / 2 )
                        {
                            speedMultiplier = minSpeedMultiplierAtMaxAngularDistance; //max relative distance is a quarter turn, and speed cannot fall below that
                        }
                        else if ( relativeAngularDistance <= 0 )
                        {
                            speedMultiplier = 1; //if there's no angular distance, full speed
                            CurrentTurningVelocityMultiplier = 1;
                        }
                        else
                        {
                            speedMultiplier =
                                (float)( 1 - ( ( 1 - minSpeedMultiplierAtMaxAngularDistance ) *
                                               ( relativeAngularDistance/( Math.PI / 2 ) ) ) );
                        }

                        // Slowing is gradual, at 0.1 per second, so a drop from 1 to 0.25 takes
                        // 7.5 seconds, but recovery to a higher target is immediate.
                        if ( CurrentTurningVelocityMultiplier > speedMultiplier )
                        {
                            CurrentTurningVelocityMultiplier -= ( 0.1f*EffectiveDeltaTime );
                            if ( CurrentTurningVelocityMultiplier < speedMultiplier )
                                CurrentTurningVelocityMultiplier = speedMultiplier;
                        }
                        else
                        {
                            CurrentTurningVelocityMultiplier = speedMultiplier;
                        }
                        if ( CurrentTurningVelocityMultiplier > 1 ) CurrentTurningVelocityMultiplier = 1;

                        maxDistanceForTimePeriod *= CurrentTurningVelocityMultiplier;
                       }
                    }

                    double dx = Math.Cos( trueAngle )*maxDistanceForTimePeriod;
                    double dy = Math.Sin( trueAngle )*maxDistanceForTimePeriod;

                    CurrentAngleRadians = trueAngle;

                    Vector2 oldWorldLocation = WorldLocation;

                    #region Do the step here
                    SetWorldLocation(WorldLocation.x + (float)dx,
                                     WorldLocation.y + (float)dy);
                    #endregion

                    // The stored vector and effective speed are per second, and TakeDamage's
                    // deflection reads LastEffectiveSpeed.
                    this.CurrentVector.x = ( float )dx/EffectiveDeltaTime;
                    this.CurrentVector.y = ( float )dy/EffectiveDeltaTime;
                    this.LastEffectiveSpeed = ( float )maxDistanceForTimePeriod/EffectiveDeltaTime;
                    LastActualDX = ( float )dx;
                    LastActualDY = ( float )dy;

                    if ( !this.GetIsSteeringDisabled() ) this.EmitOnMovementParticleEffects();
                }
                #endregion
            }
            #endregion

            #endregion
        }
        // A wandering spy probe in a delivery-style smuggling run alerts its race once, when the
        // player's ship comes within alert radius. Every flock of the probe's side then becomes an
        // attacker.
        if ( Design.TypeData.Type == ShipType.SpyProbe && Flock.Behavior == FlockBehaviorType.Wanderer && Combat.Scenario.GetData().IsDeliveryStyleSmugglingRun )
        {
            int alertRadius = GetAlertRadius();
            int distance = GetDistanceTo( Combat.PlayerShip, false );
            if ( distance <= alertRadius && !Combat.RacesAlerted.Contains( Side.Race ) )
            {
                Combat.RacesAlerted.Add( Side.Race );
                Side.DoForFlocks( delegate( Flock flock )
                    {
                        flock.Behavior = FlockBehaviorType.Attacker;
                    } );
            }
        }
    }

    /// <summary>
    /// Each of these three queries walks every design and temporary modifier. The foundIt flag only
    /// skips work inside the delegate, since the walk cannot be stopped early.
    /// </summary>
    public bool GetIsImmuneToDebris()
    {
        bool foundIt = false;
        DoForModifiers( delegate( ShipModifierTypeData modifier )
            {
                if ( foundIt ) return;
                if ( modifier.EffectType != ShipModifierEffectType.ObstacleEvasion ) return;

                foundIt = true;
            } );
        return foundIt;
    }
    public bool GetIsSteeringDisabled()
    {
        // A meteor counts as unsteerable once it has any heading.
        if ( Design.TypeData.IsMeteor && CurrentAngleRadians >= 0 ) return true;

        bool foundIt = false;
        DoForModifiers( delegate( ShipModifierTypeData modifier )
            {
                if ( foundIt ) return;
                if ( modifier.EffectType != ShipModifierEffectType.DisableSteering ) return;

                foundIt = true;
            } );
        return foundIt;
    }
    public bool GetMustTravelAtMaxSpeed()
    {
        bool foundIt = false;
        DoForModifiers( delegate( ShipModifierTypeData modifier )
            {
                if ( foundIt ) return;
                if ( modifier.EffectType != ShipModifierEffectType.MustTravelAtMaxSpeed ) return;

                foundIt = true;
            } );
        return foundIt;
    }
    #endregion

    #region shields
    /// <summary>
    /// Shields regenerate 1 percent of max per second. Example: max 500 gives 5 per second.
    /// </summary>
    public float GetShieldRechargeRate()
    {
        float returnMe = GetMaxShieldStrength()*0.01f;

        return returnMe;
    }

    /// <summary>
    /// Returns the first reason a boost is blocked, or Unknown when nothing blocks it. Each live
    /// check is followed by a check of a Result made elsewhere, so a reason recorded by another
    /// process blocks the boost even if the local state now disagrees.
    /// </summary>
    public AbilityUseResultType GetCanDoShieldBoost( AbilityUseResult Result )
    {
        if ( GetShieldRechargeRate() <= 0 ) return AbilityUseResultType.ShipHasNoShieldRegen;
        if ( Result != null && !Result.IsBeingGeneratedByThisProcess &&
             Result.ResultType == AbilityUseResultType.ShipHasNoShieldRegen )
            return AbilityUseResultType.ShipHasNoShieldRegen;

        if ( RemainingShieldBoostCooldown > 0 ) return AbilityUseResultType.ShipIsStillOnShieldBoostCooldown;
        if ( Result != null && !Result.IsBeingGeneratedByThisProcess &&
             Result.ResultType == AbilityUseResultType.ShipIsStillOnShieldBoostCooldown )
            return AbilityUseResultType.ShipIsStillOnShieldBoostCooldown;

        if ( GetCurrentShieldStrength() >= GetMaxShieldStrength() ) return AbilityUseResultType.ShipIsAlreadyAtMaxShields;
        if ( Result != null && !Result.IsBeingGeneratedByThisProcess &&
             Result.ResultType == AbilityUseResultType.ShipIsAlreadyAtMaxShields )
            return AbilityUseResultType.ShipIsAlreadyAtMaxShields;

        return AbilityUseResultType.Unknown;
    }

    public void DoShieldChargeLogic( float EffectiveDeltaTime )
    {
        //do not factor this out into only process if there is a weapon. forcefields is a great testable example of why


        float secondsLeftToUseInMovement = EffectiveDeltaTime;
        // A zero or negative step changes nothing.
        if ( secondsLeftToUseInMovement <= 0 ) return;

        //this increases by the shield max * 0.01 per second
        RunningShieldRechargeCounter += GetShieldRechargeRate()*secondsLeftToUseInMovement;


        // Only whole points are restored, and the remainder stays in the counter. Example: rate 5
        // at 0.05 seconds per step adds 0.25 per step, restoring one point every fourth step. Each
        // restored point resets the boost cooldown to 2 seconds.
        if ( RunningShieldRechargeCounter >= 1 )
        {
            int RemoveThisRound = Mathf.FloorToInt( RunningShieldRechargeCounter );
            this.ShieldStrengthLost -= RemoveThisRound;
            if ( this.ShieldStrengthLost < 0 ) this.ShieldStrengthLost = 0;

            this.RunningShieldRechargeCounter -= RemoveThisRound;
            this.RemainingShieldBoostCooldown = 2;
            string[] PoolToChooseFrom;

            // The player pool is used for the player side, or whenever no enemy pool is
            // configured.
            if ( Configuration.EnemyBoostShieldsSounds == null || this.Side.IsPlayerSide )
                PoolToChooseFrom = Configuration.PlayerBoostShieldsSounds;
            else
                PoolToChooseFrom = Configuration.EnemyBoostShieldsSounds;

            if ( PoolToChooseFrom != null )
            {
                string soundKey = PoolToChooseFrom[Configuration.PermanentRandom.Next( 0, PoolToChooseFrom.Length )];
                if ( soundKey != string.Empty ) Game.Instance.PlaySound( soundKey,
                                                                         Combat.GetContextualSoundMultiplier(
                                                                             WorldLocation, this.Side.IsPlayerSide,
                                                                             this == World.Instance.CurrentCombat.PlayerShip ) );
            }
        }
    }
    #endregion

    #region helper methods
    private ShipSystem GetSystemOfType( ShipSystemType shipSystemType )
    {
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem system = Systems[i];
            if ( system.TypeData.Type != shipSystemType ) continue;

            return system;
        }
        return null;
    }



    public void DoNonWeaponCooldownLogic( float EffectiveDeltaTime )
    {
    }

    public bool GetMayBeTargeted()
    {
        if ( RemainingFadeInTime > 0 ) return false;

        return true;
    }

    /// <summary>
    /// Only the first offset list is used. An empty table or empty list gives the zero point, and
    /// otherwise a random offset is drawn from the combat random stream. The two methods below work
    /// the same way.
    /// </summary>
    public ZenmevelPoint GetRandomDroneBayOffset()
    {
        if ( Design.TypeData.DroneBayOffsets.Count <= 0 ) return ZenmevelPoint.ZeroZeroPoint;

        List<ZenmevelPoint> cachedOffsetsForCount = Design.TypeData.DroneBayOffsets[0];

            if ( cachedOffsetsForCount.Count <= 0 ) return ZenmevelPoint.ZeroZeroPoint;

            return cachedOffsetsForCount[World.Instance.CombatRandom.Next( 0, cachedOffsetsForCount.Count )];
    }

    public ZenmevelPoint GetRandomDirectFireOffset()
    {
        if ( Design.TypeData.DirectFireOffsets.Count <= 0 ) return ZenmevelPoint.ZeroZeroPoint;

        List<ZenmevelPoint> cachedOffsetsForCount = Design.TypeData.DirectFireOffsets[0];

        if ( cachedOffsetsForCount.Count <= 0 ) return ZenmevelPoint.ZeroZeroPoint;

        return cachedOffsetsForCount[World.Instance.CombatRandom.Next( 0, cachedOffsetsForCount.Count )];
    }

    public ZenmevelPoint GetRandomShootableOffset()
    {
        if ( Design.TypeData.ShootableOffsets.Count <= 0 ) return ZenmevelPoint.ZeroZeroPoint;

        List<ZenmevelPoint> cachedOffsetsForCount = Design.TypeData.ShootableOffsets[0];

        if ( cachedOffsetsForCount.Count <= 0 ) return ZenmevelPoint.ZeroZeroPoint;

        ZenmevelPoint returnMe = cachedOffsetsForCount[World.Instance.CombatRandom.Next( 0, cachedOffsetsForCount.Count )];
        return returnMe;
    }
    #endregion

    #region particles

    /// <summary>
    /// Carried between calls and shared by every movement profile of this ship through ref, so the
    /// profiles read and advance one accumulated time.
    /// </summary>
    float accumulatedOnMovementSeconds = 0;
    /// <summary>
    /// Emits contrail effects after each move. It is skipped when contrails are disabled or during
    /// balance export. Relative profiles spawn at an offset from the entity; the others spawn at
    /// the rounded world position.
    /// </summary>
    private void EmitOnMovementParticleEffects()
    {
        if ( Game.Instance.GameSettings.DisableContrails ) return;
        if ( World.Instance.IsBalanceExport ) return;

        {
            if ( Design.TypeData.OnMovementNonSimEffectSpawningProfiles != null )
            {
                int dx = 0;
                this.SetHueVariables( false );
                float gameDeltaTime = World.Instance.GetGameDeltaTime( true );
                accumulatedOnMovementSeconds += gameDeltaTime;
                for ( int i = 0;
                      i < Design.TypeData.OnMovementNonSimEffectSpawningProfiles.Count;
                      i++ )
                {
                    NonSimEffectSpawningProfile entity = Design.TypeData.OnMovementNonSimEffectSpawningProfiles[i];
                    if ( entity.ShouldStayRelativeToEntity )
                        entity.CreateEffect( null, 
                                             ZenmevelPoint.Create( dx, 0 ),
                                             0, 0, ref accumulatedOnMovementSeconds, true, useHSV, this.nextHueShift,
                                             gameDeltaTime );
                    else
                        entity.CreateEffect( null,
                                             ZenmevelPoint.Create(
                                                 Mathf.RoundToInt( this.WorldLocation.x ) + dx,
                                                 Mathf.RoundToInt( this.WorldLocation.y ) ),
                                             0, 0, ref accumulatedOnMovementSeconds, false, useHSV,
                                             this.nextHueShift,
                                             gameDeltaTime );
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Constellations store ship ids. The ship leaves its current constellation, if any, and joins
    /// Other; a null Other just unassigns it.
    /// </summary>
    public void SwitchConstellationAssignmentTo( Constellation Other)
    {
        Constellation mine = GetAssignedConstellation();
        if ( mine != null )
            mine.AssignedFlagshipIDs.Remove( PrimaryKeyID );
        if (Other != null)
            Other.AssignedFlagshipIDs.Add( PrimaryKeyID );
    }

    /// <summary>
    /// Returns the first constellation listing this id, or null.
    /// </summary>
    public Constellation GetAssignedConstellation()
    {
        for ( int i = 0; i < Combat.Constellations.Count; i++ )
        {
            Constellation thisConstellation = Combat.Constellations[i];

            if ( thisConstellation.AssignedFlagshipIDs.Contains( PrimaryKeyID ))
                return thisConstellation;
        }
        return null;
    }

    /// <summary>
    /// The null check makes the first candidate win regardless of the starting distance of 0, and
    /// ties keep the earlier ship. The three methods below differ only in which relation picks
    /// candidates.
    /// </summary>
    public Ship GetNearestFriendlyCenterpiece()
    {
        int closestDistance = 0;
        Ship closestShip = null;
        this.Side.DoForShipsIAmFriendlyTowards( delegate( Ship drone )
            {
                if ( !drone.Design.TypeData.MayBeCenterpiece ) return;

                int GetDistanceTo = this.GetDistanceTo( drone, false );
                if ( closestShip != null && GetDistanceTo >= closestDistance ) return;

                closestShip = drone;
                closestDistance = GetDistanceTo;
            } );
        return closestShip;
    }
    public Ship GetNearestNeutralCenterpiece()
    {
        int closestDistance = 0;
        Ship closestShip = null;
        this.Side.DoForShipsIAmNeutralTowards( delegate( Ship drone )
            {
                if ( !drone.Design.TypeData.MayBeCenterpiece ) return;

                int GetDistanceTo = this.GetDistanceTo( drone, false );
                if ( closestShip != null && GetDistanceTo >= closestDistance ) return;

                closestShip = drone;
                closestDistance = GetDistanceTo;
            } );
        return closestShip;
    }
    public Ship GetNearestCenterpieceIAmHostileTowards()
    {
        int closestDistance = 0;
        Ship closestShip = null;
        this.Side.DoForShipsIAmHostileTowards( delegate( Ship drone )
            {
                if ( !drone.Design.TypeData.MayBeCenterpiece ) return;

                int GetDistanceTo = this.GetDistanceTo( drone, false );
                if ( closestShip != null && GetDistanceTo >= closestDistance ) return;

                closestShip = drone;
                closestDistance = GetDistanceTo;
            } );
        return closestShip;
    }

    public Ship GetNearestCenterpieceHostileTowardsMe()
    {
        int closestDistance = 0;
        Ship closestShip = null;
        this.Side.DoForShipsThatAreHostileToMe( delegate( Ship drone )
            {
                if ( !drone.Design.TypeData.MayBeCenterpiece ) return;

                int GetDistanceTo = this.GetDistanceTo( drone, false );
                if ( closestShip != null && GetDistanceTo >= closestDistance ) return;

                closestShip = drone;
                closestDistance = GetDistanceTo;
            } );
        return closestShip;
    }

    /// <summary>
    /// Uses the approximate distance by default, passing -1 as its threshold. The exact path
    /// converts both positions to points first.
    /// </summary>
    public int GetDistanceTo( Ship Other, bool DisallowApproximations = false )
    {
        if ( DisallowApproximations )
            return Mat.DistanceBetweenPoints( ZenmevelPoint.FromUnityVector2( this.WorldLocation ), ZenmevelPoint.FromUnityVector2( Other.WorldLocation ) );
        else
            return Mat.ApproxDistanceBetweenPointsFast( this.WorldLocation, Other.WorldLocation, -1 );
    }

    public bool GetIsSelected()
    {
        return Game.Instance.SelectedShipIDs.Contains( PrimaryKeyID );
    }

    public bool GetHasMouseOver()
    {
        return Game.Instance.ShipBeingHoveredOver == this;
    }

    #region attack range
    /// <summary>
    /// One shared list is cleared before and after, so every system of this ship sees the same list
    /// during one call.
    /// </summary>
    public void RenderAttackRange( UnityRenderer R )
    {
        tempStatic_RenderAttackRange.Clear();

        for ( int i = 0; i < Systems.Count; i++ )
        {
            Systems[i].RenderAttackRange( R, tempStatic_RenderAttackRange, false );
        }

        tempStatic_RenderAttackRange.Clear();
    }
    #endregion

    #region collision range (normally disabled)
    public void DebugRenderCollisionRanges( UnityRenderer R )
    {
        this.Helper_DrawDebugCollisionCircle( R, this.Design.TypeData.CollisionRadiusPositioning, ColorMath.LightBlue );
        this.Helper_DrawDebugCollisionCircle( R, this.Design.TypeData.CollisionRadiusMouse, ColorMath.LightYellow );
        this.Helper_DrawDebugCollisionCircle( R, this.Design.TypeData.CollisionRadiusShot, ColorMath.LightRed );
    }

    /// <summary>
    /// Sizes are relative to a 150-unit circle image. Example: radius 300 at zoom 1 draws at scale
    /// 2.
    /// </summary>
    private void Helper_DrawDebugCollisionCircle( UnityRenderer R, int Radius, Color color )
    {
        float scaleToSingleUnit = 150;
        float correctedScale = Radius/scaleToSingleUnit;
        correctedScale *= Game.Instance.Zoom;
        ZenmevelPoint screenLocation = Game.Instance.PointToCursor( WorldLocation.ToZenmevelPoint() );

        R.DrawImageScaled( Circle.Circle150.Image,
                           screenLocation.X,
                           screenLocation.Y,
                           color, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, 0, correctedScale,
                           DrawFrom.CenterScreen, DrawLayer.Combat_AttackRangesUnsorted );
    }
    #endregion

    #region deployment
    /// <summary>
    /// Deploys every squadron at once, with spread-out starting positions.
    /// </summary>
    public void DeploySquadrons()
    {
        for ( int i = 0; i < Squadrons.Count; i++ )
        {
            DeploySquadron( Squadrons[i], true );
        }
    }

    /// <summary>
    /// Spawns one squadron as a new flock on this ship's side. It chooses the flock's behaviour and
    /// formation, creates and places the ships, and applies any weapon replacement. Then it lets
    /// the AI reorder its queue, resets the combat's deployment clock, and may seed the real
    /// armada.
    /// </summary>
    public void DeploySquadron( Squadron Squadron, bool IsBeginningOfCombatDeployment )
    {
        int squadronIndex = Squadrons.IndexOf( Squadron );

        ShipSystemType replacementCard = ShipSystemType.None;
        // If several WeaponReplacement modifiers exist, the last one visited wins.
        Squadron.DoForModifiers( delegate( ShipModifierTypeData modifier )
            {
                if ( modifier.EffectType != ShipModifierEffectType.WeaponReplacement ) return;

                replacementCard = modifier.ReplacementWeapon;
            } );

        //spawn the new squadron in, using the details of the current flock/squadron
        Flock newFlock = Side.GetNewFlock();


        //first, certain flocks should just always be buddy or attacker, no matter what else
        {
            bool priorFlagFound = false;
            if ( this.Side.ScenarioFlags[SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets] )
            {
                priorFlagFound = true;
                newFlock.Behavior = FlockBehaviorType.Buddy;
            }
            if ( !priorFlagFound )
            {
                if ( Side.IsPlayerSide )
                {
                    //always be attackers if its the player

                    newFlock.Behavior = FlockBehaviorType.Attacker;
                }
                else
                {
                    // AI sides facing a hostile non-player side attack half the time. Otherwise
                    // they buddy the nearest unbuddied flagship or goodie, then attack 90 percent
                    // of the time if such a hostile side exists, and finally fall back to an
                    // attacker quota.
                    bool hasHostileNonPlayerSide = false;
                    Combat.DoForSides( delegate( CombatSide side )
                        {
                            if ( hasHostileNonPlayerSide ) return; //already found it, go away
                            if ( side.IsPlayerSide ) return; //skip it, duh
                            if ( side == this.Side ) return; //skip ourselves
                            if ( !side.GetIsHostileTowards( this.Side ) ) return; //not hostile

                            hasHostileNonPlayerSide = true;
                        } );


                    if ( hasHostileNonPlayerSide && World.Instance.CombatRandom.Next( 0, 100 ) < 50 )
                    {
                        newFlock.Behavior = FlockBehaviorType.Attacker;
                    }
                    else
                    {
                        //if this is a civilian flagship or a regular flagship, it should get buddies
                        Ship nearestUnBuddiedBuddyable = GetNearestUnBuddiedBuddyable();
                        if ( nearestUnBuddiedBuddyable != null )
                        {
                            newFlock.Behavior = FlockBehaviorType.Buddy;
                            newFlock.AIRelatedShipID = nearestUnBuddiedBuddyable.PrimaryKeyID;
                            nearestUnBuddiedBuddyable.BuddyFlockCount++;
                        }
                        else if ( hasHostileNonPlayerSide && World.Instance.CombatRandom.Next( 0, 100 ) < 90 )
                        {
                            newFlock.Behavior = FlockBehaviorType.Attacker;
                        }
                        else
                        {
                            // The quota is 2 per hostile player-side flagship flock and 1 per
                            // other hostile flagship flock, counted against friendly non-player
                            // squadron flocks already attacking. Example: one player and one AI
                            // flagship need 3, so with 2 attacking the new flock attacks, and with
                            // 3 it guards the perimeter.
                            int neededAttackSquadrons = 0;
                            this.Side.DoForFlocksThatAreHostileToMe( delegate( Flock flock )
                                {
                                    Ship currentFlagshipLead = flock.GetLeadShip();
                                    if ( !currentFlagshipLead.Design.TypeData.IsFlagshipType ) return;

                                    if ( flock.Side.IsPlayerSide ) neededAttackSquadrons += 2;
                                        //always make sure we have twice as many if the enemy is coming from the player
                                    else
                                        neededAttackSquadrons++;
                                } );


                            int currentAttackSquadrons = 0;
                            this.Side.DoForFlocksThatAreFriendlyToMe( delegate( Flock flock )
                                {
                                    Ship currentFlagshipLead = flock.GetLeadShip();
                                    if ( currentFlagshipLead.Design.TypeData.IsFlagshipType )
                                        return; //we want to count squadrons only, not the entire rest of the flock
                                    if ( flock.Side.IsPlayerSide ) return; //we want to count AI squadrons only
                                    if ( flock.Behavior != FlockBehaviorType.Attacker ) return; //needs to be already an attacker

                                    currentAttackSquadrons++;
                                } );
                            if ( currentAttackSquadrons < neededAttackSquadrons )
                                newFlock.Behavior =
                                    FlockBehaviorType.Attacker; //stay in attacker mode until we have enough attackers
                            else
                                newFlock.Behavior = FlockBehaviorType.PerimeterGuard;
                        }
                    }
                }
            }
        }


        // Strafing non-flagship squadrons pick orbiting, follow-the-leader or ring with equal
        // odds. Others pick calm or diamond.
        ZenmevelRandomDrawBag<FlockFormationType> Bag = new ZenmevelRandomDrawBag<FlockFormationType>();
        if ( Squadron.Type.GetData().StrafingTime > 0 && !Squadron.Type.GetData().IsFlagshipType )
        {
            Bag.AddItem( FlockFormationType.Orbiting, 1 );
            Bag.AddItem( FlockFormationType.FollowTheLeader, 1 );
            Bag.AddItem( FlockFormationType.Ring, 1 );
        }
        else
        {
            Bag.AddItem( FlockFormationType.Calm, 1 );
            Bag.AddItem( FlockFormationType.Diamond, 1 );
        }
        newFlock.Formation = Bag.PickRandomItemAndReplace( World.Instance.CombatRandom );

        for ( int i = 0; i < Squadron.CurrentCount; i++ )
        {
            // The creation-time pilot type decides the weapons the new ship gets. Hull, speed and
            // modifiers read afterwards use the squadron's pilot type set just below.
            PilotType pilotType = PilotType.None;
            if ( World.Instance.IsCombatPractice ) pilotType = this.PilotType;
            if ( pilotType == PilotType.None )
                pilotType = PilotTypeData.GetRandomPilotTypeForRace( this.Design.CreatedByRace );
            Ship newShip = CreateNewOnServerOnly( newFlock, Squadron.Type, pilotType, GetArmadaIfAny() );
            newShip.DeployedByShipID = this.PrimaryKeyID;
            newShip.PilotType = Squadron.PilotType; //do not take the average. use the selected type
            newShip.SquadronIndex = squadronIndex;

            // Start-of-combat ships scatter 100 to 200 units from this ship. Mid-combat ships
            // appear on it and fade in for a second, untargetable.
            if ( IsBeginningOfCombatDeployment )
            {
                newShip.SetWorldLocation(Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom,
                                                             ZenmevelPoint.FromUnityVector2( WorldLocation ), 100,
                                                             200).ToVector2());
            }
            else
            {
                newShip.SetWorldLocation( WorldLocation.x, WorldLocation.y );
                newShip.RemainingFadeInTime = 1;
            }

            // The replacement takes the first system slot, or becomes the only system when the
            // ship has none.
            if ( replacementCard != ShipSystemType.None )
            {
                if ( newShip.Systems.Count > 0 )
                    newShip.Systems[0] = ShipSystem.Create( newShip, replacementCard );
                else
                    newShip.Systems.Add( ShipSystem.Create( newShip, replacementCard ) );
            }
        }

        if ( !Side.IsPlayerSide ) CheckForAIDeploymentChange();

        Combat.TotalFullSecondsElapsedSinceLastSquadronDeployment = 0;
        // Once the side has no squadron left to deploy, its real armada is seeded at this ship's
        // position. The flag is cleared first so this happens only once.
        if (Side.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted && GetSquadronBeingDeployed() == null)
        {
            
            Side.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted = false;
            if ( GetArmadaIfAny() != null ) Combat.SeedArmada( WorldLocation.ToZenmevelPoint(), GetArmadaIfAny(), Side,
                                                               this.Side.Race,
                                                               PilotTypeData.GetRandomPilotTypeForRace( Side.Race ),
                                                               false );
        }
    }

    /// <summary>
    /// Builds candidates from friendly non-player flocks other than this ship's own. Each unbuddied
    /// flagship or goodie lead is a candidate, and for guard-target leads so are their unbuddied
    /// members. Candidates are sorted by distance and the nearest is returned, or null.
    /// </summary>
    public Ship GetNearestUnBuddiedBuddyable()
    {
        tempStatic_GetNearestUnBuddiedBuddyable.Clear();

        //ok, so logically this should only apply if our behavior will be buddy. but,
        //we actually need to populate our own WorkingInt , so it has to actually happen before
        //we make that decision
        this.Side.DoForFlocksThatAreFriendlyToMe( delegate( Flock flock )
            {
                if ( flock == this.Flock ) return;
                if ( flock.Side.IsPlayerSide ) return;

                Ship flockLead = flock.GetLeadShip();
                if ( !flockLead.Design.TypeData.IsFlagshipType && !flockLead.Design.TypeData.IsCivilianGoodie )
                    return;

                if ( flockLead.BuddyFlockCount <= 0 )
                {
                    tempStatic_GetNearestUnBuddiedBuddyable.Add( flockLead );
                    flockLead.WorkingInt = this.GetDistanceTo( flockLead, false );
                }

                if ( flockLead.AIGuardTarget )
                {
                    flock.DoForShips( delegate( Ship ship )
                        {
                            if ( ship == flockLead ) return;
                            if ( ship.BuddyFlockCount <= 0 )
                            {
                                tempStatic_GetNearestUnBuddiedBuddyable.Add( ship );
                                // Members get the distance to their lead rather than their own, so
                                // a guarded group sorts as one place.
                                ship.WorkingInt = this.GetDistanceTo( flockLead, false );
                            }
                        } );
                }
            } );

        if ( tempStatic_GetNearestUnBuddiedBuddyable.Count <= 0 ) return null;

        tempStatic_GetNearestUnBuddiedBuddyable.Sort( delegate( Ship Left, Ship Right )
            {
                return Left.WorkingInt.CompareTo( Right.WorkingInt );
            } );

        Ship returnMe = tempStatic_GetNearestUnBuddiedBuddyable[0];
        tempStatic_GetNearestUnBuddiedBuddyable.Clear();

        return returnMe;
    }

    /// <summary>
    /// Null covers a ship with no origin, a missing node, and an index the node's list no longer
    /// holds.
    /// </summary>
    public Armada GetArmadaIfAny()
    {
        if ( this.OriginNodeID < 0 ) return null;
        if ( this.OriginArmadaIndex < 0 ) return null;

        MetaMapNode Node = World.Instance.FindMetaMapNodeByID( this.OriginNodeID );
        if ( Node == null ) return null;
        if ( this.OriginArmadaIndex >= Node.DefenseArmadas.Count ) return null;

        return Node.DefenseArmadas[this.OriginArmadaIndex];
    }

    #region Modifiers
    /// <summary>
    /// Every effect query goes through here: design modifiers for this side and pilot type first,
    /// then active temporary ones.
    /// </summary>
    public void DoForModifiers( ShipModifierTypeData.ProcessorDelegate Processor )
    {
        Design.DoForModifiers( Side, PilotType, Processor );
        for ( int i = 0; i < TemporaryModifiers.Count; i++ )
        {
            Processor( TemporaryModifiers[i].Modifier.GetData() );
        }
    }

    /// <summary>
    /// Sums the magnitudes of every matching modifier. Example: +0.1 and +0.15 give 0.25, which
    /// GetSpeed turns into a 1.25 multiplier.
    /// </summary>
    public float GetEffectMagnitude( ShipModifierEffectType Effect )
    {
        float returnMe = 0;

        DoForModifiers( delegate( ShipModifierTypeData modifier )
            {
                if ( modifier.EffectType != Effect ) return;
                returnMe += modifier.Magnitude;
            } );

        return returnMe;
    }
    #endregion

    #region squadron details
    /// <summary>
    /// The next squadron in queue is the first with ships left that is not already deployed.
    /// Outside combat the answer is -1.
    /// </summary>
    public int GetSquadronIndexBeingDeployed()
    {
        if ( Combat == null ) return -1;

        for ( int i = 0; i < Squadrons.Count; i++ )
        {
            Squadron thisSquadron = Squadrons[i];
            if ( thisSquadron.CurrentCount <= 0 ) continue;
            if ( thisSquadron.GetIsAlreadyDeployed( i, this ) ) continue;

            return i;
        }

        return -1;
    }

    public Squadron GetSquadronBeingDeployed()
    {
        if ( Combat == null ) return null;

        int squadronIndexBeingDeployed = GetSquadronIndexBeingDeployed();
        if ( squadronIndexBeingDeployed < 0 || squadronIndexBeingDeployed >= Squadrons.Count ) return null;

        return Squadrons[squadronIndexBeingDeployed];
    }

    /// <summary>
    /// Adds this ship's pilot commission to each squadron's, each looked up by its own pilot type
    /// and ship scale.
    /// </summary>
    public float GetTotalPilotCommission()
    {
        float returnMe = 0;

        returnMe += this.PilotType.GetData().PilotCommissionByScale[this.Design.TypeData.Scale];

        for ( int i = 0; i < Squadrons.Count; i++ )
        {
            Squadron squadron = Squadrons[i];
            returnMe += squadron.PilotType.GetData().PilotCommissionByScale[squadron.Type.GetData().Scale];
        }
        return returnMe;
    }
    #endregion

    #region effects
    public void EmitOnDeathParticleEffects()
    {
        if ( Combat == null ) return;
        if ( World.Instance.IsBalanceExport ) return;
        this.SetHueVariables( false );
        // On-death particles are looked up by ship scale. The accumulator passed by ref is a
        // throwaway, since each death spawns once.
        List<NonSimEffectSpawningProfile> spawningProfileList = ShipTypeData.OnDeathParticles[this.Design.TypeData.Scale];
        if ( spawningProfileList != null )
        {
            for ( int i = 0; i < spawningProfileList.Count; i++ )
            {
                NonSimEffectSpawningProfile spawningProfile = spawningProfileList[i];

                float ignore = 0;
                spawningProfile.CreateEffect( this, ZenmevelPoint.FromUnityVector2( WorldLocation ), 0, 0, ref ignore,
                                              spawningProfile.ShouldStayRelativeToEntity, false, 0,
                                              Game.Instance.GameDeltaTime );
            }
        }
    }
    #endregion

    /// <summary>
    /// Example: a multiplier of 1.5 gives 384.
    /// </summary>
    public int GetAlertRadius()
    {
        return Mathf.RoundToInt( 256*World.Instance.DifficultyCombat.SpyDroneAlertRadiusMultiplier );
    }

    /// <summary>
    /// AI counter-picking. When the player fields certain drone types and this side lacks the
    /// counter, the counter type is added to a bag that starts with 20 None entries. A draw other
    /// than None or the current pick moves the first queued squadron of that type forward.
    /// </summary>
    public void CheckForAIDeploymentChange()
    {
        Squadron pendingDeploy = GetSquadronBeingDeployed();
        if ( pendingDeploy == null ) return;

        tempStatic_CheckForAIDeploymentChange.Clear();
        tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.None, 20 );

        //if the player fields at least two squadrons' worth of interceptors and we have no claymores or lancers out,
        //favor moving a claymore or lancer squadron to the front of the queue
        if ( Combat.PlayerShip.Helper_GetSquadronEquivalentsOfDroneTypesOnField( ShipType.Interceptor,
                                                                                 ShipType.PirateInterceptor ) >= 2
             &&
             Helper_GetSquadronEquivalentsOfDroneTypesOnField( ShipType.Claymore, ShipType.PirateLancer ) <= 0 )
        {
            //prioritize the one that is not the same as what we currently have
            //i.e. if we are currently deploying lancers, and we also have claymores,
            //it will deploy claymores 5 times and lancers once.
            //the alternative would be trying to deploy lancers 5 more times, which would most likely
            //fail because the ratios have changed
            if ( this.Helper_GetHasSquadronInQueue( ShipType.Claymore ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.Claymore, 5 );
            // Example: with a Claymore queued and no Lancer queued, Claymore gets 10 entries
            // against None's 20, so a one-in-three draw.
            if ( !this.Helper_GetHasSquadronInQueue( ShipType.PirateLancer ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.Claymore, 5 );

            //prioritize the current deployment if you have one, particularly if possible
            if ( this.Helper_GetHasSquadronInQueue( ShipType.PirateLancer ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.PirateLancer, 5 );
            if ( !this.Helper_GetHasSquadronInQueue( ShipType.Claymore ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.PirateLancer, 5 );
            }

        //if the player has snipers out and we have no interceptors out,
        //favor moving an interceptor squadron to the front of the queue
        if ( Combat.PlayerShip.Helper_GetSquadronEquivalentsOfDroneTypesOnField( ShipType.PirateSniper ) >
             0 &&
             Helper_GetSquadronEquivalentsOfDroneTypesOnField( ShipType.Interceptor, ShipType.PirateInterceptor ) <= 0 )
        {
            if ( this.Helper_GetHasSquadronInQueue( ShipType.Interceptor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.Interceptor, 2 );
            if ( !this.Helper_GetHasSquadronInQueue( ShipType.PirateInterceptor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.Interceptor, 2 );

            //prioritize the current deployment if you have one, particularly if possible
            if ( this.Helper_GetHasSquadronInQueue( ShipType.PirateInterceptor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.PirateInterceptor, 2 );
            if ( !this.Helper_GetHasSquadronInQueue( ShipType.Interceptor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.PirateInterceptor, 2 );
        }
        if ( Combat.PlayerShip.Helper_GetSquadronEquivalentsOfDroneTypesOnField( ShipType.PirateLancer ) > 0 &&
             Helper_GetSquadronEquivalentsOfDroneTypesOnField( ShipType.Monitor, ShipType.PirateMonitor ) <= 0 )
        {
            if ( this.Helper_GetHasSquadronInQueue( ShipType.Monitor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.Monitor, 2 );
            if ( !this.Helper_GetHasSquadronInQueue( ShipType.PirateLancer ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.Monitor, 2 );

            //prioritize the current deployment if you have one, particularly if possible
            if ( this.Helper_GetHasSquadronInQueue( ShipType.PirateMonitor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.PirateMonitor, 2 );
            if ( !this.Helper_GetHasSquadronInQueue( ShipType.Monitor ) )
                tempStatic_CheckForAIDeploymentChange.AddItem( ShipType.PirateMonitor, 2 );
        }

        ShipType willDeployThis = tempStatic_CheckForAIDeploymentChange.PickRandomItemAndReplace( World.Instance.CombatRandom );

        //None means this was our default pick of nothing changes
        if ( willDeployThis == ShipType.None || willDeployThis == pendingDeploy.Type ) return;

        // If the drawn type has nothing queued, the match is null, IndexOf gives -1, and the loop
        // below does not run.
        Squadron dudBestMatch = this.Helper_GetFirstSquadronOfTypeInQueue( willDeployThis );

        // Moves the match one slot toward the front per pass and stops behind a squadron with
        // ships that is already deployed. Example: [A deployed, B, C] becomes [A, C, B].
        for ( int i = Squadrons.IndexOf( dudBestMatch ) - 1; i >= 0; i-- )
        {
            Squadron nextUp = Squadrons[i];
            if ( nextUp.CurrentCount > 0 && nextUp.GetIsAlreadyDeployed( i, this ) ) break;

            Squadrons[i + 1] = nextUp;
            Squadrons[i] = dudBestMatch;
        }
    }

    /// <summary>
    /// Counts matching ships on this ship's side as fractions of a full squadron. Example: 6
    /// interceptors with squadrons of 4 give 1.5. It is called on the player's ship to count the
    /// player's side.
    /// </summary>
    public float Helper_GetSquadronEquivalentsOfDroneTypesOnField( params ShipType[] Types )
    {
        float returnMe = 0;
        this.Side.DoForShips( delegate( Ship drone )
            {
                if ( !ZenmevelArrayMethods.Contains( Types, drone.Design.TypeData.Type ) ) return;

                int maxInSquad = drone.Design.GetMaximumShipsInSquadron();
                if ( maxInSquad > 0 ) returnMe += 1/( float )maxInSquad;
            } );
        return returnMe;
    }

    public Squadron Helper_GetFirstSquadronOfTypeInQueue( params ShipType[] Types )
    {
        for ( int i = 0; i < this.Squadrons.Count; i++ )
        {
            Squadron squad = this.Squadrons[i];
            if ( !ZenmevelArrayMethods.Contains( Types, squad.Type ) ) continue;
            if ( squad.CurrentCount <= 0 ) continue;
            if ( squad.GetIsAlreadyDeployed( i, this ) ) continue;

            return squad;
        }

        return null;
    }

    /// <summary>
    /// True when some squadron of the given types still has ships and is not yet deployed.
    /// </summary>
    public bool Helper_GetHasSquadronInQueue( params ShipType[] Types )
    {
        return ! ( Helper_GetFirstSquadronOfTypeInQueue( Types ) == null);
    }

    /// <summary>
    /// Applies a captured powerup's effects. It can switch the flock's behaviour, add EMP time with
    /// a short whiteout, shadow-cloak the player's ship, and grant full temporary squadrons of
    /// random military types the player has designs for, defaulting to Interceptor.
    /// </summary>
    public void DoOnPowerUpCaptureLogic()
    {
        if ( this.Design.TypeData.OnCaptureSwitchesToBehavior != FlockBehaviorType.None )
            this.Flock.Behavior = this.Design.TypeData.OnCaptureSwitchesToBehavior;

        if ( this.Design.TypeData.OnCaptureEMPTime > 0 )
        {
            Combat.EMPSecondsRemaining += this.Design.TypeData.OnCaptureEMPTime;
            if ( !Game.Instance.GameSettings.ReduceVisualStimulation ) Game.Instance.WhiteoutSeconds = 3;
        }

        if ( this.Design.TypeData.OnCaptureAddsXShadowCloakSeconds > 0 )
        {
            Combat.PlayerShip.ShadowCloakSeconds += this.Design.TypeData.OnCaptureAddsXShadowCloakSeconds;
            Combat.PlayerShip.CloakingType = CloakingType.Shadow;
        }

        for ( int i = 0; i < this.Design.TypeData.OnCaptureGrantsShips; i++ )
        {
            List<ShipType> Types = new List<ShipType>();
            for ( int j = 0; j < ShipTypeData.MilitaryTypes.Count; j++ )
            {
                ShipTypeData mtd = ShipTypeData.MilitaryTypes[j];
                if ( World.Instance.PlayerDesigns[mtd.Type] == null ) continue;

                Types.Add( mtd.Type );
            }

            ShipType shipType = ShipType.Interceptor;
            if ( Types.Count > 0 ) shipType = Types[World.Instance.CombatRandom.Next( 0, Types.Count )];

            //ok, we are g2g with this call. so now make a play squad and deploy it on the *player* side
            Squadron playSquad = Squadron.Create( shipType, PilotType.None, Combat.PlayerShip.Design.CreatedByRace );
            playSquad.Side = Combat.PlayerShip.Side;
            playSquad.IsTemporarySquadron = true;
            // The temporary squadron is filled to its maximum before deploying.
            playSquad.CurrentCount = playSquad.GetMaximumShipsInSquadron();

            //must get this before we add the squad
            int squadronIndex = Combat.PlayerShip.Squadrons.Count;

            //deploy the play squad and set the right parameters
            Combat.PlayerShip.Squadrons.Add( playSquad );
            Combat.PlayerShip.DeploySquadron( playSquad, false );
            // The granted cloak goes to every player-side ship whose SquadronIndex equals the new
            // squadron's index, read before the add.
            Combat.PlayerShip.Side.DoForShips( delegate( Ship drone )
                {
                    if ( drone.SquadronIndex != squadronIndex ) return; //wrong squadron

                    drone.CloakingType = this.Design.TypeData.GrantedShipCloakingType;
                } );
        }
    }

    /// <summary>
    /// Both ships must have been deployed and must share both the squadron index and the deploying
    /// ship.
    /// </summary>
    public bool GetInSameSquadronAs( Ship Other )
    {
        if ( this.SquadronIndex == -1 ) return false;
        if ( Other.SquadronIndex == -1 ) return false;

        if ( this.DeployedByShipID == -1 ) return false;
        if ( Other.DeployedByShipID == -1 ) return false;

        if ( this.SquadronIndex != Other.SquadronIndex ) return false;
        if ( this.DeployedByShipID != Other.DeployedByShipID ) return false;

        return true;
    }

    /// <summary>
    /// n counts only systems with a flagship ability, in Systems order.
    /// </summary>
    public ShipSystem GetNthSpecialAbility( int n )
    {
        int offsetIndex = 0;
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem system = Systems[i];
            if ( system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.None )
                continue;
            if ( offsetIndex == n ) return system;

            offsetIndex++;
        }
        return null;
    }
    /// <summary>
    /// Replaces the nth ability in place so system order is kept, or appends when there are fewer
    /// than n+1 abilities.
    /// </summary>
    public void ReplaceNthSpecialAbility( int n, ShipSystemType SystemType )
    {
        int offsetIndex = 0;
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem system = Systems[i];
            if ( system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.None )
                continue;
            if ( offsetIndex == n )
            {
                Systems.RemoveAt( i );
                this.Systems.Insert( i, ShipSystem.Create( this, SystemType ) );
                return;
            }

            offsetIndex++;
        }

        this.Systems.Add( ShipSystem.Create( this, SystemType ) );
    }

    #region sounds
    private static string[] playerFlagshipWasHitWithoutShields = new string[]
    {
        "TakeHit1",
        "TakeHit2",
        "TakeHit3",
        "TakeHit4",
    };

    /// <summary>
    /// Empty pool, so shielded hits on the player's ship play no sound.
    /// </summary>
    private static string[] playerFlagshipWasHitWithShields = new string[]
    {
    };

    private static string[] playerFlagshipWasDestroyed = new string[]
    {
        "ExplosionMagicHuge1",
        "ExplosionMagicHuge2",
        "ExplosionMagicHuge3",
        "ExplosionMagicHuge4",
    };
    private static string[] otherGiantShipWasDestroyed = new string[]
    {
        "ExplosionMagicHuge1",
        "ExplosionMagicHuge2",
        "ExplosionMagicHuge3",
        "ExplosionMagicHuge4",
    };
    private static string[] regularShipWasDestroyed = new string[]
    {
        "Explosion4",
    };
    /// <summary>
    /// Surviving non-player ships play nothing. The player's ship uses a pool chosen by its
    /// shields, and dead ships pick by role. Volume comes from the combat's contextual multiplier,
    /// which is flagged when the player's ship is involved.
    /// </summary>
    public void PlayOnGotHitSound( bool WasHitByPlayerShip )
    {
        string[] PoolToChooseFrom = null;
        if ( this.GetCurrentHullStrength() > 0 )
        {
            if ( this == World.Instance.CurrentCombat.PlayerShip )
            {
                if ( this.GetCurrentShieldStrength() > 0 )
                    PoolToChooseFrom = playerFlagshipWasHitWithShields;
                else
                    PoolToChooseFrom = playerFlagshipWasHitWithoutShields;
            }
        }
        else
        {
            if ( this == World.Instance.CurrentCombat.PlayerShip )
                PoolToChooseFrom = playerFlagshipWasDestroyed;
            else if ( this.Design.TypeData.MayBeCenterpiece || this.Design.TypeData.IsCivilianGoodie ||
                 this.Design.TypeData.IsDefensiveGoodie || this.Design.TypeData.IsOutpostCategory ||
                 this.Design.TypeData.IsPowerup || this.Design.TypeData.IsCapturable ) PoolToChooseFrom = otherGiantShipWasDestroyed;
            else
                PoolToChooseFrom = regularShipWasDestroyed;
        }

        if ( PoolToChooseFrom == null || PoolToChooseFrom.Length == 0 ) return;
        string soundKey = PoolToChooseFrom[Configuration.FrivolousRandom.Next( 0, PoolToChooseFrom.Length )];
        if ( soundKey == string.Empty ) return;
        Game.Instance.PlaySound( soundKey,
                                 Combat.GetContextualSoundMultiplier( WorldLocation, this.Side.IsPlayerSide,
                                                                      this ==
                                                                      World.Instance.CurrentCombat.PlayerShip ||
                                                                      WasHitByPlayerShip ) );
    }
    #endregion

    /// <summary>
    /// Only move orders can be in position. A lone flock that need not keep moving counts as
    /// arrived within its positioning radius of the order point. Otherwise the ship must be within
    /// that radius plus 60 of its formation spot. Example: radius 40 gives 100.
    /// </summary>
    public bool GetIsInOrderedPosition( FlockOrder Order )
    {
        if ( Order.TypeData.Type != FlockOrderType.Move ) return false;

        if ( this.Flock.Ships.Count == 1 && !this.Flock.GetShouldStayInMotion() )
        {
            int positioningThreshold = Design.TypeData.CollisionRadiusPositioning;
            if ( WorldLocation.GetDistanceTo( Order.RelatedPoint, false ) <= positioningThreshold ) return true;
        }


        bool isAbsoluteOffset;
        ZenmevelPoint selfOffset = this.Flock.GetOffsetFor( this, Order, out isAbsoluteOffset );
        ZenmevelPoint moveTo = Order.RelatedPoint;
        if ( isAbsoluteOffset )
        {
            moveTo = selfOffset;
        }
        else
        {
            moveTo.X += selfOffset.X;
            moveTo.Y += selfOffset.Y;
        }
        
        int threshold = this.Design.TypeData.CollisionRadiusPositioning + 60;
        if ( this.WorldLocation.GetDistanceTo(moveTo, false)  > threshold ) return false;

        return true;
    }

    public bool GetHasAnyWeaponThatCanHit( Ship Other )
    {
        for ( int i = 0; i < Systems.Count; i++ )
        {
            ShipSystem thisSystem = Systems[i];
            if ( thisSystem.TypeData.Category != ShipSystemCategory.Weapon ) continue;
            if ( !thisSystem.GetCanHit( Other ) ) continue;

            return true;
        }
        return false;
    }


    /// <summary>
    /// Player ships, flagships and ships with no design speed never panic.
    /// </summary>
    public bool GetIsImmuneToCowardlyFlight()
    {
        if ( this.Side.IsPlayerSide ) return true;
        if ( this.Design.TypeData.IsFlagshipType ) return true;
        if ( this.Design.GetSpeed( this.Side, this.PilotType ) <= 0 ) return true;


        return false;
    }

    /// <summary>
    /// Moves the ship alone into a new cowardly-flight flock, where GetSpeed quadruples its speed.
    /// Ships already fleeing or staying away, and types immune to triggering, are left alone.
    /// </summary>
    public void GoIntoCowardlyFlightMode()
    {
        if ( this.Design.TypeData.IsImmuneToCowardlyFlightModeTriggering ) return;
        if ( this.Flock.Behavior == FlockBehaviorType.CowardlyFlight ) return;
        if ( this.Flock.Behavior == FlockBehaviorType.StayAwayFromThePlayer ) return;

        Flock newFlock = this.Side.GetNewFlock();
        newFlock.Behavior = FlockBehaviorType.CowardlyFlight;

        this.Flock.RemoveShip( this );
        newFlock.AddShip( this );
    }

    /// <summary>
    /// Each panic check sets a base percent by scale and passes it to InnerPanicCheck. Smaller
    /// ships are more likely to panic, and some checks exempt giant ships entirely.
    /// </summary>
    public void PanicCheck_FiredOnByDecloakingShip()
    {
        float panicInflectionPoint = 0;
        switch ( this.Design.TypeData.Scale )
        {
            case ShipScale.Small:
                panicInflectionPoint = 20;
                break;
            case ShipScale.Medium:
                panicInflectionPoint = 10;
                break;
            case ShipScale.Large:
                panicInflectionPoint = 1;
                break;
            case ShipScale.Giant:
                panicInflectionPoint = 0.001f;
                break;
        }

        InnerPanicCheck( panicInflectionPoint );
    }

    /// <summary>
    /// The base percent is scaled by the race's cowardice multiplier and compared with a roll from
    /// 0 to 100. Example: 20 times 1.5 gives a 30 percent chance.
    /// </summary>
    private void InnerPanicCheck( float baseChance )
    {
        if ( this.GetIsImmuneToCowardlyFlight() ) return;
        if ( this.Flock.Behavior == FlockBehaviorType.CowardlyFlight ) return;

        float percent = baseChance * this.Side.Race.GetData().State.GetCowardiceMultiplier();

        if ( percent <= 0 ) return;
        if ( World.Instance.CombatRandom.NextFloat( 0, 100 ) > percent ) return;

        GoIntoCowardlyFlightMode();
    }

    public void PanicCheck_NearbyIonCannonOrGolemHitOnAlliedShip()
    {
        float panicInflectionPoint = 0;
        switch ( this.Design.TypeData.Scale )
        {
            case ShipScale.Small:
                panicInflectionPoint = 2;
                break;
            case ShipScale.Medium:
                panicInflectionPoint = 0.5f;
                break;
            case ShipScale.Large:
                panicInflectionPoint = 0.001f;
                break;
            case ShipScale.Giant:
                return;
        }

        InnerPanicCheck( panicInflectionPoint );
    }
    public void PanicCheck_NeabyNukeDetonation()
    {
        float panicInflectionPoint = 0;
        switch ( this.Design.TypeData.Scale )
        {
            case ShipScale.Small:
                panicInflectionPoint = 5;
                break;
            case ShipScale.Medium:
                panicInflectionPoint = 2;
                break;
            case ShipScale.Large:
                panicInflectionPoint = 0.01f;
                break;
            case ShipScale.Giant:
                panicInflectionPoint = 0.001f;
                break;
        }

        InnerPanicCheck( panicInflectionPoint );
    }
    public void PanicCheck_DamagedByShadowShip()
    {
        float panicInflectionPoint = 0;
        switch ( this.Design.TypeData.Scale )
        {
            case ShipScale.Small:
                panicInflectionPoint = 1;
                break;
            case ShipScale.Medium:
                panicInflectionPoint = 0.25f;
                break;
            case ShipScale.Large:
                panicInflectionPoint = 0.001f;
                break;
            case ShipScale.Giant:
                return;
        }

        InnerPanicCheck( panicInflectionPoint );
    }
    /// <summary>
    /// Unlike the other checks, this one has no roll and sends the ship into flight immediately.
    /// </summary>
    public void PanicCheck_CivilianShipBelow60PercentHull()
    {
        if ( this.GetIsImmuneToCowardlyFlight() ) return;
        if ( this.Flock.Behavior == FlockBehaviorType.CowardlyFlight ) return;

        GoIntoCowardlyFlightMode();
    }
    #endregion

    public delegate bool EvaluatorDelegate( Ship Item );
    public delegate void ProcessorDelegate( Ship Item );
}

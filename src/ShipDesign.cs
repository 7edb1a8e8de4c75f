/*
 * Models one race's version of a ship type: four rolled stat multipliers kept alongside the type's
 * static data, and the combat figures derived from them. Create builds a design and rolls its
 * multipliers; SerializeTo and DeserializeFrom persist the type, race and multipliers in one fixed
 * order. Stat getters combine the multipliers with configuration bases, race state and modifiers
 * gathered by DoForModifiers, which walks pilot, inherent and per-frame side modifiers in turn.
 * The static data classes below hold one entry per modifier or order type in Lookup arrays;
 * Initialize must run before GetData or DoForModifiers is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipDesign
{
  public delegate bool EvaluatorDelegate( ShipDesign ItemToEvaluate );
  public delegate void ProcessorDelegate( ShipDesign Item );

  /// <summary>
  /// Readonly and set only by the private constructor, so a design never changes ship type after it
  /// is built.
  /// </summary>
  public readonly ShipTypeData TypeData;

  public RaceType CreatedByRace; //this can be neutral, you know
  //all random rolls

  public float SpeedMultiplier;
  public float ShotSpeedMultiplier;
  public float HullStrengthMultiplier;
  public float ShieldStrengthMultiplier;

  private ShipDesign( ShipTypeData ShipTypeData ) { this.TypeData = ShipTypeData; }
  /// <summary>
  /// Static, so any use of it is shared by every design instance.
  /// </summary>
  private static readonly List<ShipSystemType> tempList_EligibleCardTypes = new List<ShipSystemType>();

  public int WorkingInt;

  private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

  public static ShipDesign Create( ShipTypeData ShipTypeData, RaceType CreatingRace )
  {
    // The private constructor leaves the multipliers at zero until DoRandomRolls runs; calling
    // code has to go through Create or DeserializeFrom.
    ShipDesign toReturn = new ShipDesign( ShipTypeData );
    toReturn.CreatedByRace = CreatingRace;
    toReturn.DoRandomRolls( CreatingRace );
    return toReturn;
  }

  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
  {
    // The write order here must match the read order in DeserializeFrom: type, race, then speed,
    // shot speed, hull and shield multipliers.
    Buffer
      .AddItem( (int)TypeData.Type )
      .AddItem( (int)CreatedByRace )
      .AddItem( this.SpeedMultiplier )
      .AddItem( this.ShotSpeedMultiplier )
      .AddItem( this.HullStrengthMultiplier )
      .AddItem( this.ShieldStrengthMultiplier )
      ;
  }
  public static ShipDesign DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
  {
    // The stored multipliers are read back as they are, with no new roll and no new scaling, so a
    // loaded design keeps its earlier values.
    return new ShipDesign( ShipTypeData.Lookup[InputBuffer.ReadInt32()] )
    {
      CreatedByRace = (RaceType)InputBuffer.ReadInt32(),
      SpeedMultiplier = InputBuffer.ReadFloat(),
      ShotSpeedMultiplier = InputBuffer.ReadFloat(),
      HullStrengthMultiplier = InputBuffer.ReadFloat(),
      ShieldStrengthMultiplier = InputBuffer.ReadFloat()
    };
  }

  public string GetName()
  {
    return TypeData.Name;
  }

  /// <summary>
  /// Sets all four multipliers, so calling it again replaces the earlier roll rather than stacking
  /// on it.
  /// </summary>
  public void DoRandomRolls( RaceType Race )
  {
    // In balance export each multiplier is the midpoint of its range, and the race and flagship
    // bonuses are skipped. Example: speed range 1 to 2 gives 1.5, which becomes 0.75 after the
    // final halving.
    if ( World.Instance.IsBalanceExport )
    {
      this.SpeedMultiplier = TypeData.MinSpeedMultiplier + ( ( TypeData.MaxSpeedMultiplier - TypeData.MinSpeedMultiplier ) / 2f);
      this.ShotSpeedMultiplier = TypeData.MinShotSpeedMultiplier + ( ( TypeData.MaxShotSpeedMultiplier - TypeData.MinShotSpeedMultiplier ) / 2f);
      this.HullStrengthMultiplier = TypeData.MinHullStrengthMultiplier + ( ( TypeData.MaxHullStrengthMultiplier - TypeData.MinHullStrengthMultiplier ) / 2f);
      this.ShieldStrengthMultiplier = TypeData.MinShieldStrengthMultiplier + ( ( TypeData.MaxShieldStrengthMultiplier - TypeData.MinShieldStrengthMultiplier ) / 2f);
    }
    else
    {
      // Each value is drawn between the type's min and max from the shared PermanentRandom
      // generator.
      this.SpeedMultiplier = Configuration.PermanentRandom.NextFloat( TypeData.MinSpeedMultiplier, TypeData.MaxSpeedMultiplier );
      this.ShotSpeedMultiplier = Configuration.PermanentRandom.NextFloat( TypeData.MinShotSpeedMultiplier, TypeData.MaxShotSpeedMultiplier );
      this.HullStrengthMultiplier = Configuration.PermanentRandom.NextFloat( TypeData.MinHullStrengthMultiplier, TypeData.MaxHullStrengthMultiplier );
      this.ShieldStrengthMultiplier = Configuration.PermanentRandom.NextFloat( TypeData.MinShieldStrengthMultiplier, TypeData.MaxShieldStrengthMultiplier );

      //apply some alien power
      if ( Race == RaceType.Human )
        this.ShieldStrengthMultiplier *= 2;
      else
        this.ShieldStrengthMultiplier *= 4;

      // Flagship bonuses stack on the race bonus. A non-human flagship's shield is roll × 4 × 2,
      // then × 2 below, which is 16 times the roll.
      if (TypeData.IsFlagshipType)
      {
        this.ShieldStrengthMultiplier *= 2;
        if (Race == RaceType.Human)
          this.SpeedMultiplier *= 2.5f;
      }
    }

    // These final scalings apply on both paths. Speed ends at half the roll, and hull and shield
    // at double.
    this.SpeedMultiplier *= 0.5f;

    this.HullStrengthMultiplier *= 2f;
    this.ShieldStrengthMultiplier *= 2f;
  }
  /// <summary>
  /// Copies the already scaled values directly, so nothing is scaled a second time.
  /// </summary>
  public void CopyRollsFrom(ShipDesign Other)
  {
    this.SpeedMultiplier = Other.SpeedMultiplier;
    this.ShotSpeedMultiplier = Other.ShotSpeedMultiplier;
    this.HullStrengthMultiplier = Other.HullStrengthMultiplier;
    this.ShieldStrengthMultiplier = Other.ShieldStrengthMultiplier;
  }
  /// <summary>
  /// Raises each multiplier separately to the larger of the two values and never lowers one. The
  /// result can mix fields taken from different designs.
  /// </summary>
  public void CopySuperiorRollsFrom( ShipDesign Other )
  {
    if ( this.SpeedMultiplier < Other.SpeedMultiplier )
      this.SpeedMultiplier = Other.SpeedMultiplier;
    if ( this.ShotSpeedMultiplier < Other.ShotSpeedMultiplier )
      this.ShotSpeedMultiplier = Other.ShotSpeedMultiplier;
    if ( this.HullStrengthMultiplier < Other.HullStrengthMultiplier )
      this.HullStrengthMultiplier = Other.HullStrengthMultiplier;
    if ( this.ShieldStrengthMultiplier < Other.ShieldStrengthMultiplier )
      this.ShieldStrengthMultiplier = Other.ShieldStrengthMultiplier;
  }
  /// <summary>
  /// Visits races through DoForRacesMeeting with a null argument and takes each one's design of the
  /// same ship type. Races without that design are skipped, and the best value of every field is
  /// kept.
  /// </summary>
  public void CopyRollsFromBestInEntireGame()
  {
    World.Instance.DoForRacesMeeting( null, delegate( RaceState race ) {
      ShipDesign otherDesign = race.Designs[TypeData.Type];
      if ( otherDesign == null )
        return;
      this.CopySuperiorRollsFrom( otherDesign );
    } );
  }

  /// <summary>
  /// Returns true as soon as any single field is strictly lower than the other design's. Equal
  /// values count as no benefit, matching the strict test in CopySuperiorRollsFrom.
  /// </summary>
  public bool GetWouldBenefitFromCopyingFrom( ShipDesign Other )
  {
    if ( this.SpeedMultiplier < Other.SpeedMultiplier )
      return true;
    if ( this.ShotSpeedMultiplier < Other.ShotSpeedMultiplier )
      return true;
    if ( this.HullStrengthMultiplier < Other.HullStrengthMultiplier )
      return true;
    if ( this.ShieldStrengthMultiplier < Other.ShieldStrengthMultiplier )
      return true;
    return false;
  }

  public int GetMaximumShipsInSquadron()
  {
    // Only human-created designs get the difficulty's squadron-size multiplier; every other race
    // uses the type's base count.
    if ( CreatedByRace == RaceType.Human )
      return TypeData.BaseShipsPerSquadron * World.Instance.DifficultyCombat.PlayerSquadronSizeMultiplier;
    return TypeData.BaseShipsPerSquadron;
  }

  /// <summary>
  /// Calls Processor once per modifier in this order: pilot modifiers (only when a pilot is given
  /// and has data), the type's inherent modifiers, then the side's modifiers for the current frame.
  /// A null side skips that last group. Duplicate modifiers are passed once per occurrence.
  /// </summary>
  public void DoForModifiers( CombatSide Side, PilotType Pilot, ShipModifierTypeData.ProcessorDelegate Processor )
  {
    if ( Processor == null )
      return;
    ShipTypeData typeData = TypeData.Type.GetData();

    if ( Pilot != PilotType.None )
    {
      PilotModifierTypeData pilotData = typeData.PilotModifierByPilotType[Pilot].GetData();
      if ( pilotData != null )
        for ( int i = 0; i < pilotData.Modifiers.Count; i++ )
          Processor( pilotData.Modifiers[i].GetData() );
    }

    for ( int i = 0; i < typeData.InherentModifiers.Count; i++ )
      Processor( typeData.InherentModifiers[i].GetData() );

    if ( Side != null )
      for ( int i = 0; i < Side.ModifiersForThisFrame.Count; i++ )
        Processor( Side.ModifiersForThisFrame[i].GetData() );
  }

  /// <summary>
  /// Sums the Magnitude of every modifier whose effect matches. Example: SpeedBoost25 plus
  /// SpeedPenalty50 gives 0.25 − 0.5 = −0.25, so callers multiply by 0.75.
  /// </summary>
  public float GetEffectMagnitude( CombatSide Side, PilotType Pilot, ShipModifierEffectType Effect )
  {
    float toReturn = 0f;

    DoForModifiers( Side, Pilot,
      delegate ( ShipModifierTypeData modifier ){ if ( modifier.EffectType != Effect ) return; toReturn += modifier.Magnitude; } );

    return toReturn;
  }

  public int GetLevel()
  {
    return 1;
  }
  public float GetLevelStatMultiplier()
  {
    return 1f;
  }

  /// <summary>
  /// Base hull comes from configuration, indexed by the type's scale. It is multiplied by the
  /// rolled multiplier, by one plus the summed Hull effect, by the race state's hull factor and by
  /// the level factor, and rounded to the nearest integer.
  /// </summary>
  public int GetMaxHullStrength( CombatSide Side = null, PilotType Pilot = PilotType.None )
  {
    float toReturn = Configuration.SpaceCombatBaseHullStrengths[(byte)TypeData.Scale];
    toReturn *= HullStrengthMultiplier;
    toReturn *= (1f + this.GetEffectMagnitude( Side, Pilot, ShipModifierEffectType.Hull ));
    toReturn *= this.CreatedByRace.GetData().State.GetShipShieldAndHullMultiplier( true );
    toReturn *= this.GetLevelStatMultiplier();

    // The difficulty's flagship health bonus applies only when a side is given and it is the
    // player's; the tooltip passes null, so it shows the figure without this bonus.
    if ( Side != null && Side.IsPlayerSide && TypeData.IsFlagshipType )
      toReturn *= World.Instance.DifficultyCombat.PlayerFlagshipHealthMultiplier;

    return Mathf.RoundToInt( toReturn );
  }
  /// <summary>
  /// A non-positive multiplier yields 0 at once. Otherwise the result is 8000 × multiplier × level
  /// factor × the race state's shield factor. Example: multiplier 8 gives 64000 before the race
  /// factor.
  /// </summary>
  public int GetMaxShieldStrength( CombatSide Side, PilotType Pilot )
  {
    if (ShieldStrengthMultiplier <= 0f)
      return 0;

    float toReturn = 8000f;
    toReturn *= ShieldStrengthMultiplier;
    toReturn *= this.GetLevelStatMultiplier();
    toReturn *= this.CreatedByRace.GetData().State.GetShipShieldAndHullMultiplier( false );

    if ( Side != null && Side.IsPlayerSide && TypeData.IsFlagshipType )
      toReturn *= World.Instance.DifficultyCombat.PlayerFlagshipHealthMultiplier;

    return Mathf.RoundToInt( toReturn );
  }
  /// <summary>
  /// Base 50 × SpeedMultiplier × (1 + summed Speed effect), clamped at 0. Example: multiplier 0.75
  /// with SpeedBoost25 gives 50 × 0.75 × 1.25 = 46.875, rounded to 47. Immobilize's −100 gives a
  /// negative value, which becomes 0.
  /// </summary>
  public int GetSpeed( CombatSide Side, PilotType Pilot )
  {
    if (SpeedMultiplier <= 0f)
      return 0;
    float toReturn = 50f;
    toReturn *= this.SpeedMultiplier;
    toReturn *= (1f + this.GetEffectMagnitude( Side, Pilot, ShipModifierEffectType.Speed ));
    if ( toReturn < 0 )
      toReturn = 0;
    return Mathf.RoundToInt( toReturn );
  }


  /// <summary>
  /// Weapon-replacement modifiers are collected with a null side, so only pilot and inherent
  /// modifiers count. When several match, the last one visited wins because each match overwrites
  /// the value.
  /// </summary>
  public ShipSystemType GetWeaponTypeByIndex( PilotType Pilot, int Index )
  {
    if (Index == 0) //always check for weapon replacement in the zeroth gun only
    {
      ShipSystemType replacementWeapon = ShipSystemType.None;
      DoForModifiers( null, Pilot, delegate( ShipModifierTypeData modifier )
        { if ( modifier.EffectType != ShipModifierEffectType.WeaponReplacement ) return; replacementWeapon = modifier.ReplacementWeapon; } );

      if ( replacementWeapon != ShipSystemType.None )
        return replacementWeapon;
    }
    // Index must be within InherentSystems; there is no bounds check of its own.
    return TypeData.InherentSystems[Index];
  }
  public int GetWeaponCount()
  {
    return TypeData.InherentSystems.Count;
  }

  /// <summary>
  /// Adds the rounding-free DPS of each system slot, with slot 0 possibly replaced, then rounds the
  /// total once.
  /// </summary>
  public int GetDPS( CombatSide Side, PilotType Pilot, ShipDesign AgainstDesign, PilotType AgainstPilot )
  {
    float toReturn = 0;

    for ( int i = 0; i < GetWeaponCount(); i++ )
    {
      ShipSystemType system = this.GetWeaponTypeByIndex( Pilot, i );
      float thisDPS = system.GetData().GetDPS( this, Side, Pilot, AgainstDesign, AgainstPilot );
      toReturn += thisDPS;
    }
    return Mathf.RoundToInt( toReturn );
  }

  /// <summary>
  /// Returns the mean range over all inherent system slots, whatever their category. The zero-count
  /// guard prevents dividing by zero.
  /// </summary>
  public int GetAttackRange( CombatSide Side, PilotType Pilot, bool IsForActual )
  {
    if ( GetWeaponCount() <= 0 )
      return 0;
    float toReturn = 0;
    for ( int i = 0; i < GetWeaponCount(); i++ )
    {
      ShipSystemType system = this.GetWeaponTypeByIndex( Pilot, i );
      toReturn += system.GetData().GetAttackRange( Side, null, this, Pilot, IsForActual );
    }
    return Mathf.RoundToInt( toReturn / GetWeaponCount() );
  }
  /// <summary>
  /// Same averaging as GetAttackRange, applied to each slot's shot speed.
  /// </summary>
  public int GetShotSpeed( CombatSide Side, PilotType Pilot )
  {
    if ( GetWeaponCount() <= 0 )
      return 0;
    float toReturn = 0;
    for ( int i = 0; i < GetWeaponCount(); i++ )
    {
      ShipSystemType system = this.GetWeaponTypeByIndex( Pilot, i );
      toReturn += system.GetData().GetShotSpeed( Side, null, this, Pilot );
    }
    return Mathf.RoundToInt( toReturn / GetWeaponCount() );
  }

  /// <summary>
  /// Factors multiply rather than add. Each stored value is a change, so value + 1 is the factor:
  /// ArmoredHull against Ballistic gives 1 − 0.85 = 0.15, and EnergyVulnerableField against Energy
  /// gives 3 + 1 = 4.
  /// </summary>
  public float GetIncomingHullDamageMultiplier( CombatSide Side, PilotType Pilot, DamageType DamageType )
  {
    float toReturn = 1f;

    DoForModifiers( Side, Pilot,
      delegate ( ShipModifierTypeData modifier )
      {
        if ( modifier.EffectType != ShipModifierEffectType.IncomingDamage )
          return;
        // A modifier whose lookup has entries, none of them for this damage type, is ignored for
        // this hit.
        if ( modifier.DamageModifierByShotType.GetHasAnyKeys() &&
             !modifier.DamageModifierByShotType.GetHasKey( DamageType ) )
          return;

        toReturn *= ( modifier.DamageModifierByShotType[DamageType] + 1f ); //convert to a normal traditional "1 is normal" kind of thing
      } );

    // A value of −1 gives factor 0, and the clamp stops any larger reduction from producing a
    // negative multiplier.
    if ( toReturn < 0 )
      toReturn = 0;

    return toReturn;
  }

  public bool GetShouldBeDisplayed()
  {
    // The player's home fleet type is shown before any other rule is checked, so none of the
    // exclusions below can hide it.
    if ( this.CreatedByRace == RaceType.Human && World.Instance.HomeFleet.ShipType == TypeData.Type )
      return true; //always show your own ship, even if it is a hacked version of another ship

    if ( TypeData.NeverRenders )
      return false;

    if ( TypeData.IsMeteor )
      return false;

    // For a race-restricted type, the race must match unless this is a human design of a
    // player-only type.
    if ( TypeData.RequiresRaceType != RaceType.None )
      if ( this.CreatedByRace != RaceType.Human || !TypeData.CanOnlyBePlayerShip )
        if ( TypeData.RequiresRaceType != this.CreatedByRace )
        return false;
    // Player-only types created by any race other than human are hidden.
    if ( this.CreatedByRace != RaceType.Human && TypeData.CanOnlyBePlayerShip )
      return false;
    // A human design of a race-restricted type that is not player-only is shown only when the
    // player's race is the required one.
    if ( TypeData.RequiresRaceType != RaceType.None && this.CreatedByRace == RaceType.Human && !TypeData.CanOnlyBePlayerShip &&
         TypeData.RequiresRaceType != World.Instance.PlayerRace )
      return false;
    // Human flagship types other than the home fleet's current flagship are hidden.
    if ( TypeData.IsFlagshipType && this.CreatedByRace == RaceType.Human && TypeData.Type != World.Instance.HomeFleet.Design.TypeData.Type )
      return false;
    if ( TypeData.IsPirateCenterpiece && this.CreatedByRace == RaceType.Human )
      return false;

    // Outside combat, non-deployable types are hidden unless they are flagships.
    if ( World.Instance.CurrentCombat == null && TypeData.IsNonDeployable && !TypeData.IsFlagshipType )
      return false;

    return true;
  }

  /// <summary>
  /// All stats are computed with no side and no pilot, so side modifiers, pilot modifiers and the
  /// player flagship bonus are not included.
  /// </summary>
  public string GetStatsForTooltip()
  {
    // The shared temporary buffer is released in finally, so it is handed back even if a lookup or
    // stat call throws.
    ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
    try
    {
      buffer.Add( Language.Current.GetValue( "ShipDesignStatsForTooltip" ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_Scale" ) ).Add( ": " ).Add( Language.Current.GetValue( "ShipScale_" + this.TypeData.Scale ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_ShipName" ) ).Add( ": " ).Add( this.TypeData.Name );

      // Types immune to all damage show a localized invincible line in place of the health figure.
      if ( TypeData.ImmuneToAllDamage )
        buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTooltip_Invincible" ) );
      else
        buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_MaxHealth" ) ).Add( ": " ).Add( this.GetMaxHullStrength(null, PilotType.None).ToString( "#,##0" ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_MaxShields" ) ).Add( ": " ).Add( this.GetMaxShieldStrength(null, PilotType.None).ToString( "#,##0" ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_MaxSpeed" ) ).Add( ": " ).Add( this.GetSpeed(null, PilotType.None).ToString( "#,##0" ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_DPS" ) ).Add( ": " ).Add( this.GetDPS( null, PilotType.None, null, PilotType.None ).ToString( "#,##0" ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTypeDetailsGrid_AttackRange" ) ).Add( ": " ).Add( this.GetAttackRange( null, PilotType.None, true ).ToString( "#,##0" ) );
      buffer.Add( "\n" ).Add( Language.Current.GetValue( "ShipTooltip_Weapons" ) );
      int numAdded = 0;
      for ( int i = 0; i < this.GetWeaponCount(); i++ )
      {
        ShipSystemType weaponType = this.GetWeaponTypeByIndex( PilotType.None, i );
        // Only systems whose category is Weapon are listed, comma-separated; the running count
        // decides when a separator is needed.
        if ( weaponType.GetData().Category == ShipSystemCategory.Weapon )
        {
          if ( numAdded > 0 )
            buffer.Add( ", " );
          buffer.Add( weaponType.GetData().Name );
          numAdded++;
        }
      }

      return buffer.ToString();
    }
    finally
    {
      ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
    }
  }
}


public static class ShipModifierTypeExtensionMethods
{
  /// <summary>
  /// Indexes Lookup by the enum's integer value; entries are filled only after
  /// ShipModifierTypeData.Initialize has run.
  /// </summary>
  public static ShipModifierTypeData GetData(this ShipModifierType Type)
  {
    return ShipModifierTypeData.Lookup[(int)Type];
  }
}
/// <summary>
/// A fixed array indexed by enum value. It is sized by the value passed in, normally Length, and
/// any key at or beyond that size throws an index error.
/// </summary>
public class ZenmevelEnumIndexedArray_ShipModifierType<T>
{
  readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_ShipModifierType( ShipModifierType Length ) { internalArray = new T[(int)Length]; }
  public T this[ShipModifierType key]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
/// <summary>
/// Static data for one modifier type: the effect it feeds, a magnitude, per-damage-type changes, or
/// a replacement weapon, depending on the effect.
/// </summary>
public class ShipModifierTypeData
{
  public readonly ShipModifierType Type;
  public readonly ShipModifierEffectType EffectType;
  /// <summary>
  /// A fractional change that callers add to 1, so 0.25 means +25% and −0.5 means −50%.
  /// </summary>
  public readonly float Magnitude;
  /// <summary>
  /// Each value is added to 1 by GetIncomingHullDamageMultiplier to form a damage factor.
  /// </summary>
  public readonly ZenmevelSparseLookup<DamageType, float> DamageModifierByShotType = ZenmevelSparseLookup<DamageType, float>.Create();

  public readonly ShipSystemType ReplacementWeapon;

  /// <summary>
  /// When set, OptionallyAddToShipDescription appends this modifier's localized description.
  /// </summary>
  bool AddToShipDescriptions;

  public ShipModifierTypeData( ShipModifierType Type )
  {
    this.Type = Type;

    // Each type sets only the fields its effect uses; the rest stay at their defaults. Any enum
    // value without a case throws, so new types need a case here.
    switch ( this.Type )
    {
      case ShipModifierType.None: //always a good idea to assign None and Length explicitly to something, so you don't get an error when iterating over the enum
      case ShipModifierType.Length:
        break;

      case ShipModifierType.ObstacleAvoidance:
        EffectType = ShipModifierEffectType.ObstacleEvasion;
        AddToShipDescriptions = true;
        break;

      case ShipModifierType.SpeedBoost25:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = 0.25f;
        break;
      case ShipModifierType.SpeedBoost50:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = 0.5f;
        break;
      case ShipModifierType.SpeedBoost100:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = 1f;
        break;
      case ShipModifierType.SpeedPenalty20:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = -0.20f;
        break;
      case ShipModifierType.SpeedPenalty50:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = -0.5f;
        break;
      case ShipModifierType.DeploymentSpeed175:
        EffectType = ShipModifierEffectType.DeploymentSpeed;
        Magnitude = 0.75f;
        break;

      case ShipModifierType.HealthBoost25:
        EffectType = ShipModifierEffectType.Hull;
        Magnitude = 0.25f;
        break;
      case ShipModifierType.HealthBoost100:
        EffectType = ShipModifierEffectType.Hull;
        Magnitude = 1f;
        break;
      case ShipModifierType.HealthPenalty25:
        EffectType = ShipModifierEffectType.Hull;
        Magnitude = -0.25f;
        break;
      case ShipModifierType.AttackPenalty50:
        EffectType = ShipModifierEffectType.Hull;
        Magnitude = -0.50f;
        break;

      case ShipModifierType.AttackBonus100:
        EffectType = ShipModifierEffectType.Attack;
        Magnitude = 1f;
        break;
      case ShipModifierType.AttackBonus50:
        EffectType = ShipModifierEffectType.Attack;
        Magnitude = 0.5f;
        break;
      case ShipModifierType.RangeBonus50:
        EffectType = ShipModifierEffectType.Range;
        Magnitude = 0.50f;
        break;
      case ShipModifierType.ShotSpeedBonus75:
        EffectType = ShipModifierEffectType.ShotSpeed;
        Magnitude = 0.75f;
        break;

      case ShipModifierType.TripleBulletWeak:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.TripleBulletWeak;
        break;
      case ShipModifierType.TripleBulletInterceptor:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.TripleBulletInterceptor;
        break;
      case ShipModifierType.TripleMultigun:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.TripleMultigun;
        break;
      case ShipModifierType.ExplosiveBulletWeak:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.ExplosiveBulletWeak;
        break;
      case ShipModifierType.ExplosiveBulletInterceptor:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.ExplosiveBulletInterceptor;
        break;
      case ShipModifierType.ExplosiveMultigun:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.ExplosiveMultigun;
        break;
      case ShipModifierType.ExplosiveHomingMissileWeak:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.HomingMissileWeakExplosive;
        break;
      case ShipModifierType.TripleSniperBullet:
        EffectType = ShipModifierEffectType.WeaponReplacement;
        ReplacementWeapon = ShipSystemType.TripleSniperBullet;
        break;

      case ShipModifierType.ArmoredHull:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Ballistic, -0.85f );
        AddToShipDescriptions = true;
        break;

      case ShipModifierType.EnergyAbsorbers:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Energy, -0.85f );
        DamageModifierByShotType.AddPair( DamageType.Ion, -1f );
        AddToShipDescriptions = true;
        break;
      case ShipModifierType.EnergyVulnerableField:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Energy, 3f );
        AddToShipDescriptions = true;
        break;
      case ShipModifierType.GravityRepulsor:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Gravity, -0.85f );
        AddToShipDescriptions = true;
        break;
      case ShipModifierType.LaserRefractive:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Laser, -0.90f );
        AddToShipDescriptions = true;
        break;
      case ShipModifierType.BlastSheath:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Concussive, -0.85f );
        AddToShipDescriptions = true;
        break;

      case ShipModifierType.DodgesPiercing:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Piercing, -1f );
        AddToShipDescriptions = true;
        break;
      case ShipModifierType.MissileJamming:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.Tracking, -1f );
        AddToShipDescriptions = true;
        break;

      case ShipModifierType.BuffAllyAttack150:
        EffectType = ShipModifierEffectType.Attack;
        Magnitude = 1.5f;
        break;
      case ShipModifierType.BuffAllySpeed150:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = 1.5f;
        break;

      // With Magnitude −100, GetSpeed's factor is −99; the clamp there turns this into a speed of
      // 0.
      case ShipModifierType.Immobilize:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = -100f;
        break;
      // These entries are keyed by DamageType.None; GetIncomingHullDamageMultiplier applies one
      // only when the looked-up damage type has a stored entry.
      case ShipModifierType.Invincible:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.None, -1f );
        break;
      case ShipModifierType.TakesHalfDamage:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.None, -0.5f );
        break;
      case ShipModifierType.DisableSteering:
        EffectType = ShipModifierEffectType.DisableSteering;
        break;

      case ShipModifierType.DeploymentSpeedPenalty75:
        EffectType = ShipModifierEffectType.DeploymentSpeed;
        Magnitude = -0.75f;
        break;

      case ShipModifierType.AttackBoost300:
        EffectType = ShipModifierEffectType.Attack;
        Magnitude = 3f;
        break;
      case ShipModifierType.MustTravelAtMaxSpeed:
        EffectType = ShipModifierEffectType.MustTravelAtMaxSpeed;
        break;

      case ShipModifierType.TakesOneFifthDamage:
        EffectType = ShipModifierEffectType.IncomingDamage;
        DamageModifierByShotType.AddPair( DamageType.None, -0.2f );
        break;

      case ShipModifierType.WeaponsCannotTrack:
        EffectType = ShipModifierEffectType.WeaponsCannotTrack;
        break;

      case ShipModifierType.SpeedBoost900:
        EffectType = ShipModifierEffectType.Speed;
        Magnitude = 9f;
        break;

      default:
        throw new System.Exception("ShipModifierTypeData.ctor: no switch case defined for '" + this.Type + "'!");
    }
  }
  /// <summary>
  /// Filled by Initialize; enum values before ObstacleAvoidance are left unset.
  /// </summary>
  public static ShipModifierTypeData[] Lookup = new ShipModifierTypeData[(int)ShipModifierType.Length];
  static bool HasInitialized = false;

  public delegate void ProcessorDelegate( ShipModifierTypeData Item );

  /// <summary>
  /// Appends the text after the literal tag and a space, using the localization key built from the
  /// type name; the string is unchanged when the flag is off.
  /// </summary>
  public void OptionallyAddToShipDescription( ref string ShipDescription )
  {
    if ( AddToShipDescriptions )
      ShipDescription = ShipDescription + " [#999999]" + Language.Current.GetValue( "ShipModifierType_Desc_" + this.Type );
  }

  /// <summary>
  /// The flag makes later calls do nothing, so the table is built once.
  /// </summary>
  public static void Initialize()
  {
    if ( HasInitialized )
      return; //should not call more than once
    HasInitialized = true;
    for ( ShipModifierType enumValue = ShipModifierType.ObstacleAvoidance; enumValue < ShipModifierType.Length; enumValue++ )
    {
      Lookup[(int)enumValue] = new ShipModifierTypeData( enumValue );
    }
  }
}
/// <summary>
/// Pairs a modifier type with a remaining duration in seconds; Create sets both fields.
/// </summary>
public class TemporaryModifierEntry
{
  public ShipModifierType Modifier;
  public float RemainingSeconds;

  private TemporaryModifierEntry() { }
  public static TemporaryModifierEntry Create( ShipModifierType Modifier, float Duration )
  {
    TemporaryModifierEntry toReturn = new TemporaryModifierEntry();
    toReturn.Modifier = Modifier;
    toReturn.RemainingSeconds = Duration;
    return toReturn;
  }

  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
  {
    // The write order, modifier then seconds, must match the read order in DeserializeFrom.
    Buffer
      .AddItem( (int)Modifier )
      .AddItem( RemainingSeconds )
      ;
  }
  public static TemporaryModifierEntry DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
  {
    return new TemporaryModifierEntry()
    {
      Modifier = (ShipModifierType)InputBuffer.ReadInt32(),
      RemainingSeconds = InputBuffer.ReadFloat()
    };
  }
}


public static class ShipOrderTypeExtensionMethods
{
  /// <summary>
  /// Indexes Lookup by the enum's integer value; entries are filled only after
  /// FlockOrderTypeData.Initialize has run.
  /// </summary>
  public static FlockOrderTypeData GetData(this FlockOrderType Type)
  {
    return FlockOrderTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_ShipOrderType<T>
{
  readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_ShipOrderType(FlockOrderType Length) { internalArray = new T[(int)Length]; }
  public T this[FlockOrderType key]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
/// <summary>
/// Static data for each order type, currently just the colour of its line; any type without a case
/// keeps white.
/// </summary>
public class FlockOrderTypeData
{
  public readonly FlockOrderType Type;
  public readonly Color LineColor = ColorMath.White;

  public FlockOrderTypeData( FlockOrderType Type )
  {
    this.Type = Type;

    switch ( this.Type )
    {
      case FlockOrderType.None: //always a good idea to assign None and Length explicitly to something, so you don't get an error when iterating over the enum
      case FlockOrderType.Length:
        break;
      case FlockOrderType.Move:
        LineColor = ColorMath.Yellow;
        break;
      case FlockOrderType.Attack:
        LineColor = ColorMath.Red;
        break;
      default:
        // Any order type without a case throws, so each new enum value needs a case here.
        throw new System.Exception( "ShipOrderTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
    }
  }
  public static FlockOrderTypeData[] Lookup = new FlockOrderTypeData[(int)FlockOrderType.Length];
  static bool HasInitialized = false;

  public static void Initialize()
  {
    if ( HasInitialized )
      return; //should not call more than once
    HasInitialized = true;
    // Unlike the modifier table, this loop starts at None, so every value below Length gets an
    // entry, None included.
    for ( FlockOrderType enumValue = FlockOrderType.None; enumValue < FlockOrderType.Length; enumValue++ )
    {
      Lookup[(int)enumValue] = new FlockOrderTypeData( enumValue );
    }
  }
}

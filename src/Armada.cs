/*
 * Holds one armada of a node's fleet: its flotilla count, base power, visual seed and current
 * priority, along with the node that owns it. The priority is resolved against the owning race's
 * planets and raid suppression. When the priority changes, the armada can be split off into its
 * own attack fleet or docked into a friendly node, and the node it ends up on is returned.
 * Flotillas and power are clamped into a shared range by the add, lose and consistency methods.
 * ArmadaTypeData supplies per-race images through a lookup array, and Initialize must fill that
 * array before any GetData call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Armada
{
  public NonSimNodeDecoration Decoration = new NonSimNodeDecoration();
  /// <summary>
  /// How many flotillas are in the armada?
  /// </summary>
  public int FlotillaCount;
  /// <summary>
  /// The base power level. Ships each have 10 "points", so 15 would be 1 full ship and 5 left over. Note that this is only a base level -- it will be modified by various things.
  /// </summary>
  public int BasePowerLevel;
  /// <summary>
  /// A random seed for visuals
  /// </summary>
  public int RandomSeed;
  /// <summary>
  /// What priority activity are we currently engaged in?
  /// Type=("ShipPriorityType")
  /// </summary>
  public ShipPriorityType CurrentPriority;
  /// <summary>
  /// Certain special armadas have a special ship type that can't be printed to the log or shown anywhere, but is nice for visual or special behavior reasons
  /// Type=("ShipType")
  /// </summary>
  public ShipType SpecialCenterpieceType;
  /// <summary>
  /// September 24, 2019: Supports granting a basic kill count for achievement tracking purposes
  /// </summary>
  public int LostInThisCombat_Flagships;
  /// <summary>
  /// September 24, 2019: Supports granting a basic kill count for achievement tracking purposes
  /// </summary>
  public float LostInThisCombat_Power;
  


  /// <summary>
  /// Not serialized, so it is null after Create; DeserializeFrom fills it from its argument. The
  /// power, image and raiding methods dereference it and need it set.
  /// </summary>
  public MetaMapNode ParentNode;
  /// <summary>
  /// Taken from a static counter in each process and never serialized, so the same armada gets a
  /// different value after a load.
  /// </summary>
  public int debugID;
  private static int nextDebugID;
  #region management
  private Armada() {
    
    debugID = nextDebugID++;
  }
  #endregion
  #region attribute scope
  #region static instance methods
  public static Armada Create() {
    return Armada.Create( ShipType.None );
  }
  public static Armada Create( ShipType SpecialCenterpieceType ) {
    Armada toReturn = new Armada();
    toReturn.SpecialCenterpieceType = SpecialCenterpieceType;
    //note that the value for this changed back in the 2.2 era.. it WAS 100000
    toReturn.RandomSeed = Configuration.PermanentRandom.Next( 1, 1000000000 ); //I doubt this actually adds strength, but just in case
    return toReturn;
  }
  /// <summary>
  /// Writes seven values. DeserializeFrom must read them in the same order and with the same types.
  /// Decoration, ParentNode and debugID are not written.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( this.FlotillaCount );
    Buffer.AddItem( this.BasePowerLevel );
    Buffer.AddItem( this.RandomSeed );
    Buffer.AddItem( (Int32)this.CurrentPriority );
    Buffer.AddItem( (Int32)this.SpecialCenterpieceType );
    Buffer.AddItem( this.LostInThisCombat_Flagships);
    Buffer.AddItem( this.LostInThisCombat_Power);
  }
  public static Armada DeserializeFrom( MetaMapNode ParentNode, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    Armada toReturn = new Armada();
    toReturn.ParentNode = ParentNode;
    toReturn.FlotillaCount = InputBuffer.ReadInt32();
    toReturn.BasePowerLevel = InputBuffer.ReadInt32();
    toReturn.RandomSeed = InputBuffer.ReadInt32();
    toReturn.CurrentPriority = (ShipPriorityType)InputBuffer.ReadInt32();
    toReturn.SpecialCenterpieceType = (ShipType)InputBuffer.ReadInt32();
    toReturn.LostInThisCombat_Flagships = InputBuffer.ReadInt32();
    toReturn.LostInThisCombat_Power = InputBuffer.ReadFloat();
    return toReturn;
  }
  #endregion
  #region instance methods
  public int GetEffectivePowerLevel() {
    // Rounds up, so 15 base power with a 1.1 multiplier gives ceil(16.5) = 17.
    return Mathf.CeilToInt( this.BasePowerLevel * this.ParentNode.Owner.State.GetShipAttackPowerMultiplier() );
  }
  public GameImage GetImage() {
    ArmadaType imageRequested = this.GetArmadaType();
    GameImage toReturn = imageRequested.GetData().ImagesByRace[this.ParentNode.Owner.Type];
    if ( toReturn != null )
      return toReturn;
    // Falls back to the race-neutral image when no file existed for the owner's race. That slot
    // can itself be null if the neutral file is missing too.
    return imageRequested.GetData().ImagesByRace[RaceType.None];
  }
  public ArmadaType GetArmadaType() {
    if ( this.ParentNode == null )
      return ArmadaType.Normal;
    // The pirate check runs before the switch, so a pirate node of any listed type still gets the
    // Pirate look.
    if ( this.ParentNode.TypeData.IsPirateFleet )
      return ArmadaType.Pirate;
    switch ( this.ParentNode.TypeData.Type ) {
      case MetaMapNodeType.AFAFleet:
        return ArmadaType.AFA;
      case MetaMapNodeType.AssassinFleet:
        return ArmadaType.Assassin;
      case MetaMapNodeType.OutpostBuildingFleet:
        return ArmadaType.OutpostConstructorEscort;
      case MetaMapNodeType.TradeFleet:
        return ArmadaType.FreighterEscort;
      case MetaMapNodeType.SkirmisherFleet:
        return ArmadaType.Skirmisher;
    }
    return ArmadaType.Normal;
  }
  public ShipPriorityType GetPriority( MetaMapNode ContainingNode ) {
    if ( this.CurrentPriority == ShipPriorityType.DefendPlanet ) {
      // If the owner has no planets at all, this stays false and the armada also switches to
      // Raiding.
      bool foundNonInvinciblePlanet = false;
      ContainingNode.Owner.State.DoForPlanets( delegate ( MetaMapNode planet ) {
        if ( foundNonInvinciblePlanet ) return;
        if ( planet.GetIsInvincible() ) return;
        foundNonInvinciblePlanet = true;
      } );
      if ( !foundNonInvinciblePlanet ) {
        // This early return skips the suppression check below, so a Raiding result from here is
        // not turned into Picket.
        return ShipPriorityType.Raiding; //all planets are invincible; none are worth defending; switch over to raiders and kill their creatures!
      }
    }
    if ( this.CurrentPriority == ShipPriorityType.Raiding &&
        ContainingNode.Owner.State.SuppressRaidBehaviorForXMonths > 0 ) {
      return ShipPriorityType.Picket;
    }
    return this.CurrentPriority;
  }
  public bool GetIsRaiding() {
    return this.GetPriority( this.ParentNode ) == ShipPriorityType.Raiding;
  }
  /// <summary>
  /// Returns the node that holds this armada afterwards, which may be a newly created attack fleet
  /// or a docking target. Priorities not listed leave the node unchanged.
  /// </summary>
  public MetaMapNode DoOnPriorityChangeLogic( MetaMapNode CurrentlyPartOfNode ) {
    switch ( this.GetPriority( CurrentlyPartOfNode ) ) {
      case ShipPriorityType.DefendPlanet:
        // An armada already sitting on a major dockable node stays where it is.
        if ( CurrentlyPartOfNode.TypeData.IsMajorDockableNode ) break;
        // Splits only when the armada shares its node or sits on a non-fleet node, so a lone
        // armada already in a fleet is moved as it is.
        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 ) {
          MetaMapNode split = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          //we are splitting out this, because whether or not we got very large, we're definitely not attack
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          split.AddDefenseArmada( this );
          CurrentlyPartOfNode = split;
        }
        MetaMapNode target = CurrentlyPartOfNode.GetNodeIsDockedAt( false, false );
        if ( target != null &&
             target.TypeData.IsMajorDockableNode &&
             target.Owner == CurrentlyPartOfNode.Owner ) {
          //dock!
          CurrentlyPartOfNode.TransferAllPopulationAndStockpileTo( target );
          target.AddDefenseShipRange( CurrentlyPartOfNode.DefenseArmadas );
          // Cleared only after the range is handed to the target, which leaves the fleet node
          // holding no armadas.
          CurrentlyPartOfNode.DefenseArmadas.Clear();
          CurrentlyPartOfNode = target;
        }
        break;
      case ShipPriorityType.DefendOutpost:
        // Same pattern as DefendPlanet, but the home must be a minor dockable node that is not
        // derelict.
        if ( CurrentlyPartOfNode.TypeData.IsDockableNode && !CurrentlyPartOfNode.TypeData.IsMajorDockableNode && !CurrentlyPartOfNode.IsDerelict ) break;
        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 ) {
          MetaMapNode split = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          //we are splitting out this, because whether or not we got very large, we're definitely not attack
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          split.AddDefenseArmada( this );
          CurrentlyPartOfNode = split;
        }
        MetaMapNode outpostTarget = CurrentlyPartOfNode.GetNodeIsDockedAt( false, false );
        if ( outpostTarget != null &&
             outpostTarget.TypeData.IsDockableNode && !outpostTarget.TypeData.IsMajorDockableNode && !outpostTarget.IsDerelict &&
             outpostTarget.Owner == CurrentlyPartOfNode.Owner ) {
          //dock!
          CurrentlyPartOfNode.TransferAllPopulationAndStockpileTo( outpostTarget );
          outpostTarget.AddDefenseShipRange( CurrentlyPartOfNode.DefenseArmadas );
          CurrentlyPartOfNode.DefenseArmadas.Clear();
          CurrentlyPartOfNode = outpostTarget;
        }
        break;
      case ShipPriorityType.PeacefulPatrolling:
      case ShipPriorityType.Picket:
      case ShipPriorityType.Raiding:
      case ShipPriorityType.Suppressing:
        // These priorities only need the armada to be a fleet of its own; no docking is tried.
        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 ) {
          MetaMapNode split = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          split.AddDefenseArmada( this );
          CurrentlyPartOfNode = split;
        }
        break;
    }
    return CurrentlyPartOfNode;
  }
  public bool GetHasBeenDestroyed() {
    return this.FlotillaCount <= 0;
  }
  public void DoArmadaDeathBleatLogic( MetaMapNode ContainingNode, MetaMapNode OpponentNode ) {
    // Rogue fleets produce no loss bleat.
    if ( ContainingNode.TypeData.IsRogueFleet ) return;
    RacialBleat bleat = RacialBleat.Create( BleatType.LostAShip, ContainingNode.Owner.Type, ContainingNode );
    bleat.RelatedShipName = String.Empty;
    bleat.RelatedShipRace = ContainingNode.Owner.Type;
    bleat.RelatedShipType = ShipType.None;
    // The cause text is a pirate string for pirate opponents, a home fleet string for HomeFleet
    // nodes, and otherwise the opposing owner's third-person name.
    if ( OpponentNode.TypeData.IsPirateFleet ) {
      bleat.RelatedString = Language.Current.GetValue( "ShipLostBleat_Cause_Pirates" );
    }
    else {
      switch ( OpponentNode.TypeData.Type ) {
        case MetaMapNodeType.HomeFleet: bleat.RelatedString = Language.Current.GetValue( "ShipLostBleat_Cause_HomeFleet" ); break;
        default: bleat.RelatedString = OpponentNode.Owner.NameThirdPerson; break;
      }
    }
    World.Instance.AddNewBleat( bleat );
  }
  public void LoseFlotillaFlagships( int count ) {
    // Integer division drops any remainder: with 3 flagships per flotilla, losing 7 removes 2
    // flotillas and losing 2 removes none.
    int numFlotillas = count / World.Instance.DifficultyCombat.FlagshipsPerFlotilla;
    this.FlotillaCount -= numFlotillas;
    if ( this.FlotillaCount < 0 )
      this.FlotillaCount = 0;
  }
  public void LoseFlotillas( int count ) {
    this.FlotillaCount -= count;
    if ( this.FlotillaCount < 0 )
      this.FlotillaCount = 0;
  }
  public void AddFlotillas( int count ) {
    this.FlotillaCount += count; 
    // Flotillas are capped at five. Each flotilla over the cap becomes one point of base power, so
    // 4 + 3 gives 5 flotillas and AddPower(2).
    if ( this.FlotillaCount > 5 ) {
      int extra = this.FlotillaCount - 5;
      this.FlotillaCount = 5;
      this.AddPower( extra );
    }
  }
  public void DoConsistencyChecks() {
    // Power is raised first and the flotilla minimum is then taken from the possibly raised power.
    // For 4 flotillas and 12 power, power becomes 30 and 3 flotillas are allowed, so the count
    // stays 4. With 0 flotillas the minimum is -10, so power is left alone.
    int minPower = ( this.FlotillaCount - 1 ) * 10;
    if ( this.BasePowerLevel < minPower )
      this.BasePowerLevel = minPower;
    int minFlotillas = this.BasePowerLevel / 10;
    // 57 power implies 5 flotillas, and 100 power implies 10, which is capped to 5.
    if ( minFlotillas > 5 ) minFlotillas = 5;
    if ( this.FlotillaCount < minFlotillas )
      this.FlotillaCount = minFlotillas;
  }
  public void LosePower( int Power ) {
    this.BasePowerLevel -= Power;
    if ( this.BasePowerLevel < 0 ) this.BasePowerLevel = 0;
  }
  public void AddPower( int Power ) {
    this.BasePowerLevel += Power;
    // 100 is the ceiling, matching 5 flotillas at 10 points each plus headroom from AddFlotillas
    // overflow.
    if ( this.BasePowerLevel > 100 )
      this.BasePowerLevel = 100;
  }
  public int GetCurrentStrengthForAutoresolve() {
    // Each flotilla counts as 10 after scaling and rounding up, plus the effective power. For 3
    // flotillas, 20 power and a 0.9 multiplier, that is ceil(2.7) * 10 + ceil(18) = 30 + 18 = 48.
    return (Mathf.CeilToInt( this.FlotillaCount * this.ParentNode.Owner.State.GetShipAttackPowerMultiplier() ) *  //round so that there is never a lost flotilla
      10) +
         this.GetEffectivePowerLevel();
  }
  #endregion
  #endregion
  #region nested classes
  public delegate void ProcessorDelegate( Armada Item );
  #endregion
}
public static class ArmadaTypeExtensionMethods {
  public static ArmadaTypeData GetData( this ArmadaType Type ) {
    // Returns null until ArmadaTypeData.Initialize has filled Lookup.
    return ArmadaTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_ArmadaType<T> {
  private readonly T[] internalArray;
  /// <summary>
  /// The array size comes from the enum value passed in, and each key indexes by its integer value.
  /// A key outside that size throws IndexOutOfRangeException.
  /// </summary>
  public ZenmevelEnumIndexedArray_ArmadaType( ArmadaType Length ) {
    internalArray = new T[(int)Length];
  }
  public T this[ArmadaType key] {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}

public class ArmadaTypeData {
  public readonly ArmadaType Type;
  public readonly ZenmevelEnumIndexedArray_RaceType<GameImage> ImagesByRace = new ZenmevelEnumIndexedArray_RaceType<GameImage>( RaceType.Length );
	public ArmadaTypeData( ArmadaType Type ) {
    this.Type = Type;
    bool UsesResources = true;
    // Always true, so the image loop runs for every type except None and Length.
    bool UsesImages = true;
    switch (this.Type) {
      case ArmadaType.None:
      case ArmadaType.Length:
        UsesResources = false; break;
    }
    if ( UsesResources && UsesImages ) {
      string assetName = "Ships/MetaMap/Armada_"+this.Type.ToString();
      // RaceType.None loads the plain asset name. Each other race adds "_" and the race name, so
      // only races with their own file get a specific image.
      for ( RaceType race = RaceType.None; race < RaceType.Length; race++ ) {
        string assetNameForRace = assetName;
        if ( race != RaceType.None ) assetNameForRace = assetNameForRace + "_" + race.ToString();
        string filePath = Configuration.CurrentDirectory + "Images/" + assetNameForRace + ".png";
        // Missing files are skipped quietly, which leaves that race's slot null for GetImage to
        // fall back from.
        if ( !System.IO.File.Exists( filePath ) ) continue;
        this.ImagesByRace[race] = Game.Instance.LoadImage( assetNameForRace, 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
      }
    }
	}
	
	public static ArmadaTypeData[] Lookup = new ArmadaTypeData[ (int)ArmadaType.Length ];
  private static bool HasInitialized = false;
  public static void Initialize() {
    if ( HasInitialized ) return;
    // Setting the flag before the loop makes later calls return at once, even ones made while the
    // loop is still running.
    HasInitialized = true;
    //This setInitialized construct prevents an infinite loop if any images are referenced in loading via database load XML
		for ( ArmadaType enumVal = ArmadaType.None ; enumVal < ArmadaType.Length ; enumVal++ )
			Lookup[(int)enumVal] = new ArmadaTypeData(enumVal);
  }
}

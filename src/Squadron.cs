/*
 * Holds one squadron of a ship type carried by a parent ship: how many ships remain, which pilot
 * and race design it uses, and which combat side owns it. Modifier effects come from the design
 * that World looks up by Type and CreatingRace, combined with Side and PilotType. Deployment
 * checks scan the owning side's ships for a drone that matches this squadron.
 */
using System;
using Zenmevel.Universal;

public class Squadron
{
  public ShipType Type;
  public Int32 CurrentCount;
  public PilotType PilotType;
  public RaceType CreatingRace;
  public Boolean IsTemporarySquadron;
  public CombatSide Side;

  public Int32 AutoResolveTempLostHealth;

  /// <summary>
  /// The constructor is private, so outside code builds instances only through Create or
  /// DeserializeFrom. Create leaves Side null until something assigns it.
  /// </summary>
  Squadron( ShipType Type )
  {
    this.Type = Type;
  }
  static CombatEncounter Combat{ get{ return World.Instance.CurrentCombat; } }
  public static Squadron Create( ShipType Type, PilotType PilotType = PilotType.None, RaceType CreatingRace = RaceType.None )
  {
    return new Squadron( Type ) {
      CreatingRace = CreatingRace,
      PilotType = PilotType
    };
  }
  /// <summary>
  /// Writes type, count, pilot, race and the temporary flag as five items, and DeserializeFrom
  /// reads them back in exactly this order, so a change here must be mirrored there. Side is not
  /// written; the loader passes it back in.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, Boolean IsForSendingOverNetwork )
  {
    Buffer.AddItem( (Int32)Type );
    Buffer.AddItem( CurrentCount );
    Buffer.AddItem( (Int32)PilotType );
    Buffer.AddItem( (Int32)CreatingRace );
    Buffer.AddItem( IsTemporarySquadron );
  }
  public static Squadron DeserializeFrom( CombatSide Side, ZenmevelDeserializationBuffer InputBuffer, Boolean IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
  {
    ShipType Type = (ShipType)InputBuffer.ReadInt32();
    return new Squadron( Type ) {
      Side = Side,
      CurrentCount = InputBuffer.ReadInt32(),
      PilotType = (PilotType)InputBuffer.ReadInt32(),
      CreatingRace = (RaceType)InputBuffer.ReadInt32(),
      IsTemporarySquadron = InputBuffer.ReadBool()
    };
  }
  public void DoForModifiers( ShipModifierTypeData.ProcessorDelegate Processor )
  {
    GetDesign().DoForModifiers( Side, PilotType, Processor );
  }

  public Single GetEffectMagnitude( ShipModifierEffectType Effect )
  {
    return GetDesign().GetEffectMagnitude( Side, PilotType, Effect );
  }

  public Single GetDeploymentSpeedMulitplier()
  {
    // Starts at 1 and multiplies. A magnitude of 0.2 gives 1.2, and a non-player side with two
    // active penalty modifiers then gets 1.2 × 0.9 × 0.9 ≈ 0.97.
    Single Ret = 1;
    Ret *= 1 + GetEffectMagnitude( ShipModifierEffectType.DeploymentSpeed );
    if ( !Side.IsPlayerSide )
    {
      for ( Int32 Loop = RaceTypeExtensionMethods.GetData(Side.Race).State.GetCountOfActiveModifiersOfType( MetagameModifierType.SquadronDeploymentSpeed_Penalty_10 ); Loop > 0; Loop-- )
        Ret *= 0.9f;
    }
    // Floors the result so that a magnitude of -0.95, which gives 0.05, still yields 0.1.
    if ( Ret < 0.1f )
      Ret = 0.1f;
    return Ret;
  }
  public ShipDesign GetDesign()
  {
    return World.Instance.GetDesignFor( Type, CreatingRace );
  }

  public Boolean GetIsAlreadyDeployed( Int32 SquadronIndex, Ship ParentShip )
  {
    if ( Combat == null )
      return false;
    if ( CurrentCount <= 0 )
      return true; //we'll say it is, since there aren't any spare to deploy
    return GetFirstDeployedDrone( SquadronIndex, ParentShip ) != null;
  }
  public Ship GetFirstDeployedDrone( Int32 SquadronIndex, Ship ParentShip )
  {
    if ( Combat == null )
      return null;
    if ( CurrentCount <= 0 )
      return null;
    if ( Side == null ) //can happen at the end of an auto resolve
      return null;
    Ship Ret = null;

    //This is... somewhat intensive, but should be okay
    Side.DoForShips( delegate( Ship Drone )
    {
      // The delegate cannot stop DoForShips early, so once a match is found every later ship
      // returns here and the first match is kept. A match needs the same squadron index, parent
      // ship ID and ship type.
      if ( Ret != null )
        return;
      if ( Drone.SquadronIndex != SquadronIndex )
        return;
      if ( Drone.DeployedByShipID != ParentShip.PrimaryKeyID )
        return;
      if ( Drone.Design.TypeData.Type != Type )
        return;
      Ret = Drone;
    } );
    return Ret;
  }

  public Int32 GetMaximumShipsInSquadron()
  {
    // Only player-created squadrons are scaled by the combat difficulty; for example, a base of 6
    // with a multiplier of 2 allows 12.
    if ( CreatingRace == RaceType.Player )
      return ShipTypeExtensionMethods.GetData(Type).BaseShipsPerSquadron * World.Instance.DifficultyCombat.PlayerSquadronSizeMultiplier;
    else
      return ShipTypeExtensionMethods.GetData(Type).BaseShipsPerSquadron;
  }

  public delegate void ProcessorDelegate( Squadron Item );
}

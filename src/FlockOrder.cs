/// <summary>
/// Holds one flock order, either a move toward a point or an attack on a ship ID, and decides
/// whether that order still applies. Move orders store ship ID 0, and attack orders store the
/// ZeroZeroPoint. SerializeTo and DeserializeFrom exchange four ints in a fixed order. GetIsValid
/// needs the flock's lead ship, and it can rewrite a buddy flock's move point as a side effect.
/// </summary>
public class FlockOrder
{
  public readonly FlockOrderTypeData TypeData;
  public ZenmevelPoint RelatedPoint;
  public readonly int RelatedShipID = -1;

  FlockOrder(FlockOrderType Type, ZenmevelPoint RelatedPoint, int RelatedShipID )
  {
    this.TypeData = Type.GetData();
    this.RelatedPoint = RelatedPoint;
    this.RelatedShipID = RelatedShipID;
  }

  static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

  public static FlockOrder Create_Move( FlockOrderType Type, ZenmevelPoint RelatedPoint )
  {
    FlockOrder Order = new FlockOrder( Type, RelatedPoint, 0 );
    return Order;
  }
  public static FlockOrder Create_Attack(FlockOrderType Type, int RelatedShipID )
  {
    FlockOrder Order = new FlockOrder( Type, ZenmevelPoint.ZeroZeroPoint, RelatedShipID );
    return Order;
  }


  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
  {
    // The write order (type, X, Y, ship ID) must match the read order in DeserializeFrom exactly,
    // or every field after the mismatch is misread.
    Buffer.AddItem( (int)this.TypeData.Type ).AddItem( this.RelatedPoint.X ).AddItem( this.RelatedPoint.Y ).AddItem( this.RelatedShipID );
  }
  public static FlockOrder DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
  {
    FlockOrderType Type = (FlockOrderType)InputBuffer.ReadInt32();
    ZenmevelPoint RelatedPoint;
    RelatedPoint.X = InputBuffer.ReadInt32();
    RelatedPoint.Y = InputBuffer.ReadInt32();
    int RelatedShipID = InputBuffer.ReadInt32();
    FlockOrder ToReturn = new FlockOrder( Type, RelatedPoint, RelatedShipID );
    return ToReturn;
  }


  public bool GetIsValid( Flock flock )
  {
    Ship OurShip = flock.GetLeadShip();
    if ( OurShip == null )
      return false;
    switch ( TypeData.Type )
    {
      case FlockOrderType.Move:
        // For a buddy flock tied to a ship, the move point is pulled onto that ship's position
        // when it has drifted more than 400 away by this range measure, which changes the stored
        // order.
        if ( flock.CalculateFlockBehavior() == FlockBehaviorType.Buddy &&
            flock.AIRelatedShipID >= 0 )
        {
          Ship SourceShip = World.Instance.CurrentCombat.GetShipByID( flock.AIRelatedShipID );
          if ( SourceShip != null )
          {
            ZenmevelPoint SourcePoint = ZenmevelPoint.FromUnityVector2( SourceShip.WorldLocation );
            if ( Mat.VeryBasicWrongRange( SourcePoint, this.RelatedPoint ) > 400 )
              this.RelatedPoint = SourcePoint;
          }
        }
        // Some flocks skip the arrival test entirely, so their move orders never expire by
        // reaching the point.
        if ( flock.GetMoveOrdersAreNeverInvalidatedByProximity() == false ) {
        bool GoodEnough = false;
        // A flock that stays in motion checks only its lead ship. Any other flock keeps the order
        // while at least one member is still off position.
        if ( flock.GetShouldStayInMotion() )
          GoodEnough = !OurShip.GetIsInOrderedPosition( this );
        else
        {
          for ( int i = 0; i < flock.Ships.Count; i++ )
          {
            if ( !flock.Ships[i].GetIsInOrderedPosition( this ) )
            {
              GoodEnough = true;
              break; //if ANY are not at their destination, then it's still good
            }
          }
        }
        // Everyone has arrived, so the move order is finished.
        if ( !GoodEnough )
          return false;
        }
        break;
      case FlockOrderType.Attack:
        // An attack order lapses once the target ship is gone or is no longer hostile to our side.
        Ship OtherShip = Combat.GetShipByID( this.RelatedShipID );
        if ( OtherShip == null )
          return false; //it's gone!
        if ( OurShip.Side.GetIsHostileTowards( OtherShip.Side ) == false )
          return false; //this isn't asserting, as it's shipside, events may have changed things
        break;
    }
    return true;
  }

  public delegate void ProcessorDelegate( FlockOrder Item );
}

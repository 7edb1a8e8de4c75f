/*
 * Models a two-way trade route between two map nodes, each exporting one raw resource type. Each
 * month DoTradeRouteMonthLogic either reports that the route should be removed, or spawns a trade
 * fleet in each direction, credits both planets' resource stores, and shifts either economic RCI
 * values or owner attitudes. Serialization stores only node primary keys and rebuilds the
 * references through World.FindMetaMapNodeByID, so nodes must exist before routes are loaded.
 * RateTripledForXMonths counts down one per processed month while the bonus applies.
 */
using System;
using System.Linq;


using Object = UnityEngine.Object;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;

public class TradeRoute {
	public MetaMapNode OriginPlanet;
	public PlanetRawResourceType OriginResource;

	public MetaMapNode DestinationPlanet;
	public PlanetRawResourceType DestinationResource;

	/// <summary>
	/// Months left at triple rate; reduced by one in each month that is processed without removal.
	/// </summary>
	public int RateTripledForXMonths;

	TradeRoute() { }

	public static TradeRoute Create( MetaMapNode Origin, PlanetRawResourceType Outgoing,
		MetaMapNode Destination, PlanetRawResourceType Incoming )
	{
		TradeRoute ToReturn = new TradeRoute();
		ToReturn.OriginPlanet = Origin;
		ToReturn.OriginResource = Outgoing;
		ToReturn.DestinationPlanet = Destination;
		ToReturn.DestinationResource = Incoming;

		return ToReturn;
	}

	public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
		// The field order must match DeserializeFrom: origin id, origin resource, destination id,
		// destination resource, tripled months. The network flag does not change the layout.
		Buffer.AddItem( OriginPlanet.PrimaryKeyID )
			.AddItem( (int)OriginResource )
			.AddItem( DestinationPlanet.PrimaryKeyID )
			.AddItem( (int)DestinationResource )
			.AddItem( RateTripledForXMonths );
	}

	public static TradeRoute DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer,
		bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
		TradeRoute ToReturn = new TradeRoute();

		// Node references are looked up through World, so the map nodes must already be loaded
		// when routes are read.
		ToReturn.OriginPlanet = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );
		ToReturn.OriginResource = (PlanetRawResourceType)InputBuffer.ReadInt32();
		ToReturn.DestinationPlanet = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );
		ToReturn.DestinationResource = (PlanetRawResourceType)InputBuffer.ReadInt32();
		ToReturn.RateTripledForXMonths = InputBuffer.ReadInt32();
		return ToReturn;
	}

	/// <summary>
	/// Returns true to ask the caller to drop the route. Every removal check runs before any fleets
	/// or resources are created, so a removed route has no effect that month. Removal happens for a
	/// shared owner, an endpoint over its outgoing-route maximum for its resource, or either owner
	/// attacking the other.
	/// </summary>
	public bool DoTradeRouteMonthLogic( int Month ) {
		if ( OriginPlanet.Owner == DestinationPlanet.Owner ) //hooray, we captured one of our own. That was fast!
		{
			return true; //remove this one
		}

		if ( OriginPlanet.GetOutgoingTradeRouteCount( OriginResource ) > OriginPlanet.GetOutgoingTradeRouteMax( OriginResource ) )
		{
			return true; //remove this one
		}

		if ( DestinationPlanet.GetOutgoingTradeRouteCount( DestinationResource ) > DestinationPlanet.GetOutgoingTradeRouteMax( DestinationResource ) )
		{
			return true; //remove this one
		}

		if ( OriginPlanet.Owner.State.GetIsAttacking( DestinationPlanet.Owner.State ) ) {
			return true; //remove this one
		}

		if ( DestinationPlanet.Owner.State.GetIsAttacking( OriginPlanet.Owner.State ) )
		{
			return true; //remove this one
		}

		if ( OriginPlanet.GetOutgoingTradeRouteMax( OriginResource ) < OriginPlanet.GetOutgoingTradeRouteCount( OriginResource ) ) {
			return true; //remove this one
		}

		if ( DestinationPlanet.GetOutgoingTradeRouteMax( DestinationResource ) < DestinationPlanet.GetOutgoingTradeRouteCount( DestinationResource ) )
		{
			return true; //remove this one
		}

		// The base amount is 500 in each direction before any tripling.
		int toDestination = 500;
		int toOrigin = 500;
		// Each month creates two new trade fleet nodes, one heading each way, each defended by an
		// armada from its owner's race.
		MetaMapNode ArmadaFromOrigin = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.TradeFleet, OriginPlanet.Location, OriginPlanet.Owner );
		ArmadaFromOrigin.SetDestination( DestinationPlanet );
		ArmadaFromOrigin.AddDefenseArmada( OriginPlanet.Owner.State.CreateNewRaceArmada() );
		MetaMapNode ArmadaFromDestination = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.TradeFleet, DestinationPlanet.Location, DestinationPlanet.Owner );
		ArmadaFromDestination.SetDestination( OriginPlanet );
		ArmadaFromDestination.AddDefenseArmada( DestinationPlanet.Owner.State.CreateNewRaceArmada() );
		//double pay, for layover time
		DestinationPlanet.ResourceStores[DestinationResource] += toOrigin;
		OriginPlanet.ResourceStores[OriginResource] += toDestination;


		
		int ratePerTurn = 1;
		// Example: with RateTripledForXMonths at 2, this month gives 1500 each way at rate 3 and
		// leaves 1. The next month does the same and leaves 0, and after that it is 500 at rate 1.
		if ( RateTripledForXMonths > 0 )
		{
			ratePerTurn = 3;
			RateTripledForXMonths--;
			toDestination *= 3;
			toOrigin *= 3;
		}
		
		//Give the actual trade amounts
		DestinationPlanet.ResourceStores[OriginResource] += toDestination;
		OriginPlanet.ResourceStores[DestinationResource] += toOrigin;


		// If the receiving side tariffs the other planet, its own Economic RCI bar moves by the
		// rate; otherwise the other owner's CommercePartner attitude toward the receiver's owner
		// type moves instead. The same rule is then applied from the origin's side.
		if ( DestinationPlanet.TariffedPlanetIDs.Contains(OriginPlanet.PrimaryKeyID) ) {
			DestinationPlanet.ShiftRCIValue( RCIBarType.Economic, ratePerTurn, false );
		} else {
			OriginPlanet.Owner.State.ShiftAttitude( DestinationPlanet.Owner.Type, AttitudeFactorType.CommercePartner, ratePerTurn, false );
		}
		if ( OriginPlanet.TariffedPlanetIDs.Contains(DestinationPlanet.PrimaryKeyID) ) {
			OriginPlanet.ShiftRCIValue( RCIBarType.Economic, ratePerTurn, false );
		} else {
			DestinationPlanet.Owner.State.ShiftAttitude( OriginPlanet.Owner.Type, AttitudeFactorType.CommercePartner, ratePerTurn, false );
		}
		
		return false; //don't remove
	}
}

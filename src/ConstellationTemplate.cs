/*
 * Holds per-node-type data and the template a constellation style generates, then turns a template
 * into live ships and debris in the current combat. A template is an ordered list of nodes, each
 * with an offset from the origin, a facing and a node type, and node 0 is treated as the central
 * object. PlaceTemplate spawns each node's ship or debris at its jittered local offset and grows
 * the constellation radius. It then picks a free center away from other constellations, shifts
 * everything onto that center, spins the whole group by one random angle, and registers the
 * constellation with the combat.
 */
using System;
using System.Collections.Generic;

public static class ConstellationNodeTypeExtensionMethods
{
    /// <summary>
    /// Yields null for any type until ConstellationNodeTypeData.Initialize has run.
    /// </summary>
    public static ConstellationNodeTypeData GetData( this ConstellationNodeType Type )
    {
        return ConstellationNodeTypeData.Lookup[ (int)Type ];
    }
}
public class ZenmevelEnumIndexedArray_ConstellationNodeType<T>
{
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_ConstellationNodeType( ConstellationNodeType Length ) { internalArray = new T[ (int)Length ]; }
    public T this[ ConstellationNodeType key ] { get { return internalArray[ (int)key ]; } set { internalArray[ (int)key ] = value; } }
}

public class ConstellationNodeTypeData
{
    public readonly ConstellationNodeType Type;
    public ConstellationNodeTypeData( ConstellationNodeType Type )
    {
        this.Type = Type;
        bool DidLoad = true;
        switch ( this.Type )
        {
            default: if ( DidLoad ) {  } break;
            case ConstellationNodeType.None: DidLoad = false; break;
            case ConstellationNodeType.Length: DidLoad = false; break; //Not a real value
        }
    }
    /// <summary>
    /// Filled once by Initialize, one entry per enum value below Length, and read through GetData.
    /// </summary>
    public static readonly ConstellationNodeTypeData[] Lookup = new ConstellationNodeTypeData[ (int)ConstellationNodeType.Length ];
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( ConstellationNodeType i = ConstellationNodeType.None; i < ConstellationNodeType.Length; i++)
        {
            ConstellationNodeTypeData t = Lookup[ (int)i ] = new ConstellationNodeTypeData( i );
        }
    }
}

public class ConstellationNode
{
    public ConstellationNodeTypeData TypeData;
    public ZenmevelPoint Offset;
    public float RotationAngleDegrees;
    public ShipType RelatedShipType;
    private ConstellationNode( ConstellationNodeType Type)
    {
        // Resolves the type data at creation, so ConstellationNodeTypeData.Initialize must already
        // have run.
        TypeData = Type.GetData();
    }
    public static ConstellationNode Create( ConstellationNodeType Type )
    {
        ConstellationNode newThingy = new ConstellationNode( Type );
        return newThingy;
    }
}

public class ConstellationTemplate
{
    public readonly ConstellationStyle Style;
    public readonly List<ConstellationNode> Nodes = new List<ConstellationNode>();

    private ConstellationTemplate( ConstellationStyle Style )
    {
        this.Style = Style;
    }

    public static ConstellationTemplate Create( ConstellationStyle Style )
    {
        ConstellationTemplate newThingy = new ConstellationTemplate( Style );
        return newThingy;
    }

    /// <summary>
    /// Static scratch bags shared by every PlaceTemplate call. Each use clears them before filling
    /// and after drawing, so no entries carry over between nodes.
    /// </summary>
    private static readonly ZenmevelRandomDrawBag<ShipType> tempStatic_PlaceTemplate_ShipTypes = new ZenmevelRandomDrawBag<ShipType>();
    private static readonly ZenmevelRandomDrawBag<DebrisType> tempStatic_PlaceTemplate_DebrisTypes = new ZenmevelRandomDrawBag<DebrisType>();
    public void PlaceTemplate( CombatSide EnemySide, RaceType EnemyRace, PilotType OverrideEnemyPilotType = PilotType.None, ZenmevelPoint OverrideCenterPoint = default(ZenmevelPoint) )
    {
        Constellation newConstellation = Constellation.Create();
        // Starts at the style's minimum radius of 800 and grows below to the farthest node.
        newConstellation.OverallRadius = Style.GetData().MinimumRadius;
        EnemySide.IsConstellationSide = true;

        List<Ship> ConstellationShips = new List<Ship>();
        List<Debris> ConstellationDebris = new List<Debris>();

        for ( int i = 0; i < this.Nodes.Count; i++ )
        {
            ConstellationNode cn = Nodes[ i ];

            // Jitters each node 10 to 20 units from its template offset, so repeated placements of
            // one template differ slightly.
            ZenmevelPoint offsetFromCenter = cn.Offset.GetRandomPointWithinDistance( World.Instance.CombatRandom, 10, 20 );
            ShipType shipToSpawn = ShipType.None;
            DebrisType debrisToSeed = DebrisType.None;
            
            switch ( cn.TypeData.Type )
            {
                case ConstellationNodeType.Turret:
                    {
                        //Determine which ship types to spawn for turret nodes
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                        // Candidates run from SpyProbe up to Length. Each type with a positive
                        // TurretWithSeedingFrequency is entered with that frequency as its weight.
                        for ( ShipType stIndex = ShipType.SpyProbe; stIndex < ShipType.Length; stIndex++ )
                        {
                            if ( stIndex.GetData().TurretWithSeedingFrequency <= 0 )
                                continue;
                            tempStatic_PlaceTemplate_ShipTypes.AddItem( stIndex, stIndex.GetData().TurretWithSeedingFrequency );
                        }
                        // If no type qualifies, the node stays ShipType.None and spawns nothing.
                        if (tempStatic_PlaceTemplate_ShipTypes.GetHasItems())
                            shipToSpawn = tempStatic_PlaceTemplate_ShipTypes.PickRandomItemAndReplace( World.Instance.CombatRandom );
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                    }
                    break;
                case ConstellationNodeType.Asteroid:
                    {
                        tempStatic_PlaceTemplate_DebrisTypes.Clear();
                        // Every asteroid debris type gets the same weight of 1.
                        for ( int depIndex = 0; depIndex < DebrisTypeData.Asteroids.Count; depIndex++ )
                            tempStatic_PlaceTemplate_DebrisTypes.AddItem( DebrisTypeData.Asteroids[ depIndex ].Type, 1 );
                        if ( tempStatic_PlaceTemplate_DebrisTypes.GetHasItems() )
                            debrisToSeed = tempStatic_PlaceTemplate_DebrisTypes.PickRandomItemAndReplace( World.Instance.CombatRandom );
                        tempStatic_PlaceTemplate_DebrisTypes.Clear();
                    }
                    break;
                case ConstellationNodeType.ShipOfASpecificSort:
                    {
                        shipToSpawn = cn.RelatedShipType;
                    }
                    break;
                case ConstellationNodeType.Powerup:
                    {
                        //Determine which ship types to spawn for powerup nodes
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                        for ( ShipType stIndex = ShipType.SpyProbe; stIndex < ShipType.Length; stIndex++ )
                        {
                            // Only powerup ship types are candidates, each with weight 1.
                            if ( !stIndex.GetData().IsPowerup )
                                continue;
                            tempStatic_PlaceTemplate_ShipTypes.AddItem( stIndex, 1 );
                        }
                        if ( tempStatic_PlaceTemplate_ShipTypes.GetHasItems() )
                            shipToSpawn = tempStatic_PlaceTemplate_ShipTypes.PickRandomItemAndReplace( World.Instance.CombatRandom );
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                    }
                    break;
            }


            // Distance is taken from the local origin before the group is moved. A ring turret at
            // 1000 plus 15 units of jitter lifts the radius from 800 to about 1015.
            int distToNode = ZenmevelPoint.ZeroZeroPoint.GetDistanceTo( offsetFromCenter, false );
            if ( newConstellation.OverallRadius < distToNode )
                newConstellation.OverallRadius = distToNode;

            if ( shipToSpawn != ShipType.None )
            {
                PilotType pilType = OverrideEnemyPilotType;
                if ( pilType == PilotType.None )
                    pilType = PilotTypeData.GetRandomPilotTypeForRace( EnemyRace );

                CombatSide sideToSpawnOn;
                // Powerups spawn on the player's side; all other ships spawn on the enemy side.
                if ( shipToSpawn.GetData().IsPowerup )
                    sideToSpawnOn = World.Instance.CurrentCombat.GetPlayerSide();
                else
                    sideToSpawnOn = EnemySide;

                // The ship is first put at its local offset and is shifted onto the chosen center
                // further down.
                Ship newShip = Ship.CreateNewOnServerOnly( sideToSpawnOn.GetNewFlock(), shipToSpawn, pilType, null );
                newShip.SetWorldLocation( offsetFromCenter.X, offsetFromCenter.Y );
                newShip.CurrentAngleRadians = Mat.DegreesToRadiansD( cn.RotationAngleDegrees );

                if(newShip.Design.TypeData.IsPowerup)
                    newShip.Flock.Behavior = newShip.Design.TypeData.StartingBehavior;

                // Node 0 becomes the central ship. Later ships count as turrets only when their
                // type has a positive turret frequency, so other ships, such as powerups without
                // one, go in neither list.
                if ( i == 0 )
                {
                    newConstellation.CentralShipID = newShip.PrimaryKeyID;
                }
                else if ( newShip.Design.TypeData.TurretWithSeedingFrequency > 0 )
                {
                    newConstellation.TurretIDs.Add( newShip.PrimaryKeyID );
                }
                ConstellationShips.Add( newShip );
            }
            else if ( debrisToSeed != DebrisType.None )
            {
                // Debris also starts at its local offset and is moved with the ships below.
                Debris newDebris = Debris.Create( debrisToSeed, offsetFromCenter, null, false );
                newDebris.CurrentAngleRadians = Mat.DegreesToRadiansD( cn.RotationAngleDegrees );
                ConstellationDebris.Add( newDebris );
            }
        }

        //Now we need to set where this constellation will spawn
        int newRadius = 1000; //Default 1000, grows when no free spot is found.
        newConstellation.CentralPoint = OverrideCenterPoint;
        // A zero override means no center was given. A random point is then drawn between
        // newRadius - 900 and newRadius from the combat center, 100 to 1000 at first. A given
        // center skips the overlap check.
        if ( newConstellation.CentralPoint == ZenmevelPoint.ZeroZeroPoint )
        {
            newConstellation.CentralPoint = Configuration.CombatCenter.GetRandomPointWithinDistance( World.Instance.CombatRandom, newRadius - 900, newRadius );
            int attempts = 10;
            while ( true )
            {
                bool retry = false;
                for ( int i = 0; i < World.Instance.CurrentCombat.Constellations.Count; i++ )
                {
                    //See if this constellation overlaps
                    Constellation checkConst = World.Instance.CurrentCombat.Constellations[ i ];
                    // Two constellations clash when their centers are closer than both radii plus
                    // 500; for radii 1015 and 800 the centers must be at least 2315 apart. The new
                    // constellation is not yet in the list, so it is never tested against itself.
                    if ( newConstellation.CentralPoint.GetDistanceTo( checkConst.CentralPoint, false ) < newConstellation.OverallRadius + checkConst.OverallRadius + 500 )
                    {
                        retry = true;
                        break;
                    }
                }
                if ( retry )
                {
                    // After 10 failed tries the search ring moves out by 1000, to 1100 to 2000,
                    // then 2100 to 3000 and so on. The loop keeps widening until a free spot is
                    // found.
                    attempts--;
                    if ( attempts <= 0 )
                    {
                        attempts = 10;
                        newRadius += 1000;
                    }
                    newConstellation.CentralPoint = Configuration.CombatCenter.GetRandomPointWithinDistance( World.Instance.CombatRandom, newRadius - 900, newRadius );
                    continue;
                }
                else
                {
                    break;
                }
            }
        }

        //Now place everything where it should go.
        for ( int i = 0; i < ConstellationShips.Count; i++ )
        {
            Ship currShip = ConstellationShips[ i ];
            // Moves each ship from its local offset to its world position by adding the center.
            currShip.SetWorldLocation( currShip.WorldLocation.x + newConstellation.CentralPoint.X, currShip.WorldLocation.y + newConstellation.CentralPoint.Y );
        }

        for ( int i = 0; i < ConstellationDebris.Count; i++ )
        {
            Debris currDebris = ConstellationDebris[ i ];
            currDebris.WorldLocation.x += newConstellation.CentralPoint.X;
            currDebris.WorldLocation.y += newConstellation.CentralPoint.Y;
        }

        // One random angle between 0 and 2π spins the whole group about its center, so a template
        // does not always appear in the same orientation.
        float constRotation = World.Instance.CombatRandom.NextFloat( 0, (float)( Math.PI * 2 ) );
        for ( int i = 0; i < ConstellationShips.Count; i++ )
        {
            Ship currShip = ConstellationShips[ i ];
            // Turns the facing and the position by the same angle. The object's bearing from the
            // center is read in degrees, converted to radians, rotated and turned back to degrees.
            // The object is then set at that bearing and at its integer distance from the center.
            // An object 1000 units out at 0 degrees, rotated by π/2, ends 1000 units out at 90
            // degrees.
            currShip.CurrentAngleRadians = currShip.CurrentAngleRadians.SafeAngleAddRadians( constRotation );
            double radAngle = Mat.DegreesToRadiansD( newConstellation.CentralPoint.GetAngleToDegrees( currShip.WorldLocation ) );
            int radDist = newConstellation.CentralPoint.GetDistanceTo( currShip.WorldLocation, false );
            double newDegrees = Mat.RadiansToDegrees( (float)radAngle.SafeAngleAddRadians( constRotation ) );
            currShip.SetWorldLocation( newConstellation.CentralPoint.GetPointAtAngleAndDistance( newDegrees, radDist ).ToVector2() );
        }
        for ( int i = 0; i < ConstellationDebris.Count; i++ )
        {
            Debris currDebris = ConstellationDebris[ i ];
            // Debris goes through the same rotation as ships, but its WorldLocation is written
            // directly.
            currDebris.CurrentAngleRadians = currDebris.CurrentAngleRadians.SafeAngleAddRadians( constRotation );
            double radAngle = Mat.DegreesToRadiansD( newConstellation.CentralPoint.GetAngleToDegrees( currDebris.WorldLocation ) );
            int radDist = newConstellation.CentralPoint.GetDistanceTo( currDebris.WorldLocation, false );
            double newDegrees = Mat.RadiansToDegrees( (float)radAngle.SafeAngleAddRadians( constRotation ) );
            currDebris.WorldLocation = newConstellation.CentralPoint.GetPointAtAngleAndDistance( newDegrees, radDist ).ToVector2();
        }


        // Registering last lets later placements keep clear of this one through the overlap check.
        World.Instance.CurrentCombat.Constellations.Add( newConstellation );
    }

    public ConstellationNode AddNode( ConstellationNodeType Type )
    {
        // Nodes keep insertion order, and the caller fills in the returned node's offset and
        // facing. The first node added is the one PlaceTemplate treats as central.
        ConstellationNode cn = ConstellationNode.Create( Type );
        Nodes.Add( cn );
        return cn;
    }
}

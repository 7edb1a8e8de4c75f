/*
 * Describes each ConstellationStyle and turns a style into a ConstellationTemplate of nodes laid
 * out around the origin. Initialize builds one ConstellationStyleData per enum value into Lookup,
 * which GetData indexes, and gathers the styles that may be picked at random. It must run before
 * any GetData call, or the lookup yields null. GenerateTemplate may seed a central node at the
 * origin, then adds turret nodes in the style's shape using the combat random generator.
 * ConstellationTemplate.PlaceTemplate later moves those local offsets into the world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class ConstellationStyleExtensionMethods
{
    /// <summary>
    /// Indexes Lookup by the enum's integer value, and yields null until Initialize has filled that
    /// slot.
    /// </summary>
    public static ConstellationStyleData GetData( this ConstellationStyle Type )
    {
        return ConstellationStyleData.Lookup[ (int)Type ];
    }
}
/// <summary>
/// Wraps a plain array sized by the integer value of the enum passed in, normally Length, so every
/// real style maps to one slot; a key at or past that size throws.
/// </summary>
public class ZenmevelEnumIndexedArray_ConstellationStyle<T>
{
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_ConstellationStyle( ConstellationStyle Length ) { internalArray = new T[ (int)Length ]; }
    public T this[ ConstellationStyle key ] { get { return internalArray[ (int)key ]; } set { internalArray[ (int)key ] = value; } }
}

public class ConstellationStyleData
{
    public readonly ConstellationStyle Type;
    public readonly string Name;
    public readonly bool MayBeRandomlySelected;
    /// <summary>
    /// Starting radius for a placed constellation; PlaceTemplate raises it to the distance of its
    /// farthest node.
    /// </summary>
    public readonly int MinimumRadius = 800;
    public ConstellationStyleData( ConstellationStyle Type )
    {
        this.Type = Type;
        bool DidLoad = true;
        // Any style not listed below gets a name and is randomly selectable. None and Length get
        // neither, and Empty gets a name but stays out of random selection.
        switch ( this.Type )
        {
            default: MayBeRandomlySelected = true; break;
            case ConstellationStyle.None: DidLoad = false; break;
            case ConstellationStyle.Empty: MayBeRandomlySelected = false; break;
            case ConstellationStyle.Length: DidLoad = false; break; //Not a real value
        }
        if ( DidLoad )
            Name = Language.Current.GetValue( "ConstellationStyle_Name_" + this.Type );
    }
    public static readonly ConstellationStyleData[] Lookup = new ConstellationStyleData[ (int)ConstellationStyle.Length ];
    public static readonly List<ConstellationStyle> RandomlySelectable = new List<ConstellationStyle>();
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        // Repeated calls return at once, so RandomlySelectable is never filled twice.
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( ConstellationStyle i = ConstellationStyle.None; i < ConstellationStyle.Length; i++ )
        {
            ConstellationStyleData t = Lookup[ (int)i ] = new ConstellationStyleData( i );
            if ( t.MayBeRandomlySelected )
                RandomlySelectable.Add( t.Type );
        }
    }

    public ConstellationTemplate GenerateTemplate( ShipType OverrideMainObjectType, bool SeedNoMainObjectAtAll = false )
    {
        ConstellationTemplate cTemplate = ConstellationTemplate.Create( this.Type );

        ConstellationNode cNode;
        // The central node is added first, so it is node 0, which PlaceTemplate records as the
        // central ship. With SeedNoMainObjectAtAll set, the first shape node takes that position
        // instead.
        if (!SeedNoMainObjectAtAll)
        { 
            // A given ship type yields a node for exactly that type; otherwise the center becomes
            // a powerup node whose ship type is drawn at placement.
            if ( OverrideMainObjectType != ShipType.None )
            {
                cNode = cTemplate.AddNode( ConstellationNodeType.ShipOfASpecificSort );
                cNode.RelatedShipType = OverrideMainObjectType;
            }
            else
            {
                cNode = cTemplate.AddNode( ConstellationNodeType.Powerup );
            }

            cNode.Offset = ZenmevelPoint.ZeroZeroPoint;
            cNode.RotationAngleDegrees = 0;
        }
        
        switch ( this.Type )
        {
            case ConstellationStyle.Empty: break;
            case ConstellationStyle.SingleRing:
                {
                    int radius = World.Instance.CombatRandom.Next( 900, 1100 );
                    int count = World.Instance.CombatRandom.NextInclus( 10, 15 );
                    // Spreads the turrets evenly round a full circle; with 12 turrets the step is
                    // 30 degrees, giving angles 0, 30 and so on up to 330.
                    float degreesBetweenNodes = 360 / (float)count;
                    float currentAngle = 0;
                    for ( int i = 0; i < count; i++ )
                    {
                        cNode = cTemplate.AddNode( ConstellationNodeType.Turret );
                        cNode.Offset = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance( currentAngle, radius );
                        // The rotation is the angle from the origin to the node, so each turret
                        // faces outward.
                        cNode.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( cNode.Offset );
                        currentAngle += degreesBetweenNodes;
                    }
                }
                break;
            case ConstellationStyle.DoubleHalfRing:
                {
                    int radius = World.Instance.CombatRandom.Next( 800, 1000 );
                    int radius2 = radius + World.Instance.CombatRandom.Next( 150, 250 );
                    int count = World.Instance.CombatRandom.NextInclus( 6, 9 );
                    // Only half a circle is covered, with two turrets per angle at radius and
                    // radius2. With 6 steps of 30 degrees this yields 12 turrets at angles 0 to
                    // 150.
                    float degreesBetweenNodes = 180 / (float)count;
                    float currentAngle = 0;
                    for ( int i = 0; i < count; i++ )
                    {
                        cNode = cTemplate.AddNode( ConstellationNodeType.Turret );
                        cNode.Offset = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance( currentAngle, radius );
                        cNode.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( cNode.Offset );

                        cNode = cTemplate.AddNode( ConstellationNodeType.Turret );
                        cNode.Offset = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance( currentAngle, radius2 );
                        cNode.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( cNode.Offset );

                        currentAngle += degreesBetweenNodes;
                    }
                }
                break;
            case ConstellationStyle.Triangle:
            case ConstellationStyle.BidirectionalRing:
                {
                    int DistFromCenter = World.Instance.CombatRandom.Next( 900, 1000 );
                    int DistFromOwnCenter = World.Instance.CombatRandom.Next( 150, 250 );
                    int OuterCount = 0;
                    int InnerCount = 0;
                    switch ( this.Type )
                    {
                        case ConstellationStyle.Triangle: OuterCount = 3; InnerCount = 3; break;
                        case ConstellationStyle.BidirectionalRing: OuterCount = 6; InnerCount = 2; break;
                    }
                    // Places OuterCount clusters round the origin, each holding InnerCount turrets
                    // round the cluster's own point. Triangle gives 3 clusters 120 degrees apart
                    // with 3 turrets each, 9 in all; BidirectionalRing gives 6 clusters 60 degrees
                    // apart with 2 opposite turrets each, 12 in all.
                    if ( OuterCount > 0 && InnerCount > 0 )
                    {
                        float OuterDegreesBetween = 360 / (float)OuterCount;
                        float InnerDegreesBetween = 360 / (float)InnerCount;

                        float startingAngle = 0;
                        for ( int i = 0; i < OuterCount; i++ )
                        {
                            ZenmevelPoint thisPointLocation = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance( startingAngle, DistFromCenter );
                            float thisPointAngle = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( thisPointLocation );

                            
                            float startingInnerAngle = 0;
                            for ( int j = 0; j < InnerCount; j++ )
                            {
                                cNode = cTemplate.AddNode( ConstellationNodeType.Turret );
                                // The inner angle starts from the cluster's own bearing, so each
                                // cluster's first turret lies on the line running outward from the
                                // origin and the pattern turns with the cluster.
                                cNode.Offset = thisPointLocation.GetPointAtAngleAndDistance( Mat.SafeAngleAddDegrees( thisPointAngle, startingInnerAngle ), DistFromOwnCenter );
                                // Each turret faces away from its cluster's point rather than from
                                // the origin.
                                cNode.RotationAngleDegrees = thisPointLocation.GetAngleToDegrees( cNode.Offset );

                                startingInnerAngle += InnerDegreesBetween;
                            }

                            startingAngle += OuterDegreesBetween;
                        }
                    }
                }
                break;
            case ConstellationStyle.Line:
                {
                    int lineLocation = World.Instance.CombatRandom.Next( 500, 700 );
                    int lineLength = World.Instance.CombatRandom.Next( 1000, 1500 );
                    int count = World.Instance.CombatRandom.NextInclus( 10, 15 );
                    // Integer division spaces the turrets along a vertical line. For a length of
                    // 1200 and 12 turrets the spacing is 100, starting at Y = -600 and ending at Y
                    // = 500.
                    int spreadDistance = lineLength / count;
                    ZenmevelPoint currentLocation = ZenmevelPoint.ZeroZeroPoint;
                    // The line sits 500 to 700 units out along positive X, centered on Y = 0.
                    currentLocation.X += lineLocation;
                    currentLocation.Y -= lineLength / 2;
                    for ( int i = 0; i < count; i++ )
                    {
                        cNode = cTemplate.AddNode( ConstellationNodeType.Turret );
                        cNode.Offset = currentLocation;
                        cNode.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( cNode.Offset );
                        currentLocation.Y += spreadDistance;
                    }

                }
                break;
        }

        return cTemplate;
    }
}

/*
 * Groups combat ships into a flock led by the ship at index 0 of Ships, keeps a queue of flock
 * orders, and works out where each member should sit in the current formation. On each evaluation,
 * ReevaluateAIOrders reads the effective behavior from CalculateFlockBehavior and the first
 * still-valid queued order. It then usually clears the queue and replaces it with a single move or
 * attack order. Per-ship and per-flock buddy and attacker counts are shared across flocks:
 * ClearPerFrameFlockCounts must run on every flock before ProcessIntoPerFrameFlockCounts runs on
 * any, and target selection both reads and raises these counts. SerializeTo and DeserializeFrom
 * write and read the same fields in the same order, with member ships stored by PrimaryKeyID.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The order of Ships matters: index 0 is the lead ship that the AI, destination and formation code
/// all measure from, and removing it promotes the next member.
/// </summary>
public class Flock
{
    #region Private Core Data

    /// <summary>
    /// A ship's position in this list is the index GetOffsetFor uses to place it; AddShip appends
    /// new members at the end.
    /// </summary>
    public readonly List<Ship> Ships = new List<Ship>();
    /// <summary>
    /// -1 means no combat target; the None branch of ReevaluateAIOrders treats it as set only when
    /// it is 0 or more and that ship still exists.
    /// </summary>
    public int CombatTargetID = -1;
    /// <summary>
    /// Orders run from the front; GetCurrentValidOrder drops invalid ones from the front until one
    /// holds, and the AI usually calls ClearOrders before queueing a single new order.
    /// </summary>
    public readonly List<FlockOrder> QueuedOrders = new List<FlockOrder>();
    /// <summary>
    /// The ship this flock buddies with, or -1 for none; it is reset to -1 when that ship is gone
    /// or has become part of this same flock.
    /// </summary>
    public int AIRelatedShipID = -1;
    /// <summary>
    /// Trace of the last ReevaluateAIOrders pass: it is cleared on every call and only receives
    /// short codes such as ":b" or ":e3" while debug output is on.
    /// </summary>
    public readonly ZenmevelCharacterBuffer debugAILog = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Cached Diamond offsets relative to the lead ship; rebuilt whenever its length falls outside
    /// Ships.Count to Ships.Count + 1, and reused otherwise.
    /// </summary>
    private readonly List<ZenmevelPoint> savedOffsets = new List<ZenmevelPoint>();

    /// <summary>
    /// Private, so flocks come from Create, which stamps the creation second, or from
    /// DeserializeFrom, which reads it from the stream.
    /// </summary>
    private Flock(CombatSide Side)
    {
        this.Side = Side;
    }
    #endregion
    #region Public Stateless Data
    public CombatSide Side;
    public FlockFormationType Formation;
    public FlockBehaviorType Behavior;
    /// <summary>
    /// Set by the direct-control setters, relative to the lead ship's location at the moment of the
    /// call.
    /// </summary>
    public ZenmevelPoint CombatDestination;
    /// <summary>
    /// ZenmevelPoint.ZeroZeroPoint counts as unset in GetFlockDestination and in the proximity
    /// check, so a buddy point exactly at (0,0) is skipped.
    /// </summary>
    public ZenmevelPoint AIRelatedPoint;
    public LastDestinationFromType LastDestinationFrom;
    /// <summary>
    /// Read by the AI: a fired-upon Wanderer always breaks off, and for races whose data sets
    /// FlocksGoOnAttackIfFiredUpon, any flock is switched to Attacker.
    /// </summary>
    public bool HasBeenFiredUpon;
    public int CreatedDuringSecond;
    /// <summary>
    /// Set together with the Attacker behavior when a PatrolConstellations flock leaves a
    /// constellation crowded with same-race flagships.
    /// </summary>
    public bool IsPermanentlyAggressive;
    /// <summary>
    /// When true, FillPotentialTargets skips every hostile flock that is not on the player side.
    /// </summary>
    public bool IsHuntingPlayer;
    #endregion
    #region Public Cheaply Timed Stateless Data
    /// <summary>
    /// Recounted each frame: raised by ProcessIntoPerFrameFlockCounts and by a fresh buddy choice
    /// whenever a buddying flock's chosen ship belongs to this flock.
    /// </summary>
    public int BuddyFlockCount;
    public int AttackerFlockCount;
    #endregion

    #region helpers
    /// <summary>
    /// Shorthand for the current combat; every method that uses it needs
    /// World.Instance.CurrentCombat to be set.
    /// </summary>
    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }
    #endregion

    #region public interface
    /// <summary>
    /// Stamps the flock with the current combat's elapsed full seconds, so a combat must already be
    /// running.
    /// </summary>
    public static Flock Create(CombatSide Side)
    {
        return new Flock(Side) { CreatedDuringSecond = Combat.TotalFullSecondsElapsed };
    }

    /// <summary>
    /// Writes the scalar fields first, then a count followed by each ship's PrimaryKeyID, then a
    /// count followed by each order. DeserializeFrom reads back in exactly this order, so both must
    /// change together. The Diamond cache, the per-frame counts, LastKeyboardAngle and the debug
    /// log are not written.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer
            .AddItem((int)Formation)
            .AddItem(CombatDestination.X)
            .AddItem(CombatDestination.Y)
            .AddItem(CombatTargetID)
            .AddItem((int)Behavior)
            .AddItem(AIRelatedPoint.X)
            .AddItem(AIRelatedPoint.Y)
            .AddItem(AIRelatedShipID)
            .AddItem((int)LastDestinationFrom)
            .AddItem(HasBeenFiredUpon)
            .AddItem(CreatedDuringSecond)
            .AddItem(IsPermanentlyAggressive)
            .AddItem(IsHuntingPlayer);
        
        // The count before each list tells the reader how many entries follow.
        Buffer.AddItem(this.Ships.Count); //put the list size in
        for (int i = 0; i < Ships.Count; i++)
        {
            // Ships are written by ID only; the reader resolves them against ships already present
            // in the combat.
            Buffer.AddItem(this.Ships[i].PrimaryKeyID); //put the ship ID in
        }

        Buffer.AddItem(this.QueuedOrders.Count); //put the list size in
        for (int i = 0; i < QueuedOrders.Count; i++)
        {
            // The network flag is passed on only to the orders; the flock's own fields are written
            // the same way either way.
            QueuedOrders[i].SerializeTo(Buffer, IsForSendingOverNetwork); //put the order in
        }
    }

    /// <summary>
    /// Side comes from the caller because it is not in the stream. The referenced ships must
    /// already exist in the current combat. IDs that resolve to null are skipped, so a loaded flock
    /// can have fewer members, and a different lead, than when it was saved.
    /// </summary>
    public static Flock DeserializeFrom(CombatSide Side, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        Flock flock = new Flock(Side);

        flock.Formation = (FlockFormationType)InputBuffer.ReadInt32();
        flock.CombatDestination.X = InputBuffer.ReadInt32();
        flock.CombatDestination.Y = InputBuffer.ReadInt32();
        flock.CombatTargetID = InputBuffer.ReadInt32();
        flock.Behavior = (FlockBehaviorType)InputBuffer.ReadInt32();
        flock.AIRelatedPoint.X = InputBuffer.ReadInt32();
        flock.AIRelatedPoint.Y = InputBuffer.ReadInt32();
        flock.AIRelatedShipID = InputBuffer.ReadInt32();
        flock.LastDestinationFrom = (LastDestinationFromType)InputBuffer.ReadInt32();
        flock.HasBeenFiredUpon = InputBuffer.ReadBool();
        flock.CreatedDuringSecond = InputBuffer.ReadInt32();
        flock.IsPermanentlyAggressive = InputBuffer.ReadBool();
        flock.IsHuntingPlayer = InputBuffer.ReadBool();

        int listSize = InputBuffer.ReadInt32();
        for (int i = 0; i < listSize; i++)
        {
            // A missing ship still consumes its ID from the buffer, which keeps later reads
            // aligned.
            Ship ship = World.Instance.CurrentCombat.GetShipByID(InputBuffer.ReadInt32());
            if (ship == null)
                continue;
            flock.Ships.Add(ship);
            // Links the ship back to this flock; unlike AddShip, this path does not register the
            // ship with the side.
            ship.Flock = flock;
        }

        listSize = InputBuffer.ReadInt32();
        for (int i = 0; i < listSize; i++)
        {
            // The network flag and the world version are only passed through to the order reader.
            flock.QueuedOrders.Add(FlockOrder.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));
        }

        return flock;
    }

    /// <summary>
    /// Registers the ship with the side first, then appends it only if absent. A repeated call
    /// neither duplicates the ship nor moves it, but the ship's Flock link is set every time.
    /// </summary>
    public void AddShip(Ship ship)
    {
        Side.AddShip(ship);
        if (!Ships.Contains(ship))
            Ships.Add(ship);
        ship.Flock = this;
    }

    /// <summary>
    /// Only removes the ship from Ships; its Flock link and its registration with the side are left
    /// as they are. Removing the ship at index 0 makes the next member the lead.
    /// </summary>
    public void RemoveShip(Ship ship)
    {
        if (Ships.Contains(ship))
            Ships.Remove(ship);
    }

    /// <summary>
    /// Returns null for an empty flock, and most callers check for that before doing anything.
    /// </summary>
    public Ship GetLeadShip()
    {
        if (Ships.Count <= 0)
            return null;
        return Ships[0];
    }

    /// <summary>
    /// Matches by PrimaryKeyID rather than by reference, returning -1 when the ship is not a
    /// member.
    /// </summary>
    private int GetIndexFor(Ship ship)
    {
        for (int i = 0; i < Ships.Count; i++)
        {
            if (Ships[i].PrimaryKeyID == ship.PrimaryKeyID)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// This calculates the offset for this Ship - i.e., to be used as an XOffset/YOffset, even if 
    /// ResultIsAbsoluteRatherThanOffset is true
    /// </summary>
    public ZenmevelPoint GetOffsetFor(Ship ship, FlockOrder Order, out bool ResultIsAbsoluteRatherThanOffset)
    {
        // A non-member gets the zero offset; every branch below also falls back to a non-absolute
        // zero offset when it cannot place the ship.
        int index = this.GetIndexFor(ship);
        if (index < 0)
        {
            ResultIsAbsoluteRatherThanOffset = false;
            return ZenmevelPoint.ZeroZeroPoint;
        }
        // Spacing in every formation scales with this ship's positioning radius, except Ring,
        // which uses the lead's.
        int sizePositioning = ship.Design.TypeData.CollisionRadiusPositioning;
        Ship leadShip = GetLeadShip();
        // Only the Ring formation uses the destination, but it is computed here for every
        // formation, which runs CalculateFlockBehavior each time.
        ZenmevelPoint destination = GetFlockDestination(Order);
        switch (this.Formation)
        {
            case FlockFormationType.Orbiting:
            case FlockFormationType.Calm:
                // Orbiting and Calm place followers on rings of four around the lead. The lead
                // itself gets no offset, and a negative lead heading yields no placement.
                if (index == 0)
                {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                if (leadShip.CurrentAngleRadians < 0)
                {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                // Worked example with radius 10: index 5 gives ringDistance (4 / 4) + 1 = 2 and
                // ringIndex 4 % 4 = 0, so distance is 2 * 10 * 4 = 80 at the lead's heading plus
                // 45 degrees. Indices 1 to 4 fill the first ring at 40, and indices 5 to 8 fill
                // the second at 80.
                int ringDistance = ((index - 1) / 4) + 1;
                int ringIndex = ((index - 1) % 4);
                int distance = ringDistance * sizePositioning * 4;
                float angle = Mat.RadiansToDegrees((float)leadShip.CurrentAngleRadians);
                // The four ring slots sit on the diagonals, at 45, 135, 225 and 315 degrees from
                // the lead's heading.
                switch (ringIndex)
                {
                    case 0: angle = Mat.SafeAngleAddDegrees(angle, 45); break;
                    case 1: angle = Mat.SafeAngleAddDegrees(angle, 135); break;
                    case 2: angle = Mat.SafeAngleAddDegrees(angle, 225); break;
                    case 3: angle = Mat.SafeAngleAddDegrees(angle, 315); break;
                }
                ResultIsAbsoluteRatherThanOffset = true;
                // This result is an absolute world point, not an offset.
                return leadShip.WorldLocation.GetPointAtAngleAndDistance(angle, distance);
            case FlockFormationType.Diamond:
                //this first section ensures that the stored offsets 
                //list will contain the X/YOffset style offset, which
                //requires us to convert it later on if we're feeding the caller it
                if (this.savedOffsets.Count < this.Ships.Count || this.savedOffsets.Count > this.Ships.Count + 1)
                { //it needs to be set up
                    this.savedOffsets.Clear();
                    // count is the number of rows down the diamond: 0, 1 or 2 ships give that many
                    // rows; beyond that, the first and last rows hold one ship and each inner row
                    // holds two. Example: 5 ships give 2 + ceil(3 / 2) = 4 rows, and 3 ships give
                    // 3 rows.
                    int count = 0;
                    if (this.Ships.Count == 0)
                    {
                        count = 0;
                    }
                    else if (this.Ships.Count == 1)
                    {
                        count = 1;
                    }
                    else if (this.Ships.Count == 2)
                    {
                        count = 2;
                    }
                    else
                    {
                        count = 2 + UnityEngine.Mathf.CeilToInt((this.Ships.Count - 2) / 2f);
                    }

                    // An even row count of 4 or more has two middle rows. hasLowlying reduces the
                    // Y of first-half pairs by sep / 2 and increases the Y of second-half pairs by
                    // sep / 2.
                    bool hasLowlying = false;
                    if (count > 2 && count % 2 == 0)
                        hasLowlying = true;


                    // middle is the centre row, fractional when the count is even; slope is the
                    // widest half-width and also half the total length. Example with radius 10 and
                    // 4 rows: sep is 40, middle is 1.5, and slope is round(1.5 * 40) = 60.
                    float middle = (count - 1) / 2f;
                    int sep = sizePositioning * 4;
                    int slope = UnityEngine.Mathf.RoundToInt(middle * sep);

                    // Rows are emitted from the lead outward: one point for the first and last
                    // rows, and a mirrored left/right pair for each other row, so the list can be
                    // one longer than the ship count. In the 4-row example: (0,0); row 1 has side
                    // 40 and Y 40 - 20 = 20; row 2 has side (4 - 1 - 2) * 40 = 40 and Y 120 - 40 +
                    // 20 = 100; last row (0,120); six points for five ships.
                    for (int i = 0; i < count; i++)
                    {
                        if (i == 0)
                        {
                            this.savedOffsets.Add(ZenmevelPoint.ZeroZeroPoint);
                        }
                        else if (i == count - 1)
                        {
                            this.savedOffsets.Add(ZenmevelPoint.Create(0, slope * 2));
                        }
                        else if (i == middle)
                        {
                            // Reachable only when middle is a whole number, that is, an odd row
                            // count; with 3 rows and sep 40 this widest row is (-40,40) and
                            // (40,40).
                            this.savedOffsets.Add(ZenmevelPoint.Create(-slope, slope));
                            this.savedOffsets.Add(ZenmevelPoint.Create(slope, slope));
                        }
                        else if (i < middle)
                        {
                            int side = UnityEngine.Mathf.RoundToInt(i * sep);
                            int headHome = side;
                            if (hasLowlying)
                                headHome -= sep / 2;

                            this.savedOffsets.Add(ZenmevelPoint.Create(-side, headHome));
                            this.savedOffsets.Add(ZenmevelPoint.Create(side, headHome));
                        }
                        else
                        {
                            // Rows past the middle narrow again, mirroring the rows above them,
                            // and their Y is measured back from the far tip at slope * 2.
                            int side = UnityEngine.Mathf.RoundToInt((count - 1 - i) * sep);
                            int headHome = (slope * 2) - side;
                            if (hasLowlying)
                                headHome += sep / 2;

                            this.savedOffsets.Add(ZenmevelPoint.Create(-side, headHome));
                            this.savedOffsets.Add(ZenmevelPoint.Create(side, headHome));
                        }
                    }
                    
                }

                {
                    //now get the result
                    int subIndex = this.Ships.IndexOf(ship);
                    // This lookup is by reference, unlike the PrimaryKeyID match that produced
                    // index above.
                    if (subIndex < 0)
                    {
                        ResultIsAbsoluteRatherThanOffset = false;
                        return ZenmevelPoint.ZeroZeroPoint;
                    }
                    // The lead returns its stored (0,0) as a plain offset; every other member gets
                    // the lead's location plus its stored offset, as an absolute point.
                    if (subIndex == 0)
                    {
                        ResultIsAbsoluteRatherThanOffset = false;
                        return this.savedOffsets[subIndex];
                    }
                    else
                    {
                        ResultIsAbsoluteRatherThanOffset = true;
                        ZenmevelPoint result = leadShip.WorldLocation.ToZenmevelPoint();
                        result.X += savedOffsets[subIndex].X;
                        result.Y += savedOffsets[subIndex].Y;
                        return result;
                    }
                }
                    

            case FlockFormationType.FollowTheLeader:
                // Each ship trails the one directly ahead of it in Ships, not the lead, so the
                // flock forms a chain.
                if (index == 0)
                {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                Ship aheadShip = Ships[index - 1];
                if (aheadShip.CurrentAngleRadians < 0)
                {
                    ResultIsAbsoluteRatherThanOffset = false;
                    return ZenmevelPoint.ZeroZeroPoint;
                }
                //+90 degrees from that leadShip's angle
                double angleFTL = Mat.SafeAngleAddRadians(aheadShip.CurrentAngleRadians, (float)(0.5f * UnityEngine.Mathf.PI));
                distance = sizePositioning * 4;
                ResultIsAbsoluteRatherThanOffset = true;
                return aheadShip.WorldLocation.GetPointAtAngleAndDistance(Mat.RadiansToDegrees((float)angleFTL), distance);
            case FlockFormationType.Ring:
                //calculate the circumference, ideally, of the ring
                float circumference = leadShip.Design.TypeData.CollisionRadiusPositioning * Ships.Count * 4;
                if (ship.AIGuardTarget)
                    circumference *= 5;
                //now figure out the radius
                float radius = circumference / UnityEngine.Mathf.PI;
                //figure out our speed, so we know how far to look ahead
                float charSpeed = leadShip.GetSpeed();
                if (circumference > 0 && charSpeed > 0)
                {//avoid divide by 0; may not be possible this late in the code path, and may return bad data if zero, but just in case...
                 //figure out speed
                    float time = circumference / charSpeed;
                    //how many degrees ahead our lead ship will have moved?
                    float aheadAngle = 36f / time;

                    //now, figure out the angle to plot the point to, based on our bit of it around
                    float angleBetweenChars = 360f / Ships.Count;

                    // Example: circumference 240 at speed 120 gives time 2 and aheadAngle 36 / 2 =
                    // 18. With 6 ships the spacing is 60 degrees, so index 2 sits 18 + 120 = 138
                    // degrees past the destination-to-lead angle, at radius from the destination.
                    float finalAngle = (float)Mat.SafeAngleAddDegrees((double)destination.GetAngleToDegrees(leadShip.WorldLocation), (double)(aheadAngle + (angleBetweenChars * index)));

                    ResultIsAbsoluteRatherThanOffset = true;
                    return destination.GetPointAtAngleAndDistance(finalAngle, radius);
                }
                // A zero circumference or a stopped lead gives the non-absolute zero offset.
                ResultIsAbsoluteRatherThanOffset = false;
                return ZenmevelPoint.ZeroZeroPoint;
            // Other formation values give no offset.
            default:
                ResultIsAbsoluteRatherThanOffset = false;
                return ZenmevelPoint.ZeroZeroPoint;
        }
    }

    /// <summary>
    /// Precedence: for a Buddy flock, AIRelatedPoint, then the buddy ship's location; then a Move
    /// order's point or a live Attack target's location; otherwise the lead ship's own location. An
    /// empty flock returns (0,0).
    /// </summary>
    public ZenmevelPoint GetFlockDestination(FlockOrder CurrentOrder)
    {
        Ship leadShip = GetLeadShip();
        if (leadShip == null)
            return ZenmevelPoint.ZeroZeroPoint;

        // This uses the effective behavior, so a flock whose stored Behavior is Buddy but is
        // currently overridden falls through to its order.
        FlockBehaviorType type = CalculateFlockBehavior();
        if (type == FlockBehaviorType.Buddy)
        {
            if (this.AIRelatedPoint != ZenmevelPoint.ZeroZeroPoint)
            {
                return this.AIRelatedPoint;
            }
            if (this.AIRelatedShipID != -1)
            {
                Ship relatedShip = Combat.GetShipByID(this.AIRelatedShipID);
                if (relatedShip != null)
                {
                    return relatedShip.WorldLocation.ToZenmevelPoint();
                }
            }
        }

        if (CurrentOrder != null)
        {
            switch (CurrentOrder.TypeData.Type)
            {
                case FlockOrderType.Move:
                    return CurrentOrder.RelatedPoint;
                case FlockOrderType.Attack:
                    if (CurrentOrder.RelatedShipID != -1)
                    {
                        Ship combatTarget = Combat.GetShipByID(CurrentOrder.RelatedShipID);
                        if (combatTarget != null)
                        {
                            return combatTarget.WorldLocation.ToZenmevelPoint();
                        }
                    }
                    // An attack on a ship that no longer exists falls back to the lead's location.
                    break;
            }
        }
        
        return leadShip.WorldLocation.ToZenmevelPoint();
    }

    /// <summary>
    /// Runs one AI decision for the flock. Most branches leave an existing Move order alone and
    /// only clear and requeue when there is none. Several branches change Behavior, which takes
    /// effect at the next call because the switch below has already been chosen.
    /// </summary>
    public void ReevaluateAIOrders()
    {
        debugAILog.Clear();
        if (Game.Instance.DebugOutputOn)
            debugAILog.Add("AI");

        Ship leadShip = GetLeadShip();
        if (leadShip == null)
        {
            if (Game.Instance.DebugOutputOn)
                debugAILog.Add(":b");
            return;
        }

        // With the OnlyDoesAIForFirstLivingFlock scenario flag, only the first living flock to get
        // here while the side's done-flag is still false gets AI; later ones return.
        if (Side.HasDoneAIForAtLeastOneLivingFlockThisFrame && Side.ScenarioFlags[SideScenarioFlag.OnlyDoesAIForFirstLivingFlock])
        { //boss skirmishes
            return;
        }
        Side.HasDoneAIForAtLeastOneLivingFlockThisFrame = true;

        if (!Side.ScenarioFlags[SideScenarioFlag.OnlyDoesAIForFirstLivingFlock])
        {
            // Outside that scenario, this switch happens before the behavior is calculated below,
            // so a fired-upon flock can act as an attacker in this same call.
            if (Side.Race.GetData().FlocksGoOnAttackIfFiredUpon && this.HasBeenFiredUpon && this.Behavior != FlockBehaviorType.Attacker)
            {
                this.Behavior = FlockBehaviorType.Attacker;
            }
        }

        if (World.DoProfiling)
            World.ProfilingStopwatchSet.StartRecordingAgainstSample("ReevaluateAIOrders: get current valid order");
        // This call also drops any invalid orders from the front of the queue.
        FlockOrder curOrder = this.GetCurrentValidOrder();
        if (World.DoProfiling)
            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ReevaluateAIOrders: get current valid order");

        if (World.DoProfiling)
            World.ProfilingStopwatchSet.StartRecordingAgainstSample("ReevaluateAIOrders: get effective ship ai type");
        FlockBehaviorType myType = CalculateFlockBehavior();
        if (World.DoProfiling)
            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ReevaluateAIOrders: get effective ship ai type");


        if (Game.Instance.DebugOutputOn)
            debugAILog.Add(":switch=" + myType.ToString());

        if (World.DoProfiling)
            World.ProfilingStopwatchSet.StartRecordingAgainstSample("ReevaluateAIOrders: ShipAIType." + myType.ToString());
        switch (myType)
        {
            // None idles the flock only when its lead cannot be a centerpiece, it has no valid
            // order, and it has no live combat target.
            case FlockBehaviorType.None:
                if (leadShip.Design.TypeData.MayBeCenterpiece)
                {
                    break;
                }
                if (curOrder != null)
                {
                    break;
                }
                if (CombatTargetID >= 0 && Combat.GetShipByID(CombatTargetID) != null)
                {
                    break;
                }
                Helper_GiveIdleMovementOrder();
                break;

            case FlockBehaviorType.Attacker:
                // The variable is true when there is no order or the current order is not an
                // attack, so the search below runs only when the flock is not already attacking.
                bool currentlyHasAttackOrder = (curOrder == null || curOrder.TypeData.Type != FlockOrderType.Attack);
                if (!currentlyHasAttackOrder)
                {
                    break;
                }

                    // The first pass respects the attacker thresholds; only if it finds nothing is
                    // the search repeated without them, so crowded targets are a last resort.
                    this.FillPotentialTargets(leadShip, false);
                    if (tempStatic_PotentialTargets.Count <= 0)
                    {
                        this.FillPotentialTargets(leadShip, true);
                    }
                if (tempStatic_PotentialTargets.Count <= 0)
                {
                    // With no target and no order the flock idles; an existing non-attack order is
                    // kept.
                    if (curOrder == null)
                    {
                        Helper_GiveIdleMovementOrder();
                    }
                }
                else
                {
                    // Picks uniformly among the least-attacked candidates using the combat's
                    // random source, then empties the shared list before anything else fills it.
                    Ship shipIWant = tempStatic_PotentialTargets[World.Instance.CombatRandom.Next(0, tempStatic_PotentialTargets.Count)];
                    tempStatic_PotentialTargets.Clear();
                    ClearOrders();
                    FlockOrder order = FlockOrder.Create_Attack(FlockOrderType.Attack, shipIWant.PrimaryKeyID);
                    // Counts are raised at once so that flocks evaluated later in the same pass
                    // see this target as already taken.
                    shipIWant.AttackerFlockCount++;
                    shipIWant.Flock.AttackerFlockCount++;
                    QueueOrder(order);
                }
                break;

            case FlockBehaviorType.Wanderer:
                // The wander breaks when the flock has been fired upon or when any ship the side
                // is hostile towards is within 256 of the lead; the closure stops checking once
                // one is found.
                bool needToBreakWander = false;
                 
                if (this.HasBeenFiredUpon)
                {
                    needToBreakWander = true;
                } else
                {
                    this.Side.DoForShipsIAmHostileTowards(delegate(Ship drone)
                    {
                        if (needToBreakWander) return;

                        if (leadShip.GetDistanceTo(drone, false) <= 256)
                        {
                            needToBreakWander = true;
                        }
                    });
                }

                if (needToBreakWander)
                {
                    // The lead's creating race is added to the combat's alerted races once, and
                    // RaceType.None is never added.
                    if (leadShip.Design.CreatedByRace != RaceType.None &&
                        !Combat.RacesAlerted.Contains(leadShip.Design.CreatedByRace))
                    {
                        Combat.RacesAlerted.Add(leadShip.Design.CreatedByRace);
                    }
                    this.Behavior = FlockBehaviorType.Attacker;
                } else
                { //wandering-if-no-provocation code path
                    // New wander points come from GetRandomPointWithinDistance with bounds 200 and
                    // 1000 around the lead, or 400 and 2000 on a delivery-style smuggling run, and
                    // are then shifted away from other flocks.
                    int widestExtent = 2000;
                    if (Combat.Scenario.GetData().IsDeliveryStyleSmugglingRun)
                        widestExtent *= 2;

                    if (curOrder == null || curOrder.TypeData.Type != FlockOrderType.Move)
                    { //only give a new wander move order when you reach the old one
                        this.ClearOrders();
                        ZenmevelPoint newPoint = leadShip.WorldLocation.GetRandomPointWithinDistance(World.Instance.CombatRandom, (int)(widestExtent / 10), (int)(widestExtent / 2));
                        newPoint = Helper_DisplacePointToAvoidClumpingWithOtherFlocks(newPoint);
                        FlockOrder newOrder = FlockOrder.Create_Move(FlockOrderType.Move, newPoint);
                        this.QueueOrder(newOrder);
                    }
                    break;
                }
                break;

            case FlockBehaviorType.Buddy:
                if (Game.Instance.DebugOutputOn)
                    debugAILog.Add(":e1:" + this.AIRelatedShipID);

                // A stored buddy is dropped when it no longer exists or has become part of this
                // flock.
                if (this.AIRelatedShipID != -1)
                {
                    Ship buddyShip = Combat.GetShipByID(this.AIRelatedShipID);
                    if (buddyShip == null || buddyShip.Flock == this)
                    {
                        if (Game.Instance.DebugOutputOn)
                            debugAILog.Add(":e2");
                        this.AIRelatedShipID = -1;
                    }
                }
                bool needANewBuddy = (this.AIRelatedShipID == -1);
                if (needANewBuddy)
                {
                    if (Game.Instance.DebugOutputOn)
                        debugAILog.Add(":e3");
                    // leastBuddied starts high so the first eligible ship sets the minimum. The
                    // scan keeps only ships tied for the lowest BuddyFlockCount, and never a ship
                    // already buddied by 3 or more flocks. Example: counts 1, 0, 2, 0 leave the
                    // two ships with 0.
                    int leastBuddied = 999;
                    tempStatic_PotentialTargets.Clear();
                    if (leadShip.Design.TypeData.OnlyBuddyPlayerShip)
                    {
                        // A MaxBuddySeekingRange of 0 or less means there is no range limit.
                        if (leadShip.Design.TypeData.MaxBuddySeekingRange > 0 &&
                            leadShip.GetDistanceTo(Combat.PlayerShip, false) > leadShip.Design.TypeData.MaxBuddySeekingRange)
                        {
                            //skip this ship, it can only go for the player and the player's too far off
                        }
                        else
                        {
                            tempStatic_PotentialTargets.Add(Combat.PlayerShip);
                        }
                    }
                    else
                    {
                        // Candidate flocks are the side's other flocks whose lead renders, is an
                        // AIGuardTarget and lies within the seeking range; any member of such a
                        // flock can be chosen.
                        for (int i = 0; i < Side.Flocks.Count; i++)
                        {
                            Flock flock = Side.Flocks[i];
                            if (flock == this)
                                continue;

                            Ship leadFlagship = flock.GetLeadShip();
                            if (leadFlagship == null)
                                continue;
                            if (leadFlagship.Design.TypeData.NeverRenders)
                                continue;

                            if (!leadFlagship.AIGuardTarget)
                                continue;

                            if (leadShip.Design.TypeData.OnlyBuddyPlayerShip && leadFlagship != Combat.PlayerShip)
                                continue;

                            if (leadShip.Design.TypeData.MaxBuddySeekingRange > 0 &&
                                leadShip.GetDistanceTo(leadFlagship, false) > leadShip.Design.TypeData.MaxBuddySeekingRange)
                                continue;

                            foreach (Ship drone in flock.Ships)
                            {
                                if (drone.BuddyFlockCount > leastBuddied)
                                    continue;

                                if (drone.BuddyFlockCount >= 3)
                                    continue;

                                if (drone.BuddyFlockCount < leastBuddied)
                                {
                                    leastBuddied = drone.BuddyFlockCount;
                                    tempStatic_PotentialTargets.Clear();
                                }
                                tempStatic_PotentialTargets.Add(drone);
                            }
                        }
                    }

                    if (tempStatic_PotentialTargets.Count <= 0)
                    {
                        // Under the first-flock-only scenario, an unbuddied flock does nothing.
                        // Otherwise it idles if it has no order and, if its stored behavior is
                        // Buddy, becomes an Attacker for later calls.
                        if (Side.ScenarioFlags[SideScenarioFlag.OnlyDoesAIForFirstLivingFlock])
                        {
                            break;
                        }
                        else
                        {
                            if (curOrder == null)
                            {
                                Helper_GiveIdleMovementOrder();
                            }
                            if (this.Behavior == FlockBehaviorType.Buddy)
                                this.Behavior = FlockBehaviorType.Attacker;
                        }
                        break;
                    }
                    else
                    {
                        // After choosing, orders are cleared and curOrder is nulled so the move
                        // block below issues a fresh move to the new buddy in this same call.
                        Ship shipIWant = tempStatic_PotentialTargets[World.Instance.CombatRandom.Next(0, tempStatic_PotentialTargets.Count)];
                        tempStatic_PotentialTargets.Clear();
                        this.AIRelatedShipID = shipIWant.PrimaryKeyID;
                        shipIWant.Flock.BuddyFlockCount++;
                        shipIWant.BuddyFlockCount++;
                        this.ClearOrders();
                        curOrder = null;
                    }
                }
                if (Game.Instance.DebugOutputOn)
                    debugAILog.Add(":e4");
                // A new move is issued only once the previous one is gone, using bounds 90 and 110
                // around the buddy, or around the lead if the buddy has vanished.
                if (curOrder == null || curOrder.TypeData.Type != FlockOrderType.Move)
                {
                    if (Game.Instance.DebugOutputOn)
                        debugAILog.Add(":e5");
                    if (this.AIRelatedShipID != -1)
                    {
                        if (Game.Instance.DebugOutputOn)
                            debugAILog.Add(":e6");
                        Ship buddyShip = Combat.GetShipByID(this.AIRelatedShipID);
                        ZenmevelPoint buddyPoint;
                        if (buddyShip != null)
                        {
                            if (Game.Instance.DebugOutputOn)
                                debugAILog.Add(":e7");
                            buddyPoint = buddyShip.WorldLocation.ToZenmevelPoint();
                        }
                        else
                        {
                            buddyPoint = leadShip.WorldLocation.ToZenmevelPoint();
                        }
                        this.ClearOrders();
                        FlockOrder newMoveOrder = FlockOrder.Create_Move(FlockOrderType.Move, buddyPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom, 90, 110));
                        this.QueueOrder(newMoveOrder);
                    }
                }
                break;

            case FlockBehaviorType.PatrolConstellations:
                bool hasMoveOrder = (curOrder != null && curOrder.TypeData.Type == FlockOrderType.Move);
                if (hasMoveOrder)
                {
                    break;
                }
                // Chooses the constellation with the fewest assigned flagships, counting the
                // lead's own constellation as one fewer so the lead does not count against
                // staying. A candidate is skipped only when strictly more crowded than the current
                // choice, so ties go to the later constellation in the list.
                Constellation myConstellation = leadShip.GetAssignedConstellation();
                Constellation preferredConstellation = null;
                for (int i = 0; i < Combat.Constellations.Count; i++)
                {
                    Constellation constellation = Combat.Constellations[i];
                    if (preferredConstellation != null)
                    {
                        if (preferredConstellation.AssignedFlagshipIDs.Count + (preferredConstellation == myConstellation ? -1 : 0) <
                            constellation.AssignedFlagshipIDs.Count + (constellation == myConstellation ? -1 : 0))
                        {
                            continue;
                        }
                    }
                    preferredConstellation = constellation;
                }

                if (preferredConstellation == null)
                    break;
                if (myConstellation == null || (myConstellation.AssignedFlagshipIDs.Count > preferredConstellation.AssignedFlagshipIDs.Count &&
                    myConstellation.AssignedFlagshipIDs.Count > 1))
                { //if don't have a constellation, or do and your current one is worse than the preferred, and you've got someone else to be with, switch
                    leadShip.SwitchConstellationAssignmentTo(preferredConstellation);
                    this.ClearOrders();
                    FlockOrder order = FlockOrder.Create_Move(FlockOrderType.Move, preferredConstellation.CentralPoint);
                    this.QueueOrder(order);
                    if (Game.Instance.DebugOutputOn)
                        debugAILog.Add(":c3");
                } else
                { //we're perfectly happy with where we are
                    //now -- if there's already too many friendlies, become a permanent Attacker - you're not criminalizing anyone
                    if (myConstellation != null && myConstellation.AssignedFlagshipIDs.Count > 2)
                    { //only if more than just us are assigned there, though
                      //but only count friendlies
                        int countOfFriends = 0;
                        // Only same-race ships count. With more than 2 of them sharing the
                        // constellation, the lead leaves it and the flock becomes a permanently
                        // aggressive Attacker.
                        for (int i = 0; i < myConstellation.AssignedFlagshipIDs.Count; i++)
                        {
                            Ship fellow = Combat.GetShipByID(myConstellation.AssignedFlagshipIDs[i]);
                            if (fellow == null) continue;
                            if (fellow.Side.Race != this.Side.Race) continue;
                            countOfFriends++;
                        }
                        if (countOfFriends > 2)
                        {
                            leadShip.SwitchConstellationAssignmentTo(null);
                            this.Behavior = FlockBehaviorType.Attacker;
                            this.IsPermanentlyAggressive = true;
                            this.ClearOrders();
                        }
                    }
                }
                break;

            case FlockBehaviorType.StoogeAround:
                bool hasDestination = curOrder != null && curOrder.TypeData.Type == FlockOrderType.Move;
                if (hasDestination)
                {
                    break;
                }
                // A lead that is not deploying a squadron looks for the nearest friendly
                // flagship-type lead that is, and becomes its Buddy; if there is none, the flock
                // becomes an Attacker.
                if (leadShip.GetSquadronBeingDeployed() == null)
                {
                    List<Ship> list = tempStatic_PotentialTargets;
                    list.Clear();

                    Side.DoForFlocksThatAreFriendlyToMe(delegate(Flock flock)
                    {
                        if (flock == this)
                            return;
                        Ship lead = flock.GetLeadShip();

                        if (!lead.Design.TypeData.IsFlagshipType)
                            return;
                        if (lead.GetSquadronBeingDeployed() == null)
                            return;

                        list.Add(lead);
                        // WorkingInt on each candidate lead is scratch space holding its distance,
                        // used as the sort key below.
                        lead.WorkingInt = leadShip.GetDistanceTo(lead, false);
                    });
                    if (list.Count > 0)
                    {
                        list.Sort(delegate(Ship Left, Ship Right)
                        {
                            return Left.WorkingInt.CompareTo(Right.WorkingInt);
                        });
                        this.Behavior = FlockBehaviorType.Buddy;
                        this.AIRelatedShipID = list[0].PrimaryKeyID;
                        list.Clear();
                    }
                    else
                    {
                        this.Behavior = FlockBehaviorType.Attacker;
                    }
                }
                else
                {
                    //send it out to patrol around
                    int closestStoogePointID = -1;
                    int shortestStoogingDistance = -1;
                    // Finds the nearest stooging point, then heads for the one after it in the
                    // list, wrapping from the last to the first. Example with 4 points: nearest
                    // index 3 sends the flock to 0, and nearest index 1 sends it to 2.
                    for (int i = 0; i < Combat.RoamingFlagshipStoogingPoints.Count; i++)
                    { //find the closest one
                        int distanceToMe = leadShip.WorldLocation.GetDistanceTo(Combat.RoamingFlagshipStoogingPoints[i], false);
                        if (closestStoogePointID != -1)
                        {
                            if (distanceToMe >= shortestStoogingDistance)
                                continue; //this is not the closest yet
                        }

                        closestStoogePointID = i;
                        shortestStoogingDistance = distanceToMe;
                    }

                    int newStoogePointID;
                    if (closestStoogePointID == (Combat.RoamingFlagshipStoogingPoints.Count - 1))
                    { //if you're the last point, loop to the first
                        newStoogePointID = 0;
                    }
                    else
                    { //otherwise, go to the next one
                        newStoogePointID = closestStoogePointID + 1;
                    }

                    this.ClearOrders();
                    FlockOrder newOrder = FlockOrder.Create_Move(FlockOrderType.Move, Combat.RoamingFlagshipStoogingPoints[newStoogePointID]);
                    this.QueueOrder(newOrder);
                }
                break;

            case FlockBehaviorType.PerimeterGuard:
                bool hasMoveOrder2 = (curOrder != null && curOrder.TypeData.Type == FlockOrderType.Move);
                if (hasMoveOrder2)
                {
                    break;
                }

                // A nearby unbuddied buddyable ship takes priority: the flock becomes its Buddy,
                // and the Buddy branch issues the move on a later call.
                Ship pgnBuddyableShip = leadShip.GetNearestUnBuddiedBuddyable();
                if (pgnBuddyableShip != null)
                {
                    this.Behavior = FlockBehaviorType.Buddy;
                    this.AIRelatedShipID = pgnBuddyableShip.PrimaryKeyID;
                }
                else
                {
                    // Otherwise, candidates are other friendly, non-player-side flocks whose lead
                    // may be a centerpiece, each tagged with its distance to the player ship in
                    // WorkingInt.
                    List<Ship> list = tempStatic_PotentialTargets;
                    list.Clear();

                    this.Side.DoForFlocksThatAreFriendlyToMe(delegate(Flock flock)
                    {
                        if (flock == this)
                            return;
                        Ship lead = flock.GetLeadShip();
                        if (!lead.Design.TypeData.MayBeCenterpiece)
                            return;
                        if (flock.Side.IsPlayerSide)
                            return;

                        list.Add(lead);
                        lead.WorkingInt = lead.GetDistanceTo(Combat.PlayerShip, false);
                    });
                    if (list.Count <= 0)
                    {
                        this.Behavior = FlockBehaviorType.Attacker;
                    }
                    else if (list.Count == 1)
                    {
                        this.Behavior = FlockBehaviorType.Buddy;
                        this.AIRelatedShipID = list[0].PrimaryKeyID;
                        list.Clear();
                    }
                    else
                    {
                        list.Sort(delegate(Ship Left, Ship Right)
                       {
                           return Left.WorkingInt.CompareTo(Right.WorkingInt);
                       });
                        // With two or more candidates sorted by distance to the player, the gap
                        // between the two nearest sets the range: anything more than 1.5 times
                        // that from the nearest is out. Example: a gap of 400 allows 600. The scan
                        // removes the first candidate past that range and stops.
                        int closestDistance = list[0].GetDistanceTo(list[1], false);
                        float maxAllowedRange = closestDistance * 1.5f; //calculated here so that we're looking for ships from the position of the main ship
                        Ship otherShip = null;
                        int smallestDistance = 0;
                        for (int i = 0; i < list.Count; i++)
                        {
                            Ship fellow = list[i];
                            int thisDistance = fellow.GetDistanceTo(list[0], false);
                            if (thisDistance > maxAllowedRange)
                            {//this is further away than we're willing to go, so we've hit the end of our patrol points
                                list.RemoveAt(i--);
                                break;
                            }

                            // On the first pass the nearest candidate is measured against itself
                            // at distance 0, so it becomes otherShip and stays so.
                            if (otherShip == null || smallestDistance > thisDistance)
                            {
                                otherShip = fellow;
                                smallestDistance = thisDistance;
                            }
                        }
                        // Re-sorting by PrimaryKeyID gives a fixed patrol order; the flock moves
                        // to the candidate after otherShip in that order, wrapping to the first.
                        list.Sort(delegate(Ship Left, Ship Right)
                       {
                           return Left.PrimaryKeyID.CompareTo(Right.PrimaryKeyID);
                       });

                        int otherIndex = list.IndexOf(otherShip);
                        int toIndex;
                        if (otherIndex >= (list.Count - 1))
                        {
                            toIndex = 0; //loop around
                        }
                        else
                        {
                            toIndex = otherIndex + 1;
                        }
                        Ship moveToShip = list[toIndex];
                        this.ClearOrders();
                        FlockOrder moveOrder = FlockOrder.Create_Move(FlockOrderType.Move, moveToShip.WorldLocation.ToZenmevelPoint());
                        this.QueueOrder(moveOrder);
                        list.Clear();
                    }
                }
                break;

            case FlockBehaviorType.StayAwayFromThePlayer:
                bool hasMoveOrder3 = (curOrder != null && curOrder.TypeData.Type == FlockOrderType.Move);
                if (hasMoveOrder3)
                {
                    break;
                }
                // Projects a point on the line from the player through the lead, 2000 farther out.
                // Example: a lead 500 from the player is sent to a point 2500 from it on the same
                // bearing.
                float angle = Combat.PlayerShip.WorldLocation.GetAngleToDegrees(leadShip.WorldLocation);
                int distance = Combat.PlayerShip.WorldLocation.GetDistanceTo(leadShip.WorldLocation, false);
                ZenmevelPoint destination = Combat.PlayerShip.WorldLocation.GetPointAtAngleAndDistance(angle, distance + 2000);
                FlockOrder moveOrder2 = FlockOrder.Create_Move(FlockOrderType.Move, destination);
                this.ClearOrders();
                this.QueueOrder(moveOrder2);
                break;

            case FlockBehaviorType.CowardlyFlight:
                bool hasMoveOrder4 = (curOrder != null && curOrder.TypeData.Type == FlockOrderType.Move);
                if (hasMoveOrder4)
                {
                    break;
                }
                // Averages the positions of every ship hostile to this side. If there are none,
                // the combat center is used as one point, so the division below never divides by
                // zero.
                UnityEngine.Vector2 averageLocationOfAllEnemies = ZenmevelPoint.ZeroZeroPoint.ToVector2();
                int enemyCount = 0;
                this.Side.DoForShipsThatAreHostileToMe(delegate(Ship enemy)
                {
                    averageLocationOfAllEnemies += enemy.WorldLocation;
                    enemyCount++;
                });
                if (enemyCount <= 0)
                { //need to have something, even if there are no visible enemies
                    averageLocationOfAllEnemies = Configuration.CombatCenter.ToVector2();
                    enemyCount = 1;
                }
                averageLocationOfAllEnemies.x /= enemyCount;
                averageLocationOfAllEnemies.y /= enemyCount;
                // The flee point lies 8000 from the lead, on the bearing from that average to the
                // lead, so the flock runs directly away from the enemies' centre.
                float angleForFleeing = averageLocationOfAllEnemies.GetAngleToDegrees(leadShip.WorldLocation);
                ZenmevelPoint destinationForFleeing = leadShip.WorldLocation.GetPointAtAngleAndDistance(angleForFleeing, 8000d);
                this.ClearOrders();
                FlockOrder moveOrderForFleeing = FlockOrder.Create_Move(FlockOrderType.Move, destinationForFleeing);
                this.QueueOrder(moveOrderForFleeing);
                break;
        }
        if (World.DoProfiling)
            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ReevaluateAIOrders: ShipAIType." + myType.ToString());

        if (Game.Instance.DebugOutputOn)
            debugAILog.Add(":end");
    }
    /// <summary>
    /// Shared by every flock: each user clears it before filling it and must finish with it before
    /// the next fill, since FillPotentialTargets and the AI branches write the same list.
    /// </summary>
    private static readonly List<Ship> tempStatic_PotentialTargets = new List<Ship>();
    private static readonly ZenmevelRandomDrawBag<Ship> tempStatic_PotentialTargetsBag = new ZenmevelRandomDrawBag<Ship>();
    /// <summary>
    /// Collects into the shared list the least-attacked ships among hostile flocks this lead can
    /// hurt. A hostile flock counts only if its lead exists, some weapon can hit it, and this lead
    /// carries a weapon system with a real shot type and no flagship ability that passes basic
    /// eligibility against that lead.
    /// </summary>
    private void FillPotentialTargets(Ship leadShip, bool IgnoreThreshold)
    {
        tempStatic_PotentialTargets.Clear();
        List < Flock> flocksIAmHostileTowards = this.Side.GetFlocksIAmHostileTowards();
        int leastTargetted = 999;
        for (int i = 0; i < flocksIAmHostileTowards.Count; i++)
        {
            Flock flock = flocksIAmHostileTowards[i];
            if (flock == this)
                continue;

            if (this.IsHuntingPlayer && !flock.Side.IsPlayerSide)
                continue; //if the flock is only hunting the player, the only valid targets are the player ships

            Ship flockLeader = flock.GetLeadShip();
            if (flockLeader == null)
                continue;

            if (!leadShip.GetHasAnyWeaponThatCanHit(flockLeader))
                continue;

            //check to see if we have a weapon that can target member 0 of the flock
            //if not, then abort so that we don't send a fleet of bombers after a DreadFarer
            bool haveTargetableAttack = false;
            for (int j = 0; j < leadShip.Systems.Count; j++)
            {
                ShipSystem sys = leadShip.Systems[j];
                if (sys.TypeData.Category == ShipSystemCategory.Weapon &&
                    sys.TypeData.ShotType != ShotType.None &&
                    sys.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.None &&
                    sys.GetDoesTargetPassBasicEligibilityTests(flockLeader))
                {
                    haveTargetableAttack = true;
                    break;
                }
            }
            if (!haveTargetableAttack)
                continue;

            // The hostile lead is always a candidate; other members are candidates only when
            // marked AIAttackTarget.
            for (int j = 0; j < flock.Ships.Count; j++)
            {
                Ship ship = flock.Ships[j];
                if (j > 0 && !ship.AIAttackTarget)
                    continue;
                if (ship.AttackerFlockCount > leastTargetted)
                    continue; //we want to target whatever's targetteds
                // Threshold example: an AIAttackTarget ship allows 4 attacking flocks and other
                // ships allow 2, with 2 more when both ships are flagship types, so a flagship
                // attacking an AIAttackTarget flagship stops at 6. IgnoreThreshold removes this
                // cap but still prefers the least-attacked ships.
                if (!IgnoreThreshold)
                {
                    int threshold = ship.AIAttackTarget ? 4 : 2;
                    if (leadShip.Design.TypeData.IsFlagshipType &&
                        ship.Design.TypeData.IsFlagshipType)
                    {
                        threshold += 2;
                    }
                    if (ship.AttackerFlockCount >= threshold)
                        continue;
                }

                if (ship.AttackerFlockCount < leastTargetted)
                {
                    leastTargetted = ship.AttackerFlockCount;
                    tempStatic_PotentialTargets.Clear();
                }

                tempStatic_PotentialTargets.Add(ship);
            }
        }
        flocksIAmHostileTowards.Clear();
    }

    /// <summary>
    /// Orders are cleared first, so a flagship-type lead ends with an empty queue. Other leads move
    /// to the nearest friendly centerpiece, or toward their own position if none exists; when the
    /// lead is itself that centerpiece, no order is queued.
    /// </summary>
    private void Helper_GiveIdleMovementOrder()
    {
        Ship leadShip = this.GetLeadShip();
        this.ClearOrders();
        if (leadShip.Design.TypeData.IsFlagshipType) return;

        Ship newTarget = leadShip.GetNearestFriendlyCenterpiece();
        if (newTarget != leadShip)
        {
            if (newTarget == null)
                newTarget = leadShip;
            ZenmevelPoint pointToSetDestination = newTarget.WorldLocation.ToZenmevelPoint();
            // Flocks in a moving formation get a point randomized around the centerpiece by
            // Mat.GetRandomPointFromCircleCenter with 100 and 100.
            if (this.GetShouldStayInMotion())
            {
                pointToSetDestination = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, pointToSetDestination, 100, 100);
            }
            pointToSetDestination = Helper_DisplacePointToAvoidClumpingWithOtherFlocks(pointToSetDestination);
            FlockOrder order = FlockOrder.Create_Move(FlockOrderType.Move, pointToSetDestination);
            QueueOrder(order);
        }
    }

    /// <summary>
    /// Returns false for an empty flock or a flagship-type lead; otherwise it checks against every
    /// other flock.
    /// </summary>
    private bool Helper_GetIsPointTooCloseToOtherFlock(UnityEngine.Vector2 Point)
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null || leadShip.Design.TypeData.IsFlagshipType)
            return false;

        return this.Helper_GetIsPointTooCloseToOtherFlock(Point, null);
    }
    /// <summary>
    /// A point is too close when it is within 600 of another flock's lead, buddy point or buddy
    /// ship, or of that flock's current order point or target ship. Only flocks whose leads share
    /// this lead's MayBeCenterpiece setting are compared. Buddy flocks, flagships and leads skipped
    /// for proximity checks never report clumping.
    /// </summary>
    private bool Helper_GetIsPointTooCloseToOtherFlock(UnityEngine.Vector2 Point, Flock IgnoreThisFlock)
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null) return false;
        if (leadShip.Design.TypeData.IsFlagshipType) return false;
        if (leadShip.Design.TypeData.IsSkippedForFlockProximityChecks) return false;
        if (this.CalculateFlockBehavior() == FlockBehaviorType.Buddy) return false; //buddies are cutting along ship size, not flock proximity

        for (int i = 0; i < Side.Flocks.Count; i++)
        {
            Flock flock = Side.Flocks[i];
            if (flock == this) continue;
            if (flock == IgnoreThisFlock) continue;
            Ship otherLeadShip = flock.GetLeadShip();
            if (otherLeadShip == null) continue;
            if (otherLeadShip.Design.TypeData.NeverRenders) continue;
            if (otherLeadShip.Design.TypeData.IsSkippedForFlockProximityChecks) continue;

            if (otherLeadShip.Design.TypeData.MayBeCenterpiece != leadShip.Design.TypeData.MayBeCenterpiece) continue;

            if (otherLeadShip.WorldLocation.GetDistanceTo(Point, false) <= 600)
                return true;

            if (flock.CalculateFlockBehavior() == FlockBehaviorType.Buddy)
            {
                if (flock.AIRelatedPoint != ZenmevelPoint.ZeroZeroPoint && flock.AIRelatedPoint.GetDistanceTo(Point, false) <= 600)
                    return true;
                if (flock.AIRelatedShipID != -1)
                {
                    Ship relatedShip = Combat.GetShipByID(flock.AIRelatedShipID);
                    if (relatedShip != null && relatedShip.WorldLocation.GetDistanceTo(Point, false) <= 600)
                        return true;
                }
            }

            // This prunes invalid orders from the other flock's queue as a side effect.
            FlockOrder curOrder = flock.GetCurrentValidOrder();
            if (curOrder != null)
            {
                if (curOrder.RelatedPoint != ZenmevelPoint.ZeroZeroPoint && curOrder.RelatedPoint.GetDistanceTo(Point, false) <= 600)
                    return true;
                if (curOrder.RelatedShipID != -1)
                {
                    Ship relatedShip = Combat.GetShipByID(curOrder.RelatedShipID);
                    if (relatedShip != null && relatedShip.WorldLocation.GetDistanceTo(Point, false) <= 600)
                        return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Retries random points, passing baseRange as both distance bounds around the original: 10
    /// tries at 200, then 10 at 400, and so on, widening until a clear point is found, which is
    /// then returned.
    /// </summary>
    private ZenmevelPoint Helper_DisplacePointToAvoidClumpingWithOtherFlocks(ZenmevelPoint Point)
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null || leadShip.Design.TypeData.IsFlagshipType) return Point;
        if (this.CalculateFlockBehavior() == FlockBehaviorType.Buddy) return Point; //buddies are cutting along ship size, not flock proximity

        ZenmevelPoint newPoint = Point;
        int baseRange = 200;
        int tryCount = 10;
        while (Helper_GetIsPointTooCloseToOtherFlock(newPoint.ToVector2()))
        {
            tryCount--;
            if (tryCount <= 0)
            {
                tryCount = 10;
                baseRange += 200;
            }
            //redo the loop
            newPoint = Point.GetRandomPointWithinDistance(World.Instance.CombatRandom, baseRange, baseRange);
        }
        return newPoint;
    }

    /// <summary>
    /// Walks the queue from the front, removing invalid orders, and returns the first valid one or
    /// null, so it changes QueuedOrders even when used only to read.
    /// </summary>
    public FlockOrder GetCurrentValidOrder()
    {
        for (int i = 0; i < QueuedOrders.Count; i++)
        {
            FlockOrder order = QueuedOrders[i];
            if (!order.GetIsValid(this))
            {
                QueuedOrders.RemoveAt(i--);
                continue;
            }
            return order;
        }
        return null;
    }

    /// <summary>
    /// Appends to the back; the order becomes current only once every order ahead of it has been
    /// removed or found invalid.
    /// </summary>
    public void QueueOrder(FlockOrder order)
    {
        QueuedOrders.Add(order);
    }

    public void ClearOrders()
    {
        QueuedOrders.Clear();
    }

    /// <summary>
    /// The offset is relative to the lead's location now, not to the previous destination. Example:
    /// a lead at X 100 with NewX 30 sets X to 130.
    /// </summary>
    public void SetDestinationXFromDirectControls(int NewX)
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null)
            return;

        this.CombatDestination.X = leadShip.WorldLocation.ToZenmevelPoint().X + NewX;
        this.LastDestinationFrom = LastDestinationFromType.Keybind;
    }

    public void SetDestinationYFromDirectControls(int NewY)
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null)
            return;

        this.CombatDestination.Y = leadShip.WorldLocation.ToZenmevelPoint().Y + NewY;
        this.LastDestinationFrom = LastDestinationFromType.Keybind;
    }

    public float LastKeyboardAngle;
    /// <summary>
    /// Combines the two single-axis setters and also stores the angle; it does nothing for an empty
    /// flock.
    /// </summary>
    public void SetDestinationFromDirectControls(int NewX, int NewY, float LastKeyboardAngle)
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null)
            return;

        this.LastKeyboardAngle = LastKeyboardAngle;
        this.CombatDestination.X = leadShip.WorldLocation.ToZenmevelPoint().X + NewX;
        this.CombatDestination.Y = leadShip.WorldLocation.ToZenmevelPoint().Y + NewY;
        this.LastDestinationFrom = LastDestinationFromType.Keybind;
    }

    /// <summary>
    /// Precedence: a lead that always flees the player overrides everything. Next, a balance export
    /// forces Attacker, or None for a drop zone. Otherwise the stored Behavior is used, with
    /// Attacker downgraded to None while a non-player side is still restraining its attackers;
    /// powerups keep their stored behavior with no downgrade.
    /// </summary>
    public FlockBehaviorType CalculateFlockBehavior()
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null)
            return FlockBehaviorType.None;

        FlockBehaviorType type = FlockBehaviorType.None;
        if (leadShip.Design.TypeData.ShouldAlwaysFleePlayer)
            return FlockBehaviorType.StayAwayFromThePlayer;

        if (leadShip.Design.TypeData.IsPowerup)
        {
            type = this.Behavior; //don't let them get parked on anything extra, so they can just sit in place
        }
        else
        {
            type = this.Behavior;
            switch (type)
            {
                case FlockBehaviorType.Attacker:
                    if (this.Side.AIStillRestrainingAttackers && !Side.IsPlayerSide)
                    {
                        type = FlockBehaviorType.None;
                    }
                    break;
            }
        }

        if (World.Instance.IsBalanceExport)
        { //don't do movement stuff when doing a balance export
            //unless it's a drop zone
            if (leadShip.Design.TypeData.Type != ShipType.DropZone)
                type = FlockBehaviorType.Attacker;
            else
                type = FlockBehaviorType.None;
        }
        return type;
    }

    /// <summary>
    /// Calls the processor on each member in list order.
    /// </summary>
    public void DoForShips(Ship.ProcessorDelegate Processor)
    {
        for (int i = 0; i < this.Ships.Count; i++)
        {
            Processor(this.Ships[i]);
        }
    }
    /// <summary>
    /// True only for Orbiting, FollowTheLeader and Ring formations with a non-flagship lead.
    /// </summary>
    public bool GetShouldStayInMotion()
    {
        if (Ships.Count == 0)
            return false;

        Ship leadShip = Ships[0];
        if (leadShip == null)
            return false;
        if (leadShip.Design.TypeData.IsFlagshipType)
            return false; //these things settle down over time, once they reach their guardian distance

        switch (this.Formation)
        {
            case FlockFormationType.Orbiting:
            case FlockFormationType.FollowTheLeader:
            case FlockFormationType.Ring:
                return true;
            default: return false;
        }
    }

    /// <summary>
    /// Only a Ring formation with a non-flagship lead reports true.
    /// </summary>
    public bool GetMoveOrdersAreNeverInvalidatedByProximity()
    {
        Ship leadShip = this.GetLeadShip();
        if (leadShip == null || leadShip.Design.TypeData.IsFlagshipType)
            return false;

        switch (this.Formation)
        {
            case FlockFormationType.Ring:
                return true;
            default: return false;
        }
    }

    /// <summary>
    /// Must run on every flock before ProcessIntoPerFrameFlockCounts runs on any, because
    /// processing raises counts on ships and flocks other than its own.
    /// </summary>
    public void ClearPerFrameFlockCounts()
    {
        this.BuddyFlockCount = 0;
        this.AttackerFlockCount = 0;
        for (int i = 0; i < this.Ships.Count; i++)
        {
            Ship ship = this.Ships[i];
            ship.BuddyFlockCount = 0;
            ship.AttackerFlockCount = 0;
        }
    }

    /// <summary>
    /// Uses the stored Behavior, not the calculated one: a Buddy flock counts toward its buddy ship
    /// and that ship's flock, and any other flock counts toward its current attack target. The
    /// order lookup also prunes invalid orders.
    /// </summary>
    public void ProcessIntoPerFrameFlockCounts()
    {
        if (this.GetLeadShip() == null)
            return;

        if (this.Behavior == FlockBehaviorType.Buddy)
        {
            if (this.AIRelatedShipID != -1)
            {
                Ship shipIAmBuddyingWith = Combat.GetShipByID(this.AIRelatedShipID);
                if (shipIAmBuddyingWith != null)
                {
                    shipIAmBuddyingWith.BuddyFlockCount++;
                    shipIAmBuddyingWith.Flock.BuddyFlockCount++;
                }
            }
        } else
        {
            FlockOrder curOrder = this.GetCurrentValidOrder();
            if (curOrder != null && curOrder.TypeData.Type == FlockOrderType.Attack)
            {
                Ship shipIAmAttacking = Combat.GetShipByID(curOrder.RelatedShipID);
                if (shipIAmAttacking != null)
                {
                    shipIAmAttacking.AttackerFlockCount++;
                    shipIAmAttacking.Flock.AttackerFlockCount++;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Callback that receives one flock.
    /// </summary>
    public delegate void ProcessorDelegate(Flock Item);
}

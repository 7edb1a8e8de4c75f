/*
 * Represents one participant in the current combat. Each side owns its ordinary ships, uninvolved
 * spawners, protection objectives, flocks, per-frame modifiers and scenario flags. Attitudes are
 * one-way lists of indices into World.Instance.CurrentCombat.Sides: the "IAm…Towards" methods read
 * this side's own lists, while the "…ToMe" methods ask every other side about its view of this
 * one. Sides must therefore keep stable positions in that list. The player ship belongs to the
 * combat rather than to Ships and is prepended by the ship walkers. SerializeTo and
 * DeserializeFrom write and read the same fields in the same fixed order, with a count before each
 * list.
 */
using System;
using System.Collections.Generic;

public class CombatSide
{
    public bool IsPlayerSide;
    public RaceType Race;
    public int AISquadronAttackThreshold;
    public bool DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted;

    /// <summary>
    /// Holds indices into CurrentCombat.Sides, not references. MakeHostileTo, MakeFriendlyTo and
    /// MakeNeutralTo keep an index out of both lists at once.
    /// </summary>
    private readonly List<int> SideIndicesIAmHostileTo = new List<int>();
    private readonly List<int> SideIndicesIAmAlliedWith = new List<int>();
    private readonly List<Ship> Ships = new List<Ship>();
    /// <summary>
    /// Spawners and protection objectives are moved out of Ships when added, so DoForShips,
    /// GetShipCount and GetShipAtIndex never see them.
    /// </summary>
    private readonly List<Ship> UninvolvedSpawners = new List<Ship>();
    private readonly List<Ship> ProtectionObjectives = new List<Ship>();
    public readonly List<ShipModifierType> ModifiersForThisFrame = new List<ShipModifierType>();
    public readonly List<Flock> Flocks = new List<Flock>();
    /// <summary>
    /// Starts true for every new side and is saved and restored by serialization.
    /// </summary>
    public bool AIStillRestrainingAttackers = true;
    /// <summary>
    /// One bool per SideScenarioFlag value, sized by the Length sentinel, all false at first.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_SideScenarioFlag<bool> ScenarioFlags
        = new ZenmevelEnumIndexedArray_SideScenarioFlag<bool>( SideScenarioFlag.Length );

    public bool IsOpportunisticSide;
    public bool IsConstellationSide;
    public bool HasDoneAIForAtLeastOneLivingFlockThisFrame;

    private CombatSide() { }

    /// <summary>
    /// One list shared by every side and every caller, returned by GetFlocksIAmHostileTowards and
    /// refilled on each call.
    /// </summary>
    private static readonly List<Flock> tempStatic_GetFlocksIAmHostileTowards = new List<Flock>();

    /// <summary>
    /// This is useful in a game with multiple flagships for one side, such as an unview game.  it will check a handful
    /// of different things to attempt to detect if the game is "easy" or "too hard", and it will then spit out some
    /// multiplier (from 0 to whatever) to apply to the wave spawning points.  it has a max ability to scale up down down,
    /// so after a certain point more and more difficulty won't help, and so after another certain point less and less difficulty WILL help.
    /// </summary>
    /// <returns>Close to 0 if it has a bunch of non-deployable ships out of almost no deployables, rising up to 5
    /// when the non-deployable ships are few compared to the deployables.</returns>
    public float CalculateSpawningMultiplierFromActiveFlocks()
    {
        // Counts flocks by the type of their lead ship. Flocks without a lead, or whose lead is
        // neither deployable nor non-deployable, count toward neither total.
        int numDeployables = 0;
        int numNonDeployables = 0;
        for ( int i = 0; i < this.Flocks.Count; i++ )
        {
            Flock flock = this.Flocks[i];
            Ship leadShip = flock.GetLeadShip();
            if ( leadShip == null )
                continue;
            if ( leadShip.Design.TypeData.DeploySpeedMultiplier > 0 && !leadShip.Design.TypeData.ImmuneToAllDamage )
                numDeployables++;
            else if ( leadShip.Design.TypeData.IsNonDeployable )
                numNonDeployables++;
        }

        float modifier = 1f;
        // The +1 keeps the ratio finite when there are no deployables. Worked cases: 2
        // non-deployables against 4 deployables gives 2/5 = 0.4, so the modifier is (1-0.4)*5 = 3.
        // No non-deployables gives 5. A ratio of 1.5 gives 2.1-1.5 = 0.6. A ratio of 2 or more
        // leaves the modifier at 1.
        float difficultyRating = (float) numNonDeployables / (numDeployables + 1);
        if ( difficultyRating < 1f )
        {
            difficultyRating = 1f - difficultyRating;
            modifier *= difficultyRating * 5;
        }
        else if ( difficultyRating < 2f )
        {
            difficultyRating = 2.1f - difficultyRating;
            modifier *= difficultyRating;
        }
        // Each non-deployable beyond ten multiplies the result by 0.4. For example, 12
        // non-deployables run the loop twice, for a factor of 0.16.
        for ( int i = numNonDeployables - 10; i > 0 ; i-- )
        {
            modifier *= .4f;
        }
        
        return modifier;
    }

    public static CombatSide Create( bool IsPlayerSide, RaceType Race )
    {
        CombatSide toReturn = new CombatSide();
        toReturn.IsPlayerSide = IsPlayerSide;
        toReturn.Race = Race;
        // AI sides draw their threshold inclusively between the race's minimum and maximum; player
        // sides keep 0.
        if ( !toReturn.IsPlayerSide )
            toReturn.AISquadronAttackThreshold = World.Instance.CombatRandom.NextInclus( toReturn.Race.GetData().MinimumSquadronAttackThreshold, toReturn.Race.GetData().MaximumSquadronAttackThreshold );
        return toReturn;
    }

    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // DeserializeFrom reads fields in exactly this order, so any field added here must be
        // added there in the same position.
        Buffer
            .AddItem( this.IsPlayerSide )
            .AddItem( (int)this.Race )
            .AddItem( this.AISquadronAttackThreshold )
            .AddItem( this.AIStillRestrainingAttackers )
            .AddItem( this.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted )
            ;

        Buffer.AddItem( this.SideIndicesIAmHostileTo.Count );
        for ( int i = 0; i < this.SideIndicesIAmHostileTo.Count; i++ )
        {
            Buffer.AddItem( this.SideIndicesIAmHostileTo[i] );
        }

        Buffer.AddItem( this.SideIndicesIAmAlliedWith.Count );
        for ( int i = 0; i < this.SideIndicesIAmAlliedWith.Count; i++ )
        {
            Buffer.AddItem( this.SideIndicesIAmAlliedWith[i] );
        }

        Buffer.AddItem( this.Ships.Count );
        for ( int i = 0; i < this.Ships.Count; i++ )
        {
            Ship Child = this.Ships[i];
            Child.SerializeTo( Buffer, IsForSendingOverNetwork );
        }

        Buffer.AddItem( this.UninvolvedSpawners.Count );
        for ( int i = 0; i < this.UninvolvedSpawners.Count; i++ )
        {
            Ship Child = this.UninvolvedSpawners[i];
            Child.SerializeTo( Buffer, IsForSendingOverNetwork );
        }

        Buffer.AddItem( this.ProtectionObjectives.Count );
        for ( int i = 0; i < this.ProtectionObjectives.Count; i++ )
        {
            Ship Child = this.ProtectionObjectives[i];
            Child.SerializeTo( Buffer, IsForSendingOverNetwork );
        }

        Buffer.AddItem( this.ModifiersForThisFrame.Count );
        for ( int i = 0; i < this.ModifiersForThisFrame.Count; i++ )
        {
            Buffer.AddItem( (int)this.ModifiersForThisFrame[i] );
        }

        Buffer.AddItem( Flocks.Count );
        for ( int i = 0; i < this.Flocks.Count; i++ )
        {
            Flock Child = this.Flocks[i];
            Child.SerializeTo( Buffer, IsForSendingOverNetwork );
        }

        // The flag count is written ahead of the flags so a reader can consume all of them even
        // when its own SideScenarioFlag.Length differs.
        Buffer.AddItem( (int)SideScenarioFlag.Length );
        for ( SideScenarioFlag Item = SideScenarioFlag.None; Item < SideScenarioFlag.Length; Item++ )
        {
            Buffer.AddItem( this.ScenarioFlags[Item] );
        }
    }
    public static CombatSide DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        CombatSide toReturn = new CombatSide();

        // The side is added to Sides before its ships and flocks are read, so GetSideIndex already
        // gives its position while those children are built.
        World.Instance.CurrentCombat.Sides.Add( toReturn );

        toReturn.IsPlayerSide = InputBuffer.ReadBool();
        toReturn.Race = (RaceType)InputBuffer.ReadInt32();
        toReturn.AISquadronAttackThreshold = InputBuffer.ReadInt32();
        toReturn.AIStillRestrainingAttackers = InputBuffer.ReadBool();
        toReturn.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted = InputBuffer.ReadBool();

        int count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.SideIndicesIAmHostileTo.Add( InputBuffer.ReadInt32() );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.SideIndicesIAmAlliedWith.Add( InputBuffer.ReadInt32() );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.Ships.Add( Ship.DeserializeFrom( toReturn, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.UninvolvedSpawners.Add( Ship.DeserializeFrom( toReturn, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.ProtectionObjectives.Add( Ship.DeserializeFrom( toReturn, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.ModifiersForThisFrame.Add( (ShipModifierType)InputBuffer.ReadInt32() );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            toReturn.Flocks.Add( Flock.DeserializeFrom( toReturn, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
        }

        count1 = InputBuffer.ReadInt32();
        for ( int i = 0; i < count1; i++ )
        {
            bool flagValue = InputBuffer.ReadBool();
            // Flags beyond this build's SideScenarioFlag.Length are still read so the stream stays
            // aligned, but they are discarded. Flags missing from the stream stay false.
            if ( i < (int)SideScenarioFlag.Length )
                toReturn.ScenarioFlags[(SideScenarioFlag)i] = flagValue;
        }

        return toReturn;
    }

    #region Processors
    public delegate void ProcessorDelegate( CombatSide Item );
    /// <summary>
    /// Visits the player ship plus the Ships list of each side this side lists as hostile. Stale
    /// indices outside Sides are skipped, and spawners and protection objectives are not visited.
    /// </summary>
    public void DoForShipsIAmHostileTowards( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        for ( int i = 0; i < SideIndicesIAmHostileTo.Count; i++ )
        {
            int Key = SideIndicesIAmHostileTo[i];

            if ( Key < 0 || Key >= World.Instance.CurrentCombat.Sides.Count )
                continue;

            CombatSide Child = World.Instance.CurrentCombat.Sides[Key];
            Child.DoForShips( Processor );
        }
    }
    /// <summary>
    /// Visits this side's own ships first, then those of every side in its allied list.
    /// </summary>
    public void DoForShipsIAmFriendlyTowards( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        this.DoForShips( Processor );

        for ( int i = 0; i < SideIndicesIAmAlliedWith.Count; i++ )
        {
            int Key = SideIndicesIAmAlliedWith[i];

            if ( Key < 0 || Key >= World.Instance.CurrentCombat.Sides.Count )
                continue;

            CombatSide Child = World.Instance.CurrentCombat.Sides[Key];
            Child.DoForShips( Processor );
        }
    }
    /// <summary>
    /// Visits sides that appear in neither of this side's lists, excluding itself. This is this
    /// side's view; DoForShipsThatAreNeutralToMe asks the other sides instead.
    /// </summary>
    public void DoForShipsIAmNeutralTowards( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        World.Instance.CurrentCombat.DoForSides( (CombatSide side) =>
        {
            if ( side == this )
                return;

            int otherIndex = side.GetSideIndex();
            if ( SideIndicesIAmAlliedWith.Contains( otherIndex ) )
                return;
            if ( SideIndicesIAmHostileTo.Contains( otherIndex ) )
                return;

            side.DoForShips( Processor );
        } );
    }
    /// <summary>
    /// Relations are one-way, so this asks each side whether it lists this side as hostile, which
    /// can differ from DoForShipsIAmHostileTowards.
    /// </summary>
    public void DoForShipsThatAreHostileToMe( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( !side.GetIsHostileTowards( this ) )
                return;

            side.DoForShips( Processor );
        } );
    }
    /// <summary>
    /// Includes this side's own ships, because GetIsFriendlyTowards returns true for itself.
    /// </summary>
    public void DoForShipsThatAreFriendlyToMe( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( !side.GetIsFriendlyTowards( this ) )
                return;

            side.DoForShips( Processor );
        } );
    }
    public void DoForShipsThatAreNeutralToMe( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( !side.GetIsNeutralTowards( this ) )
                return;

            side.DoForShips( Processor );
        } );
    }

    /// <summary>
    /// Reads the other side's hostile list directly, the same test GetIsHostileTowards makes, then
    /// visits only that side's uninvolved spawners.
    /// </summary>
    public void DoForSpawnersThatAreHostileToMe( Ship.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( side == this )
                return;

            if ( !side.SideIndicesIAmHostileTo.Contains( myIndex ) )
                return;

            side.DoForSpawners( Processor );
        } );
    }
    /// <summary>
    /// The player ship is kept by the combat rather than in Ships, so it is passed first when this
    /// is the player side.
    /// </summary>
    public void DoForShips( Ship.ProcessorDelegate Processor )
    {
        if ( this.IsPlayerSide && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null )
            Processor( World.Instance.CurrentCombat.PlayerShip );

        for ( int i = 0; i < Ships.Count; i++ )
        {
            Processor( Ships[i] );
        }
    }
    
    /// <summary>
    /// A null evaluator matches anything, so this returns the player ship on the player side,
    /// otherwise the first entry of Ships, or null when there is nothing.
    /// </summary>
    public Ship GetFirstShipMatching( Ship.EvaluatorDelegate Evaluator )
    {
        if ( this.IsPlayerSide && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null )
        {
            if ( Evaluator == null || Evaluator( World.Instance.CurrentCombat.PlayerShip ) )
                return World.Instance.CurrentCombat.PlayerShip;
        }

        for ( int i = 0; i < Ships.Count; i++ )
        {
            if ( Evaluator == null || Evaluator( Ships[i] ) )
                return Ships[i];
        }
        return null;
    }

    public void DoForSpawners( Ship.ProcessorDelegate Processor )
    {
        for ( int i = 0; i < UninvolvedSpawners.Count; i++ )
        {
            Processor( UninvolvedSpawners[i] );
        }
    }
    public bool GetHasInvisibleSpawners() { return UninvolvedSpawners.Count > 0; }

    public void DoForProtectionObjectives( Ship.ProcessorDelegate Processor )
    {
        for ( int i = 0; i < ProtectionObjectives.Count; i++ )
        {
            Processor( ProtectionObjectives[i] );
        }
    }
    #endregion Processors

    #region Collections
    /// <summary>
    /// Needs a current combat. The player ship only has its Side set and is not added to Ships;
    /// adding a ship that is already present does nothing.
    /// </summary>
    public void AddShip( Ship ship )
    {
        //player is already in the list, so this should not happen
        if ( ship != World.Instance.CurrentCombat.PlayerShip )
        {
            if ( this.Ships.Contains( ship ) )
                return;
            this.Ships.Add( ship );
        }

        ship.Side = this;
    }
    /// <summary>
    /// Moves the ship out of Ships so it is walked only by DoForSpawners, ignores duplicates, and
    /// claims the ship for this side.
    /// </summary>
    public void AddUninvolvedSpawner( Ship Spawner )
    {
        if ( this.Ships.Contains( Spawner ) )
            this.Ships.Remove( Spawner );
        if ( this.UninvolvedSpawners.Contains( Spawner ) )
            return;
        this.UninvolvedSpawners.Add( Spawner );
        Spawner.Side = this;
    }

    /// <summary>
    /// Same move as AddUninvolvedSpawner, but into the protection-objective list.
    /// </summary>
    public void AddProtectionObjective( Ship Objective )
    {
        if ( this.Ships.Contains( Objective ) )
            this.Ships.Remove( Objective );
        if ( this.ProtectionObjectives.Contains( Objective ) )
            return;
        this.ProtectionObjectives.Add( Objective );
        Objective.Side = this;
    }
    #endregion Collections

    #region Relationships
    /// <summary>
    /// True if this side is itself the constellation side or lists any constellation side as an
    /// ally; stale indices are skipped.
    /// </summary>
    public bool GetIsFriendlyTowardsConstellationSide()
    {
        if ( IsConstellationSide )
            return true;

        for ( int i = 0; i < SideIndicesIAmAlliedWith.Count; i++ )
        {
            int Key = SideIndicesIAmAlliedWith[i];

            if ( Key < 0 || Key >= World.Instance.CurrentCombat.Sides.Count )
                continue;

            if ( World.Instance.CurrentCombat.Sides[Key].IsConstellationSide )
                return true;
        }

        return false;
    }
    /// <summary>
    /// One-way: true only when this side lists the other as allied, or when both are the same side.
    /// </summary>
    public bool GetIsFriendlyTowards( CombatSide Other )
    {
        if ( this == Other )
            return true;
        int otherIndex = Other.GetSideIndex();
        if ( SideIndicesIAmAlliedWith.Contains( otherIndex ) )
            return true;
        return false;
    }
    public bool GetIsHostileTowards( CombatSide Other )
    {
        if ( this == Other )
            return false;
        int otherIndex = Other.GetSideIndex();
        if ( SideIndicesIAmHostileTo.Contains( otherIndex ) )
            return true;
        return false;
    }
    /// <summary>
    /// True when the other side is in neither list; a side is never neutral to itself.
    /// </summary>
    public bool GetIsNeutralTowards( CombatSide Other )
    {
        if ( this == Other )
            return false;
        int otherIndex = Other.GetSideIndex();
        if ( SideIndicesIAmHostileTo.Contains( otherIndex ) )
            return false;
        if ( SideIndicesIAmAlliedWith.Contains( otherIndex ) )
            return false;
        return true;
    }

    /// <summary>
    /// These player helpers dereference CurrentCombat.PlayerShip.Side, so they need a combat with a
    /// player ship whose Side is set.
    /// </summary>
    public bool GetIsFriendlyTowardsPlayer()
    {
        if ( IsPlayerSide )
            return true;
        return GetIsFriendlyTowards( World.Instance.CurrentCombat.PlayerShip.Side );
    }
    public bool GetIsHostileTowardsPlayer()
    {
        if ( IsPlayerSide )
            return false;
        return GetIsHostileTowards( World.Instance.CurrentCombat.PlayerShip.Side );
    }
    public bool GetIsNeutralTowardsPlayer()
    {
        if ( IsPlayerSide )
            return false;
        return GetIsNeutralTowards( World.Instance.CurrentCombat.PlayerShip.Side );
    }

    public bool GetIsPlayerHostileTowardsMe()
    {
        if ( this.IsPlayerSide )
            return false;
        else
            return World.Instance.CurrentCombat.PlayerShip.Side.GetIsHostileTowards( this );
    }
    /// <summary>
    /// Returns -1 if it couldn't be found.
    /// </summary>
    public int GetSideIndex()
    {
        if ( World.Instance.CurrentCombat == null )
            return -1;
        return World.Instance.CurrentCombat.Sides.IndexOf( this );
    }

    /// <summary>
    /// This is NOT a generic way to protect something, this is checking if Protect is actually a protection objective, and should NOT
    /// be used alongside ProtectedShipID!
    /// </summary>
    public bool GetIsProtectionObjective( Ship ship )
    {
        return ProtectionObjectives.Contains( ship );
    }
    #endregion Relationships

    #region Setting Attitudes
    /// <summary>
    /// Only this side's view changes; the other side must call its own method for a mutual
    /// relation. A side not in Sides (index -1) is ignored.
    /// </summary>
    public void MakeHostileTo( CombatSide Other )
    {
        int otherIndex = Other.GetSideIndex();
        if ( otherIndex < 0 )
            return;

        if ( SideIndicesIAmAlliedWith.Contains( otherIndex ) )
            SideIndicesIAmAlliedWith.Remove( otherIndex );

        if ( SideIndicesIAmHostileTo.Contains( otherIndex ) )
            return;

        SideIndicesIAmHostileTo.Add( otherIndex );
    }

    public void MakeFriendlyTo( CombatSide Other )
    {
        int otherIndex = Other.GetSideIndex();
        if ( otherIndex < 0 )
            return;

        if ( SideIndicesIAmHostileTo.Contains( otherIndex ) )
            SideIndicesIAmHostileTo.Remove( otherIndex );

        if ( SideIndicesIAmAlliedWith.Contains( otherIndex ) )
            return;

        SideIndicesIAmAlliedWith.Add( otherIndex );
    }

    public void MakeNeutralTo( CombatSide Other )
    {
        int otherIndex = Other.GetSideIndex();
        if ( otherIndex < 0 )
            return;

        if ( SideIndicesIAmHostileTo.Contains( otherIndex ) )
            SideIndicesIAmHostileTo.Remove( otherIndex );

        if ( SideIndicesIAmAlliedWith.Contains( otherIndex ) )
            SideIndicesIAmAlliedWith.Remove( otherIndex );
    }
    #endregion Setting Attitudes

    #region Misc Getters
    public bool GetHasProtectionObjectives() { return ProtectionObjectives.Count > 0; }
    /// <summary>
    /// Spawners are not counted. The player ship counts only while it has not been destroyed.
    /// </summary>
    public bool GetHasShips()
    {
        if ( this.Ships.Count > 0 )
            return true;
        if ( this.ProtectionObjectives.Count > 0 )
            return true;
        if ( this.IsPlayerSide && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null
             && !World.Instance.CurrentCombat.PlayerShip.GetHasBeenDestroyed() )
            return true;
        return false;
    }

    /// <summary>
    /// Search order is the player ship, Ships, protection objectives, then spawners; the first ID
    /// match wins.
    /// </summary>
    public Ship GetShipByID( int ID )
    {
        if ( IsPlayerSide && World.Instance.CurrentCombat != null && World.Instance.CurrentCombat.PlayerShip != null)
        {
            if ( World.Instance.CurrentCombat.PlayerShip.PrimaryKeyID == ID )
                return World.Instance.CurrentCombat.PlayerShip;
        }

        for ( int i = 0; i < Ships.Count; i++ )
        {
            if ( Ships[i].PrimaryKeyID == ID )
                return Ships[i];
        }
        for ( int i = 0; i < ProtectionObjectives.Count; i++ )
        {
            if ( ProtectionObjectives[i].PrimaryKeyID == ID )
                return ProtectionObjectives[i];
        }
        for ( int i = 0; i < UninvolvedSpawners.Count; i++ )
        {
            if ( UninvolvedSpawners[i].PrimaryKeyID == ID )
                return UninvolvedSpawners[i];
        }

        return null;
    }
    /// <summary>
    /// Both cover only Ships; the player ship, spawners and objectives are excluded.
    /// </summary>
    public int GetShipCount() { return Ships.Count; }
    public Ship GetShipAtIndex( int Index ) { return Ships[Index]; }
    #endregion Misc Getters

    /// <summary>
    /// Also removes the ship from its flock, so Drone.Flock must be set. The ship is not removed
    /// from UninvolvedSpawners.
    /// </summary>
    public void RemoveShip( Ship Drone, bool WasDestroyed )
    {
        if ( Ships.Contains( Drone ) )
            Ships.Remove( Drone );

        if ( ProtectionObjectives.Contains( Drone ) )
            ProtectionObjectives.Remove( Drone );

        Drone.Flock.RemoveShip( Drone );

        // A destroyed squadron member lowers its deployer's current squadron count by one, never
        // below zero. The deployer is looked up on this side by DeployedByShipID.
        if ( WasDestroyed && Drone.SquadronIndex >= 0 )
        {
            Ship  ship = this.GetShipByID( Drone.DeployedByShipID );
            if ( ship != null && Drone.SquadronIndex >= 0 && Drone.SquadronIndex < ship.Squadrons.Count )
                if ( ship.Squadrons[Drone.SquadronIndex].CurrentCount > 0 )
                    ship.Squadrons[Drone.SquadronIndex].CurrentCount--;
        }

        // Every removal is counted, whether or not WasDestroyed is set: as a death for the local
        // profile on the player side, otherwise as a kill.
        if ( this.IsPlayerSide )
            Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalDeaths++;
        else
            Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalKills++;
    }

    public void CheckForRemovedOrDestroyedObjects()
    {
        for ( int j = 0; j < Ships.Count; j++ )
        {
            Ship ship = Ships[j];
            if ( ship.GetHasBeenDestroyed() || ship.ToBeRemovedAtEndOfThisFrame )
            {
                if ( World.Instance.CurrentCombat.DebugLogWrite )
                    Configuration.AppendTextToFile( World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine
                        + "Removed side " + GetSideIndex() + " Ship: " + ship.Design.TypeData.Name );
                // RemoveShip removes the ship from Ships, which is why j is stepped back below to
                // revisit the slot that moved into this index.
                RemoveShip( ship, ship.GetHasBeenDestroyed() );

                //this is needed for training robots, since otherwise they've been removed from the side's list
                //and so can't detect themselves as having been removed from the partition
                for ( int i = 0; i < ship.PartitionsIAmCurrentlyWithin.Count; i++ )
                {
                    ship.PartitionsIAmCurrentlyWithin[i].Ships.Remove( ship );
                    // RemoveAt shifts the list down, so i-- keeps the next partition from being
                    // skipped.
                    ship.PartitionsIAmCurrentlyWithin.RemoveAt( i-- );
                }

                j--;
            }
        }
        // Objectives are normally not in Ships, so they are checked here. They are only dropped
        // from the list: no flock removal, squadron update or stats.
        for ( int j = 0; j < ProtectionObjectives.Count; j++ )
        {
            Ship ship = ProtectionObjectives[j];
            if ( ship.GetHasBeenDestroyed() || ship.ToBeRemovedAtEndOfThisFrame )
            {
                ProtectionObjectives.Remove( ship );
                j--;
            }
        }
    }

    #region Flocks
    /// <summary>
    /// Flocks without a lead ship, or whose lead's type never renders, are skipped.
    /// </summary>
    public void DoForFlocks( Flock.ProcessorDelegate Processor )
    {
        for ( int i = 0; i < this.Flocks.Count; i++ )
        {
            if ( this.Flocks[i].GetLeadShip() == null )
                continue;
            if ( this.Flocks[i].GetLeadShip().Design.TypeData.NeverRenders )
                continue; //for the foundry, to save a bit of time;
            Processor( this.Flocks[i] );
        }
    }
    public void DoForFlocksThatAreNeutralToMe( Flock.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( !side.GetIsNeutralTowards( this ) )
                return;

            side.DoForFlocks( Processor );
        } );
    }
    public void DoForFlocksThatAreHostileToMe( Flock.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( !side.GetIsHostileTowards( this ) )
                return;

            side.DoForFlocks( Processor );
        } );
    }
    public void DoForFlocksThatAreFriendlyToMe( Flock.ProcessorDelegate Processor )
    {
        if ( World.Instance.CurrentCombat == null )
            return;

        int myIndex = GetSideIndex();
        World.Instance.CurrentCombat.DoForSides( ( CombatSide side ) =>
        {
            if ( !side.GetIsFriendlyTowards( this ) )
                return;

            side.DoForFlocks( Processor );
        } );
    }
    /// <summary>
    /// The friendly pass includes this side's own flocks. A side that is friendly is never also
    /// neutral, so no flock is visited twice.
    /// </summary>
    public void DoForFlocksThatAreFriendlyOrNeutralToMe( Flock.ProcessorDelegate Processor )
    {
        DoForFlocksThatAreFriendlyToMe( Processor );
        DoForFlocksThatAreNeutralToMe( Processor );
    }
    /// <summary>
    /// For threadsafety, and also for general simpleness and cleanliness, this is used lots by the main thread and by worker threads
    /// for AI things.  It should always just return the same tempo-static List.  Be careful to not call it when an earlier caller still
    /// needs the list, since the items become cleared and refilled at the beginning of each call!
    /// </summary>
    public List<Flock> GetFlocksIAmHostileTowards()
    {
        // The same static list comes back on every call, from any side, and is cleared first. A
        // caller must finish with it before anyone calls again.
        List<Flock> toReturn = tempStatic_GetFlocksIAmHostileTowards;

        toReturn.Clear();

        if ( World.Instance.CurrentCombat == null )
            return toReturn;

        for ( int i = 0; i < SideIndicesIAmHostileTo.Count; i++ )
        {
            int Key = SideIndicesIAmHostileTo[i];

            if ( Key < 0 || Key >= World.Instance.CurrentCombat.Sides.Count )
                continue;

            CombatSide Child = World.Instance.CurrentCombat.Sides[Key];
            for ( int j = 0; j < Child.Flocks.Count; j++ )
            {
                Flock flock = Child.Flocks[j];
                if ( flock.GetLeadShip() == null )
                    continue;
                if ( flock.GetLeadShip().Design.TypeData.NeverRenders )
                    continue; //for the foundry, to save a bit of time;
                toReturn.Add( flock );
            }
        }

        return toReturn;
    }
    #endregion Flocks

    /// <summary>
    /// Flock.Create receives this side, and the new flock is registered in Flocks so it is
    /// serialized and walked.
    /// </summary>
    public Flock GetNewFlock()
    {
        Flock toReturn = Flock.Create( this );
        this.Flocks.Add( toReturn );
        return toReturn;
    }

    public bool GetUsesUninvolvedSpawnersInsteadOfFlagships()
    {
        if ( IsOpportunisticSide )
            return true;
        // The check is against the side at index 1, and the third test reads Sides[1], so that
        // entry must exist.
        if ( World.Instance.CurrentCombat.Scenario.GetData().FirstSideUsesUninvolvedSpawnersInsteadOfFlagships
          && this.GetSideIndex() == 1 )
            return true;
        if ( World.Instance.CurrentCombat.Scenario.GetData().EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships
                && this.GetIsHostileTowards( World.Instance.CurrentCombat.Sides[1] ) )
            return true;
        return false;
    }

    /// <summary>
    /// The player side always reports 100. An AI side reports its race's Influence toward the
    /// player, or its race's attitude toward the other side's race.
    /// </summary>
    public int GetRelationsValueWith( CombatSide Other )
    {
        if ( this.IsPlayerSide )
            return 100;
        else if ( Other.IsPlayerSide )
            return this.Race.GetData().State.Influence;
        else
            return this.Race.GetData().State.GetAttitude( Other.Race );
    }

    /// <summary>
    /// True when this side is or is allied with a constellation side and at least one constellation
    /// in the combat has a turret ID.
    /// </summary>
    public bool GetHasAlliedTurrets()
    {
        if ( !this.GetIsFriendlyTowardsConstellationSide() )
            return false;
        for ( int i = 0; i < World.Instance.CurrentCombat.Constellations.Count; i++ )
        {
            Constellation Child = World.Instance.CurrentCombat.Constellations[i];
            if ( Child.TurretIDs.Count <= 0 )
                continue;
            return true;
        }
        return false;
    }
}

using Zenmevel.Universal;
using Zenmevel.HotM.ExternalVis;
using Zenmevel.HotM.Core;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One in-flight projectile. Position changes only through SetWorldLocation, so the partition
/// membership in PartitionsIAmCurrentlyWithin follows every move. DoShotStepLogic returns true when
/// the caller should remove the shot.
/// </summary>
public class Shot
{
    public ShotTypeData TypeData; //shortcut reference

    /// <summary>
    /// Read through WorldLocation and write only through SetWorldLocation. A direct write leaves
    /// PartitionsIAmCurrentlyWithin stale, and partition-based ship collision then checks the wrong
    /// cells.
    /// </summary>
    public Vector2 neverWriteDirectly_worldLocation; //it is better to have an accessor driven value (WorldLocation) that is only possibly-true
    /// <summary>
    /// Holds IDs of ships this shot has already damaged. Piercing shots, and hits on ships that
    /// never stop shots, add to it so the same ship is not hit again on a later step. It is also
    /// what stops a ship that sits in several partitions from being hit twice in one step.
    /// </summary>
    public readonly List<int> ShipIDsAlreadyHit = new List<int>();

    public ShipSystem Origin;
    public ZenmevelPoint OriginOffsetFromCenter;
    public Ship Target;
    public ZenmevelPoint TargetOffsetFromCenter;
    public int AttackPower;

    public float RemainingDelayUntilEntersSim; //needed for anything where Origin.TypeData.TicksUntilFiredDuringAttack > 0

    public List<PartitionedSpace.Partition> PartitionsIAmCurrentlyWithin = new List<PartitionedSpace.Partition>();
    public int ToHitChance;
    public bool HasRolledToHit;
    public bool HasMissed;
    public bool HasDisplayedResult;
    /// <summary>
    /// -1 means no heading yet. The homing code tests for a negative value to snap straight onto
    /// the target on the first step instead of turning gradually.
    /// </summary>
    public double CurrentAngleRadians = -1;
    public Vector2 CurrentVector;
    public bool HasBeenIntercepted;
    public float TimeAlive;
    public float LatentBurstAngle;
    public float SineMagnitude;
    public ZenmevelPoint Sine_OriginPoint;
    public ZenmevelPoint Sine_TargetPoint;
    /// <summary>
    /// Same -1 sentinel as CurrentAngleRadians. It is overwritten after every move step and on
    /// load.
    /// </summary>
    public double DisplayAngleRadians = -1;
    public OtherAnimator Animator;
    public float RangeToLive;
    public float SecondsStuckToTarget;
    public float RangeToNotCollideWithDebris;
    public float BeamAngleDegrees;

    /// <summary>
    /// Private so that all construction goes through Create or DeserializeFrom. Both resolve
    /// TypeData first, because the animator copy and image preload depend on it.
    /// </summary>
    private Shot(ShotType Type)
    {
        TypeData = ShotTypeExtensionMethods.GetData(Type);

        // Starting on a random frame keeps many shots of one type from animating in lockstep.
        if (TypeData.AnimatorToCopy != null)
            Animator = TypeData.AnimatorToCopy.CreateCopyStartingOnRandomFrame();
        
        PreloadAllImages();
    }

    //is just a continually increasing number that we wrap to a 0 to 2
    static int NextResultFloatsTypeIndex = 0;

    #region static
    //static stuff below here
    /// <summary> CombatEncounter helper shortcut
    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

    /// <summary> Creating a new Shot
    public static Shot Create( ShotType Type )
    {
        Shot Temp = new Shot( Type );
        return Temp;
    }
    
    /// <summary>
    /// The field order here is the wire and save format. DeserializeFrom reads the same fields in
    /// the same order and types, so adding, removing or reordering a field must be done in both
    /// methods at once.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // Written first because DeserializeFrom needs the type before it can construct the shot.
        Buffer.AddItem( (int) TypeData.Type );
        Buffer.AddItem( WorldLocation.x );
        Buffer.AddItem( WorldLocation.y );
        Buffer.AddItem( AttackPower );
        Buffer.AddItem( RemainingDelayUntilEntersSim );

        Buffer.AddItem( ToHitChance );
        Buffer.AddItem( HasRolledToHit );
        Buffer.AddItem( HasMissed );
        Buffer.AddItem( HasDisplayedResult );

        Buffer.AddItem( TargetOffsetFromCenter.X );
        Buffer.AddItem( TargetOffsetFromCenter.Y );
        Buffer.AddItem( OriginOffsetFromCenter.X );
        Buffer.AddItem( OriginOffsetFromCenter.Y );
        // Stored as float, so the double heading loses precision on a round trip. The -1 "no
        // heading yet" sentinel survives exactly.
        Buffer.AddItem( (float)CurrentAngleRadians );
        Buffer.AddItem( CurrentVector.x );
        Buffer.AddItem( CurrentVector.y );
        Buffer.AddItem( HasBeenIntercepted );
        Buffer.AddItem( TimeAlive );
        Buffer.AddItem( LatentBurstAngle );
        Buffer.AddItem( SineMagnitude );
        Buffer.AddItem( Sine_OriginPoint.X );
        Buffer.AddItem( Sine_OriginPoint.Y );
        Buffer.AddItem( Sine_TargetPoint.X );
        Buffer.AddItem( Sine_TargetPoint.Y );

        Buffer.AddItem( RangeToLive );
        Buffer.AddItem( SecondsStuckToTarget );
        Buffer.AddItem( RangeToNotCollideWithDebris );
        Buffer.AddItem( BeamAngleDegrees );

        // The presence flag comes before the ID, so a null target costs one bool and the reader
        // knows whether an ID follows.
        Buffer.AddItem( Target != null );

        if ( Target != null )
            Buffer.AddItem( Target.PrimaryKeyID );

        // Origin is saved as the owning ship's ID plus the system's index in its Systems list. On
        // load it is rebuilt by index, so the order of that list must be the same at load time.
        Buffer.AddItem( Origin != null && Origin.ParentShip != null );

        if( Origin != null && Origin.ParentShip != null )
        {
            Buffer.AddItem( Origin.ParentShip.PrimaryKeyID );
            // IndexOf gives -1 if Origin is not in its parent's list. The reader skips restoring
            // Origin for a negative index.
            Buffer.AddItem( Origin.ParentShip.Systems.IndexOf( Origin ) );
        }

        // Count-prefixed list. The reader loops exactly this many times.
        Buffer.AddItem( ShipIDsAlreadyHit.Count );
        for( int i = 0; i < ShipIDsAlreadyHit.Count; i++ )
            Buffer.AddItem( ShipIDsAlreadyHit[i] );
    }

    /// <summary>
    /// Reads must mirror SerializeTo exactly. Target and Origin are looked up in the current
    /// combat, so they stay null when there is no combat or the referenced ship no longer exists.
    /// Most step logic dereferences Origin, so such a shot would fault when stepped.
    /// </summary>
    public static Shot DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork,
            WorldSerializationVersion DeserializingWorldVersion )
    {
        ShotType Type = (ShotType)InputBuffer.ReadInt32();
        Shot Result = new Shot( Type );

        // This goes through SetWorldLocation, so it also registers the shot in the combat's
        // partitions. That needs a current combat unless the stored location equals the default
        // (0,0), where the setter returns early.
        Result.SetWorldLocation(InputBuffer.ReadFloat(), InputBuffer.ReadFloat());
        Result.AttackPower = InputBuffer.ReadInt32();
        Result.RemainingDelayUntilEntersSim = InputBuffer.ReadFloat();

        Result.ToHitChance = InputBuffer.ReadInt32();
        Result.HasRolledToHit = InputBuffer.ReadBool();
        Result.HasMissed = InputBuffer.ReadBool();
        Result.HasDisplayedResult = InputBuffer.ReadBool();

        Result.TargetOffsetFromCenter.X = InputBuffer.ReadInt32();
        Result.TargetOffsetFromCenter.Y = InputBuffer.ReadInt32();
        Result.OriginOffsetFromCenter.X = InputBuffer.ReadInt32();
        Result.OriginOffsetFromCenter.Y = InputBuffer.ReadInt32();
        Result.CurrentAngleRadians = InputBuffer.ReadFloat();
        // The display heading is not saved. It starts equal to the movement heading until the next
        // step recomputes it.
        Result.DisplayAngleRadians = Result.CurrentAngleRadians;
        Result.CurrentVector.x = InputBuffer.ReadFloat();
        Result.CurrentVector.y = InputBuffer.ReadFloat();
        Result.HasBeenIntercepted = InputBuffer.ReadBool();
        Result.TimeAlive = InputBuffer.ReadFloat();
        Result.LatentBurstAngle = InputBuffer.ReadFloat();
        Result.SineMagnitude = InputBuffer.ReadFloat();
        Result.Sine_OriginPoint.X = InputBuffer.ReadInt32();
        Result.Sine_OriginPoint.Y = InputBuffer.ReadInt32();
        Result.Sine_TargetPoint.X = InputBuffer.ReadInt32();
        Result.Sine_TargetPoint.Y = InputBuffer.ReadInt32();
        Result.RangeToLive = InputBuffer.ReadFloat();
        Result.SecondsStuckToTarget = InputBuffer.ReadFloat();
        Result.RangeToNotCollideWithDebris = InputBuffer.ReadFloat();
        Result.BeamAngleDegrees = InputBuffer.ReadFloat();

        if( InputBuffer.ReadBool() )
        {
            int targetID = InputBuffer.ReadInt32();
            // A negative ID is treated as "no target" as well as the flag being false.
            if( targetID >= 0 && Combat != null )
                Result.Target = Combat.GetShipByID( targetID );
        }

        if( InputBuffer.ReadBool() )
        {
            int originShipID = InputBuffer.ReadInt32();
            int originSystemIndex = InputBuffer.ReadInt32();
            if( originShipID >= 0 && originSystemIndex >= 0 && Combat != null )
            {
                Ship originShip = Combat.GetShipByID( originShipID );
                if( originShip != null )
                    Result.Origin = originShip.GetSystemByIndex( originSystemIndex );
            }
        }

        int hit = InputBuffer.ReadInt32();
        for( int i = 0; i < hit; i++ )
            Result.ShipIDsAlreadyHit.Add( InputBuffer.ReadInt32() );

        return Result;
    }

    #endregion static

    //any instance methods below here

    public void PreloadAllImages()
    {
        TypeData.PreloadAllImages();
    }

    /// <summary>
    /// Draws nothing while the shot is still in its firing delay, or when it has no image.
    /// Beam-style shots are drawn as a line from the origin system's beam endpoints. All others are
    /// drawn as a sprite rotated to the display heading.
    /// </summary>
    public void RenderShot( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow )
    {
        if( RemainingDelayUntilEntersSim > 0 )
            return; //not yet in the sim

        Color color = ColorMath.White;
        IGameImage image = TypeData.SingleImage;
        if( Animator != null )
            image = Animator.Image;
        if( image == null )
            return;

        float scale = 1f;
        // Zooming out enlarges shots so they stay visible. For example, zoom 0.5 gives scale 1 +
        // 0.5 = 1.5, and the on-screen factor is 1.5 * 0.5 = 0.75.
        if( Game.Instance.Zoom < 1f )
        {
            scale += ( 1f - Game.Instance.Zoom ) * 1f;

            float scaleByZoom = scale * Game.Instance.Zoom;
            if( scaleByZoom > 1f )
            {
                //oh it is too big, let the zoom alone take care of it
                R.SkipRenderScaleForActualScale = true;
                scale = 1f;
            }
        }

        if( TypeData.UsesInstaFireAnimation )
        {
            ZenmevelPoint startPoint;
            ZenmevelPoint endPoint;
            Origin.GetBeamEndpoints( BeamAngleDegrees, out startPoint, out endPoint );

            // The beam narrows as the shot's location nears the far end. For example, total length
            // 200 and 50 remaining to the end gives 50/200 + 0.1 = 0.35 of full width. The result
            // is capped at 1.
            float distTotal = Mat.ApproxDistanceBetweenPointsFast( startPoint, endPoint );

            float distTravelled = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( WorldLocation ), endPoint );

            float beamFadeBasedOnDistTraveled;
            // A zero-length beam would divide by zero, so it is drawn at full width.
            if( distTotal == 0 )
                beamFadeBasedOnDistTraveled = 1f;
            else
                beamFadeBasedOnDistTraveled = distTravelled / distTotal;

            float beamFadeMultiplier = 0.1f + beamFadeBasedOnDistTraveled;
            if( beamFadeMultiplier > 1f )
                beamFadeMultiplier = 1f;
            if( startPoint.Y == endPoint.Y )
                startPoint.Y--;//to get around equals bug
            R.DrawLineAngled( startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, ZenmevelLineType.Normal, image.SpriteHeight * beamFadeMultiplier * TypeData.BeamWidthMultiplier * scale,
                Color.white, ShaderType.Additive, image, 0, 0, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, true, AnchorLocation.Length, DrawLayer.Combat_ShotsUnsorted );
        }
        else
        {
            // Negative x is treated as off-screen here and skips drawing.
            if( WorldLocation.x < 0 )
                return; //not on screen

            float angle = GetCurrenAngleForDisplay();
            R.DrawImageScaled( image, Mathf.RoundToInt( WorldLocation.x ), Mathf.RoundToInt( WorldLocation.y ), color, ShaderType.Normal, angle, 0, scale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_ShotsUnsorted );
        }
        
        // Always reset, even when the flag was never set, so a later draw does not inherit the
        // skip.
        R.SkipRenderScaleForActualScale = false;
    }

    public void UpdateNonFixedAnimations()
    {
    }

    /// <summary>
    /// Static variant of the beam drawing in RenderShot, for callers that have only points and a
    /// shot type. The distance travelled is measured from the un-offset origin point, so a non-zero
    /// origin offset changes the width.
    /// </summary>
    public static void DrawBeam(UnityRenderer R, Vector2 OriginPoint, Vector2 TargetPoint, ZenmevelPoint OriginOffsetFromCenter, ZenmevelPoint TargetOffsetFromCenter, ShotType ShotType, float effectiveScale, IGameImage ImageToDraw)
    {
        ZenmevelPoint startPoint = ZenmevelPoint.FromUnityVector2( OriginPoint );
        startPoint.X += OriginOffsetFromCenter.X;
        startPoint.Y += OriginOffsetFromCenter.Y;
        Vector2 rawEndPoint = TargetPoint;
        rawEndPoint.x += TargetOffsetFromCenter.X;
        rawEndPoint.y += TargetOffsetFromCenter.Y;
        ZenmevelPoint endPoint = ZenmevelPoint.FromUnityVector2( rawEndPoint );

        float distTotal = Mat.ApproxDistanceBetweenPointsFast( startPoint, endPoint );

        float distTravelled = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( OriginPoint ), endPoint );

        float beamFadeBasedOnDistTraveled;
        if( distTotal == 0 )
            beamFadeBasedOnDistTraveled = 1f;
        else
            beamFadeBasedOnDistTraveled = distTravelled / distTotal;

        float beamFadeMultiplier = 0.1f + beamFadeBasedOnDistTraveled;
        if( beamFadeMultiplier > 1f )
            beamFadeMultiplier = 1f;
        // Nudges a perfectly horizontal line by one unit before drawing, the same workaround as in
        // RenderShot.
        if( startPoint.Y == endPoint.Y )
            startPoint.Y--;//to get around equals bug

        ShotTypeData shotType = ShotTypeExtensionMethods.GetData( ShotType );

        R.DrawLineAngled( startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, ZenmevelLineType.Normal, ImageToDraw.SpriteHeight * beamFadeMultiplier * shotType.BeamWidthMultiplier * effectiveScale,
            Color.white, ShaderType.Additive, ImageToDraw, 0, 0, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, true, AnchorLocation.Length, DrawLayer.Combat_ShotsUnsorted );
    }

    /// <remarks> returns adjusted to match the 0 degrees is north system, and in the 0-360 range </remarks>
    public float GetAngleTo( Vector2 Point )
    {
        // Aims at the target's offset point, not the raw point passed in.
        Vector2 rawEndPoint = Point;
        rawEndPoint.x += TargetOffsetFromCenter.X;
        rawEndPoint.y += TargetOffsetFromCenter.Y;

        //actually fire at it.  (0 degrees in this system is north, so this adjusts for that)
        float angle = 90.0f + (float)Mat.AngleBetweenPointsDegreesDouble( WorldLocation.x, WorldLocation.y,
                           rawEndPoint.x, rawEndPoint.y );
        if( angle > 360 )
            angle -= 360;
        if( angle < 0 )
            angle += 360;

        return angle;
    }

    /// <remarks> returns in the 0 to 360 range </remarks>
    public float GetCurrenAngleForDisplay()
    {
        //actually fire at it.  (0 degrees in this system is north, so this adjusts for that)
        float angle = 90.0f + Mat.RadiansToDegrees( (float)this.DisplayAngleRadians );
        if( angle > 360 )
            angle -= 360;
        if( angle < 0 )
            angle += 360;

        return angle;
    }

    /// <summary> Provides easier shortcut to the logic that would be repeated multiple times otherwise
    /// Approximate unless ForbidApproximations is set
    /// Range between two points, in game units </summary>
    public int GetDistanceTo( Vector2 OtherPointAsVector, bool ForbidApproximations )
    {
        // Both points are converted to integer ZenmevelPoints first, so the distance is in whole game
        // units.
        ZenmevelPoint Point = ZenmevelPoint.FromUnityVector2( WorldLocation );
        ZenmevelPoint OtherPoint = ZenmevelPoint.FromUnityVector2( OtherPointAsVector );

        if ( !ForbidApproximations )
            return Mat.ApproxDistanceBetweenPointsFast( Point, OtherPoint );
        else
            return Mat.DistanceBetweenPoints( Point, OtherPoint );
    }
    
    public void ShowResultText( Vector2 Point, string text, Color textColor )
    {
        // When damage numbers are turned off, this returns before advancing the shared offset
        // index, so the cycle pauses.
        if (!Game.Instance.GameSettings.ShowDamageNumbers)
            return;

        float verticalOffset = -10;
        switch (NextResultFloatsTypeIndex)
        {
            case 0:
                verticalOffset = -10;
                break;
            case 1:
                verticalOffset = 10;
                break;
            case 2:
                verticalOffset = 2;
                break;
        }
        NextResultFloatsTypeIndex++;
        if (NextResultFloatsTypeIndex > 2)
            NextResultFloatsTypeIndex = 0;

        Game.Instance.AddNonSimFloatingText( text, ZenmevelPoint.FromUnityVector2( Point ), BitmapFontType.ZektonWhiteBold, 14f, verticalOffset, 4f,
            textColor, DrawLayer.NonSimFloatingTextUnsorted, DrawIn.GameUnits);
    }


    /// <returns> True to destroy this shot </returns>
    public bool DoShotStepLogic( float EffectiveDeltaTime )
    {
        // Beam shots keep their target even if it dies or changes allegiance. Only moving shots
        // drop a stale target here so that they can reacquire one below.
        if ( !TypeData.UsesInstaFireAnimation && 
                Target != null )
        {
            //check to see if it is still valid
            if ( Target.GetHasBeenDestroyed() )
                Target = null;
            else if ( !Origin.ParentShip.Side.GetIsHostileTowards( Target.Side ) ) //allegiance changed
                Target = null;
        }
        
        // Another shot set this flag during its own step. The shot only dies here, on its next
        // step.
        if( this.HasBeenIntercepted )
        {
            if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " was intercepted!");
            return true;
        }

        //Shot will try to stick to its target until the seconds have passed.
        //this is used only by a handful of cases (Superfield/explorship/shocksphere/giantAmalgamWormSegment), so I feel fine increasing the check for weapons that don't stick
        if( Origin.TypeData.ShotSticksForSeconds > 0f )
        {
            // The ID lookup also catches a target that has been removed from the combat without
            // being flagged destroyed.
            if ( Target == null ||
                    Combat.GetShipByID( Target.PrimaryKeyID ) == null )
            {
                DoAOEDetonation();
                if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                    Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " did AOE detonation!");
                return true;
            }
        }

        if( Animator != null )
            Animator.UpdateNonSim( World.Instance.GetGameDeltaTime( false ) );

        TimeAlive += EffectiveDeltaTime;

        float timeRemaining = EffectiveDeltaTime;

        // While the firing delay runs, the shot sits on its launcher's offset point. Only the part
        // of the step left after the delay counts toward movement. For example, a delay of 0.3
        // with a step of 0.2 leaves a delay of 0.1 and 0 time remaining.
        if( RemainingDelayUntilEntersSim > 0 )
        {
            this.SetWorldLocation( Origin.ParentShip.WorldLocation.x + OriginOffsetFromCenter.X, Origin.ParentShip.WorldLocation.y + OriginOffsetFromCenter.Y );
            float frameTime = RemainingDelayUntilEntersSim;
            if( frameTime > timeRemaining )
                frameTime = timeRemaining;
            RemainingDelayUntilEntersSim -= frameTime;
            timeRemaining -= frameTime;
        }

        // A planetary bombing shot that has lived over 2 seconds and left the viewport counts as
        // reaching the planet. It kills one population, has a 1-in-201 chance (Next(0,200)
        // returning 0) to destroy a building, shifts influence, and is removed.
        if ( Origin.TypeData.IsPlanetaryBombingWeapon )
        {
            if( TimeAlive > 2f && !Game.Instance.ViewportRectangle.ContainsPoint( this.WorldLocation ) )
            {
                Combat.RelatedContract.ParentNode.KillPopulation( 1, true, true, true, true );
                if( World.Instance.CombatRandom.Next(0,200) <= 0 )
                    Combat.RelatedContract.ParentNode.DestroyRandomBuilding();
                Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.BombedUsFromOrbit, 1, false );
                return true;
            }
        }
        // A negative RangeToLiveMultiplier disables the distance limit. The time limit always
        // applies. Either way, the shot leaves wreckage (skipped in balance export) and detonates
        // if it has an area of effect.
        if ( ( this.Origin.TypeData.RangeToLiveMultiplier >= 0 && this.RangeToLive <= 0 ) || //check distance-based dieoff
             this.TimeAlive >= this.Origin.TypeData.TimeToLive ) //always check time to live
        {
            //drop wreckage based logic
            if ( !World.Instance.IsBalanceExport )
                Game.Instance.DoStandardDebrisDrop( ZenmevelPoint.FromUnityVector2( this.WorldLocation ), this.Animator == null ? this.TypeData.SingleImage : this.Animator.Image,
                    false, true, false, this.GetCurrenAngleForDisplay() );

            DoAOEDetonation();
            return true;
        }

        // Beam shots have no travel and last half a second of sim time.
        if ( TypeData.UsesInstaFireAnimation )
        {
            //these still move, of a sort.... well, for now, they don't, really...
            if( TimeAlive > 0.5f )
                return true;
        }
        else
        {
            Vector2 StartPosition = this.WorldLocation;

            #region ShotSineMagnitude
            //if a sine Magnitude is specified, that changes our entire way of moving
            //NOTE: for right now this assumes origin is SineArcMainGun.  I should probably put this behind a flag.
            if ( this.Origin.TypeData.ShotSineMagnitude != null )
            {
                if ( World.DoProfiling )
                    World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Sine" );
                double angleToUse = Mat.AngleBetweenPointsDegreesDouble( this.Sine_OriginPoint, this.Sine_TargetPoint );
                double aliveDist = ( this.TimeAlive * this.Origin.GetShotSpeed() );
                double aliveBaseAdjX = ( System.Math.Cos( Mat.DegreesToRadiansD( angleToUse ) ) * aliveDist );
                double aliveBaseAdjY = ( System.Math.Sin( Mat.DegreesToRadiansD( angleToUse ) ) * aliveDist );

                double angleToUseForSineMagnitude = Mat.SafeAngleAddDegrees( angleToUse, 90.0f );

                double Xoff = System.Math.Cos( Mat.DegreesToRadiansD( angleToUseForSineMagnitude ) ) * System.Math.Sin( ( this.TimeAlive * 10 ) ) * this.SineMagnitude;
                double Yoff = System.Math.Sin( Mat.DegreesToRadiansD( angleToUseForSineMagnitude ) ) * System.Math.Sin( ( this.TimeAlive * 10 ) ) * this.SineMagnitude;
                this.SetWorldLocation( (float)( this.Sine_OriginPoint.X + aliveBaseAdjX + Xoff ), (float)( this.Sine_OriginPoint.Y + aliveBaseAdjY + Yoff ) );
                this.CurrentAngleRadians = Mat.DegreesToRadiansD( angleToUse ); //left over for angleto, whatever that's used for now
                this.CurrentVector.x = (float)( System.Math.Cos( CurrentAngleRadians ) * this.Origin.GetShotSpeed() );
                this.CurrentVector.y = (float)( System.Math.Sin( CurrentAngleRadians ) * this.Origin.GetShotSpeed() );
                // The range budgets are reduced by this step's distance.
                double stepDist = EffectiveDeltaTime * this.Origin.GetShotSpeed();
                this.RangeToLive -= (float)stepDist;
                this.RangeToNotCollideWithDebris -= (float)stepDist;
                if ( World.DoProfiling )
                    World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Sine" );
            }
            #endregion ShotSineMagnitude
            else
            {
                // A burst offset is added to the heading once, when TimeAlive first reaches the
                // burst time. It is then zeroed so it never applies again.
                if ( LatentBurstAngle != 0 &&
                        TimeAlive >= Origin.TypeData.TimeUntilBurstPattern )
                {
                    CurrentAngleRadians = Mat.SafeAngleAddRadians( CurrentAngleRadians, LatentBurstAngle );
                    LatentBurstAngle = 0; //only ever do this once, at the appointed time
                }

                #region Acquire Target if Lost Target
                // Homing shots that lost their target try to pick a new one. If none is found, the
                // shot is removed rather than flying on. Shot interceptors are excluded because
                // they aim at shots, not ships.
                if ( !Origin.GetCannotHomeOnTarget() &&
                        !Origin.TypeData.InterceptsOtherShots &&
                        this.Target == null )
                {
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Lost Target, reaquisition check" );
                    this.Target = Origin.FindTarget( null, false );

                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Lost Target, reaquisition check" );
                    if ( Target == null )
                    {
                        if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                            Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " target missing!");
                        //this target went missing, so just delete the shot
                        return true;
                    }
                }
                #endregion Acquire Target if Lost Target

                #region HandleInterceptingOtherShots
                //BEFORE we put out final target together, we have support for shots that intercept other shots
                Vector2 rawEndPoint;
                Vector2 targetSpeed;
                // Interceptors aim at the nearest hostile shot, lead it using its velocity, and
                // remove themselves when no hostile shot exists.
                if ( Origin.TypeData.InterceptsOtherShots )
                {
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:InterceptsOtherShots seeking" );
                    //first things first: find the nearest enemy shot
                    Shot closestShot = null;
                    int closestRange = 0;
                    for ( int i = 0; i < Combat.Shots.Count; i++ )
                    {
                        Shot potentialShotTarget = Combat.Shots[i];
                        if ( !potentialShotTarget.Origin.ParentShip.Side.GetIsHostileTowards( this.Origin.ParentShip.Side ) )
                            continue;

                        int rangeHere = potentialShotTarget.GetDistanceTo( this.WorldLocation, false );
                        // The first hostile shot always initialises the search, so closestRange
                        // starting at 0 never wins by default.
                        if ( closestShot == null || closestRange > rangeHere )
                        {
                            closestShot = potentialShotTarget;
                            closestRange = rangeHere;
                        }
                    }
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:InterceptsOtherShots seeking" );

                    if ( closestShot != null )
                    {
                        rawEndPoint = closestShot.WorldLocation;
                        targetSpeed = closestShot.CurrentVector;
                    }
                    else
                    {
                        if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                            Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " nearest shot interception!");
                        return true; //no shot to intercept...
                    }
                }
                else
                {
                    if ( this.Target != null )
                    {
                        rawEndPoint = this.Target.WorldLocation;
                        targetSpeed = this.Target.CurrentVector;
                    }
                    else
                    {
                        // With no target, the aim point is the world origin with zero velocity.
                        // This only happens for shots that cannot home, which hold their current
                        // heading below when one is set.
                        rawEndPoint = ZenmevelPoint.ZeroZeroPoint.ToVector2();
                        targetSpeed = ZenmevelPoint.ZeroZeroPoint.ToVector2();
                    }
                }
                #endregion HandleInterceptingOtherShots

                //simple offset of target point
                rawEndPoint.x += this.TargetOffsetFromCenter.X;
                rawEndPoint.y += this.TargetOffsetFromCenter.Y;

                double shotSpeed = this.Origin.GetShotSpeed();

                // A gravity well pulls non-homing shots down along y every step. A shot with zero
                // vertical velocity is left unaffected.
                if ( Combat.Location.GetData().GravWellIntensity > 0 &&
                     !TypeData.IsHoming && this.CurrentVector.y != 0 )
                {
                    float gravModifier = Combat.GetGravityModifierFor( true, false );
                    float modifier = gravModifier * World.Instance.GravityModifier;
                    this.SetWorldLocation( this.WorldLocation.x, this.WorldLocation.y + ( modifier * EffectiveDeltaTime ) );
                }

                bool HasCollidedWithTargetAlready = false;

                if ( this.Target != null &&
                        !this.ShipIDsAlreadyHit.Contains( this.Target.PrimaryKeyID ) )
                {
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Check For Collision with target" );

                    // If this step's travel would reach the target, the shot snaps onto the
                    // target's offset point and skips normal movement. Any leftover travel is
                    // discarded. Ships already in ShipIDsAlreadyHit do not cause a snap, so
                    // piercing shots fly on through.
                    int distance = this.GetDistanceTo( this.Target.WorldLocation, false );
                    //distance check
                    double potentialDist = shotSpeed * EffectiveDeltaTime;
                    if ( potentialDist >= distance )
                    {
                        this.SetWorldLocation( rawEndPoint );
                        //I could also make this so that it would still preserve any extra distance in the first if when possible,
                        //but I don't think it's necessary yet
                        HasCollidedWithTargetAlready = true;
                    }

                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Check For Collision with target" );
                }

                if ( !HasCollidedWithTargetAlready )
                {
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:If No Collision, try to make progress towards it" );
                    //figure out how far we can go
                    double totalDist = shotSpeed * EffectiveDeltaTime;

                    //move toward its location
                    double angle;
                    // Non-homing shots keep their launch heading once it has been set. The first
                    // step still falls through to aiming, to set the initial heading.
                    if ( this.Origin.GetCannotHomeOnTarget() && CurrentAngleRadians >= 0 )
                    {
                        angle = CurrentAngleRadians;
                    }
                    else
                    {
                        bool NoCoursePossible;
                        // Aims at the predicted intercept point when one exists. Otherwise it aims
                        // straight at the target point.
                        Vector2 newSpeed = CalculateInterceptCourse( rawEndPoint, //because the beams don't want to track the direct location for this to work out like it should
                            targetSpeed, this.WorldLocation, (float)shotSpeed, out NoCoursePossible );
                        if ( !NoCoursePossible )
                        {
                            rawEndPoint = WorldLocation;
                            rawEndPoint.x += newSpeed.x;
                            rawEndPoint.y += newSpeed.y;
                        }

                        double angleToPoint = Mat.AngleBetweenPointsRadiansDouble( this.WorldLocation.x, this.WorldLocation.y,
                                                                                                rawEndPoint.x, rawEndPoint.y );
                        // First heading: snap directly to the aim with no turn penalty.
                        if ( this.CurrentAngleRadians < 0 )
                        {
                            //initialize it to aiming directly, with no transition time until the first shot.  in the KGBs and stuff
                            angle = Mat.SetAngleAndEnsureWithinRange( angleToPoint, Math.PI * 2 );
                        }
                        else
                        {
                            //What is our current distance from our target?
                            double currentAngleDegrees = CurrentAngleRadians;

                            //what is target distance from our current distance?
                            double twoPi = Math.PI * 2;
                            double distanceToTarget;
                            double distanceToTarget_OtherDirection;
                            
                            // The clockwise and counter-clockwise angular gaps are both measured
                            // on a 0..2π circle, and the shorter one wins. For example, a current
                            // heading of 6.0 and an aim of 0.3 give 2π - 6.0 + 0.3 ≈ 0.58 one way
                            // and 5.7 the other, so the shot turns by 0.58.
                            if( currentAngleDegrees <= angleToPoint ) //no wraparound issues to compute here
                                distanceToTarget = angleToPoint - currentAngleDegrees;
                            else //wraparound stuff has be taken into account here
                                distanceToTarget = twoPi - currentAngleDegrees + angleToPoint;
                            if( currentAngleDegrees >= angleToPoint ) //no wraparound issues to compute here
                                distanceToTarget_OtherDirection = currentAngleDegrees - angleToPoint;
                            else //wraparound stuff has be taken into account here
                                distanceToTarget_OtherDirection = currentAngleDegrees + ( twoPi - angleToPoint );

                            bool spinClockwise = distanceToTarget <= distanceToTarget_OtherDirection;
                            double shorterTurnDistance = spinClockwise ? distanceToTarget : distanceToTarget_OtherDirection;

                            //Allow for angular velocity sometimes.  it's a little weird having this be different than MaxAngularAcceleration, but oh well
                            double maxAngleThisFrame = TypeData.MaxAngularVelocityRadiansPerSecond * EffectiveDeltaTime;
                            double distToTurnThisTick = shorterTurnDistance;
                            if ( distToTurnThisTick < 0 )
                            {
                                if ( -distToTurnThisTick > maxAngleThisFrame )
                                    distToTurnThisTick = -maxAngleThisFrame;
                            }
                            else
                            {
                                if ( distToTurnThisTick > maxAngleThisFrame )
                                    distToTurnThisTick = maxAngleThisFrame;
                            }
                            //adjust for direction wors
                            if ( !spinClockwise )
                                distToTurnThisTick = -distToTurnThisTick;

                            //use this to set the actual angle, first
                            angle = Mat.SetAngleAndEnsureWithinRange( CurrentAngleRadians + distToTurnThisTick, twoPi );

                            // Turn penalty: the distance moved this step scales linearly from 1 at
                            // no turn down to 0.25 at a turn of 90° or more. For example, a turn
                            // still needing π/4 moves 1 - 0.75 * 0.5 = 0.625 of the full distance.
                            // The penalty uses the total remaining turn, not the clamped turn for
                            // this step.
                            double angleForCalc = Math.Abs( shorterTurnDistance );
                            const double WorstCaseMultiplier = 0.25;
                            double multForCalc;
                            if ( angleForCalc >= Math.PI / 2 )
                            {
                                multForCalc = WorstCaseMultiplier;
                            }
                            else if ( angleForCalc <= 0 )
                            {
                                multForCalc = 1;
                            }
                            else
                            {
                                double notMult = 1.0 - WorstCaseMultiplier;
                                double notMult2 = 1.0 - ( notMult * ( angleForCalc / ( Math.PI / 2 ) ) );

                                multForCalc = (float)notMult2;
                            }

                            //and now possibly adjust how far it gets, based on whether the turn is effective 
                            //(*this* is how the turn penalty is implemented)
                            totalDist *= multForCalc;
                        }
                    }


                    double adjX = System.Math.Cos( angle ) * totalDist;
                    double adjY = System.Math.Sin( angle ) * totalDist;

                    //set new position based on that
                    this.CurrentAngleRadians = angle;
                    this.SetWorldLocation( this.WorldLocation.x + (float)adjX, this.WorldLocation.y + (float)adjY );
                    // The velocity is stored per second so that interceptors and intercept math
                    // can lead this shot. A zero step time would divide by zero here.
                    this.CurrentVector.x = (float)adjX / EffectiveDeltaTime;
                    this.CurrentVector.y = (float)adjY / EffectiveDeltaTime;
                    EmitOnMovementParticleEffects();

                    // Both range budgets shrink by the distance actually moved, after the turn
                    // penalty.
                    RangeToLive -= (float)totalDist;
                    RangeToNotCollideWithDebris -= (float)totalDist;
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:If No Collision, try to make progress towards it" );
                }

                //Always track the 'current angle' for render, which *only* EVER is based on the 'current visual' location
                this.DisplayAngleRadians = this.CurrentAngleRadians;
                if ( !this.TypeData.IsHoming )
                {
                    if ( StartPosition != this.WorldLocation )
                        DisplayAngleRadians = Mat.AngleBetweenPointsRadiansDouble( StartPosition, this.WorldLocation );
                }
        }
            #region InterceptsOtherShots collision
            // An interceptor dooms the first hostile shot within combined collision radii, in list
            // order, and removes itself. Only one shot is intercepted per interceptor, and the
            // victim dies on its own next step.
            if ( Origin.TypeData.InterceptsOtherShots )
            {
                if ( World.DoProfiling )
                    World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:InterceptsOtherShots collision" );
                for ( int i = 0; i < Combat.Shots.Count; i++ )
                {
                    Shot potentialShotTarget = Combat.Shots[i];
                    if ( !potentialShotTarget.Origin.ParentShip.Side.GetIsHostileTowards( this.Origin.ParentShip.Side ) )
                        continue;

                    int dist = potentialShotTarget.GetDistanceTo( this.WorldLocation, false );
                    int range = potentialShotTarget.TypeData.CollisionRadius + this.TypeData.CollisionRadius;

                    if ( dist > range )
                        continue;

                    potentialShotTarget.HasBeenIntercepted = true; //will doom the other shot

                    if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                        Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " hasbeenintercepted!");

                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:InterceptsOtherShots collision" );
                    return true; //intercepted another shot
                }
                if (World.DoProfiling)
                    World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:InterceptsOtherShots collision" );
            }
            #endregion InterceptsOtherShots collision
            else //if it intercepts other shots, then it cannot hit ships
            {
            #region Check For Collision with any eligible
            if (World.DoProfiling)
                World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Check For Collision with any eligible" );
            //this is the best core logic that I've been able to find so far
            bool HasBeenDeleted1 = false;

            // With TargetsAlliedDrones set, the filter flips: only friendly sides are candidates,
            // hostile ones are skipped.
            bool TargetsAlliedDrones = Origin.TypeData.TargetsAlliedDrones;

            //This processor approach is *much* faster then doing it the old AddObjectRelevantToMe way, turns out (at least by my profiling)
            //only difference is that the other one guarantees they are in the same partition as the shot
            //
            //but I don't think it's really relevant for hit detection, now, since technically we have circles that go outside of their bounds for
            //collision detection

            for ( int i = 0; i < PartitionsIAmCurrentlyWithin.Count; i++ )
            {
                PartitionedSpace.Partition partition = PartitionsIAmCurrentlyWithin[i];
                for( int j = 0; j < partition.Ships.Count; j++ )
                {
                    Ship ship = partition.Ships[j];
                    #region standard exceptions
                    //won't hit things it shouldn't hit...
                    if ( TargetsAlliedDrones )
                    {
                        if ( !Origin.ParentShip.Side.GetIsFriendlyTowards( ship.Side ) )
                            continue;
                    }
                    else
                    {
                        if ( !Origin.ParentShip.Side.GetIsHostileTowards( ship.Side ) )
                            continue;
                    }
                    #endregion standard exceptions

                    #region Origin Handling
                    //this is some obvious logic, but later on it might not be, so better to have a readable version now, hopefully
                    //(this code is what has me not let targets also hit back, for those 'activate when hit' type modifiers)
                    if ( ship == Origin.ParentShip )
                        continue; //can't hit itself
                    #endregion Origin Handling

                    #region natural mechanic handling
                    if ( ShipIDsAlreadyHit.Contains( ship.PrimaryKeyID ) )
                        continue;
                    #endregion natural mechanic handling

                    #region ObeysCollisionRules
                    // CheckForCollision also applies the damage or the area detonation when it
                    // returns true, so a hit has already been dealt by the time the code below
                    // runs.
                    if ( !CheckForCollision( ship, EffectiveDeltaTime ) )
                        continue;
                    #endregion ObeysCollisionRules

                    if( Combat.DebugLogWrite )
                        Configuration.AppendTextToFile( World.Instance.CurrentBalanceExport.progressFile,
                            Environment.NewLine + TypeData.Type + "hit ship! " + ship.Design.TypeData.Type );
                    //There is a collision!  A hit
                    if( Origin.TypeData.ShotIsNotStoppedByHitting || ship.Design.TypeData.NeverStopsShots )
                    {
                        //This shot is a bouncing one, continue through the group
                        ShipIDsAlreadyHit.Add( ship.PrimaryKeyID );
                    }
                    else
                    {
                        HasBeenDeleted1 = true;
                        break;
                    }
                }
                if ( HasBeenDeleted1 )
                    break;
            }

            if (World.DoProfiling)
                World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Check For Collision with any eligible" );
            #endregion Check For Collision with any eligible
            if( HasBeenDeleted1 )
                return true;
        }

            #region ShotsDestroyOtherShots
            // This checks every shot in the combat, including friendly ones, against combined
            // radii. Every shot in range is flagged intercepted. This shot removes itself only
            // when the shot it meets destroys debris or intercepts shots; otherwise it carries on.
            if ( Origin.TypeData.ShotsDestroyOtherShots )
            {
                if (World.DoProfiling)
                    World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:ShotsDestroyOtherShots" );
                //go through the entirety of all current shots in the simulation
                //and check for a collision.  one day when we are supporting very large shot counts,
                //it may be better (and finally necessary) to exclude shots that are
                //one the same side as us (for purposes of not interceptiong), and also present by early 
                //exit, but that's not really needed at this time
                for ( int i = 0; i < Combat.Shots.Count; i++ )
                {
                    Shot foundShot = Combat.Shots[i];
                    if ( foundShot == this )
                        continue;

                    int combinedRadii = this.TypeData.CollisionRadius + foundShot.TypeData.CollisionRadius;
                    int actualRange = GetDistanceTo( foundShot.WorldLocation, false );
                    if ( actualRange > combinedRadii )
                        continue; //nope

                    foundShot.HasBeenIntercepted = true; //will doom the other shot
                    if( foundShot.Origin.TypeData.DestroysDebrisOnContact || foundShot.Origin.TypeData.InterceptsOtherShots)
                    {
                        //this solves a problem where if you intercept another say, decay ray tendril or mycelial, during particular windows you can cause this to get hit a while later again by something else, and it triggers this again at that point, unintentionally
                        //assuming it was destroyed already, it should not be considered to settled things
                        //which was causing desperation gunner to do damage it should not
                        if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                            Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " should destroy this other shot!");
                        if (World.DoProfiling)
                            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:ShotsDestroyOtherShots" );
                        return true; //intercepted another shot
                    }
                }
                if (World.DoProfiling)
                    World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:ShotsDestroyOtherShots" );
            }
            #endregion ShotsDestroyOtherShots

            #region Debris
            // Debris checks run for shots stopped by debris and for shots that destroy debris.
            // They only start once RangeToNotCollideWithDebris has been used up, so shots can
            // launch through debris near the start.
            if ( !Origin.TypeData.IsNotStoppedByDebris || //case where it checks first
                 Origin.TypeData.DestroysDebrisOnContact ) //case where it's a meteor strider dart
            {
                if ( RangeToNotCollideWithDebris <= 0 ) //needed by galvanic-fuel based stuff that comes along debris to get to their destination
                {
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StartRecordingAgainstSample( "ShotStep:Collision with debris" );
                    for ( int i = 0; i < Combat.DebrisObjects.Count; i++ ) //not going to bother with partitions for this, I don't think, since it's so rarely used
                    {
                        Debris debris = Combat.DebrisObjects[i];

                        // This overload already fires the shot's area detonation on contact when
                        // it has one. The branch below does not detonate again.
                        if ( CheckForCollision( debris ) )
                        {
                            // A shot not stopped by debris only reaches here because it destroys
                            // debris. It removes the debris and keeps flying.
                            if ( Origin.TypeData.IsNotStoppedByDebris )
                            {
                                //If not stopped by debris, this can only be a meteor strider-type one, so drop it, don't detonate
                                if ( Origin.TypeData.DestroysDebrisOnContact )
                                {
                                    Debris debrisObject = Combat.DebrisObjects[i];
                                    Game.Instance.DoStandardDebrisDrop( ZenmevelPoint.FromUnityVector2( debrisObject.WorldLocation ), debrisObject.TypeData.Image,
                                        false, true, false, Mat.RadiansToDegrees( (float)debrisObject.CurrentAngleRadians ) );
                                    Combat.DebrisObjects.RemoveAt( i );
                                    if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                                        Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " should destroy debris A!");
                                }
                            }
                            else
                            {
                                //otherwise, do collision behavior
                                EmitOnHitDebrisParticleEffects();
                                if ( Origin.TypeData.ShotAreaOfEffect > 0 )
                                {
                                    //area detonation was already done in CheckForCollision
                                }
                                else
                                {
                                    //effects against ships
                                    Combat.DoForShips(
                                    delegate( Ship ship )
                                    {
                                        if (ship.Side == Origin.ParentShip.Side )
                                            return;

                                        int combinedRadii = ship.Design.TypeData.CollisionRadiusShot + debris.TypeData.Radius;
                                        int range = Mat.VeryBasicWrongRange( ship.WorldLocation, debris.WorldLocation );
                                        if ( range > combinedRadii )
                                            return;

                                        DoHitLogic( ship ); //intentionally not checking the rest of the collision logic, because no ObeysCollisionRules is applied
                                    }
                                    );
                                }
                                //drop wreckage based logic
                                if ( Origin.TypeData.DestroysDebrisOnContact )
                                {
                                    Debris debrisObject = Combat.DebrisObjects[i];
                                    Game.Instance.DoStandardDebrisDrop( ZenmevelPoint.FromUnityVector2( debrisObject.WorldLocation ), debrisObject.TypeData.Image,
                                        false, true, false, Mat.RadiansToDegrees( (float)debrisObject.CurrentAngleRadians ) );
                                    Combat.DebrisObjects.RemoveAt( i );
                                    if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                                        Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " should destroy debris B!");
                                }

                                if (World.DoProfiling)
                                    World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Collision with debris" );
                                // A shot stopped by debris always ends on its first debris
                                // contact, with or without an area of effect.
                                return true;
                            }
                        }
                    }
                    if (World.DoProfiling)
                        World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample( "ShotStep:Collision with debris" );
                }
            }
            #endregion Debris
        }

        return false;
    }

    /// <summary>
    /// The order of checks matters. It excludes the launcher, runs the launcher's own hit rules,
    /// applies sticky-target exclusivity, tests range, and then either delays sticky damage until
    /// the stick time is reached or applies the hit. Returning true means contact was made. Beam
    /// shots return true here without dealing damage in this method.
    /// </summary>
    private bool CheckForCollision( Ship enemyShip, float EffectiveDeltaTime )
    {
        if ( enemyShip == this.Origin.ParentShip )
            return false;

        if ( !Origin.GetCanHit( enemyShip ) )
            return false;

        // Once a sticky shot has started sticking, it ignores every ship except its target.
        if ( Origin.TypeData.ShotSticksForSeconds > 0 && SecondsStuckToTarget > 0 &&
                enemyShip != Target )
            return false;

        Vector2 enemyWorldLocation = enemyShip.WorldLocation;
        int rangeMax = this.TypeData.CollisionRadius + enemyShip.Design.TypeData.CollisionRadiusShot;

        int wrongRange = Mat.VeryBasicWrongRange( this.WorldLocation, enemyWorldLocation );
        if ( wrongRange > rangeMax )
            return false;
        
        if ( Origin.TypeData.ShotSticksForSeconds > 0 )
        {
            //if it sticks to its target
            this.Target = enemyShip; //for the No Target handling below

            // While the target has shields up, the stick timer is set straight to full, so the hit
            // lands at once. Against bare hull the timer adds this step's time, so damage waits
            // until the stick time is reached.
            if ( Target.GetCurrentShieldStrength() > 0 )
            {
                this.SecondsStuckToTarget = Origin.TypeData.ShotSticksForSeconds;
            }
            else
            {
                this.SecondsStuckToTarget += EffectiveDeltaTime;
            }

            if ( SecondsStuckToTarget < Origin.TypeData.ShotSticksForSeconds )
                return false;
        }

        //if we do damage here, or don't need to check range, this is a hit!
        if ( !this.TypeData.UsesInstaFireAnimation ) //insta fires don't really move... we need to revisit this if I change that mind...
        {
            if ( Origin.TypeData.ShotAreaOfEffect > 0 )
            {
                if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                    Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + TypeData.Type + " coll: do aoe detonation!");
                DoAOEDetonation(); //destroy the shot
            }
            else
            {
                DoHitLogic( enemyShip );

                HasDisplayedResult = true;
            }
        }
        return true;
    }
    /// <summary>
    /// Does nothing without a positive area of effect. Otherwise it hits every ship whose collision
    /// circle, widened by the area of effect, reaches the shot and that lies in the launcher's
    /// firing arc. Friendly ships are spared unless AOEHitsFriendlyTargets is set. DoHitLogic still
    /// applies the launcher's own hit rules per ship.
    /// </summary>
    public void DoAOEDetonation()
    {
        if ( Origin.TypeData.ShotAreaOfEffect <= 0 )
            return;

        Combat.DoForShips(
        delegate ( Ship ship )
        {
            if ( !Origin.TypeData.AOEHitsFriendlyTargets && ship.Side == Origin.ParentShip.Side )
                return;

            int combinedRadii = this.TypeData.CollisionRadius + ship.Design.TypeData.CollisionRadiusShot + Origin.TypeData.ShotAreaOfEffect;
            int range = GetDistanceTo( ship.WorldLocation, false ); //doing an approximate check for AOEDetonation to keep perf up
            if ( range > combinedRadii )
                return;

            if ( !Origin.GetIsPointInFiringArc( ship.WorldLocation.ToZenmevelPoint() ) )
                return;

            DoHitLogic( ship );
        }
        );

        if ( Origin.TypeData.DestroysParentShipOnUse )
        {
            // Adds the current hull plus 1 to hull lost, so lost exceeds current strength whatever
            // its value, ending the launcher.
            Origin.ParentShip.HullStrengthLost += Origin.ParentShip.GetCurrentHullStrength()+1;
        }

        // The sound is played without a specific ship, so only the shooter's side decides the
        // player-related volume context.
        PlayOnHitSound( null );
        EmitOnAOEParticles();

        HasDisplayedResult = true;
    }

    public void EmitOnAOEParticles()
    {
    }

    private bool CheckForCollision( Debris Debris )
    {
        int combinedRadii = this.TypeData.CollisionRadius + Debris.TypeData.Radius;
        int range = Mat.VeryBasicWrongRange( WorldLocation, Debris.WorldLocation );
        if ( range > combinedRadii )
            return false;

        if ( Origin.TypeData.ShotAreaOfEffect > 0 )
            DoAOEDetonation(); //destroy the shot

        return true;
    }

    private void EmitOnMovementParticleEffects()
    {
    }

    public void PlayJustFiredSound()
    {
        #region abort conditions
        // Without an origin ship, for example a shot used only to preview sounds, there is no side
        // to choose sounds or volume from, so it plays nothing.
        if ( Origin == null ||
                Origin.ParentShip == null )
            return; //headless, needed for only trying to play opening sounds from simulaiton!
        #endregion abort conditions

        string[] sounds;
        // Enemy sounds are used only when they exist and the shooter is not the player's side.
        // Otherwise the player sounds are used.
        if ( TypeData.EnemyShotGenerationSounds == null ||
                Origin.ParentShip.Side.IsPlayerSide )
            sounds = TypeData.PlayerShotGenerationSounds;
        else
            sounds = TypeData.EnemyShotGenerationSounds;
        if ( sounds == null )
            return;
        string sound = sounds[ Configuration.PermanentRandom.Next( 0, sounds.Length ) ];
        // An empty entry in the sound list means this pick is silent.
        if ( sound == string.Empty )
            return;

        double ContextMultiplier = Combat.GetContextualSoundMultiplier( Origin.ParentShip.WorldLocation, Origin.ParentShip.Side.IsPlayerSide, Origin.ParentShip == World.Instance.CurrentCombat.PlayerShip );

        Game.Instance.PlaySound( sound, (float)ContextMultiplier );
    }

    public void PlayOnHitSound( Ship TargetHit )
    {
        #region abort conditions
        if ( Origin == null ||
                Origin.ParentShip == null )
            return; //headless, needed for only trying to play opening sounds from simulaiton!
        #endregion abort conditions

        string[] sounds;
        if ( TypeData.EnemyShotHitSounds == null ||
                Origin.ParentShip.Side.IsPlayerSide )
            sounds = TypeData.PlayerShotHitSounds;
        else
            sounds = TypeData.EnemyShotHitSounds;

        // An empty array is also rejected here, before picking a random index.
        if ( sounds == null ||
             sounds.Length == 0 )
            return;
        string sound = sounds[ Configuration.PermanentRandom.Next( 0, sounds.Length ) ];
        if ( sound == string.Empty )
            return;

        double ContextMultiplier = Combat.GetContextualSoundMultiplier( WorldLocation, Origin.ParentShip.Side.IsPlayerSide || ( TargetHit != null && TargetHit.Side.IsPlayerSide ),
            Origin.ParentShip == World.Instance.CurrentCombat.PlayerShip || TargetHit == World.Instance.CurrentCombat.PlayerShip );

        Game.Instance.PlaySound( sound, (float)ContextMultiplier );
    }

    /// <summary>
    /// Given a target's position and speed, and the interceptor's position and speed,
    /// calculate a vector that the interceptor can follow, that will intercept the
    /// target at some point in the future.
    /// </summary>
    public static Vector2 CalculateInterceptCourse( Vector2 aTargetPos, Vector2 aTargetSpeed, Vector2 aInterceptorPos, float aInterceptorSpeed, out bool NoCoursePossible )
    {
        NoCoursePossible = false;
        Vector2 targetRelativePos = aTargetPos - aInterceptorPos;
        float interceptorSpeedSquared = aInterceptorSpeed * aInterceptorSpeed;
        float targetSpeedSquared = aTargetSpeed.sqrMagnitude;
        float dotProdOfTargetStuff = Vector2.Dot( targetRelativePos, aTargetSpeed );
        float targetRelPosSquared = targetRelativePos.sqrMagnitude; //distance, basically

        float discriminant = dotProdOfTargetStuff * dotProdOfTargetStuff - targetRelPosSquared * ( targetSpeedSquared - interceptorSpeedSquared );

        // The 0.1 threshold treats near-zero discriminants as unsolvable, so tiny float noise does
        // not produce a huge or meaningless course.
        if( discriminant < .1f ) //was 0, made it a little larger now, because it should never really be EXACTLY zero....
        {
            //no possible intercepts
            //so just make it a neutral vector, meaning to go straight to the target
            //the shot is not destroyed here, because sometimes a direct hit just at near max range is still impossible, but should be tried to be hit with the shot still
            NoCoursePossible = true;
            return Vector2.zero;
        }

        //Step 3: calculate the final solution
        float sqrtVal = Mathf.Sqrt( discriminant );
        float currentTimeToIntercept1 = ( -dotProdOfTargetStuff - sqrtVal ) / targetRelPosSquared;
        float currentTimeToIntercept2 = ( -dotProdOfTargetStuff + sqrtVal ) / targetRelPosSquared;

        //What it does is try to find the soonest possible intercept.
        //We ignore it if it's negative, meaning this would mean it would
        //hit in the past!  we have to mark this negative check pretty small
        //to avoid issues when it's nearly zero but positive to avoid just always choosing the
        //other one...
        if ( currentTimeToIntercept1 < 0.0001f )
        {
            if ( currentTimeToIntercept2 < 0.0001f )
            {
                //the shot is not destroyed here, because sometimes a direct hit just at near max range is still impossible, but should be tried to be hit with the shot still
                NoCoursePossible = true;
                return Vector2.zero;
            }
            return currentTimeToIntercept2 * targetRelativePos + aTargetSpeed; //second solution option would be slower
        }
        else
        {
            if ( currentTimeToIntercept2 < 0.0001f )
            {
                return currentTimeToIntercept1 * targetRelativePos + aTargetSpeed;  //first solution option would be slower
            }
            else
            {
                // When both roots are positive, the larger one is returned.
                if ( currentTimeToIntercept1 < currentTimeToIntercept2 )
                {
                    return currentTimeToIntercept2 * targetRelativePos + aTargetSpeed; //second solution option would be slower
                }
                else
                {
                    return currentTimeToIntercept1 * targetRelativePos + aTargetSpeed; //first solution option would be slower
                }
            }
        }
    }

    public void EmitOnHitHullParticleEffects( Ship ShipThatWasHit )
    {
        #region emit particle effects for OnHitHullParticles
        if ( World.Instance.IsBalanceExport )
            return;

        // No particles are made during balance export, and none when the type lists no profiles.
        // Hull particles are created relative to the ship that was hit.
        if( TypeData.OnHitHullParticles != null )
        for( int i = 0; i < TypeData.OnHitHullParticles.Count; i++ )
        {
            NonSimEffectSpawningProfile profile = TypeData.OnHitHullParticles[i];
            float unimportant = 0;
            profile.CreateEffect( ShipThatWasHit, ZenmevelPoint.FromUnityVector2( this.WorldLocation ), 0, 0,
                ref unimportant, profile.ShouldStayRelativeToEntity, false, 0, Game.Instance.GameDeltaTime );
        }
        #endregion emit particle effects for OnHitHullParticles
    }

    public void EmitOnHitShieldParticleEffects( Ship ShipThatWasHit )
    {
        #region emit particle effects for OnHitShieldParticles
        if ( World.Instance.IsBalanceExport )
            return;
        if( TypeData.OnHitShieldParticles != null )
        for( int i = 0; i < TypeData.OnHitShieldParticles.Count; i++ )
        {
            NonSimEffectSpawningProfile profile = TypeData.OnHitShieldParticles[i];
            float unimportant = 0;
            profile.CreateEffect( null, ZenmevelPoint.FromUnityVector2( this.WorldLocation ), 0, 0, ref unimportant,
                profile.ShouldStayRelativeToEntity, false, 0, Game.Instance.GameDeltaTime );
        }
        #endregion emit particle effects for OnHitShieldParticles
    }

    public void EmitOnHitDebrisParticleEffects()
    {
        #region emit particle effects for OnHitDebrisParticles
        if ( World.Instance.IsBalanceExport )
            return;

        if( TypeData.OnHitDebrisParticles != null )
        for( int i = 0; i < TypeData.OnHitDebrisParticles.Count; i++ )
        {
            NonSimEffectSpawningProfile profile = TypeData.OnHitDebrisParticles[i];
            float unimportant = 0;
            profile.CreateEffect( null, ZenmevelPoint.FromUnityVector2( this.WorldLocation ), 0, 0, ref unimportant, false, false, 0, Game.Instance.GameDeltaTime );
        }
        #endregion emit particle effects for OnHitDebrisParticles
    }

    /// <summary>
    /// Applies one hit to Target. It checks the launcher's hit rules, runs special reactions
    /// (flagship aggro, spy-probe alerts, panic checks), then shield and hull damage, then on-hit
    /// modifiers and sounds. This is called per ship by direct hits, area detonations and debris
    /// strikes.
    /// </summary>
    public void DoHitLogic( Ship Target )
    {
        //do accuracy/rng checks on target, game/behavior specific handling
        if ( !this.Origin.GetCanHit( Target ) )
            return;

        // Despite the name, this is true only when the shooter is the player ship. It is passed to
        // the target's got-hit sound.
        bool targetIsPlayerRelated = Origin.ParentShip == World.Instance.CurrentCombat.PlayerShip;
        
        #region special triggering cases
        if ( Origin.ParentShip.Side.IsPlayerSide )
        {
            // A player hit on a hostile flagship makes its flock permanently aggressive and
            // hunting the player. Orders are cleared only when the behavior actually changes.
            if ( Target.Design.TypeData.IsFlagshipType &&
                    Target.Side.GetIsHostileTowardsPlayer() )
            {
                Target.Flock.IsHuntingPlayer = true;
                Target.Flock.IsPermanentlyAggressive = true;
                if ( Target.Flock.Behavior != FlockBehaviorType.Attacker )
                {
                    Target.Flock.Behavior = FlockBehaviorType.Attacker;
                    Target.Flock.ClearOrders();
                }
            }
            if ( Target.Design.TypeData.Type == ShipType.SpyProbe )
            {
                Target.Flock.HasBeenFiredUpon = true;
                if ( !Combat.RacesAlerted.Contains( Target.Design.CreatedByRace ) )
                    Combat.RacesAlerted.Add( Target.Design.CreatedByRace );
            }
        }
        if( Origin.ParentShip.Design.TypeData.HitsTriggerPanicChecksOnTargetAndNearbyAllies )
        {
            Target.Flock.Side.DoForShipsThatAreFriendlyToMe( delegate( Ship ship )
            {
                // Panic spreads only to the target's allies within 400 units of the target.
                if ( ship.WorldLocation.GetDistanceTo( Target.WorldLocation, false ) > 400 )
                    return; //outside the attack radius, not relevant

                //now run panic logic for this ship... it will know if it's a golem or not and only care accordingly.
                ship.PanicCheck_NearbyIonCannonOrGolemHitOnAlliedShip();
            } );
        }

        if( Origin.ParentShip.CloakingType == CloakingType.Shadow )
        {
            Target.PanicCheck_DamagedByShadowShip();
        }

        #endregion special triggering cases

        #region general weapons parameters

        if ( !Origin.TypeData.TargetsAlliedDrones )
        {
            // Each spy probe the shooter's race has on the target race's planets adds 5% to hull
            // damage. For example, AttackPower 100 with 10 probes gives 150. Races equal to the
            // default value are excluded from this lookup.
            int relevantSpyProbeCount = 0;
            if( Target.Side.Race != default( RaceType )
                && Origin.ParentShip.Side.Race != default( RaceType ) )
            {
                Target.Side.Race.GetData().State.DoForPlanets( delegate( MetaMapNode planet )
                {
                    relevantSpyProbeCount += planet.SpyProbesByRace[ Origin.ParentShip.Side.Race ];
                } );
            }
            int damageToDoToHull = AttackPower;
            damageToDoToHull = Mathf.RoundToInt( damageToDoToHull * ( 1.0f + ( relevantSpyProbeCount * 0.05f ) ) );
            //and play on one hit sound
            int damageToDoToHullBeforeShieldCalc = AttackPower;
            if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile,
                                               Environment.NewLine + TypeData.Type + " coll: damageToDoToHullA " + damageToDoToHullBeforeShieldCalc
                                                   + " " + Target.Design.TypeData.Type + " " + Target.GetCurrentShieldStrength());
            // With shields up, the shields take the full AttackPower. Hull damage is then
            // recomputed from the unboosted AttackPower times DamageThroughShieldsMultiplier, plus
            // any passthrough. For example, 100 * 0.2 = 20, plus 5 passthrough = 25. The spy-probe
            // bonus does not carry into this path.
            if (Target.GetCurrentShieldStrength() > 0 &&
                    !Origin.TypeData.IgnoresShields )
            {
                int damageDoneToHull_ByShieldDamagePassthrough;
                int shieldDamageDealtReal = Target.TakeShieldDamage(AttackPower, this.Origin, out damageDoneToHull_ByShieldDamagePassthrough);
                ShowResultText( Target.WorldLocation, string.Format( Language.Current.GetValue("Hit"), shieldDamageDealtReal ), ColorMath.LightBlue );
                //do on hit effects for the shield particles
                EmitOnHitShieldParticleEffects( Target );
                damageToDoToHull = Mathf.RoundToInt( damageToDoToHullBeforeShieldCalc * Origin.TypeData.DamageThroughShieldsMultiplier ); //shields mitigate the actual damage done a lot more, normally
                if ( damageDoneToHull_ByShieldDamagePassthrough > 0 )
                    damageToDoToHull += damageDoneToHull_ByShieldDamagePassthrough;
            }
            if (Combat.DebugLogWrite && Combat.DebugLogDamageTaken)
                Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile,
                                               Environment.NewLine + TypeData.Type + " coll: damageToDoToHullB " + damageToDoToHull
                                                   + " " + Target.Design.TypeData.Type + " " + Target.GetCurrentShieldStrength());
            // Hull damage of zero or less is skipped, so no result text or hull particles appear.
            if( damageToDoToHull > 0 )
            {
                //do hull damage
                int realHullDamageHere = Target.TakeDamage( damageToDoToHull, this.Origin );
                ShowResultText( Target.WorldLocation, string.Format( Language.Current.GetValue("Hit"), realHullDamageHere ), ColorMath.LightOrange );
                EmitOnHitHullParticleEffects( Target );
            }
        }

        //now for using our extension point for various game mode specific stuff
        Origin.ApplyOnHitModifiersTo( Target );

        #endregion general weapons parameters
        Target.PlayOnGotHitSound( targetIsPlayerRelated );
        PlayOnHitSound( Target );
    }


    public void DebugRenderCollisionRanges( UnityRenderer R )
    {
        Helper_DrawDebugCollisionCircle( R, TypeData.CollisionRadius, ColorMath.LightRed );
    }
    void Helper_DrawDebugCollisionCircle( UnityRenderer R, int Radius, Color color )
    {
        //don't care about pixel perfect precision here; someone could have chosen to be two decimals off in their ScaleAdjust, and I think
        //it isn't worth trying to have this look pixel-perfect
        float adjustRadius = Radius / 150f; //This 150f comes from looking at the image size of the biggest circle
        adjustRadius *= Game.Instance.Zoom;
        ZenmevelPoint DrawPoint = Game.Instance.PointToCursor( this.WorldLocation.ToZenmevelPoint() );
        R.DrawImageScaled( Circle.Circle150.Image, DrawPoint.X, DrawPoint.Y, color, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, 0, adjustRadius,
            DrawFrom.CenterScreen, DrawLayer.Combat_AttackRangesUnsorted );
    }
    /// <summary>
    /// Must run when the shot leaves the combat, so that no partition keeps a reference to it.
    /// </summary>
    public void DoOnRemovalLogic()
    {
        //DEBUG NOTE: This is your alarm for if you somehow remove an item it isn't in the list for, you'll get a hard crash somewhere even after this.  
        //Good place to put debug alerts for when you've forgotten a list removal somewhere, but need to know the source of the problem
        for ( int i = 0; i < PartitionsIAmCurrentlyWithin.Count; i++ )
        {
            PartitionsIAmCurrentlyWithin[i].Shots.Remove( this );
            // The index is decremented after RemoveAt so the next entry, now shifted down, is not
            // skipped. The loop ends with the list empty.
            PartitionsIAmCurrentlyWithin.RemoveAt( i-- );
        }

        // Only nukes trigger the nearby-detonation panic check, for ships within 1000 units of
        // where the shot was removed.
        if( Origin.TypeData.Type == ShipSystemType.Nuke ) //only these are eligible for now, doing this for perf
        {
            Combat.DoForShips( delegate( Ship ship )
            {
                if( this.WorldLocation.GetDistanceTo( ship.WorldLocation, false ) > 1000 )
                    return; //too far away
                ship.PanicCheck_NeabyNukeDetonation();
            } );
        }
    }
    #region positional accessors
    /// <remarks> Read-only property; use SetWorldLocation to alter this value... </remarks>
    public Vector2 WorldLocation { get { return neverWriteDirectly_worldLocation; } }
    public void SetWorldLocation(float x, float y)
    {
        // An unchanged position returns early and skips the partition update. This is also why
        // setting the default (0,0) on a fresh shot registers it in no partition.
        if (x == neverWriteDirectly_worldLocation.x &&
            y == neverWriteDirectly_worldLocation.y)
            return;

        neverWriteDirectly_worldLocation.x = x;
        neverWriteDirectly_worldLocation.y = y;

        //Update partitioning as well
        Combat.PartitionedSpace.UpdatePartitioningFor( this.PartitionsIAmCurrentlyWithin, this.WorldLocation.ToZenmevelPoint(), this.TypeData.CollisionRadius, null, this );
    }
    public void SetWorldLocation(Vector2 point) { SetWorldLocation(point.x, point.y); }
    #endregion positional accessors

}

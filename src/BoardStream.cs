/*
 * Simulates the projectiles that fly across a GameBoard from a matched chain, along with the
 * short-lived visual effects drawn over the board. A BoardStream registers itself with its chain
 * when constructed, and each Move advances it one tick. A tick applies velocity, board-wide
 * forces, wind and magnets, then checks bounds, distance and walls, and finally reacts to the
 * block under its center. That reaction can trigger Block.EmitStream with this stream as the
 * parent, or bounce the stream off a flipper. Move never removes anything itself; it only sets
 * IsToBeRemoved. Positions are integer sim units, and display coordinates are those values divided
 * by 1000. The trail, explosion, win-effect, combo-text and score-text classes all follow the same
 * Move-then-Render cycle. Several of them remove themselves from the board's lists in Destroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BoardStream {
    public GameBoard Board = null;
    public BlockColor BlockColor = null;

    /// <summary>
    /// Current center, in sim units. Move copies it into the Last* fields before moving, so the
    /// pair describes the segment travelled during the latest tick.
    /// </summary>
    public int LocationCenterXSim = 0;
    public int LocationCenterYSim = 0;
    public int LastLocationCenterXSim = 0;
    public int LastLocationCenterYSim = 0;

    /// <summary>
    /// Decreases by AmountPerCycleSim each tick, and the stream is flagged for removal once this
    /// drops below zero.
    /// </summary>
    public int RemainingDistanceSim = 0;
    /// <summary>
    /// Extra energized travel. It is added to the starting distance, counts down alongside it, and
    /// draws an additional trail while positive. A value of -1 or 0 means not energized.
    /// </summary>
    public int RemainingDistanceEnergizedSim = -1;
    public int XChangeSim = 0;
    public int YChangeSim = 0;
    /// <summary>
    /// Fixed distance charged per tick. Move fills it in lazily from the velocity, and a flipper
    /// may double it once.
    /// </summary>
    public int AmountPerCycleSim = 0;
    public bool SpeedHasBeenFlippered = false;
    public bool IsToBeRemoved = false;
    public float RotationDegrees = 0f;
    public int CurrentFallRate = 0;
    public Chain Chain = null;
    public Block LastHitBySpecial = null;
    /// <summary>
    /// Recorded so a stream can recognise the block it was emitted from, along with that block's
    /// direction at the moment of emission.
    /// </summary>
    public Block EmittingBlock = null;//for flipping purposes. we don't want to instantly re-flip something we're intersecting with that we just emitted from
    /// <summary>
    /// BlockDirection.Length is the value kept when no emitting block was given.
    /// </summary>
    public BlockDirection EmittingBlockDirectionAtTimeOfEmit = BlockDirection.Length;
    public Block ParentStreamEmittingBlock = null;
    public BlockDirection ParentStreamEmittingBlockDirectionAtTimeOfEmit = BlockDirection.Length;
    /// <summary>
    /// Counts ticks so that trails are dropped only on every fifth Move.
    /// </summary>
    public int StreamTrailSkipCount = 0;

    /// <summary>
    /// Chain must be non-null because the stream adds itself to Chain.StreamsInChain. Board must be
    /// non-null whenever OverridingStreamDistanceSim is not positive.
    /// </summary>
    public BoardStream( int LocationCenterXSim, int LocationCenterYSim, Chain Chain, GameBoard Board,
        BlockColor BlockColor, int OverridingStreamDistanceSim,
        int RemainingDistanceEnergizedSim,
        Block EmittingBlock, BoardStream ParentStream ) {
        this.LocationCenterXSim = LocationCenterXSim;
        this.LocationCenterYSim = LocationCenterYSim;
        this.LastLocationCenterXSim = LocationCenterXSim;
        this.LastLocationCenterYSim = LocationCenterYSim;
        this.Chain = Chain;
        this.Board = Board;
        this.BlockColor = BlockColor;
        this.RemainingDistanceEnergizedSim = RemainingDistanceEnergizedSim;
        this.EmittingBlock = EmittingBlock;
        if ( this.EmittingBlock != null )
            this.EmittingBlockDirectionAtTimeOfEmit = EmittingBlock.Direction;
        // Copies the parent stream's emitting block and direction, so a chain of emissions still
        // knows which block emitted its predecessor.
        this.ParentStreamEmittingBlock = ParentStream == null ? null : ParentStream.EmittingBlock;
        this.ParentStreamEmittingBlockDirectionAtTimeOfEmit = ParentStream == null ? BlockDirection.Length : ParentStream.EmittingBlockDirectionAtTimeOfEmit;
        this.Chain.StreamsInChain.Add( this );

        // A positive override wins outright. Otherwise Trampoline boards scale distance with chain
        // size. Example: 3 chained blocks and 20000 energized give 3*48000+20000 = 164000. Other
        // boards start from Configuration.StreamDefaultDistance.
        if ( OverridingStreamDistanceSim > 0 ) {
            this.RemainingDistanceSim = OverridingStreamDistanceSim;
        } else if ( Board.GameStyles.Contains( GameStyle.Trampoline ) ) {
            int ChainSizeToUse = this.Chain.BlocksInChainCount;
            // An empty chain is treated as size 1, so a trampoline stream always travels at least
            // 48000.
            if ( ChainSizeToUse < 1 )
                ChainSizeToUse = 1;
            this.RemainingDistanceSim = ChainSizeToUse * 48000;
            if ( this.RemainingDistanceEnergizedSim > 0 )
                this.RemainingDistanceSim += this.RemainingDistanceEnergizedSim;
        } else {
            this.RemainingDistanceSim = Configuration.StreamDefaultDistance;
            if ( this.RemainingDistanceEnergizedSim > 0 )
                this.RemainingDistanceSim += this.RemainingDistanceEnergizedSim;
        }
    }

    /// <summary>
    /// Advances the stream one tick and decides whether it survives. Out-of-bounds checks only set
    /// the flag and keep going. Running out of distance and hitting a wall return early. The block
    /// interaction at the end runs only while the stream is still alive.
    /// </summary>
    public void Move() {
        // Saved before any movement so that DoesThisCollideWithBlockCenterline and the travel
        // statistic can compare old and new positions.
        this.LastLocationCenterXSim = this.LocationCenterXSim;
        this.LastLocationCenterYSim = this.LocationCenterYSim;

        if ( this.Board == null ) {
            this.IsToBeRemoved = true;
            return;
        }

        this.StreamTrailSkipCount++;
        // Fires on every fifth call. The trails are offset 5 display units perpendicular to the
        // direction of travel: horizontal movement spreads them above and below, vertical movement
        // spreads them left and right.
        if ( this.StreamTrailSkipCount > 4 ) {
            this.StreamTrailSkipCount = 0;
            if ( this.XChangeSim != 0 ) {
                this.DropStreamTrail( 0, 5 );
                this.DropStreamTrail( 0, -5 );
            }
            if ( this.YChangeSim != 0 ) {
                this.DropStreamTrail( 5, 0 );
                this.DropStreamTrail( -5, 0 );
            }
        }

        this.RotationDegrees += Configuration.StreamRotation;
        if ( this.RotationDegrees > 360f )
            this.RotationDegrees = 0;

        this.LocationCenterXSim += this.XChangeSim;
        this.LocationCenterYSim += this.YChangeSim;
        // Featherweight is checked first, so when both this style and Graviton apply, only the
        // upward pull acts. CurrentFallRate accumulates, so the vertical shift grows every tick.
        // After n ticks under Featherweight the shift is -n times the rise acceleration.
        if ( this.Board.GameStyles.Contains( GameStyle.Featherweight ) 
            || this.Board.CurrentGlobalItemMode == UsableItemType.Feather ) {
            this.CurrentFallRate -= Configuration.StreamFeatherweightRiseAccelerationSim;
            this.LocationCenterYSim += this.CurrentFallRate;
        } else if ( this.Board.GameStyles.Contains( GameStyle.Graviton ) 
            || this.Board.CurrentGlobalItemMode == UsableItemType.Barbell ) {
            this.CurrentFallRate += Configuration.StreamGravitonFallAccelerationSim;
            this.LocationCenterYSim += this.CurrentFallRate;
        }

        if ( this.Board.WindSpeedSim != 0 ) {
            this.LocationCenterXSim += this.Board.WindSpeedSim;
        }

        // Each magnet affects the stream only when its approximate distance from the magnet's
        // reference point lies between 23500 and 70500. Inside that band the stream shifts by 1200
        // sim units along the line joining the two points.
        if ( this.Board.Magnets.Count > 0 ) {
            foreach ( Block Magnet in this.Board.Magnets ) {
                int DistanceSim = Mat.ApproxDistanceBetweenZenmevelPoints(
                    this.LocationCenterXSim, this.LocationCenterYSim, Magnet.XSim + 24000, Magnet.YSim + 24000
                    );
                if ( DistanceSim > 70500 || DistanceSim < 23500 )
                    continue;//we only start using these values once you are very close to the magnet, within the effect distance

                // Cos and Sin are taken as absolute values, so they supply only magnitude;
                // IsToRight and IsBelow supply the sign. Magnets of any other Special type leave
                // both movements at zero.
                FInt SpeedSim = (FInt)1200;
                int ZeroWidthMovementXSim = 0;
                int ZeroWidthMovementYSim = 0;
                bool IsToRight = false;
                bool IsBelow = false;
                FInt AngleRadians;
                switch ( Magnet.Special ) {
                    // Red pulls the stream toward the magnet. Example: a stream level with the
                    // magnet and 30000 to its left gets angle 0 and an X move of 1200, IsToRight
                    // is false, and X increases toward the magnet.
                    case SpecialBlockType.MagnetRed:
                        AngleRadians = Mat.AngleBetweenZenmevelPointsRadians(
                            this.LocationCenterXSim, this.LocationCenterYSim, Magnet.XSim + 23500, Magnet.YSim + 23500
                            );
                        ZeroWidthMovementXSim = Mat.Abs( SpeedSim * Mat.Cos( AngleRadians ) ).IntValue;
                        ZeroWidthMovementYSim = Mat.Abs( SpeedSim * Mat.Sin( AngleRadians ) ).IntValue;
                        IsToRight = this.LocationCenterXSim > Magnet.XSim + 23500;
                        IsBelow = this.LocationCenterYSim > Magnet.YSim + 23500;
                        break;
                    // Blue pushes the stream away, because the angle and the side tests are
                    // reversed. In the same example the magnet is to the right, so X decreases by
                    // 1200 and the stream moves away from it.
                    case SpecialBlockType.MagnetBlue:
                        AngleRadians =  Mat.AngleBetweenZenmevelPointsRadians(
                            Magnet.XSim + 23500, Magnet.YSim + 23500, this.LocationCenterXSim, this.LocationCenterYSim
                            );
                        ZeroWidthMovementXSim = Mat.Abs( SpeedSim * Mat.Cos( AngleRadians ) ).IntValue;
                        ZeroWidthMovementYSim = Mat.Abs( SpeedSim * Mat.Sin( AngleRadians ) ).IntValue;
                        IsToRight = Magnet.XSim + 23500 > this.LocationCenterXSim;
                        IsBelow = Magnet.YSim + 23500 > this.LocationCenterYSim;
                        break;
                }
                if ( IsToRight )
                    this.LocationCenterXSim -= ZeroWidthMovementXSim;
                else
                    this.LocationCenterXSim += ZeroWidthMovementXSim;

                if ( IsBelow )
                    this.LocationCenterYSim -= ZeroWidthMovementYSim;
                else
                    this.LocationCenterYSim += ZeroWidthMovementYSim;
            }
        }

        // Leaving the board flags removal without returning, so distance accounting still runs
        // this tick. The block checks further down then see IsToBeRemoved and skip their
        // interactions.
        if ( this.LocationCenterXSim < 0 )
            this.IsToBeRemoved = true;
        if ( this.LocationCenterXSim > this.Board.SimPixelWidth )
            this.IsToBeRemoved = true;
        if ( this.LocationCenterYSim > this.Board.SimPixelHeight )
            this.IsToBeRemoved = true;
        if ( this.LocationCenterYSim < 0 )
            this.IsToBeRemoved = true;

        // Set once, on the first Move, from whichever velocity component is non-zero. Example:
        // XChangeSim = -3000 gives 3000.
        if ( this.AmountPerCycleSim == 0 ) {
            if ( this.XChangeSim != 0 )
                this.AmountPerCycleSim = Math.Abs( this.XChangeSim );
            else
                this.AmountPerCycleSim = Math.Abs( this.YChangeSim );
        }
        // Travel for the statistic is the larger axis of the actual displacement, including wind,
        // gravity and magnets. It is divided by 1000 to give display units.
        int XChangeSim = this.LastLocationCenterXSim - this.LocationCenterXSim;
        if ( XChangeSim < 0 )
            XChangeSim = -XChangeSim;
        int YChangeSim = this.LastLocationCenterYSim - this.LocationCenterYSim;
        if ( YChangeSim < 0 )
            YChangeSim = -YChangeSim;
        int LargerDirectionChangeSim = XChangeSim;
        if ( LargerDirectionChangeSim < YChangeSim )
            LargerDirectionChangeSim = YChangeSim;
        if ( this.Board.IsEligibleForAchievementsNonSim ) StatisticSet.RecordStreamTravelDistance( LargerDirectionChangeSim / 1000, this.BlockColor.ColorIndex );

        // Distance is charged at the fixed per-tick amount, not at the actual displacement, so
        // sideways drift does not shorten a stream's life. The energized remainder is clamped at
        // zero.
        this.RemainingDistanceSim -= this.AmountPerCycleSim;
        if ( this.RemainingDistanceEnergizedSim > 0 ) {
            this.RemainingDistanceEnergizedSim -= this.AmountPerCycleSim;
            if ( this.RemainingDistanceEnergizedSim < 0 )
                this.RemainingDistanceEnergizedSim = 0;
        }
        // A remaining distance of exactly 0 survives one more tick; only a negative value ends the
        // stream.
        if ( this.RemainingDistanceSim < 0 ) {
            this.IsToBeRemoved = true;
            return;
        }

        GameBoardTile TileAtCenter = Game.Instance.GetTileAtZenmevelPointSim( this.Board, this.LocationCenterXSim, this.LocationCenterYSim );
        if ( TileAtCenter != null ) {
            if ( TileAtCenter.IsWall ) {
                this.IsToBeRemoved = true;
                return;
            }
        }

        Block Block = Game.Instance.GetBlockAtZenmevelPointSim( this.Board, this.LocationCenterXSim, this.LocationCenterYSim );
        if ( Block == null )
            return;//no block here, fine

        // The color checks run in this order: opposing color, then absorption, then match, then
        // flippers.
        if ( this.Board == null || this.IsToBeRemoved || this.BlockColor == null ) {
            this.IsToBeRemoved = true;
        } else {
            //if we don't explicitly match color below, then at least make sure that we aren't the opposing color to a thing
            if ( Block.BlockColor != null ) {
                // The opposing-color rule applies only to blocks not already in a chain, and only
                // when the board uses opposing colors or the block's ColorIndex is 7 or higher.
                if ( Block.BlockColor == this.BlockColor.OpposingColor 
                    && Block.CurrentChain == null 
                    && ( this.Board.UsesOpposingColors || Block.BlockColor.ColorIndex >= 7 ) 
                    ) {
                    this.IsToBeRemoved = true;
                    return;
                }
            }
            if ( Block.GetBlockAbsorbsColor( this.BlockColor ) ) {
                this.IsToBeRemoved = true;
            } else {
                BlockMatchType MatchType = Block.GetBlockMatchesColor( this.BlockColor );

                // A matching block reacts only if it is unchained or its chain color equals its
                // own color. It also reacts only when the stream crosses its line during this
                // tick. The stream is removed only if EmitStream reports true; otherwise it passes
                // through.
                if ( MatchType != BlockMatchType.NoMatch && ( Block.CurrentChain == null || Block.CurrentChain.ChainColor == Block.BlockColor ) ) {
                    if ( this.DoesThisCollideWithBlockCenterline( Block ) ) {
                        if ( Block.EmitStream( this.Chain, this.BlockColor, false, false, false,
                            UsableItemType.Length, MatchType, this ) )
                            this.IsToBeRemoved = true;
                    }
                } else {
                    switch ( Block.Special ) {
                        // LastHitBySpecial stops the same flipper from flipping the stream again
                        // on consecutive ticks while the stream is still inside it. Hitting a
                        // different flipper clears this guard.
                        case SpecialBlockType.FlipperBig:
                            if ( this.LastHitBySpecial != Block ) {
                                if ( this.DoesThisCollideWithBlockCenterline( Block ) ) {
                                    this.LastHitBySpecial = Block;
                                    this.XChangeSim = -this.XChangeSim;
                                    this.YChangeSim = -this.YChangeSim;
                                    // Speed doubles only on the first flipper a stream hits.
                                    // Distance doubles with it, so the number of remaining ticks
                                    // stays the same. Example: 96000 remaining at 4000 per tick is
                                    // 24 ticks, and 192000 at 8000 per tick is still 24.
                                    if ( !this.SpeedHasBeenFlippered ) {
                                        this.SpeedHasBeenFlippered = true;
                                        this.AmountPerCycleSim *= 2;
                                        this.RemainingDistanceSim *= 2;
                                        this.XChangeSim *= 2;
                                        this.YChangeSim *= 2;
                                    }
                                    Game.Instance.PlaySound( "FlipperBig" );
                                }
                            }
                            break;
                        case SpecialBlockType.FlipperSmall:
                            if ( this.LastHitBySpecial != Block ) {
                                if ( this.DoesThisCollideWithBlockCenterline( Block ) ) {
                                    this.LastHitBySpecial = Block;
                                    int XChange = this.XChangeSim;
                                    int YChange = this.YChangeSim;
                                    if ( !this.SpeedHasBeenFlippered ) {
                                        this.SpeedHasBeenFlippered = true;
                                        this.AmountPerCycleSim *= 2;
                                        this.RemainingDistanceSim *= 2;
                                        XChange = this.XChangeSim * 2;
                                        YChange = this.YChangeSim * 2;
                                    }
                                    // Deflection table. Example, after any doubling: moving right
                                    // (2000,0) becomes (-2000,-2000). Moving down (0,2000) becomes
                                    // (2000,-2000). A same-sign diagonal keeps only its negated Y,
                                    // and an opposite-sign diagonal keeps only its negated X. A
                                    // stream with no velocity stays unchanged.
                                    if ( XChange != 0 && YChange == 0 ) {
                                        this.XChangeSim = -XChange;
                                        this.YChangeSim = -XChange;
                                    } else if ( XChange == 0 && YChange != 0 ) {
                                        this.XChangeSim = YChange;
                                        this.YChangeSim = -YChange;
                                    } else {
                                        if ( XChange > 0 && YChange > 0 || XChange < 0 && YChange < 0 ) {
                                            this.XChangeSim = 0;
                                            this.YChangeSim = -YChange;
                                        } else if ( XChange < 0 && YChange > 0 || XChange > 0 && YChange < 0 ) {
                                            this.XChangeSim = -XChange;
                                            this.YChangeSim = 0;
                                        }
                                    }
                                    Game.Instance.PlaySound( "FlipperSmall" );
                                }
                            }
                            break;
                        case SpecialBlockType.FlipperSmall_Inverse:
                            if ( this.LastHitBySpecial != Block ) {
                                if ( this.DoesThisCollideWithBlockCenterline( Block ) ) {
                                    this.LastHitBySpecial = Block;
                                    int XChange = this.XChangeSim;
                                    int YChange = this.YChangeSim;
                                    if ( !this.SpeedHasBeenFlippered ) {
                                        this.SpeedHasBeenFlippered = true;
                                        this.AmountPerCycleSim *= 2;
                                        this.RemainingDistanceSim *= 2;
                                        XChange = this.XChangeSim * 2;
                                        YChange = this.YChangeSim * 2;
                                    }
                                    // Mirror of the table above. Example: (2000,0) becomes
                                    // (-2000,2000), and (0,2000) becomes (-2000,-2000). A
                                    // same-sign diagonal keeps only its negated X, and an
                                    // opposite-sign diagonal keeps only its negated Y.
                                    if ( XChange != 0 && YChange == 0 ) {
                                        this.XChangeSim = -XChange;
                                        this.YChangeSim = XChange;
                                    } else if ( XChange == 0 && YChange != 0 ) {
                                        this.XChangeSim = -YChange;
                                        this.YChangeSim = -YChange;
                                    } else {
                                        if ( XChange > 0 && YChange > 0 || XChange < 0 && YChange < 0 ) {
                                            this.XChangeSim = -XChange;
                                            this.YChangeSim = 0;
                                        } else if ( XChange < 0 && YChange > 0 || XChange > 0 && YChange < 0 ) {
                                            this.XChangeSim = 0;
                                            this.YChangeSim = -YChange;
                                        }
                                    }
                                    Game.Instance.PlaySound( "FlipperSmall" );
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports whether the stream crossed the block's line during the last tick. The line is the
    /// block's position plus 24000 on whichever axis the stream moved farther along; ties use X.
    /// The block's last and current positions are both used, so a moving block is measured
    /// consistently.
    /// </summary>
    public bool DoesThisCollideWithBlockCenterline( Block Block ) {
        if ( Block == null )
            return false;//if we are doing comparisons with an ingame block rather than a mock one, that block may be missing - in which case this can just bail out

        bool DoingComparisonViaYMovement = Math.Abs( this.LocationCenterYSim - this.LastLocationCenterYSim ) > Math.Abs( this.LocationCenterXSim - this.LastLocationCenterXSim );
        if ( DoingComparisonViaYMovement ) {
            int LastOffsetSim = this.LastLocationCenterYSim - ( Block.LastYSim + 24000 );
            int CurrentOffsetSim = this.LocationCenterYSim - ( Block.YSim + 24000 );
            // A crossing is a sign change between the old and new offsets. Example: the old Y
            // offset is 10000-30000 = -20000 and the new one is 34000-30000 = 4000, which returns
            // true. An old offset of exactly 0 never counts, so a stream resting on the line
            // cannot trigger twice.
            if ( LastOffsetSim < 0 && CurrentOffsetSim >= 0 )
                return true;
            if ( LastOffsetSim > 0 && CurrentOffsetSim <= 0 )
                return true;
        } else {
            int LastOffsetSim = this.LastLocationCenterXSim - ( Block.LastXSim + 24000 );
            int CurrentOffsetSim = this.LocationCenterXSim - ( Block.XSim + 24000 );
            if ( LastOffsetSim < 0 && CurrentOffsetSim >= 0 )
                return true;
            if ( LastOffsetSim > 0 && CurrentOffsetSim <= 0 )
                return true;
        }
        return false;
    }

    public void Render( UnityRenderer R ) {
        R.DrawImageFromCenterPossiblyScaledFromBase( this.BlockColor.streamImage,
            this.LocationCenterXSim / 1000, this.LocationCenterYSim / 1000, UnityEngine.Color.white, this.BlockColor.streamImageShader, this.RotationDegrees );
    }

    /// <summary>
    /// Images shared by all streams. DropStreamTrail uses them for the inverted-score trail and the
    /// energized trail.
    /// </summary>
    public static GameImage imgInverted = null;
    public static GameImage imgEnergized = null;

    /// <summary>
    /// Offsets are in display units. Color and inverted trails are added only while the board holds
    /// 100 streams or fewer, which limits the trail count. Energized trails are added regardless of
    /// that limit.
    /// </summary>
    public void DropStreamTrail( int XOffsetDisp, int YOffsetDisp ) {
        if ( this.Board.Streams.Count <= 100 ) {
            if ( this.BlockColor != null && this.BlockColor.streamImage != null ) {
                BoardStreamTrail Trail = new BoardStreamTrail();
                Trail.TargetXDisp = this.LocationCenterXSim / 1000;
                Trail.TargetYDisp = this.LocationCenterYSim / 1000;
                // This trail starts offset and drifts back to the stream's center. The inverted
                // and energized trails below start at the center and drift outward instead.
                Trail.XDisp = Trail.TargetXDisp + XOffsetDisp;
                Trail.YDisp = Trail.TargetYDisp + YOffsetDisp;
                Trail.RotationDegrees = Configuration.PermanentRandom.Next( 0, 360 );
                // Next(0,100) > 50 is true for 49 of the 100 possible values, so rotation
                // increases slightly less than half the time.
                Trail.IsRotationIncreasing = Configuration.PermanentRandom.Next( 0, 100 ) > 50;
                Trail.Image = this.BlockColor.streamImage;
                Trail.ShaderType = this.BlockColor.streamImageShader;
                this.Board.StreamTrails.Add( Trail );
            }
            if ( this.Chain != null && this.Chain.IsScoreInvertedChain ) {
                BoardStreamTrail Trail = new BoardStreamTrail();
                Trail.XDisp = this.LocationCenterXSim / 1000;
                Trail.YDisp = this.LocationCenterYSim / 1000;
                Trail.TargetXDisp = Trail.XDisp + XOffsetDisp;
                Trail.TargetYDisp = Trail.YDisp + YOffsetDisp;
                Trail.RotationDegrees = Configuration.PermanentRandom.Next( 0, 360 );
                Trail.IsRotationIncreasing = Configuration.PermanentRandom.Next( 0, 100 ) > 50;
                Trail.Image = imgInverted;
                Trail.ShaderType = ShaderType.InverseAdditive;
                this.Board.StreamTrails.Add( Trail );
            }
        }

        if ( this.RemainingDistanceEnergizedSim > 0 ) {
            BoardStreamTrail Trail = new BoardStreamTrail();
            Trail.XDisp = this.LocationCenterXSim / 1000;
            Trail.YDisp = this.LocationCenterYSim / 1000;
            Trail.TargetXDisp = Trail.XDisp + XOffsetDisp;
            Trail.TargetYDisp = Trail.YDisp + YOffsetDisp;
            Trail.RotationDegrees = Configuration.PermanentRandom.Next( 0, 360 );
            Trail.IsRotationIncreasing = Configuration.PermanentRandom.Next( 0, 100 ) > 50;
            Trail.Image = imgEnergized;
            Trail.ShaderType = ShaderType.Additive;
            this.Board.StreamTrails.Add( Trail );
        }
    }
}
public class BoardStreamTrail {
    public int XDisp = 0;
    public int YDisp = 0;
    public float Opacity = 1f;
    public float RotationDegrees = 0f;
    public float Scale = 1f;
    public int TargetXDisp = 0;
    public int TargetYDisp = 0;
    public GameImage Image;
    public bool IsRotationIncreasing = false;
    public ShaderType ShaderType = ShaderType.Additive;

    /// <summary>
    /// Each tick fades the trail by 0.03, so it becomes invisible after about 34 ticks. It steps
    /// one display unit toward its target per axis, covering a 5-unit offset in 5 ticks. Scale
    /// shrinks until it reaches 0.3. Nothing here removes the trail from the board.
    /// </summary>
    public void Move() {
        this.Opacity -= 0.03f;
        if ( !( XDisp == TargetXDisp ) ) {
            if ( XDisp > TargetXDisp )
                XDisp--;
            else
                XDisp++;
        }
        if ( YDisp != TargetYDisp ) {
            if ( YDisp > TargetYDisp )
                YDisp--;
            else
                YDisp++;
        }
        if ( Scale > 0.3f ) Scale -= 0.005f;
    }

    /// <summary>
    /// Rotation advances here, not in Move, so the spin rate follows render calls rather than
    /// simulation ticks. A faded trail neither spins nor draws.
    /// </summary>
    public void Render( UnityRenderer R ) {
        if ( this.Opacity <= 0 )
            return;
        if ( this.IsRotationIncreasing ) {
            this.RotationDegrees++;
            if ( this.RotationDegrees > 360f )
                this.RotationDegrees = 0;
        } else {
            this.RotationDegrees--;
            if ( this.RotationDegrees < 0f )
                this.RotationDegrees = 360f;
        }
        R.DrawImageFromCenterPossiblyScaledFromBase( this.Image,
            this.XDisp, this.YDisp, new UnityEngine.Color( 1, 1, 1, this.Opacity ), this.ShaderType, this.RotationDegrees, this.Scale );
    }
}
public class BoardStreamExplosion {
    public int LocationCenterXSim = 0;
    public int LocationCenterYSim = 0;
    public float Opacity = 1f;
    public float RotationDegrees = 0f;

    public GameImage Image;
    public int XChangeSim = 0;
    public int YChangeSim = 0;
    public GameBoard Board = null;
    public ShaderType ShaderType = ShaderType.Additive;
    public int CurrentFallRate = 0;


    public BoardStreamExplosion( int LocationCenterXSim, int LocationCenterYSim, GameBoard Board, GameImage Image, ShaderType ImageShader ) {
        this.LocationCenterXSim = LocationCenterXSim;
        this.LocationCenterYSim = LocationCenterYSim;
        this.Board = Board;
        this.Image = Image;
        this.ShaderType = ImageShader;
    }

    /// <summary>
    /// The explosion keeps its initial velocity, falls with an accumulating CurrentFallRate, and
    /// fades by 0.02 per tick, so it becomes invisible after about 50 ticks.
    /// </summary>
    public void Move() {
        this.RotationDegrees += Configuration.StreamRotation;
        if ( this.RotationDegrees > 360f )
            this.RotationDegrees = 0;

        this.LocationCenterXSim += this.XChangeSim;
        this.LocationCenterYSim += this.YChangeSim;

        this.CurrentFallRate += Configuration.StreamExplosionFallAccelerationSim;
        this.LocationCenterYSim += this.CurrentFallRate;

        this.Opacity -= 0.02f;
    }

    public void Render( UnityRenderer R ) {
        if ( this.Opacity <= 0 )
            return;
        // With reduced visual stimulation the explosion still moves, but it is never drawn.
        if ( !Game.Instance.GameSettings.ReducedVisualStimulation ) {
            R.DrawImageFromCenterPossiblyScaledFromBase( this.Image,
                this.LocationCenterXSim / 1000, this.LocationCenterYSim / 1000, new UnityEngine.Color( 1, 1, 1, this.Opacity ), this.ShaderType, this.RotationDegrees );
        }
    }
}
public class BoardWinEffect {
    public int LocationCenterXSim = 0;
    public int LocationCenterYSim = 0;
    public int RotationDegrees = 0;
    public GameBoard Board = null;
    public GameImageAnimator Animator = null;

    public BoardWinEffect( int LocationCenterXSim, int LocationCenterYSim, int RotationDegrees, GameBoard Board ) {
        this.LocationCenterXSim = LocationCenterXSim;
        this.LocationCenterYSim = LocationCenterYSim;
        this.RotationDegrees = RotationDegrees;
        this.Board = Board;
        // Each effect takes its own copy of the shared animator, so effects play independently of
        // one another.
        this.Animator = Game.Instance.GlobalAnimators["Misc/WinEffect"].GetCopy( false );
    }

    /// <summary>
    /// Advances the animation and destroys the effect once the animation reaches its end. An effect
    /// without an animator destroys itself on its first Move.
    /// </summary>
    public void Move() {
        if ( this.Animator != null ) {
            this.Animator.SetAnimation();
            if ( this.Animator.HasReachedEnd )
                this.Destroy();
        } else
            this.Destroy();
    }

    public void Render( UnityRenderer R ) {
        if ( this.Animator == null )
            return;
        if ( !Game.Instance.GameSettings.ReducedVisualStimulation ) {
            R.DrawImageFromCenterPossiblyScaledFromBase( this.Animator.CurrentImage,
                this.LocationCenterXSim / 1000, this.LocationCenterYSim / 1000, UnityEngine.Color.white, ShaderType.Additive, this.RotationDegrees );
        }
    }

    /// <summary>
    /// Releases the animator, takes the effect out of Board.WinEffects, and clears Board, so a
    /// second call does nothing.
    /// </summary>
    public void Destroy() {
        if ( this.Animator != null ) {
            this.Animator.Destroy();
            this.Animator = null;
        }
        if ( this.Board != null && this.Board.WinEffects.Contains( this ) )
            this.Board.WinEffects.Remove( this );

        this.Board = null;
    }
}
/// <summary>
/// Floating combo label. It rises, fades in, fires explosions at its corners when fully visible,
/// then fades out and removes itself from the board.
/// </summary>
public class BoardComboText {
    public BlockColor ColorForExplosions = null;

    public int LocationUpperLeftXSim = 0;
    public int LocationUpperLeftYSim = 0;

    public float Alpha = 0f;
    public bool IsFadingIn = true;

    public string Text = "";
    public UnityEngine.Color InnerColor = ColorMath.RoyalBlue;
    public UnityEngine.Color OuterColor = ColorMath.AlmostWhite;

    public GameBoard Board = null;

    public BoardComboText( int LocationUpperLeftXSim, int LocationUpperLeftYSim, string Text, UnityEngine.Color InnerColor, UnityEngine.Color OuterColor, GameBoard Board,
        BlockColor ColorForExplosions ) {
        this.LocationUpperLeftXSim = LocationUpperLeftXSim;
        this.LocationUpperLeftYSim = LocationUpperLeftYSim;
        this.Text = Text;
        this.InnerColor = InnerColor;
        this.OuterColor = OuterColor;
        this.Board = Board;
        this.ColorForExplosions = ColorForExplosions;
        // A null explosion color falls back to the first entry of BlockColor.AllColors, so the
        // corner explosions always have a color.
        if ( this.ColorForExplosions == null )
            this.ColorForExplosions = BlockColor.AllColors[0];
    }

    /// <summary>
    /// Rises 600 sim units per tick. It fades in by 0.012 up to 0.6, which takes 50 ticks, then
    /// fades out by 0.006, which takes 100 ticks.
    /// </summary>
    public void Move() {
        this.LocationUpperLeftYSim -= 600;
        if ( this.IsFadingIn ) {
            this.Alpha += 0.012f;
            if ( this.Alpha >= 0.6f ) {
                this.Alpha = 0.6f;
                this.IsFadingIn = false;
                // Corner explosions happen once, at the moment fade-in ends, and only if a
                // renderer exists to measure the text. Without a renderer the label simply fades
                // out with no explosions.
                if ( this.Board != null && ColorForExplosions != null && GameDisplay.Instance.renderer != null ) {
                    this.Board.ExplodeAtPoint( this.LocationUpperLeftXSim, this.LocationUpperLeftYSim, ColorForExplosions );
                    // The text size comes back in display units and is multiplied by 1000 to place
                    // the right and bottom corners in sim units.
                    ZenmevelSize TextSize = GameDisplay.Instance.renderer.MeasureGUIText( this.Text, FontType.BlackBig, 2 );
                    this.Board.ExplodeAtPoint( this.LocationUpperLeftXSim + ( TextSize.Width * 1000 ), this.LocationUpperLeftYSim, ColorForExplosions );
                    this.Board.ExplodeAtPoint( this.LocationUpperLeftXSim, this.LocationUpperLeftYSim + ( TextSize.Height * 1000 ), ColorForExplosions );
                    this.Board.ExplodeAtPoint( this.LocationUpperLeftXSim + ( TextSize.Width * 1000 ), this.LocationUpperLeftYSim + ( TextSize.Height * 1000 ), ColorForExplosions );
                }
            }
        } else {
            this.Alpha -= 0.006f;
            if ( this.Alpha <= 0 ) {
                this.Alpha = 0;
                this.Destroy();
            }
        }
    }

    public void Render( UnityRenderer R ) {
        if ( !Game.Instance.GameSettings.ReducedVisualStimulation && this.Alpha > 0 ) {
            R.DrawRawTextBorderedPossiblyScaledFromBase( this.Text,
                this.LocationUpperLeftXSim / 1000, this.LocationUpperLeftYSim / 1000,
                ColorMath.FromAlphaAndColor( this.InnerColor, this.Alpha ), ColorMath.FromAlphaAndColor( this.OuterColor, this.Alpha ), FontType.BlackBig );
        }
    }

    /// <summary>
    /// Takes the label out of Board.ComboTexts and clears Board, so a second call does nothing.
    /// </summary>
    public void Destroy() {
        if ( this.Board != null && this.Board.ComboTexts.Contains( this ) )
            this.Board.ComboTexts.Remove( this );

        this.Board = null;
    }
}
public class BoardScoreText {
    public int LocationUpperLeftXSim = 0;
    public int LocationUpperLeftYSim = 0;

    public float Alpha = 0f;
    public bool IsFadingIn = true;

    public string Text = "";
    public UnityEngine.Color InnerColor = ColorMath.RoyalBlue;
    public UnityEngine.Color OuterColor = ColorMath.AlmostWhite;

    public GameBoard Board = null;

    public BoardScoreText( int LocationUpperLeftXSim, int LocationUpperLeftYSim, string Text, UnityEngine.Color InnerColor, UnityEngine.Color OuterColor, GameBoard Board ) {
        this.LocationUpperLeftXSim = LocationUpperLeftXSim;
        this.LocationUpperLeftYSim = LocationUpperLeftYSim;
        this.Text = Text;
        this.InnerColor = InnerColor;
        this.OuterColor = OuterColor;
        this.Board = Board;
    }

    /// <summary>
    /// Rises 1200 sim units per tick, twice as fast as a combo label. It fades in by 0.016 up to
    /// 0.8, which takes 50 ticks, then fades out by 0.008, which takes 100 ticks, and then destroys
    /// itself.
    /// </summary>
    public void Move() {
        this.LocationUpperLeftYSim -= 1200;
        if ( this.IsFadingIn ) {
            this.Alpha += 0.016f;
            if ( this.Alpha >= 0.8f ) {
                this.Alpha = 0.8f;
                this.IsFadingIn = false;
            }
        } else {
            this.Alpha -= 0.008f;
            if ( this.Alpha <= 0 ) {
                this.Alpha = 0;
                this.Destroy();
            }
        }
    }

    public void Render( UnityRenderer R ) {
        if ( !Game.Instance.GameSettings.ReducedVisualStimulation && this.Alpha > 0 ) {
            R.DrawRawTextBorderedPossiblyScaledFromBase( this.Text,
                this.LocationUpperLeftXSim / 1000, this.LocationUpperLeftYSim / 1000,
                ColorMath.FromAlphaAndColor( this.InnerColor, this.Alpha ), ColorMath.FromAlphaAndColor( this.OuterColor, this.Alpha ), FontType.BlackNormal );
        }
    }

    /// <summary>
    /// Takes the text out of Board.ScoreTexts and clears Board, so a second call does nothing.
    /// </summary>
    public void Destroy() {
        if ( this.Board != null && this.Board.ScoreTexts.Contains( this ) )
            this.Board.ScoreTexts.Remove( this );

        this.Board = null;
    }
}

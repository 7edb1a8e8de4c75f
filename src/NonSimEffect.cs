/*
 * Runs one visual effect outside the simulation: an animated image that can wait before showing,
 * fade in and then out, scale toward a target, spin, drift and fall under gravity. Create sets the
 * effect up from a NonSimEffectTypeData entry, which must already be filled in. UpdateNonSim
 * advances the effect by a time step and returns false once it should be removed, and Render draws
 * its current state. Position is kept both as floats and as a rounded integer point. Every move
 * also shifts OffsetFromEntity, and the effect ends if that offset crosses a set threshold.
 */
using System;
using UnityEngine;

public class NonSimEffect {
    public NonSimEffectTypeData TypeData;

    public float AnimatorSpeed = 40;
    public ShaderType Shader = ShaderType.NormalImmuneToDiffuseOffsets;
    public Color DiffuseColor = Color.white;
    public int OffsetAboveForCenter;

    public OtherAnimator Animator;
    public bool MirrorOnXAxis;
    public bool MirrorOnYAxis;
    
    public float RotationDegrees;
    public float RotationSpeed;
    public float DisappearAtRotation;
    public bool UseDisappearAtRotation;

    public float DXPerSecond;
    public float DYPerSecond;

    public bool LoopAnimation;

    public bool NeedsToDieImmediately;

    public float CurrentAlpha = 1.0f;
    public float AlphaFadeInSpeed = 0;
    public float AlphaFadeOutSpeed = 0;
    public float MinimumFadeOutAlpha = 0;
    public float MaximumFadeInAlpha = 1.0f;
    public bool IsFadingIn = true;

    public float RemainingTimeToDelayBeforeShow = 0.0f;

    public float CurrentScale = 1.0f;
    public float TargetScale = 1.0f;
    public float ScaleChangeSpeed = 0;

    /// <summary>
    /// The rounded point used for drawing and the exact float position it comes from. The setters
    /// below keep the two in step.
    /// </summary>
    private ZenmevelPoint currentLocation;
    private Vector2 currentLocationF;

    public Vector2 OffsetFromEntity;
    public bool UseDisappearAtOffsetX;
    public float DisappearAtOffsetX;
    public bool UseDisappearAtOffsetY;
    public float DisappearAtOffsetY;

    public bool NeedsToSkipNextFrame = false;

    public float HueShift = 0f;

    public int EmittingShipID = -1;

    public ZenmevelPoint CurrentLocation {
        get {
            return currentLocation;
        }
    }
    private void SetCurrentLocation( ZenmevelPoint Location ) {
        this.currentLocation = Location;
        this.currentLocationF.x = Location.X;
        this.currentLocationF.y = Location.Y;
    }
    /// <summary>
    /// Rounds each float to the nearest integer, so (10.6, -2.4) becomes (11, -2).
    /// </summary>
    private void SetCurrentLocation( float X, float Y ) {
        this.currentLocationF.x = X;
        this.currentLocationF.y = Y;
        this.currentLocation = ZenmevelPoint.Create( Mathf.RoundToInt( this.currentLocationF.x ), Mathf.RoundToInt( this.currentLocationF.y ) );
    }
    /// <summary>
    /// Moves the float position and OffsetFromEntity by the same amount and re-rounds only this
    /// axis. The offset therefore records the distance travelled, which the disappear-at-offset
    /// checks use.
    /// </summary>
    private void AddToLocationXRelativeOrNormal( float XDiff ) {
        this.currentLocationF.x += XDiff;
        this.OffsetFromEntity.x += XDiff;
        this.currentLocation.X = Mathf.RoundToInt( this.currentLocationF.x );
    }
    private void AddToLocationYRelativeOrNormal( float YDiff ) {
        this.currentLocationF.y += YDiff;
        this.OffsetFromEntity.y += YDiff;
        this.currentLocation.Y = Mathf.RoundToInt( this.currentLocationF.y );
    }

    public DrawFrom DrawFrom = global::DrawFrom.CenterGameUnits;

    public float GravityRate;

    /// <summary>
    /// UpdateNonSim reads this flag when the animator reports its end, so after this call the next
    /// end of the animation finishes the effect.
    /// </summary>
    public void StopLooping() {
        this.LoopAnimation = false;
    }

    #region constructing the data
    /// <summary>
    /// Takes the type data from NonSimEffectTypeData.Lookup, so that table and the type's
    /// ReferenceAnimator must be set before any effect is built. The animator is created here from
    /// the reference animator's base name and images, because it needs the looping flag and speed
    /// when it is created.
    /// </summary>
    private NonSimEffect( NonSimEffectType Type, int OffsetAboveForCenter, float AnimatorSpeed, bool LoopAnimation ) {
        this.AnimatorSpeed = AnimatorSpeed;
        this.TypeData = NonSimEffectTypeData.Lookup[(int)Type];

        this.LoopAnimation = LoopAnimation;
        this.OffsetAboveForCenter = OffsetAboveForCenter;
        
        this.Animator = OtherAnimator.Create(   this.TypeData.ReferenceAnimator.BaseImageName,
                                                this.TypeData.ReferenceAnimator.Images,
                                                this.LoopAnimation,
                                                this.AnimatorSpeed
                                            );
        // Copied from the type so that Render skips drawing once, on the first frame.
        this.NeedsToSkipNextFrame = this.TypeData.SkipsFirstFrame;
    }

    public static NonSimEffect Create(  NonSimEffectType Type,
                                        int OffsetAboveForCenter,
                                        ZenmevelPoint Location,
                                        float DXPerSecond,
                                        float DYPerSecond,
                                        float RotationDegrees,
                                        float RotationSpeed,
                                        Color DiffuseColor,
                                        float AnimatorSpeed,
                                        bool LoopAnimation,
                                        ShaderType Shader,
                                        bool MirrorOnXAxis,
                                        bool MirrorOnYAxis,
                                        float CurrentAlpha,
                                        float AlphaFadeInSpeed,
                                        float AlphaFadeOutSpeed,
                                        float MinimumFadeOutAlpha,
                                        float MaximumFadeInAlpha,
                                        float RemainingTimeToDelayBeforeShow,
                                        float CurrentScale,
                                        float TargetScale,
                                        float ScaleChangeSpeed,
                                        float HueShift,
                                        float GravityRate) {
        // Type, offset, animator speed and looping go to the constructor because the animator is
        // built there. Every other argument is then copied into its field without checks.
        NonSimEffect toReturn = new NonSimEffect( Type, OffsetAboveForCenter, AnimatorSpeed, LoopAnimation );

        toReturn.SetCurrentLocation( Location );
        toReturn.DXPerSecond = DXPerSecond;
        toReturn.DYPerSecond = DYPerSecond;
        toReturn.RotationDegrees = RotationDegrees;
        toReturn.RotationSpeed = RotationSpeed;
        toReturn.DiffuseColor = DiffuseColor;
        toReturn.Shader = Shader;
        toReturn.MirrorOnXAxis = MirrorOnXAxis;
        toReturn.MirrorOnYAxis = MirrorOnYAxis;

        toReturn.CurrentAlpha = CurrentAlpha;
        toReturn.AlphaFadeInSpeed = AlphaFadeInSpeed;
        toReturn.AlphaFadeOutSpeed = AlphaFadeOutSpeed;
        toReturn.MinimumFadeOutAlpha = MinimumFadeOutAlpha;
        toReturn.MaximumFadeInAlpha = MaximumFadeInAlpha;
        
        toReturn.RemainingTimeToDelayBeforeShow = RemainingTimeToDelayBeforeShow;

        toReturn.CurrentScale = CurrentScale;
        toReturn.TargetScale = TargetScale;
        toReturn.ScaleChangeSpeed = ScaleChangeSpeed;

        toReturn.HueShift = HueShift;
        toReturn.GravityRate = GravityRate;

        return toReturn;
    }
    #endregion
    #region updating state
    /// <summary>
    /// Will return false when this object is done and should be disposed of
    /// </summary>
    public bool UpdateNonSim( float EffectiveDeltaTime ) {
        // A set flag removes the effect on the next update without advancing anything.
        if ( this.NeedsToDieImmediately ) {
            return false;
        }

        // While the effect is delayed, only the countdown runs: there is no fading, motion or
        // animation, and Render draws nothing. Time past zero is not carried over, so the frame
        // that ends the delay advances nothing else.
        if ( this.RemainingTimeToDelayBeforeShow > 0.0f ) {
            this.RemainingTimeToDelayBeforeShow -= EffectiveDeltaTime;
            return true;
        }

        // Fade-in stops at MaximumFadeInAlpha and clears IsFadingIn: alpha 0 at speed 2 reaches
        // 0.6 after 0.3 seconds and clamps to the default maximum of 1.0 on the next such step.
        // Fade-out runs only once IsFadingIn is false, and it holds at MinimumFadeOutAlpha rather
        // than ending the effect.
        if ( this.AlphaFadeInSpeed > 0 && this.IsFadingIn == true ) {
            this.CurrentAlpha += this.AlphaFadeInSpeed * EffectiveDeltaTime;
            if ( this.CurrentAlpha >= this.MaximumFadeInAlpha ) {
                this.CurrentAlpha = this.MaximumFadeInAlpha;
                this.IsFadingIn = false;
            }
        } else if ( this.AlphaFadeOutSpeed > 0 && this.IsFadingIn == false ) {
            this.CurrentAlpha -= this.AlphaFadeOutSpeed * EffectiveDeltaTime;
            if ( this.CurrentAlpha <= this.MinimumFadeOutAlpha ) {
                this.CurrentAlpha = this.MinimumFadeOutAlpha;
            }
        }
        // Moves toward TargetScale from either side, snaps to it when it is reached or passed, and
        // then zeroes the speed so scaling stops. Going from 1 toward 2 at speed 4, a 0.3-second
        // step would give 2.2, so the scale snaps to 2.
        if ( this.ScaleChangeSpeed > 0 ) {
            if ( this.TargetScale < this.CurrentScale ) {
                this.CurrentScale -= this.ScaleChangeSpeed * EffectiveDeltaTime;
                if ( this.TargetScale >= this.CurrentScale ) {
                    this.CurrentScale = this.TargetScale;
                    this.ScaleChangeSpeed = 0;
                }
            } else if ( this.TargetScale > this.CurrentScale ) {
                this.CurrentScale += this.ScaleChangeSpeed * EffectiveDeltaTime;
                if ( this.TargetScale <= this.CurrentScale ) {
                    this.CurrentScale = this.TargetScale;
                    this.ScaleChangeSpeed = 0;
                }
            } else {
                this.ScaleChangeSpeed = 0;
            }
        }

        bool rotationLimitHit = false;
        if ( this.RotationSpeed != 0 ) {
            float rotationAmount = this.RotationSpeed * EffectiveDeltaTime;
            if ( this.UseDisappearAtRotation ) {
                // The distance left to DisappearAtRotation in the spin direction, counted across
                // the 360 wrap. Spinning forward from 350 toward 10 gives 20, and spinning
                // backward from 10 toward 350 also gives 20.
                float rotationTillGone = 0;
                if ( this.RotationSpeed > 0 ) {
                    if ( this.DisappearAtRotation < this.RotationDegrees ) {
                        rotationTillGone = 360.0f - this.RotationDegrees + this.DisappearAtRotation;
                    } else {
                        rotationTillGone = this.DisappearAtRotation - this.RotationDegrees;
                    }
                } else {
                    if ( this.DisappearAtRotation < this.RotationDegrees ) {
                        rotationTillGone = this.RotationDegrees - this.DisappearAtRotation;
                    } else {
                        rotationTillGone = this.RotationDegrees + ( 360.0f - this.DisappearAtRotation );
                    }
                }

                // The limit is hit when this step covers that distance. The distance is measured
                // from the angle before this step's rotation is applied.
                if ( Mathf.Abs( rotationAmount ) >= Mathf.Abs( rotationTillGone ) ) {
                    rotationLimitHit = true;
                }
            }

            this.RotationDegrees += rotationAmount;
            // Wraps by one turn: -15 becomes 345 and 370 becomes 10, while exactly 360 is left as
            // it is.
            if ( this.RotationDegrees < 0 ) {
                this.RotationDegrees = 360.0f + this.RotationDegrees;
            }
            if ( this.RotationDegrees > 360.0f ) {
                this.RotationDegrees -= 360.0f;
            }
        }

        // Offsets are captured before moving so the checks below can tell whether this step
        // crossed a threshold.
        float originalOffsetX = this.OffsetFromEntity.x;
        float originalOffsetY = this.OffsetFromEntity.y;

        if ( this.DXPerSecond != 0 || this.DYPerSecond != 0 ) {
            if ( this.DXPerSecond != 0 ) {
                float DX = this.DXPerSecond * EffectiveDeltaTime;
                this.AddToLocationXRelativeOrNormal( DX );
            }
            if ( this.DYPerSecond != 0 ) {
                float DY = this.DYPerSecond * EffectiveDeltaTime;
                this.AddToLocationYRelativeOrNormal( DY );
            }
        }

        // Gravity uses the same path as DY, so falling also counts toward the Y offset threshold.
        if ( this.GravityRate != 0 ) {
            this.AddToLocationYRelativeOrNormal( this.GravityRate * EffectiveDeltaTime );
        }

        bool offsetLimitHit = false;
        // A threshold counts as crossed when the offset moves onto or past it from either side,
        // such as X going from 45 to 52 past 50. An offset that starts exactly on the threshold
        // counts at once.
        if ( this.UseDisappearAtOffsetX ) {
            if ( originalOffsetX <= this.DisappearAtOffsetX && this.OffsetFromEntity.x >= this.DisappearAtOffsetX ) {
                offsetLimitHit = true;
            }
            if ( originalOffsetX >= this.DisappearAtOffsetX && this.OffsetFromEntity.x <= this.DisappearAtOffsetX ) {
                offsetLimitHit = true;
            }
        }
        if ( this.UseDisappearAtOffsetY ) {
            if ( originalOffsetY <= this.DisappearAtOffsetY && this.OffsetFromEntity.y >= this.DisappearAtOffsetY ) {
                offsetLimitHit = true;
            }
            if ( originalOffsetY >= this.DisappearAtOffsetY && this.OffsetFromEntity.y <= this.DisappearAtOffsetY ) {
                offsetLimitHit = true;
            }
        }

        // The animator advances even on a frame where the rotation or offset limit is hit. With
        // UseDisappearAtRotation set, the end of the animation is ignored and the rotation limit
        // decides how long the effect lasts. Otherwise a looping effect clears HasHitEnd and keeps
        // going, and a non-looping one ends.
        this.Animator.UpdateNonSim( EffectiveDeltaTime );
        if ( this.UseDisappearAtRotation == false && this.Animator.Counter.HasHitEnd ) {
            if ( this.LoopAnimation == true ) {
                this.Animator.Counter.HasHitEnd = false;
            } else {
                return false;
            }
        }

        if ( rotationLimitHit || offsetLimitHit ) {
            return false;
        }

        return true;
    }
    #endregion
    #region images and rendering

    public void Render( UnityRenderer R, DrawLayer Layer ) {
        IGameImage image = this.Animator.Image;
        // A true result from CheckIfNeedsToLoad skips the draw this frame. A pending delay also
        // skips it, as does the first-frame skip, which is used up here.
        if ( image.CheckIfNeedsToLoad() ) {
            return;
        }
        if ( this.RemainingTimeToDelayBeforeShow > 0.0f ) {
            return;
        }
        if ( this.NeedsToSkipNextFrame == true ) {
            this.NeedsToSkipNextFrame = false;
            return;
        }

        ShaderType actualShader = this.Shader;
        
        // Alpha is folded into the color only when it is below 1, so a fully opaque effect draws
        // with DiffuseColor unchanged.
        Color finalDiffuse = this.CurrentAlpha < 1.0f ? ColorMath.FromAlphaAndColor( this.DiffuseColor, this.CurrentAlpha ) : this.DiffuseColor;

        switch ( actualShader ) {
            case ShaderType.HSV:
            case ShaderType.HSVAdditive:
                // For the two HSV shaders only, the hue shift is handed to the renderer as state
                // for the next draw.
                R.NextHueShift = this.HueShift;
                break;
        }

        float speedUpForZoom = 1.0f;
        // Grows as zoom falls below 1, so Zoom 0.5 gives 1.5. At Zoom 1 or above the value stays
        // 1.
        if ( Game.Instance.Zoom < 1.0f ) {
            speedUpForZoom += ( ( 1.0f - Game.Instance.Zoom ) * 1.0f );
        }
        // An effect with a scale other than 1 draws at CurrentScale and gets no zoom adjustment.
        // At scale 1, speedUpForZoom is passed in the same argument position instead. Both calls
        // subtract OffsetAboveForCenter from Y.
        if ( this.CurrentScale != 1 ) {
            R.DrawImageScaled( image,   this.CurrentLocation.X,
                                        this.CurrentLocation.Y - this.OffsetAboveForCenter,
                                        finalDiffuse,
                                        actualShader,
                                        this.RotationDegrees,
                                        0, this.CurrentScale,
                                        this.MirrorOnXAxis, this.MirrorOnYAxis, false, this.DrawFrom,
                                        AnchorLocation.Center, Layer );
        } else {
            R.DrawImageScaled(  image,  this.CurrentLocation.X,
                                        this.CurrentLocation.Y - this.OffsetAboveForCenter,
                                        finalDiffuse,
                                        actualShader,
                                        this.RotationDegrees,
                                        0, speedUpForZoom,
                                        this.MirrorOnXAxis, this.MirrorOnYAxis, false, this.DrawFrom,
                                        AnchorLocation.Center, Layer );
        }
    }
    #endregion
}//NonSimEffect

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Use this class any time you need random locations etc. for non-sim effects.  It's got a bunch of utility functions built in.
/// </summary>
public class NonSimEffectSpawningProfile {
  #region Generation parameters
  public NonSimEffectTypeData TypeData;

  public int MinimumXOffset, MaximumXOffset, MinimumYOffset, MaximumYOffset;

  /// <summary>
  /// Some effects will be created with a new random speed chosen between Minimum min and max when they are shown
  /// </summary>
  public float MinimumSpeed, MaximumSpeed;
  /// <summary>
  /// Some effects will be created with a random angle selected between min and max after creation.  These are in DEGREES, not radians.
  /// </summary>
  public int MinAngle = 0, MaxAngle = 360;
  /// <summary>
  /// If this is greater than 1 and there is an emitting ship, the area of that ship's sprite is divided by this to get how many effects
  /// spawn at once (never fewer than 1, never more than 100).  Otherwise a single effect is spawned.
  /// </summary>
  public int CreateExtrasFromBoundingBoxOfEntity = 0;
  public bool SkipWarningsFromExtrasCreationOnBoundingBoxOfEntity = false;
  /// <summary>
  /// If this is on, the effect will choose a random point in the emitting entity's bounding box instead of using the offsets,
  /// and will be scaled down if that box is smaller than the effect's sprite.
  /// </summary>
  public bool FillBoundingBoxOfEntity;
  public int Spacing = 30;
  public bool AllowMirrorOnXAxis = true, AllowMirrorOnYAxis = true;
  public bool AlwaysMirrorOnXAxis, AlwaysMirrorOnYAxis;

  public float MinimumRotation = 0f, MaximumRotation = 360f, MinimumRotationSpeed, MaximumRotationSpeed;

  public Color DiffuseColor = Color.white;

  /// <summary>
  /// How far in front of the emitter, along its direction of movement, the effect is placed.
  /// </summary>
  public int OffsetInFrontOf = 0;
  public int OffsetAboveForCenter = 0;

  public ShaderType Shader = ShaderType.Normal;
  public int FirstFrameToUse = 0;
  public bool LoopAnimation = false;
  public float AnimatorSpeed = 40f;

  public float MinimumStartingAlpha = 1f, MaximumStartingAlpha = 1f;
  public float AlphaFadeInSpeed;
  public float AlphaFadeOutSpeed;
  public float MinimumFadeOutAlpha = 0f, MaximumFadeInAlpha = 1f;
  public float MinimumTimeToDelayBeforeShow, MaximumTimeToDelayBeforeShow;

  public float MinimumStartingScale = 1f, MaximumStartingScale = 1f;
  public float MinimumEndingScale = 1f, MaximumEndingScale = 1f;
  public float ScaleChangeSpeed;

  public bool ShouldStayRelativeToEntity = false;

  /// <summary>
  /// Does this effect go away completely if additive blending is disabled?
  /// </summary>
  public bool ShouldHideWhenAdditiveBlendingDisabled = false;

  /// <summary>
  /// If this is greater than zero, then any calling everything that calls CreateEffect() will only end up creating a new effect
  /// every X seconds
  /// </summary>
  public float SecondsBetweenEmissions = 0f;

  public float HueShift = 0f;
  

  /// <summary>
  /// This will "pull" them downwards -- useful if you're going to create a bunch of fire, or maybe ash, or something
  /// </summary>
  public float GravityRate = 0f;

  public DrawFrom DrawFrom = DrawFrom.CenterGameUnits;


  private NonSimEffectSpawningProfile() { }

  #endregion

  #region Creation

  public static List<NonSimEffect> NewlyCreatedNonSimEffects = new List<NonSimEffect>();

  // The default values are set in the field declaration above


  public void SetRotations( float MinimumRotation, float MaximumRotation, float MinimumRotationSpeed, float MaximumRotationSpeed ) {
    this.MinimumRotation = MinimumRotation;
    this.MaximumRotation = MaximumRotation;
    this.MinimumRotationSpeed = MinimumRotationSpeed;
    this.MaximumRotationSpeed = MaximumRotationSpeed;
  }

  public void SetMovement( float MinimumSpeed, float MaximumSpeed ) {
    this.MinimumSpeed = MinimumSpeed;
    this.MaximumSpeed = MaximumSpeed;
    if ( this.MinimumSpeed < 0f || this.MaximumSpeed < this.MinimumSpeed )
      throw new Exception( "SetMovement invalid value for " + TypeData.Type );
  }
  public void SetMovement( float MinimumSpeed, float MaximumSpeed, int MinAngle, int MaxAngle ) {
    this.MinimumSpeed = MinimumSpeed;
    this.MaximumSpeed = MaximumSpeed;

    this.MinAngle = MinAngle;
    this.MaxAngle = MaxAngle;
    

    if ( this.MinimumSpeed < 0f || this.MaximumSpeed < this.MinimumSpeed )
      throw new Exception( "SetMovement invalid value for " + TypeData.Type );
  }
  public void SetOffsets( int MinimumXOffset, int MaximumXOffset, int MinimumYOffset, int MaximumYOffset ) {
    this.MinimumXOffset = MinimumXOffset;
    this.MaximumXOffset = MaximumXOffset;
    this.MinimumYOffset = MinimumYOffset;
    this.MaximumYOffset = MaximumYOffset;
  }

  public void SetFades( float MinimumStartingAlpha, float MaximumStartingAlpha, float AlphaFadeInSpeed, float AlphaFadeOutSpeed, float MinimumFadeOutAlpha, float MaximumFadeInAlpha ) {
    this.MinimumStartingAlpha = MinimumStartingAlpha;
    this.MaximumStartingAlpha = MaximumStartingAlpha;
    this.AlphaFadeInSpeed = AlphaFadeInSpeed;
    this.AlphaFadeOutSpeed = AlphaFadeOutSpeed;
    this.MinimumFadeOutAlpha = MinimumFadeOutAlpha;
    this.MaximumFadeInAlpha = MaximumFadeInAlpha;
  }

  public void SetDelay( float MinimumTimeToDelayBeforeShow, float MaximumTimeToDelayBeforeShow ) {
    this.MinimumTimeToDelayBeforeShow = MinimumTimeToDelayBeforeShow;
    this.MaximumTimeToDelayBeforeShow = MaximumTimeToDelayBeforeShow;
  }

  public void SetScale( float MinimumStartingScale, float MaximumStartingScale, float MinimumEndingScale, float MaximumEndingScale, float ScaleChangeSpeed ) {
    this.MinimumStartingScale = MinimumStartingScale;
    this.MaximumStartingScale = MaximumStartingScale;
    this.MinimumEndingScale = MinimumEndingScale;
    this.MaximumEndingScale = MaximumEndingScale;
    this.ScaleChangeSpeed = ScaleChangeSpeed;
  }
  public void SetHSVShifts( float HueShift ) {
    this.HueShift = HueShift;
  }

  public static NonSimEffectSpawningProfile Create( NonSimEffectType TypeToSpawn, int OffsetAboveForCenter ) {
    return new NonSimEffectSpawningProfile() { TypeData = NonSimEffectTypeData.Lookup[(int)TypeToSpawn], OffsetAboveForCenter = OffsetAboveForCenter };
  }


  public void CreateEffect( Ship EmittingShip, ZenmevelPoint Location, float EmitterMovementX, float EmitterMovementY, ref float AccumulatedSecondsSinceLastEmisson,
    bool SetRelativePositionFields, bool UseHSV, float NextHSV, float EffectiveDeltaTime ) {
    // The shared static list is emptied on every call, including calls that emit nothing, so
    // callers must read it right after CreateEffect and before the next call.
    NewlyCreatedNonSimEffects.Clear();
    if ( ShouldHideWhenAdditiveBlendingDisabled && Game.Instance.GameSettings.DisableAdditiveBlending )
      return;
    // Emission throttle. The caller keeps the accumulator through the ref parameter. It is reset
    // to 0 instead of being reduced by the interval, so leftover time is dropped. For example,
    // with a 0.5s interval and 0.3s frames, emits happen at 0.6s and again at 1.2s, not every
    // 0.5s.
    if ( this.SecondsBetweenEmissions > 0 ) {
      AccumulatedSecondsSinceLastEmisson += EffectiveDeltaTime;
      if ( AccumulatedSecondsSinceLastEmisson >= this.SecondsBetweenEmissions )
        AccumulatedSecondsSinceLastEmisson = 0;
      else
        return;
    }
    int repeatCount = 1;
    ZenmevelRectangle entityBoundingBox = ZenmevelRectangle.AllZerosInstance;
    // Number of effects is the sprite area divided by this value, clamped to 1..100. For example,
    // a 64x64 sprite divided by 50 gives 4096/50 = 81 effects. A 200x200 sprite divided by 2 gives
    // 20000, which is cut to 100 and warns unless warnings are skipped.
    if ( this.CreateExtrasFromBoundingBoxOfEntity > 1 && EmittingShip != null ) {
      int area = EmittingShip.Design.TypeData.UnlitImage.SpriteWidth * EmittingShip.Design.TypeData.UnlitImage.SpriteHeight; //really the shipstats: EntityBoundingBox.CachedArea; -- but that's much slower to retrieve for a non-interactive use case
      area /= this.CreateExtrasFromBoundingBoxOfEntity;
      if ( area < 1 )
        area = 1;
      if ( area > 100 ) {
        if ( !this.SkipWarningsFromExtrasCreationOnBoundingBoxOfEntity )
          ZenmevelDebugging.TellTheDeveloper( area + " effects tried to spawn of type:" + TypeData.Type + "!" );
        area = 100;
      }
      repeatCount = area;
    }
    for ( int i=0;i<repeatCount;i++ ) {
      // Each pass rolls its own random offset, speed, angle, mirroring, alpha and scale, so
      // repeated effects differ from one another.
      NonSimEffect newEffect = CreateEffectInner( entityBoundingBox, Location, EmitterMovementX, EmitterMovementY, SetRelativePositionFields );
      // -1 marks an effect with no emitting ship.
      newEffect.EmittingShipID = EmittingShip == null ? -1 : EmittingShip.PrimaryKeyID;
      // HSV mode overrides both the shader and the profile's HueShift on every effect in this
      // batch.
      if ( UseHSV ) {
        newEffect.HueShift = NextHSV;
        newEffect.Shader = ShaderType.HSV;
      }
      NewlyCreatedNonSimEffects.Add( newEffect );
    }
  }
    

  private NonSimEffect CreateEffectInner( ZenmevelRectangle EmittingEntityRect, ZenmevelPoint Location, float EmitterMovementX, float EmitterMovementY, bool SetRelativePositionFields ) {
    int XOffsetForThisInstance = 0;
    int YOffsetForThisInstance = 0;
    float ScaleFromAdjustingForTexture = 1f;
    // Both sides of the box must be positive. Otherwise the configured X and Y offsets are used.
    if ( this.FillBoundingBoxOfEntity && EmittingEntityRect.Width > 0 && EmittingEntityRect.Height > 0 ) {
      int newX = Configuration.PermanentRandom.NextInclus( EmittingEntityRect.Left, EmittingEntityRect.Right );
      int newY = Configuration.PermanentRandom.NextInclus( EmittingEntityRect.Top, EmittingEntityRect.Bottom );
      XOffsetForThisInstance = newX - Location.X;
      YOffsetForThisInstance = newY - Location.Y;
      // Shrinks the effect so it is no larger than the box's longest side, with a floor of 0.4.
      // For example, a 32-pixel box and a 128-pixel sprite give 0.25, which is raised to 0.4. A
      // box of 128 or more leaves the scale at 1.
      if ( TypeData.AnimatorSpriteSize > 0 ) {
        int highestAxis = EmittingEntityRect.Width > EmittingEntityRect.Height ? EmittingEntityRect.Width : EmittingEntityRect.Height;
        if ( highestAxis < TypeData.AnimatorSpriteSize )
          ScaleFromAdjustingForTexture = (float)highestAxis / TypeData.AnimatorSpriteSize;
        if ( ScaleFromAdjustingForTexture < 0.4f )
          ScaleFromAdjustingForTexture = 0.4f;
      }
    } else {
      XOffsetForThisInstance = Configuration.PermanentRandom.Next( this.MinimumXOffset, this.MaximumXOffset );
      YOffsetForThisInstance = Configuration.PermanentRandom.Next( this.MinimumYOffset, this.MaximumYOffset );
    }

    // Location is a parameter here, so the offsets only change this method's copy before it is
    // handed to the new effect.
    Location.X += XOffsetForThisInstance;
    Location.Y += YOffsetForThisInstance;

    bool flipX = false;
    bool flipY = false;
    if ( AllowMirrorOnXAxis )
      flipX  = Configuration.PermanentRandom.NextBool();
    if ( AllowMirrorOnYAxis )
      flipY = Configuration.PermanentRandom.NextBool();
    // The Always flags override both the Allow flags and the random roll.
    if ( this.AlwaysMirrorOnXAxis )
      flipX = true;
    if ( this.AlwaysMirrorOnYAxis )
      flipY = true;


    // If both movement components are below OffsetInFrontOfMinSpeed, the emitter counts as too
    // slow, and the forward offset further down is skipped.
    bool foundChosenAngle = false;
    if ( Math.Abs( EmitterMovementX ) < this.OffsetInFrontOfMinSpeed && Math.Abs( EmitterMovementY ) < this.OffsetInFrontOfMinSpeed )
      foundChosenAngle = true;

    // The forward-offset direction uses the real emitter movement. This is read before a
    // stationary emitter gets a random direction below.
    float emitterAngle = (float)Mat.AngleBetweenPointsRadiansDouble( 0, 0, EmitterMovementX, EmitterMovementY );
    float movementSpeed = Configuration.PermanentRandom.NextFloat( MinimumSpeed, MaximumSpeed );
    
    float angle = 0;
    // Zero speed skips all angle work, so the effect gets no velocity.
    if ( movementSpeed > 0 ) {
      // A stationary emitter gets a random one of four axis directions as its base, so the
      // MinAngle..MaxAngle spread does not always start from the same heading.
      if ( EmitterMovementX == 0 && EmitterMovementY == 0 ) {
        if ( Configuration.PermanentRandom.NextBool() ) {
          if ( Configuration.PermanentRandom.NextBool() )
            EmitterMovementX = -1;
          else
            EmitterMovementX = 1;
        } else {
          if ( Configuration.PermanentRandom.NextBool() )
            EmitterMovementY = -1;
          else
            EmitterMovementY = 1;
        }
      }
      angle = (float)Mat.AngleBetweenPointsDegreesDouble( 0, 0, EmitterMovementX, EmitterMovementY );
      // The random spread is added to the emitter's heading in degrees. For example, a heading of
      // 90 with a spread of 0..360 can reach 450, which is wrapped back to 90 before converting to
      // radians.
      angle +=  Configuration.PermanentRandom.NextFloat( MinAngle, MaxAngle );
      while ( angle < 0 )
        angle = 360 + angle;
      while ( angle > 360 )
        angle -= 360;

      angle = (float)Mat.DegreesToRadiansD( angle );
    }
    if ( OffsetInFrontOf != 0 && !foundChosenAngle ) {
      Location.X += Mathf.RoundToInt( OffsetInFrontOf * Mathf.Cos( emitterAngle ) );
      Location.Y += Mathf.RoundToInt( OffsetInFrontOf * Mathf.Sin( emitterAngle ) );
    }
    float speedX = (float)( movementSpeed * Math.Cos( angle ) );
    float speedY = (float)( movementSpeed * Math.Sin( angle ) );

    NonSimEffect effect = NonSimEffect.Create( TypeData.Type, this.OffsetAboveForCenter, Location, speedX, speedY, 
      MinimumRotation == MaximumRotation ? MinimumRotation : Configuration.PermanentRandom.NextFloat( MinimumRotation, MaximumRotation ),
      Configuration.PermanentRandom.NextFloat( MinimumRotationSpeed, MaximumRotationSpeed ), 
      DiffuseColor, AnimatorSpeed, LoopAnimation, Shader, flipX, flipY,
      Configuration.PermanentRandom.NextFloat( this.MinimumStartingAlpha, this.MaximumStartingAlpha ),
      this.AlphaFadeInSpeed,
      this.AlphaFadeOutSpeed,
      this.MinimumFadeOutAlpha, this.MaximumFadeInAlpha,
      Configuration.PermanentRandom.NextFloat( this.MinimumTimeToDelayBeforeShow, this.MaximumTimeToDelayBeforeShow ),
      Configuration.PermanentRandom.NextFloat( this.MinimumStartingScale, this.MaximumStartingScale ) * ScaleFromAdjustingForTexture,
      Configuration.PermanentRandom.NextFloat( this.MinimumEndingScale, this.MaximumEndingScale ) * ScaleFromAdjustingForTexture,
      this.ScaleChangeSpeed, HueShift, this.GravityRate );
    effect.DrawFrom = DrawFrom;

    // A frame of 0 keeps the animator's own starting frame, and nothing happens if there is no
    // animator or counter.
    if ( FirstFrameToUse > 0 && effect.Animator != null && effect.Animator.Counter != null )
      effect.Animator.Counter.Count = FirstFrameToUse;

    // Stores only the random offset, not the forward push, so an effect that follows its entity
    // keeps the same spread around it.
    if ( SetRelativePositionFields ) {
      effect.OffsetFromEntity.x = XOffsetForThisInstance;
      effect.OffsetFromEntity.y = YOffsetForThisInstance;
    }

    // The type's level and the profile's level are both checked. Background wins over
    // PreForeground, and anything else goes to PreCentral.
    if ( TypeData.NonSimEffectLevel == NonSimEffectLevel.Background || this.NonSimEffectLevel == NonSimEffectLevel.Background )
      Game.Instance.NonSimEffectsBackground.Add( effect );
    else if ( TypeData.NonSimEffectLevel == NonSimEffectLevel.PreForeground || this.NonSimEffectLevel == NonSimEffectLevel.PreForeground )
      Game.Instance.NonSimEffectsPreForeground.Add( effect );
    else
      Game.Instance.NonSimEffectsPreCentral.Add( effect );
    return effect;
  }

  /// <summary>
  /// Some effects can't spawn in front of a ship if they were travelling really slow.  Set that speed here
  /// </summary>
  public int OffsetInFrontOfMinSpeed = 5;

  public NonSimEffectLevel NonSimEffectLevel = NonSimEffectLevel.PreCentral;

  #endregion
}

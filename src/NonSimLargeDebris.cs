/*
 * Describes a single piece of debris with a position, velocity, rotation, opacity, whiteness and
 * scale. UpdateNonSim advances all of these once per frame. It is built with the constructor, then
 * set up through chained setters that each return this. UpdateNonSim counts RemainingTimeToLive
 * down and forces it to zero when scale or opacity is used up, or when an attached animator ends.
 * Nothing in this class removes the debris, so the caller reads that field.
 */
using UnityEngine;

public class NonSimLargeDebris {
  public OtherAnimator Animator;
  public IGameImage Img;
  public float CenterX;
  public float CenterY;
  public int ForcedXOffset;
  public int ForcedWidth;
  public bool FlipX;
  public bool FlipY;
  public float RotationDegrees;
  public float RotationSpeed;
  public float Opacity = 1f;
  public float OpacityDegradation;
  public float Whiteness = 1f;
  public float WhitenessDegradation;
  public float Scale = 1f;
  public float ScaleDegradation;
  public float RemainingTimeToLive;

  /// <summary>
  /// direct movement "pull" for the item
  /// </summary>
  public float GravityRate;
  public float VelocityX;
  public float VelocityY;


  public NonSimLargeDebris( IGameImage Img, int CenterX, int CenterY, bool FlipX, bool FlipY, float StartingRotationDegrees, float RotationSpeed,
    float OpacityDegradation, float ScaleDegradation, float TimeToLive ) {
    this.Img = Img;
    this.CenterX = CenterX;
    this.CenterY = CenterY;
    this.FlipX = FlipX;
    this.FlipY = FlipY;
    this.RotationDegrees = StartingRotationDegrees;
    this.RotationSpeed = RotationSpeed;
    this.OpacityDegradation = OpacityDegradation;
    this.ScaleDegradation = ScaleDegradation;
    this.RemainingTimeToLive = TimeToLive;
  }

  public NonSimLargeDebris SetScale( float Scale ) {
    this.Scale = Scale;
    return this;
  }

  public NonSimLargeDebris ForceXOffsetAndWidth( int ForcedXOffset, int ForcedWidth ) {
    this.ForcedXOffset = ForcedXOffset;
    this.ForcedWidth = ForcedWidth;
    return this;
  }

  public NonSimLargeDebris SetOpacity( float Opacity ) {
    this.Opacity = Opacity;
    return this;
  }

  public NonSimLargeDebris SetWhiteness( float Whiteness, float WhitenessDegradation ) {
    this.Whiteness = Whiteness;
    this.WhitenessDegradation = WhitenessDegradation;
    return this;
  }

  /// <summary>
  /// Works on the result of CreateCopy, not on the animator passed in. Img is replaced with that
  /// animator's image, overriding the image given to the constructor.
  /// </summary>
  public NonSimLargeDebris SetOtherAnimator( OtherAnimator Anim ) {
    this.Animator = Anim.CreateCopy();
    this.Img = Animator.Image;
    return this;
  }

  public NonSimLargeDebris SetToFlyOffInAnyDirection( float MovementRate, float GravityRate ) {
    float Angle = (float)Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next( 0, 360 ) );
    VelocityX = MovementRate * Mathf.Cos( Angle );
    VelocityY = MovementRate * Mathf.Sin( Angle );
    this.GravityRate = GravityRate;
    return this;
  }
  public NonSimLargeDebris SetToFlyOffInAnUpwardsDirection( float MovementRate, float GravityRate ) {
    // The random offset from -60 to 60, shifted by -90, gives -150 to -30 degrees. Sine is
    // negative across that range, so VelocityY always starts negative. An offset of 0 gives
    // velocity (0, -MovementRate).
    float Angle = (float)Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next( -60, 60 ) - 90 );
    VelocityX = MovementRate * Mathf.Cos( Angle );
    VelocityY = MovementRate * Mathf.Sin( Angle );
    this.GravityRate = GravityRate;
    return this;
  }
  public NonSimLargeDebris SetToFlyOffInAnUpwardsHalfDirection( float MovementRate, float GravityRate, bool IsLeft ) {
    // When IsLeft is true the range is -150 to -120 degrees, giving negative X and Y. Otherwise it
    // is -60 to -30 degrees, giving positive X and negative Y.
    float Angle = (float)Mat.DegreesToRadiansD( Configuration.PermanentRandom.Next( IsLeft ? -60 : 30, IsLeft ? -30 : 60 ) - 90 );
    VelocityX = MovementRate * Mathf.Cos( Angle );
    VelocityY = MovementRate * Mathf.Sin( Angle );
    this.GravityRate = GravityRate;
    return this;
  }

  /// <summary>
  /// Both values are negated, so gravity pushes VelocityY further in its own direction. With a
  /// start of 10 and acceleration of 5, VelocityY is -15 after one second.
  /// </summary>
  public NonSimLargeDebris SetToRiseSlowly( float StartingMovementRate, float Acceleration ) {
    VelocityX = 0;
    VelocityY = -StartingMovementRate;
    GravityRate = -Acceleration;
    return this;
  }

  public void UpdateNonSim( float EffectiveDeltaTime ) {
    if ( RotationSpeed != 0 )
      RotationDegrees += RotationSpeed * EffectiveDeltaTime;
    if ( OpacityDegradation != 0 )
      Opacity -= OpacityDegradation * EffectiveDeltaTime;
    // This extra fade grows from 0 per second at 0.25 seconds left to 3 per second at zero. At 0.1
    // seconds left it is (0.15 / 0.25) × 3 = 1.8 per second, added on top of OpacityDegradation.
    if ( RemainingTimeToLive < 0.25f ) //fade out regardless, 3 times faster than the simple linear fade
      Opacity -= ( ( 0.25f - RemainingTimeToLive ) / 0.25f ) * 3f * EffectiveDeltaTime;
    if ( WhitenessDegradation != 0 ) {
      Whiteness -= WhitenessDegradation * EffectiveDeltaTime;
      if ( Whiteness < 0 )
        Whiteness = 0;
    }
    if ( ScaleDegradation != 0 )
      Scale -= ScaleDegradation * EffectiveDeltaTime;

    if ( VelocityX != 0 )
      CenterX += VelocityX * EffectiveDeltaTime;
    // Gravity changes VelocityY before Y moves, so the change shows in the same frame. X has no
    // gravity.
    if ( GravityRate != 0 )
      VelocityY += GravityRate * EffectiveDeltaTime;
    if ( VelocityY != 0 )
      CenterY += VelocityY * EffectiveDeltaTime;
    RemainingTimeToLive -= EffectiveDeltaTime;

    // Scale or opacity at zero or below ends the debris's life at once.
    if ( Scale <= 0 )
      RemainingTimeToLive = 0;
    if ( Opacity <= 0 )
      RemainingTimeToLive = 0;

    if ( Animator != null ) {
      Animator.UpdateNonSim( EffectiveDeltaTime );
      Img = Animator.Image;
      if ( Animator.Counter.HasHitEnd )
        RemainingTimeToLive = 0;
    }
  }

  public void Render( UnityRenderer R ) {
    // A non-zero ForcedWidth draws a slice of the image starting at ForcedXOffset, at full sprite
    // height, and ignores Scale. Whiteness fills all three color channels, so 0 draws the image
    // black.
    if ( this.ForcedWidth != 0 )
      R.DrawImage( Img, Mathf.RoundToInt( CenterX ), Mathf.RoundToInt( CenterY ), new Color( Whiteness, Whiteness, Whiteness, Opacity ), ShaderType.Normal, RotationDegrees, 0,
        FlipX, FlipY, ForcedXOffset, 0, ForcedWidth, Img.SpriteWidth, false, UVUseType.ExtendedTiled, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_LargeDebris );
    else
      R.DrawImageScaled( Img, Mathf.RoundToInt( CenterX ), Mathf.RoundToInt( CenterY ), new Color( Whiteness, Whiteness, Whiteness, Opacity ), ShaderType.Normal, RotationDegrees, 0,
        Scale, FlipX, FlipY, false, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_LargeDebris );
  }
}

/*
 * Holds a line of floating text that moves along Y each game frame, expires after a fixed lifetime
 * and draws itself centered on LocationCenter. Instances come only from Create, because the
 * constructor is private. The caller sets LocationCenter, calls UpdateNonSim once per frame until
 * it returns false, and calls Render to draw. The measured text size is worked out lazily on the
 * first render and then reused.
 */
using UnityEngine;


public class NonSimFloatingText {

  public Vector2 LocationCenter;
  public readonly string Text;
  public readonly BitmapFontType FontType;
  public readonly float CharacterSize;
  public Color Color;
  public DrawIn DrawIn = DrawIn.GameUnits;
  private float MovementSpeedY;
  private float TimeToLive;
  private DrawLayer Layer;

  /// <summary>
  /// Text, FontType and CharacterSize are readonly, so the size measured on the first GetSize call
  /// stays valid for the object's whole life.
  /// </summary>
  private ZenmevelSize computedSize = ZenmevelSize.ZeroZeroInstance;
  private bool haveComputedSize = false;

  private NonSimFloatingText( string Text, BitmapFontType FontType, float CharacterSize, float MovementSpeedY, float TimeToLive, DrawLayer Layer ) {
    this.Text = Text;
    this.FontType = FontType;
    this.CharacterSize = CharacterSize;
    this.MovementSpeedY = MovementSpeedY;
    this.TimeToLive = TimeToLive;
    this.Layer = Layer;
  }

  public static NonSimFloatingText Create( string Text, BitmapFontType FontType, float CharacterSize, float MovementSpeedY, float TimeToLive, DrawLayer Layer ) {
    return new NonSimFloatingText( Text, FontType, CharacterSize, MovementSpeedY, TimeToLive, Layer );
  }

  public ZenmevelSize GetSize( UnityRenderer R ) {
    if ( !haveComputedSize ) {
      computedSize = R.MeasureSpriteText( Text, this.FontType, this.CharacterSize );
      haveComputedSize = true;
    }
    return computedSize;
  }

  /// <summary>
  /// Should never return false if no time has passed -- ensures it correctly deletes
  /// </summary>
  public bool UpdateNonSim() {
    // Positive MovementSpeedY lowers the y value, scaled by game delta time. TimeToLive counts
    // down by delta time, and false is returned once it reaches zero or below, which tells the
    // caller the text has expired.
    LocationCenter.y -= MovementSpeedY * World.Instance.GetGameDeltaTime( false );
    TimeToLive -= World.Instance.GetGameDeltaTime( false );
    if ( TimeToLive <= 0 )
      return false;
    return true;
  }

  public void Render( UnityRenderer R ) {
    ZenmevelSize spriteTextSize = this.GetSize( R );
    // The shift by one halves the measured size, so a width of 41 gives 20. Drawing starts at
    // LocationCenter minus half the text's width and height.
    R.DrawSpriteText( this.Text, Mathf.RoundToInt( LocationCenter.x - ( spriteTextSize.Width >> 1 ) ), Mathf.RoundToInt( LocationCenter.y - ( spriteTextSize.Height >> 1 ) ), this.CharacterSize, Color, FontType, SpriteText.Alignment_Type.Center, DrawIn, this.Layer );
  }
}

using UnityEngine;

/// <summary>
/// Value type: every copy is independent, so editing a returned instance never changes another. new
/// ZenmevelGUIContent() alone leaves colours transparent black and BottomImageScale 0, so use
/// GetNextFree for visible defaults.
/// </summary>
public struct ZenmevelGUIContent {
  public string Text;
  public Color TextColor;
  public BitmapFontType TextFont;
  public float TextSize;
  public ZenmevelPoint TextOffset;

  public string SecondaryText;
  public Color SecondaryTextColor;
  public float SecondaryTextSize;
  public BitmapFontType SecondaryTextFont;
  public ZenmevelPoint SecondaryTextOffset;

  public IGameImage BottomImage;
  public Color BottomImageDiffuseColor;
  public ZenmevelPoint BottomImageOffset;
  public float BottomImageScale;

  public Sprite9PartMeshDefinition Style;

  /// <summary>
  /// Returns a fresh value each call; nothing is pooled or shared.
  /// </summary>
  public static ZenmevelGUIContent GetNextFree() {
    ZenmevelGUIContent result = new ZenmevelGUIContent();
    result.Text = string.Empty;
    result.TextColor = ColorMath.White;
    result.TextFont = BitmapFontType.ZektonWhiteBold;
    result.TextSize = 14;
    result.TextOffset = ZenmevelPoint.ZeroZeroPoint;

    // Left null, unlike Text, which starts as string.Empty.
    result.SecondaryText = null;
    result.SecondaryTextColor = ColorMath.AlmostWhite;
    result.SecondaryTextFont = BitmapFontType.ZektonWhiteSmall;
    result.SecondaryTextSize = 12;
    result.SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint;

    result.BottomImage = null;
    result.BottomImageDiffuseColor = ColorMath.White;
    result.BottomImageOffset = ZenmevelPoint.ZeroZeroPoint;
    result.BottomImageScale = 1f;

    result.Style = null;
    return result;
  }

  public static ZenmevelGUIContent GetNextFree( string Text ) {
    ZenmevelGUIContent result = GetNextFree();
    // A null argument is stored as given, replacing the empty default.
    result.Text = Text;
    return result;
  }

  private static readonly System.Collections.Generic.Dictionary<Texture2D, GameImage> imagesByTexture = new System.Collections.Generic.Dictionary<Texture2D, GameImage>();
  /// <summary>
  /// Carries a Unity GUIContent's text and image over, for item delegates that return GUIContent;
  /// each texture is wrapped in a GameImage once.
  /// </summary>
  public static ZenmevelGUIContent GetNextFree( GUIContent Content ) {
    ZenmevelGUIContent result = GetNextFree( Content.text );
    Texture2D texture = Content.image as Texture2D;
    if ( texture != null ) {
      GameImage image;
      if ( !imagesByTexture.TryGetValue( texture, out image ) )
        imagesByTexture[texture] = image = new GameImage( texture );
      result.BottomImage = image;
    }
    return result;
  }
}

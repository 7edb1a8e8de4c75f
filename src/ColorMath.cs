/*
 * Holds the interface's named colours, each built once when the class is first used. It also has
 * helpers that make a colour from 0-255 channels, replace a colour's alpha, darken a colour
 * channel by channel with clamping, and fill a new texture with one colour.
 */
using UnityEngine;

/// <summary>
/// Named colours used across the interface, and small colour helpers. Inner/Outer pairs are a text
/// colour and its darker border.
/// </summary>
public static class ColorMath {
    /// <summary>
    /// FromRGB maps 0-255 onto 0-1, so 25 becomes about 0.098 and 255 becomes 1.
    /// </summary>
    public static readonly Color White = FromRGB( 255, 255, 255 );
    public static readonly Color WhiteHalfA = new Color( 1f, 1f, 1f, 0.5f );
    public static readonly Color WhiteQuarterA = new Color( 1f, 1f, 1f, 0.25f );
    /// <summary>
    /// All channels and alpha are 0, so drawing with it leaves what is underneath unchanged.
    /// </summary>
    public static readonly Color Transparent = new Color( 0f, 0f, 0f, 0f );
    public static readonly Color AlmostWhite = FromRGB( 230, 230, 230 );
    public static readonly Color LightestGray = FromRGB( 235, 235, 235 );
    public static readonly Color ReallyLightGray = FromRGB( 220, 220, 220 );
    public static readonly Color LightGray = FromRGB( 192, 192, 192 );
    public static readonly Color LessDarkGray = FromRGB( 112, 112, 112 );
    public static readonly Color DarkGray = FromRGB( 80, 80, 80 );
    public static readonly Color DarkerGray = FromRGB( 48, 48, 48 );
    public static readonly Color AlmostBlack = FromRGB( 25, 25, 25 );
    public static readonly Color Black = FromRGB( 0, 0, 0 );

    /// <summary>
    /// Same value as DropdownTextColor, but the two are separate fields, so either can change
    /// without the other.
    /// </summary>
    public static readonly Color MenuTextColor = FromRGB( 220, 230, 245 );
    public static readonly Color DropdownTextColor = FromRGB( 220, 230, 245 );

    public static readonly Color Red = FromRGB( 255, 0, 0 );
    public static readonly Color LightestRed = FromRGB( 255, 200, 200 );
    public static readonly Color LightRed = FromRGB( 255, 110, 110 );
    public static readonly Color DarkRed = FromRGB( 139, 0, 0 );
    public static readonly Color DarkerRed = FromRGB( 96, 0, 0 );
    public static readonly Color Pink = FromRGB( 255, 192, 203 );
    public static readonly Color HotPink = FromRGB( 255, 105, 180 );
    public static readonly Color Brown = FromRGB( 165, 42, 42 );

    public static readonly Color LightOrange = FromRGB( 255, 190, 110 );
    public static readonly Color DarkOrange = FromRGB( 255, 140, 0 );
    public static readonly Color FreeButtonOrange = FromRGB( 255, 160, 40 );
    public static readonly Color Gold = FromRGB( 255, 215, 0 );
    public static readonly Color Yellow = FromRGB( 255, 255, 0 );
    public static readonly Color LightYellow = FromRGB( 255, 255, 160 );
    public static readonly Color DarkYellow = FromRGB( 160, 140, 0 );
    public static readonly Color DarkKhaki = FromRGB( 189, 183, 107 );

    public static readonly Color LightGreen = FromRGB( 144, 238, 144 );
    public static readonly Color DarkGreen = FromRGB( 0, 100, 0 );
    public static readonly Color GridLineGreen = FromRGB( 40, 120, 40 );

    public static readonly Color LightBlue = FromRGB( 173, 216, 230 );
    public static readonly Color RoyalBlue = FromRGB( 65, 105, 225 );
    public static readonly Color DarkBlue = FromRGB( 0, 0, 139 );

    public static readonly Color SuccessGreenInner = FromRGB( 130, 255, 130 );
    public static readonly Color SuccessGreenOuter = FromRGB( 0, 90, 0 );
    public static readonly Color FailureRedInner = FromRGB( 255, 90, 90 );
    public static readonly Color FailureRedOuter = FromRGB( 110, 0, 0 );
    public static readonly Color MatchCompleteYellowInner = FromRGB( 255, 230, 90 );
    public static readonly Color MatchCompleteYellowOuter = FromRGB( 120, 90, 0 );

    /// <summary>
    /// Opaque colour from 0-255 channels.
    /// </summary>
    public static Color FromRGB( int R, int G, int B ) {
        // Inputs are not range-checked here, so 300 gives a channel above 1.
        return new Color( R / 255f, G / 255f, B / 255f, 1f );
    }

    /// <summary>
    /// The colour with its alpha replaced by Alpha (0 to 1).
    /// </summary>
    public static Color FromAlphaAndColor( Color Original, float Alpha ) {
        return new Color( Original.r, Original.g, Original.b, Alpha );
    }

    /// <summary>
    /// The colour with its alpha replaced by Alpha (0 to 255).
    /// </summary>
    public static Color FromARGB( int Alpha, Color Original ) {
        // Alpha 128 gives 128 / 255, about 0.502.
        return new Color( Original.r, Original.g, Original.b, Alpha / 255f );
    }

    /// <summary>
    /// Subtracts Offsets scaled by Strength from each colour channel, clamped at 0; alpha is kept.
    /// </summary>
    public static Color SubtractColors( Color Original, Color Offsets, float Strength ) {
        // Example: red 0.5 minus offset 0.4 at Strength 2 gives -0.3, which is clamped to 0. Alpha
        // keeps its original value.
        return new Color( Clamp01( Original.r - Offsets.r * Strength ), Clamp01( Original.g - Offsets.g * Strength ),
            Clamp01( Original.b - Offsets.b * Strength ), Original.a );
    }

    private static float Clamp01( float Value ) {
        // Clamping above 1 matters when Strength or an offset is negative, since the subtraction
        // then brightens the channel.
        return Value < 0f ? 0f : ( Value > 1f ? 1f : Value );
    }

    /// <summary>
    /// A texture of the given size filled with one colour.
    /// </summary>
    public static Texture2D CreateColoredTexture( int Width, int Height, Color FillColor, bool MipMap ) {
        Texture2D texture = new Texture2D( Width, Height, TextureFormat.ARGB32, MipMap );
        // One entry per pixel; SetPixels below fills the texture's base level from it.
        Color[] pixels = new Color[Width * Height];
        for ( int i = 0; i < pixels.Length; i++ )
            pixels[i] = FillColor;
        texture.SetPixels( pixels );
        // Apply sends the pixels to the graphics card; until it is called, SetPixels changes are
        // not used for drawing.
        texture.Apply();
        return texture;
    }
}

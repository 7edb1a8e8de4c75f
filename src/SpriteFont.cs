using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Metrics of one bitmap font. Each BitmapFontType is read from Images/Fonts/&lt;Type&gt;.fnt, a
/// BMFont text descriptor ("info size=", "common lineHeight= scaleW= scaleH=", one "char id= x= y=
/// width= height= xoffset= yoffset= xadvance=" line per glyph, optional "kerning first= second=
/// amount="), drawn from the sheet Images/Fonts/&lt;Type&gt;.png. A type without a descriptor has no
/// font. Sizes here are in the font's own pixels; callers scale by CharacterSize / PixelSize.
/// Inline colour tags "[#rrggbb]" take no room.
/// </summary>
public class SpriteFont {
    public class Glyph {
        public int X, Y, Width, Height, XOffset, YOffset, XAdvance;
    }

    private static readonly SpriteFont[] fonts = new SpriteFont[(int)BitmapFontType.Length];

    public BitmapFontType Type;
    /// <summary>The size the font was drawn at.</summary>
    public float PixelSize = 1f;
    public float LineHeight;
    public float Base;
    public int SheetWidth = 1, SheetHeight = 1;
    public GameImage Image;
    private readonly Dictionary<char, Glyph> glyphs = new Dictionary<char, Glyph>();
    private readonly Dictionary<int, int> kernings = new Dictionary<int, int>();

    public static void Initialize() {
        for ( BitmapFontType type = BitmapFontType.None + 1; type < BitmapFontType.Length; type++ ) {
            fonts[(int)type] = null;
            string descriptor = Configuration.CurrentDirectory + "Images/Fonts/" + type + ".fnt";
            if ( !File.Exists( descriptor ) ) continue;
            try {
                SpriteFont font = new SpriteFont();
                font.Type = type;
                font.Read( File.ReadAllLines( descriptor ) );
                font.Image = Game.Instance.LoadImage( "Fonts/" + type, Math.Max( font.SheetWidth, font.SheetHeight ), CompressionType.None, TextureWrapMode.Clamp );
                font.Image.IsImageNeverToUnload = true;
                fonts[(int)type] = font;
            } catch ( Exception e ) {
                Configuration.WriteToErrorFile( "FontErrors.txt", "Could not read font " + type, e.ToString() );
            }
        }
    }

    /// <summary>Null for a type that has no font.</summary>
    public static SpriteFont GetFont( BitmapFontType Type ) {
        if ( Type <= BitmapFontType.None || Type >= BitmapFontType.Length ) return null;
        return fonts[(int)Type];
    }

    private void Read( string[] Lines ) {
        foreach ( string line in Lines ) {
            Dictionary<string, string> values = ParseLine( line );
            string tag = line.TrimStart().Split( ' ' )[0];
            switch ( tag ) {
                case "info":
                    this.PixelSize = Math.Max( 1, Math.Abs( GetInt( values, "size" ) ) );
                    break;
                case "common":
                    this.LineHeight = GetInt( values, "lineHeight" );
                    this.Base = GetInt( values, "base" );
                    this.SheetWidth = Math.Max( 1, GetInt( values, "scaleW" ) );
                    this.SheetHeight = Math.Max( 1, GetInt( values, "scaleH" ) );
                    break;
                case "char":
                    this.glyphs[(char)GetInt( values, "id" )] = new Glyph {
                        X = GetInt( values, "x" ), Y = GetInt( values, "y" ),
                        Width = GetInt( values, "width" ), Height = GetInt( values, "height" ),
                        XOffset = GetInt( values, "xoffset" ), YOffset = GetInt( values, "yoffset" ),
                        XAdvance = GetInt( values, "xadvance" )
                    };
                    break;
                case "kerning":
                    this.kernings[( GetInt( values, "first" ) << 16 ) | ( GetInt( values, "second" ) & 0xffff )] = GetInt( values, "amount" );
                    break;
            }
        }
        if ( this.LineHeight <= 0 ) this.LineHeight = this.PixelSize;
    }

    private static Dictionary<string, string> ParseLine( string Line ) {
        Dictionary<string, string> values = new Dictionary<string, string>();
        int i = 0;
        while ( i < Line.Length ) {
            int equals = Line.IndexOf( '=', i );
            if ( equals < 0 ) break;
            int keyStart = Line.LastIndexOf( ' ', equals ) + 1;
            string key = Line.Substring( keyStart, equals - keyStart );
            int valueEnd;
            string value;
            if ( equals + 1 < Line.Length && Line[equals + 1] == '"' ) {
                valueEnd = Line.IndexOf( '"', equals + 2 );
                if ( valueEnd < 0 ) valueEnd = Line.Length;
                value = Line.Substring( equals + 2, valueEnd - equals - 2 );
                valueEnd++;
            } else {
                valueEnd = Line.IndexOf( ' ', equals );
                if ( valueEnd < 0 ) valueEnd = Line.Length;
                value = Line.Substring( equals + 1, valueEnd - equals - 1 );
            }
            values[key] = value;
            i = valueEnd;
        }
        return values;
    }

    private static int GetInt( Dictionary<string, string> Values, string Key ) {
        string value;
        int result;
        if ( Values.TryGetValue( Key, out value ) && int.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result ) )
            return result;
        return 0;
    }

    /// <summary>Null for a character the font does not have.</summary>
    public Glyph GetGlyph( char C ) {
        Glyph glyph;
        return this.glyphs.TryGetValue( C, out glyph ) ? glyph : null;
    }

    public int GetKerning( char First, char Second ) {
        int amount;
        return this.kernings.TryGetValue( ( First << 16 ) | Second, out amount ) ? amount : 0;
    }

    /// <summary>Length of a colour tag "[#rrggbb]" starting at Index, or 0 when there is none.</summary>
    public static int GetColorTagLength( string Text, int Index ) {
        if ( Index + 9 > Text.Length || Text[Index] != '[' || Text[Index + 1] != '#' || Text[Index + 8] != ']' ) return 0;
        for ( int i = Index + 2; i < Index + 8; i++ )
            if ( !Uri.IsHexDigit( Text[i] ) ) return 0;
        return 9;
    }

    /// <summary>Advance of one line (no line breaks in it) in font pixels.</summary>
    private float GetLineWidth( string Text, int Start, int End, bool SkipColorTags ) {
        float width = 0;
        char previous = '\0';
        for ( int i = Start; i < End; i++ ) {
            if ( SkipColorTags ) {
                int tag = GetColorTagLength( Text, i );
                if ( tag > 0 ) { i += tag - 1; continue; }
            }
            Glyph glyph = GetGlyph( Text[i] );
            if ( glyph == null ) continue;
            if ( previous != '\0' ) width += GetKerning( previous, Text[i] );
            width += glyph.XAdvance;
            previous = Text[i];
        }
        return width;
    }

    /// <summary>Width of the widest line, scaled; Height gets the scaled height of all lines.</summary>
    public float GetWidthAndHeight( string Text, float CharacterScale, out float Height, bool SkipColorTags ) {
        float widest = 0;
        int lines = 1;
        int start = 0;
        for ( int i = 0; i <= Text.Length; i++ ) {
            if ( i < Text.Length && Text[i] != '\n' ) continue;
            widest = Math.Max( widest, GetLineWidth( Text, start, i, SkipColorTags ) );
            if ( i < Text.Length ) lines++;
            start = i + 1;
        }
        Height = lines * this.LineHeight * CharacterScale;
        return widest * CharacterScale;
    }

    /// <summary>
    /// Breaks the text (in place) at spaces so no line is wider than MaxWidth (scaled pixels); a word
    /// longer than a line is broken where it overflows. Returns the widths as GetWidthAndHeight.
    /// </summary>
    public float GetWidthAndHeightAndWordwrap( ref string Text, float CharacterScale, out float Height, bool SkipColorTags, float MaxWidth ) {
        float maxWidth = CharacterScale > 0 ? MaxWidth / CharacterScale : float.MaxValue;
        StringBuilder result = new StringBuilder( Text.Length + 8 );
        int lineStart = 0;
        int lastSpace = -1;
        for ( int i = 0; i < Text.Length; i++ ) {
            int tag = SkipColorTags ? GetColorTagLength( Text, i ) : 0;
            if ( tag > 0 ) {
                result.Append( Text, i, tag );
                i += tag - 1;
                continue;
            }
            char c = Text[i];
            result.Append( c );
            if ( c == '\n' ) { lineStart = result.Length; lastSpace = -1; continue; }
            if ( c == ' ' ) { lastSpace = result.Length - 1; continue; }
            string line = result.ToString( lineStart, result.Length - lineStart );
            if ( GetLineWidth( line, 0, line.Length, SkipColorTags ) <= maxWidth || result.Length - lineStart <= 1 ) continue;
            if ( lastSpace >= lineStart ) {
                result[lastSpace] = '\n';
                lineStart = lastSpace + 1;
            } else {
                result.Insert( result.Length - 1, '\n' );
                lineStart = result.Length - 1;
            }
            lastSpace = -1;
        }
        Text = result.ToString();
        return GetWidthAndHeight( Text, CharacterScale, out Height, SkipColorTags );
    }
}

/*
 * Turns a string into a Unity mesh of textured quads, using the glyph metrics and sheet of a
 * SpriteFont. The Set methods only store font, size, colour and alignment; SetText, SetPixelToUV,
 * and any setter called with LayoutNow run LayoutText. LayoutText rebuilds the four reused lists
 * and copies them into the mesh. Nothing is drawn until a font is set, because LayoutText needs a
 * font to place glyphs. Calling SetPixelToUV once the sheet texture exists takes the UV ratios
 * from the loaded texture instead of the descriptor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text mesh built from a SpriteFont: one quad per glyph, laid out from the top-left corner at the
/// origin downwards (Unity's Y points up), lines separated by "\n" and aligned against the widest
/// line. "[#rrggbb]" tags recolour the glyphs after them (keeping the alpha of Color). The Set*
/// methods report whether they changed anything and lay the text out again only when asked to.
/// </summary>
public class SpriteText {
    public enum Alignment_Type {
        Left,
        Center,
        Right
    }

    public GameImage fontImage;
    public Mesh mesh;
    /// <summary>
    /// Cleared by SetFont and set by SetPixelToUV, so it shows whether the UVs come from the
    /// current sheet's loaded texture.
    /// </summary>
    public bool hasEverSetPixelToUV;
    /// <summary>Characters the font lacks are left out when set; otherwise they take a space's room.</summary>
    public bool removeUnsupportedCharacters = true;

    private SpriteFont font;
    private BitmapFontType fontType = BitmapFontType.None;
    private string text = string.Empty;
    private float characterSize = 16f;
    private Color color = Color.white;
    private Alignment_Type alignment = Alignment_Type.Left;
    /// <summary>
    /// UV units per sheet pixel; for a sheet 256 pixels wide this is 1/256 = 0.00390625.
    /// </summary>
    private float pixelToUVX = 1f, pixelToUVY = 1f;

    /// <summary>
    /// These lists are kept as fields and cleared at the start of every layout, so each layout
    /// starts from empty lists.
    /// </summary>
    private readonly List<Vector3> vertices = new List<Vector3>();
    private readonly List<Vector2> uvs = new List<Vector2>();
    private readonly List<Color> colors = new List<Color>();
    private readonly List<int> triangles = new List<int>();

    public void EnsureHasBeenStarted() {
        if ( this.mesh == null ) this.mesh = new Mesh();
    }

    public bool SetFont( BitmapFontType Type, bool LayoutNow ) {
        // An unchanged type returns false only when its font actually loaded; a type without a
        // font is looked up again on every call.
        if ( Type == this.fontType && this.font != null ) return false;
        this.fontType = Type;
        this.font = SpriteFont.GetFont( Type );
        this.fontImage = this.font == null ? null : this.font.Image;
        // A new sheet makes ratios taken from an earlier texture stale, so SetPixelToUV has to run
        // again.
        this.hasEverSetPixelToUV = false;
        if ( this.font != null ) {
            this.pixelToUVX = 1f / this.font.SheetWidth;
            this.pixelToUVY = 1f / this.font.SheetHeight;
        }
        if ( LayoutNow ) LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetCharacterSize( float Size, bool LayoutNow ) {
        if ( Size == this.characterSize ) return false;
        this.characterSize = Size;
        if ( LayoutNow ) LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetColor( Color NewColor, bool LayoutNow ) {
        if ( NewColor == this.color ) return false;
        this.color = NewColor;
        if ( LayoutNow ) LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetAlignment( Alignment_Type NewAlignment, bool LayoutNow ) {
        if ( NewAlignment == this.alignment ) return false;
        this.alignment = NewAlignment;
        if ( LayoutNow ) LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>Lays the text out when it differs from the current one; returns whether it did.</summary>
    public bool SetText( string NewText ) {
        // Null becomes empty, so the text is never null, which LayoutText relies on when it reads
        // the length.
        if ( NewText == null ) NewText = string.Empty;
        if ( NewText == this.text ) return false;
        this.text = NewText;
        // Unlike the other setters, a changed text is always laid out at once.
        LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>Takes the pixel-to-UV ratio from the loaded sheet, which may differ from the descriptor's size.</summary>
    public void SetPixelToUV() {
        if ( this.fontImage == null || this.fontImage.Texture == null ) return;
        this.pixelToUVX = 1f / Mathf.Max( 1, this.fontImage.Texture.width );
        this.pixelToUVY = 1f / Mathf.Max( 1, this.fontImage.Texture.height );
        this.hasEverSetPixelToUV = true;
        LayoutText( this.removeUnsupportedCharacters );
    }

    public void LayoutText( bool RemoveUnsupportedCharacters ) {
        EnsureHasBeenStarted();
        this.vertices.Clear();
        this.uvs.Clear();
        this.colors.Clear();
        this.triangles.Clear();
        // Without a font, or with empty text, the lists stay empty and the empty mesh is still
        // assigned below, so old glyphs disappear.
        if ( this.font != null && this.text.Length > 0 ) {
            // A characterSize of 16 on a font drawn at 32 gives a scale of 0.5.
            float scale = this.characterSize / this.font.PixelSize;
            float lineHeight;
            float blockWidth = this.font.GetWidthAndHeight( this.text, scale, out lineHeight, true );
            SpriteFont.Glyph space = this.font.GetGlyph( ' ' );
            Color current = this.color;
            float y = 0;
            int lineStart = 0;
            // Index i equal to the length acts as a final line break, so the last line is laid
            // out; a trailing newline yields an empty line that only moves y down.
            for ( int i = 0; i <= this.text.Length; i++ ) {
                if ( i < this.text.Length && this.text[i] != '\n' ) continue;
                string line = this.text.Substring( lineStart, i - lineStart );
                float lineHeightIgnored;
                float lineWidth = this.font.GetWidthAndHeight( line, scale, out lineHeightIgnored, true );
                float x = 0;
                // With a block width of 100 and a line width of 60, centring starts the line at 20
                // and right alignment at 40.
                if ( this.alignment == Alignment_Type.Center ) x = ( blockWidth - lineWidth ) / 2f;
                else if ( this.alignment == Alignment_Type.Right ) x = blockWidth - lineWidth;
                char previous = '\0';
                for ( int c = 0; c < line.Length; c++ ) {
                    int tag = SpriteFont.GetColorTagLength( line, c );
                    if ( tag > 0 ) {
                        // The tag's colour lasts past the end of the line, because current is not
                        // reset per line.
                        Color tagColor = HexToColor( line.Substring( c + 2, 6 ) );
                        current = new Color( tagColor.r, tagColor.g, tagColor.b, this.color.a );
                        c += tag - 1;
                        continue;
                    }
                    SpriteFont.Glyph glyph = this.font.GetGlyph( line[c] );
                    if ( glyph == null ) {
                        // Kerning is not applied here and previous is left unchanged, so the
                        // glyphs on either side of a missing character are still kerned as a pair.
                        if ( !RemoveUnsupportedCharacters && space != null ) x += space.XAdvance * scale;
                        continue;
                    }
                    if ( previous != '\0' ) x += this.font.GetKerning( previous, line[c] ) * scale;
                    previous = line[c];
                    // Glyphs with no area, such as a space, only advance x.
                    if ( glyph.Width > 0 && glyph.Height > 0 ) AddQuad( glyph, x, y, scale, current );
                    x += glyph.XAdvance * scale;
                }
                y -= this.font.LineHeight * scale;
                lineStart = i + 1;
            }
        }
        // Clearing first stops the new vertex array being checked against triangle indices left
        // over from a longer text.
        this.mesh.Clear();
        this.mesh.vertices = this.vertices.ToArray();
        this.mesh.uv = this.uvs.ToArray();
        this.mesh.colors = this.colors.ToArray();
        this.mesh.triangles = this.triangles.ToArray();
        this.mesh.RecalculateBounds();
    }

    private void AddQuad( SpriteFont.Glyph Glyph, float X, float Y, float Scale, Color QuadColor ) {
        float left = X + Glyph.XOffset * Scale;
        float top = Y - Glyph.YOffset * Scale;
        float right = left + Glyph.Width * Scale;
        float bottom = top - Glyph.Height * Scale;
        float u0 = Glyph.X * this.pixelToUVX;
        float u1 = ( Glyph.X + Glyph.Width ) * this.pixelToUVX;
        // V is flipped because glyph rows count from the top of the sheet; for Y = 0 on any sheet,
        // v0 is 1.
        float v0 = 1f - Glyph.Y * this.pixelToUVY;
        float v1 = 1f - ( Glyph.Y + Glyph.Height ) * this.pixelToUVY;
        int first = this.vertices.Count;
        // Corners top-left, bottom-left, bottom-right, top-right, as in SpriteObject.
        this.vertices.Add( new Vector3( left, top, 0 ) );
        this.vertices.Add( new Vector3( left, bottom, 0 ) );
        this.vertices.Add( new Vector3( right, bottom, 0 ) );
        this.vertices.Add( new Vector3( right, top, 0 ) );
        this.uvs.Add( new Vector2( u0, v0 ) );
        this.uvs.Add( new Vector2( u0, v1 ) );
        this.uvs.Add( new Vector2( u1, v1 ) );
        this.uvs.Add( new Vector2( u1, v0 ) );
        for ( int i = 0; i < 4; i++ ) this.colors.Add( QuadColor );
        // Triangles are top-left, top-right, bottom-left and then top-right, bottom-right,
        // bottom-left, which is clockwise with Y up and so front-facing in Unity.
        this.triangles.Add( first );
        this.triangles.Add( first + 3 );
        this.triangles.Add( first + 1 );
        this.triangles.Add( first + 3 );
        this.triangles.Add( first + 2 );
        this.triangles.Add( first + 1 );
    }

    private static Color HexToColor( string Hex ) {
        // GetColorTagLength has already checked that there are six hex digits; "ff8000" gives r =
        // 1, g = 128/255, about 0.502, and b = 0.
        int value = Convert.ToInt32( Hex, 16 );
        return new Color( ( ( value >> 16 ) & 0xff ) / 255f, ( ( value >> 8 ) & 0xff ) / 255f, ( value & 0xff ) / 255f, 1f );
    }
}

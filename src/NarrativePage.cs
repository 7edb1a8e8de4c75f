/*
 * Describes one page of a narrative sequence: a background image, text typed out over time, a text
 * box placed in coordinates measured from the bottom-left, and opt-out and music settings. Pages
 * are built only by Create or DeserializeFrom, and both end by loading the background image.
 * SerializeTo and DeserializeFrom must write and read the same fields in the same order.
 * RenderPage draws the page and shows only the first NumberOfCharactersToShow characters, a count
 * that NarrativeSceneHandler advances.
 */
using System;
using System.Linq;
using UnityEngine;

public class NarrativePage {
    public string BackgroundImageName = string.Empty;
    public string Text = string.Empty;
    /// <summary>
    /// X and Y are measured from the bottom-left of the screen, and RenderPage converts Y to a
    /// coordinate measured from the top.
    /// </summary>
    public ZenmevelRectangle TextAreaWithXYFromBottomLeft;
    public NarrativeBackgroundBoxStyle TextBackgroundBox;
    public OptOutType OptOutType;
    public string OptOutString = string.Empty;
    public NarrativeGUILayoutStyle GUILayout;
    public MusicTypeData Music;

    public GameImage BackgroundImage;

    #region speech
    public const float SECONDS_PER_CHARACTER = 0.03f;
    public const float TextSize = 14f;
    public const BitmapFontType TextFont = BitmapFontType.ZektonWhiteBoldForParagraphs;

    /// <summary>
    /// Typing state: the time carried toward the next character, the count of characters revealed,
    /// and whether the last render showed the whole text. None of it is serialized.
    /// </summary>
    public float SecondsSinceLastCharacterAdded;
    public int NumberOfCharactersToShow;
    public bool DrewFullTextLastFrame;
    #endregion

    #region constructing the data
    /// <summary>
    /// Private, so pages are built only through Create or DeserializeFrom, and both of those load
    /// the background image.
    /// </summary>
    private NarrativePage() { //private ctor
    }

    public static NarrativePage Create( string BackgroundImageName, string Text, ZenmevelRectangle TextAreaWithXYFromBottomLeft, NarrativeBackgroundBoxStyle TextBackgroundBox, OptOutType OptOutType, NarrativeGUILayoutStyle GUILayout, MusicTypeData Music, string OptOutString = "" ) {
        NarrativePage toReturn = new NarrativePage();
        toReturn.BackgroundImageName = BackgroundImageName;
        toReturn.Text = Text;
        toReturn.TextAreaWithXYFromBottomLeft = TextAreaWithXYFromBottomLeft;
        toReturn.TextBackgroundBox = TextBackgroundBox;
        toReturn.OptOutType = OptOutType;
        toReturn.GUILayout = GUILayout;
        toReturn.Music = Music;
        toReturn.OptOutString = OptOutString;

        toReturn.SetBackgroundImage();

        return toReturn;
    }

    //serialization AND deserialization
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
        // Write order is background name, text, X, Y, Width, Height, box style, opt-out type,
        // layout, music type, then opt-out string. DeserializeFrom reads in exactly this order, so
        // a new field must go into both at the same position.
        Buffer.AddItem( this.BackgroundImageName )
            .AddItem( this.Text )
            .AddItem( this.TextAreaWithXYFromBottomLeft.X )
            .AddItem( this.TextAreaWithXYFromBottomLeft.Y )
            .AddItem( this.TextAreaWithXYFromBottomLeft.Width )
            .AddItem( this.TextAreaWithXYFromBottomLeft.Height )
            .AddItem( (int)this.TextBackgroundBox )
            .AddItem( (int)this.OptOutType )
            .AddItem( (int)this.GUILayout )
            .AddItem( (int)this.Music.Type )
            .AddItem( this.OptOutString )



            
            ;
    }

    public static NarrativePage DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
        NarrativePage toReturn = new NarrativePage();

        toReturn.BackgroundImageName = InputBuffer.ReadString();
        toReturn.Text = InputBuffer.ReadString();
        toReturn.TextAreaWithXYFromBottomLeft.X = InputBuffer.ReadInt32();
        toReturn.TextAreaWithXYFromBottomLeft.Y = InputBuffer.ReadInt32();
        toReturn.TextAreaWithXYFromBottomLeft.Width = InputBuffer.ReadInt32();
        toReturn.TextAreaWithXYFromBottomLeft.Height = InputBuffer.ReadInt32();
        toReturn.TextBackgroundBox = (NarrativeBackgroundBoxStyle)InputBuffer.ReadInt32();
        toReturn.OptOutType = (OptOutType)InputBuffer.ReadInt32();
        toReturn.GUILayout = (NarrativeGUILayoutStyle)InputBuffer.ReadInt32();
        // A music type outside the 17-slot lookup, such as -1 or 40, falls back to MusicType.None
        // instead of throwing.
        int musicTypeIndex = (int)(MusicType)InputBuffer.ReadInt32();
        if ( musicTypeIndex < 0 || musicTypeIndex >= MusicTypeData.Lookup.Length ) {
            musicTypeIndex = (int)MusicType.None;
        }
        toReturn.Music = MusicTypeData.Lookup[musicTypeIndex];
        toReturn.OptOutString = InputBuffer.ReadString();
        
        toReturn.SetBackgroundImage();

        return toReturn;
    }
    #endregion
    #region loading
    private void SetBackgroundImage() {
        // Empty names and names containing a '..' path step are not loaded. BackgroundImage then
        // stays null, and no background is drawn.
        if ( this.BackgroundImageName != string.Empty && !HasParentFolderStep( this.BackgroundImageName ) ) {
            this.BackgroundImage = Game.Instance.LoadImage( "Narrative/" + this.BackgroundImageName, 1920, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
        }
    }

    private static bool HasParentFolderStep( string Name ) {
        // Splits on both slash kinds and trims each piece, so 'a/../b' and 'a\ .. \b' both count
        // as a '..' step, while '..b' does not.
        string[] parts = Name.Split( '/', '\\' );
        for ( int i = 0; i < parts.Length; i++ ) {
            if ( parts[i].Trim() == ".." ) {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region rendering
    public void RenderPage( UnityRenderer R ) {
        // Starts as true and is cleared only when the text is cut short, so a page with empty text
        // reports true.
        this.DrewFullTextLastFrame = true;

        if ( this.BackgroundImage != null ) {
            Game.Instance.DrawSingleWholeScreenBackgroundImage( R, this.BackgroundImage, DrawLayer.PreGUI_FreestandingStuffUnsorted );
        }

        if ( this.Text.Length > 0 ) {
            string str = this.Text;
            // Reveals only a prefix of the text: with 40 characters and a count of 12, just the
            // first 12 are drawn this frame.
            if ( this.NumberOfCharactersToShow < str.Length ) {
                str = str.Substring( 0, this.NumberOfCharactersToShow );
                this.DrewFullTextLastFrame = false;
            }

            Sprite9PartMeshDefinition backgroundBox = null;
            // Only the Normal style draws a box. Any other style leaves backgroundBox null, and
            // the text is drawn without a box.
            switch ( this.TextBackgroundBox ) {
                case NarrativeBackgroundBoxStyle.Normal:
                    backgroundBox = Game.defPanelDark;
                    break;
            }//ended style switch

            int x = this.TextAreaWithXYFromBottomLeft.X;
            // Converts the bottom-based Y to a top-based one: with ActualHeight 1080, Y 100 and
            // Height 200, the box starts at 780.
            int y = Game.Instance.ActualHeight - this.TextAreaWithXYFromBottomLeft.Y - this.TextAreaWithXYFromBottomLeft.Height;
            if ( backgroundBox != null ) {
                R.Draw9PartSprite( backgroundBox, x, y, this.TextAreaWithXYFromBottomLeft.Width, this.TextAreaWithXYFromBottomLeft.Height, true, DrawIn.ScreenUnits, ColorMath.White, DrawLayer.CutsceneGUIAndText );
            }

            string strText = str;
            // Wraps the text to the box width less 20. The text is drawn 10 units in from the left
            // edge, so this leaves a 10-unit margin on each side.
            R.MeasureAndWordWrapSpriteText( ref strText, this.TextAreaWithXYFromBottomLeft.Width - 20, BitmapFontType.ZektonWhiteBoldForParagraphs, TextSize );
            R.DrawSpriteText( strText, x + 10, y + 10, this.TextAreaWithXYFromBottomLeft.Width, this.TextAreaWithXYFromBottomLeft.Height, TextSize, ColorMath.White, BitmapFontType.ZektonWhiteBoldForParagraphs, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, DrawLayer.CutsceneGUIAndText );
        }
    }
    #endregion
}

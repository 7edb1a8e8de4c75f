/*
 * A bleat whose displayed text is the string given to Create, with no icon and no template
 * filling. Wrapped text, ticker width and wrapped height are each computed once through the GUI
 * manager with the shared bleat font settings and then cached.
 */
using Zenmevel.Universal;
using Zenmevel.HotM.ExternalVis;

/// <summary>
/// at the root of this all are IBleat objects, with the idea being that we display them in various ways. These ones 
/// are just plain text.
/// </summary>
public class TextOnlyBleat : IBleat {
    public string Text;
    public float SolarMonth;

    #region Cached values
    private string savedWrappedText;
    /// <summary>
    /// A value of -1 marks "not measured yet"; the widths and heights measured below replace it.
    /// </summary>
    private int savedWidth = -1;
    private int savedHeight = -1;
    #endregion

    private TextOnlyBleat() {
    }


    #region Static helper functions
    public static TextOnlyBleat Create( string Text ) {
        return new TextOnlyBleat(){ Text = Text };
    }
    #endregion

    #region IBleat implementation
    public GameImage GetIcon() {
        return null;
    }

    public string GetUnwrappedText() {
        return this.Text;
    }

    public string GetWrappedText() {
        // The wrapped text is cached on first use, so changing Text afterwards does not change
        // what this returns.
        if (this.savedWrappedText == null) {
            this.savedWrappedText = this.GetUnwrappedText();
            ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer(ref this.savedWrappedText, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE, BleatTypeData.NONRACIAL_BLEAT_WRAPPED_WIDTH);
        }
        return savedWrappedText;
    }

    public int GetUnwrappedWidthForTicker() {
        if (this.savedWidth == -1) {
            string text = GetUnwrappedText();

            ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(text, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE);
            // Unlike RacialBleat, which adds 34 of ticker padding, this uses the raw measured
            // width.
            this.savedWidth = size.Width;
        }

        return savedWidth;
    }

    public int GetWrappedHeight() {
        if ( this.savedHeight == -1 ) {
            // Measures the wrapped text, so this call also runs the wrapping if it has not
            // happened yet.
            string text = GetWrappedText();

            ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(text, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE);
            this.savedHeight = size.Height;
        }

        return savedHeight;
    }
    #endregion
}

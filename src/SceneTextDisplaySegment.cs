/*
 * Holds one piece of scene text that is revealed a character at a time and can also be skipped
 * ahead. Update runs on each tick. It word-wraps and measures the text once, plays the segment's
 * sound once, and shows one more character every MaxDisplaySkip calls, returning true once the
 * whole text is shown. TryAdvance responds to a player skip in three steps: the first call makes
 * the segment visible, the second completes the text, and only the third reports it finished.
 * Reset returns every runtime flag to its initial state so the segment can be played again,
 * including re-measurement.
 */
using UnityEngine;

public class SceneTextDisplaySegment
{
    public string Text;
    public readonly bool ShowsImmediatelyAfterPrior;
    public readonly int MaxDisplaySkip = 1;
    public readonly Color TextInnerColor;
    public readonly Color TextOuterColor;
    public readonly string SoundOnShow;

    /// <summary>
    /// Runtime state. Reset restores all of it except TextSize, which the next measurement
    /// overwrites.
    /// </summary>
    public bool CurrentIsVisible;
    public int CurrentCharactersDisplayed = 0, CurrentCharactersDisplaySkip = 0;
    public ZenmevelSize TextSize;
    public bool HasSetSize;
    public bool HasPlayedSound;

    public SceneTextDisplaySegment(string Text, bool ShowsImmediatelyAfterPrior, int MaxDisplaySkip, string TextBorderColorName, string SoundOnShow ) 
    {
        this.Text = Text;
        this.ShowsImmediatelyAfterPrior = ShowsImmediatelyAfterPrior;
        this.MaxDisplaySkip = MaxDisplaySkip;
        this.SoundOnShow = SoundOnShow;
        // "darkred" selects the red pair. Any other name, null included, gets the gray pair.
        switch ( TextBorderColorName )
        {
            case "darkred":
                this.TextInnerColor = ColorMath.LightestRed;
                this.TextOuterColor = ColorMath.DarkerRed;
                break;
            default:
                this.TextInnerColor = ColorMath.LightestGray;
                this.TextOuterColor = ColorMath.DarkerGray;
                break;
        }
    }

    public bool Update(BitmapFontType TextFont, int Width)
    {
        EnsureHasSetSize( TextFont, Width );
        if ( !HasPlayedSound )
        {
            // An empty sound name skips playback. HasPlayedSound is set either way, so the check
            // happens only on the first call.
            if ( this.SoundOnShow != string.Empty )
                Game.Instance.PlaySound( this.SoundOnShow, SoundType.GeneralSound );
            HasPlayedSound = true;
        }

        CurrentCharactersDisplaySkip++;
        // Worked example: with MaxDisplaySkip 3, characters appear on calls 3, 6 and 9. A value of
        // 1 or less reveals one character per call.
        if ( CurrentCharactersDisplaySkip >= MaxDisplaySkip )
        {
            CurrentCharactersDisplaySkip = 0;
            CurrentCharactersDisplayed++;
        }

        // Text.Length is read after wrapping, so any characters the wrap added also count toward
        // completion.
        return CurrentCharactersDisplayed >= Text.Length;
    }

    public void EnsureHasSetSize(BitmapFontType TextFont, int Width)
    {
        if ( !HasSetSize)
        {
            HasSetSize = true;

            // Text is passed by ref, so it is replaced with the wrapped text; HasSetSize keeps the
            // wrap from being applied twice.
            TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref Text, Width, TextFont, 14f );
        }
    }

    public bool TryAdvance()
    {
        if ( !this.CurrentIsVisible )
        {
            this.CurrentIsVisible = true;
            return false;
        }

        if ( this.CurrentCharactersDisplayed < this.Text.Length )
        {
            this.CurrentCharactersDisplayed = this.Text.Length;
            return false;
        }

        return true;
    }

    public void Reset()
    {
        this.CurrentIsVisible = false;
        this.CurrentCharactersDisplayed = 0;
        this.CurrentCharactersDisplaySkip = 0;
        this.HasSetSize = false;
        this.HasPlayedSound = false;
    }
}

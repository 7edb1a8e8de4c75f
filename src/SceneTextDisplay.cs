/*
 * A text box made of segments revealed in order. CurrentMinSegmentShow is the first segment still
 * shown: earlier segments are hidden. It moves forward when a visible segment that does not chain
 * to its predecessor comes after it. Update reveals segments one by one, stopping at the first one
 * not fully read. Render sizes a background panel over the shown run and draws each visible
 * segment's revealed prefix, stacked downward.
 */
using System;
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;
using System.Security.Cryptography;

public class SceneTextDisplay
{
	public readonly List<SceneTextDisplaySegment> Segments;
	public readonly BitmapFontType TextFont;
    public readonly int Width;
    public readonly int LocationX;
    public readonly int LocationY;
    public readonly bool ShowBackground;

    /// <summary>
    /// Index of the first segment still shown; Reset returns it to 0.
    /// </summary>
    public int CurrentMinSegmentShow = 0;

    public SceneTextDisplay(List<SceneTextDisplaySegment> Segments, BitmapFontType TextFont, int Width, int LocationX, int LocationY, bool ShowBackground)
    {
        this.Segments = Segments;
        this.TextFont = TextFont;
        this.Width = Width;
        this.LocationX = LocationX;
        this.LocationY = LocationY;
        this.ShowBackground = ShowBackground;
    }

    /// <summary>
    /// Set only by the second constructor; the first leaves Height at 0 and IsCreditsScroll false.
    /// </summary>
    public readonly int Height;
    public readonly bool IsCreditsScroll;
    /// <summary>
    /// Form read from Scene files, which name a GUI font; the text is drawn in the bitmap font
    /// Cutscene files default to.
    /// </summary>
    public SceneTextDisplay(List<SceneTextDisplaySegment> Segments, FontType GUIFont, int Width, int Height, int LocationX, int LocationY, bool ShowBackground, bool IsCreditsScroll)
        : this(Segments, BitmapFontType.ZektonWhiteBold, Width, LocationX, LocationY, ShowBackground)
    {
        this.Height = Height;
        this.IsCreditsScroll = IsCreditsScroll;
    }

    public void Update() {
        int Index = 0;
        foreach ( SceneTextDisplaySegment DisplaySegment in this.Segments ) {
            // Segments before CurrentMinSegmentShow are skipped.
            if ( this.CurrentMinSegmentShow > Index ) {

            }
            else {
                if ( !DisplaySegment.CurrentIsVisible ) {
                    // A hidden segment becomes visible only at CurrentMinSegmentShow or when it
                    // chains to the prior one; otherwise the walk stops here.
                    if ( Index <= this.CurrentMinSegmentShow || DisplaySegment.ShowsImmediatelyAfterPrior )
                        DisplaySegment.CurrentIsVisible = true;
                    else
                        break;
                }
                // A visible, unchained segment past the current start becomes the new start,
                // hiding all earlier segments.
                if ( DisplaySegment.CurrentIsVisible && !DisplaySegment.ShowsImmediatelyAfterPrior && this.CurrentMinSegmentShow < Index )
                    this.CurrentMinSegmentShow = Index;


                // Reveal stops at the first segment that has not been fully read.
                bool DidFullyReadThisSegment = DisplaySegment.Update(this.TextFont, this.Width);
                if ( !DidFullyReadThisSegment )
                    break;
            }
            Index++;
        }
    }

    /// <summary>
    /// Asks each segment in order and returns false at the first one that refuses.
    /// </summary>
    public bool TryAdvance()
    {
        int Index = 0;
        foreach ( SceneTextDisplaySegment DisplaySegment in this.Segments ) {
            if ( Index > this.CurrentMinSegmentShow )
                Index = this.CurrentMinSegmentShow;
            bool DidFullyReadThisSegment = DisplaySegment.TryAdvance();
            if ( !DidFullyReadThisSegment )
                return false;

            Index++;
        }
        return true;
    }

    public void Reset()
    {
        this.CurrentMinSegmentShow = 0;
        foreach ( SceneTextDisplaySegment DisplaySegment in this.Segments ) {
            DisplaySegment.Reset();
        }
    }

	public void Render(UnityRenderer R){
        int XOffsetToUse = LocationX;
        int YOffsetToUse = LocationY;

        // The panel covers segments from CurrentMinSegmentShow through any chained ones after it.
        // Its width is the widest of them plus 10, and its height is the sum of theirs.
        if ( this.ShowBackground ) {
            int LargestWidth = 0;
            int Height = 0;

            int Index = 0;
            foreach ( SceneTextDisplaySegment DisplaySegment in this.Segments ) {
                if ( this.CurrentMinSegmentShow > Index ) {
                }
                else {
                    if ( this.CurrentMinSegmentShow < Index && !DisplaySegment.ShowsImmediatelyAfterPrior ) 
                        break;

                    DisplaySegment.EnsureHasSetSize( this.TextFont, this.Width );
                    if ( DisplaySegment.TextSize.Width > LargestWidth )
                        LargestWidth = DisplaySegment.TextSize.Width;
                    Height += DisplaySegment.TextSize.Height;
                }
                Index++;
            }

            R.Draw9PartSprite(Game.defPanelTextWhite, XOffsetToUse, YOffsetToUse, LargestWidth + 10, Height, true, DrawIn.ScreenUnits, ColorMath.White, DrawLayer.CutsceneGUIAndText);
        }

        int DebugI = 0;
        foreach ( SceneTextDisplaySegment DisplaySegment in this.Segments ) {
            DebugI++;
            if ( DisplaySegment.CurrentIsVisible ) {
                // DebugI - 1 is this segment's index; segments before the start are hidden.
                if ( this.CurrentMinSegmentShow > (DebugI - 1) ) {
                    
                }
                else
                if ( DisplaySegment.CurrentCharactersDisplayed > 0 ) {
                    // Draws the whole text once all characters are revealed, otherwise the
                    // revealed prefix. Y advances only for segments that were drawn.
                    R.DrawSpriteText(DisplaySegment.CurrentCharactersDisplayed >= DisplaySegment.Text.Length ? DisplaySegment.Text : DisplaySegment.Text.Substring(0, DisplaySegment.CurrentCharactersDisplayed), XOffsetToUse, YOffsetToUse,
                        14f, DisplaySegment.TextInnerColor, TextFont, DrawIn.ScreenUnits, DrawLayer.CutsceneGUIAndText);
                    YOffsetToUse += DisplaySegment.TextSize.Height;
                }
            }
        }

	}
}

/*
 * Holds one cutscene step: its theme, music override, auto-advance time, theme offset, and the
 * text and sprite displays drawn during it. Its methods fan each call out to those displays.
 * Cutscene calls Reset with preloading on Start and without it on End, calls Update each tick, and
 * asks TryAdvance before moving on.
 */
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;
using System.Security.Cryptography;

public class SceneSegment
{
    public readonly GameTheme Theme;
    public readonly string OverrideMusicTrackName;
    /// <summary>
    /// Negative when the file gives no auto-advance time.
    /// </summary>
    public readonly float SecondsUntilAutoAdvance;
    public readonly int ThemeOffsetX;
    public readonly int ThemeOffsetY;
    public readonly bool JumpToThemeOffset;

    public readonly List<SceneTextDisplay> TextDisplays = new List<SceneTextDisplay>();
    public readonly List<SceneSpriteDisplay> SpriteDisplays = new List<SceneSpriteDisplay>();

    public SceneSegment(GameTheme Theme, string OverrideMusicTrackName, float SecondsUntilAutoAdvance, int ThemeOffsetX, int ThemeOffsetY, bool JumpToThemeOffset)
    {
        this.Theme = Theme;
        this.OverrideMusicTrackName = OverrideMusicTrackName;
        this.SecondsUntilAutoAdvance = SecondsUntilAutoAdvance;
        this.ThemeOffsetX = ThemeOffsetX;
        this.ThemeOffsetY = ThemeOffsetY;
        this.JumpToThemeOffset = JumpToThemeOffset;
    }

    public void Update()
    {
        foreach ( SceneTextDisplay Display in this.TextDisplays ) {
            Display.Update();
        }
    }

    /// <summary>
    /// Calls every text display even after one refuses, so each gets its advance call. The result
    /// is true only if all agree, and true for a segment with no text.
    /// </summary>
    public bool TryAdvance()
    {
        bool ToReturn = true;
        foreach ( SceneTextDisplay Display in this.TextDisplays ) {
            if ( !Display.TryAdvance() )
                ToReturn = false;
        }
        return ToReturn;
    }

    /// <summary>
    /// Text state is always reset; theme and sprite images are loaded only when ShouldPreload is
    /// true.
    /// </summary>
    public void Reset( bool ShouldPreload)
    {
        foreach ( SceneTextDisplay Display in this.TextDisplays ) {
            Display.Reset();
        }

        if ( ShouldPreload ) {
            if ( this.Theme != null )
                this.Theme.LoadThemeImages(true);

            foreach ( SceneSpriteDisplay Display in this.SpriteDisplays ) {
                Display.PreloadImages();
            }
        }
    }

    public void ClearTransitionalData()
    {
        foreach ( SceneSpriteDisplay Display in this.SpriteDisplays ) {
            Display.ClearTransitionalData();
        }
    }
}

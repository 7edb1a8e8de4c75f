/*
 * Loads, edits, saves and draws a layered scene backdrop stored in a per-folder Themes directory.
 * ResetThemesList builds the static registry of themes from the subfolders, constructing each with
 * only its icon. The first call to LoadDetailsIfNotAlreadyLoaded, reached through the
 * image-loading, update and count methods, reads theme.dat; LoadDetailsFromLines then turns its
 * colon-keyed lines into six background tiles, layers and sprites, and gathers their images into
 * ThemeImages for queued loading. Each frame Update animates layers once images are ready,
 * UpdateWeather steps the weather, Render draws lower layers, the possibly shaken background,
 * upper layers and the running cutscene, and RenderWeather draws precipitation through animators
 * shared by all themes. Save writes the current state back in the same line format as version 3.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Ionic.Zip;

using UnityEngine;

public class GameTheme
{
    public const int THEME_WIDTH = 1280;
    public const int THEME_HEIGHT = 768;
    public const int THEME_MIN_WIDTH = 800;
    public const int THEME_MIN_HEIGHT = 600;
    public const int THEME_ICON_WIDTH = 180;
    public const int THEME_ICON_HEIGHT = 48;

    /// <summary>
    /// Folder name under Themes/; used as the path component for every file of the theme and as the
    /// key in ThemeDictionary.
    /// </summary>
    public string ThemeFolder;
    /// <summary>
    /// Order matters twice: Render draws layers in list order within each pass, and a saved sprite
    /// line names its layer by position in this list, resolved against the Layer lines read earlier
    /// in the same file.
    /// </summary>
    public List<GameThemeLayer> Layers = new List<GameThemeLayer>();
    /// <summary>
    /// Set by ResetThemesList: true when the folder holds theme.dat, forced false for the
    /// title-menu folder; it decides whether the theme goes into InGameThemeList or
    /// NonInGameThemeList.
    /// </summary>
    public bool IsIngame = true;
    /// <summary>
    /// Full paths built in the constructor; HasMusic and HasDireMusic record whether these files
    /// exist, checked once on the first details load.
    /// </summary>
    public string MusicFilename;
    public string DireMusicFilename;

    /// <summary>
    /// Alignment chooses the fixed X and Y shift Render applies when no scene is running; Weather
    /// picks which animator UpdateWeather and RenderWeather drive.
    /// </summary>
    public Alignment Alignment;
    public SceneWeatherType Weather;
    /// <summary>
    /// Chosen by Randomize from Weather and reset to Down by Reset; PrecipitationDrift ranges from
    /// -4 to 4 and is passed to the snow, sparkle, water and AI-war animators, while rain always
    /// gets 0.
    /// </summary>
    public PrecipitationDirection PrecipitationDirection;
    public int PrecipitationDrift;

    /// <summary>
    /// The six tiles form a grid three wide and two high, drawn by RenderBG at X offsets 0, 512 and
    /// 1024 and Y offsets 0 and 512 before alignment; every draw checks for null, so a tile may be
    /// null, for example before details are loaded.
    /// </summary>
    public GameImage BackgroundUpperLeft;
    public GameImage BackgroundUpperCenter;
    public GameImage BackgroundUpperRight;
    public GameImage BackgroundLowerLeft;
    public GameImage BackgroundLowerCenter;
    public GameImage BackgroundLowerRight;
    /// <summary>
    /// Loaded eagerly in the constructor, so the theme list can show icons without reading
    /// theme.dat.
    /// </summary>
    public GameImage Icon;
    /// <summary>
    /// True only for the three folder names in the static list below, compared by exact,
    /// case-sensitive string match.
    /// </summary>
    public bool IsHiddenUntilFoundInAdventureMode;
    /// <summary>
    /// Rebuilt by FillThemeImages; holds the six background tiles even when they are null, followed
    /// by each sprite's non-null images, so every consumer checks entries for null.
    /// </summary>
    public List<GameImage> ThemeImages = new List<GameImage>();
    public bool HasMusic;
    public bool HasDireMusic;
    /// <summary>
    /// HeatGlow alpha, moved between 0.35 and 0.6 by UpdateWeather; the starting 1.0 is clamped to
    /// 0.6 on the first update, which also turns the direction downward.
    /// </summary>
    public float WeatherAlphaOffset = 1.0f;
    public bool WeatherOffsetIsUp = true;

    /// <summary>
    /// Set before theme.dat is read, so a missing file or a failed read is never retried by
    /// LoadDetailsIfNotAlreadyLoaded.
    /// </summary>
    private bool hasLoadedDetails = false;
    /// <summary>
    /// Raw theme.dat lines from the first load, kept so LoadOrReload can reparse without touching
    /// the disk; stays null when the file was missing.
    /// </summary>
    private string[] loadedLines;

    /// <summary>
    /// Private, so only code in this class creates themes. Only the icon and music paths are
    /// resolved here; layers, sprites and background tiles wait for the one-time details load.
    /// </summary>
    private GameTheme( string ThemeFolder )
    {
        this.ThemeFolder = ThemeFolder;

        string RelativePath = "Themes/" + ThemeFolder + "/";
        this.Icon = Cutscene.LoadImageRaw( RelativePath + "Icon", 32, TextureWrapMode.Clamp );
        this.MusicFilename = Configuration.CurrentDirectory + RelativePath + "Music.ogg";
        this.DireMusicFilename = Configuration.CurrentDirectory + RelativePath + "MusicDire.ogg";

        this.IsHiddenUntilFoundInAdventureMode = ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode.Contains( ThemeFolder );
    }

    /// <summary>
    /// The array only supplies the list's starting contents; lookups go through the list's
    /// Contains.
    /// </summary>
    private static readonly string[] ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode_Array = new string[] { "AIWar", "LavaFlat", "LastArea" };
    private static readonly List<string> ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode = new List<string>( ThemeFoldersThatShouldNotShowUnlessDiscoveredInAdventureMode_Array );

    /// <summary>
    /// Clears what a theme.dat parse rebuilds; the background tile fields and music flags are left
    /// alone, since LoadDetailsFromLines reassigns the tiles right after calling this.
    /// </summary>
    public void Reset()
    {
        this.Layers.Clear();
        this.PrecipitationDrift = 0;
        this.PrecipitationDirection = PrecipitationDirection.Down;
        this.Alignment = Alignment.Center;
        this.Weather = SceneWeatherType.None;
        this.ThemeImages.Clear();
    }

    /// <summary>
    /// Most other members call this first, so details load lazily on the first image query, update
    /// or image load. Music existence is checked even when theme.dat is missing; in that case
    /// LoadDetailsFromLines never runs, leaving the background tiles null and ThemeImages empty.
    /// </summary>
    public void LoadDetailsIfNotAlreadyLoaded()
    {
        if ( this.hasLoadedDetails )
            return;
        this.hasLoadedDetails = true;

        this.HasMusic = File.Exists( this.MusicFilename );
        this.HasDireMusic = File.Exists( this.DireMusicFilename );

        string ThemeFile = Configuration.CurrentDirectory + "Themes/" + ThemeFolder + "/theme.dat";
        if ( !File.Exists( ThemeFile ) )
        {
            return;
        }

        this.loadedLines = File.ReadAllLines( ThemeFile );

        this.LoadDetailsFromLines( loadedLines );
    }

    /// <summary>
    /// Reparses the lines cached at first load, not the current file on disk, for example after
    /// Cutscene.ThemeShouldUseStaticBackground changes which tiles and layers apply. When nothing
    /// is cached it falls back to the one-time load, which returns at once if an earlier attempt
    /// already ran.
    /// </summary>
    public void LoadOrReload()
    {
        if ( this.hasLoadedDetails && this.loadedLines != null )
            this.LoadDetailsFromLines( this.loadedLines );
        else
            this.LoadDetailsIfNotAlreadyLoaded();
    }

    /// <summary>
    /// Parses lines of the form Key:Value in file order. Each line is split on ':' and only the
    /// first two parts are read, so a line with no colon, a blank one included, throws, and
    /// anything after a second colon is dropped; Save replaces colons in names with hyphens for
    /// this reason. A Version line must precede the Layer and Sprite lines it affects, because
    /// Version starts at 0 and is read as lines go by.
    /// </summary>
    public void LoadDetailsFromLines( string[] Lines )
    {
        // Reset comes first so that reparsing cached lines starts from empty Layers and
        // ThemeImages rather than adding to the previous parse.
        this.Reset();
        string RelativePath = "Themes/" + ThemeFolder + "/";
        // Static mode swaps in the StaticBackground tiles and, further down, ignores every Layer
        // and Sprite line.
        if ( Cutscene.ThemeShouldUseStaticBackground )
        {
            this.BackgroundUpperLeft = Cutscene.LoadImageRaw( RelativePath + "StaticBackgroundUpperLeft", 32, TextureWrapMode.Clamp );
            this.BackgroundUpperCenter = Cutscene.LoadImageRaw( RelativePath + "StaticBackgroundUpperCenter", 32, TextureWrapMode.Clamp );
            this.BackgroundUpperRight = Cutscene.LoadImageRaw( RelativePath + "StaticBackgroundUpperRight", 32, TextureWrapMode.Clamp );
            this.BackgroundLowerLeft = Cutscene.LoadImageRaw( RelativePath + "StaticBackgroundLowerLeft", 32, TextureWrapMode.Clamp );
            this.BackgroundLowerCenter = Cutscene.LoadImageRaw( RelativePath + "StaticBackgroundLowerCenter", 32, TextureWrapMode.Clamp );
            this.BackgroundLowerRight = Cutscene.LoadImageRaw( RelativePath + "StaticBackgroundLowerRight", 32, TextureWrapMode.Clamp );
        }
        else
        {
            this.BackgroundUpperLeft = Cutscene.LoadImageRaw( RelativePath + "BackgroundUpperLeft", 32, TextureWrapMode.Clamp );
            this.BackgroundUpperCenter = Cutscene.LoadImageRaw( RelativePath + "BackgroundUpperCenter", 32, TextureWrapMode.Clamp );
            this.BackgroundUpperRight = Cutscene.LoadImageRaw( RelativePath + "BackgroundUpperRight", 32, TextureWrapMode.Clamp );
            this.BackgroundLowerLeft = Cutscene.LoadImageRaw( RelativePath + "BackgroundLowerLeft", 32, TextureWrapMode.Clamp );
            this.BackgroundLowerCenter = Cutscene.LoadImageRaw( RelativePath + "BackgroundLowerCenter", 32, TextureWrapMode.Clamp );
            this.BackgroundLowerRight = Cutscene.LoadImageRaw( RelativePath + "BackgroundLowerRight", 32, TextureWrapMode.Clamp );
        }

        // CurrentLayer is set by Layer lines but each Sprite line overwrites it from its own layer
        // index; CurrentSprite is rebuilt per Sprite line.
        string[] Parts;
        string Type, Value;
        string[] TinyParts;
        GameThemeLayer CurrentLayer = null;
        GameThemeSprite CurrentSprite = null;
        SpecialSpriteType CurrentSpecialType = SpecialSpriteType.None;

        // Format version of the file being parsed: below 2, speeds are stored at a tenth of the
        // current scale; below 3, keyframing is GZip-compressed text rather than base64.
        int Version = 0;

        foreach ( string NextLine in Lines )
        {
            Parts = NextLine.Split( new[] { ':' } );
            Type = Parts[0];
            Value = Parts[1];
            switch ( Type )
            {
                case "Version":
                    // Every numeric field goes through Convert.ToInt32, so a non-numeric value
                    // throws and ends the parse, keeping whatever was built up to that line.
                    Version = Convert.ToInt32( Value );
                    break;
                case "Alignment":
                    this.Alignment = (Alignment)Convert.ToInt32( Value );
                    break;
                case "Weather":
                    this.Weather = (SceneWeatherType)Convert.ToInt32( Value );
                    break;
                // Layer fields split on '|': 0 visible, 1 drawn below background, 2 name, then
                // optional 3 scroll direction (None if absent), 4 speed (0 if absent), 5 cutscene
                // drawn here, 6 skipped during cutscene. Fewer than three fields throws.
                case "Layer":
                    if ( Cutscene.ThemeShouldUseStaticBackground ) break;
                    TinyParts = Value.Split( new[] { '|' } );

                    // This method never adds the layer to Layers itself, yet Sprite lines index
                    // Layers; that lookup depends on what the GameThemeLayer constructor does with
                    // the theme passed in.
                    CurrentLayer = new GameThemeLayer( this );
                    CurrentLayer.IsVisible = Configuration.ReadBool( TinyParts[0] );
                    CurrentLayer.IsDrawnBelowBackground = Configuration.ReadBool( TinyParts[1] );
                    CurrentLayer.LayerName = TinyParts[2];
                    if ( TinyParts.Length > 3 )
                    {
                        CurrentLayer.ScrollDirection = (ScrollingDirection)Convert.ToInt32( TinyParts[3] );
                    }
                    else
                    {
                        CurrentLayer.ScrollDirection = ScrollingDirection.None;
                    }
                    int Speed = 0;
                    if ( TinyParts.Length > 4 )
                    {
                        Speed = Convert.ToInt32( TinyParts[4] );
                    }
                    // Worked example: a version-1 file with speed field 3 gives ScrollSpeedRaw 30,
                    // while a version-2 or later file with 30 gives 30 unchanged.
                    if ( Version < 2 ) Speed *= 10;
                    CurrentLayer.ScrollSpeedRaw = Speed;
                    if ( TinyParts.Length > 5 )
                    {
                        CurrentLayer.IsCutsceneDrawnHere = Configuration.ReadBool( TinyParts[5] );
                    }
                    if ( TinyParts.Length > 6 )
                    {
                        CurrentLayer.IsSkippedDuringCutscene = Configuration.ReadBool( TinyParts[6] );
                    }
                    break;
                // Sprite fields: 0 image name, 2 and 3 X and Y, 4 layer index (layer 0 if absent),
                // 5 name, 6 special type, 9 side length, 10 and 11 UV scroll direction and speed,
                // 12 and 13 flips, 14 rotation, 15 keyframing, 16 alpha; fields 1, 7 and 8 are not
                // read. At least four fields are needed, and a layer index outside Layers throws.
                case "Sprite":
                    if ( Cutscene.ThemeShouldUseStaticBackground ) break;
                    TinyParts = Value.Split( new[] { '|' } );
                    // A Sprite line before any Layer line still needs Layers[0] below, so a layer
                    // is constructed with this theme when the list is empty.
                    if ( this.Layers.Count == 0 )
                    {
                        new GameThemeLayer( this );
                    }
                    if ( TinyParts.Length > 4 )
                    {
                        CurrentLayer = this.Layers[Convert.ToInt32( TinyParts[4] )];
                    }
                    else
                    {
                        CurrentLayer = this.Layers[0];
                    }
                    if ( TinyParts.Length > 6 )
                    {
                        CurrentSpecialType = (SpecialSpriteType)Convert.ToInt32( TinyParts[6] );
                    }
                    else
                    {
                        CurrentSpecialType = SpecialSpriteType.None;
                    }

                    CurrentSprite = new GameThemeSprite( CurrentLayer );
                    // Special sprites get their type instead of an image, so field 0 is ignored
                    // for them and they add no images in FillThemeImages unless their getters
                    // supply some.
                    if ( CurrentSpecialType == SpecialSpriteType.None )
                    {
                        CurrentSprite.SetImage( TinyParts[0] );
                    }
                    else
                    {
                        CurrentSprite.SpecialType = CurrentSpecialType;
                    }
                    CurrentSprite.LocationX = Convert.ToInt32( TinyParts[2] );
                    CurrentSprite.LocationY = Convert.ToInt32( TinyParts[3] );

                    if ( TinyParts.Length > 5 ) CurrentSprite.SpriteName = TinyParts[5];
                    if ( TinyParts.Length > 8 )
                    {
                        // nothing for 8 - will be for scrolling
                    }
                    if ( TinyParts.Length > 9 ) CurrentSprite.SideLength = Convert.ToInt32( TinyParts[9] );
                    if ( TinyParts.Length > 10 )
                    {
                        CurrentSprite.UVScrollDirection = (ScrollingDirection)Convert.ToInt32( TinyParts[10] );
                    }
                    else
                    {
                        CurrentSprite.UVScrollDirection = ScrollingDirection.None;
                    }


                    int UVSpeed = 0;
                    if ( TinyParts.Length > 11 )
                    {
                        UVSpeed = Convert.ToInt32( TinyParts[11] );
                    }
                    // Same version-1 scaling as the layer speed: UV speed 5 in a version-1 file
                    // becomes 50.
                    if ( Version < 2 ) UVSpeed *= 10;
                    CurrentSprite.UVScrollSpeedRaw = UVSpeed;

                    if ( TinyParts.Length > 12 )
                    {
                        CurrentSprite.FlipTextureX = Configuration.ReadBool( TinyParts[12] );
                    }
                    else
                    {
                        CurrentSprite.FlipTextureX = false;
                    }


                    if ( TinyParts.Length > 13 )
                    {
                        CurrentSprite.FlipTextureY = Configuration.ReadBool( TinyParts[13] );
                    }
                    else
                    {
                        CurrentSprite.FlipTextureY = false; ;
                    }

                    if ( TinyParts.Length > 14 )
                    {
                        CurrentSprite.Rotation = Convert.ToInt32( TinyParts[14] );
                    }
                    else
                    {
                        CurrentSprite.Rotation = 0;
                    }

                    // An empty field 15 counts as missing. Version-3 files, which Save always
                    // writes, hold base64 text; older files hold GZip-compressed text decoded by
                    // the other Compressor call.
                    if ( TinyParts.Length > 15 && TinyParts[15].Length > 0 )
                    {
                        if ( Version >= 3 )
                        {
                            CurrentSprite.Keyframing = Compressor.DecodeFrom64( TinyParts[15] );
                        }
                        else
                        {
                            CurrentSprite.Keyframing = Compressor.DecompressStringGZip( TinyParts[15] );
                        }
                    }
                    else CurrentSprite.Keyframing = string.Empty;

                    // Alpha is kept as an integer and defaults to 1000 when the line has 16 fields
                    // or fewer.
                    if ( TinyParts.Length > 16 )
                    {
                        CurrentSprite.AlphaInt = Convert.ToInt32( TinyParts[16] );
                    }
                    else
                    {
                        CurrentSprite.AlphaInt = 1000;
                    }

                    break;
            }
        }

        // Ensures a layer exists after parsing, as in the Sprite case; in static-background mode
        // every Layer line was skipped, so this is where the one layer gets constructed.
        if ( this.Layers.Count == 0 )
        {
            new GameThemeLayer( this );
        }

        // Must run after the tiles and sprites are built, because it collects their images for
        // queued loading.
        this.FillThemeImages();
    }

    /// <summary>
    /// Always white; Render and RenderWeather use it as the tint for tiles, sprites and weather.
    /// </summary>
    public static Color GetBackgroundDiffuse()
    {
        Color BackgroundDiffuse = Color.white;
        return BackgroundDiffuse;
    }

    /// <summary>
    /// Next takes an exclusive upper bound, so rain gets underlying values 0 to 2, water 3 or 4,
    /// and drift -4 to 4. The weather methods drive rain only for Down, DiagonalLeft and
    /// DiagonalRight and water only for Left and Right, so any other member drawn here leaves that
    /// weather unanimated.
    /// </summary>
    public void Randomize()
    {
        switch ( this.Weather )
        {
            case SceneWeatherType.RainDark:
            case SceneWeatherType.RainLight:
                this.PrecipitationDirection = (PrecipitationDirection)Configuration.PermanentRandom.Next( 0, 3 );
                break;
            case SceneWeatherType.Water:
                this.PrecipitationDirection = (PrecipitationDirection)Configuration.PermanentRandom.Next( 3, 5 );
                break;
            case SceneWeatherType.AIWar:
                this.PrecipitationDirection = PrecipitationDirection.Right;
                break;
            case SceneWeatherType.Sparkle:
                this.PrecipitationDirection = PrecipitationDirection.Up;
                break;
            default:
                this.PrecipitationDirection = PrecipitationDirection.Down;
                break;
        }
        this.PrecipitationDrift = Configuration.PermanentRandom.Next( -4, 5 );
    }

    /// <summary>
    /// Layer animation waits while any theme image is still pending, and each such check queues the
    /// pending images for loading again. Hidden layers are not advanced.
    /// </summary>
    public void Update()
    {
        if ( this.GetIsLoadingThemeImages() ) return;

        foreach ( GameThemeLayer layer in this.Layers )
        {
            if ( !layer.IsVisible )
                continue;

            layer.Update();
        }
    }

    /// <summary>
    /// Draws in four passes: layers flagged below the background, then the background tiles with
    /// any shake, then an additive heat-glow pass, then the remaining layers. The cutscene is drawn
    /// inside each drawn layer flagged for it, or once at the end if none was.
    /// </summary>
    public void Render( UnityRenderer R )
    {
        Color BackgroundDiffuse = GameTheme.GetBackgroundDiffuse();

        // While a scene is running, the offsets come from Cutscene.ThemeOffsetX and ThemeOffsetY;
        // otherwise they follow Alignment and the cutscene offsets are zeroed, so they read 0
        // until something sets them again.
        this.AlignX = 0;
        this.AlignY = 0;
        if ( Game.Instance.CurrentScene != null )
        {
            this.AlignX = Cutscene.ThemeOffsetX;
            this.AlignY = Cutscene.ThemeOffsetY;
        }
        else
        {
            // Worked example: Center gives (-128, -24), SE gives (-256, -48), W gives (0, -24) and
            // SW gives (0, -48); with SE the upper-right tile lands at X 1024 - 256 = 768, Y -48.
            switch ( this.Alignment )
            {
                case Alignment.Center:
                case Alignment.N:
                case Alignment.S:
                    this.AlignX = -128;
                    break;
                case Alignment.E:
                case Alignment.NE:
                case Alignment.SE:
                    this.AlignX = -256;
                    break;
            }

            switch ( this.Alignment )
            {
                case Alignment.Center:
                case Alignment.E:
                case Alignment.W:
                    this.AlignY =   -24;
                    break;
                case Alignment.S:
                case Alignment.SE:
                case Alignment.SW:
                    this.AlignY =   -48;
                    break;
            }

            Cutscene.ThemeOffsetX = 0;
            Cutscene.ThemeOffsetY = 0;
        }

        GameThemeLayer CurrentLayer = null;
        GameThemeSprite CurrentSprite = null;
        // Records whether any layer already drew the cutscene, so the fallback at the end does not
        // add another draw.
        bool CutsceneWasDrawnFromWithin = false;
        foreach ( GameThemeLayer layer in this.Layers )
        {
            if ( !layer.IsVisible || !layer.IsDrawnBelowBackground )
                continue;

            // While a scene runs, layers flagged to be skipped during cutscenes are left out in
            // both passes.
            if ( layer.IsSkippedDuringCutscene && Game.Instance.CurrentScene != null )
                continue;

            foreach ( GameThemeSprite sprite in layer.Sprites )
            {
                // Below-background sprites ignore the shake offset; only the background tiles and
                // the upper layers move.
                sprite.Render( R, this.AlignX, this.AlignY,
                    CurrentSprite == sprite ? Color.yellow : CurrentLayer == layer ? ColorMath.Pink : BackgroundDiffuse );
            }

            if ( layer.IsCutsceneDrawnHere && Game.Instance.CurrentScene != null )
            {
                Game.Instance.CurrentScene.RenderFromInTheme( R );
                CutsceneWasDrawnFromWithin = true;
            }
        }

        ///////////////////////////////////// Background Shake
        int OffsetX = 0;

        // Shake stays at 0 when reduced visual stimulation is on or no shaker exists.
        if ( !Game.Instance.GameSettings.ReducedVisualStimulation && GameDisplay.Instance.CurrentBackgroundShaker != null )
        {
            OffsetX = GameDisplay.Instance.CurrentBackgroundShaker.ShakeOffset;
        }//else leave at 0

        //fix hitches on shake by sorting in a bunch of things above the BG as needed
        if ( OffsetX > 0 )
        {
            // Before the shifted background is drawn, the edge tiles on the side the shift
            // uncovers are drawn unshifted: a shift right by 6 pixels leaves a 6-pixel strip at
            // the left edge of the grid that the unshifted left tiles fill, and a negative shift
            // uses the right tiles the same way.
            if ( this.BackgroundUpperLeft != null ) R.DrawImage( this.BackgroundUpperLeft, 0 + this.AlignX, 0 + this.AlignY, BackgroundDiffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
            if ( this.BackgroundLowerLeft != null ) R.DrawImage( this.BackgroundLowerLeft, 0 + this.AlignX, 512 + this.AlignY, BackgroundDiffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
        }
        else if ( OffsetX < 0 )
        {
            if ( this.BackgroundUpperRight != null ) R.DrawImage( this.BackgroundUpperRight, 1024 + this.AlignX, 0 + this.AlignY, BackgroundDiffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
            if ( this.BackgroundLowerRight != null ) R.DrawImage( this.BackgroundLowerRight, 1024 + this.AlignX, 512 + this.AlignY, BackgroundDiffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
        }

        // The background itself, shifted by the shake offset horizontally only.
        RenderBG( R, OffsetX, 0, ShaderType.Normal, BackgroundDiffuse );

        // HeatGlow lays a second, additive copy of the unshaken background tinted dark orange,
        // with alpha from WeatherAlphaOffset, so the glow pulses as UpdateWeather moves that
        // value.
        if ( !Cutscene.ThemeShouldUseStaticBackground )
        {
            switch ( this.Weather )
            {
                case SceneWeatherType.HeatGlow:
                    RenderBG( R, 0, 0, ShaderType.Additive, new Color( ColorMath.DarkOrange.r, ColorMath.DarkOrange.g, ColorMath.DarkOrange.b, this.WeatherAlphaOffset ) );
                    break;
            }
        }
        // Upper layers take the shake offset so they stay lined up with the shaken background.
        foreach ( GameThemeLayer layer in this.Layers )
        {
            if ( !layer.IsVisible || layer.IsDrawnBelowBackground )
                continue;

            if ( layer.IsSkippedDuringCutscene && Game.Instance.CurrentScene != null )
                continue;

            foreach ( GameThemeSprite sprite in layer.Sprites )
            {
                sprite.Render( R, this.AlignX + OffsetX, this.AlignY,
                    CurrentSprite == sprite ? Color.yellow : CurrentLayer == layer ? ColorMath.Pink : BackgroundDiffuse );
            }

            if ( layer.IsCutsceneDrawnHere && Game.Instance.CurrentScene != null )
            {
                Game.Instance.CurrentScene.RenderFromInTheme( R );
                CutsceneWasDrawnFromWithin = true;
            }
        }
        // Fallback so a running scene is still drawn, above all layers, when no drawn layer
        // carried the cutscene flag.
        if ( !CutsceneWasDrawnFromWithin && Game.Instance.CurrentScene != null ) Game.Instance.CurrentScene.RenderFromInTheme( R );
    }

    /// <summary>
    /// Draws the six tiles on a 512-pixel grid, columns at 0, 512 and 1024 and rows at 0 and 512,
    /// each shifted by AlignX and AlignY plus the given offset; null tiles are skipped.
    /// </summary>
    private void RenderBG( UnityRenderer R, int OffsetX, int OffsetY, ShaderType ShaderType, Color BackgroundDiffuse )
    {
        if ( this.BackgroundUpperLeft != null ) R.DrawImage( this.BackgroundUpperLeft, 0 + this.AlignX + OffsetX, 0 + this.AlignY + OffsetY, BackgroundDiffuse, ShaderType, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
        if ( this.BackgroundUpperCenter != null ) R.DrawImage( this.BackgroundUpperCenter, 512 + this.AlignX + OffsetX, 0 + this.AlignY + OffsetY, BackgroundDiffuse, ShaderType, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
        if ( this.BackgroundUpperRight != null ) R.DrawImage( this.BackgroundUpperRight, 1024 + this.AlignX + OffsetX, 0 + this.AlignY + OffsetY, BackgroundDiffuse, ShaderType, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );

        if ( this.BackgroundLowerLeft != null ) R.DrawImage( this.BackgroundLowerLeft, 0 + this.AlignX + OffsetX, 512 + this.AlignY + OffsetY, BackgroundDiffuse, ShaderType, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
        if ( this.BackgroundLowerCenter != null ) R.DrawImage( this.BackgroundLowerCenter, 512 + this.AlignX + OffsetX, 512 + this.AlignY + OffsetY, BackgroundDiffuse, ShaderType, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
        if ( this.BackgroundLowerRight != null ) R.DrawImage( this.BackgroundLowerRight, 1024 + this.AlignX + OffsetX, 512 + this.AlignY + OffsetY, BackgroundDiffuse, ShaderType, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
    }

    /// <summary>
    /// Each call is one weather step. HeatGlow rises by 0.004 until above 0.6 and falls by 0.006
    /// until below 0.35, clamping at each turn, so the climb takes about 63 calls and the fall
    /// about 42.
    /// </summary>
    public void UpdateWeather()
    {
        if ( Cutscene.ThemeShouldUseStaticBackground ) return;

        switch ( this.Weather )
        {
            case SceneWeatherType.HeatGlow:
                if ( this.WeatherOffsetIsUp )
                {
                    this.WeatherAlphaOffset += 0.004f;
                    if ( this.WeatherAlphaOffset > 0.6f )
                    {
                        this.WeatherAlphaOffset = 0.6f;
                        this.WeatherOffsetIsUp = false;
                    }
                }
                else
                {
                    this.WeatherAlphaOffset -= 0.006f;
                    if ( this.WeatherAlphaOffset < 0.35f )
                    {
                        this.WeatherAlphaOffset = 0.35f;
                        this.WeatherOffsetIsUp = true;
                    }
                }
                break;
            case SceneWeatherType.RainDark:
                // All three rain directions are created together on first use and kept in static
                // fields, so every theme with this weather shares them; only the one matching
                // PrecipitationDirection is stepped, with a drift of 0.
                WeatherAnimator RainDarkAnimator = null;
                if ( GameTheme.RainDarkAnimator == null )
                    GameTheme.RainDarkAnimator = new WeatherAnimator( SceneWeatherType.RainDark, PrecipitationDirection.Down );
                if ( GameTheme.RainDarkDiagonalLeftAnimator == null )
                    GameTheme.RainDarkDiagonalLeftAnimator = new WeatherAnimator( SceneWeatherType.RainDark, PrecipitationDirection.DiagonalLeft );
                if ( GameTheme.RainDarkDiagonalRightAnimator == null )
                    GameTheme.RainDarkDiagonalRightAnimator = new WeatherAnimator( SceneWeatherType.RainDark, PrecipitationDirection.DiagonalRight );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Down:
                        RainDarkAnimator = GameTheme.RainDarkAnimator;
                        break;
                    case PrecipitationDirection.DiagonalLeft:
                        RainDarkAnimator = GameTheme.RainDarkDiagonalLeftAnimator;
                        break;
                    case PrecipitationDirection.DiagonalRight:
                        RainDarkAnimator = GameTheme.RainDarkDiagonalRightAnimator;
                        break;
                }
                if ( RainDarkAnimator != null ) RainDarkAnimator.UpdatePositions(0);
                break;
            case SceneWeatherType.RainLight:
                WeatherAnimator RainLightAnimator = null;
                if ( GameTheme.RainLightAnimator == null )
                    GameTheme.RainLightAnimator = new WeatherAnimator( SceneWeatherType.RainLight, PrecipitationDirection.Down );
                if ( GameTheme.RainLightDiagonalLeftAnimator == null )
                    GameTheme.RainLightDiagonalLeftAnimator = new WeatherAnimator( SceneWeatherType.RainLight, PrecipitationDirection.DiagonalLeft );
                if ( GameTheme.RainLightDiagonalRightAnimator == null )
                    GameTheme.RainLightDiagonalRightAnimator = new WeatherAnimator( SceneWeatherType.RainLight, PrecipitationDirection.DiagonalRight );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Down:
                        RainLightAnimator = GameTheme.RainLightAnimator;
                        break;
                    case PrecipitationDirection.DiagonalLeft:
                        RainLightAnimator = GameTheme.RainLightDiagonalLeftAnimator;
                        break;
                    case PrecipitationDirection.DiagonalRight:
                        RainLightAnimator = GameTheme.RainLightDiagonalRightAnimator;
                        break;
                }
                if ( RainLightAnimator != null ) RainLightAnimator.UpdatePositions(0);
                break;
            case SceneWeatherType.Snow:
                // Snow, light snow and sparkle each have a single animator whatever the direction,
                // stepped with the theme's drift.
                if ( GameTheme.SnowAnimator == null ) GameTheme.SnowAnimator = new WeatherAnimator( SceneWeatherType.Snow, PrecipitationDirection.Down );
                if ( GameTheme.SnowAnimator != null ) GameTheme.SnowAnimator.UpdatePositions(this.PrecipitationDrift);
                break;
            case SceneWeatherType.SnowLight:
                if ( GameTheme.SnowLightAnimator == null ) GameTheme.SnowLightAnimator = new WeatherAnimator( SceneWeatherType.SnowLight, PrecipitationDirection.Down );
                if ( GameTheme.SnowLightAnimator != null ) GameTheme.SnowLightAnimator.UpdatePositions(this.PrecipitationDrift);
                break;
            case SceneWeatherType.Sparkle:
                if ( GameTheme.SparkleAnimator == null ) GameTheme.SparkleAnimator = new WeatherAnimator( SceneWeatherType.Sparkle, PrecipitationDirection.Up );
                if ( GameTheme.SparkleAnimator != null ) GameTheme.SparkleAnimator.UpdatePositions(this.PrecipitationDrift);
                break;
            case SceneWeatherType.Water:
                // Water keeps one animator per side; a direction other than Left or Right leaves
                // both untouched, and the AI-war case below works the same way.
                WeatherAnimator WaterAnimator = null;
                if ( GameTheme.WaterAnimatorLeft == null )
                    GameTheme.WaterAnimatorLeft = new WeatherAnimator( SceneWeatherType.Water, PrecipitationDirection.Left );
                if ( GameTheme.WaterAnimatorRight == null )
                    GameTheme.WaterAnimatorRight = new WeatherAnimator( SceneWeatherType.Water, PrecipitationDirection.Right );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Left:
                        WaterAnimator = GameTheme.WaterAnimatorLeft;
                        break;
                    case PrecipitationDirection.Right:
                        WaterAnimator = GameTheme.WaterAnimatorRight;
                        break;
                }
                if ( WaterAnimator != null ) WaterAnimator.UpdatePositions(this.PrecipitationDrift);
                break;
            case SceneWeatherType.AIWar:
                WeatherAnimator AIWarAnimator = null;
                if ( GameTheme.AIWarAnimatorLeft == null )
                    GameTheme.AIWarAnimatorLeft = new WeatherAnimator( SceneWeatherType.AIWar, PrecipitationDirection.Left );
                if ( GameTheme.AIWarAnimatorRight == null )
                    GameTheme.AIWarAnimatorRight = new WeatherAnimator( SceneWeatherType.AIWar, PrecipitationDirection.Right );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Left:
                        AIWarAnimator = GameTheme.AIWarAnimatorLeft;
                        break;
                    case PrecipitationDirection.Right:
                        AIWarAnimator = GameTheme.AIWarAnimatorRight;
                        break;
                }
                if ( AIWarAnimator != null ) AIWarAnimator.UpdatePositions(this.PrecipitationDrift);
                break;
        }
    }

    /// <summary>
    /// Shared by all GameTheme instances and never released here, so switching themes reuses
    /// whatever animator already exists for a weather type and direction.
    /// </summary>
    private static WeatherAnimator RainDarkAnimator = null;
    private static WeatherAnimator RainDarkDiagonalLeftAnimator = null;
    private static WeatherAnimator RainDarkDiagonalRightAnimator = null;
    private static WeatherAnimator SnowAnimator = null;
    private static WeatherAnimator SnowLightAnimator = null;
    private static WeatherAnimator SparkleAnimator = null;
    private static WeatherAnimator WaterAnimatorLeft = null;
    private static WeatherAnimator WaterAnimatorRight = null;
    private static WeatherAnimator RainLightAnimator = null;
    private static WeatherAnimator RainLightDiagonalLeftAnimator = null;
    private static WeatherAnimator RainLightDiagonalRightAnimator = null;
    private static WeatherAnimator AIWarAnimatorLeft = null;
    private static WeatherAnimator AIWarAnimatorRight = null;

    /// <summary>
    /// Mirrors UpdateWeather's lazy creation and direction choice but draws instead of stepping, so
    /// it finds its animator even before any update. HeatGlow draws nothing here because Render
    /// draws the glow.
    /// </summary>
    public void RenderWeather( UnityRenderer R )
    {
        if ( Cutscene.ThemeShouldUseStaticBackground ) return;

        Color BackgroundDiffuse = GameTheme.GetBackgroundDiffuse();

        switch ( this.Weather )
        {
            case SceneWeatherType.HeatGlow:
                break;
            case SceneWeatherType.RainDark:
                WeatherAnimator RainDarkAnimator = null;
                if ( GameTheme.RainDarkAnimator == null )
                    GameTheme.RainDarkAnimator = new WeatherAnimator( SceneWeatherType.RainDark, PrecipitationDirection.Down );
                if ( GameTheme.RainDarkDiagonalLeftAnimator == null )
                    GameTheme.RainDarkDiagonalLeftAnimator = new WeatherAnimator( SceneWeatherType.RainDark, PrecipitationDirection.DiagonalLeft );
                if ( GameTheme.RainDarkDiagonalRightAnimator == null )
                    GameTheme.RainDarkDiagonalRightAnimator = new WeatherAnimator( SceneWeatherType.RainDark, PrecipitationDirection.DiagonalRight );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Down:
                        RainDarkAnimator = GameTheme.RainDarkAnimator;
                        break;
                    case PrecipitationDirection.DiagonalLeft:
                        RainDarkAnimator = GameTheme.RainDarkDiagonalLeftAnimator;
                        break;
                    case PrecipitationDirection.DiagonalRight:
                        RainDarkAnimator = GameTheme.RainDarkDiagonalRightAnimator;
                        break;
                }
                if ( RainDarkAnimator != null ) RainDarkAnimator.Render( R, BackgroundDiffuse );
                break;
            case SceneWeatherType.RainLight:
                WeatherAnimator RainLightAnimator = null;
                if ( GameTheme.RainLightAnimator == null )
                    GameTheme.RainLightAnimator = new WeatherAnimator( SceneWeatherType.RainLight, PrecipitationDirection.Down );
                if ( GameTheme.RainLightDiagonalLeftAnimator == null )
                    GameTheme.RainLightDiagonalLeftAnimator = new WeatherAnimator( SceneWeatherType.RainLight, PrecipitationDirection.DiagonalLeft );
                if ( GameTheme.RainLightDiagonalRightAnimator == null )
                    GameTheme.RainLightDiagonalRightAnimator = new WeatherAnimator( SceneWeatherType.RainLight, PrecipitationDirection.DiagonalRight );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Down:
                        RainLightAnimator = GameTheme.RainLightAnimator;
                        break;
                    case PrecipitationDirection.DiagonalLeft:
                        RainLightAnimator = GameTheme.RainLightDiagonalLeftAnimator;
                        break;
                    case PrecipitationDirection.DiagonalRight:
                        RainLightAnimator = GameTheme.RainLightDiagonalRightAnimator;
                        break;
                }
                if ( RainLightAnimator != null ) RainLightAnimator.Render( R, BackgroundDiffuse );
                break;
            case SceneWeatherType.Snow:
                if ( GameTheme.SnowAnimator == null ) GameTheme.SnowAnimator = new WeatherAnimator( SceneWeatherType.Snow, PrecipitationDirection.Down );
                if ( GameTheme.SnowAnimator != null ) GameTheme.SnowAnimator.Render( R, BackgroundDiffuse );
                break;
            case SceneWeatherType.SnowLight:
                if ( GameTheme.SnowLightAnimator == null ) GameTheme.SnowLightAnimator = new WeatherAnimator( SceneWeatherType.SnowLight, PrecipitationDirection.Down );
                if ( GameTheme.SnowLightAnimator != null ) GameTheme.SnowLightAnimator.Render( R, BackgroundDiffuse );
                break;
            case SceneWeatherType.Sparkle:
                if ( GameTheme.SparkleAnimator == null ) GameTheme.SparkleAnimator = new WeatherAnimator( SceneWeatherType.Sparkle, PrecipitationDirection.Up );
                if ( GameTheme.SparkleAnimator != null ) GameTheme.SparkleAnimator.Render( R, BackgroundDiffuse );
                break;
            case SceneWeatherType.Water:
                WeatherAnimator WaterAnimator = null;
                if ( GameTheme.WaterAnimatorLeft == null )
                    GameTheme.WaterAnimatorLeft = new WeatherAnimator( SceneWeatherType.Water, PrecipitationDirection.Left );
                if ( GameTheme.WaterAnimatorRight == null )
                    GameTheme.WaterAnimatorRight = new WeatherAnimator( SceneWeatherType.Water, PrecipitationDirection.Right );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Left:
                        WaterAnimator = GameTheme.WaterAnimatorLeft;
                        break;
                    case PrecipitationDirection.Right:
                        WaterAnimator = GameTheme.WaterAnimatorRight;
                        break;
                }
                if ( WaterAnimator != null ) WaterAnimator.Render( R, BackgroundDiffuse );
                break;
            case SceneWeatherType.AIWar:
                WeatherAnimator AIWarAnimator = null;
                if ( GameTheme.AIWarAnimatorLeft == null )
                    GameTheme.AIWarAnimatorLeft = new WeatherAnimator( SceneWeatherType.AIWar, PrecipitationDirection.Left );
                if ( GameTheme.AIWarAnimatorRight == null )
                    GameTheme.AIWarAnimatorRight = new WeatherAnimator( SceneWeatherType.AIWar, PrecipitationDirection.Right );

                switch ( this.PrecipitationDirection )
                {
                    case PrecipitationDirection.Left:
                        AIWarAnimator = GameTheme.AIWarAnimatorLeft;
                        break;
                    case PrecipitationDirection.Right:
                        AIWarAnimator = GameTheme.AIWarAnimatorRight;
                        break;
                }
                if ( AIWarAnimator != null ) AIWarAnimator.Render( R, BackgroundDiffuse );
                break;
        }
    }

    /// <summary>
    /// Counts images that have neither a texture nor a load failure, so a file that failed to load
    /// does not keep the count above zero. Calling it triggers the one-time details load.
    /// </summary>
    public int GetLoadingThemeImageCount()
    {
        this.LoadDetailsIfNotAlreadyLoaded();

        int Count = 0;
        foreach ( GameImage Image in this.ThemeImages )
        {
            if ( Image != null && Image.Texture == null && !Image.FailedToLoad ) Count++;
        }
        return Count;
    }

    /// <summary>
    /// Uses the same pending test as the count but stops at the first pending image, after calling
    /// LoadThemeImages at normal priority, so each call while images are pending queues them again.
    /// </summary>
    public bool GetIsLoadingThemeImages()
    {
        this.LoadDetailsIfNotAlreadyLoaded();

        foreach ( GameImage Image in this.ThemeImages )
        {
            if ( Image != null && Image.Texture == null && !Image.FailedToLoad )
            {
                this.LoadThemeImages( false );
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The list holds the six tiles first, then each sprite's first and second image, layer by
    /// layer. The weather path at the end runs with drawing switched off, so the shared animators
    /// for this theme's weather are created without anything reaching the screen; the flag is set
    /// back to true afterwards, whatever it was before.
    /// </summary>
    public void FillThemeImages()
    {
        this.ThemeImages.Clear();

        this.ThemeImages.Add( this.BackgroundUpperLeft );
        this.ThemeImages.Add( this.BackgroundUpperCenter );
        this.ThemeImages.Add( this.BackgroundUpperRight );
        this.ThemeImages.Add( this.BackgroundLowerLeft );
        this.ThemeImages.Add( this.BackgroundLowerCenter );
        this.ThemeImages.Add( this.BackgroundLowerRight );

        GameImage GI;
        foreach ( GameThemeLayer layer in this.Layers )
        {
            foreach ( GameThemeSprite sprite in layer.Sprites )
            {
                GI = sprite.GetImage1();
                if ( GI != null ) this.ThemeImages.Add( GI );
                GI = sprite.GetImage2();
                if ( GI != null ) this.ThemeImages.Add( GI );
            }
        }

        // A renderer is created when none exists yet, because the weather path needs one even
        // before the first frame.
        if ( Game.Instance.renderer == null )
            Game.Instance.renderer = new UnityRenderer();
        Game.Instance.renderer.ActuallyDrawImages = false;
        RenderWeather( Game.Instance.renderer );
        Game.Instance.renderer.ActuallyDrawImages = true;
    }

    public void LoadThemeImages( bool IsHighPriority )
    {
        this.LoadDetailsIfNotAlreadyLoaded();

        // The title-menu theme always loads at high priority, overriding the argument. This method
        // never clears the flag, so a later low-priority call leaves an image already marked high
        // priority as it is.
        if ( this == TitleMenu ) IsHighPriority = true;
        foreach ( GameImage Image in this.ThemeImages )
        {
            if ( Image != null )
            {
                if ( IsHighPriority ) Image.IsHighPriorityLoad = true;
                Image.QueueForLoading();
            }
        }
    }

    public void UnloadThemeImages()
    {
        // The title-menu theme's textures are never unloaded here, and nothing is unloaded while a
        // scene is running.
        if ( this == GameTheme.TitleMenu ) return;
        if ( Game.Instance.CurrentScene != null )
        {
            return;
        }
        foreach ( GameImage Image in this.ThemeImages )
        {
            if ( Image != null ) Image.UnloadTexture();
        }
    }

    /// <summary>
    /// Registry filled by ResetThemesList; TitleMenu stays null when no folder path ends with
    /// titlemenu.
    /// </summary>
    public static GameTheme TitleMenu = null;
    public static Dictionary<string, GameTheme> ThemeDictionary = new Dictionary<string, GameTheme>();
    public static List<GameTheme> ThemeList = new List<GameTheme>();
    public static List<GameTheme> NonInGameThemeList = new List<GameTheme>();
    public static List<GameTheme> InGameThemeList = new List<GameTheme>();
    /// <summary>
    /// Rebuilds the registry from the subfolders of Themes/, skipping names that are empty or start
    /// with a dot. Any exception ends the scan silently, keeping the themes added so far; a missing
    /// Themes folder leaves every list empty and TitleMenu null.
    /// </summary>
    public static void ResetThemesList()
    {
        GameTheme.ThemeDictionary.Clear();
        GameTheme.ThemeList.Clear();
        GameTheme.NonInGameThemeList.Clear();
        GameTheme.InGameThemeList.Clear();
        GameTheme.TitleMenu = null;

        try
        {
            string[] Dirs = Directory.GetDirectories(
                 Configuration.CurrentDirectory + "Themes/" );
            string ThemeName = string.Empty;
            GameTheme NewTheme;
            foreach ( string dir in Dirs )
            {
                ThemeName = Path.GetFileName( dir );
                if ( ThemeName.StartsWith( "." ) || ThemeName == string.Empty ) continue;
                NewTheme = new GameTheme( ThemeName );
                GameTheme.ThemeList.Add( NewTheme );
                GameTheme.ThemeDictionary[NewTheme.ThemeFolder] = NewTheme;

                // In-game means the folder has a theme.dat; the title-menu check then overrides
                // that. The match ignores case and tests the end of the full path, and if several
                // folders match, the last one scanned becomes TitleMenu.
                NewTheme.IsIngame = File.Exists( dir + "/theme.dat" );
                if ( dir.ToLower().EndsWith( "titlemenu" ) )
                {
                    NewTheme.IsIngame = false;
                    GameTheme.TitleMenu = NewTheme;
                }
                if ( NewTheme.IsIngame ) GameTheme.InGameThemeList.Add( NewTheme );
                else GameTheme.NonInGameThemeList.Add( NewTheme );
            }
        }
        catch ( Exception )
        {
        }
    }

    /// <summary>
    /// Writes lines in the order LoadDetailsFromLines needs: Version first so the version-3 rules
    /// apply, then every Layer line before any Sprite line, because a sprite's field 4 indexes the
    /// layers already read. Names have '|' and ':' replaced with '-' so they cannot split a field
    /// or a line, and base64 keyframing contains neither character.
    /// </summary>
    public void Save( bool ShowPopup ) // when hitting save
    {

        string ThemeFile = Configuration.CurrentDirectory + "Themes/" + this.ThemeFolder + "/theme.dat";

        StringBuilder SB = new StringBuilder();
        SB.AppendLine( "Version:3" );

        SB.AppendLine( "Alignment:" + (int)this.Alignment );
        SB.AppendLine( "Weather:" + (int)this.Weather );

        foreach ( GameThemeLayer layer in this.Layers )
        {
            SB.AppendLine( "Layer:" +                               //0
                Configuration.WriteBool( layer.IsVisible ) + "|" +  //0
                Configuration.WriteBool( layer.IsDrawnBelowBackground) + "|" +//1
                layer.LayerName.Replace( "|", "-" ).Replace(":", "-") + "|" + //2
                (int)layer.ScrollDirection + "|" +
                layer.ScrollSpeedRaw + "|" +
                layer.IsCutsceneDrawnHere + "|" +
                layer.IsSkippedDuringCutscene
                );
        }

        // LayerIndex follows the same order as the Layer lines above, so each sprite reloads into
        // the layer it was saved from.
        int LayerIndex = 0;
        foreach ( GameThemeLayer layer in this.Layers )
        {
            foreach ( GameThemeSprite sprite in layer.Sprites )
            {
                // Field 1 is always written as 0, field 7 as false and field 8 as 0; the loader
                // reads none of them.
                SB.AppendLine( "Sprite:" +
                    sprite.ImageName + "|" + //0
                    0 + "|" +//1
                    sprite.LocationX.IntValue + "|" + //2
                    sprite.LocationY.IntValue + "|" + //3
                    LayerIndex + "|" + //4
                    sprite.SpriteName.Replace("|","-").Replace(":","-") + "|" + //5
                    (int)sprite.SpecialType + "|" + //6
                    Configuration.WriteBool(false) + "|" + //7
                    0 + "|" + //8 - scrolling
                    sprite.SideLength + "|" + //9
                    (int)sprite.UVScrollDirection + "|" +
                    sprite.UVScrollSpeedRaw + "|" +
                    Configuration.WriteBool( sprite.FlipTextureX ) + "|" +
                    Configuration.WriteBool( sprite.FlipTextureY ) + "|" +
                    sprite.Rotation + "|" +
                    Compressor.EncodeTo64( sprite.Keyframing ) + "|" +
                    sprite.AlphaInt
                    );
            }
            LayerIndex++;
        }

        // Deleting first makes the append below produce a file holding only this save.
        if ( File.Exists( ThemeFile ) )
        {
            File.Delete( ThemeFile );
        }
        Configuration.AppendTextToFile( ThemeFile, SB.ToString() );

        if ( ShowPopup )
        {
            ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "Theme_Saved" ), ColorMath.LightGreen );
        }
    }

    /// <summary>
    /// Set at the start of every Render call and read by RenderBG; they hold the shift used by the
    /// most recent Render.
    /// </summary>
    public int AlignX;
    public int AlignY;
}

/*
 * Plays XML-defined cutscenes made of segments, each with a theme, an optional auto-advance time,
 * text boxes and animated sprites. Static methods load scenes from the Scenes folder into shared
 * lookup collections and start one as CurrentScene. The host then calls
 * ProcessSimForCurrentCutscene on fixed ticks and DrawCutscene each frame. Start swaps in the
 * first segment's theme and remembers the prior one, which End restores before firing the end
 * callback. Timing does not begin until the scene has rendered once. TriggerNextSegment moves on
 * only when every text display in the current segment allows it, and can carry a sprite's drawn
 * position into the next segment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zlib;
using System.Linq;
using UnityEngine;
using System.Security.Cryptography;
using System.Xml;


public partial class Cutscene
{
    /// <summary>
    /// Segments in the order their elements appear in the file.
    /// </summary>
    public readonly List<SceneSegment> Segments = new List<SceneSegment>();
    public readonly string FileName;
    public readonly string StringData;

    /// <summary>
    /// -1 while the scene is not running; Start sets it to 0 and End back to -1.
    /// </summary>
    private int CurrentSegmentIndex = -1;
    /// <summary>
    /// Seconds since the current segment began; all sprite phase lookups are evaluated at this
    /// time.
    /// </summary>
    private float CurrentSecondWithinSegment = -1;
    /// <summary>
    /// Timer compared with SecondsUntilAutoAdvance; it is reset after every auto-advance attempt,
    /// even one the text refuses, while the segment timer keeps running.
    /// </summary>
    private float CurrentSecondWithinSubSegment = -1;

    /// <summary>
    /// Theme that was active before Start; End puts it back into CurrentTheme.
    /// </summary>
    private GameTheme ThemeWhenSceneStarted;

    /// <summary>
    /// Invoked with false by End and then cleared, so it fires once per run.
    /// </summary>
    public ZenmevelButtonClickDelegate CallOnEndDelegate;
    /// <summary>
    /// Consumes one trigger: a manual trigger is swallowed, while an auto-timeout trigger clears
    /// the flag and still proceeds.
    /// </summary>
    public bool IgnoreNextTriggerNextSegment;
    /// <summary>
    /// Set by RenderFromInTheme; DoFixedTimingUpdates does nothing while it is false.
    /// </summary>
    public bool HasRenderedYet;

    /// <summary>
    /// Instances come only from LoadFromString, which fills Segments after construction.
    /// </summary>
    private Cutscene(string FileName, string StringData, bool ShowImmediately) {
        this.FileName = FileName;
        this.StringData = StringData;
    }



    #region Static Lists
    /// <summary>
    /// The one scene driven by the static update and draw calls; null when none is playing.
    /// </summary>
    public static Cutscene CurrentScene = null;
    public static GameTheme CurrentTheme = null;
    public static bool ThemeShouldUseStaticBackground = false;

    /// <summary>
    /// Eased toward the current segment's offsets one unit per fixed tick unless the segment asks
    /// to jump.
    /// </summary>
    public static int ThemeOffsetX = 0;
    public static int ThemeOffsetY = 0;
    public static bool ReducedVisualStimulation = false;
    public static Shaker CurrentBackgroundShaker = null;
    /// <summary>
    /// Set to true whenever RenderFromInTheme draws a segment.
    /// </summary>
    public static bool RenderedAnySceneLastFrame = false;

    /// <summary>
    /// Keyed by FileName; a later file with the same name overwrites the earlier entry.
    /// </summary>
    public static Dictionary<string, Cutscene> Dictionary = new Dictionary<string, Cutscene>();

    public static List<Cutscene> List = new List<Cutscene>();
    public static List<string> ListOfNames = new List<string>();
    /// <summary>
    /// Picked by file name prefix during ResetInstanceCollections.
    /// </summary>
    public static Cutscene DefaultPlushyPileScene = null;
    public static Cutscene DefaultCreditsScene = null;

    #endregion



    #region Calling Code
    /// <summary>
    /// Load reads the file again on every call, so this plays a fresh instance rather than the one
    /// cached in Dictionary. A missing or broken file leaves CurrentScene null.
    /// </summary>
    public static void StartCutscene(string Name)
    {
        CurrentScene = Cutscene.Load(Name);
        if ( CurrentScene != null )
            CurrentScene.Start();
    }
    public static void StartTestCutscene()
    {
        CurrentScene = Cutscene.Load("Testing");
        if ( CurrentScene != null )
            CurrentScene.Start();
    }
    public static void StartTeaserCutscene()
    {
        CurrentScene = Cutscene.Load("Teaser");
        if ( CurrentScene != null )
            CurrentScene.Start();
    }
    /// <summary>
    /// Meant to run once per fixed simulation tick.
    /// </summary>
    public static void ProcessSimForCurrentCutscene() {
        if ( Cutscene.CurrentScene != null )
            Cutscene.CurrentScene.DoFixedTimingUpdates();
    }
    /// <summary>
    /// Text pass first, then the sprite pass. The sprite pass also marks the scene as rendered,
    /// which is what lets its timing start.
    /// </summary>
    public static void DrawCutscene(UnityRenderer R) {
        if ( Cutscene.CurrentScene != null ) {
            Cutscene.CurrentScene.RenderGUI( R );
            Cutscene.CurrentScene.RenderFromInTheme( R );
        }
    }
    /// <summary>
    /// True only while no cutscene is playing.
    /// </summary>
    public static void RecalculateThemeShouldUseStaticBackground() {
        if (Cutscene.CurrentScene == null)
            Cutscene.ThemeShouldUseStaticBackground = true;
        else
            Cutscene.ThemeShouldUseStaticBackground = false;
    }

    /// <summary>
    /// Loads with no compression and the given wrap mode.
    /// </summary>
    public static GameImage LoadImageRaw( string TextureLookupName, int SideLength, TextureWrapMode WrapMode ) {
        return Game.Instance.LoadImage( TextureLookupName, SideLength, CompressionType.None, WrapMode );
    }
    #endregion
    #region Convenience Methods
    /// <summary>
    /// Null both before Start (index -1) and once the index has run past the last segment.
    /// </summary>
    public SceneSegment CurrentSegment {
        get {
            if ( this.CurrentSegmentIndex < 0 || this.CurrentSegmentIndex >= this.Segments.Count )
                return null;
            return this.Segments[this.CurrentSegmentIndex];
        }
    }
    #endregion
    #region Scene Control
    /// <summary>
    /// Order matters here. Segments are reset with preloading, so theme and sprite images load
    /// before the first frame. The outer theme is saved before CurrentTheme is replaced. A scene
    /// with no segments ends at once, which restores that theme and fires the end callback.
    /// </summary>
    public void Start()
    {
        this.CurrentSegmentIndex = 0;
        this.CurrentSecondWithinSegment = 0;
        this.CurrentSecondWithinSubSegment = 0;
        Cutscene.CurrentScene = this;
        foreach ( SceneSegment Segment in this.Segments ) {
            Segment.Reset(true);
        }
        this.ClearTransitionalData();
        this.ThemeWhenSceneStarted = Cutscene.CurrentTheme;
        Cutscene.CurrentTheme = null;
        RecalculateThemeShouldUseStaticBackground();

        if ( Segments.Count > 0 )
            Cutscene.CurrentTheme = Segments[0].Theme;
        else
            this.End();

    }
    /// <summary>
    /// CurrentScene is cleared and all state reset before the callback runs, so the callback may
    /// start another scene.
    /// </summary>
    public void End() {
        Cutscene.CurrentScene = null;
        RecalculateThemeShouldUseStaticBackground();
      
        Cutscene.CurrentTheme = this.ThemeWhenSceneStarted;
        this.ThemeWhenSceneStarted = null;

        this.CurrentSegmentIndex = -1;
        this.CurrentSecondWithinSegment = -1;
        this.CurrentSecondWithinSubSegment = -1;
        foreach ( SceneSegment Segment in this.Segments ) {
            Segment.Reset(false);
        }

        if ( this.CallOnEndDelegate != null ) {
            this.CallOnEndDelegate( false );
            this.CallOnEndDelegate = null;
        }
    }

    /// <summary>
    /// Advances to the next segment. Before any sprite handoff, the current segment's text displays
    /// get a chance to refuse.
    /// </summary>
    public void TriggerNextSegment(bool IsFromAutoTimeOut)
    {
        if ( this.IgnoreNextTriggerNextSegment ) {
            this.IgnoreNextTriggerNextSegment = false;
            if ( !IsFromAutoTimeOut )
                return;
        }

        SceneSegment Segment = null;
        // If any text display in the current segment is not finished, nothing moves.
        if ( this.CurrentSegmentIndex < this.Segments.Count ) {
            Segment = this.Segments[this.CurrentSegmentIndex];
            if ( !Segment.TryAdvance() )
                return;
        }


        // Kept so the outgoing sprite's speed can be measured at the moment of the switch.
        float OldSecondWithinSegment = this.CurrentSecondWithinSegment;

        this.CurrentSegmentIndex++;
        this.CurrentSecondWithinSegment = 0;
        this.CurrentSecondWithinSubSegment = 0;

        if ( this.CurrentSegmentIndex < this.Segments.Count ) {
            SceneSegment NewSegment = this.Segments[this.CurrentSegmentIndex];

            // Each incoming sprite looks for outgoing sprites that use the same resource; counting
            // stops at two because only a single match is used.
            foreach ( SceneSpriteDisplay Display in NewSegment.SpriteDisplays ) {
                int Count = 0;
                SceneSpriteDisplay PriorDisplay = null;

                foreach ( SceneSpriteDisplay PriorDisplayLocal in Segment.SpriteDisplays ) {
                    if ( Display.GetUsesSameResourceAs( PriorDisplayLocal ) ) {
                        PriorDisplay = PriorDisplayLocal;
                        Count++;
                    }
                    if ( Count >= 2 )
                        break;
                }

                // With exactly one match and both sprites moving, the new sprite starts from where
                // the old one was last drawn and glides onto its own path. Example: old sprite
                // drawn at (100, 50), new path at (40, 50), so drawing begins at (100, 50).
                if (Count == 1 && PriorDisplay.GetAverageSpeed(OldSecondWithinSegment) != 0 && Display.GetAverageSpeed(this.CurrentSecondWithinSegment) != 0) {
                    Display.InTransition = true;
                    Display.TransitionalCoordinates = PriorDisplay.LastCoordinatesDrawnAt;
                }

            }
        }

    }
    #endregion
    #region Update and Render
    /// <summary>
    /// Called per fixed tick. It advances both timers by game delta time and auto-advances when the
    /// sub-segment timer is due. It then updates text reveal and moves the theme offset.
    /// </summary>
    public void DoFixedTimingUpdates()
    {
        if ( !this.HasRenderedYet )
            return;

        // Index past the last segment ends the scene on the next tick.
        if ( this.CurrentSegmentIndex >= this.Segments.Count )
            this.End();
        else {
            this.CurrentSecondWithinSegment += World.Instance.GetGameDeltaTime(false);
            this.CurrentSecondWithinSubSegment += World.Instance.GetGameDeltaTime(false);
            SceneSegment Segment = this.Segments[this.CurrentSegmentIndex];
            // A negative SecondsUntilAutoAdvance disables auto-advance. A missing attribute parses
            // as -1 ms, which is -0.001 s, so it has no auto-advance. 2500 ms gives 2.5 s.
            if ( Segment.SecondsUntilAutoAdvance >= 0 && this.CurrentSecondWithinSubSegment >= Segment.SecondsUntilAutoAdvance ) {
                this.TriggerNextSegment( true );
                this.CurrentSecondWithinSubSegment = 0;
                if ( this.CurrentSegmentIndex >= this.Segments.Count ) {
                    this.End();
                    return;
                }
                // Re-fetched because the trigger may have moved to a new segment.
                Segment = this.Segments[this.CurrentSegmentIndex];
            }
            Segment.Update();
            if (Segment.JumpToThemeOffset) {
                Cutscene.ThemeOffsetX = Segment.ThemeOffsetX;
                Cutscene.ThemeOffsetY = Segment.ThemeOffsetY;
            }
            else {
                // One unit per tick per axis: from 0 toward a target of 5 takes five ticks.
                if ( Cutscene.ThemeOffsetX > Segment.ThemeOffsetX )
                    Cutscene.ThemeOffsetX--;
                else
                if ( Cutscene.ThemeOffsetX < Segment.ThemeOffsetX )
                    Cutscene.ThemeOffsetX++;

                if ( Cutscene.ThemeOffsetY > Segment.ThemeOffsetY )
                    Cutscene.ThemeOffsetY--;
                else
                if ( Cutscene.ThemeOffsetY < Segment.ThemeOffsetY )
                    Cutscene.ThemeOffsetY++;

            }
        }
    }

    /// <summary>
    /// Draws every sprite of the current segment at its phase-derived position, alpha, rotation,
    /// scale, flip and UV settings. Sprites still in a handoff are drawn along their transition
    /// path instead.
    /// </summary>
    public void RenderFromInTheme ( UnityRenderer R ) { 
        this.HasRenderedYet = true; //We don't allow the scene to progress until we know we've rendered at least once; the loading screen is likely using up time
        if ( this.CurrentSegmentIndex < this.Segments.Count ) {
            RenderedAnySceneLastFrame = true;
            SceneSegment Segment = this.Segments[this.CurrentSegmentIndex];

            // The theme follows whichever segment is being drawn.
            if ( Cutscene.CurrentTheme != Segment.Theme )
                Cutscene.CurrentTheme = Segment.Theme;


            //Sprites
            foreach ( SceneSpriteDisplay Display in Segment.SpriteDisplays ) {
                Display.SetAnimationIfAny();
                // Position comes from the sprite's phases at the current segment time.
                Vector2 Position = Display.GetPosition(this.CurrentSecondWithinSegment);

                // Each frame, moves the transitional point toward the real position by the average
                // speed on each axis and snaps once within one step. Example: x at 100, target 40,
                // speed 25 gives 75, then 50, then the remaining 10 is under 25 so it snaps to 40.
                if (Display.InTransition) {
                    float DifferenceX = Position.x - Display.TransitionalCoordinates.x;
                    float DifferenceY = Position.y - Display.TransitionalCoordinates.y;
                    float AverageSpeed = Display.GetAverageSpeed(this.CurrentSecondWithinSegment);
                    if (DifferenceX < 0) {
                        if (-DifferenceX < AverageSpeed)
                            Display.TransitionalCoordinates.x = Position.x;
                        else
                            Display.TransitionalCoordinates.x -= AverageSpeed;
                    }
                    else
                    if ( DifferenceX > 0 ) {
                        if ( DifferenceX < AverageSpeed )
                            Display.TransitionalCoordinates.x = Position.x;
                        else
                            Display.TransitionalCoordinates.x += AverageSpeed;
                    }

                    if ( DifferenceY < 0 ) {
                        if ( -DifferenceY < AverageSpeed )
                            Display.TransitionalCoordinates.y = Position.y;
                        else
                            Display.TransitionalCoordinates.y -= AverageSpeed;
                    }
                    else
                    if ( DifferenceY > 0 ) {
                        if ( DifferenceY < AverageSpeed )
                            Display.TransitionalCoordinates.y = Position.y;
                        else
                            Display.TransitionalCoordinates.y += AverageSpeed;
                    }

                    // Exact equality works because the snap assigns the target value directly.
                    if ( Display.TransitionalCoordinates.x == Position.x && Display.TransitionalCoordinates.y == Position.y )
                        Display.InTransition = false;

                    Position = Display.TransitionalCoordinates;


                }
                // This is the point TriggerNextSegment hands to a matching sprite in the next
                // segment.
                Display.LastCoordinatesDrawnAt = Position;


                float Alpha = Display.GetAlpha(this.CurrentSecondWithinSegment);
                float Rotation = Display.GetRotation(this.CurrentSecondWithinSegment);
                AnchorLocation RotationAnchor = Display.GetRotationAnchor(this.CurrentSecondWithinSegment);
                bool FlipHorizontally = Display.GetFlipHorizontally(this.CurrentSecondWithinSegment);
                bool FlipVertically = Display.GetFlipVertically(this.CurrentSecondWithinSegment);
                float HorizontalScale = Display.GetHorizontalScale(this.CurrentSecondWithinSegment);
                float VerticalScale = Display.GetVerticalScale(this.CurrentSecondWithinSegment);
                float UVWidth = Display.GetUVWidth(this.CurrentSecondWithinSegment);
                float UVHeight = Display.GetUVHeight(this.CurrentSecondWithinSegment);
                Vector2 UVOffset = Display.GetUVOffset(this.CurrentSecondWithinSegment);

                // Any UV size selects extended tiling. Otherwise a flip or UV offset selects basic
                // UV use. Otherwise no UV handling is used.
                UVUseType UseType = UVUseType.None;
                if ( UVWidth != 0 || UVHeight != 0 )
                    UseType = UVUseType.ExtendedTiled;
                else
                if ( FlipHorizontally || FlipVertically || UVOffset.x != 0 || UVOffset.y != 0 )
                    UseType = UVUseType.Basic;

                // Position is rounded to whole screen units, and alpha is applied as a white tint.
                R.DrawImage(Display.CurrentImage, Mathf.RoundToInt(Position.x), Mathf.RoundToInt(Position.y), ColorMath.FromAlphaAndColor(ColorMath.White, Alpha), ShaderType.Normal,
                    Rotation, 0, HorizontalScale, VerticalScale, 
                    FlipHorizontally, FlipVertically, UVOffset.x, UVOffset.y,
                    UVWidth, UVHeight, false, UseType,
                    DrawFrom.UpperLeftScreen, RotationAnchor, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, DrawLayer.CutsceneGraphicsUnsorted);
            }
        }
    }

    /// <summary>
    /// Lays points out in triangular rows: row n holds n points spaced DesiredDistanceBetweenPoints
    /// apart, and each row shifts left by half a spacing and down one spacing. Example with 4
    /// points and spacing 20: (0,0), then (-10,20) and (10,20), then (-20,40). Each point gets a
    /// random rotation from 0 to 359.
    /// </summary>
    private void FillListsWithOffsetsAndRotationsForPlushies(List<ZenmevelPoint> OffsetListToFill, List<int> RotationListToFill, int PointsDesired, int DesiredDistanceBetweenPoints)
    {
        if ( PointsDesired <= 0 )
            return;

        int Desired = PointsDesired;
        int HalfHorizontalBase = DesiredDistanceBetweenPoints / 2;

        int CurrentQuantity = 0;
        int CurrentY = 0;

        int CurrentHorizontalOffsetFromCenter = 0;

        while ( Desired > 0 ) {
            CurrentQuantity++;
            for ( int i = 0; i < CurrentQuantity; i++ ) {
                OffsetListToFill.Add(ZenmevelPoint.Create(CurrentHorizontalOffsetFromCenter + (i * DesiredDistanceBetweenPoints), CurrentY * DesiredDistanceBetweenPoints));

                RotationListToFill.Add(Configuration.PermanentRandom.Next(0, 360));

                Desired--;
                if ( Desired <= 0 )
                    return;
            }
            CurrentY++;
            CurrentHorizontalOffsetFromCenter -= HalfHorizontalBase;
        }
    }


    /// <summary>
    /// Draws each text display of the current segment; once past the last segment nothing is drawn.
    /// </summary>
    public void RenderGUI(UnityRenderer R)
    {
        if ( this.CurrentSegmentIndex < this.Segments.Count ) {
            SceneSegment Segment = this.Segments[this.CurrentSegmentIndex];
            foreach ( SceneTextDisplay Display in Segment.TextDisplays ) {
                Display.Render( R );
            }
        }
    }

    public void ClearTransitionalData()
    {
        foreach ( SceneSegment Segment in this.Segments ) {
            Segment.ClearTransitionalData();
        }
    }
    #endregion
    #region File and Database Management


    /// <summary>
    /// Rebuilds the shared collections by loading every .xml file in the Scenes folder; if the
    /// folder is missing they stay empty. Files that fail to load are skipped. When several files
    /// share a default prefix, the last one loaded wins.
    /// </summary>
    public static void ResetInstanceCollections()
    {
        Cutscene.Dictionary.Clear();
        Cutscene.List.Clear();
        Cutscene.ListOfNames.Clear();

        Cutscene.DefaultPlushyPileScene = null;
        Cutscene.DefaultCreditsScene = null;

        string FolderPath = "Scenes/";
        string Directory = Configuration.CurrentDirectory + FolderPath;
        if ( !System.IO.Directory.Exists( Directory ) )
            return;

        string[] Files = System.IO.Directory.GetFiles(Directory, "*.xml");

        foreach ( string File in Files ) {
            Cutscene Scene = Cutscene.Load(Path.GetFileNameWithoutExtension(File));
            if ( Scene == null )
                continue;
            Cutscene.List.Add(Scene);
            Cutscene.ListOfNames.Add(Scene.FileName);
            Cutscene.Dictionary[Scene.FileName] = Scene;
            if ( Scene.FileName.StartsWith("DefaultPlushyPileScene") )
                Cutscene.DefaultPlushyPileScene = Scene;
            else
            if ( Scene.FileName.StartsWith("DefaultCreditsScene") )
                Cutscene.DefaultCreditsScene = Scene;
        }
    }


    public static Cutscene Load( string FileName )
    {
        // FileName is given without extension; the path is the Scenes folder plus that name plus
        // .xml.
        string Path = Configuration.CurrentDirectory + "Scenes/" + FileName + ".xml";
        if ( !System.IO.File.Exists(Path) )
        {
            LogError("Missing scene: " + FileName);
            return null;
        }

        string StringData = System.IO.File.ReadAllText(Path);

        return Cutscene.LoadFromString( FileName, StringData );
    }

    /// <summary>
    /// Returns null if the text is not valid XML or has no root element. Errors inside a segment
    /// are logged, and loading continues with the next segment.
    /// </summary>
    public static Cutscene LoadFromString( string FileName, string StringData )
    {
        XmlDocument Doc;
        XmlElement Element;
        try {
            Doc = new XmlDocument();
            using (TextReader stringReader = new StringReader(StringData)) {
                Doc.Load(stringReader);
            }
            Element = Doc.DocumentElement;
        }
        catch (System.Exception e) {
            LogError("Error opening scene: " + FileName + System.Environment.NewLine + e);
            return null;
        }

        if ( Element == null ) {
            LogError("Blank scene: " + FileName);
            return null; //skip blank xml
        }

        bool ShowImmediately = Cutscene.GetAttributeAsBool( Element, "ShowImmediately", false );

        Cutscene ToReturn = new Cutscene( FileName, StringData, ShowImmediately );

        // Counts every segment element, including ones that fail, so translation lookups keep
        // matching element order.
        int SegmentIndex = -1;
        foreach (XmlElement SegmentElement in Element.GetElementsByTagName("SceneSegment"))
        {
            SegmentIndex++;
            try {
                GameTheme Theme = null;
                string ThemeName = Cutscene.GetAttributeAsString(SegmentElement, "ThemeFolder", null);
                // A missing or unknown theme name leaves the segment with a null theme.
                if ( ThemeName != null && ThemeName != string.Empty && GameTheme.ThemeDictionary.ContainsKey( ThemeName ) )
                    Theme = GameTheme.ThemeDictionary[ThemeName];
                string OverrideMusicTrackPath = Cutscene.GetAttributeAsString(SegmentElement, "OverrideMusicTrackPath", null);
                // Milliseconds in the file become seconds here.
                float SecondsUntilAutoAdvance = Cutscene.GetAttributeAsInt(SegmentElement, "MillisecondsUntilAutoAdvance", -1) / 1000f;
                int ThemeOffsetX = Cutscene.GetAttributeAsInt(SegmentElement, "ThemeOffsetX", 0);
                int ThemeOffsetY = Cutscene.GetAttributeAsInt(SegmentElement, "ThemeOffsetY", 0);
                bool JumpToThemeOffset = Cutscene.GetAttributeAsBool(SegmentElement, "JumpToThemeOffset", false);

                SceneSegment Segment = new SceneSegment(Theme, OverrideMusicTrackPath, SecondsUntilAutoAdvance, ThemeOffsetX, ThemeOffsetY, JumpToThemeOffset);
                // Added before its displays are parsed, so an error later in this segment leaves
                // it in the list with whatever displays were already built.
                ToReturn.Segments.Add(Segment);


                int TextDisplayIndex = -1;
                foreach ( XmlElement DisplayElement in SegmentElement.GetElementsByTagName( "TextDisplay" ) ) {
                    TextDisplayIndex++;
                    List<SceneTextDisplaySegment> DisplayElements = new List<SceneTextDisplaySegment>();

                    XmlNodeList Subsections = DisplayElement.GetElementsByTagName("TextSegment");
                    // Without TextSegment children, the whole display's inner text becomes one
                    // segment with default settings. Translated text, looked up by file, segment,
                    // display and element index, takes precedence over the file text.
                    if ( Subsections.Count == 0 ) {
                        string Text = Language.GetTranslatedSceneTextIfAny(ToReturn.FileName, SegmentIndex, TextDisplayIndex, 0);
                        if ( Text == null )
                            Text = DisplayElement.InnerText; 
                        DisplayElements.Add(new SceneTextDisplaySegment(Language.FormatInnerText(Text), false, 1, string.Empty, string.Empty));
                    } else {
                        int ElementIndex = -1;
                        foreach ( XmlElement Subsection in Subsections ) {
                            ElementIndex++;

                            string Text = Language.GetTranslatedSceneTextIfAny(ToReturn.FileName, SegmentIndex, TextDisplayIndex, ElementIndex);
                            if ( Text == null )
                                Text = Subsection.InnerText;

                            DisplayElements.Add( new SceneTextDisplaySegment( Language.FormatInnerText( Text ),
                                                                             GetAttributeAsBool(Subsection, "ShowsImmediatelyAfterPrior", false),
                                                                             GetAttributeAsInt(Subsection, "MaxDisplaySkip", 1),
                                                                             GetAttributeAsString(Subsection, "BorderColor", string.Empty),
                                                                             GetAttributeAsString(Subsection, "SoundOnShow", string.Empty)
                                                                             ));
                        }
                    }
                    BitmapFontType TextFont = GetAttributeAsEnum<BitmapFontType>(DisplayElement, "FontName", BitmapFontType.ZektonWhiteBold);
                    int Width = GetAttributeAsInt(DisplayElement, "Width", 300);
                    int LocationX = GetAttributeAsInt(DisplayElement, "LocationX", 0);
                    int LocationY = GetAttributeAsInt(DisplayElement, "LocationY", 0);
                    bool ShowBackground = GetAttributeAsBool(DisplayElement, "ShowBackground", true);

                    SceneTextDisplay TextDisplay = new SceneTextDisplay(DisplayElements, TextFont, Width, LocationX, LocationY, ShowBackground);
                    Segment.TextDisplays.Add( TextDisplay );
                }


                foreach ( XmlElement SpriteDisplayElement in SegmentElement.GetElementsByTagName("SpriteDisplay") ) {
                    GameImageAnimator Animator = null;
                    GameImage Image = null;
                    // ImageSize is used for animator frames, while a raw image uses
                    // ImageSideLength instead.
                    int ImageSize = Cutscene.GetAttributeAsInt(SpriteDisplayElement, "ImageSize", 32);

                    // Tiling switches both the animator frames and the raw image to repeat
                    // wrapping instead of clamp.
                    bool TilesImage = GetAttributeAsBool(SpriteDisplayElement, "TilesImage", false);

                    string AnimatorPath = Cutscene.GetAttributeAsString(SpriteDisplayElement, "AnimatorPath", null);
                    if ( AnimatorPath != null ) {
                        List<GameImage> Images = new List<GameImage>();
                        Game.Instance.FillAnimationList(Images, AnimatorPath, ImageSize, false, CompressionType.None,
                        TilesImage ? TextureWrapMode.Repeat : TextureWrapMode.Clamp
                            );
                        Animator = Game.Instance.LoadAnimator( AnimatorPath, Images, false);
                    }

                    string ImagePath = Cutscene.GetAttributeAsString(SpriteDisplayElement, "ImageRawPath", null);
                    int ImageSideLength = Cutscene.GetAttributeAsInt(SpriteDisplayElement, "ImageSideLength", 0);
                    if ( ImagePath != null )
                        Image = Cutscene.LoadImageRaw( ImagePath, ImageSideLength, TilesImage ? TextureWrapMode.Repeat : TextureWrapMode.Clamp);

                    bool LoopsMovement = Cutscene.GetAttributeAsBool(SpriteDisplayElement, "LoopsMovement", false);

                    SceneSpriteDisplay SpriteDisplay = new SceneSpriteDisplay(Animator, Image, LoopsMovement);
                    Segment.SpriteDisplays.Add( SpriteDisplay );

                    SceneSpriteDisplayPhase PriorPhase = null;
                    // A phase attribute that is missing inherits the previous phase's value; the
                    // first phase falls back to fixed defaults.
                    foreach (XmlElement TransitionElement in SpriteDisplayElement.GetElementsByTagName("Phase"))
                    {
                        float DurationInSeconds = Cutscene.GetAttributeAsInt(TransitionElement, "DurationInMilliseconds", 0) / 1000f;
                        ZenmevelPoint StartingLocation = new ZenmevelPoint(Cutscene.GetAttributeAsInt(TransitionElement, "StartingX", PriorPhase == null ? 0 : PriorPhase.StartingLocation.X), Cutscene.GetAttributeAsInt(TransitionElement, "StartingY", PriorPhase == null ? 0 : PriorPhase.StartingLocation.Y));
                        SceneSpriteMovementType MovementType = Cutscene.GetAttributeAsEnum<SceneSpriteMovementType>( TransitionElement, "MovementType", PriorPhase == null ? SceneSpriteMovementType.Interpolated : PriorPhase.MovementType);
                        int SpecialMovementMaximumMagnitude = Cutscene.GetAttributeAsInt(TransitionElement, "SpecialMovementMaximumMagnitude", PriorPhase == null ? 0 : PriorPhase.SpecialMovementMaximumMagnitude);
                        // Percent attributes are stored as fractions, so StartingAlphaPercent 50
                        // becomes 0.5. Inheriting multiplies back by 100 and rounds, giving 50
                        // again.
                        float StartingAlpha = Cutscene.GetAttributeAsInt(TransitionElement, "StartingAlphaPercent", PriorPhase == null ? 100 : UnityEngine.Mathf.RoundToInt(PriorPhase.StartingAlpha * 100)) / 100f;
                        float StartingRotationDegrees = Cutscene.GetAttributeAsInt(TransitionElement, "StartingRotationDegrees", PriorPhase == null ? 0 : UnityEngine.Mathf.RoundToInt(PriorPhase.StartingRotationDegrees));
                        AnchorLocation RotationAnchorType = Cutscene.GetAttributeAsEnum<AnchorLocation>( TransitionElement, "RotationAnchorType", PriorPhase == null ? AnchorLocation.Center : PriorPhase.RotationAnchorType);
                        float StartingHorizontalScale = Cutscene.GetAttributeAsInt(TransitionElement, "StartingHorizontalScalePercent", PriorPhase == null ? 100 : UnityEngine.Mathf.RoundToInt(PriorPhase.StartingHorizontalScale * 100)) / 100f;
                        float StartingVerticalScale = Cutscene.GetAttributeAsInt(TransitionElement, "StartingVerticalScalePercent", PriorPhase == null ? 100 : UnityEngine.Mathf.RoundToInt(PriorPhase.StartingVerticalScale * 100)) / 100f;
                        bool FlipHorizontally = Cutscene.GetAttributeAsBool(TransitionElement, "FlipHorizontally", PriorPhase == null ? false : PriorPhase.FlipHorizontally);
                        bool FlipVertically = Cutscene.GetAttributeAsBool(TransitionElement, "FlipVertically", PriorPhase == null ? false : PriorPhase.FlipVertically);
                        int StartingUVWidth = Cutscene.GetAttributeAsInt(TransitionElement, "StartingUVWidth", PriorPhase == null ? 0 : PriorPhase.StartingUVWidth);
                        int StartingUVHeight = Cutscene.GetAttributeAsInt(TransitionElement, "StartingUVHeight", PriorPhase == null ? 0 : PriorPhase.StartingUVHeight);
                        ZenmevelPoint StartingUV = new ZenmevelPoint(Cutscene.GetAttributeAsInt(TransitionElement, "StartingU", PriorPhase == null ? 0 : PriorPhase.StartingUV.X), Cutscene.GetAttributeAsInt(TransitionElement, "StartingV", PriorPhase == null ? 0 : PriorPhase.StartingUV.Y));

                        SceneSpriteDisplayPhase Phase = new SceneSpriteDisplayPhase(DurationInSeconds, StartingLocation, MovementType, SpecialMovementMaximumMagnitude,
                            StartingAlpha, StartingRotationDegrees, RotationAnchorType, StartingHorizontalScale, StartingVerticalScale,
                            FlipHorizontally, FlipVertically, StartingUVWidth, StartingUVHeight, StartingUV);
                        SpriteDisplay.Phases.Add(Phase);

                        PriorPhase = Phase;
                    }

                }

            }
            catch (System.Exception e) {
                LogError("Error loading scene: " + FileName + System.Environment.NewLine + e);
            }
        }

        return ToReturn;
    }

    /// <summary>
    /// Shows the message on screen in light red and also writes it to the debug log.
    /// </summary>
    public static void LogError(string Text)
    {
        ZenmevelGUIManager.Instance.AddLocalMessage(Text, ColorMath.LightRed);
        ZenmevelDebugging.ZenmevelDebugLog(Text, Verbosity.Silent);
    }

    /// <summary>
    /// Only the exact lowercase strings true and false count; anything else, such as True, gives
    /// DefaultValue.
    /// </summary>
    private static bool GetAttributeAsBool( XmlElement Element, string AttributeName, bool DefaultValue )
    {
        if ( Element.HasAttribute( AttributeName ) ) {
            if ( Element.GetAttribute( AttributeName ) == "false" )
                return false;
            else
            if ( Element.GetAttribute( AttributeName ) == "true" )
                return true;
        }
        return DefaultValue;
    }
    private static string GetAttributeAsString( XmlElement Element, string AttributeName, string DefaultValue )
    {
        if ( Element.HasAttribute(AttributeName) )
            return Element.GetAttribute(AttributeName);
        return DefaultValue;
    }
    /// <summary>
    /// A value that does not parse as an integer gives DefaultValue.
    /// </summary>
    private static int GetAttributeAsInt( XmlElement Element, string AttributeName, int DefaultValue )
    {
        int ToReturn;
        if ( Element.HasAttribute(AttributeName) && int.TryParse( Element.GetAttribute(AttributeName), out ToReturn ) )
            return ToReturn;
        return DefaultValue;
    }
    /// <summary>
    /// Enum.Parse throws on a name that is not in T. Within segment parsing, that exception is
    /// caught and logged as a segment error.
    /// </summary>
    private static T GetAttributeAsEnum<T>( XmlElement Element, string AttributeName, T DefaultValue )
    {
        if ( Element.HasAttribute(AttributeName) )
            return (T)System.Enum.Parse( typeof(T), Element.GetAttribute(AttributeName) );
        return DefaultValue;
    }


    #endregion
}

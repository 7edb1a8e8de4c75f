/*
 * Loads cutscenes from the XML files in the Scenes folder into a shared registry, then plays one
 * at a time as the game's current scene. Each scene holds segments made of text displays and of
 * sprites that move and fade. Start saves the active theme and swaps in the first segment's theme.
 * TriggerNextSegment advances through segments, DoFixedTimingUpdates ticks the frame counter and
 * theme offset, and the two render methods draw the current segment's sprites and text. End
 * restores the saved theme and runs the end callback. Inside an adventure, a scene unlocked by a
 * visible map node can start automatically, and a start can be sent to networked players.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

public class Scene
{
  //statics
  public static bool RenderedAnySceneLastFrame = false;

  /// <summary>
  /// These three collections and the two defaults below are rebuilt together by
  /// ResetInstanceCollections; Dictionary is keyed by the file name without its extension.
  /// </summary>
  public static Dictionary<string, Scene> Dictionary = new Dictionary<string, Scene>();
  public static List<Scene> List = new List<Scene>();
  public static List<string> ListOfNames = new List<string>();

  /// <summary>
  /// Assigned when a loaded file name starts with the matching prefix, and the last matching file
  /// read wins. Start never records either default as viewed.
  /// </summary>
  public static Scene DefaultPlushyPileScene = null;
  public static Scene DefaultCreditsScene = null;

  /// <summary>
  /// Does nothing when TryToFindSceneThatShouldShowImmediately returns null; otherwise the scene is
  /// started with network sync requested.
  /// </summary>
  public static void PlayNextSceneIfAnyToPlayImmediately()
  {
    Scene s = TryToFindSceneThatShouldShowImmediately();
    if ( s != null )
    {
      s.Start( true ); //this implicitly sets the Current, and calls record
      s.IgnoreNextTriggerNextSegment = true;  //so make sure that this doesn't auto advance on the first frame played
    }
  }

  /// <summary>
  /// Walks the adventure's map nodes in list order and returns the first scene that meets all of
  /// these: a revealed or completed node unlocks it, the node is flagged ShowSceneImmediately, the
  /// name is in Dictionary, and it is unviewed in the current adventure state. Hidden nodes and
  /// unknown names are skipped.
  /// </summary>
  public static Scene TryToFindSceneThatShouldShowImmediately()
  {
    if ( Game.Instance.CurrentAdventure == null || Game.Instance.CurrentAdventureState == null )
      return null; //don't check for scenes NOT in an adventure
    foreach ( AdventureMapNode node in Game.Instance.CurrentAdventure.MapNodes )
    {
      if ( node.CurrentState == AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED ||
           node.CurrentState == AdventureMapNodeMarkerState.COMPLETED )
      { // keep going
      }
      else
        continue; //skip it

      //at this point it's something that the player can already see, or at least is about to see
      if ( node.NameOfSceneUnlockedWithThisNode != null &&
            node.NameOfSceneUnlockedWithThisNode != "" &&
            Scene.Dictionary.ContainsKey( node.NameOfSceneUnlockedWithThisNode ) &&
            node.ShowSceneImmediately )
      {
        Scene s = Scene.Dictionary[node.NameOfSceneUnlockedWithThisNode];
        // Start records non-default scenes as viewed, and that is what stops the same scene from
        // being returned again.
        if ( s != null && !Game.Instance.CurrentAdventureState.GetHasViewedScene( s ) )
          return s;
      }
    }
    return null;
  }

  /// <summary>
  /// Clears the registry and reloads every .xml file in the Scenes folder under the current
  /// directory. A missing folder leaves the registry empty, and files that fail to load are skipped
  /// without being listed.
  /// </summary>
  public static void ResetInstanceCollections()
  {
    Scene.Dictionary.Clear();
    Scene.List.Clear();
    Scene.ListOfNames.Clear();
    DefaultPlushyPileScene = null;
    DefaultCreditsScene = null;
    //readin
    string path = "Scenes/";
    string fullpath = Configuration.CurrentDirectory + path;
    if ( !Directory.Exists( fullpath ) )
      return;
    string[] files = Directory.GetFiles( fullpath, "*.xml" );
    Scene s;
    foreach ( string file in files )
    {
      // Load rebuilds the full path from the bare name, so FileName ends up as the file name
      // without extension.
      s = Scene.Load( Path.GetFileNameWithoutExtension( file ) );
      if ( s == null )
        continue;
      Scene.List.Add( s );
      Scene.ListOfNames.Add( s.FileName );
      // Indexer assignment rather than Add, so a repeated name replaces the entry instead of
      // throwing.
      Scene.Dictionary[s.FileName] = s;

      // Prefix match, so any name beginning with these strings qualifies, for example a name with
      // a suffix added.
      if ( s.FileName.StartsWith( "DefaultPlushyPileScene" ) )
        DefaultPlushyPileScene = s;
      else if ( s.FileName.StartsWith( "DefaultCreditsScene" ) )
        DefaultCreditsScene = s;
    }
  }

  /// <summary>
  /// Shows a message and returns null when the file does not exist. Otherwise it hands the whole
  /// text to LoadFromString, and the scene keeps that raw text for network sync.
  /// </summary>
  public static Scene Load( string FileName )
  {
    string path = Configuration.CurrentDirectory + "Scenes/" + FileName + ".xml";
    if ( !File.Exists( path ) )
    {
      ZenmevelGUIManager.Instance.AddMessage( "Missing scene: " + FileName, suppressIfLoading: false );
      return null;
    }
    string backup = File.ReadAllText( path ); //create a temp backup of the string data
    return LoadFromString( FileName, backup );
  }

  /// <summary>
  /// Parses scene XML into a Scene. Text that cannot be parsed, or that has no root element, gives
  /// null and a message. An exception inside one SceneSegment is reported and skips the rest of
  /// that segment, but the scene is still returned.
  /// </summary>
  public static Scene LoadFromString( string FileName, string StringData )
  {

    XmlDocument mapDoc = null;
    XmlElement element = null;
    try
    {
      mapDoc = new XmlDocument();
      // With no resolver, the parser does not fetch external DTDs or entities referenced by the
      // text.
      mapDoc.XmlResolver = null;
      using ( TextReader reader = new StringReader( StringData ) )
      {
        mapDoc.Load( reader );
      }

      element = mapDoc.DocumentElement;
    }
    catch
    {
      ZenmevelGUIManager.Instance.AddMessage( "Error opening scene: " + FileName, suppressIfLoading: false );
      return null;
    }

    if ( element == null )
    {
      ZenmevelGUIManager.Instance.AddMessage( "Blank scene: " + FileName, suppressIfLoading: false );
      return null;
    }

    bool ShowImmediately = GetAttributeAsBool( element, "ShowImmediately", false );
    Scene s = new Scene( FileName, StringData, ShowImmediately );

    XmlNodeList xmlNodeList;

    // Incremented before the try block, so a failed segment still uses up its index and
    // translation lookups stay tied to each SceneSegment's position in the file.
    int segmentIndex = -1;
    // GetElementsByTagName matches descendants at any depth, in document order.
    foreach ( XmlElement segmentElement in element.GetElementsByTagName( "SceneSegment" ) )
    {
      segmentIndex++;
      try
      {

        GameTheme theme = null;
        // An empty or unknown theme folder leaves theme null rather than failing.
        string ThemeFolder = GetAttributeAsString( segmentElement, "ThemeFolder", null );
        if ( ThemeFolder != null && ThemeFolder != "" )
        {
          if ( GameTheme.ThemeDictionary.ContainsKey( ThemeFolder ) )
            theme = GameTheme.ThemeDictionary[ThemeFolder];
        }
        string OverrideMusicTrackPath = GetAttributeAsString( segmentElement, "OverrideMusicTrackPath", null );
        // Gives -1 when the attribute is absent or is not an integer.
        int FramesUntilAutoAdvance = GetAttributeAsInt( segmentElement, "FramesUntilAutoAdvance", -1 );
        int ThemeOffsetX = GetAttributeAsInt( segmentElement, "ThemeOffsetX", 0 );
        int ThemeOffsetY = GetAttributeAsInt( segmentElement, "ThemeOffsetY", 0 );
        bool JumpToThemeOffset = GetAttributeAsBool( segmentElement, "JumpToThemeOffset", false );

        SceneSegment ss = new SceneSegment( theme, OverrideMusicTrackPath, FramesUntilAutoAdvance, ThemeOffsetX, ThemeOffsetY, JumpToThemeOffset );
        // Added before its children are read, so if an exception occurs below, the segment stays
        // in the list with only the displays parsed so far.
        s.Segments.Add( ss );

        int textIndex = -1;
        foreach ( XmlElement textElement in segmentElement.GetElementsByTagName( "TextDisplay" ) )
        {
          textIndex++;
          List<SceneTextDisplaySegment> segs = new List<SceneTextDisplaySegment>();
          xmlNodeList = textElement.GetElementsByTagName( "TextSegment" );
          // A TextDisplay with no TextSegment children becomes one segment with sub-index 0. It
          // takes the whole inner text and default settings: not shown right after the prior one,
          // max display skip 1, and no border color or sound.
          if ( xmlNodeList.Count == 0 )
          {
            // A translation keyed by scene name, segment index, text display index and sub-segment
            // index replaces the XML text when one exists.
            string textToAnimate = Language.GetTranslatedSceneTextIfAny( s.FileName, segmentIndex, textIndex, 0 );
            if ( textToAnimate == null )
              textToAnimate = textElement.InnerText;

            segs.Add( new SceneTextDisplaySegment( Language.FormatInnerText( textToAnimate ), false, 1, "", "" ) );
          }
          else
          {
            int segmentIndex2 = -1;
            foreach ( XmlElement segmentElement2 in xmlNodeList )
            {
              segmentIndex2++;

              string textToAnimate = Language.GetTranslatedSceneTextIfAny( s.FileName, segmentIndex, textIndex, segmentIndex2 );
              if ( textToAnimate == null )
                textToAnimate = segmentElement2.InnerText;

              segs.Add( new SceneTextDisplaySegment( Language.FormatInnerText( textToAnimate ),
                                                     GetAttributeAsBool( segmentElement2, "ShowsImmediatelyAfterPrior", false ),
                                                      GetAttributeAsInt( segmentElement2, "MaxDisplaySkip", 1 ),
                                                      GetAttributeAsString( segmentElement2, "BorderColor", "" ),
                                                      GetAttributeAsString( segmentElement2, "SoundOnShow", "" ) ) );
            }
          }

          // The attribute must match an enum member name exactly. Enum.Parse throws otherwise,
          // which lands in the segment-level catch.
          FontType FontName = GetAttributeAsEnum<FontType>( textElement, "FontName", FontType.BlackSmall );
          int Width = GetAttributeAsInt( textElement, "Width", 300 );
          int Height = GetAttributeAsInt( textElement, "Height", 150 );
          int LocationX = GetAttributeAsInt( textElement, "LocationX", 0 );
          int LocationY = GetAttributeAsInt( textElement, "LocationY", 0 );
          bool ShowBackground = GetAttributeAsBool( textElement, "ShowBackground", true );
          bool IsCreditsScroll = GetAttributeAsBool( textElement, "IsCreditsScroll", false );

          SceneTextDisplay std = new SceneTextDisplay( segs, FontName, Width, Height, LocationX, LocationY, ShowBackground, IsCreditsScroll );
          ss.TextDisplays.Add( std );
        }

        foreach ( XmlElement spriteElement in segmentElement.GetElementsByTagName( "SpriteDisplay" ) )
        {
          GameImageAnimator animator = null;
          GameImage image = null;
          string AnimatorPath = GetAttributeAsString( spriteElement, "AnimatorPath", null );
          // Animator and raw image are read independently, so either, both or neither may be set.
          if ( AnimatorPath != null )
          {
            List<GameImage> list = new List<GameImage>();
            Game.Instance.FillAnimationList( list, AnimatorPath, false );
            animator = Game.Instance.LoadAnimator( AnimatorPath, list, false );
          }
          string ImageRawPath = GetAttributeAsString( spriteElement, "ImageRawPath", null );
          if ( ImageRawPath != null )
            image = Game.Instance.LoadImageRaw( ImageRawPath, false );
          ZenmevelPoint StartingCoordinates;
          StartingCoordinates.X = GetAttributeAsInt( spriteElement, "StartingX", 0 );
          StartingCoordinates.Y = GetAttributeAsInt( spriteElement, "StartingY", 0 );
          ZenmevelPoint EndingCoordinates;
          // Ending coordinates default to the starting ones, so a sprite with no EndingX or
          // EndingY stays in place.
          EndingCoordinates.X = GetAttributeAsInt( spriteElement, "EndingX", StartingCoordinates.X );
          EndingCoordinates.Y = GetAttributeAsInt( spriteElement, "EndingY", StartingCoordinates.Y );
          int FramesUntilMovementStarts = GetAttributeAsInt( spriteElement, "FramesUntilMovementStarts", 0 );
          int MovementDurationInFrames = GetAttributeAsInt( spriteElement, "MovementDurationInFrames", 0 );
          bool LoopsMovement = GetAttributeAsBool( spriteElement, "LoopsMovement", false );
          SceneSpriteMovementType MovementType = GetAttributeAsEnum<SceneSpriteMovementType>( spriteElement, "MovementType", SceneSpriteMovementType.STRAIGHT_LINE );
          int SpecialMovementMaximumMagnitude = GetAttributeAsInt( spriteElement, "SpecialMovementMaximumMagnitude", 0 );
          int FramesUntilFadeInStarts = GetAttributeAsInt( spriteElement, "FramesUntilFadeInStarts", 0 );
          int FadeInDurationInFrames = GetAttributeAsInt( spriteElement, "FadeInDurationInFrames", 0 );
          bool IsPlushyPile = GetAttributeAsBool( spriteElement, "IsPlushyPile", false );
          // Marks the scene so that Start precomputes the pile layout.
          if ( IsPlushyPile )
            s.hasAnyPlushyPiles = true;

          SceneSpriteDisplay ssd = new SceneSpriteDisplay( animator, image,
                                                            StartingCoordinates,
                                                            EndingCoordinates,
                                                            FramesUntilMovementStarts,
                                                            MovementDurationInFrames,
                                                            LoopsMovement,
                                                            MovementType,
                                                            SpecialMovementMaximumMagnitude,
                                                            FramesUntilFadeInStarts,
                                                            FadeInDurationInFrames,
                                                            IsPlushyPile );
          ss.SpriteDisplays.Add( ssd );
        }
      }
      catch ( Exception e )
      {
        ZenmevelGUIManager.Instance.AddMessage( "Error loading scene: " + FileName + Environment.NewLine + e, suppressIfLoading: false );
        continue;
      }
    }

    return s;
  }

  /// <summary>
  /// Only the exact lowercase strings true and false are recognized. Any other value, such as True
  /// or 1, gives DefaultValue.
  /// </summary>
  private static bool GetAttributeAsBool( XmlElement Element, string AttributeName, bool DefaultValue )
  {
    if ( Element.HasAttribute( AttributeName ) )
    {
      if ( Element.GetAttribute( AttributeName ) == "false" )
        return false;
      else if ( Element.GetAttribute( AttributeName ) == "true" )
        return true;
    }

    return DefaultValue;
  }

  /// <summary>
  /// A present but empty attribute returns an empty string, not DefaultValue.
  /// </summary>
  private static string GetAttributeAsString( XmlElement Element, string AttributeName, string DefaultValue )
  {
    if ( Element.HasAttribute( AttributeName ) )
      return Element.GetAttribute( AttributeName );

    return DefaultValue;
  }

  /// <summary>
  /// Falls back to DefaultValue when the attribute is missing or TryParse fails, for example on
  /// 12px or a value outside the Int32 range.
  /// </summary>
  private static int GetAttributeAsInt( XmlElement Element, string AttributeName, int DefaultValue )
  {
    if ( Element.HasAttribute( AttributeName ) )
    {
      int returner;
      if ( Int32.TryParse( Element.GetAttribute( AttributeName ), out returner ) )
        return returner;
    }
    return DefaultValue;
  }

  /// <summary>
  /// Unlike the other attribute readers, this one throws on an unrecognized value instead of
  /// returning the default.
  /// </summary>
  private static T GetAttributeAsEnum<T>( XmlElement Element, string AttributeName, T DefaultValue )
  {
    if ( Element.HasAttribute( AttributeName ) )
    {
      return (T)( Enum.Parse( typeof( T ), Element.GetAttribute( AttributeName ) ) );
    }

    return DefaultValue;
  }
  //end statics

  //instance time!
  public readonly string FileName;
  /// <summary>
  /// Kept so that Start can send the full XML to networked peers.
  /// </summary>
  public readonly string StringData;
#region scene segments
  /// <summary>
  /// Null before Start, after End, and once TriggerNextSegment has moved past the last segment.
  /// </summary>
  public SceneSegment CurrentSegment
  {
    get
    {
      if ( CurrentSegmentIndex < 0 || CurrentSegmentIndex >= Segments.Count )
        return null;
      return Segments[CurrentSegmentIndex];
    }
  }
  public readonly List<SceneSegment> Segments = new List<SceneSegment>();
  /// <summary>
  /// -1 means not playing; Start sets it to 0 and End sets it back to -1. After the last segment it
  /// equals Segments.Count, which the update and render methods treat as finished.
  /// </summary>
  int CurrentSegmentIndex = -1; //start out not started
  /// <summary>
  /// Frames since the current segment began; RenderFromInTheme uses it to time movement and fading.
  /// </summary>
  int CurrentFrameWithinSegment = -1;
#endregion

  /// <summary>
  /// The theme that was active before Start; End puts it back.
  /// </summary>
  private GameTheme ThemeWhenSceneStarted = null;

  private bool hasAnyPlushyPiles = false;
  /// <summary>
  /// End invokes it once with false and then clears it.
  /// </summary>
  public ZenmevelButtonClickDelegate CallOnEndDelegate = null;
  /// <summary>
  /// The next TriggerNextSegment call consumes this flag and returns without advancing.
  /// </summary>
  public bool IgnoreNextTriggerNextSegment = false;
  /// <summary>
  /// Set by the first render; DoFixedTimingUpdates does nothing until then, so frame counting
  /// begins with what is actually drawn.
  /// </summary>
  public bool HasRenderedYet = false;

  private Scene( string FileName, string StringData, bool ShowImmediately )
  {
    this.FileName = FileName;
    this.StringData = StringData;
  }
  /// <summary>
  /// Order matters here. The previous theme is saved before being cleared, the static-background
  /// setting is recalculated with no theme set, and only then is segment 0's theme applied. A scene
  /// with no segments ends at once, which restores the saved theme.
  /// </summary>
  public void Start( bool ShouldBeSyncedOverNetwork )
  {
    CurrentSegmentIndex = 0;
    CurrentFrameWithinSegment = 0;
    Game.Instance.CurrentScene = this;
    foreach ( SceneSegment s in Segments )
      s.Reset( true );
    ClearTransitionalData();
    ThemeWhenSceneStarted = Game.Instance.CurrentTheme; //store it so we can restore after
    Game.Instance.CurrentTheme = null; //blank it out
    Game.Instance.RecalculateThemeShouldUseStaticBackground();
    if ( Segments.Count > 0 )
      Game.Instance.CurrentTheme = Segments[0].Theme;
    else
      this.End();

    // The default credits and plushy pile scenes are never recorded, so they never count as
    // viewed.
    if ( Game.Instance.CurrentAdventureState != null && this != Scene.DefaultCreditsScene && this != Scene.DefaultPlushyPileScene )
      Game.Instance.CurrentAdventureState.RecordSceneViewed( this );

    //to make the plushy pile animation code faster
    if ( hasAnyPlushyPiles )
    {
      offsetsForPlushies.Clear();
      rotationsForPlushies.Clear();
      
      // Pile size follows the achievement count: the current adventure's statistics when an
      // adventure state exists, otherwise the all-time ones. RenderFromInTheme makes the same
      // choice.
      StatisticSet set = Game.Instance.GameSettings.AllTimeStatistics;
      if ( Game.Instance.CurrentAdventureState != null )
        set = Game.Instance.CurrentAdventureState.Statistics;
      
      if ( set.Achievements.Count > 0 )
        FillListsWithOffsetsAndRotationsForPlushies( offsetsForPlushies, rotationsForPlushies, set.Achievements.Count, 32 );
    }

    // Runs only when sync is requested, in network play, with non-empty XML. Name and XML are
    // compressed separately and joined with a pipe. A server broadcasts the result to everyone; a
    // client sends it to the server instead.
    if ( ShouldBeSyncedOverNetwork && NetworkHandling.Instance.IsNetworkPlay && this.StringData != "" )
    {
      string rawString = Compressor.CompressStringBZip( this.FileName ) + "|" + Compressor.CompressStringBZip( this.StringData );
      if ( NetworkServerWrapper.Instance.IsServerRunning )
        NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_DefinitelyPlayCutscene, rawString );
      else if ( NetworkClientWrapper.Instance.IsClientRunning )
        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_DefinitelyPlayCutscene, rawString );
    }
  }

  private readonly List<ZenmevelPoint> offsetsForPlushies = new List<ZenmevelPoint>();
  private readonly List<int> rotationsForPlushies = new List<int>();
  /// <summary>
  /// Lays points out as a triangle that widens downward. Row n holds n+1 points spaced
  /// DesiredDistanceBetweenPoints apart, shifted left by half a spacing per row to stay centred.
  /// For 4 points at 32 this gives (0,0), then (-16,32) and (16,32), then (-32,64). Each point also
  /// gets a random rotation from 0 to 359.
  /// </summary>
  private void FillListsWithOffsetsAndRotationsForPlushies( List<ZenmevelPoint> OffsetListToFill, List<int> RotationListToFill, int PointsDesired, int DesiredDistanceBetweenPoints )
  {
    if ( PointsDesired <= 0 )
      return;

    int pointsLeft = PointsDesired;
    int halfDistanceBetweenPoints = DesiredDistanceBetweenPoints / 2;
    int pointsAcrossForThisRing = 0; //starts at 0 so we show just one, in the middle. First time through the loop we'll bump it up to 1 and then it will show 1 additional
    int verticalRing = 0;
    int horizontalOffset = 0;

    while ( pointsLeft > 0 )
    {
      pointsAcrossForThisRing++;
      for ( int horizontalIndex = 0; horizontalIndex < pointsAcrossForThisRing; horizontalIndex++ )
      {
        OffsetListToFill.Add( ZenmevelPoint.Create( horizontalOffset + ( horizontalIndex * DesiredDistanceBetweenPoints ), verticalRing * DesiredDistanceBetweenPoints ) );
        RotationListToFill.Add( Configuration.PermanentRandom.Next( 0, 360 ) );
        pointsLeft--;
        if ( pointsLeft <= 0 )
          return;
      }
      verticalRing++;
      horizontalOffset -= halfDistanceBetweenPoints;
    }
  }

  /// <summary>
  /// Clears the current scene before recalculating the background setting, then restores the saved
  /// theme and resets every segment, so the scene is ready for another Start.
  /// </summary>
  public void End()
  {
    Game.Instance.CurrentScene = null;
    Game.Instance.RecalculateThemeShouldUseStaticBackground();
    Game.Instance.CurrentTheme = ThemeWhenSceneStarted;
    ThemeWhenSceneStarted = null;
    CurrentSegmentIndex = -1;
    CurrentFrameWithinSegment = -1;
    foreach ( SceneSegment s in Segments )
      s.Reset( false );
    if ( CallOnEndDelegate != null )
    {
      CallOnEndDelegate( false );
      CallOnEndDelegate = null;
    }
  }

  /// <summary>
  /// Advancing takes two steps. The current segment's TryAdvance must return true before the index
  /// moves on. Entering a new segment resets the frame counter and links matching sprites for a
  /// smooth handoff.
  /// </summary>
  public void TriggerNextSegment()
  {
    if ( IgnoreNextTriggerNextSegment )
    {
      IgnoreNextTriggerNextSegment = false;
      return;
    }
    
    SceneSegment oldSegment = null;
    if ( CurrentSegmentIndex < Segments.Count )
    {
      //we're in the middle of a segment, record this
      oldSegment = Segments[CurrentSegmentIndex];
      // False means the segment still has more to show, so the scene stays on it.
      if ( !oldSegment.TryAdvance() )
        return;
    }
    //move on to the next one
    CurrentSegmentIndex++;
    CurrentFrameWithinSegment = 0;
    // Past the last segment nothing more happens here; the next DoFixedTimingUpdates call sees the
    // index out of range and ends the scene.
    if ( CurrentSegmentIndex < Segments.Count )
    {
      SceneSegment newSegment = Segments[CurrentSegmentIndex];

      //make it easier to just read the data from the previous sprite, if it's the same image
      foreach ( SceneSpriteDisplay ssd in newSegment.SpriteDisplays )
      {
        int numOccurances = 0;
        SceneSpriteDisplay lastOccurance = null;
        // Counting stops at two, because only the case of exactly one matching old sprite is acted
        // on.
        foreach ( SceneSpriteDisplay oldSSD in oldSegment.SpriteDisplays )
        {
          if ( ssd.GetUsesSameResourceAs( oldSSD ) )
          {
            lastOccurance = oldSSD;
            numOccurances++;
          }
          if ( numOccurances >= 2 )
            break; //we're past the 1 mark, that's all we care about
        }
        if ( numOccurances == 1 )
        {
          // Both sprites must be moving, meaning a non-zero average speed. The new sprite then
          // starts drawing from where the old one was last drawn and slides toward its own path.
          if ( lastOccurance.AverageSpeed != 0 && ssd.AverageSpeed != 0 )
          {
            ssd.InTransition = true;
            ssd.TransitionalCoordinates = lastOccurance.LastCoordinatesDrawnAt;
          }
        }
      }
    }
  }

  /// <summary>
  /// Fixed-step tick. It ends the scene once past the last segment; otherwise it advances the frame
  /// counter, updates the segment and moves the theme offset toward the segment's target.
  /// </summary>
  public void DoFixedTimingUpdates()
  {
    if ( !HasRenderedYet )
      return;

    if ( CurrentSegmentIndex >= Segments.Count )
    {
      End();
      return;
    }
    CurrentFrameWithinSegment++;
    SceneSegment segment = Segments[CurrentSegmentIndex];
    segment.Update();

    if ( segment.JumpToThemeOffset )
    {
      Game.Instance.ThemeOffsetX = segment.ThemeOffsetX;
      Game.Instance.ThemeOffsetY = segment.ThemeOffsetY;
    }
    else
    {
      // Without JumpToThemeOffset the offset moves one unit per tick on each axis, so going from 0
      // to 30 takes 30 ticks.
      if ( Game.Instance.ThemeOffsetX > segment.ThemeOffsetX )
        Game.Instance.ThemeOffsetX--;
      else if ( Game.Instance.ThemeOffsetX < segment.ThemeOffsetX )
        Game.Instance.ThemeOffsetX++;

      if ( Game.Instance.ThemeOffsetY > segment.ThemeOffsetY )
        Game.Instance.ThemeOffsetY--;
      else if ( Game.Instance.ThemeOffsetY < segment.ThemeOffsetY )
        Game.Instance.ThemeOffsetY++;
    }
  }

  /// <summary>
  /// Draws the current segment's sprites in the theme layer, switching the game theme to the
  /// segment's theme if needed. For each sprite it computes the position from movement timing, then
  /// applies any transition slide, then takes alpha from fade timing.
  /// </summary>
  public void RenderFromInTheme( UnityRenderer R )
  {
    this.HasRenderedYet = true;
    if ( CurrentSegmentIndex >= Segments.Count )
      return;

    RenderedAnySceneLastFrame = true;
    SceneSegment segment = Segments[CurrentSegmentIndex];
    if ( Game.Instance.CurrentTheme != segment.Theme )
      Game.Instance.CurrentTheme = segment.Theme;

    foreach ( SceneSpriteDisplay ssd in segment.SpriteDisplays )
    {
      ssd.SetAnimationIfAny();
      int displayXNow;
      int displayYNow;
      // Before movement starts, the sprite sits at its start point. With zero duration, or once a
      // non-looping movement is over, it sits at its end point.
      if ( CurrentFrameWithinSegment < ssd.FramesUntilMovementStarts )
      {
        displayXNow = ssd.StartingCoordinates.X;
        displayYNow = ssd.StartingCoordinates.Y;
      }
      else if ( ssd.MovementDurationInFrames == 0 ||
                ( !ssd.LoopsMovement && ssd.FramesUntilMovementStarts + ssd.MovementDurationInFrames <= CurrentFrameWithinSegment ) )
      {
        displayXNow = ssd.EndingCoordinates.X;
        displayYNow = ssd.EndingCoordinates.Y;
      }
      else
      {
        // Worked example: movement starts at frame 10, lasts 20 frames, and X goes from 0 to 100.
        // At frame 15, 5 frames have passed, which is 25 percent, so X = 25. If looping, at frame
        // 35 it is 25 frames passed, 5 into pass 1; pass 1 is odd, so it runs backwards and flips
        // to 15, which is 75 percent, so X = 75.
        float framesPassed = CurrentFrameWithinSegment - ssd.FramesUntilMovementStarts;
        float framesPassedOnCurrentPass = framesPassed % ssd.MovementDurationInFrames;
        //now flip it for ping pong
        if ( ssd.LoopsMovement )
        {
          //determine what direction we're going in now, by figuring out how many complete passes - complete toggles - have been done
          int directionTemp = (int)framesPassed / ssd.MovementDurationInFrames;
          bool goingForwardsNow;
          if ( directionTemp % 2 == 0 )
            goingForwardsNow = true;
          else
            goingForwardsNow = false;
          if ( !goingForwardsNow )
            framesPassedOnCurrentPass = ssd.MovementDurationInFrames - framesPassedOnCurrentPass;
        }
        float percentOfMovementCompleted = framesPassedOnCurrentPass / ssd.MovementDurationInFrames;
        float offsetTemp;

        offsetTemp = ssd.EndingCoordinates.X - ssd.StartingCoordinates.X;
        int totalOffsetNowX = (int)( offsetTemp * percentOfMovementCompleted );
        displayXNow = ssd.StartingCoordinates.X + totalOffsetNowX;

        offsetTemp = ssd.EndingCoordinates.Y - ssd.StartingCoordinates.Y;
        int totalOffsetNowY = (int)( offsetTemp * percentOfMovementCompleted );
        displayYNow = ssd.StartingCoordinates.Y + totalOffsetNowY;

        // The wave adds one full sine cycle per pass on top of the straight line, reaching
        // SpecialMovementMaximumMagnitude a quarter of the way through.
        if ( ssd.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_X ||
             ssd.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_BOTH )
          displayXNow += (int)( ssd.SpecialMovementMaximumMagnitude * Math.Sin( Math.PI * 2 * percentOfMovementCompleted ) );

        if ( ssd.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_Y ||
             ssd.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_BOTH )
          displayYNow += (int)( ssd.SpecialMovementMaximumMagnitude * Math.Sin( Math.PI * 2 * percentOfMovementCompleted ) );
      }

      //if we're in transition, add in whatever offset
      if ( ssd.InTransition )
      {
        // The transitional point steps toward the computed position by AverageSpeed on each axis
        // per render, and snaps to it once closer than one step. When both axes match, the
        // transition ends. At 10 away with speed 4, it steps 4, 4, then snaps.
        int offsetX = displayXNow - (int)ssd.TransitionalCoordinates.x;
        int offsetY = displayYNow - (int)ssd.TransitionalCoordinates.y;

        if ( offsetX < 0 )
        {
          if ( -offsetX < ssd.AverageSpeed )
            ssd.TransitionalCoordinates.x = displayXNow;
          else
            ssd.TransitionalCoordinates.x -= ssd.AverageSpeed;
        }
        else if ( offsetX > 0 )
        {
          if ( offsetX < ssd.AverageSpeed )
            ssd.TransitionalCoordinates.x = displayXNow;
          else
            ssd.TransitionalCoordinates.x += ssd.AverageSpeed;
        }

        if ( offsetY < 0 )
        {
          if ( -offsetY < ssd.AverageSpeed )
            ssd.TransitionalCoordinates.y = displayYNow;
          else
            ssd.TransitionalCoordinates.y -= ssd.AverageSpeed;
        }
        else if ( offsetY > 0 )
        {
          if ( offsetY < ssd.AverageSpeed )
            ssd.TransitionalCoordinates.y = displayYNow;
          else
            ssd.TransitionalCoordinates.y += ssd.AverageSpeed;
        }

        if ( ssd.TransitionalCoordinates.x == displayXNow && ssd.TransitionalCoordinates.y == displayYNow )
          ssd.InTransition = false;

        displayXNow = (int)ssd.TransitionalCoordinates.x;
        displayYNow = (int)ssd.TransitionalCoordinates.y;
      }

      // Recorded so TriggerNextSegment can hand this position to a matching sprite in the next
      // segment.
      ssd.LastCoordinatesDrawnAt.x = displayXNow;
      ssd.LastCoordinatesDrawnAt.y = displayYNow;

      float alphaNow;
      // Fading mirrors the movement timing. With a start of 10 and a duration of 20, alpha at
      // frame 15 is 0.25; a duration of zero makes the sprite fully opaque from the start frame
      // on.
      if ( CurrentFrameWithinSegment < ssd.FramesUntilFadeInStarts )
        alphaNow = 0;
      else if ( ssd.FadeInDurationInFrames == 0 ||
                ssd.FramesUntilFadeInStarts + ssd.FadeInDurationInFrames <= CurrentFrameWithinSegment )
        alphaNow = 1;
      else
        alphaNow = (float)( CurrentFrameWithinSegment - ssd.FramesUntilFadeInStarts ) / (float)ssd.FadeInDurationInFrames;
      
      if ( ssd.IsPlushyPile )
      {
        StatisticSet set = Game.Instance.GameSettings.AllTimeStatistics;
        if ( Game.Instance.CurrentAdventureState != null )
          set = Game.Instance.CurrentAdventureState.Statistics;
        
        // Lifts the pile by its last row's height, so the bottom row lands at the sprite's own
        // position.
        if ( offsetsForPlushies.Count > 0 )
          displayYNow -= offsetsForPlushies[offsetsForPlushies.Count-1].Y;
        ssd.CreateRandomizedAnimatorCopies( offsetsForPlushies.Count, 1800, 140 );

        // Draws one plushy per point, limited to the smaller of the offset count and the current
        // achievement count.
        for ( int i = 0; i < offsetsForPlushies.Count && i < set.Achievements.Count; i++ )
          R.DrawImage( ssd.GetCurrentRandomizedImage( i ), displayXNow + offsetsForPlushies[i].X, displayYNow + offsetsForPlushies[i].Y, new Color( 1, 1, 1, alphaNow ), ShaderType.Normal, rotationsForPlushies[i], true );
      }
      else
      {
        R.DrawImage( ssd.CurrentImage, displayXNow, displayYNow, new Color( 1, 1, 1, alphaNow ), ShaderType.Normal, 0f, false );
      }
    }
  }

  /// <summary>
  /// Text is drawn in the GUI pass, separately from sprites, and nothing is drawn once the index is
  /// past the last segment.
  /// </summary>
  public void RenderGUI( UnityRenderer R )
  {
    if ( CurrentSegmentIndex >= Segments.Count )
      return;

    SceneSegment segment = Segments[CurrentSegmentIndex];
    foreach ( SceneTextDisplay std in segment.TextDisplays )
    {
      std.Render( R );
    }
  }

  /// <summary>
  /// Start calls this before the theme swap, so no sprite carries a transition into a new
  /// playthrough.
  /// </summary>
  public void ClearTransitionalData()
  {
    foreach ( SceneSegment ss in Segments )
      ss.ClearTransitionalData();
  }
}

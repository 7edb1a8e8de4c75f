/*
 * Startup and per-frame display code for the Game class. LoadFirstCriticalData runs once: it finds
 * the updater data folder from Unity's data path, climbs to the parent game's RuntimeData folder,
 * and stores the numbered update zips and the parent executable in Configuration. It then builds
 * the UI sprite definitions, expansion flags and settings. UpdateDisplay is the per-frame draw
 * path: IncrementDrawCycle resets the renderer, the game is drawn, per-frame hover and tooltip
 * state is cleared, and in the Main run status a status text is drawn listing those Configuration
 * paths and the pending updates. The other members are popup helpers, screen-offset math, floating
 * text and debris outside the simulation, and camera setup.
 */
using System;
using System.IO;
using UnityEngine;
using System.Threading;
using Random = System.Random;
using Ionic.Zip;

public partial class Game {
    /// <summary>
    /// Fills all updater and parent-game paths into Configuration, then sets up fonts, language,
    /// sprite definitions, expansion flags and settings. Errors in path discovery are caught and
    /// logged, so the later setup still runs.
    /// </summary>
    public void LoadFirstCriticalData() {
        // The flag is set before any work, so a later call returns at once even if the first one
        // failed partway. This matters because CurrentUpdatesListIndexes is only appended to, and
        // a second pass would add the same indexes again.
        if (hasLoadedFirstCriticalData) return;
        hasLoadedFirstCriticalData = true;

        try {
            Game.Instance.MainThread = Thread.CurrentThread;
            Configuration.CurrentDirectory = Application.dataPath;

            // Backslashes become forward slashes so that every later EndsWith, LastIndexOf("/")
            // and Replace behaves the same on Windows and macOS paths.
            Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace("\\", "/");
            Boolean LaunchedDirectlyFromMac = false;
            if (!Configuration.CurrentDirectory.EndsWith("/")) Configuration.CurrentDirectory += "/";
            // When the data path ends in a known build folder, that folder is swapped for a
            // sibling UpdaterData folder. Example: "C:/Games/AVVW_Data/" becomes
            // "C:/Games/UpdaterData/". Any other path leaves LaunchedDirectlyFromMac false and
            // falls through to the working-directory rule below.
            switch (Configuration.GetApplicationPlatform()) {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    if (Configuration.CurrentDirectory.EndsWith("Assets/")) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("Assets/"));
                        Configuration.CurrentDirectory += "UpdaterData/";
                        LaunchedDirectlyFromMac = true;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer:
                    if (Configuration.CurrentDirectory.EndsWith("AVVW_Data/")) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("AVVW_Data/"));
                        Configuration.CurrentDirectory += "UpdaterData/";
                        LaunchedDirectlyFromMac = true;
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                    if (Configuration.CurrentDirectory.EndsWith("AVVW.app/Contents/")) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("AVVW.app/Contents/"));
                        Configuration.CurrentDirectory += "UpdaterData/";
                        LaunchedDirectlyFromMac = true;
                    }
                    break;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WiiPlayer:
                    LaunchedDirectlyFromMac = false;
                    break;
            }

            // Picks the extension used further down to find the parent game's executable. On Linux
            // it is read from the process command line. Platforms not listed keep the placeholder.
            String ExectuableExtension = "???";
            switch (Configuration.GetApplicationPlatform()) {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                    ExectuableExtension = ".app";
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WindowsEditor:
                    ExectuableExtension = ".exe";
                    break;
                case RuntimePlatform.LinuxPlayer:
                    if (System.Environment.CommandLine.Contains(".x86_64")) {
                        ExectuableExtension = ".x86_64";
                    } else {
                        ExectuableExtension = ".x86";
                    }
                    break;
            }

            // Without a recognized build folder, UpdaterData is resolved against the process
            // working directory instead.
            if (!LaunchedDirectlyFromMac) {
                Configuration.CurrentDirectory = Path.GetFullPath("UpdaterData/");
                Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace("\\", "/");
            }
            // If that folder is missing, three cuts at the last "/" climb two levels, because the
            // first cut only removes the trailing slash. Example: "X/a/b/UpdaterData/" becomes
            // "X/a/b/UpdaterData", then "X/a/b", then "X/a", and ends as "X/a/UpdaterData/". A
            // path with too few slashes makes Substring throw into the outer catch.
            if (!Directory.Exists(Configuration.CurrentDirectory)) {
                for (Int32 i = 0; i < 3; i++) {
                    Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("/"));
                }
                Configuration.CurrentDirectory += "/UpdaterData/";
            }

            // Removing "/UpdaterData" leaves the trailing slash, so the next line's cut drops only
            // that slash. Example: "C:/Games/UpdaterData/" gives the base "C:/Games/" and the
            // parent "C:/Games".
            Configuration.CurrentBaseDirectory = Configuration.CurrentDirectory.Replace("/UpdaterData", String.Empty);
            Configuration.CurrentParentGameBaseDirectory = Configuration.CurrentBaseDirectory.Substring(0, Configuration.CurrentBaseDirectory.LastIndexOf("/"));

            // Climbs at most three levels looking for a RuntimeData folder. If none is found, the
            // parent is left three levels up, and Directory.GetFiles on the missing updates folder
            // throws into the outer catch.
            for (Int32 i = 0; i < 3; i++) {
                if (!Directory.Exists(Configuration.CurrentParentGameBaseDirectory + "/RuntimeData/")) {
                    Configuration.CurrentParentGameBaseDirectory = Configuration.CurrentParentGameBaseDirectory.Substring(0, Configuration.CurrentParentGameBaseDirectory.LastIndexOf("/"));
                } else {
                    break;
                }
            }

            Configuration.CurrentParentGameUpdatesDirectory = Configuration.CurrentParentGameBaseDirectory + "/RuntimeData/updates/";
            // Only .zip files whose name without extension parses as an Int32 become update
            // indexes; the others are logged and skipped. Example: "12.zip", "3.zip" and
            // "notes.zip" give [3, 12] after sorting, plus one log line, while the raw array still
            // holds all three.
            Configuration.CurrentParentGameUpdatesListFilesRaw = Directory.GetFiles(Configuration.CurrentParentGameUpdatesDirectory, "*.zip");
            for (Int32 i = 0; i < Configuration.CurrentParentGameUpdatesListFilesRaw.Length; i++) {
                try {
                    Configuration.CurrentUpdatesListIndexes.Add(Convert.ToInt32(Path.GetFileNameWithoutExtension(Configuration.CurrentParentGameUpdatesListFilesRaw[i])));
                } catch {
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(Path.GetFileNameWithoutExtension(Configuration.CurrentParentGameUpdatesListFilesRaw[i]) + " is not a valid numbered version file!", Verbosity.Displayed);
                }
            }
            // Sorting puts the indexes in ascending numeric order, whatever order GetFiles
            // returned. The status text lists them in this order.
            Configuration.CurrentUpdatesListIndexes.Sort();

            // On macOS the executable is an .app bundle, which is a directory, so directories are
            // searched. Elsewhere it is a file, and its data folder is named by replacing every
            // occurrence of the extension text with "_Data/". Example: "C:/Games/AVVW.exe" gives
            // "C:/Games/AVVW_Data/". Only the first match is used; with no match, both values keep
            // whatever they held.
            switch (ExectuableExtension) {
                case ".app":
                    String[] FirstMatchingDirectory = Directory.GetDirectories(Configuration.CurrentParentGameBaseDirectory, "*" + ExectuableExtension);
                    if (FirstMatchingDirectory.Length > 0) {
                        Configuration.CurrentParentGameExecutable = FirstMatchingDirectory[0].Replace("\\", "/");
                        Configuration.CurrentParentGameExecutableSubdirectory = Configuration.CurrentParentGameExecutable + "/Contents/Data";
                    }
                    break;
                default:
                    String[] FirstMatchingFile = Directory.GetFiles(Configuration.CurrentParentGameBaseDirectory, "*" + ExectuableExtension);
                    if (FirstMatchingFile.Length > 0) {
                        Configuration.CurrentParentGameExecutable = FirstMatchingFile[0].Replace("\\", "/");
                        Configuration.CurrentParentGameExecutableSubdirectory = Configuration.CurrentParentGameExecutable.Replace(ExectuableExtension, String.Empty) + "_Data/";
                    }
                    break;
            }
        } catch (Exception e) {
            MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }

        // Any leftover files with these names in the local application data folder are deleted,
        // and a failed delete is ignored.
        Game.ClearErrorFileIfExists("LocalizationMissingErrors.txt");
        Game.ClearErrorFileIfExists("MysteryErrors.txt");
        Game.ClearErrorFileIfExists("DPS.txt");
        Game.ClearErrorFileIfExists("AttackInfo.csv");
        Game.ClearErrorFileIfExists("MonsterHealth.txt");

        NonWindowFadeDisplayTypeData.Initialize();

        SpriteFont.Initialize();
        // Language is set up with the fixed code "en" here. GameSettings is loaded only further
        // down, so saved settings cannot affect this call.
        Language.Initialize( "en" );

        // Each definition is a separate new instance even where the parameters are identical, so
        // changing one does not change the others.
        defPanel = new Sprite9PartMeshDefinition(105, 24, 24, 38);
        defPanelDark = new Sprite9PartMeshDefinition(105, 24, 24, 38);
        defPanelTrans = new Sprite9PartMeshDefinition(105, 49, 49, 65);
        defPanelTextWhite = new Sprite9PartMeshDefinition(  8, 8,  8,  8 );
        defPanelTextWhiteFlatTop = new Sprite9PartMeshDefinition(  8, 8,  8,  8 );
        defPanelTextDarker = new Sprite9PartMeshDefinition(  8, 8,  8,  8 );
        defPanelTextRed = new Sprite9PartMeshDefinition(  8, 8,  8,  8 );
        defPanelDarkness = new Sprite9PartMeshDefinition(  0,  0,  0,  0 );
        defPanelBlack = new Sprite9PartMeshDefinition(  0,  0,  0,  0 );
        defPanelWhiteness = new Sprite9PartMeshDefinition(0, 0, 0, 0);
        defButton = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding( 14, 15, 6, 14);
        defButtonLight = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding( 14, 15, 6, 14);
        defButtonBlack = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding( 14, 15, 6, 14);
        defButtonClear = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding( 14, 15, 6, 14);
        defButtonDark = new Sprite9PartMeshDefinition( 9, 12, 98, LAYER_SECONDARY ).Offsets(0, -2).Padding( 9, 10, 10, 9);
        defButtonHighlighted = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding( 14, 15, 6, 14);
        defMenuTab = new Sprite9PartMeshDefinition(  7, 12, 90, 16 ).Padding( 4, 8, 8, 8  );
        defMenuTabHighlighted = new Sprite9PartMeshDefinition(  7, 12, 90, 16 ).Padding( 4, 8, 8, 8  );
        defVerticalScrollbar = new Sprite9PartMeshDefinition( 5, 5, 23, 19 );
        defVerticalScrollbarThumb = new Sprite9PartMeshDefinition( 4, 4, 10, 8 );
        defHorizontalSlider = new Sprite9PartMeshDefinition( 0, 4, 10, 0 );
        defTextbox = new Sprite9PartMeshDefinition( 8, 8, 19, 19 );
        defSingleSelectLabel = new Sprite9PartMeshDefinition( 8, 11, 28, 36 ).Padding( 6, 12, 32, 6 );
        defSingleSelectEntry = new Sprite9PartMeshDefinition( 9, 12, 98, LAYER_SECONDARY ).Offsets(0, -2).Padding( 9, 10, 10, 9);

        // Each expansion after the base one is looked up by its numeric value under Expansions/ in
        // the updater folder, and ExpansionsInstalled is indexed by that same value. Folders that
        // do not exist are skipped.
        for ( Expansion E = Expansion.ArchipelagoWorldsVastAndWide + 1; E < Expansion.Length; E++ ) {
            String FullExpansionPath = Configuration.CurrentDirectory + "Expansions/" + (Int32)E + "/";
            if ( !Directory.Exists( FullExpansionPath ) ) continue;
            String RelativePathToExpansionProof = String.Empty;
            if ( RelativePathToExpansionProof == String.Empty ) continue;
            if ( !File.Exists( FullExpansionPath + RelativePathToExpansionProof ) ) continue;

            Instance.ExpansionsInstalled[ (Int32)E ] = true;
        }
        
        // vSyncCount is written only when it differs from the setting: 1 when UseVSync is on, 0
        // when it is off.
        GameSettings = GameSettings.LoadFromDisk();
        if ( GameSettings.UseVSync ) {
            if ( QualitySettings.vSyncCount != 1 )
                QualitySettings.vSyncCount = 1;
        } else {
            if ( QualitySettings.vSyncCount != 0 )
                QualitySettings.vSyncCount = 0;
        }
    }

    /// <summary>
    /// The folder and the file name are joined directly, with no separator added. Any exception
    /// from File.Delete is swallowed, so a file that cannot be deleted stays and the caller carries
    /// on.
    /// </summary>
    public static void ClearErrorFileIfExists(String ErrorFilename) {
        String FullPath = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
        if (File.Exists(FullPath)) {
            try {
                File.Delete(FullPath);
            } catch { } //continue on anyway
        }
    }

    public void ShowPopup(String Caption, String Text) {
        Popup.Instance.Show(Caption, Text, false, OptOutType.None);
    }

    /// <summary>
    /// The voice track starts only when Show returns true.
    /// </summary>
    public void ShowPopupWithVoice(String Caption, String Text, String VoiceToPlay) {
        if (Popup.Instance.Show(Caption, Text, false, OptOutType.None))
            PlayNewAmbientTrack(VoiceToPlay);
    }
    /// <summary>
    /// Same as the overload above, but the caller's opt-out type is passed through to Show.
    /// </summary>
    public void ShowPopupWithVoice(String Caption, String Text, String VoiceToPlay, OptOutType OptOutType) {
        if (Popup.Instance.Show(Caption, Text, false, OptOutType))
            PlayNewAmbientTrack(VoiceToPlay);
    }

    public void ShowModelessPopup(String Caption, String Text) {
        Popup.Instance.Show(Caption, Text, false, OptOutType.None);
    }

    /// <summary>
    /// The point is Unity's raw mouse position rounded to whole pixels. A coordinate equal to the
    /// width or height still counts as inside, so the accepted range is 0 to ActualWidth and 0 to
    /// ActualHeight, both inclusive.
    /// </summary>
    public Boolean GetIsMouseCursorInsideGameWindow() {
        ZenmevelPoint MousePoint = ZenmevelMouseInput.Instance.ScreenPoint;
        MousePoint =
            ZenmevelPoint.Create(
                Mathf.RoundToInt( Input.mousePosition.x ),
                Mathf.RoundToInt( Input.mousePosition.y ) );
        if ( MousePoint.X < 0 ) return false;
        if ( MousePoint.Y < 0 ) return false;
        if ( MousePoint.X > Instance.ActualWidth ) return false;
        if ( MousePoint.Y > Instance.ActualHeight ) return false;
        return true;
    }

    /// <summary>
    /// The base game is always reported as installed. Any other expansion reads the flags filled in
    /// by LoadFirstCriticalData.
    /// </summary>
    public ExpansionsStatus GetExpansionStatus( Expansion expansion ) {
        if ( expansion == Expansion.ArchipelagoWorldsVastAndWide )
            return ExpansionsStatus.Installed;
        else if ( !Instance.ExpansionsInstalled[(Int32)expansion] )
            return ExpansionsStatus.Missing;
        else
            return ExpansionsStatus.Installed;
    }

    /// <summary>
    /// True when either scene slot holds a scene or the narrative handler reports that it is
    /// active.
    /// </summary>
    public Boolean GetIsCutsceneOrNarrativeActive() {
        if ( Cutscene.CurrentScene != null || this.CurrentScene != null )
            return true;
        if ( NarrativeSceneHandler.GetIsActive() )
            return true;
        return false;
    }

    /// <summary>
    /// Linear scan that compares only the point of each recorded pair and ignores the time.
    /// </summary>
    public Boolean NonSimPointsLoggedRecentlyContains(ZenmevelPoint Point) {
        for (Int32 i = 0; i < NonSimPointsLoggedRecently.Count; i++) {
            if (NonSimPointsLoggedRecently[i].LeftItem == Point)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Moves a point laid out for a MAX_WIDTH by 1080 screen so that it stays centered at the
    /// actual window size. Example: at a height of 720, Y drops by (1080 - 720) / 2 = 180. Integer
    /// division truncates toward zero.
    /// </summary>
    public ZenmevelPoint GetOffsetBasedOn1920x1080Display_Outer(Int32 X, Int32 Y) {
        ZenmevelPoint ToReturn = ZenmevelPoint.Create(X, Y);

        ToReturn.X -= (MAX_WIDTH - Game.Instance.ActualWidth) / 2;
        ToReturn.Y -= (1080 - Game.Instance.ActualHeight) / 2;

        return ToReturn;
    }

    /// <summary>
    /// The same centering for a 1024 by 720 layout. In a larger window the difference is negative,
    /// so X and Y grow: at 1280 wide, X gains 128. Odd differences truncate, so a width of 1279
    /// gives 127.
    /// </summary>
    public ZenmevelPoint GetOffsetBasedOn1024x720Display_Inner(Int32 X, Int32 Y) {
        ZenmevelPoint ToReturn = ZenmevelPoint.Create(X, Y);

        ToReturn.X -= (1024 - Game.Instance.ActualWidth) / 2;
        ToReturn.Y -= (720 - Game.Instance.ActualHeight) / 2;

        return ToReturn;
    }

    public ZenmevelPoint GetOffsetBasedOn1024x720Display_Inner_ShiftLeft(Int32 X, Int32 Y, Int32 ShiftAmount) {
        ZenmevelPoint ToReturn = ZenmevelPoint.Create(X, Y);

        ToReturn.X -= (1024 - Game.Instance.ActualWidth) / 2;
        ToReturn.Y -= (720 - Game.Instance.ActualHeight) / 2;

        // After centering, a positive X is pulled back by ShiftAmount, but never below the
        // caller's X, so the shift can only undo what centering added. Example: X 100 at 1280 wide
        // becomes 228; a shift of 50 gives 178, while a shift of 200 would give 28 and is clamped
        // to 100.
        if (ToReturn.X > 0) {
            ToReturn.X -= ShiftAmount;
            if (ToReturn.X < X)
                ToReturn.X = X;
        }

        return ToReturn;
    }

    public void AddNonSimFloatingText(String Text, ZenmevelPoint LocationCenter, BitmapFontType FontType, Single CharacterSize, Single MovementSpeedY, Single TimeToLive, Color Color, DrawLayer Layer, DrawIn DrawIn) {
        // Nothing is added while the HUD is hidden.
        if (!Instance.ShowGameHUD) return;

        // Texts that start at the same point are stacked: while an earlier entry holds the same
        // point, Y drops by 15 divided by zoom, rounded. Example: at zoom 1 each step is 15, at
        // zoom 2 it is 8 (7.5 rounds to the even 8), and at zoom 0.5 it is 30. The final point is
        // then recorded with the current time.
        while (NonSimPointsLoggedRecentlyContains(LocationCenter))
            LocationCenter.Y -= Mathf.RoundToInt(15f / zoom);
        NonSimPointsLoggedRecently.Add(RefPair<ZenmevelPoint, DateTime>.Create(LocationCenter, DateTime.Now));

        NonSimFloatingText FloatingText = NonSimFloatingText.Create(Text, FontType, CharacterSize, MovementSpeedY, TimeToLive, Layer);
        FloatingText.DrawIn = DrawIn;
        FloatingText.LocationCenter = LocationCenter.ToVector2();
        FloatingText.Color = Color;
        NonSimFloatingTexts.Add(FloatingText);
    }

    /// <summary>
    /// Returns its argument so callers can chain setup calls onto the new debris, as the helpers
    /// below do.
    /// </summary>
    public NonSimLargeDebris AddNonSimLargeDebris(NonSimLargeDebris LargeDebris) {
        NonSimDebris.Add(LargeDebris);
        return LargeDebris;
    }

    /// <summary>
    /// Adds exactly one debris piece. The flags are checked in the order SlowlyRise,
    /// ShouldJustFadeOut, DoGiantSmite, so the first true flag wins. Multiplier is a random 1 or -1
    /// applied to both fly-off arguments, so both change sign together.
    /// </summary>
    public void DoStandardDebrisDrop(ZenmevelPoint LocationCenter, IGameImage Img, Boolean SlowlyRise, Boolean ShouldJustFadeOut, Boolean DoGiantSmite, Single RotationDegrees ) {
        Int32 Multiplier = Configuration.PermanentRandom.NextBool() ? 1 : -1;
        if ( SlowlyRise ) {
            Game.Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 0,   2, 0, 999 ) ).SetToRiseSlowly( 100, 50 );
        } else if ( ShouldJustFadeOut ) {
            Game.Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 0,   8, 0, 999 ) );
        } else if ( DoGiantSmite ) {
            Game.Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 300, 1, 0, 999 ) ).SetToFlyOffInAnUpwardsDirection( (Int32)(800 * Multiplier), (Int32)(1600 * Multiplier) );
        } else {
            Game.Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 200, 0, 0, 0.5f ) ).SetToFlyOffInAnUpwardsDirection( (Int32)(600 * Multiplier), (Int32)(Game.MAX_HEIGHT * Multiplier) );
        }
    }

    /// <summary>
    /// Adds two pieces made from the same image. ForceXOffsetAndWidth gives one piece the span from
    /// 0 to SpriteHalfWidth and the other the span from SpriteHalfWidth onward, and the two differ
    /// in the boolean passed to the half-direction call. DoGiantSmite uses 300, 300 and 20 where
    /// the other branch uses 200, 200 and 10.
    /// </summary>
    public void DoStandardDebrisDropSplitInHalf( ZenmevelPoint LocationCenter, IGameImage Img, Boolean DoGiantSmite, Single RotationDegrees ) {
        if ( DoGiantSmite ) {
            Game.Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 20, 1.5f, 0, 999 ) ).SetToFlyOffInAnUpwardsHalfDirection( 300, 300, true ).SetWhiteness(1, 3).ForceXOffsetAndWidth( 0, Img.SpriteHalfWidth );
            Game.Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 20, 1.5f, 0, 999 ) ).SetToFlyOffInAnUpwardsHalfDirection( 300, 300, false ).SetWhiteness(1, 3).ForceXOffsetAndWidth( Img.SpriteHalfWidth, Img.SpriteHalfWidth );
        } else {
            Game.Instance.AddNonSimLargeDebris ( new NonSimLargeDebris ( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 10, 1.5f, 0, 999 ) ).SetToFlyOffInAnUpwardsHalfDirection( 200, 200, true ).SetWhiteness(1, 3).ForceXOffsetAndWidth( 0, Img.SpriteHalfWidth );
            Game.Instance.AddNonSimLargeDebris ( new NonSimLargeDebris ( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 10, 1.5f, 0, 999 ) ).SetToFlyOffInAnUpwardsHalfDirection( 200, 200, false ).SetWhiteness(1, 3).ForceXOffsetAndWidth( Img.SpriteHalfWidth, Img.SpriteHalfWidth );
        }
    }
    
    /// <summary>
    /// Unloads every image of each texture data that has a root texture and skips the entries
    /// without one. IsCurrentlyForcingUnloadOfEverything is raised only for the length of the loop.
    /// </summary>
    public void UnloadAllTextures() {
        GameImage.IsCurrentlyForcingUnloadOfEverything = true;
        for (Int32 i = 0; i < GameImage.AllGameImageTextureDatas.Count; i++) {
            GameImage.TextureData data = GameImage.AllGameImageTextureDatas[i];
            if (!data.HasRootTexture) continue;

            for (Int32 j = 0; j < data.ImagesUsingThis.Count; j++) {
                data.ImagesUsingThis[j].UnloadTexture();
            }
        }
        GameImage.IsCurrentlyForcingUnloadOfEverything = false;
    }

    /// <summary>
    /// Returns at once in UI-less mode. The order matters: the draw-cycle reset clears the renderer
    /// before anything is drawn, then the game is drawn, and only then are the hover, double-draw
    /// and tooltip values cleared. Each frame therefore starts without the previous frame's values.
    /// </summary>
    public void UpdateDisplay(Boolean IsFullVisualUpdate) {
        if (IsUILess) return;

        IncrementDrawCycle();
        CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();

        NonWindowFadeDisplayTypeData.IncrementDrawCycle();
        GameDisplay.Instance.UpdateDisplay(IsFullVisualUpdate);

        DrawGame();
        
        Instance.RelationsHoverIndex = -1;
        Instance.ButtonImageToDrawTwice = null;
        Instance.ButtonImageToDrawTwiceExtra = null;
        Instance.GUIStringToDrawForTooltip = String.Empty;
        Instance.GUIStringHeaderToDrawForTooltip = String.Empty;
        
        // The renderer's lighting flags are turned off before the debug and status text is drawn.
        renderer.BaseUseDiffuseAlternative = false;
        renderer.UseDiffuseOffset = false;
        renderer.UseMiddlingLightingModel = false;

        DrawDebugText();
        // The version and status text is built only in the Main run status. The top line holds the
        // version, a GUI-init marker, and the server or client port while either is running.
        if ( Instance.RunStatus == RunStatus.Main ) {
            versionMessageBufferTop.Add( Language.Start_version ).Add(' ').Add( GameVersionString );
            if ( !Instance.hasFinishedInitializingGUI )
                versionMessageBufferTop.Add(" GUI INIT...");
            if ( NetworkServerWrapper.Instance.IsServerRunning )
                versionMessageBufferTop.Add(" (").Add( Language.Start_server ).Add(' ').Add( Instance.GameSettings.NetworkPort ).Add(')');
            if ( NetworkClientWrapper.Instance.IsClientRunning )
                versionMessageBufferTop.Add(" (").Add( Language.Start_client ).Add(' ').Add( NetworkClientWrapper.Instance.LastPort ).Add(')');
            if ( Instance.IsTrialModeEffective ) {
                versionMessageBufferBottom.Add( Language.Start_trial );
            }
            // When the window is larger than MAX_WIDTH or MAX_HEIGHT, a localized notice with the
            // actual size is added. If the bottom buffer already has text, the extra newline
            // leaves a blank line before the notice.
            if ( Instance.ActualWidth > Game.MAX_WIDTH || Instance.ActualHeight > Game.MAX_HEIGHT ) {
                if ( versionMessageBufferBottom.GetLength() > 0 )
                    versionMessageBufferBottom.Add('\n');
                versionMessageBufferBottom.Add('\n').Add( String.Format( Language.Current.GetValue("UnsupportedResolution"), Instance.ActualWidth, Instance.ActualHeight ) );
            }
            // GetStringAndResetForNextUpdate empties the buffer, so the top line is rebuilt from
            // scratch every frame.
            renderer.DrawSpriteText( versionMessageBufferTop.GetStringAndResetForNextUpdate(), 2, 2, 14, ColorMath.White, BitmapFontType.EarthADGradient, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
            
            // The bottom block is built and drawn only when no multi-stage process is running.
            // Each path line is marked by whether it exists; the executable line accepts either a
            // directory or a file, because a macOS .app is a directory.
            if ( Instance.CurrentMultiStageProcess == MultiStageProcessType.None ) {
                versionMessageBufferBottom.Add("\n").Add(Configuration.CurrentParentGameBaseDirectory).Add("       ").Add(Directory.Exists(Configuration.CurrentParentGameBaseDirectory) ? "[#74ff8b]OK" : "[#ffc274]MISSING!").Add("[#ffffff]");
                versionMessageBufferBottom.Add("\n").Add(Configuration.CurrentParentGameUpdatesDirectory).Add("       ").Add(Directory.Exists(Configuration.CurrentParentGameUpdatesDirectory) ? "[#74ff8b]OK" : "[#ffc274]MISSING!").Add("[#ffffff]");
                versionMessageBufferBottom.Add("\n").Add(Configuration.CurrentParentGameExecutable).Add("       ").Add(Directory.Exists(Configuration.CurrentParentGameExecutable) || File.Exists(Configuration.CurrentParentGameExecutable) ? "[#74ff8b]OK" : "[#ffc274]MISSING!").Add("[#ffffff]");
                versionMessageBufferBottom.Add("\n").Add(Configuration.CurrentParentGameExecutableSubdirectory).Add("       ").Add(Directory.Exists(Configuration.CurrentParentGameExecutableSubdirectory) ? "[#74ff8b]OK" : "[#ffc274]MISSING!").Add("[#ffffff]");
                // The no-updates help appears only when the raw zip list is empty as well.
                // Example: if the folder holds only "notes.zip", the index list is empty but the
                // raw list is not, so the remaining-updates header is followed by "ALL DONE!".
                if (Configuration.CurrentUpdatesListIndexes.Count <= 0 && Configuration.CurrentParentGameUpdatesListFilesRaw.Length == 0)
                    versionMessageBufferBottom.Add("\n[#ffc274] - NO UPDATES FOUND!\n[#ffffff]If you ran this program directly, then that's the problem.\nThis program is just for unpacking updates that have already been downloaded.\nPlease run the game itself and use the updater button there.\nThe game downloads the updates, and then launches this program for you.\n[#ffc274]If the game is not showing the updates button, then either:\n  1. You have disabled automatic update checks in the settings menu\n  2. Your firewall is blocking the game, or you are having internet issues\n  3. You are already up to date.").Add("[#ffffff]");
                else {
                    versionMessageBufferBottom.Add("\n[#74ff8b]UPDATES REMAINING TO UNPACK: ");
                    for (Int32 i = 0; i < Configuration.CurrentUpdatesListIndexes.Count; i++) {
                        if (i > 0) versionMessageBufferBottom.Add(", ");
                        versionMessageBufferBottom.Add(Configuration.CurrentUpdatesListIndexes[i]);
                    }
                    if (Configuration.CurrentUpdatesListIndexes.Count == 0)
                        versionMessageBufferBottom.Add("ALL DONE!");
                }
                // Messages are listed from the last one to the first. Each message is marked as
                // not new, and the first time it is shown here its DisplayUntil is set ten seconds
                // ahead; later frames leave that time unchanged.
                for (Int32 i = ZenmevelGUIManager.Instance.LocalMessages.Count - 1; i >= 0; i--) {
                    TextLine Line = ZenmevelGUIManager.Instance.LocalMessages[i];
                    if (Line.IsNew)
                        Line.IsNew = false;
                    if (!Line.IsDisplayUntilSet) {
                        Line.DisplayUntil = DateTime.Now.AddSeconds(10);
                        Line.IsDisplayUntilSet = true;
                    }
                    versionMessageBufferBottom.Add("\n").Add(Line.DrawnText);
                }
                renderer.DrawSpriteText( versionMessageBufferBottom.GetStringAndResetForNextUpdate(), 2, 24, 13, ColorMath.White, BitmapFontType.ZektonWhiteBoldForParagraphs, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
            }
        }
        // The GUI manager renders after the status text, and the delayed renderer is sorted last,
        // after all of this frame's draw calls above have been made.
        ZenmevelGUIManager.Instance.Render( renderer );
        DelayedRenderer.SortToOptimize();
    }

    /// <summary>
    /// drawCycleNonSim counts up and goes back to 0 once it passes 200000, so it stays between 0
    /// and 200000. The usage of DelayedRenderer and Delayed9PartSprite is reset, and then the
    /// display and the renderer are reset for the new frame.
    /// </summary>
    public void IncrementDrawCycle() {
        drawCycleNonSim++;
        if (drawCycleNonSim > 200000)
            drawCycleNonSim = 0;

        DelayedRenderer.ResetUsage();
        Delayed9PartSprite.ResetUsage();

        ClearDisplay(Color.black);
        renderer.Reset();
    }

    public void ClearDisplay(Color ColorToClearTo) {
    }
    
    /// <summary>
    /// Any popup due to be drawn on the next GUI frame is closed first, so the new one takes its
    /// place. A null or empty header is replaced by the localized "GeneralNotice" value.
    /// </summary>
    public void ShowExternalPopup(String Header, String Text) {
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.Close(false);
        if (Header == null || Header == String.Empty)
            Header = Language.Current.GetValue("GeneralNotice");
        Popup.Instance.Show(Header, Text, false, OptOutType.None);
    }
    
    /// <summary>
    /// Works like ShowExternalPopup but keeps the header exactly as given.
    /// </summary>
    public void ShowInternalPopup(String Header, String Text) {
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.Close(false);
        Popup.Instance.Show(Header, Text, false, OptOutType.None);
    }
    
    /// <summary>
    /// The same close-then-show step, with the caller's opt-out type.
    /// </summary>
    public void ShowOptOutPopup(String Header, String Text, OptOutType OptOutType) {
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.Close(false);
        Popup.Instance.Show(Header, Text, false, OptOutType);
    }

    public void SetOrthographicPerfect() {
        if (Instance == null || Instance.MainCameraCamera == null) return;

        // Does nothing until the window size differs from the last recorded size. It then sets the
        // orthographic size to half the pixel height and centers the camera on half the pixel
        // size, so the view covers 0 to width by 0 to height at one unit per pixel. Example:
        // 1280x720 gives size 360 and position (640, 360, -1).
        if (LastWidth != ActualWidth || LastHeight != ActualHeight) {
            //re-adjust to pixel perfect.
            LastWidth = ActualWidth;
            LastHeight = ActualHeight;

            Instance.MainCameraCamera.orthographicSize = Instance.MainCameraCamera.pixelHeight / 2.0f;
            Vector3 vector3 = new Vector3(Instance.MainCameraCamera.pixelWidth / 2.0f, Instance.MainCameraCamera.pixelHeight / 2.0f, -1f);
            Instance.MainCameraCamera.transform.position = vector3;
            // The music, sound and audio objects are moved to the camera's position. Null entries
            // in soundObjs are skipped, while audioObjects entries are moved without a null check.
            if (Instance.musicObj != null)
                Instance.musicObj.transform.position = vector3;
            for (Int32 i = 0; i < Instance.soundObjs.Length; i++) {
                GameObject SoundObj = Instance.soundObjs[i];
                if (SoundObj != null)
                    SoundObj.transform.position = vector3;
            }
            foreach (GameObject Obj in audioObjects)
                Obj.transform.position = vector3;
        }
    }

    public void AddQueuedCrossChunkEffect( CrossChunkEffect Effect ) {
        QueuedCrossChunkEffects.Add( Effect );
    }
    /// <summary>
    /// True only when the first queued effect is fading out; an empty queue gives false.
    /// </summary>
    public Boolean IsCrossChunkEffectExit {
        get {
            if ( QueuedCrossChunkEffects.Count == 0 ) return false;
            return QueuedCrossChunkEffects[0].IsFadingOut;
        }
    }
}

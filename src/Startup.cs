/*
 * Runs the one-time launch sequence and builds quick and custom game boards. InitializeGame first
 * resolves Configuration.CurrentDirectory, the RuntimeData folder that every later relative path
 * is appended to. It then reads an optional vendor file, registers sounds, loads images and data
 * tables, loads settings, applies the screen resolution and precomputes text sizes. Each stage has
 * its own try/catch that logs and moves on, so one failure does not stop later stages, and the
 * last stage's finally always switches the game to GameStart. The board methods turn saved or
 * default settings into a GameBoard, which StartGame serializes and hands to
 * Game.TryPlayGameBoard.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Steamworks;
/// <summary>
/// This class includes all of the functions that are run on launch.
/// </summary>
public class Startup
{
    #region Misc


    /// <summary>
    /// Stays null unless vendor.dat exists and reads without error; the block after the read
    /// consumes it.
    /// </summary>
    public static string[] VendorLines = null;

    /// <summary>
    /// Default store address, replaced by the last vendor.dat line that starts with "http".
    /// </summary>
    public static string VendorURL = "http://www.gamestore.example/store.php";



    #endregion

    #region InitializeGame

    /// <summary>
    /// Runs once on launch, and never again.
    /// </summary>
    public static void InitializeGame()
    {
		// First stage: the result must end in "/" because later code appends "Sounds/", "Images/"
		// and similar without a separator.
		try
		{
            // The thread that calls InitializeGame is recorded as the game's main thread.
            Game.Instance.MainThread = System.Threading.Thread.CurrentThread;

            Configuration.CurrentDirectory = Application.dataPath;
            // Backslashes become "/" so the EndsWith and LastIndexOf checks below match on Windows
            // paths too.
            Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "\\", "/" );


            // True only when a known install layout matched below; otherwise the working-directory
            // fallback is used.
            bool IsRunningData = false;
            if(!Configuration.CurrentDirectory.EndsWith( "/" )) Configuration.CurrentDirectory += "/";
            switch(Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    // In the editor dataPath is the project's Assets folder, so for example
                    // "C:/Proj/Assets/" becomes "C:/Proj/RuntimeData/".
                    if(Configuration.CurrentDirectory.EndsWith( "Assets/" )) 
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "Assets/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        IsRunningData = true;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer:
                    // Windows player: RuntimeData sits beside the player's data folder, so that
                    // folder name is cut off and replaced.
                    if(Configuration.CurrentDirectory.EndsWith( "Tidalis_Data/" ))
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "Tidalis_Data/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        IsRunningData = true;
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                    // macOS player: dataPath ends inside the app bundle's Contents folder, and
                    // RuntimeData is expected next to the bundle.
                    if(Configuration.CurrentDirectory.EndsWith( "Tidalis.app/Contents/" ))
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "Tidalis.app/Contents/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        IsRunningData = true;
                    }
                    break;
                // These platforms skip path rewriting; any platform not listed in the switch also
                // leaves the flag false.
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WiiPlayer:
                    IsRunningData = false;
                    break;
            }
            if (!IsRunningData)
            {
                // Fallback: resolve RuntimeData against the process working directory, then
                // normalize slashes again.
                Configuration.CurrentDirectory = Path.GetFullPath( "RuntimeData/" );
                Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "\\", "/" );
            }
            // Last resort when the folder is missing: cut three "/" segments and re-append
            // RuntimeData. "/a/b/c/d/RuntimeData/" loses the empty tail, "RuntimeData" and "d",
            // giving "/a/b/c/RuntimeData/". With too few slashes LastIndexOf returns -1, Substring
            // throws, and the catch below logs it.
            if (!Directory.Exists(Configuration.CurrentDirectory))
            {
                for (int i = 0; i < 3; i++)
                    Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring(0, Configuration.CurrentDirectory.LastIndexOf("/"));
                Configuration.CurrentDirectory += "/RuntimeData/";
            }
            // Removes "/RuntimeData" but keeps the trailing slash, e.g. "/a/b/RuntimeData/"
            // becomes "/a/b/"; the license check later looks for sysrequirements.txt here.
            Configuration.CurrentBaseDirectory = Configuration.CurrentDirectory.Replace("/RuntimeData", "");
		} catch(Exception e)
		{
            // Logged only; later stages still run and may then fail on the unresolved directory.
            MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
		}

        try
        {
            // vendor.dat lives in the local application data folder; a missing file or a failed
            // read leaves VendorLines null.
            string VendorFile = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
            if(File.Exists(VendorFile))
                VendorLines = File.ReadAllLines(VendorFile);
        } catch
        {
        }


        try
        {
            // Lines are checked in order, so a later "http" line overrides an earlier one; any
            // "Steamworks" line sets IsSteamVersion, and all other lines are ignored.
            if(VendorLines != null)
            {
                foreach(string line in VendorLines)
                {
                    if(line.StartsWith( "http" ))
                        VendorURL = line;
                    else if (line.StartsWith("Steamworks"))
                        Game.Instance.IsSteamVersion = true;
                }
            }
        } catch
        {
        }
        





        #region Block Colors and Sounds and Core Logos
        try
        {
            // The sound system is initialized before any GameSoundGroup is created.
            GameSoundObject.Initialize();

            //Load sounds
            string[] files = Directory.GetFiles( Configuration.CurrentDirectory + "Sounds/", "*.ogg" );
            string keyName = "";
            // Each top-level .ogg is keyed by its file name without extension; a repeated key
            // overwrites the earlier entry.
            foreach (string file in files)
            {
                string filename = file;
                keyName = Path.GetFileNameWithoutExtension( filename );
                Game.Instance.Sounds[keyName] = new GameSoundGroup(keyName);
            }

            // Optional Block1 through Block6 subfolders; "Sounds/Block3/pop.ogg" is registered
            // under the key "Block3/pop".
            for(int i = 1; i <= 6; i++)
            {
                if(Directory.Exists(Configuration.CurrentDirectory + "Sounds/Block" + i + "/"))
                {
                    files = Directory.GetFiles(Configuration.CurrentDirectory + "Sounds/Block" + i + "/", "*.ogg");
                    foreach (string file in files)
                    {
                        string filename = file;
                        keyName = "Block" + i + "/" + Path.GetFileNameWithoutExtension( filename );
                        Game.Instance.Sounds[keyName] = new GameSoundGroup(keyName);
                    }
                }
            }

    		GameDisplay.Instance.ZenmevelLogo = Game.Instance.LoadImage("Logos/ZenmevelLogo", true, true);
            // Unlike the surrounding images, the vendor logo goes through LoadImageRaw.
            GameDisplay.Instance.VendorLogo = Game.Instance.LoadImageRaw("vendorlogo", true,true);

            GameDisplay.Instance.ProgressBarBorder = Game.Instance.LoadImage("ProgressBar/Border", true, true);
            GameDisplay.Instance.ProgressBarDark   = Game.Instance.LoadImage("ProgressBar/Dark", true, true);
            GameDisplay.Instance.ProgressBarLight = Game.Instance.LoadImage("ProgressBar/Light", true, true);
            GameDisplay.Instance.ProgressBarFace = Game.Instance.LoadImage("ProgressBar/Face", true, true);

            GameDisplay.Instance.IntroUpperLeft = Game.Instance.LoadImage("Logos/Intro/UpperLeft", true, true);
            GameDisplay.Instance.IntroUpperCenter = Game.Instance.LoadImage("Logos/Intro/UpperCenter", true, true);
            GameDisplay.Instance.IntroUpperRight = Game.Instance.LoadImage("Logos/Intro/UpperRight", true, true);

            GameDisplay.Instance.IntroLowerLeft = Game.Instance.LoadImage("Logos/Intro/LowerLeft", true, true);
            GameDisplay.Instance.IntroLowerCenter = Game.Instance.LoadImage("Logos/Intro/LowerCenter", true, true);
            GameDisplay.Instance.IntroLowerRight = Game.Instance.LoadImage("Logos/Intro/LowerRight", true, true);

            string[] colorSets = new string[]
            {
                "Blue", 
                "Red", 
                "Teal", 
                "White", 
                "Yellow", 
            };

            // Next(0, Length) excludes the upper bound, so the index is 0 to 4 and one of the five
            // color sets is picked at random.
            GameDisplay.Instance.IntroCharacter = Game.Instance.LoadImage(
                "Characters/" + colorSets[Configuration.PermanentRandom.Next(0, colorSets.Length)] + "/1", true, true);

            // Two Player objects are always created here, whatever the number of local players.
            Game.Instance.players = new Player[2];
            for(int i = 0; i < Game.Instance.players.Length; i++)
                Game.Instance.players[i] = new Player(i);
		} catch(Exception e)
		{
            MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
		}


        try
        {
            // The localization error file is deleted before Language.Initialize runs.
            ClearErrorFileIfExists("LocalizationMissingErrors.txt");
            Language.Initialize("en");

            ScreenResolutionData.Initialize();

            // Colors loaded here are updated near the end of the next stage, after the images they
            // may need.
            BlockColor.LoadAll("Logic/colors.dat");

            SpecialBlockGroupData.Initialize();
            BlockSpecialStateData.Initialize();

            GameStyleData.Initialize();
            PlayerRelationshipData.Initialize();
            UsableItemTypeData.Initialize();

            BlockClearingMethodData.Initialize();

            AdventureCollectibleTypeData.Initialize();

            Achievement.Initialize();
		} catch(Exception e)
		{
            MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
		}

		// Settings must load before SetScreenResolution, the license check and core style
		// selection, all of which read GameSettings.
		try
        {
            //Do it here because now is a better time than before to discover side effects from these loads, due to how static constructors work
            Game.Instance.GameSettings = GameSettings.LoadFromDisk();
            Game.Instance.RecalculateThemeShouldUseStaticBackground();
            SetScreenResolution();
            DebugLogToDisk.Initialize();

            SavedAdventureState.ResetInstanceList();
            // Trial mode is set only when the key fails validation and sysrequirements.txt is
            // absent from the base directory; a null key throws inside IsValidLicenseKey before
            // its own try, and the catch of this stage logs it.
            if (!IsValidLicenseKey(Game.Instance.GameSettings.LicenseKey))
            {
                if (!File.Exists(Configuration.CurrentBaseDirectory + "/" + "sysrequirements.txt"))
                    Game.Instance.IsTrialModeLocal = true;
            }
            GameTheme.ResetThemesList();
            if (GameTheme.TitleMenu != null)
                GameTheme.TitleMenu.LoadThemeImages(false);

		    // A renderer must exist before the MeasureGUIText calls below.
		    if( GameDisplay.Instance.renderer == null )
			    GameDisplay.Instance.renderer = new UnityRenderer();


            #region Precompute labels for things that draw the same repeatedly
            // One measured size for each count from 0 to 999, so drawing a chain number looks up
            // its size by index instead of measuring every frame.
            Block.BlocksInChainSizesLarge = new ZenmevelSize[1000];
            for( int i = 0; i < Block.BlocksInChainSizesLarge.Length; i++)
                Block.BlocksInChainSizesLarge[i] = GameDisplay.Instance.renderer.MeasureGUIText(i.ToString(), FontType.BlackSemiSmall, 1);
            Block.BlocksInChainSizesSmall = new ZenmevelSize[1000];
            for (int i = 0; i < Block.BlocksInChainSizesSmall.Length; i++)
                Block.BlocksInChainSizesSmall[i] = GameDisplay.Instance.renderer.MeasureGUIText(i.ToString(), FontType.BlackSmall, 1);


            // Needs Language initialized in the previous stage; the localized letter and its size
            // are measured once.
            Block.BlockAutoMarkLetter = Language.Current.GetValue("MarkLetter");
            Block.BlockAutoMarkLetterSize = GameDisplay.Instance.renderer.MeasureGUIText(Block.BlockAutoMarkLetter, FontType.BlackSmall, 1);


            // Manual marks are the auto-mark letter followed by 1 to 4; if the letter were "M"
            // they would be "M1" through "M4", each measured below.
            Block.BlockManualMarkLetters = new string[]
            {
                Block.BlockAutoMarkLetter + "1",
                Block.BlockAutoMarkLetter + "2",
                Block.BlockAutoMarkLetter + "3",
                Block.BlockAutoMarkLetter + "4"
            };
            Block.BlockManualMarkLetterSizes = new ZenmevelSize[]
            {
                GameDisplay.Instance.renderer.MeasureGUIText(Block.BlockManualMarkLetters[0], FontType.BlackSmall, 1),
                GameDisplay.Instance.renderer.MeasureGUIText(Block.BlockManualMarkLetters[1], FontType.BlackSmall, 1),
                GameDisplay.Instance.renderer.MeasureGUIText(Block.BlockManualMarkLetters[2], FontType.BlackSmall, 1),
                GameDisplay.Instance.renderer.MeasureGUIText(Block.BlockManualMarkLetters[3], FontType.BlackSmall, 1)
            };
            #endregion


            //Load core block logos and colors
            string[] subFolders = Directory.GetDirectories( Configuration.CurrentDirectory + "Images/CoreBlockStyles/" );
            string folderName = "";

			// Folders whose names start with "." or are empty are skipped; every other folder is
			// registered as a style and its images for indices 0 to 6 are loaded.
			foreach (string folder in subFolders)
			{
				folderName = Path.GetFileName(folder);
				if (folderName.StartsWith(".") || folderName == "")
                {
                    continue;
                }
				else
				{
                    Game.Instance.CoreBlockStyles.Add(folderName);
					for (int j = 0; j <= 6; j++)
					{
						Game.Instance.LoadImageRaw("Images/CoreBlockStyles/" + folderName + "/" +
							j + "/DirectionUp", true);
					}
				}
			}

            // The saved style is restored only if it is still on disk; otherwise the first
            // discovered style is used if none is set, in the order Directory.GetDirectories
            // returned, which is not guaranteed to be sorted.
            if(Game.Instance.GameSettings.LastCoreBlockStyle != "" && Game.Instance.CoreBlockStyles.Contains(Game.Instance.GameSettings.LastCoreBlockStyle))
                Game.Instance.CurrentCoreBlockStyle = Game.Instance.GameSettings.LastCoreBlockStyle;
            else if(Game.Instance.CoreBlockStyles.Count > 0 && Game.Instance.CurrentCoreBlockStyle == "")
                Game.Instance.CurrentCoreBlockStyle = Game.Instance.CoreBlockStyles[0];


            // Must run before any board is built, since InitializeQuickOrCustomBoard indexes
            // ActionDifficultyData.AllDifficulties.
            ActionDifficultyData.LoadAll();

            // These are loaded for their side effect; the returned images are not stored here.
            Game.Instance.LoadImage("Misc/Line", true, true);
            Game.Instance.LoadImage("Buttons/FullScreenOff", true, true);
            Game.Instance.LoadImage("Buttons/FullScreenOn", true, true);

            // Each animation gets a fresh list so frames from one path do not mix into the next
            // animator.
            List<GameImage> animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "Misc/PlayerCursor", true);
            GameDisplay.Instance.imgSecondaryCursor = Game.Instance.LoadAnimator("Misc/PlayerCursor", animations, true);

            Game.Instance.LoadImage("Misc/GridWhite", true);
            Game.Instance.LoadImage("Misc/GridLight", true);
            Game.Instance.LoadImage("Misc/GridDark", true);
            Game.Instance.LoadImage("Misc/GridHighlight", true);
            Game.Instance.LoadImage("Misc/GridHighlightDark", true);
            Game.Instance.LoadImage("Misc/CursorArrow", true);
            Game.Instance.LoadImage("Buttons/FastForwardOff", true);
            Game.Instance.LoadImage("Buttons/FastForwardOn", true);
            Game.Instance.LoadImage("Buttons/UltraFastForwardOff", true);
            Game.Instance.LoadImage("Buttons/UltraFastForwardOn", true);
            Game.Instance.LoadImage("Buttons/ReviveOff", true);
            Game.Instance.LoadImage("Buttons/ReviveOn", true);
            Game.Instance.LoadImage("Buttons/ClaimVictoryOff", true);
            Game.Instance.LoadImage("Buttons/GiveUpOff", true);
            Game.Instance.LoadImage("Misc/GUI_ZenmevelGrid_BackgroundNormal", true);
            Game.Instance.LoadImage("Misc/GUI_ZenmevelGrid_BorderNormal", true);

            animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "Misc/WaterGrid", true);
            Game.Instance.LoadAnimator("Misc/WaterGrid", animations, true);

            animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "Misc/WaterGridUnderlay", true);
            Game.Instance.LoadAnimator("Misc/WaterGridUnderlay", animations, true);

            animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "Misc/WinEffect", true);
            // WinEffect is the only animator in this stage that passes false as the third
            // argument.
            Game.Instance.LoadAnimator("Misc/WinEffect", animations, false);

            animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "Misc/WaterGridTop", true);
            Game.Instance.LoadAnimator("Misc/WaterGridTop", animations, true);

            animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "CursorReady", true);
            GameDisplay.Instance.imgCursorReady = Game.Instance.LoadAnimator("CursorReady", animations, true);

            animations = new List<GameImage>();
            Game.Instance.FillAnimationList(animations, "DyingBlock/", true);
            Block.StandardDyingAnimator = Game.Instance.LoadAnimator("DyingBlock/", animations, false);

            BoardStream.imgInverted = Game.Instance.LoadImage("Streams/Inverted", true);
            BoardStream.imgEnergized = Game.Instance.LoadImage("Streams/Energized", true);

            Block.selectedBlockImage = Game.Instance.LoadImage("Misc/SelectedBlock", true);
            Block.selectedBlockFullImage = Game.Instance.LoadImage("Misc/SelectedBlockFull", true);
            Block.fallingBlockImage = Game.Instance.LoadImage("Misc/FallingBlock", true);
            Block.directionLockedBlockImage = Game.Instance.LoadImage("Misc/DirectionLockedBlock", true);
            Block.boardedUpBlockImage = Game.Instance.LoadImage("Misc/BoardedUpBlock", true);

            GameDisplay.Instance.imgCursorArrow = Game.Instance.LoadImage("Misc/CursorArrow", true);
            GameDisplay.Instance.imgButtonItem = Game.Instance.LoadImage("Buttons/ButtonItem", true);
            
            // Constructs a WeatherAnimator for every weather value from None up to 8 crossed with
            // every direction from Down up to 5; the instances are not kept here, so the
            // constructor's own effects are what matter.
            for (int i = (int)SceneWeatherType.None; i < 9; i++)
                for (int j = (int)PrecipitationDirection.Down; j < 6; j++)
                    new WeatherAnimator((SceneWeatherType)i, (PrecipitationDirection)j);
            

            //Try to load logo1 and logo2, but only provide a warning if they don't exist
            Game.Instance.LoadImage("Logos/Logo1", false);
            Game.Instance.LoadImage("Logos/Logo2", false);

            

            // Updated after styles and images are loaded, with true passed to each.
            foreach(BlockColor blockColor in BlockColor.AllColors)
                blockColor.Update(true);



            // Adventure, level-set and scene collections are reset last, after settings and themes
            // are in place.
            GameAdventure.ResetAdventuresList();
            GameLevelSet.ResetLevelSetList();

            Scene.ResetInstanceCollections();
        } catch(Exception e)
        {
            MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }
        finally
        {
            // Runs even if this stage throws; earlier stages catch their own errors, so the game
            // always reaches GameStart and the update check.
            Game.Instance.SetRunStatus(RunStatus.GameStart, true,true);

            Game.Instance.CheckForUpdates(MainCameraLogic.Instance);
        }
        #endregion
    }

    #endregion


    /// <summary>
    /// Does nothing unless the platform and the settings both allow in-game resolution changes.
    /// Fullscreen uses the fullscreen size and refresh rate, windowed uses the window size, and
    /// both are clamped to at least 800x600, so a saved 640x480 window becomes 800x600.
    /// </summary>
    public static void SetScreenResolution()
    {
        if (!Game.Instance.PlatformSupportsInGameResolutionChanges) return;
        if (!Game.Instance.GameSettings.AllowInGameResolutionConfig) return;

        bool isFullscreen = Game.Instance.GameSettings.IsFullscreen;
        int width = Game.Instance.GameSettings.FullscreenWidth;
        int height = Game.Instance.GameSettings.FullscreenHeight;
        int prefFPS = Game.Instance.GameSettings.FullscreenPreferredRefreshRate;

        if (!isFullscreen)
        {
            width = Game.Instance.GameSettings.WindowedWindowWidth;
            height = Game.Instance.GameSettings.WindowedWindowHeight;
        }

        if (width < 800)
            width = 800;
        if (height < 600)
            height = 600;

        // && binds tighter than ||, so the refresh rate is compared only in fullscreen; when
        // nothing differs the resolution is left untouched.
        if (width != Screen.width || height != Screen.height || isFullscreen != Screen.fullScreen || isFullscreen && prefFPS != Screen.currentResolution.refreshRate)
        {
            if (isFullscreen)
                Screen.SetResolution(width, height, isFullscreen, prefFPS);
            else
                Screen.SetResolution(width, height, isFullscreen);

            // The display's cached size and orthographic projection are refreshed only when a
            // resolution change was requested.
            GameDisplay.Instance.ActualWidth = Screen.width;
            GameDisplay.Instance.ActualHeight = Screen.height;
            GameDisplay.Instance.SetOrthographicPerfect();
        }
    }


    /// <summary>
    /// Deletes the named file from the local application data folder if it exists; otherwise does
    /// nothing.
    /// </summary>
    public static void ClearErrorFileIfExists(string ErrorFilename)
    {
        string errorFile = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
        if (File.Exists(errorFile))
            File.Delete(errorFile);
    }

    #region GenerateBoards

    /// <summary>
    /// Starts a new Quick Game
    /// </summary>
    public static void StartQuickGame(int actualTimeLimit, GameTheme actualTheme)
    {
        // Quick game: default board size, both frequencies at 1000, the non-puzzle special block
        // groups, null item types (so none are allowed), six colors, flagged as quick.
        StartGame(Configuration.DefaultBoardWidth, Configuration.DefaultBoardHeight, actualTheme,
            Game.Instance.GameSettings.LastSelectedGameStyles, actualTimeLimit,
            Game.Instance.GameSettings.LastSelectedActionDifficulty, Game.Instance.GameSettings.LastSelectedAIDifficulty,
            Game.Instance.GameSettings.LastSelectedPlayerRelationship, 1000, 1000, true,
            SpecialBlockGroupData.ListGroupNonPuzzle, null, 6, true, false);
    }

    /// <summary>
    /// Starts a new Custom Game
    /// </summary>
    public static void StartCustomGame(int actualTimeLimit, GameTheme actualTheme)
    {
        // Custom game: every board parameter comes from the last saved custom settings, flagged as
        // custom.
        StartGame(Game.Instance.GameSettings.LastBoardWidth, Game.Instance.GameSettings.LastBoardHeight, actualTheme,
            Game.Instance.GameSettings.LastSelectedGameStyles, actualTimeLimit,
            Game.Instance.GameSettings.LastSelectedActionDifficulty, Game.Instance.GameSettings.LastSelectedAIDifficulty,
            Game.Instance.GameSettings.LastSelectedPlayerRelationship, Game.Instance.GameSettings.LastSelectedSpecialBlockFrequency,
            Game.Instance.GameSettings.LastSelectedEmbeddedItemFrequency, true,
            Game.Instance.GameSettings.LastIncludedSpecialBlocks, Game.Instance.GameSettings.LastIncludedUseableItemTypes,
            Game.Instance.GameSettings.LastNumberOfDistinctColors, false, true);
    }

    /// <summary>
    /// Starts a new game
    /// </summary>
    public static void StartGame(int BoardWidth, int BoardHeight, GameTheme Theme,
        List<GameStyle> GameStyles, int TimeLimit,
        int ActionDifficulty, int AIDifficulty, PlayerRelationship PlayerRelationship, int SpecialBlockFrequency,
        int EmbeddedItemFrequency, bool ClearAdventure, List<SpecialBlockGroup> IncludedSpecialBlocks,
        List<UsableItemType> IncludedItemTypes, int NumberOfDistinctColors, bool IsQuickGame, bool IsCustomGame)
    {
        // One seed is drawn and given both to the board builder and to TryPlayGameBoard, so both
        // use the same starting seed; a second draw supplies TryPlayGameBoard's other random
        // argument.
        int newStartingRandomSeed = Configuration.PermanentRandom.Next();
        GameBoard playerBoard = InitializeQuickOrCustomBoard(0, BoardWidth, BoardHeight, Theme,
            GameStyles, TimeLimit, ActionDifficulty, AIDifficulty, PlayerRelationship,
            SpecialBlockFrequency, EmbeddedItemFrequency, IncludedSpecialBlocks,
            IncludedItemTypes, NumberOfDistinctColors, newStartingRandomSeed, IsQuickGame, IsCustomGame);
        // The board is serialized to a string and played with an empty file name in normal mode.
        if (playerBoard != null)
            Game.Instance.TryPlayGameBoard("", playerBoard.SaveToStringBuilder().ToString(),
                newStartingRandomSeed, GameMode.Normal, AdventureClear.Clear, false, Configuration.PermanentRandom.Next(), true);
    }


    /// <summary>
    /// Only called by DirectCommands.cs, through RestartBoard
    /// </summary>
    public static GameBoard InitializeQuickBoard(byte BoardIndex, int actualTimeLimit, GameTheme actualTheme)
    {
        // Same parameters as StartQuickGame but with its own fresh seed; the board is returned
        // without being played.
        GameBoard gb = InitializeQuickOrCustomBoard(BoardIndex, Configuration.DefaultBoardWidth, Configuration.DefaultBoardHeight, actualTheme,

            Game.Instance.GameSettings.LastSelectedGameStyles, actualTimeLimit,
            Game.Instance.GameSettings.LastSelectedActionDifficulty, Game.Instance.GameSettings.LastSelectedAIDifficulty,
            Game.Instance.GameSettings.LastSelectedPlayerRelationship, 1000, 1000,
            SpecialBlockGroupData.ListGroupNonPuzzle, null, 6, Configuration.PermanentRandom.Next(), true, false);
        return gb;
    }

    /// <summary>
    /// Only called by DirectCommands.cs, through RestartBoard
    /// </summary>
    public static GameBoard InitializeCustomBoard(byte BoardIndex, int actualTimeLimit, GameTheme actualTheme)
    {
        // Same parameters as StartCustomGame with a fresh seed; returns the board without playing
        // it.
        GameBoard gb = InitializeQuickOrCustomBoard(BoardIndex, Game.Instance.GameSettings.LastBoardWidth, Game.Instance.GameSettings.LastBoardHeight, actualTheme,
            Game.Instance.GameSettings.LastSelectedGameStyles, actualTimeLimit,
            Game.Instance.GameSettings.LastSelectedActionDifficulty, Game.Instance.GameSettings.LastSelectedAIDifficulty,
            Game.Instance.GameSettings.LastSelectedPlayerRelationship, Game.Instance.GameSettings.LastSelectedSpecialBlockFrequency,
            Game.Instance.GameSettings.LastSelectedEmbeddedItemFrequency,
            Game.Instance.GameSettings.LastIncludedSpecialBlocks, Game.Instance.GameSettings.LastIncludedUseableItemTypes,
            Game.Instance.GameSettings.LastNumberOfDistinctColors, Configuration.PermanentRandom.Next(),
            false, true);
        return gb;
    }

    /// <summary>
    /// Creates a board without loading a level file
    /// </summary>
    public static GameBoard InitializeQuickOrCustomBoard(byte BoardIndex, int BoardWidth, int BoardHeight, GameTheme Theme,
        List<GameStyle> GameStyles, int TimeLimit,
        int ActionDifficulty, int AIDifficulty, PlayerRelationship PlayerRelationship, int SpecialBlockFrequency,
        int EmbeddedItemFrequency, List<SpecialBlockGroup> IncludedSpecialBlocks, List<UsableItemType> IncludedItemTypes,
        int NumberOfDistinctColors, int NextStartingRandomSeed, bool IsQuickGame, bool IsCustomGame)
    {
        // Builds a board in memory: size first, then allowed content, rules and a display name
        // assembled from localized parts.
        GameBoard gb = new GameBoard(BoardIndex, true);
        gb.Width = BoardWidth;
        gb.Height = BoardHeight;
        // Width and Height are assigned before FinishSizeSet is called.
        gb.FinishSizeSet();
        gb.FileName = "";
        gb.LevelFolderName = "";
        gb.ThemeFolder = Theme.ThemeFolder;
        gb.GameStyles.AddRange(GameStyles);

        // Allowed special blocks are cleared and rebuilt; IncludedSpecialBlocks must not be null,
        // because the foreach would throw.
        gb.ClearAllowedSpecialBlocks();
        foreach (SpecialBlockGroup group in IncludedSpecialBlocks)
            gb.AddAllowedSpecialBlocks(group);

        gb.ClearAllowedItemTypes();
        // A null item list is allowed and leaves no item types enabled, which is what
        // StartQuickGame and InitializeQuickBoard rely on.
        if (IncludedItemTypes != null)
        {
            foreach (UsableItemType type in IncludedItemTypes)
                gb.AddAllowedItemType(type);
        }
        gb.TimeLimit = TimeLimit;
        gb.ActionDifficulty = ActionDifficulty;
        gb.AIDifficulty = AIDifficulty;
        gb.PlayerRelationship = PlayerRelationship;
        gb.ChanceForSpecialBlock = SpecialBlockFrequency;
        gb.ChanceForEmbeddedItem = EmbeddedItemFrequency;
        gb.NumberOfDistinctColors = NumberOfDistinctColors;

        if (gb.GameStyles.Contains(GameStyle.Water))
        {
            // Water mode takes its starting level from the difficulty table, indexed by
            // ActionDifficulty, and the current level starts equal to it.
            ActionDifficultyData diff = ActionDifficultyData.AllDifficulties[gb.ActionDifficulty];
            gb.InitialWaterLevel = diff.WaterModeOnly_InitialWaterLevel;
            gb.WaterLevel = gb.InitialWaterLevel;
        }

        // These flags are only set to true here, never cleared.
        if (IsQuickGame) gb.IsQuickGame = true;
        if (IsCustomGame) gb.IsCustomGame = true;
        gb.DisplayName = "";
        // Several local players with the normal relationship get the mode name followed by VS or
        // co-op text; a single player with another relationship gets its name plus the AI text.
        // Without relationship data only the mode name is used.
        if (gb.PlayerRelationshipData != null)
        {
            if (Game.Instance.NumberLocalPlayers > 1)
            {
                if (gb.PlayerRelationshipData.Type != PlayerRelationship.Normal)
                    AddToDisplayName(gb, gb.PlayerRelationshipData.Name);
                else
                {
                    if (IsCustomGame)
                        AddToDisplayName(gb, Language.Current.GetValue("ModeCustomGame"));
                    else if (IsQuickGame)
                        AddToDisplayName(gb, Language.Current.GetValue("ModeQuickGame"));

                    if (gb.PlayerRelationshipData.IsVs)
                        AddToDisplayName(gb, Language.Current.GetValue("ModeVS"));
                    else
                        AddToDisplayName(gb, Language.Current.GetValue("ModeCoOp"));
                }
            }
            else
            {
                if (gb.PlayerRelationshipData.Type != PlayerRelationship.Normal)
                {
                    AddToDisplayName(gb, gb.PlayerRelationshipData.Name);
                    AddToDisplayName(gb, Language.Current.GetValue("ModeAI"));
                }
                else
                {
                    if (IsCustomGame)
                        AddToDisplayName(gb, Language.Current.GetValue("ModeCustomGame"));
                    else if (IsQuickGame)
                        AddToDisplayName(gb, Language.Current.GetValue("ModeQuickGame"));
                }
            }
        }
        else
        {
            if (IsCustomGame)
                AddToDisplayName(gb, Language.Current.GetValue("ModeCustomGame"));
            else if (IsQuickGame)
                AddToDisplayName(gb, Language.Current.GetValue("ModeQuickGame"));
        }

        return gb;
    }


    /// <summary>
    /// Handles display naming
    /// </summary>
    private static void AddToDisplayName(GameBoard Board, string StringToAdd)
    {
        // Empty parts are skipped, and a space is added only after existing text, so names never
        // start with a space or contain doubled spaces.
        if (StringToAdd == "") return;

        if (Board.DisplayName != "")
            Board.DisplayName += " ";
        Board.DisplayName += StringToAdd;
    }

    #endregion
    #region Release versions and Steam versions only
    /// <summary>
    /// A key is valid only if it exactly equals the string regenerated from its own numeric prefix.
    /// </summary>
    public static bool IsValidLicenseKey(string LicenseKey)
    {
        // Unicode hyphen, en dash and em dash become ASCII "-" so pasted keys still split
        // correctly.
        LicenseKey = LicenseKey.Replace("‐", "-").Replace("–", "-").Replace("—", "-");
        int indexOfHyphen = LicenseKey.IndexOf("-");
        if (indexOfHyphen < 0) return false;

        try
        {
            // The purchaser ID is the text before the first hyphen.
            string purchaserID = LicenseKey.Substring(0, indexOfHyphen);

            // A non-numeric or out-of-range ID makes Convert.ToInt32 throw, which the empty catch
            // turns into false. The ID seeds one generator, whose first output seeds a second.
            MersenneTwister rand = new MersenneTwister(Convert.ToInt32(purchaserID) + 342);
            rand = new MersenneTwister(rand.NextOldStyle());
            string key = purchaserID + "-";
            // Three numbers from the second generator are appended with hyphens between them,
            // giving the form ID-n-n-n; the comparison is exact, so stray spaces or extra groups
            // fail.
            for (int i = 0; i < 3; i++)
            {
                if (i > 0)
                    key += "-";
                key += rand.NextOldStyle(100, 9999);
            }

            if (key == LicenseKey)
            {
                return true;
            }
        }
        catch
        {
        }
        return false;
    }
    #endregion

}

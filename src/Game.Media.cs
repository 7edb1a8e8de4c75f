/*
 * Drives a staged start-up, then loads and caches textures and plays short sound clips for the
 * game singleton. ContinueInitializeGame runs one step per call, picked by
 * CurrentMultiStageProcessStep. Those steps read vendor data, preload audio, build the GUI skin
 * textures and initialize data tables through GameForm_Load and SetScreenResolution. Every texture
 * loader shares two static caches, GameImage.GameImagesClamp and GameImage.GameImagesRepeat, keyed
 * by lookup name. Because of that, whichever call first creates an entry fixes its settings for
 * every later caller. Sounds are cached in InstantSounds and played on the first idle object from
 * soundObjs, with the volume worked out by GetVolume.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using Ionic.Zip;
using Lidgren.Network;

using UnityEngine;
using System.Diagnostics;

public partial class Game
{
    /// <summary>
    /// Runs the single start-up step named by CurrentMultiStageProcessStep and returns whether more
    /// steps remain. The counter is never advanced here, so the caller must move it forward between
    /// calls. It returns false at once outside the GameInit process and at step 10. Any other step
    /// number, including the unlisted 5 and 6, falls out of the switch and returns true.
    /// </summary>
    private bool ContinueInitializeGame()
    {
        if (this.CurrentMultiStageProcess != MultiStageProcessType.GameInit)
            return false;

        switch (this.CurrentMultiStageProcessStep)
        {
            case 0:
                // The constant is passed through unchanged; its meaning lives inside StretchTheGC.
                Instance.StretchTheGC(VIEWPORT_SCROLL_CUTOFF);
                break;
            case 1:
                try
                {
                    // A missing or unreadable vendor file is not an error: the empty catch leaves
                    // VendorLines null and the loop below is skipped.
                    string vendorPath = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
                    if (File.Exists(vendorPath))
                    {
                        VendorLines = File.ReadAllLines(vendorPath);
                    }
                }
                catch { }
                try
                {
                    if (VendorLines != null)
                    {
                        // Each line is matched by prefix only. If several lines start with "http",
                        // the last one becomes VendorURL. A line with the second prefix only sets
                        // the version flag and is never stored.
                        foreach (string s in VendorLines)
                        {
                            if (s.StartsWith("http"))
                            {
                                VendorURL = s;
                            }
                            else
                            {
                                if (s.StartsWith("Steamworks"))
                                {
                                    Game.Instance.IsSteamVersion = true;
                                }
                            }
                        }
                    }
                }
                catch { }

                // Trial mode follows from whether this one image file is missing from the install
                // directory, not from any key or setting.
                if (!File.Exists(Configuration.CurrentDirectory + "/Images/Misc/Actions/BoarineRegentDiesFromAssassination.png"))
                {
                    this.IsTrialModeBaseGame = true;
                }

                break;
            case 2:
                 // Resources.LoadAll loads every clip under the InstantSounds folder as it counts
                 // them. The logged number is the size of that batch.
                 ZenmevelDebugging.ZenmevelDebugLogSingleLine("audio load: " + UnityEngine.Resources.LoadAll("InstantSounds", typeof(AudioClip)).Length, Verbosity.Silent);                
                break;
            case 3:
                try
                {
                    // These calls pass bools as the fifth and sixth arguments, so they reach the
                    // overload that caches the name as given, such as "GUI/Button", with no
                    // "Images/" prefix. If one load throws, the catch below skips every remaining
                    // load and every def*.Image assignment after it.
                    Game.zenmevelLogo = Game.Instance.LoadImage("ZenmevelLogo", 512, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiButton = Game.Instance.LoadImage("GUI/Button", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiButtonLight = Game.Instance.LoadImage("GUI/ButtonLight", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiButtonBlack = Game.Instance.LoadImage("GUI/ButtonBlack", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiButtonClear = Game.Instance.LoadImage("GUI/ButtonClear", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiButtonDark = Game.Instance.LoadImage("GUI/ButtonDark", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHighlighedMenuTab = Game.Instance.LoadImage("GUI/HighlighedMenuTab", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHighlightedButton = Game.Instance.LoadImage("GUI/HighlightedButton", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHorizontalScrollbar = Game.Instance.LoadImage("GUI/HorizontalScrollbar", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHorizontalScrollbarThumb = Game.Instance.LoadImage("GUI/HorizontalScrollbarThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHorizontalSlider = Game.Instance.LoadImage("GUI/HorizontalSlider", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHorizontalSliderThumb = Game.Instance.LoadImage("GUI/HorizontalSliderThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiHorizontalSliderThumbActive = Game.Instance.LoadImage("GUI/HorizontalSliderThumbActive", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiMenuTab = Game.Instance.LoadImage("GUI/MenuTab", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanel = Game.Instance.LoadImage("GUI/Panel", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelDark = Game.Instance.LoadImage("GUI/PanelDark", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelDarkness = Game.Instance.LoadImage("GUI/PanelDarkness", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelWhiteness = Game.Instance.LoadImage("GUI/PanelWhiteness", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelTextWhite = Game.Instance.LoadImage("GUI/PanelTextWhite", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelTextWhiteFlatTop = Game.Instance.LoadImage("GUI/PanelTextWhiteFlatTop", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelTextDarker = Game.Instance.LoadImage("GUI/PanelTextDarker", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelBlack = Game.Instance.LoadImage("GUI/PanelBlack", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiPanelTextRed = Game.Instance.LoadImage("GUI/PanelTextRed", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiSingleSelectEntry = Game.Instance.LoadImage("GUI/SingleSelectEntry", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiSingleSelectLabel = Game.Instance.LoadImage("GUI/SingleSelectLabel", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiTextBox = Game.Instance.LoadImage("GUI/TextBox", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiTextboxActive = Game.Instance.LoadImage("GUI/TextboxActive", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiToggle = Game.Instance.LoadImage("GUI/Toggle", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiToggleOn = Game.Instance.LoadImage("GUI/ToggleOn", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiVerticalScrollbar = Game.Instance.LoadImage("GUI/VerticalScrollbar", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    Game.guiVerticalScrollbarThumb = Game.Instance.LoadImage("GUI/VerticalScrollbarThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    // The skin entries only take textures loaded above. defPanelTrans reuses the
                    // same guiPanel texture as defPanel, so the two differ in nothing set here.
                    Game.defPanel.Image = Game.guiPanel;
                    Game.defPanelDark.Image = Game.guiPanelDark;
                    Game.defPanelTrans.Image = Game.guiPanel;
                    Game.defPanelTextWhite.Image = Game.guiPanelTextWhite;
                    Game.defPanelTextWhiteFlatTop.Image = Game.guiPanelTextWhiteFlatTop;
                    Game.defPanelTextDarker.Image = Game.guiPanelTextDarker;
                    Game.defPanelBlack.Image = Game.guiPanelBlack;
                    Game.defPanelTextRed.Image = Game.guiPanelTextRed;
                    Game.defPanelDarkness.Image = Game.guiPanelDarkness;
                    Game.defPanelWhiteness.Image = Game.guiPanelWhiteness;

                    Game.defButton.Image = Game.guiButton;
                    Game.defButtonLight.Image = Game.guiButtonLight;
                    Game.defButtonBlack.Image = Game.guiButtonBlack;
                    Game.defButtonClear.Image = Game.guiButtonClear;
                    Game.defButtonDark.Image = Game.guiButtonDark;
                    Game.defButtonHighlighted.Image = Game.guiHighlightedButton;
                    Game.defMenuTab.Image = Game.guiMenuTab;
                    Game.defMenuTabHighlighted.Image = Game.guiHighlighedMenuTab;
                    Game.defVerticalScrollbar.Image = Game.guiVerticalScrollbar;
                    Game.defVerticalScrollbarThumb.Image = Game.guiVerticalScrollbarThumb;
                    Game.defHorizontalSlider.Image = Game.guiHorizontalSlider;
                    Game.defTextbox.Image = Game.guiTextBox;
                    Game.defSingleSelectLabel.Image = Game.guiSingleSelectLabel;
                    Game.defSingleSelectEntry.Image = Game.guiSingleSelectEntry;
                }
                catch (Exception e)
                {
                    // Load failures are written to both the debug log and the camera log. Start-up
                    // then carries on to the next step with whatever textures were set before the
                    // throw.
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(e.Message + "\n-------------\n" + e.StackTrace, Verbosity.Displayed);
                    MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
                }
                break;
            case 4:
                try
                {                    
                    // Order matters here. Resolution data must exist before GameForm_Load, and
                    // SetScreenResolution runs last so it sees the loaded settings. The window takes the
                    // game's size (Startup's), not the updater's smaller one.
                    ScreenResolutionData.Initialize();
                    // Resolution data must exist before this call, and SetScreenResolution must
                    // run after it (see the comment above). An exception from any of the three is
                    // logged and stops the rest of the sequence.
                    Game.Instance.GameForm_Load();
                    Startup.SetScreenResolution();
                }
                catch (Exception e)
                {
                    MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
                }
                break;
            case 7: //music loading
                break;
            case 8: //sound loading
                break;
            case 9: //bitmap loading
                break;
            case 10: //done, game start
                // This flag and HasFinishedInit are set together with the GameStart status.
                // Returning false at this step is the signal that initialization is over.
                Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true; //make sure we don't start drawing everything until all bitmaps/sounds are loaded
                this.SetRunStatus(RunStatus.GameStart);
                Game.Instance.HasFinishedInit = true;
                return false;

        }
        return true;
    }

    /// <summary>
    /// Applies the saved fullscreen or window size, bounded below by 300 and above by MAX_WIDTH and
    /// MAX_HEIGHT. For example, a saved window width of 250 becomes 300. The screen is only reset
    /// when the size or fullscreen state differs from the current one. In fullscreen, a different
    /// refresh rate also triggers a reset.
    /// </summary>
    public static void SetScreenResolution()
    {
        if (!Game.Instance.PlatformSupportsInGameResolutionChanges)
            return; //don't bother, we're not reinitializing correctly on GL GUIs
        bool isFullscreen = Game.Instance.GameSettings.IsFullscreen;
        int width = Game.Instance.GameSettings.FullscreenWidth;
        int height = Game.Instance.GameSettings.FullscreenHeight;
        int refreshRate = Game.Instance.GameSettings.FullscreenPreferredRefreshRate;
        if (!isFullscreen)
        {
            //window mode
            width = Game.Instance.GameSettings.WindowWidth;
            height = Game.Instance.GameSettings.WindowHeight;
        }
        if (width < 300) width = 300;
        if (height < 300) height = 300;

        if (width > MAX_WIDTH) width = MAX_WIDTH;
        if (height > MAX_HEIGHT) height = MAX_HEIGHT;

        // The refresh rate is compared only in fullscreen, so changing it in window mode never
        // causes a reset.
        if (width != GetScreenWidth() || height != GetScreenHeight() || isFullscreen != Screen.fullScreen || (isFullscreen && refreshRate != Screen.currentResolution.refreshRate))
        {
            if (isFullscreen)
            {
                UnityEngine.Screen.SetResolution(width, height, isFullscreen, refreshRate);
            }
            else
            {
                //refreshRate is supposed to be ignored when isFullscreen == false, but just to be safe, let's use the far more common version
                //of the method overload etc. in the windowed mode...
                UnityEngine.Screen.SetResolution(width, height, isFullscreen);
            }            
            // The size is read back from the screen rather than copied from the request, because
            // the platform may grant a different resolution.
            Game.Instance.ActualWidth = GetScreenWidth();
            Game.Instance.ActualHeight = GetScreenHeight();

            // The offsets centre a fixed 1024x720 play area using integer division. For example,
            // 1920x1080 gives offsets of 448 and 180. An 800-wide window gives -112, so the offset
            // goes negative when the screen is smaller than the area.
            Game.Instance.GameUnitsOffsetX = (Game.Instance.ActualWidth - 1024) / 2;
            Game.Instance.GameUnitsOffsetY = (Game.Instance.ActualHeight - 720) / 2;
            
            Game.Instance.SetOrthographicPerfect();            
        }
    }

	
    #region Media Types
	/// <summary>
	/// In UI-less mode only Circle is initialized. Otherwise key bindings and music types come
	/// first, and the axis, effect and particle tables follow. AbilityTypeData.PostInitializeAll
	/// runs after all of them, and the run status goes to GameStart.
	/// </summary>
	private void GameForm_Load()
	{
        if (Game.IsUILess)
        { 
            Circle.Initialize((Game.IsUILess));
        }
        else
        {
            KeyBindData.Initialize();
            Circle.Initialize((Game.IsUILess));
            MusicTypeData.Initialize();
        }

        // Loaded in both modes. This four-argument overload routes through the expansion-aware
        // loader, so the texture is cached under both "Line" and "Images/Line".
        this.LoadImage("Line", 2, CompressionType.None, TextureWrapMode.Repeat); //for the death scanner and some other effects
        if (!Game.IsUILess)
        {
            CustomAxisInternalData.Initialize();
            CustomAxisData.Initialize();
            NonSimEffectTypeData.Initialize();
            ParticlePatternData.Initialize();

            AbilityTypeData.PostInitializeAll();

            this.SetRunStatus(RunStatus.GameStart);
        }
	}


    public bool IsValidExpansionKey(string LicenseKey, int ExpansionNumber, bool IsFirstCall)
    {
            return true;
    }

    /// <summary>
    /// Shortcut for the base game: expansion 0 with no server load.
    /// </summary>
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, CompressionType Compression, TextureWrapMode WrapMode)
    {
        return LoadImage(ImageName,SizeWidthHeight,Compression,WrapMode,0,false);
    }
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, CompressionType Compression, TextureWrapMode WrapMode, int ExpansionNumber)
    {
        return LoadImage(ImageName, SizeWidthHeight, Compression, WrapMode, ExpansionNumber, false);
    }
    /// <summary>
    /// Looks up ImageName in the cache that matches WrapMode, and on a miss loads it through
    /// LoadImageRaw from "Images/" or "Expansions/N/Images/". For ExpansionNumber 2 and
    /// "GUI/Button", the path is "Expansions/2/Images/GUI/Button". The result is stored under the
    /// full path by LoadImageRaw and again under the short name here. Later lookups by either key
    /// return the same object.
    /// </summary>
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, CompressionType Compression, TextureWrapMode WrapMode, int ExpansionNumber, bool ShouldLoadEvenOnServer)
    {
        if (WrapMode == TextureWrapMode.Clamp)
        {
            if (GameImage.GameImagesClamp.ContainsKey(ImageName))
                return GameImage.GameImagesClamp[ImageName];
        }
        else
        {
            if (GameImage.GameImagesRepeat.ContainsKey(ImageName))
                return GameImage.GameImagesRepeat[ImageName];
        }
        GameImage Found;
        string imageSubdir = "Images/";
        if (ExpansionNumber > 0)
        {
            imageSubdir = "Expansions/" + ExpansionNumber + "/" + imageSubdir;
        }
        Found = LoadImageRaw(imageSubdir + ImageName, SizeWidthHeight, false, Compression, WrapMode, ShouldLoadEvenOnServer);
        // LoadImageRaw may return an object already cached under the full path. In that case this
        // line overwrites its DesiredImageSize with the size of the current request.
        Found.DesiredImageSize = SizeWidthHeight;
        if (WrapMode == TextureWrapMode.Clamp)
            GameImage.GameImagesClamp[ImageName] = Found;
        else
            GameImage.GameImagesRepeat[ImageName] = Found;
        return Found;
    }
    /// <summary>
    /// Resets world, network mode and GUI state so that a new game starts from scratch. When
    /// Game.Instance is null the method returns early, and nothing is reset.
    /// </summary>
    public void ClearAllTraceOfExistingGame()
    {
        if (Game.Instance == null)
            return; //just abort if we are shutting down

        this.DisconnectedFromServer = false;

        World.Instance.ClearAllState();

        //to be sure everything was cleaned up in a mixed-mode, we are always going to start
        //with single-player....
        if (this.ProcessMode == ProcessMode.MultiplayerClient)
            this.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
        // Runs after the mode switch so that server listening is started or stopped to match the
        // mode now in force.
        World.Instance.CheckForStartOrStopServerListening();

        this.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;
        ZenmevelGUIManager.Instance.ReinitializeForNewGame();
        ZenmevelRawGUIManager.Instance.ReinitializeForNewGame();

        //Making sure the GC gets everything while we're not playing also should lower memory usage.
        //NOTE: this is practically never actually collecting, because we're in editor mode any time this is being used
        //but see, logically, this is the spot that makes sense for memory collecting anyway, so....let's keep it here!
        if (System.GC.GetTotalMemory(false) > 576716800) //initial point
            System.GC.Collect();

    }
    /// <summary>
    /// Replaces any earlier pause end time, even a later one. A 5000 ms pause followed by a 1000 ms
    /// pause ends after the second, shorter one.
    /// </summary>
    public void PauseMusicForDuration(int Milliseconds)
    {
        this.MusicPausedUntil = DateTime.Now.AddMilliseconds(Milliseconds);
    }

    /// <summary>
    /// Picks one entry at random, with an exclusive upper bound so every index from 0 to Length-1
    /// can come up. An empty-string entry counts as a deliberate silence, so a list of ("", "Hit1")
    /// plays nothing about half the time.
    /// </summary>
    public void PlayRandomSound(SoundType Type, params string[] Filenames)
    {
        if (Filenames == null || Filenames.Length == 0)
            return;
        string useFilename = Filenames[Configuration.FrivolousRandom.Next(0, Filenames.Length)];
        if (useFilename == String.Empty)
            return;
        Game.Instance.PlaySound(useFilename, Type);
    }

    public bool PlaySound(string Filename, SoundType Type)
    {
        return PlaySound(Filename, Type, true, 200, 1f);
    }
    public bool PlaySound(string Filename)
    {
        return PlaySound(Filename, SoundType.GeneralSound, true, 200, 1f);
    }

    public bool PlaySound(string Filename, SoundType Type, float ContextualVolumeMultiplier)
    {
        return PlaySound(Filename, Type, true, 200, ContextualVolumeMultiplier);
    }

    public bool PlaySound(string Filename, float ContextualVolumeMultiplier)
    {
        return PlaySound(Filename, SoundType.GeneralSound, true, 200, ContextualVolumeMultiplier);
    }
    
    /// <summary>
    /// Every shown path returns true, including disabled sound, a missing clip and no free sound
    /// object. A sound with no idle object to play on is dropped without notice.
    /// </summary>
    public bool PlaySound(string Filename, SoundType Type, bool PlayEvenIfMightAlreadyBePlaying, int MaxMsPerSound, float ContextualVolumeMultiplier)
    {
        if (Filename == String.Empty || this.GameSettings.DisableSound)
            return true; //special blank place-holder string for no sound

        // Loads and caches the clip on first use, so the lookup on the next line finds a key even
        // when the clip is missing; the value is then null.
        InitializeSound(Filename);

        RefPair<AudioClip, DateTime> Sound = InstantSounds[Filename];
        if (Sound == null || Sound.LeftItem == null)
            return true;

        #region play
        GameObject SoundObj = GetFirstAvailableSoundObject();
        if (SoundObj != null)
        {
            // The play time is recorded only when a sound object was found, so
            // IsSoundPotentiallyPlaying ignores dropped plays.
            Sound.RightItem = DateTime.Now;
            SoundObj.audio.volume = GetVolume(Type, Filename, ContextualVolumeMultiplier);
            SoundObj.audio.clip = Sound.LeftItem;
            SoundObj.audio.Play();
        }
        return true;
        #endregion
    }

    /// <summary>
    /// Searches the "InstantSounds" resources first and then the "Weapons" subfolder. A miss is
    /// cached as null, so the not-found message appears once per filename instead of on every play.
    /// </summary>
    public void InitializeSound(string Filename)
    {
        if (!InstantSounds.ContainsKey(Filename))
        {          
            AudioClip Clip = (AudioClip)UnityEngine.Resources.Load("InstantSounds/" + Filename);
            if (Clip == null)
            {
                Clip = (AudioClip)UnityEngine.Resources.Load("InstantSounds/Weapons/" + Filename);
            }
            if (Clip == null)
            {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'", Verbosity.Silent);
                ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'", ColorMath.LightRed);
                InstantSounds[Filename] = null;
            } else
            {
                // The timestamp starts one minute in the past so that a fresh entry does not look
                // recently played. This holds for clips up to sixty seconds long.
                InstantSounds[Filename] = RefPair<AudioClip, DateTime>.Create(Clip, DateTime.Now.AddMinutes(-1));
            }
        }
    }

    /// <summary>
    /// Treats a sound as busy for 400 ms after its last play or for the clip's length, whichever is
    /// longer. A 2.5 s clip played 1 s ago counts as playing, and the same clip played 3 s ago does
    /// not. Filenames never loaded, or not found, report false.
    /// </summary>
    public bool IsSoundPotentiallyPlaying(string Filename)
    {
        if (!InstantSounds.ContainsKey(Filename))
            return false;
        RefPair<AudioClip, DateTime> Sound = InstantSounds[Filename];
        if (Sound == null || Sound.LeftItem == null)
            return false; //invalid/not found

        if (DateTime.Now.Subtract(Sound.RightItem).TotalMilliseconds < 400)
            return true; //the main thing we need to do is just to prevent players from smashing buttons so fast
                         //that a bunch of sounds play

        if (DateTime.Now.Subtract(Sound.RightItem).TotalSeconds < Sound.LeftItem.length) 
            return true;

        return false;
    }

    /// <summary>
    /// Scans soundObjs in order and returns the first object with an idle audio source, skipping
    /// destroyed objects and those without audio. It returns null when all of them are busy.
    /// </summary>
    public static GameObject GetFirstAvailableSoundObject()
    {
        foreach (GameObject obj in Game.Instance.soundObjs)
        {
            if (obj == null || obj.audio == null || obj.audio.isPlaying)
                continue;

            return obj;
        }
        return null;
    }
    /// <summary>
    /// Starts from the settings volume for the sound type, then applies a fixed per-file factor and
    /// clamps the result to 1. It scales by 0.8 and applies the contextual multiplier only when
    /// that is below 1, so values of 1 or more have no effect. For example, VoiceLoud with a voice
    /// volume of 0.8 gives 1.2, clamped to 1, then 0.8, and a multiplier of 0.5 gives 0.4.
    /// </summary>
    public static float GetVolume(SoundType Type, string Filename, float ContextualMultiplier)
    {
        float result = 1f;
        switch (Type)
        {
            case SoundType.GeneralSound: result = Game.Instance.GameSettings.EffectiveSoundVolume; break;
            case SoundType.Interface: result = Game.Instance.GameSettings.EffectiveSoundVolume; break;
            case SoundType.Ambience: result = Game.Instance.GameSettings.EffectiveAmbientTrackVolume; break;
            case SoundType.VoiceNormal: result = Game.Instance.GameSettings.EffectiveVoiceTrackVolume; break;
            case SoundType.VoiceLoud: result = Game.Instance.GameSettings.EffectiveVoiceTrackVolume * 1.5f; break;
            // Any SoundType without a case here throws, so a new sound type needs its own volume
            // source added.
            default: throw new Exception("Unknown sound type!");
        }
        switch (Filename)
        {
            case "ExplosionMagicHuge1":
            case "ExplosionMagicHuge2":
            case "ExplosionMagicHuge3":
            case "ExplosionMagicHuge4":
                result *= 1.5f;
                break;
            case "Electric1":
            case "Electric2":
            case "Electric3":
            case "Electric4":
                result *= 0.35f;
                break;
            case "Explosion4":
                result *= 0.45f;
                break;
            case "ScaryEnemy":
                result *= 0.25f;
                break;
        }

        if (result > 1f)
            result = 1f;

        result *= 0.8f;
        if (ContextualMultiplier < 1)
            result = result * ContextualMultiplier;

        if (result > 1f)
            result = 1f;

        return result;

    }
    /// <summary>
    /// Currently this mirrors IsTrialModeBaseGame, which start-up step 1 sets.
    /// </summary>
    public bool IsTrialModeEffective
    {
        get 
        {
            if (this.IsTrialModeBaseGame)
                return true;
            return false;
        }
    }
	#endregion

    public static void ProcessSelfChecking()
    {
    }
    /// <summary>
    /// Counts the images still held in GameImage.LoadingGameImages.
    /// </summary>
    public int RemainingItems
    {
        get
        {
            return GameImage.LoadingGameImages.Count;
        }
    }

    public void ProcessProducerConsumerQueue()
    {
    }
    public bool InvokeRequired
    {
        get
        {
            // True on any thread other than MainThread, meaning that work touching the game must
            // be handed back to that thread.
            return !(MainThread == Thread.CurrentThread);
        }
    }


    public bool PlatformSupportsInGameResolutionChanges
    {
        get
        {
            if (!haveCalculated_platformSupportsInGameResolutionChanges)
            {
                platformSupportsInGameResolutionChanges = true;
            }
            return platformSupportsInGameResolutionChanges;
        }
    }


    #region Large Bitmaps
    /// <summary>
    /// Fills an empty list with animation frames named 1, 2, 3 and so on under "Images/FolderName".
    /// The frame count equals the number of .png files in that folder. With three files it loads
    /// ".../1", ".../2" and ".../3", whatever the files are actually named. A non-empty list or a
    /// missing folder leaves the list untouched.
    /// </summary>
    public void FillAnimationList(List<GameImage> ImageList, string FolderName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode)
    {
        if (ImageList.Count > 0)
            return; //we only need to do this once

        string ImagePath = "Images/" + FolderName;
        string ImageFullPath = Configuration.CurrentDirectory + ImagePath;
        if (!Directory.Exists(ImageFullPath))
            return; //nothin' to see here... move along

        string[] fileArray = Directory.GetFiles(ImageFullPath, "*.png");
        for (int i = 1; i <= fileArray.Length; i++)
        {
            GameImage Image = Game.Instance.LoadImageRaw(ImagePath + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode, false);
            ImageList.Add(Image);
        }
    }
    /// <summary>
    /// Same numbering scheme as FillAnimationList, but FolderName is taken relative to the current
    /// directory with no "Images/" prefix.
    /// </summary>
    public void FillAnimationListRaw(List<GameImage> ImageList, string FolderName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode)
    {
        if (ImageList.Count > 0)
            return; //we only need to do this once

        string ImageFullPath = Configuration.CurrentDirectory + FolderName;
        if (!Directory.Exists(ImageFullPath))
            return; //nothin' to see here... move along

        string[] fileArray = Directory.GetFiles(ImageFullPath, "*.png");
        for (int i = 1; i <= fileArray.Length; i++)
        {
            GameImage Image = Game.Instance.LoadImageRaw(FolderName + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode, false);
            ImageList.Add(Image);
        }
    }
    /// <summary>
    /// Defaults ShouldLoadEvenOnServer to false.
    /// </summary>
    public GameImage LoadImage(string TextureLookupName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, bool LoadImmediately)
    {
        return LoadImage(TextureLookupName,DesiredImageSize,Compression,WrapMode,LoadImmediately,false);
    }
    /// <summary>
    /// Caches under TextureLookupName exactly as given, without a path prefix. It creates the
    /// GameImage with false as the second argument, where LoadImageRaw passes true. A name already
    /// cached by any loader comes back unchanged, with its own size and settings.
    /// </summary>
    public GameImage LoadImage(string TextureLookupName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, bool LoadImmediately, bool ShouldLoadEvenOnServer)
    {
        if (WrapMode == TextureWrapMode.Clamp)
        {
            if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName))
                return GameImage.GameImagesClamp[TextureLookupName];
        }
        else
        {
            if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName))
                return GameImage.GameImagesRepeat[TextureLookupName];
        }
        GameImage Found = new GameImage(TextureLookupName, false, Compression, WrapMode, ShouldLoadEvenOnServer,LoadImmediately);
        Found.IsHighPriorityLoad = false;
        Found.DesiredImageSize = DesiredImageSize;
        if (WrapMode == TextureWrapMode.Clamp)
            GameImage.GameImagesClamp[TextureLookupName] = Found;
        else
            GameImage.GameImagesRepeat[TextureLookupName] = Found;
        return Found;
    }
    /// <summary>
    /// Lookup only; it never creates an entry and returns null when the name is not cached for that
    /// wrap mode.
    /// </summary>
    public GameImage GetGameImage(string TextureLookupName, TextureWrapMode WrapMode)
    {
        if (WrapMode == TextureWrapMode.Clamp)
        {
            if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName))
                return GameImage.GameImagesClamp[TextureLookupName];
        }
        else
        {
            if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName))
                return GameImage.GameImagesRepeat[TextureLookupName];
        }
        return null;
    }
    /// <summary>
    /// Like the lookup above, but it also queues a found image for loading when LoadImmediately is
    /// set. A name that is not cached still gives null and queues nothing.
    /// </summary>
    public GameImage GetGameImage(string TextureLookupName, TextureWrapMode WrapMode, bool LoadImmediately)
    {
        if (WrapMode == TextureWrapMode.Clamp)
        {
            if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName))
            {
                GameImage TryImage = GameImage.GameImagesClamp[TextureLookupName];
                if (LoadImmediately && TryImage != null)
                    TryImage.QueueForLoading();
                return TryImage;
            }
        }
        else
        {
            if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName))
            {
                GameImage TryImage = GameImage.GameImagesRepeat[TextureLookupName];
                if (LoadImmediately && TryImage != null)
                    TryImage.QueueForLoading();
                return TryImage;
            }
        }
        return null;
    }
    /// <summary>
    /// Caches under the path exactly as passed. Frame lists and the expansion-aware LoadImage both
    /// call this, and they share its cache entries. It passes true as the GameImage's second
    /// argument and always marks the image as a normal-priority load.
    /// </summary>
    public GameImage LoadImageRaw(string TextureLookupName, int DesiredImageSize, Boolean LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode, bool ShouldLoadEvenOnServer)
    {
        if (WrapMode == TextureWrapMode.Clamp)
        {
            if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName))
                return GameImage.GameImagesClamp[TextureLookupName];
        }
        else
        {
            if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName))
                return GameImage.GameImagesRepeat[TextureLookupName];
        }
        GameImage Found = new GameImage(TextureLookupName, true, Compression, WrapMode, ShouldLoadEvenOnServer, LoadImmediately);
        Found.IsHighPriorityLoad = false;
        Found.DesiredImageSize = DesiredImageSize;
        if (WrapMode == TextureWrapMode.Clamp)
            GameImage.GameImagesClamp[TextureLookupName] = Found;
        else
            GameImage.GameImagesRepeat[TextureLookupName] = Found;
        return Found;
    }
    #endregion

}

/*
 * Holds the player's preferences, last-used menu choices and statistics for both a combat game and
 * a block-puzzle game, and saves them as plain "key:value" text lines. SaveToDisk writes two
 * files: the settings text from WriteStateToStringBuilder, then the key bindings from
 * WriteInputBindingsStateToStringBuilder. LoadFromDisk reverses this with DeserializeFromLines and
 * then ReadInputBindings, falling back to a default instance when the settings file is missing or
 * fails to parse. Each volume property keeps an integer percentage and a derived 0–1 float in
 * step. Loading always starts from a freshly constructed instance, so keys absent from the file
 * keep their constructor or field defaults, and lists that are appended to rather than cleared
 * start out empty.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Fields are public and are not checked when assigned. The only range checks are in
/// ClampResolutionValues, which DeserializeFromLines runs after it has parsed every line, so a
/// value set directly in code is stored exactly as given.
/// </summary>
public class GameSettings {

	#region Mutable Public Data
	//Display Settings

	public bool DisableSound = false;				// Mute all sounds.
	public bool DisableMusic = false; 				//Mute game music.
	public bool SizeWindow = false;					//Scale window to full screen.
	public bool IsFullscreen = false;				//Drop game into full screen mode.
	/// <summary>
	/// Saved and loaded, then clamped to 300–1920 after a load; see ClampResolutionValues.
	/// </summary>
	public int WindowWidth = 800;			//Uses Height to determine the aspect ratio of screen.
	/// <summary>
	/// Clamped to 300–1200 after a load, independently of WindowWidth, so loading can change the
	/// aspect ratio.
	/// </summary>
	public int WindowHeight = 600;			//^
	public bool DisableFog = false;					//Removes fog visuals.
	public bool DisableContrails = false;			//Removes contrail visuals.
	public bool DisableExplosions = false;			//Removes explosion visuals.
	public bool EnableSlightlyFurtherBattleZoom = false;	//Increases the maximum zoom out value in battle.
	public bool ShowFPSInChatLog = false;			//Displays the current fps in the chat log and the FPS statistic collection mode has been enabled
	public bool ShowImagesLoadingDuringGameplayInChatLog = false;
	public bool DarkenChatterScroll = false;		//Enables darkening the frames used in the chat window, only effects some graphic modes
	/// <summary>
	/// Clamped to 300–1920 after a load, like WindowWidth.
	/// </summary>
	public int FullscreenWidth = 1024;		//Determines which of sizeWindow and isFullscreen will use this resolution.
	public int FullscreenHeight = 768;	//^
	/// <summary>
	/// The stored value is read back without a range check, so the 0–100 range in the trailing
	/// comment is not enforced by this class.
	/// </summary>
	public int FogOfWarDimness = 100;				//Minimum brightness of fog of war areas, between 0 and 100
	/// <summary>
	/// Has no initializer, so it is 0 until a "FullscreenPreferredRefreshRate" line is loaded.
	/// </summary>
	public int FullscreenPreferredRefreshRate;
	/// <summary>
	/// Saved under the key "TargetFramerate2". A line keyed plain "TargetFramerate" matches no case
	/// in DeserializeFromLines and is ignored.
	/// </summary>
	public int TargetFramerate = 120;				//The app will attempt to draw this many frames per second.  50 seems to effectively equal "Unlimited".
	
	/// <summary>
	/// Saved under the key "UseVSync2". A plain "UseVSync" line is ignored on load.
	/// </summary>
	public bool UseVSync = true; 					//Toggle vertical sync.  This will override the target FPS and limit the frame rate to the monitor's refresh rate.
	public bool LastShowSaveLoadByDate = true;		//Show the list of save games sorted by date rather than name.
	public bool UnitPlaybacks_PauseAfterEach = false; //If true, battles during unit playbacks (combat record playbacks) will have a pause after each battle, requiring space to continue.  This is useful when watching enc1 and enc2 Vengeful Archailect battles
	public bool ReduceVisualStimulation = false;
	/// <summary>
	/// Has no initializer, so it defaults to false. It is written and read under the key
	/// "DisplayDamageNumbers", not under its own name.
	/// </summary>
	public bool ShowDamageNumbers;
	/// <summary>
	/// Saved under "BattleSpeed2". The float is written with its default ToString and read with
	/// Convert.ToSingle, and both use the current culture's number format.
	/// </summary>
	public float BattleSpeed = 1f;
	/// <summary>
	/// Round-trips the same way as BattleSpeed, through ToString and Convert.ToSingle in the
	/// current culture.
	/// </summary>
	public float CombatBackgroundBrightness = 1f;
	
	/// <summary>
	/// Saved under "NetworkPort2". A plain "NetworkPort" line is ignored on load.
	/// </summary>
	public int NetworkPort = 32327;
	public int MaximumTransmissionUnit = 1400;
	/// <summary>
	/// Written raw after the colon. The loader keeps only the text between the first and second
	/// ':', so a value such as "host:80" reads back as "host".
	/// </summary>
	public string LastManualServerIP = string.Empty;
	public string LastSavegame = string.Empty;
	/// <summary>
	/// This and the other enum choices that follow are saved as their integer values and cast back
	/// on load.
	/// </summary>
	public MetaMapType LastMapType = MetaMapType.Default;
	public StrategicDifficultyType LastStrategicDifficulty = StrategicDifficultyType.Normal;
	public CombatDifficultyType LastCombatDifficulty_MainGame = CombatDifficultyType.Normal;
	public CombatDifficultyType LastCombatDifficulty_Practice = CombatDifficultyType.Normal;
	public bool LastIronman = false; //deletes saved games if you die
	public int LastStartingYearsIntoGame = 0;
	public int LastCombatPracticeSpaceJunk = 0;
	
	/// <summary>
	/// Saved as an integer. On load the integer is cast back without a check, so an unknown number
	/// becomes an unnamed RaceType value.
	/// </summary>
	public RaceType LastPlayerRace = RaceType.Acutian;		//Result of most recent selection in the race selection menu.
	/// <summary>
	/// Saved as comma-separated integers. On load the values are appended without clearing the list
	/// first, which is correct only because loading always builds a new, empty instance.
	/// </summary>
	public readonly List<ConductType> LastConducts = new List<ConductType>(); //Result of the most recently selected conducts in game setup.
	/// <summary>
	/// Saved and loaded unchanged. No range is applied to it here.
	/// </summary>
	public int LastGravityModifier = 800;
	public string LastProfileNameSelected; //Name of the profile specified in game setup.
	/// <summary>
	/// Saved as an integer and cast back on load without validation.
	/// </summary>
	public ShipType LastCombatPracticePlayerCenterpiece = ShipType.AcutianExecutor;
	/// <summary>
	/// The constructor seeds this list with one ThoraxianTerrors entry. A stored line clears it
	/// first, so an empty stored value leaves it empty instead of at the seed.
	/// </summary>
	public readonly List<PilotType> LastCombatPracticeEnemyPilotTypes = new List<PilotType>();
	public CombatLocationType LastCombatPracticeLocationType = CombatLocationType.EmptySpace;
	public ScenarioType LastCombatPracticeScenarioType = ScenarioType.ExposedConflict;
	/// <summary>
	/// The constructor seeds this list with PlayerDirected_Minigun. On load it is cleared,
	/// refilled, and given the minigun again at the front when the file's SettingsVersion is below
	/// 2.
	/// </summary>
	public readonly List<ShipSystemType> LastCombatPracticeSpecialAbilities = new List<ShipSystemType>();
	/// <summary>
	/// This and the next two lists are seeded by the constructor with 1, 1 and 0. Each is cleared
	/// before a stored line refills it, and keeps its seed only when its key is absent from the
	/// file.
	/// </summary>
	public readonly List<int> LastCombatPracticeEnemyPowers = new List<int>();
	public readonly List<int> LastCombatPracticeEnemyFlotillaCounts = new List<int>();
	public readonly List<int> LastCombatPracticeEnemyTeams = new List<int>();
	/// <summary>
	/// Saved and restored unchanged. It is 1 on a fresh instance.
	/// </summary>
	public int LastCombatPracticeRandomSeed = 1;
	
	
	
	
	public bool EnableChatLogOffMode = false;		//Disables the chat log.
	public bool ShowBattlePopups = false;			//Enables battle popup messages which often give additional data, usually for trigger debugging.
	public int DoubleTapMilliseconds = 200;			//The amount of time after a keypress when another keypress will be interpretted as a double tap.
	/// <summary>
	/// Neither written nor read by this class, so it goes back to 500 at every launch.
	/// </summary>
	public int DoubleClickMilliseconds = 500;		//The amount of time after a mouse click when another mouse click will be interpretted as a double click.
	public MinimapSize MinimapSize = MinimapSize.Medium;	//Dictates the size of the minimap shown during campaign gameplay.
	/// <summary>
	/// Has no initializer, so it starts at the enum's zero value. It is saved as an integer.
	/// </summary>
	public MinimapMode MinimapMode;			//Dictates the mode of the battle mini-map.  While the minimap is set to be shown in Settings, pressing (default)K will toggle this variable, but will have no effect on the minimap if set to be hidden in Settings.
	/// <summary>
	/// Saved and loaded like the other boolean flags, through Configuration.WriteBool and ReadBool.
	/// </summary>
	public bool SuppressOneLineBootstrappingHints = false;
	
	/// <summary>
	/// Stays null on a new instance until a load or a save fills it. WriteStateToStringBuilder,
	/// DeserializeFromLines and LoadFromDisk each create an empty PerInstallation set when it is
	/// still null.
	/// </summary>
	public StatisticSet AllTimeStatistics = null;

	//Puzzle game settings
	public string LicenseKey = string.Empty;
	public bool GameHasNotBeenRunBefore = true;		//Cleared when the first-run settings window is closed.
	public int GuidedTourStage = 1;					//1 and 2 are the tour's two stages; 0 or below means the tour is over.
	/// <summary>
	/// Saved as one "PlayerPreferences:" line per entry, in list order. On load each such line
	/// appends one entry.
	/// </summary>
	public List<PlayerPreferences> PlayerPreferencesList = new List<PlayerPreferences>();
	public bool MouseAssignedToLeftBoard = true;
	public bool KeyboardAssignedToLeftBoard = false;
	/// <summary>
	/// Each entry becomes its own "RecordedGame:" line. On load, entries that
	/// RecordedGame.Deserialize returns as null are dropped, and the list that remains drives
	/// HasCompletedLevel.
	/// </summary>
	public readonly List<RecordedGame> RecordedGames = new List<RecordedGame>();
	/// <summary>
	/// Saved as a single comma-joined line, so a theme name that contains a comma comes back as two
	/// names.
	/// </summary>
	public readonly List<string> ThemesEncounteredInAdventureMode = new List<string>();
	/// <summary>
	/// Not saved to disk. It is created lazily by TodaysStatistics and replaced when the local date
	/// changes.
	/// </summary>
	private StatisticSet todaysStatistics;
	/// <summary>
	/// A new set is started on the first read of each calendar day.
	/// </summary>
	public StatisticSet TodaysStatistics {
		get {
			// Compares both the year and the day of the year against the local clock. For example,
			// a set created on day 365 and read the next morning has a different year, so a new
			// set is made. The old set's values are then dropped, because nothing else holds them.
			if ( todaysStatistics == null || todaysStatistics.YearCreated != DateTime.Now.Year || todaysStatistics.DayOfYearCreated != DateTime.Now.DayOfYear )
				todaysStatistics = new StatisticSet( StatisticsSetType.PerWorld );
			return todaysStatistics;
		}
	}
	/// <summary>
	/// A level counts as completed once a won game of it (same set folder and file name) is recorded.
	/// </summary>
	public bool HasCompletedLevel( string LevelSetFolder, string LevelFileName ) {
		// A linear scan over every recorded game. LevelSetFolder is compared with each game's
		// LevelSetName using ordinal, case-sensitive string equality.
		foreach ( RecordedGame game in RecordedGames )
			if ( game.Won && game.LevelSetName == LevelSetFolder && game.LevelFileName == LevelFileName )
				return true;
		// Also reached when RecordedGames is empty, so a fresh profile has no completed levels.
		return false;
	}

	/// <summary>
	/// Not readonly, so a caller may replace the whole list. On load, stored values are appended to
	/// the list that is present.
	/// </summary>
	public List<GameStyle> LastSelectedGameStyles = new List<GameStyle>();
	public List<SpecialBlockGroup> LastIncludedSpecialBlocks = new List<SpecialBlockGroup>();
	public readonly List<UsableItemType> LastIncludedUseableItemTypes = new List<UsableItemType>();
	public string LastSelectedThemeFolder = string.Empty;
	public int LastSelectedTimeLimit = 0;
	public int LastSelectedActionDifficulty = 1;
	public int LastSelectedAIDifficulty = 1;
	public PlayerRelationship LastSelectedPlayerRelationship = PlayerRelationship.Normal;
	/// <summary>
	/// Saved and restored unchanged. No range is applied here.
	/// </summary>
	public int LastSelectedSpecialBlockFrequency = 1000;
	public int LastSelectedEmbeddedItemFrequency = 1000;
	/// <summary>
	/// This value and the board sizes below are saved and restored without clamping, unlike the
	/// window sizes.
	/// </summary>
	public int LastNumberOfDistinctColors = 6;
	public int LastBoardWidth = 12;
	public int LastBoardHeight = 12;
	public string LastCoreBlockStyle = string.Empty;

	/// <summary>
	/// Written raw. Like every string value, it loses anything after a ':' when it is read back.
	/// </summary>
	public string NetworkPlayerName = string.Empty;
	/// <summary>
	/// Read back with Convert.ToByte, which throws for values above 255. That exception aborts the
	/// whole settings load, so every stored setting falls back to its default.
	/// </summary>
	public byte NetworkPlayerSkillLevel = 0;
	public bool AllowPartnersWithPositiveHandicaps = true;
	/// <summary>
	/// Replaced with the result of MatchmakingData.DeserializeFromString when its line is present.
	/// </summary>
	public MatchmakingData NetworkMatchmakingData = new MatchmakingData();

	/// <summary>
	/// Saved and restored, but ClampResolutionValues does not cover these two values.
	/// </summary>
	public int WindowedWindowWidth = 1024;
	public int WindowedWindowHeight = 768;
	public bool AllowInGameResolutionConfig = true;
	/// <summary>
	/// A second name for the same field. Both names always show one value, and only
	/// "ReduceVisualStimulation" is written to the file.
	/// </summary>
	public bool ReducedVisualStimulation { get { return ReduceVisualStimulation; } set { ReduceVisualStimulation = value; } }
	/// <summary>
	/// This flag and the next three are saved and loaded as booleans.
	/// </summary>
	public bool DisableScoreAndComboPopups = false;
	public bool DisableChainAndComboFanfares = false;
	public bool DisableAutoMarking = false;
	public bool DefaultToHintsMode = false;
	public bool AutoMuteSound = false;				//Developer switch: shows the DEV tag and the developer-only level properties.
	/// <summary>
	/// Neither this flag nor AutoMuteSound is written or read here, so both reset to false at every
	/// launch.
	/// </summary>
	public bool DeveloperDebugLogging = false;

	//Mouse drag and keyboard cursor handling (drag distances are in sim units, 47000 to a block)
	public bool SmartDragMode = true;
	public bool AllowDragAcrossAnyColors = false;
	/// <summary>
	/// The only drag-distance value that is saved. At 47000 sim units per block, 10000 is about
	/// 0.21 of a block.
	/// </summary>
	public int MinMouseDragDistSim = 10000;
	/// <summary>
	/// This flag and the numeric drag settings below it are not saved, so they go back to their
	/// defaults at each launch.
	/// </summary>
	public bool UseSpaceTimeVortexMouseDragSensitivityCalculation = false;
	public int CyclesToRetainHistoricalVectorMagnitudes = 10;
	public int MinimumPercentOfMajorVectorForDragConsideration = 40;
	public int MaximumDragSensitivity = 10000;
	public int DragVectorMagnitudePerDesensitizationIncrement = 10000;
	public int MaximumDragDesensitization = 5000;
	/// <summary>
	/// Saved and loaded as an integer.
	/// </summary>
	public int KeyboardSpeed = 3;					//Game cycles between repeats of a held cursor key.

	/// <summary>
	/// Of this group, only the enabled flag and the login are written and read. The password and
	/// the five scoreboard flags start at their defaults at every launch.
	/// </summary>
	public bool IsTwitterEnabled = false;
	public string Twitter_Login = string.Empty;
	public string Twitter_Password = string.Empty;
	public bool Twitter_LocalHighScoreboardOverallAll = false;
	public bool Twitter_LocalHighScoreboardOverallTop1 = false;
	public bool Twitter_LocalHighScoreboardOverallTop3 = false;
	public bool Twitter_LocalHighScoreboardDailyTop1 = false;
	public bool Twitter_LocalAchievements = false;
	
	/// <summary>
	/// Has no initializer, so it starts at the enum's zero value. It is saved as an integer.
	/// </summary>
	public ControlMode CurrentControlMode;

	public bool DisableAdditiveBlending = false;
	public bool DestroyMaterialsBetweenFrames = false;
	public bool DestroySpriteObjectsBetweenFrames = false;
	/// <summary>
	/// Written only while it is true, so a file without the line loads it as false.
	/// </summary>
	public bool SimulateLatency = false;
	
	/// <summary>
	/// These four floats are derived values. Each volume property's setter recomputes its float as
	/// the percentage divided by 100, which overwrites any value assigned directly.
	/// </summary>
	public float EffectiveSoundVolume;
	public float EffectiveMusicVolume;
	public float EffectiveAmbientTrackVolume;
	public float EffectiveVoiceTrackVolume;
	
	/// <summary>
	/// Saved gzip-compressed through Compressor, and only when it is neither null nor empty.
	/// </summary>
	public string AudioCheck = string.Empty;
	
	public string CurrentTexturePack = string.Empty;
	
	/// <summary>
	/// Each instance starts with its own default bindings. ReadInputBindings then replaces entries
	/// one at a time through ReassignBinding.
	/// </summary>
	public InputBindings Bindings = InputBindings.CreateDefaultInputBindings();
	
	#endregion
	
	/// <summary>
	/// Creates an instance with default values. Every load starts from one of these, so anything
	/// the file does not mention keeps the value set here.
	/// </summary>
	public GameSettings()
	{
		// Assigns through the properties rather than the private fields so that the derived floats
		// are computed as well. For example, SOUND_DEFAULT 50 gives EffectiveSoundVolume 0.5, and
		// MUSIC_DEFAULT 70 gives 0.7.
		this.SoundVolume = SOUND_DEFAULT;
		this.MusicVolume = MUSIC_DEFAULT;
		this.AmbientTrackVolume = AMBIENT_DEFAULT;
		this.VoiceTrackVolume = VOICE_DEFAULT;
		// Seeds the combat-practice lists with one entry each. DeserializeFromLines clears a list
		// only when that list's key appears in the file.
		this.LastCombatPracticeSpecialAbilities.Add(ShipSystemType.PlayerDirected_Minigun);
		this.LastCombatPracticeEnemyPilotTypes.Add(PilotType.ThoraxianTerrors);
		this.LastCombatPracticeEnemyPowers.Add(1);
		this.LastCombatPracticeEnemyFlotillaCounts.Add(1);
		this.LastCombatPracticeEnemyTeams.Add(0);
	}
	
	#region Public Methods
	
	/// <summary>
	/// Gives a short text for a keyboard binding, without the mouse part, for default display. A
	/// null or empty result becomes the localized "Unbound".
	/// </summary>
	public string GetHumanReadableBindingDescription(KeyBind Bind)
	{
		string desc = string.Empty;
		// The null check reads this instance's table, but the text comes from
		// Game.Instance.GameSettings. The two agree only when this object is the game's active
		// settings.
		if (this.Bindings.Bindings[Bind] != null)
		{
			desc = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(true, false, BindingDisplayPurpose.None, true, ResponseType.Short);
		}
		if (desc == null || desc == string.Empty)
		{
			desc = Language.Current.GetValue("Unbound");
		}
		return desc;
	}
	
	/// <summary>
	/// Same as the short description, but asks for the SecondaryKeyboardDisplay form of the
	/// binding.
	/// </summary>
	public string GetSecondKeyboardHumanReadableBindingDescription(KeyBind Bind)
	{
		string desc = string.Empty;
		if (this.Bindings.Bindings[Bind] != null)
		{
			desc = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(true, false, BindingDisplayPurpose.SecondaryKeyboardDisplay, true, ResponseType.Short);
		}
		if (desc == null || desc == string.Empty)
		{
			desc = Language.Current.GetValue("Unbound");
		}
		return desc;
	}
	
	/// <summary>
	/// Same as the short description, except that the caller chooses the ResponseType.
	/// </summary>
	public string GetHumanReadableBindingDescription(KeyBind Bind, ResponseType ResponseType)
	{
		string desc = string.Empty;
		if (this.Bindings.Bindings[Bind] != null)
		{
			desc = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(true, false, BindingDisplayPurpose.None, true, ResponseType);
		}
		if (desc == null || desc == string.Empty)
		{
			desc = Language.Current.GetValue("Unbound");
		}
		return desc;
	}
	
	/// <summary>
	/// Asks for the mouse part of the binding and passes false as the fourth argument, where the
	/// keyboard overloads pass true.
	/// </summary>
	public string GetHumanReadableMouseBindingDescription(KeyBind Bind, bool ReturnEmptyStringForUnbound, BindingDisplayPurpose BindingDisplayPurpose)
	{
		string desc = string.Empty;
		if (this.Bindings.Bindings[Bind] != null)
		{
			desc = Game.Instance.GameSettings.Bindings.Bindings[Bind].GetHumanReadableDescription(true, true, BindingDisplayPurpose, false, ResponseType.Short);
		}
		// When ReturnEmptyStringForUnbound is true, an unbound key keeps whatever came back. That
		// is an empty string, or null if the description call returned null.
		if (desc == null || desc == string.Empty)
		{
			if (!ReturnEmptyStringForUnbound)
			{
				desc = Language.Current.GetValue("Unbound");
			}
		}
		return desc;
	}
	
	#endregion
	
	#region Properties
	
	/// <summary>
	/// The setter stores the percentage and recomputes EffectiveSoundVolume. Nothing is clamped, so
	/// 150 gives 1.5 and -10 gives -0.1.
	/// </summary>
	public int SoundVolume
	{
		get
		{
			return soundVolume;
		}
		set
		{
			soundVolume = value;
            EffectiveSoundVolume = this.soundVolume / 100.0f;
		}
	}
	
	/// <summary>
	/// Keeps musicVolume and EffectiveMusicVolume in step. For example, 70 gives 0.7.
	/// </summary>
	public int MusicVolume
	{
		get
		{
			return musicVolume;
		}
		set
		{
			musicVolume = value;
            EffectiveMusicVolume = this.musicVolume / 100.0f;
		}
	}

    /// <summary>
    /// Keeps ambientTrackVolume and EffectiveAmbientTrackVolume in step. For example, 20 gives 0.2.
    /// </summary>
    public int AmbientTrackVolume
    {
        get
		{
			return ambientTrackVolume;
		}
		set
		{
			ambientTrackVolume = value;
            EffectiveAmbientTrackVolume = this.ambientTrackVolume / 100.0f;
		}
    }

    /// <summary>
    /// Keeps voiceTrackVolume and EffectiveVoiceTrackVolume in step. For example, 90 gives 0.9.
    /// </summary>
    public int VoiceTrackVolume
    {
        get
		{
			return voiceTrackVolume;
		}
		set
		{
			voiceTrackVolume = value;
            EffectiveVoiceTrackVolume = this.voiceTrackVolume / 100.0f;
		}
    }
	
	#region Fake properties
	
	/// <summary>
	/// Appended to both file names. Because it returns an empty string, the files are named
	/// "Settings.dat" and "InputBindings.dat".
	/// </summary>
	public static string FileAddendum
	{
		get
		{
            ProcessMode m = Game.Instance.ProcessMode;
            return string.Empty;
		}
	}
	
	/// <summary>
	/// Fixed at five flags. On load, extra stored values beyond five are ignored, and missing
	/// values stay false.
	/// </summary>
	public bool[] OptOutStatuses = new bool[5];
	
	#endregion
	
	#endregion
	
	#region Private Data
	private int musicVolume = 70; //need these right now because they need to interact with variables located in other classes, which we're avoiding for now to allow the user to change settings from the PreGame screens and menus.
	/// <summary>
	/// The initializers here match the *_DEFAULT constants, and the constructor sets the same
	/// values again through the properties.
	/// </summary>
	private int ambientTrackVolume = 20;
	private int soundVolume = 50;
	private int voiceTrackVolume = 90;
	public string LastServerName = string.Empty;
	/// <summary>
	/// Not written to the file. The loader recognises its key but discards the value.
	/// </summary>
	public int LastMaxConnectedPlayers = 8;
	public string AdminPassword = string.Empty; //if we're an admin, we need to verify this with the password the user entered.
	
	/// <summary>
	/// Written only when it differs from -1, so the default never appears in the file and an absent
	/// line reloads as -1.
	/// </summary>
	public int NumberOfMinutesToAllowPlay = DEFAULT_NumberOfMinutesToAllowPlay;
	private const int DEFAULT_NumberOfMinutesToAllowPlay = -1; //indefinite play allowed
    /// <summary>
    /// This and the zoom speeds below are not saved, so they reset at every launch.
    /// </summary>
    public int ZoomIncrements = DEFAULT_ZOOM_INCREMENTS;
    public const int DEFAULT_ZOOM_INCREMENTS = 20;                  //How much the speed of zoom slows as you zoom in.
    public float KeyboardDirectZoomSpeed = 1.0f;
    public float WheelZoomSpeed = 3.0f;
    public float ScenicZoomSpeed = 0.5f;

	/// <summary>
	/// Not saved. It always starts at the constant below.
	/// </summary>
	public string UpdateCheckFilenameWithoutExtension = Default_UpdateCheckFilenameWithoutExtension;
    public const string Default_UpdateCheckFilenameWithoutExtension = "BionicUpdatesList";

    private const double MIN_VOL = -5000.0; //music minimum volume level

	//music default volume levels
	public const int AMBIENT_DEFAULT = 20;
	/// <summary>
	/// Read by the constructor, which passes them to the volume properties.
	/// </summary>
	public const int MUSIC_DEFAULT = 70;
	public const int SOUND_DEFAULT = 50;
	public const int VOICE_DEFAULT = 90;
	
	/// <summary>
	/// Written as the first line of every save. DeserializeFromLines uses it only to decide whether
	/// to insert the default minigun ability. A file without this line is treated as version -1.
	/// </summary>
	private const int SETTINGS_VERSION = 2;
    public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();

    /// <summary>The settings file and the current bindings' file, in the app-data folder.</summary>
    private static string SettingsPath { get { return Configuration.GetLocalApplicationDataFolder() + "Settings" + FileAddendum + ".dat"; } }
    /// <summary>
    /// Combined with FileAddendum and ".dat" both when SaveToDisk writes it and when LoadFromDisk
    /// reads it.
    /// </summary>
    private const string InputBindingsFilename = "InputBindings";

    /// <summary>
    /// Writes two separate files, the settings text first and then the bindings text, reusing one
    /// StringBuilder for both.
    /// </summary>
    public void SaveToDisk()
    {
        StringBuilder builder = new StringBuilder();
        this.WriteStateToStringBuilder(builder);
        Configuration.WriteToInfoFile(SettingsPath, builder.ToString());
        // Empties the builder. Without this step the bindings file would begin with every settings
        // line.
        builder.Length = 0;
        this.WriteInputBindingsStateToStringBuilder(builder);
        Configuration.WriteToInfoFile(InputBindingsFilename + FileAddendum + ".dat", builder.ToString());
    }
		
    /// <summary>
    /// Appends one "key:value" line per saved setting, with lists written as comma-separated
    /// integers. Keys are often not the field names, and DeserializeFromLines must match each key
    /// exactly or the value is silently lost on load.
    /// </summary>
    public void WriteStateToStringBuilder(StringBuilder Builder)
    {
        // Put first so that later lines in the same file can depend on the version during parsing.
        Builder.AppendLine("SettingsVersion:" + SETTINGS_VERSION);
		Builder.AppendLine("DisableSound:" + Configuration.WriteBool(this.DisableSound));
		Builder.AppendLine("DisableMusic:" + Configuration.WriteBool(this.DisableMusic));
        Builder.AppendLine("UnitPlaybacks_PauseAfterEach:" + Configuration.WriteBool(this.UnitPlaybacks_PauseAfterEach));
        Builder.AppendLine("SizeWindow:" + Configuration.WriteBool(this.SizeWindow));
		Builder.AppendLine("UseVSync2:" + Configuration.WriteBool(this.UseVSync));
		Builder.AppendLine("DisableFog:" + Configuration.WriteBool(this.DisableFog));
		Builder.AppendLine("DisableContrails:" + Configuration.WriteBool(this.DisableContrails));
		Builder.AppendLine("DisableExplosions:" + Configuration.WriteBool(this.DisableExplosions));
		Builder.AppendLine("EnableSlightlyFurtherBattleZoom:" + Configuration.WriteBool(this.EnableSlightlyFurtherBattleZoom));
        Builder.AppendLine("ShowFPSInChatLog:" + Configuration.WriteBool(this.ShowFPSInChatLog));
        Builder.AppendLine("ShowImagesLoadingDuringGameplayInChatLog:" + Configuration.WriteBool(this.ShowImagesLoadingDuringGameplayInChatLog));
        Builder.AppendLine("DarkenChatterScroll:" + Configuration.WriteBool(this.DarkenChatterScroll));
        Builder.AppendLine("LastShowSaveLoadByDate:" + Configuration.WriteBool(this.LastShowSaveLoadByDate));
		Builder.AppendLine("IsFullscreen:" + Configuration.WriteBool(this.IsFullscreen));
        Builder.AppendLine("ReduceVisualStimulation:" + Configuration.WriteBool(this.ReduceVisualStimulation));
        Builder.AppendLine("EnableChatLogOffMode:" + Configuration.WriteBool(this.EnableChatLogOffMode));
		Builder.AppendLine("ShowBattlePopups:" + Configuration.WriteBool(this.ShowBattlePopups));
        Builder.AppendLine("SuppressOneLineBootstrappingHints:" + Configuration.WriteBool(this.SuppressOneLineBootstrappingHints));
		Builder.AppendLine("DisableAdditiveBlending:" + Configuration.WriteBool(this.DisableAdditiveBlending));
        Builder.AppendLine("DestroyMaterialsBetweenFrames:" + Configuration.WriteBool(this.DestroyMaterialsBetweenFrames));
        Builder.AppendLine("DestroySpriteObjectsBetweenFrames:" + Configuration.WriteBool(this.DestroySpriteObjectsBetweenFrames));
		if (this.SimulateLatency)
        {
            Builder.AppendLine("SimulateLatency:" + Configuration.WriteBool(this.SimulateLatency));
        }
		Builder.AppendLine("LastIronman:" + Configuration.WriteBool(this.LastIronman));
		// The key differs from the field name ShowDamageNumbers. The loader maps it back.
		Builder.AppendLine("DisplayDamageNumbers:" + Configuration.WriteBool(this.ShowDamageNumbers));
		Builder.AppendLine("WindowWidth:" + this.WindowWidth);
        Builder.AppendLine("WindowHeight:" + this.WindowHeight);
		Builder.AppendLine("NetworkPort2:" + this.NetworkPort);
		Builder.AppendLine("MaximumTransmissionUnit:" + this.MaximumTransmissionUnit);
		// Writes the private fields directly. The loader assigns through the properties, which
		// recomputes the effective float volumes.
		Builder.AppendLine("soundVolume:" + this.soundVolume);
		Builder.AppendLine("musicVolume:" + this.musicVolume);
		Builder.AppendLine("ambientTrackVolume:" + this.ambientTrackVolume);
        Builder.AppendLine("voiceTrackVolume:" + this.voiceTrackVolume);
        Builder.AppendLine("FullscreenWidth:" + this.FullscreenWidth);
		Builder.AppendLine("FullscreenHeight:" + this.FullscreenHeight);
        Builder.AppendLine("FogOfWarDimness:" + this.FogOfWarDimness);
        Builder.AppendLine("FullscreenPreferredRefreshRate:" + this.FullscreenPreferredRefreshRate);
		Builder.AppendLine("TargetFramerate2:" + this.TargetFramerate);
        Builder.AppendLine("DoubleTapMilliseconds:" + this.DoubleTapMilliseconds);
        Builder.AppendLine("LastMapType:" + ((int)this.LastMapType));
		Builder.AppendLine("LastStrategicDifficulty:" + ((int)this.LastStrategicDifficulty));
        Builder.AppendLine("LastCombatDifficulty_MainGame:" + ((int)this.LastCombatDifficulty_MainGame));
        Builder.AppendLine("LastCombatDifficulty_Practice:" + ((int)this.LastCombatDifficulty_Practice));
		Builder.AppendLine("LastPlayerRace:" + ((int)this.LastPlayerRace));
		// Skipped while it holds the indefinite value -1.
		if (this.NumberOfMinutesToAllowPlay != -1) { Builder.AppendLine("NumberOfMinutesToAllowPlay:" + this.NumberOfMinutesToAllowPlay); }
		Builder.AppendLine("LastCombatPracticePlayerCenterpiece:" + ((int)this.LastCombatPracticePlayerCenterpiece));
		Builder.AppendLine("LastCombatPracticeSpaceJunk:" + this.LastCombatPracticeSpaceJunk);
		Builder.AppendLine("LastCombatPracticeLocationType:" + ((int)this.LastCombatPracticeLocationType));
		Builder.AppendLine("LastCombatPracticeScenarioType:" + ((int)this.LastCombatPracticeScenarioType));
		Builder.AppendLine("LastCombatPracticeRandomSeed:" + this.LastCombatPracticeRandomSeed);
        Builder.AppendLine("LastStartingYearsIntoGame:" + LastStartingYearsIntoGame);
        Builder.AppendLine("LastGravityModifier:" + LastGravityModifier);
        Builder.AppendLine("MinimapSize:" + ((int)(this.MinimapSize)));
		Builder.AppendLine("MinimapMode:" + ((int)(this.MinimapMode)));
        Builder.AppendLine("BattleSpeed2:" + this.BattleSpeed);
        Builder.AppendLine("CombatBackgroundBrightness:" + this.CombatBackgroundBrightness);
		Builder.AppendLine("LastManualServerIP:" + this.LastManualServerIP);
        Builder.AppendLine("LastSavegame:" + this.LastSavegame);
        Builder.AppendLine("LastServerName:" + this.LastServerName);
        Builder.AppendLine("AdminPassword:" + this.AdminPassword);
		// These three strings are gzip-compressed when written and decompressed on load.
		// AudioCheck is left out entirely while it is empty.
		if (this.AudioCheck != null && this.AudioCheck != string.Empty) { Builder.AppendLine("AudioCheck:" + Compressor.CompressStringGZip(this.AudioCheck, false)); }
		Builder.AppendLine("CurrentTexturePack:" + Compressor.CompressStringGZip(this.CurrentTexturePack, false));
		Builder.AppendLine("LastProfileNameSelected:" + Compressor.CompressStringGZip(this.LastProfileNameSelected, false));
        Builder.AppendLine("CurrentControlMode:" + ((int)CurrentControlMode));
        
        // Writes the key, then the values joined by commas with no trailing comma. For example,
        // conducts 3 and 7 give "LastConducts:3,7", and an empty list gives "LastConducts:", which
        // the loader reads back as empty.
        Builder.Append("LastConducts:");
        for(int i = 0; i < LastConducts.Count; i++)
        {
            if(i != 0) { Builder.Append(","); }
            Builder.Append((int)LastConducts[i]);
        }
        Builder.AppendLine();
       
        // Uses the same comma pattern. Its reload also depends on the version line having already
        // been read.
        Builder.Append("LastCombatPracticeSpecialAbilities:");
        for(int i = 0; i < LastCombatPracticeSpecialAbilities.Count; i++)
        {
            if(i != 0) { Builder.Append(","); }
            Builder.Append((int)LastCombatPracticeSpecialAbilities[i]);
        }
        Builder.AppendLine();
        
        // Uses the same comma pattern. On load the list is cleared and then refilled.
        Builder.Append("LastCombatPracticeEnemyPilotTypes:");
        for(int i = 0; i < LastCombatPracticeEnemyPilotTypes.Count; i++)
        {
            if(i != 0) { Builder.Append(","); }
            Builder.Append((int)LastCombatPracticeEnemyPilotTypes[i]);
        }
        Builder.AppendLine();
        
        // Written as plain integers, with no enum cast.
        Builder.Append("LastCombatPracticeEnemyPowers:");
        for(int i = 0; i < LastCombatPracticeEnemyPowers.Count; i++)
        {
            if(i != 0) { Builder.Append(","); }
            Builder.Append(LastCombatPracticeEnemyPowers[i]);
        }
        Builder.AppendLine();
        
        // Uses the same comma pattern. This list is also cleared before it is refilled on load.
        Builder.Append("LastCombatPracticeEnemyFlotillaCounts:");
        for(int i = 0; i < LastCombatPracticeEnemyFlotillaCounts.Count; i++)
        {
            if(i != 0) { Builder.Append(","); }
            Builder.Append(LastCombatPracticeEnemyFlotillaCounts[i]);
        }
        Builder.AppendLine();
        
        // Uses the same comma pattern. This is the last of the combat-practice lists.
        Builder.Append("LastCombatPracticeEnemyTeams:");
        for(int i = 0; i < LastCombatPracticeEnemyTeams.Count; i++)
        {
            if(i != 0) { Builder.Append(","); }
            Builder.Append(LastCombatPracticeEnemyTeams[i]);
        }
        Builder.AppendLine();
        
        // The inner braces scope the "first" flag. Values come from bool.ToString, so the default
        // writes "OptOutStatuses:False,False,False,False,False".
        Builder.Append("OptOutStatuses:");
        {
            bool first = true;
            for(int i = 0; i < OptOutStatuses.Length; i++)
            {
                if(first) { first = false; }
                else { Builder.Append(','); }
                Builder.Append(OptOutStatuses[i].ToString());
            }
            Builder.AppendLine();
        }
        
        Builder.AppendLine("LicenseKey:" + this.LicenseKey);
        Builder.AppendLine("GameHasNotBeenRunBefore:" + Configuration.WriteBool(this.GameHasNotBeenRunBefore));
        Builder.AppendLine("GuidedTourStage:" + this.GuidedTourStage);
        // Adds one line per preference entry, with no count line, and the loader appends one entry
        // per line.
        foreach (PlayerPreferences prefs in this.PlayerPreferencesList) { Builder.AppendLine("PlayerPreferences:" + prefs.SerializeToString()); }
        Builder.AppendLine("MouseAssignedToLeftBoard:" + Configuration.WriteBool(this.MouseAssignedToLeftBoard));
        Builder.AppendLine("KeyboardAssignedToLeftBoard:" + Configuration.WriteBool(this.KeyboardAssignedToLeftBoard));
        // RecordedGame writes its own text into the builder after the key, and the newline is
        // added here to close the line.
        foreach (RecordedGame game in this.RecordedGames) { Builder.Append("RecordedGame:"); game.SerializeToStringBuilder(Builder); Builder.AppendLine(); }
        // Joins the theme names with commas. An empty list writes only the key.
        Builder.AppendLine("ThemesEncounteredInAdventureMode:" + string.Join(",", this.ThemesEncounteredInAdventureMode.ToArray()));
        // These three compact loops follow the same comma pattern as the earlier lists.
        Builder.Append("LastSelectedGameStyles:"); for (int i = 0; i < LastSelectedGameStyles.Count; i++) { if (i != 0) Builder.Append(","); Builder.Append((int)LastSelectedGameStyles[i]); } Builder.AppendLine();
        Builder.Append("LastIncludedSpecialBlocks:"); for (int i = 0; i < LastIncludedSpecialBlocks.Count; i++) { if (i != 0) Builder.Append(","); Builder.Append((int)LastIncludedSpecialBlocks[i]); } Builder.AppendLine();
        Builder.Append("LastIncludedUseableItemTypes:"); for (int i = 0; i < LastIncludedUseableItemTypes.Count; i++) { if (i != 0) Builder.Append(","); Builder.Append((int)LastIncludedUseableItemTypes[i]); } Builder.AppendLine();
        Builder.AppendLine("LastSelectedThemeFolder:" + this.LastSelectedThemeFolder);
        Builder.AppendLine("LastSelectedTimeLimit:" + this.LastSelectedTimeLimit);
        Builder.AppendLine("LastSelectedActionDifficulty:" + this.LastSelectedActionDifficulty);
        Builder.AppendLine("LastSelectedAIDifficulty:" + this.LastSelectedAIDifficulty);
        Builder.AppendLine("LastSelectedPlayerRelationship:" + (int)this.LastSelectedPlayerRelationship);
        Builder.AppendLine("LastSelectedSpecialBlockFrequency:" + this.LastSelectedSpecialBlockFrequency);
        Builder.AppendLine("LastSelectedEmbeddedItemFrequency:" + this.LastSelectedEmbeddedItemFrequency);
        Builder.AppendLine("LastNumberOfDistinctColors:" + this.LastNumberOfDistinctColors);
        Builder.AppendLine("LastBoardWidth:" + this.LastBoardWidth);
        Builder.AppendLine("LastBoardHeight:" + this.LastBoardHeight);
        Builder.AppendLine("LastCoreBlockStyle:" + this.LastCoreBlockStyle);
        Builder.AppendLine("NetworkPlayerName:" + this.NetworkPlayerName);
        Builder.AppendLine("NetworkPlayerSkillLevel:" + this.NetworkPlayerSkillLevel);
        Builder.AppendLine("AllowPartnersWithPositiveHandicaps:" + Configuration.WriteBool(this.AllowPartnersWithPositiveHandicaps));
        // Stores the matchmaking data as one string. The loader replaces the whole object from it.
        Builder.AppendLine("NetworkMatchmakingData:" + this.NetworkMatchmakingData.SerializeToString());
        Builder.AppendLine("DisableScoreAndComboPopups:" + Configuration.WriteBool(this.DisableScoreAndComboPopups));
        Builder.AppendLine("DisableChainAndComboFanfares:" + Configuration.WriteBool(this.DisableChainAndComboFanfares));
        Builder.AppendLine("DisableAutoMarking:" + Configuration.WriteBool(this.DisableAutoMarking));
        Builder.AppendLine("DefaultToHintsMode:" + Configuration.WriteBool(this.DefaultToHintsMode));
        Builder.AppendLine("SmartDragMode:" + Configuration.WriteBool(this.SmartDragMode));
        Builder.AppendLine("AllowDragAcrossAnyColors:" + Configuration.WriteBool(this.AllowDragAcrossAnyColors));
        Builder.AppendLine("MinMouseDragDistSim:" + this.MinMouseDragDistSim);
        Builder.AppendLine("KeyboardSpeed:" + this.KeyboardSpeed);
        Builder.AppendLine("IsTwitterEnabled:" + Configuration.WriteBool(this.IsTwitterEnabled));
        Builder.AppendLine("Twitter_Login:" + this.Twitter_Login);
        Builder.AppendLine("WindowedWindowWidth:" + this.WindowedWindowWidth);
        Builder.AppendLine("WindowedWindowHeight:" + this.WindowedWindowHeight);

        // Creates the statistics if needed so that the "AllTime" block is always written. Writing
        // therefore changes this object when the statistics were still null.
        if(AllTimeStatistics == null) { AllTimeStatistics = new StatisticSet(StatisticsSetType.PerInstallation); }
        // Must stay last, because the loader hands the remaining lines to StatisticSet starting at
        // the block's opening line. The label must match the "AllTime" check in
        // DeserializeFromLines.
        AllTimeStatistics.SerializeToStringBuilder(Builder, "AllTime");
    }

    /// <summary>Reads the settings file and the current bindings; defaults when there is no file or it cannot be read.</summary>
    public static GameSettings LoadFromDisk()
    {
        // Parses the file only when it exists. DeserializeFromLines returns null on any parse
        // error, and that null leads to the same defaults as a missing file.
        GameSettings g = System.IO.File.Exists(SettingsPath) ? DeserializeFromLines(System.IO.File.ReadAllLines(SettingsPath)) : null;
        // The constructor leaves the statistics null, so the fallback path creates them here.
        if (g == null) { g = new GameSettings(); g.AllTimeStatistics = new StatisticSet(StatisticsSetType.PerInstallation); }
        // Bindings are read on every path, including the fallback one. The empty subdirectory
        // places the file directly in the app-data folder.
        g.ReadInputBindings(string.Empty, InputBindingsFilename + FileAddendum);
        return g;
    }

    /// <summary>Applies the "KeyBinding:" lines of a bindings file in the app-data folder, if it exists.</summary>
    public void ReadInputBindings(string SubdirectoryName, string FilenameWithoutExtension)
    {
        // The path is joined by plain concatenation, so any separator must already be at the end
        // of the folder string and of SubdirectoryName.
        string path = Configuration.GetLocalApplicationDataFolder() + SubdirectoryName + FilenameWithoutExtension + ".dat";
        // A missing file leaves the default bindings unchanged.
        if (System.IO.File.Exists(path)) { this.DeserializeInputBindingsStateFromLines(System.IO.File.ReadAllLines(path)); }
    }
	
    /// <summary>
    /// Rebuilds settings from saved lines onto a fresh instance. It returns null if any line
    /// throws, which discards every value already parsed, and otherwise clamps the resolutions and
    /// makes sure the statistics exist.
    /// </summary>
    public static GameSettings DeserializeFromLines(string[] Lines)
    {
        GameSettings g = new GameSettings();
		
		// Stays -1 until a "SettingsVersion" line is read. A file without that line takes the
		// pre-version-2 path when the special abilities are parsed.
		int versionRead = -1;
		
        try
        {
            for (int i = 0; i < Lines.Length; i++)
            {
                string l = Lines[i];
                string[] spl = l.Split(new char[] { ':' });
                // Lines without a colon, such as blank lines, are skipped rather than treated as
                // errors.
                if (spl.Length < 2) { continue; } //not a deserializable line
                string k = spl[0];
                string v = spl[1];
                // Keys that match no case are ignored, so removed or renamed settings in an old
                // file do nothing.
                switch (k)
                {
					case "DisableSound":
                        g.DisableSound = Configuration.ReadBool(v);
                        break;
					case "DisableMusic":
                        g.DisableMusic = Configuration.ReadBool(v);
                        break;
                    case "UnitPlaybacks_PauseAfterEach":
                        g.UnitPlaybacks_PauseAfterEach = Configuration.ReadBool(v);
                        break;
                    case "SizeWindow":
                        g.SizeWindow = Configuration.ReadBool(v);
                        break;
					case "UseVSync2":
                        g.UseVSync = Configuration.ReadBool(v);
                        break;
					case "DisableFog":
                        g.DisableFog = Configuration.ReadBool(v);
                        break;
					case "DisableContrails":
                        g.DisableContrails = Configuration.ReadBool(v);
                        break;
                    case "DisableExplosions":
                        g.DisableExplosions = Configuration.ReadBool(v);
                        break;
					case "EnableSlightlyFurtherBattleZoom":
                        g.EnableSlightlyFurtherBattleZoom = Configuration.ReadBool(v);
                        break;
                    case "ShowFPSInChatLog":
                        g.ShowFPSInChatLog = Configuration.ReadBool(v);
                        break;
                    case "ShowImagesLoadingDuringGameplayInChatLog":
                        g.ShowImagesLoadingDuringGameplayInChatLog = Configuration.ReadBool(v);
                        break;
                    case "DarkenChatterScroll":
                        g.DarkenChatterScroll = Configuration.ReadBool(v);
                        break;
					case "LastShowSaveLoadByDate":
                        g.LastShowSaveLoadByDate = Configuration.ReadBool(v);
                        break;
					case "IsFullscreen":
                        g.IsFullscreen = Configuration.ReadBool(v);
                        break;
                    case "ReduceVisualStimulation":
                        g.ReduceVisualStimulation = Configuration.ReadBool(v);
                        break;
					case "EnableChatLogOffMode":
                        g.EnableChatLogOffMode = Configuration.ReadBool(v);
                        break;
					case "ShowBattlePopups":
                        g.ShowBattlePopups = Configuration.ReadBool(v);
                        break;
                    case "SuppressOneLineBootstrappingHints":
                        g.SuppressOneLineBootstrappingHints = Configuration.ReadBool(v);
                        break;
					case "DisableAdditiveBlending":
                        g.DisableAdditiveBlending = Configuration.ReadBool(v);
                        break;
                    case "DestroyMaterialsBetweenFrames":
                        g.DestroyMaterialsBetweenFrames = Configuration.ReadBool(v);
                        break;
                    case "DestroySpriteObjectsBetweenFrames":
                        g.DestroySpriteObjectsBetweenFrames = Configuration.ReadBool(v);
                        break;
                    case "SimulateLatency":
                        g.SimulateLatency = Configuration.ReadBool(v);
                        break;
					case "LastIronman":
                        g.LastIronman = Configuration.ReadBool(v);
                        break;
                    case "DisplayDamageNumbers":
                        g.ShowDamageNumbers = Configuration.ReadBool(v);
                        break;
                    case "SettingsVersion":
                        // Sets only the local version number. It is not stored on the instance.
                        versionRead = System.Convert.ToInt32(v);
                        break;
					case "WindowWidth":
                        g.WindowWidth = System.Convert.ToInt32(v);
                        break;
					case "WindowHeight":
                        g.WindowHeight = System.Convert.ToInt32(v);
                        break;
					case "NetworkPort2":
						g.NetworkPort = System.Convert.ToInt32(v);
						break;
					case "MaximumTransmissionUnit":
						g.MaximumTransmissionUnit = System.Convert.ToInt32(v);
						break;
					case "soundVolume":
						// Assigns through the property so that EffectiveSoundVolume is recomputed
						// from the loaded percentage.
						g.SoundVolume = System.Convert.ToInt32(v);
						break;
					case "musicVolume":
						g.MusicVolume = System.Convert.ToInt32(v);
						break;
					case "ambientTrackVolume":
						g.AmbientTrackVolume = System.Convert.ToInt32(v);
						break;
                    case "voiceTrackVolume":
                        g.VoiceTrackVolume = System.Convert.ToInt32(v);
                        break;
					case "FullscreenWidth":
                        g.FullscreenWidth = System.Convert.ToInt32(v);
                        break;
					case "FullscreenHeight":
                        g.FullscreenHeight = System.Convert.ToInt32(v);
                        break;
                    case "FullscreenPreferredRefreshRate":
                        g.FullscreenPreferredRefreshRate = System.Convert.ToInt32(v);
                        break;
                    case "FogOfWarDimness":
                        g.FogOfWarDimness = System.Convert.ToInt32(v);
                        break;
					case "TargetFramerate2":
						g.TargetFramerate = System.Convert.ToInt32(v);
                        break;
                    case "DoubleTapMilliseconds":
                        g.DoubleTapMilliseconds = System.Convert.ToInt32(v);
                        break;
					// Matches the key only so the line is accepted. The value is never applied.
					case "LastMaxConnectedPlayers":
                        break;
					case "NumberOfMinutesToAllowPlay":
						g.NumberOfMinutesToAllowPlay = System.Convert.ToInt32(v);
                        break;
					case "LastMapType":
						// Casting an integer to an enum never throws in C#. An unknown stored
						// number therefore becomes an unnamed value instead of an error.
						g.LastMapType =  (MetaMapType) System.Convert.ToInt32(v);
						break;
					case "LastStrategicDifficulty":
						g.LastStrategicDifficulty =  (StrategicDifficultyType) System.Convert.ToInt32(v);
						break;
					case "LastCombatDifficulty_MainGame":
						g.LastCombatDifficulty_MainGame =  (CombatDifficultyType) System.Convert.ToInt32(v);
						break;
                    case "LastCombatDifficulty_Practice":
                        g.LastCombatDifficulty_Practice = (CombatDifficultyType)System.Convert.ToInt32(v);
                        break;
					case "LastPlayerRace":
						g.LastPlayerRace =  (RaceType)System.Convert.ToInt32(v);
						break;
					case "LastCombatPracticePlayerCenterpiece":
						g.LastCombatPracticePlayerCenterpiece =  (ShipType)System.Convert.ToInt32(v);
						break;
					case "LastCombatPracticeSpaceJunk":
						g.LastCombatPracticeSpaceJunk =  System.Convert.ToInt32(v);
						break;
					case "LastCombatPracticeLocationType":
						g.LastCombatPracticeLocationType =  (CombatLocationType)System.Convert.ToInt32(v);
						break;
					case "LastCombatPracticeScenarioType":
						g.LastCombatPracticeScenarioType =  (ScenarioType)System.Convert.ToInt32(v);
						// Values at or below None, or at or above Length, fall back to
						// ExposedConflict. For example, a stored Length or a None entry both become
						// ExposedConflict.
						if(g.LastCombatPracticeScenarioType <= ScenarioType.None || g.LastCombatPracticeScenarioType >= ScenarioType.Length) { g.LastCombatPracticeScenarioType = ScenarioType.ExposedConflict; }
						break;
					case "LastCombatPracticeRandomSeed":
						g.LastCombatPracticeRandomSeed =  System.Convert.ToInt32(v);
						break;
                    case "LastStartingYearsIntoGame":
                        g.LastStartingYearsIntoGame = System.Convert.ToInt32(v);
                        break;
                    case "LastGravityModifier":
                        g.LastGravityModifier = System.Convert.ToInt32(v);
                        break;
					case "MinimapSize":
						g.MinimapSize = (MinimapSize) System.Convert.ToInt32(v);
                        break;
					case "MinimapMode":
						g.MinimapMode = (MinimapMode) System.Convert.ToInt32(v);
                        break;
					case "BattleSpeed2":
						g.BattleSpeed = System.Convert.ToSingle(v);
						break;
                    case "CombatBackgroundBrightness":
						g.CombatBackgroundBrightness = System.Convert.ToSingle(v);
						break;
					case "LastManualServerIP":
						g.LastManualServerIP = v;
						break;
					case "LastSavegame":
						g.LastSavegame = v;
						break;
					case "LastServerName":
						g.LastServerName = v;
						break;
					case "AdminPassword":
						g.AdminPassword = v;
						break;
					case "CurrentControlMode":
						g.CurrentControlMode = (ControlMode)System.Convert.ToInt32(v);
						break;
					case "AudioCheck":
						g.AudioCheck = Compressor.DecompressStringGZip(v, false);
						break;
					case "CurrentTexturePack":
						g.CurrentTexturePack = Compressor.DecompressStringGZip(v, false);
						break;
					case "LastProfileNameSelected":
						g.LastProfileNameSelected = Compressor.DecompressStringGZip(v, false);
						break;
                    case "LastConducts":
                        // Only this and the puzzle-game lists are appended without a Clear, which
                        // is correct only on the fresh instance built above.
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            for(int b = 0; b < spl2.Length; b++) { g.LastConducts.Add( (ConductType) System.Convert.ToInt32( spl2[b] ) ); }
                        }
                        break;
                    case "LastCombatPracticeSpecialAbilities":
                        // Clears the constructor's seed so that the stored list replaces it
                        // instead of adding to it.
                        g.LastCombatPracticeSpecialAbilities.Clear();
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            for(int b = 0; b < spl2.Length; b++) { g.LastCombatPracticeSpecialAbilities.Add( (ShipSystemType) System.Convert.ToInt32( spl2[b] ) ); }
                        }
                        // Relies on the "SettingsVersion" line coming earlier in the file, which
                        // the writer ensures. For example, a version-1 line with the value "5"
                        // becomes [PlayerDirected_Minigun, 5], and an empty value gives just
                        // [PlayerDirected_Minigun].
                        if(versionRead < 2)
                        {
                            g.LastCombatPracticeSpecialAbilities.Insert(0, ShipSystemType.PlayerDirected_Minigun);
                        }
                        break;
                    case "LastCombatPracticeEnemyPilotTypes":
                        // Cleared first, so an empty stored value leaves no enemy pilot types, not
                        // the seeded one.
                        g.LastCombatPracticeEnemyPilotTypes.Clear();
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            for(int b = 0; b < spl2.Length; b++) { g.LastCombatPracticeEnemyPilotTypes.Add( (PilotType) System.Convert.ToInt32( spl2[b] ) ); }
                        }
                        break;
                    case "LastCombatPracticeEnemyPowers":
                        g.LastCombatPracticeEnemyPowers.Clear();
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            for(int b = 0; b < spl2.Length; b++) { g.LastCombatPracticeEnemyPowers.Add( System.Convert.ToInt32( spl2[b] ) ); }
                        }
                        break;
					case "LastCombatPracticeEnemyFlotillaCounts":
                        g.LastCombatPracticeEnemyFlotillaCounts.Clear();
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            for(int b = 0; b < spl2.Length; b++) { g.LastCombatPracticeEnemyFlotillaCounts.Add( System.Convert.ToInt32( spl2[b] ) ); }
                        }
						break;
                    case "LastCombatPracticeEnemyTeams":
                        g.LastCombatPracticeEnemyTeams.Clear();
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            for(int b = 0; b < spl2.Length; b++) { g.LastCombatPracticeEnemyTeams.Add( System.Convert.ToInt32( spl2[b] ) ); }
                        }
                        break;
                    case "OptOutStatuses":
                        if(v.Length > 0)
                        {
                            string[] spl2 = v.Split(new char[] { ',' });
                            // Bounded by the array's length. Seven stored values fill only the
                            // five slots, and three stored values leave the last two false.
                            for(int b = 0; b < spl2.Length && b < g.OptOutStatuses.Length; b++)
                            {
                                g.OptOutStatuses[b] = Configuration.ReadBool( spl2[b] );
                            }
                        }
                        break;
                    case "LicenseKey": g.LicenseKey = v; break;
                    case "GameHasNotBeenRunBefore": g.GameHasNotBeenRunBefore = Configuration.ReadBool(v); break;
                    case "GuidedTourStage": g.GuidedTourStage = System.Convert.ToInt32(v); break;
                    case "PlayerPreferences": g.PlayerPreferencesList.Add(PlayerPreferences.DeserializeFromString(v)); break;
                    case "MouseAssignedToLeftBoard": g.MouseAssignedToLeftBoard = Configuration.ReadBool(v); break;
                    case "KeyboardAssignedToLeftBoard": g.KeyboardAssignedToLeftBoard = Configuration.ReadBool(v); break;
                    // A null result from RecordedGame.Deserialize is skipped instead of being
                    // added.
                    case "RecordedGame": { RecordedGame game = RecordedGame.Deserialize(v); if (game != null) g.RecordedGames.Add(game); } break;
                    // Split on ',' only when the value is non-empty, so an empty line adds no
                    // blank theme.
                    case "ThemesEncounteredInAdventureMode": if (v.Length > 0) g.ThemesEncounteredInAdventureMode.AddRange(v.Split(',')); break;
                    case "LastSelectedGameStyles": if (v.Length > 0) foreach (string item in v.Split(',')) g.LastSelectedGameStyles.Add((GameStyle)System.Convert.ToInt32(item)); break;
                    case "LastIncludedSpecialBlocks": if (v.Length > 0) foreach (string item in v.Split(',')) g.LastIncludedSpecialBlocks.Add((SpecialBlockGroup)System.Convert.ToInt32(item)); break;
                    case "LastIncludedUseableItemTypes": if (v.Length > 0) foreach (string item in v.Split(',')) g.LastIncludedUseableItemTypes.Add((UsableItemType)System.Convert.ToInt32(item)); break;
                    case "LastSelectedThemeFolder": g.LastSelectedThemeFolder = v; break;
                    case "LastSelectedTimeLimit": g.LastSelectedTimeLimit = System.Convert.ToInt32(v); break;
                    case "LastSelectedActionDifficulty": g.LastSelectedActionDifficulty = System.Convert.ToInt32(v); break;
                    case "LastSelectedAIDifficulty": g.LastSelectedAIDifficulty = System.Convert.ToInt32(v); break;
                    case "LastSelectedPlayerRelationship": g.LastSelectedPlayerRelationship = (PlayerRelationship)System.Convert.ToInt32(v); break;
                    case "LastSelectedSpecialBlockFrequency": g.LastSelectedSpecialBlockFrequency = System.Convert.ToInt32(v); break;
                    case "LastSelectedEmbeddedItemFrequency": g.LastSelectedEmbeddedItemFrequency = System.Convert.ToInt32(v); break;
                    case "LastNumberOfDistinctColors": g.LastNumberOfDistinctColors = System.Convert.ToInt32(v); break;
                    case "LastBoardWidth": g.LastBoardWidth = System.Convert.ToInt32(v); break;
                    case "LastBoardHeight": g.LastBoardHeight = System.Convert.ToInt32(v); break;
                    case "LastCoreBlockStyle": g.LastCoreBlockStyle = v; break;
                    case "NetworkPlayerName": g.NetworkPlayerName = v; break;
                    // Values above 255 throw here, and the catch below then discards the whole
                    // file.
                    case "NetworkPlayerSkillLevel": g.NetworkPlayerSkillLevel = System.Convert.ToByte(v); break;
                    case "AllowPartnersWithPositiveHandicaps": g.AllowPartnersWithPositiveHandicaps = Configuration.ReadBool(v); break;
                    case "NetworkMatchmakingData": g.NetworkMatchmakingData = MatchmakingData.DeserializeFromString(v); break;
                    case "DisableScoreAndComboPopups": g.DisableScoreAndComboPopups = Configuration.ReadBool(v); break;
                    case "DisableChainAndComboFanfares": g.DisableChainAndComboFanfares = Configuration.ReadBool(v); break;
                    case "DisableAutoMarking": g.DisableAutoMarking = Configuration.ReadBool(v); break;
                    case "DefaultToHintsMode": g.DefaultToHintsMode = Configuration.ReadBool(v); break;
                    case "SmartDragMode": g.SmartDragMode = Configuration.ReadBool(v); break;
                    case "AllowDragAcrossAnyColors": g.AllowDragAcrossAnyColors = Configuration.ReadBool(v); break;
                    case "MinMouseDragDistSim": g.MinMouseDragDistSim = System.Convert.ToInt32(v); break;
                    case "KeyboardSpeed": g.KeyboardSpeed = System.Convert.ToInt32(v); break;
                    case "IsTwitterEnabled": g.IsTwitterEnabled = Configuration.ReadBool(v); break;
                    case "Twitter_Login": g.Twitter_Login = v; break;
                    case "WindowedWindowWidth": g.WindowedWindowWidth = System.Convert.ToInt32(v); break;
                    case "WindowedWindowHeight": g.WindowedWindowHeight = System.Convert.ToInt32(v); break;
                    case "BeginningOfStatisticSet":
                        if (v == "AllTime")
                        {
                            // Passing i by reference lets ReadFromStringArray move the loop index,
                            // so the loop resumes after whatever lines it consumed. Blocks with
                            // any other label are ignored.
                            g.AllTimeStatistics = StatisticSet.ReadFromStringArray(Lines, ref i, StatisticsSetType.PerInstallation);
                        }
                        break;
                }
            }
        }
        catch (Exception e)
        {
            // Logs the error under the "GS1: " prefix and then returns null. LoadFromDisk replaces
            // the null with defaults.
            MainCameraLogic.Instance.LogWritten("GS1: " + e.ToString(), e.StackTrace, UnityEngine.LogType.Error, e);
            return null;
        }

        // Runs only after a parse that succeeded. A value typed into the file outside the allowed
        // range is corrected here.
        g.ClampResolutionValues();

        // Makes sure the statistics exist even when the file had no "AllTime" block.
        if(g.AllTimeStatistics == null) { g.AllTimeStatistics = new StatisticSet(StatisticsSetType.PerInstallation); }

        return g;
    }
    
    /// <summary>
    /// Clamps each axis separately, so a window of 2560×1440 (16:9) becomes 1920×1200 (16:10), and
    /// a height of 200 becomes 300.
    /// </summary>
    public void ClampResolutionValues()
    {
        if(WindowWidth < 300) { this.WindowWidth = 300; }
        if (this.WindowWidth > 1920) { this.WindowWidth = 1920; }
        if (this.WindowHeight < 300) { this.WindowHeight = 300; }
        if (this.WindowHeight > 1200) { this.WindowHeight = 1200; }
        if (this.FullscreenWidth < 300) { this.FullscreenWidth = 300; }
        if (this.FullscreenWidth > 1920) { this.FullscreenWidth = 1920; }
        if (this.FullscreenHeight < 300) { this.FullscreenHeight = 300; }
        if (this.FullscreenHeight > 1200) { this.FullscreenHeight = 1200; }
    }
    
    /// <summary>
    /// Writes one line per binding: "KeyBinding:", the KeyBind name, then eight '|'-separated
    /// fields. Those fields are four keyboard key codes, a mouse code, a joystick code, an axis
    /// name and a noise-canceling index.
    /// </summary>
    private void WriteInputBindingsStateToStringBuilder(StringBuilder Builder)
    {
        foreach(KeyValuePair<KeyBind, InputBindings.InputKeyBinding> kvp in this.Bindings.Bindings)
        {
            Builder.Append("KeyBinding:");
            // Enum values are written as names rather than numbers, so Enum.Parse on load needs
            // the same enum member names.
            Builder.Append(kvp.Key.ToString());
            if(kvp.Value != null)
            { 
                Builder.Append("|").Append(kvp.Value.KeyboardKey1.ToString());
                Builder.Append("|").Append(kvp.Value.KeyboardKey2.ToString());
                Builder.Append("|").Append(kvp.Value.KeyboardModifierKey1.ToString());
                Builder.Append("|").Append(kvp.Value.KeyboardModifierKey2.ToString());
                Builder.Append("|").Append(kvp.Value.MouseKey.ToString());
                Builder.Append("|").Append(kvp.Value.JoystickKey.ToString());
                Builder.Append("|").Append(kvp.Value.Axis.ToString());
                Builder.Append("|").Append(kvp.Value.AxisNoiseCancelingIndex);
            }
            else 
            {
                // A null entry is written as seven "None" fields and a 0 index. On reload it
                // parses as a binding to nothing, not as null.
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("None");
                Builder.Append("|").Append("0");
            }
            Builder.AppendLine();
        }
    }
    
	/// <summary>
	/// Applies each "KeyBinding" line through Bindings.ReassignBinding. Other keys are ignored, and
	/// each line has its own try block so that one bad line does not stop the rest.
	/// </summary>
	private void DeserializeInputBindingsStateFromLines(string[] Lines)
    {
        //clear the list of bindings to reassign.  We don't want to remember the last file contents reassigned.
        InputBindings.tempReassignBindingBuffer.Clear();
        
        for (int i = 0; i < Lines.Length; i++)
        {
            try
            {
                string l = Lines[i];
                // A line without ':' throws here at spl[1]. The outer catch logs it under the
                // "IB1: " prefix and moves on to the next line.
                string[] spl = l.Split(new char[] { ':' });
                string k = spl[0];
                string v = spl[1];
                switch (k)
                {
                    case "KeyBinding":
                        try
                        {
                            string[] spl2 = v.Split(new char[] { '|' });
                            // Fewer than seven fields are skipped silently. Parsing errors within
                            // a line are swallowed by the inner catch, which also skips only that
                            // binding.
                            if(spl2.Length >= 7)
                            {
                                KeyBind kb = (KeyBind) Enum.Parse(typeof(KeyBind), spl2[0]);
                                UnityEngine.KeyCode k1 = (UnityEngine.KeyCode) Enum.Parse(typeof(UnityEngine.KeyCode), spl2[1]);
                                UnityEngine.KeyCode k2 = (UnityEngine.KeyCode) Enum.Parse(typeof(UnityEngine.KeyCode), spl2[2]);
                                UnityEngine.KeyCode kmod1 = (UnityEngine.KeyCode) Enum.Parse(typeof(UnityEngine.KeyCode), spl2[3]);
                                UnityEngine.KeyCode kmod2 = (UnityEngine.KeyCode) Enum.Parse(typeof(UnityEngine.KeyCode), spl2[4]);
                                UnityEngine.KeyCode mouse = (UnityEngine.KeyCode) Enum.Parse(typeof(UnityEngine.KeyCode), spl2[5]);
                                UnityEngine.KeyCode joys = (UnityEngine.KeyCode) Enum.Parse(typeof(UnityEngine.KeyCode), spl2[6]);
                                CustomAxis axisval = CustomAxis.None;
                                int noisecancel = 5;
                                // Older lines with only seven fields take the axis, and with eight
                                // fields the noise index, from the current Bindings. The starting
                                // value of 5 is therefore always overwritten.
                                if(spl2.Length > 7) { axisval = (CustomAxis) Enum.Parse(typeof(CustomAxis), spl2[7]); }
                                else { axisval = this.Bindings.GetCustomAxisForBinding(kb); }
                                if(spl2.Length > 8) { noisecancel = System.Convert.ToInt32( spl2[8] ); }
                                else { noisecancel = this.Bindings.GetCustomAxisNoiseCancelingIndexForBinding(kb); }
                                // Any binding not mentioned in the file keeps the value it had
                                // before this method ran.
                                Bindings.ReassignBinding(kb, k1, k2, kmod1, kmod2, mouse, joys, axisval, noisecancel);
                            }
                        }
                        catch
                        {
                            //nothing, just move to next binding.
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                MainCameraLogic.Instance.LogWritten("IB1: " + e.ToString(), e.StackTrace, UnityEngine.LogType.Error, e);
            }
        }
    }
	#endregion
}

/*
 * Holds the client's process-wide state in one object, the singleton Game.Instance, which static
 * initialization builds. That state covers input, screen and render-layer constants, viewport and
 * zoom values, key-binding arrays, debug switches, pooled sprite lists and shader handles. The one
 * shared runtime queue is a pair of ability-use lists. QueueAbilityUse appends to the first list,
 * this code only reads and clears the second, the pending-use queries scan both, and
 * CancelAllQueuedAbilityUses empties both. DoFirstFixedUpdateInitialization scans command-line
 * arguments to set a static flag. SetLocalPlayerAccount reports an assertion failure when the
 * singleton's RunStatus is GameStart.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;
using Ionic.Zip;
using UnityEngine;
#endregion
public partial class Game //this is the "top-level" class, that everything else will be peered off of on the application side
{

    /// <summary>
    /// Same magnitude as the default bounds of MinViewportCenterX/Y and MaxViewportCenterX/Y below,
    /// which start at minus and plus 999999999.
    /// </summary>
    public const int MAX_XY_VIEWPORT = 999999999;
    private const int VIEWPORT_SCROLL_CUTOFF = 100;
    public const float FullMaxZoom = 0.075f;


    #region Public Constants
    public const int COMBAT_HUD_OFFSET_X = -100;
    public const int COMBAT_POPUP_BUTTON_OFFSET_X = 20;
    public const int COMBAT_POPUP_BUTTON_OFFSET_Y = -25;

    /// <summary>
    /// Upper limit for indexing by KeyCode. ActiveKeyboardKeyCodes is sized from this value's int
    /// form plus one, so this last code still has its own slot and lower codes index directly.
    /// </summary>
    public const KeyCode KeyCode_MAX_VALUE = KeyCode.Joystick3Button19;
    /// <summary>
    /// These three values match Unity's mouse-button numbering for its input calls: 0 left, 1
    /// right, 2 middle.
    /// </summary>
    public const int MOUSE_BUTTON_LEFT = 0;
    public const int MOUSE_BUTTON_RIGHT = 1;
    public const int MOUSE_BUTTON_MIDDLE = 2;
    public const int MIN_HEIGHT = 300;
    public const int MAX_HEIGHT = 1200;
    public const int MIN_WIDTH = 300;
    public const int MAX_WIDTH = 1920;

    /// <summary>
    /// Unity layer indices. Unity offers layers 0 through 31, so LAYER_HIDDEN uses the highest
    /// index available.
    /// </summary>
    public const int LAYER_NORMAL = 20;
    public const int LAYER_CLIPPED_TO_GAMEPLAY = 21;
    public const int LAYER_SECONDARY = 26;
    public const int LAYER_HIDDEN = 31;

    public const int MAX_INPROGRESS_WWW = 140;
    #endregion

    #region Public Fields / Properties
    /// <summary>
    /// SetProcessMode assigns this field and skips the assignment when the value is unchanged.
    /// Because the field is public, a direct write bypasses that check.
    /// </summary>
    public ProcessMode ProcessMode;
    public PlayerProfile CurrentLocalPlayerProfile;


    public MusicTypeData currentMusicTypeData;
    public GameMusic currentMusic;

    public GameAmbientTrack currentAmbientTrack;
    #endregion
    #region Private Fields

    /// <summary>
    /// SetProcessMode assigns this field and skips the assignment when the value is unchanged.
    /// Because the field is public, a direct write bypasses that check.
    /// </summary>
    public long TotalQueuedAbilityUsesThisSession = 0;
    /// <summary>
    /// Every QueueAbilityUse call adds one to this running count. CancelAllQueuedAbilityUses leaves
    /// it alone, so it counts uses ever queued in the session, not uses still pending.
    /// </summary>
    private readonly List<QueuedAbilityUse> queuedAbilityUses = new List<QueuedAbilityUse>();
    /// <summary>
    /// Local queue that QueueAbilityUse appends to. GetAreThereAnyPendingAbilityUsesForEntity scans
    /// this list before the sent list.
    /// </summary>
    private readonly List<QueuedAbilityUse> queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse = new List<QueuedAbilityUse>();
    public static bool IsFirstOnGUICallOfGUIFrame = false;
    public static bool IsLastOnGUICallBeforeActualRepaint = false;
    /// <summary>
    /// Second list read by the pending-use queries and emptied by CancelAllQueuedAbilityUses.
    /// Nothing in this code adds to it.
    /// </summary>
    public static System.DateTime lastCursorMovedTime = System.DateTime.Now.AddMinutes(-1);
    public static ZenmevelPoint lastCursorPoint = ZenmevelPoint.ZeroZeroPoint;

    private readonly bool[] ExpansionsInstalled = new bool[1];

    public float SecondsSinceThisHasSentHeartbeatMessage = 0;

    /// <summary>
    /// Starts one minute in the past, so an elapsed-time measure taken against it at startup reads
    /// about a minute instead of zero.
    /// </summary>
    private PlayerAccount localPlayerAccount;
    public int LocalPlayerNumber = -1;

    /// <summary>
    /// Exposed read-only through LocalPlayerAccount. SetLocalPlayerAccount is its setter.
    /// </summary>
    public static bool IS_STEAM_VERSION = false;
    public static bool IsUILess = false;

    public static string VendorCode = string.Empty;
    private bool hasLoadedFirstCriticalData = false;
    public bool IsApplicationExiting = false;
    public int GameUnitsOffsetX; //screen X position
    public int GameUnitsOffsetY; //screen Y position
    public int ActualWidth;
    public int ActualHeight;
    public bool ShowGameHUD = true;
    public static GameImage[] LightStarfieldMenus;
    public static float BackgroundAlpha;

    #region Images
    /// <summary>
    /// Set to true by DoFirstFixedUpdateInitialization when a command-line argument matches.
    /// Nothing here sets it back to false.
    /// </summary>
    public static GameImage guiButton, guiButtonLight, guiButtonBlack, guiButtonClear, guiButtonDark, guiHighlighedMenuTab, guiHighlightedButton, guiHorizontalScrollbar, guiHorizontalScrollbarThumb, guiHorizontalSlider, guiHorizontalSliderThumb, guiHorizontalSliderThumbActive, guiMenuTab, guiPanel, guiPanelDark, guiPanelDarkness, guiPanelWhiteness, guiPanelTextWhite, guiPanelTextWhiteFlatTop, guiPanelTextDarker, guiPanelBlack, guiPanelTextRed, guiSingleSelectEntry, guiSingleSelectLabel, guiTextBox, guiTextboxActive, guiToggle, guiToggleOn, guiVerticalScrollbar, guiVerticalScrollbarThumb;
    public static Sprite9PartMeshDefinition defPanel, defPanelDark, defPanelTrans, defPanelTextWhite, defPanelTextWhiteFlatTop, defPanelTextDarker, defPanelBlack, defPanelTextRed, defPanelDarkness, defPanelWhiteness, defButton, defButtonLight, defButtonBlack, defButtonClear, defButtonDark, defButtonHighlighted, defMenuTab, defMenuTabHighlighted, defVerticalScrollbar, defVerticalScrollbarThumb, defHorizontalSlider, defTextbox, defSingleSelectLabel, defSingleSelectEntry;
    #endregion

    public float WhiteoutSeconds = 0;
    public static OtherAnimator HullPartial, ShieldPartial;
    public UnityRenderer renderer = new UnityRenderer();
    public bool MouseCursorWasOverClickableElementSinceLastCheck = false;

    //These are basically storage of what were drawn this last time, so the next draw
    //knows where we were drawn, so they can anticipate where to draw before we hit the first
    //drawn thing
    public ZenmevelRectangle BoundsOfLastPlayerHealthPlateDraw = ZenmevelRectangle.AllZerosInstance;
    public ZenmevelRectangle BoundOfLastMinimapDraw = ZenmevelRectangle.AllZerosInstance;

    /// <summary>
    /// Static fields shared across the process. They stay null until something assigns them.
    /// </summary>
    public readonly List<NonSimEffect> NonSimEffectsBackground = new List<NonSimEffect>();
    public readonly List<NonSimEffect> NonSimEffectsPreCentral = new List<NonSimEffect>();
    public readonly List<NonSimEffect> NonSimEffectsPreForeground = new List<NonSimEffect>();

    public readonly List<NonSimFloatingText> NonSimFloatingTexts = new List<NonSimFloatingText>();
    public readonly List<NonSimLargeDebris> NonSimDebris = new List<NonSimLargeDebris>();

    public List<RefPair<ZenmevelPoint, DateTime>> NonSimPointsLoggedRecently = new List<RefPair<ZenmevelPoint, DateTime>>();
    public string NextDebugText = string.Empty;

    //A version buffer for the client
    readonly ZenmevelCharacterDoubleBuffer versionMessageBufferTop = new ZenmevelCharacterDoubleBuffer();
    readonly ZenmevelCharacterDoubleBuffer versionMessageBufferBottom = new ZenmevelCharacterDoubleBuffer();

    public List<GameObject> audioObjects = new List<GameObject>(); //actually all sound channel gameobjects
    public bool DebugOutputOn = false;
    public bool DebugStrongAgainstSims = false;
    public bool DebugShowAllMapTilesOn = false;
    public bool DebugShowCollisionBoxes = false;
    public bool DebugShowBaseTileLayerInfo = false;
    public bool DebugShowCTLTileLayerInfo = false;
    public bool DebugHideGhost = false;
    public bool NetworkOutputOn = false;
    public bool IsRendering = false;
    private int LastWidth;
    private int LastHeight;

    public bool WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = false;
    public int WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = 0;

    public List<CrossChunkEffect> QueuedCrossChunkEffects = new List<CrossChunkEffect>();

    private static int drawCycleNonSim = 0;

    /// <summary>
    /// The readonly keyword fixes each list instance, not its contents. Callers add and remove
    /// effects, but code holding one of these references never sees it swapped for a new list.
    /// </summary>
    public int MaxViewportCenterX = 999999999;
    public int MinViewportCenterX = -999999999;
    public int MaxViewportCenterY = 999999999;
    public int MinViewportCenterY = -999999999;

    private DateTime lastDebugTextTime = DateTime.Now;
    private string lastDebugText = string.Empty;
    private int viewportX;
    private int viewportY;
    private int viewportWidth;
    private int viewportHeight;
    private float viewportCenterXActual;
    private float viewportCenterYActual;
    private int viewportCenterXRounded;
    private int viewportCenterYRounded;

    #endregion

    #region Public Fields / Properties
   
    public static GameImage zenmevelLogo;

    public int relatedPlayer = 0; //the index of the player number this client is "being" if it's a server
    #endregion

    #region Construction and Initialization
    /// <summary>
    /// Default bounds for the viewport center span plus and minus 999999999, the same magnitude as
    /// MAX_XY_VIEWPORT, so they restrict nothing until set narrower.
    /// </summary>
    public Game() { }

    /// <summary>
    /// Empty constructor; all setup comes from field initializers. For Instance these run during
    /// Game's static initialization, so Shader.Find, the sprite-list constructors and
    /// Configuration.PermanentRandom are all used at that point.
    /// </summary>
    public void SetProcessMode(ProcessMode ProcessMode) {
        if (this.ProcessMode == ProcessMode)
            return;
        // The parameter shares the field's name, so this.ProcessMode is needed to reach the field.
        // The early return leaves the field untouched when the mode already matches.
        this.ProcessMode = ProcessMode;
    }

    #endregion
    #region renderGUI
    public float zoom = 1f;
    private float accumulatedCheckZoomTicks = 0f;
    private bool hasFinishedInitializingGUI = false;

    #endregion
    #region World Map
    #region NonSim stuffs

    public SolarMapInfoPanel CurrentSolarMapInfoPanel;
    

    public string SolarMapTooltipText = string.Empty;
    public SolarMapTooltipType SolarMapTooltip = SolarMapTooltipType.None;
    public MetaMapNode SolarMapNodeForTooltip;
    public Notification NotificationForTooltip;
    public float RealTimeRemainingBeforeHide = 0f;
    public int RelationsHoverIndex = -1;
    public string GUIStringHeaderToDrawForTooltip = string.Empty;
    public string GUIStringToDrawForTooltip = string.Empty;
    public IGameImage ButtonImageToDrawTwice = null;
    public IGameImage ButtonImageToDrawTwiceExtra = null;

    public int LoadingItems = 0;
    public int LoadingHighPriorityItems = 0;
    public int LoadingImageCount = 0;

    public int CurrentNonSimCycle = 0;

    public ColorCycle WorldMapEntityDiffuse = new ColorCycle(0.6f, ColorMath.FromAlphaAndColor(ColorMath.White, 1.0f), ColorMath.FromAlphaAndColor(ColorMath.Black, 0.5f) );
    public ColorCycle FadeInAndOutDiffuse = new ColorCycle(0.5f, ColorMath.LessDarkGray, ColorMath.White );


    private bool hasUpdatedCrossChunkEffects = false;
    /// <summary>
    /// Both timestamps start at construction time, so the gap between them is zero until one of
    /// them is updated.
    /// </summary>
    public System.DateTime LastPingSent = System.DateTime.Now;
    public System.DateTime LastPingRecieved = System.DateTime.Now;

    public static bool COMMAND_LOG;

    #endregion

    #endregion
    #region Sound stuffs
    public bool WasMusicJustEnabled = false;
    public bool DisconnectedFromServer = false;
    public DateTime LastTriedReconnect = DateTime.Now;
    public bool FreezeGameLoop = false;
    public RunStatus RunStatus;
    public bool IsRunningCycle = false;
    public bool IsPausing;
    /// <summary>
    /// Starting delay drawn once, when the instance is constructed, from
    /// Configuration.PermanentRandom with bounds 3 and 15. Because Instance is built during static
    /// initialization, Configuration must already be usable then.
    /// </summary>
    public float TimeRemainingUntilNextAmbientSound = Configuration.PermanentRandom.NextFloat( 3, 15 );
    public DateTime TimeOfLastUnzipStarted = DateTime.Now;

    #endregion
    #region Input stuffs

    public bool CanDoFullInputCheck = true;
    /// <summary>
    /// Each of these arrays has one slot per KeyBind and is indexed by (int)KeyBind. KeyBind.Length
    /// serves as the count, so a bind whose value is at or above Length would fall outside the
    /// arrays.
    /// </summary>
    public InputSource[] ActiveKeyBinds = new InputSource[(int)KeyBind.Length];
    public InputSource[] KeyBindsActiveLastStep = new InputSource[(int)KeyBind.Length];
    public InputSource[] DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress = new InputSource[(int)KeyBind.Length];
    public List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();

    //Some specific keyCodes we want to know about
    public bool[] ActiveKeyboardKeyCodes = new bool[(int)Game.KeyCode_MAX_VALUE + 1];

    /// <summary>
    /// These are not saved between games; just a convenience for controlling debug stuffs
    /// </summary>
    public int DebugKerningX = 0;
    public int DebugKerningY = 0;

    public bool DisableGUI = false;

    public MetaMapNode MetaMapNodeBeingHoveredOver;
    
    public bool InHueShiftingMode = false;

    public bool ShowInternalNumbers = false;
    public Ship ShipBeingHoveredOver;
    public Shot ShotBeingHoveredOver;
    public Debris DebrisBeingHoveredOver;
    public ShipSystem SystemBeingHoveredOver;
    
    /// <summary>
    /// Readonly list, so a reference taken elsewhere stays valid across Clear calls; only its
    /// contents change.
    /// </summary>
    public readonly List<int> SelectedShipIDs = new List<int>();

    public ZenmevelPoint BoxSelectFirstPoint;
    public bool HomeFleetMovedSinceLastRecalculateViewport = false;
    public bool DisplayingExtraSolarMapData = true;
    /// <summary>
    /// These per-frame collections are readonly, so resetting them between frames has to be done by
    /// clearing, not by assigning new lists.
    /// </summary>
    public readonly List<ZenmevelRawGUIActiveScreenZone> MouseZones_ThisFrameOnly = new List<ZenmevelRawGUIActiveScreenZone>();
    public readonly List<ZenmevelRawGUINextMouseUpListener> MouseUpListeners_ThisFrameOnly = new List<ZenmevelRawGUINextMouseUpListener>();
    public readonly List<ZenmevelRawGUIActiveScreenZone> MouseBlockingZones_ThisFrameOnly = new List<ZenmevelRawGUIActiveScreenZone>();

    public bool DebugRanges = false;

    private ZenmevelPoint lastMiddleDragPoint = ZenmevelPoint.Create(-9999, -9999);

    private KeyBind lastButtonDownFirstBind;
    private DateTime lastButtonDownFirstTime = DateTime.Now;
    private KeyBind nextToLastButtonDownFirstBind;
    private DateTime nextToLastButtonDownFirstTime = DateTime.Now;

    public FourDirection MouseMovementCurrentDirection;

    public float[] zoomTable;

    public int lastZoomTableIncrements = -1;
    public List<string> ServerReceivingDataLog = new List<string>();
    public StringBuilder ClientReceivingDataLog = new StringBuilder();
    public StringBuilder ClientServerReceivingDataLog = new StringBuilder();
    public StringBuilder ClientMessagesSentToServer = new StringBuilder();
    private static ZenmevelSerializationBuffer tempBuffer_IfServerThenSendStringAsChatMessageToPlayer = new ZenmevelSerializationBuffer();

    public MultiStageProcessType CurrentMultiStageProcess = MultiStageProcessType.None;
    public int CurrentMultiStageProcessStep = -1;
    public string CurrentMultiStageProcessMessage = string.Empty;
    public MultiStageProcessType LastGUIMultiStageProcess = MultiStageProcessType.None;//these two are just so we notice when it's a new process, and can close the button confirmation so you don't double-do whatever you did to kick off the process
    public int LastGUIMultiStageProcessStep = -1;

    public static string[] VendorLines;
    public static string VendorURL = "http://www.store.example/w/index.php/bionic-buy";
    public bool HasStartedInit;
    public bool HasFinishedInit;
    public static bool DEBUG_MODE = true;
    public static string StartingDirectory = string.Empty;
    public DateTime MusicPausedUntil;
    #endregion

    /// <summary>
    /// Empties the local queue and the sent list. Afterward both GetHasQueuedAbilityUses overloads
    /// return false until something is queued again. TotalQueuedAbilityUsesThisSession is not
    /// reset.
    /// </summary>
    public void CancelAllQueuedAbilityUses() {
        queuedAbilityUses.Clear();
        queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Clear();
    }

    /// <summary>
    /// Checks counts only, so it ignores account and ability type and performs no account lookups.
    /// Example: one use queued and none sent gives 1 &gt; 0, so it returns true.
    /// </summary>
    public bool GetHasQueuedAbilityUses() {
        return queuedAbilityUses.Count > 0 || queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count > 0;
    }

    /// <summary>
    /// Passes a null account, which the two-argument scan treats as matching every account, so only
    /// the ability-type filter applies. A call with no arguments binds to the parameterless
    /// overload above, not to this one with an empty array, because C# prefers the normal form over
    /// the expanded params form.
    /// </summary>
    public bool GetHasQueuedAbilityUses( params AbilityType[] AbilityTypesToCheckFor ) {
        return GetAreThereAnyPendingAbilityUsesForEntity( null, AbilityTypesToCheckFor );
    }

    /// <summary>
    /// Delegates to the two-argument form with false.
    /// </summary>
    public void QueueAbilityUse( QueuedAbilityUse QueuedAbilityUse ) {
        QueueAbilityUse(QueuedAbilityUse, false);
    }
    /// <summary>
    /// Adds one to the session counter and appends the use to the end of the local queue. Nothing
    /// prevents duplicates: the same use object added twice appears twice and is counted twice.
    /// </summary>
    public void QueueAbilityUse( QueuedAbilityUse QueuedAbilityUse, bool IsToResolveBeingStuckInInvalidChunk ) {
        TotalQueuedAbilityUsesThisSession++;
        queuedAbilityUses.Add( QueuedAbilityUse );
    }

    /// <summary>
    /// A null account returns false here. In the two-argument overload, by contrast, a null account
    /// matches every queued use. A non-null account is passed on with a null type array, which
    /// turns off the type filter.
    /// </summary>
    public bool GetAreThereAnyPendingAbilityUsesForEntity( PlayerAccount Account) {
        if ( Account == null ) return false;

        return GetAreThereAnyPendingAbilityUsesForEntity( Account, null );
    }

    /// <summary>
    /// Scans the local queue first, then the sent list, and returns true at the first use that
    /// passes both filters. A null Account skips the account test, and a null array skips the type
    /// test. Example: for account A and types {X}, a use from B is skipped, a use from A of type Y
    /// is skipped, and a use from A of type X returns true. Empty lists return false.
    /// </summary>
    public bool GetAreThereAnyPendingAbilityUsesForEntity( PlayerAccount Account, params AbilityType[] AbilityTypesToCheckFor ) {
        PlayerAccount entity;
        for ( int i = 0; i < queuedAbilityUses.Count; i++ ) {
            // The account is looked up through World.Instance for every entry, so the work grows
            // with the combined length of both lists. An ID the lookup cannot resolve only passes
            // when Account is null.
            entity = World.Instance.GetPlayerAccountByPrimaryID( queuedAbilityUses[i].SendingPlayerAccountID );
            if ( Account != null && entity != Account )
                continue;
            
            if ( AbilityTypesToCheckFor != null && !ZenmevelArrayMethods.Contains( AbilityTypesToCheckFor, queuedAbilityUses[i].AbilityTypeData.Type ) )
                continue;

            return true;
        }
        for ( int i = 0; i < queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++ ) {
            entity = World.Instance.GetPlayerAccountByPrimaryID( queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i].SendingPlayerAccountID );
            if ( Account != null && entity != Account )
                continue;
            if ( AbilityTypesToCheckFor != null && !ZenmevelArrayMethods.Contains( AbilityTypesToCheckFor, queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i].AbilityTypeData.Type ) )
                continue;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Read-only view of the field; the only way to change it is SetLocalPlayerAccount.
    /// </summary>
    public PlayerAccount LocalPlayerAccount {
        get {
            return this.localPlayerAccount;
        }
    }

    /// <summary>
    /// Checks the RunStatus of Game.Instance, not of this object. Nothing in this method returns
    /// after the assertion call, so the assignment below still runs. Passing the account already
    /// held returns early and changes nothing.
    /// </summary>
    public void SetLocalPlayerAccount( PlayerAccount PlayerAccount ) {
        if ( Instance.RunStatus == RunStatus.GameStart )
            ZenmevelDebugging.ProcessAssertionFailure( "Error: attempt to get LocalPlayerAccount when RunStatus == GameStart!" );

        if ( this.localPlayerAccount == PlayerAccount )
            return;
        this.localPlayerAccount = PlayerAccount;
    }

    #region ActualUpdate

    /// <summary>
    /// Sets IS_STEAM_VERSION when any command-line argument equals the case label exactly. A switch
    /// on a string compares ordinally, so a different letter case does not match.
    /// GetCommandLineArgs puts the program's file name first, and that entry goes through the same
    /// switch. Other arguments are ignored, and the flag is never cleared here.
    /// </summary>
    public void DoFirstFixedUpdateInitialization() {
        string[] args = System.Environment.GetCommandLineArgs();
        if ( args.Length > 0 ) {
            foreach ( string str in args ) {
                switch ( str ) {
                    case "steam":
                        IS_STEAM_VERSION = true;
                        break;
                }
            }
        }
    }
    #endregion

    #region Public methods

    public int MainMenuViewportCenterX = 0;
    public int MainMenuViewportCenterY = 0;


    #endregion

    public ZenmevelRectangle ViewportRectangle;

    public float GameDeltaTime;
    public bool LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall;

    public bool HasLoggedUnhandledException = false;
    public bool HasLoggedServerUnhandledException = false;


    #region Immediate GUI Elements (i.e. what's NOT the NonSims)
    public float StartingScenicZoom = 0.4f;

    private float targetZoom = 0f;
    private float targetZoomSpeed = 0f;
    private bool isTargetZooming = false;
    private bool isCenterZooming = false;
    public ZenmevelPoint nonCenterZoomScreenPoint = ZenmevelPoint.ZeroZeroPoint;
    #endregion

    public bool TestMode = false;
    #region Debug

    public string DebugText = string.Empty;

    /// <summary>
    /// Singleton built by a static initializer. Within this file, static initializers run in
    /// textual order. So when this one runs, statics declared above it, such as
    /// lastCursorMovedTime, are already set, while statics below it, such as _GameVersion and
    /// numberOfFrames, still hold their defaults. Building it also runs every instance field
    /// initializer.
    /// </summary>
    public static readonly Game Instance = new Game();


    #endregion

    public List<VersionData> OfficialUpdates = new List<VersionData>();
    public List<VersionData> BetaUpdates = new List<VersionData>();

    #region Version number
    /// <summary>
    /// GameVersionString on the next line is computed from this value. It must stay declared after
    /// this field, or textual-order initialization would hand it the default value.
    /// </summary>
    public static GameVersion _GameVersion = Configuration.GetCurrentGameVersion();
    public static string GameVersionString = Configuration.GetStringForGameVersion( _GameVersion );

    public bool IsSteamVersion;
    public bool IsTrialModeBaseGame;
    public bool IsDeveloperMode;
    public bool IsTestingMultiplayerSerializationEvenInSinglePlayer;
    public bool IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing = true;
    public QueuedAbilityUse IsInAbilityDeserializationOrProcessing;
    public int NumberOfQueuedAbilityUsesProcessedThisStep;

    #endregion
    #region Update instant sounds...
    public Dictionary<string, RefPair<AudioClip, DateTime>> InstantSounds = new Dictionary<string, RefPair<AudioClip, DateTime>>();

    public bool IsMenuShowing;
    public bool ShowMenuRegardlessOfWindowState;

    public Thread MainThread = null;
    /// <summary>
    /// Cached answer plus a flag that records whether the answer has been computed. The flag lets
    /// false be stored as a real result instead of meaning "not yet calculated".
    /// </summary>
    private bool platformSupportsInGameResolutionChanges = false;
    private bool haveCalculated_platformSupportsInGameResolutionChanges = false;
    public int inProgressWWWCount = 0;
    #endregion

    public static int numberOfFrames = 0;
    public static float AverageFramesPerSecond = 0f;
    public static int[] FramesPerSecond = new int[4];
    public static int lastUpdateSecond = 0;

    #region Performance tracking

    public static readonly List<float> perfLog_RecentAITimes = new List<float>();

    #endregion

    #region Infrastructure

    /// <summary>
    /// This is true when our application has focus.
    /// </summary>
    public static bool ApplicationHasFocus = true;
    /// <summary>
    /// This is how many times our Update has been called for combat without a post render operation.
    /// </summary>
    public static int NumberUpdateCallsSinceLastPostRender = 0;

    /// <summary>
    /// This is how many times we have skipped a call because our application does not have focus
    /// </summary>
    public static long NumberSkippedCallsWhileApplicationDoesNotHaveFocus = 0;
    public static long NumberEntityUpdatesInMultiplayer = 0;
    public static long NumberAbilityUsesInMultiplayer = 0;

    /// <summary>
    /// This is used to track how many OnGUI calls we've gone through since we last had application focus.
    /// </summary>
    public static int OnGUICallsSinceApplicationLastGotFocus = 0;

    public int NumberOfDebuggingStepsRemaining = -1;
    public float DebuggingStepGameDeltaTime = 0.0167f;

    /// <summary>
    /// Both start at -1, a value no real memory size takes, so readers can tell an unmeasured value
    /// from a measured one.
    /// </summary>
    public static long MaxWorkingSetOfProcess = -1;
    public static long WorkingSetSize = -1;
    /// <summary>
    /// Starts 100 seconds in the past, so the first elapsed-time comparison against it already
    /// reads about 100 seconds.
    /// </summary>
    private static DateTime lastProcessSelfCheck = DateTime.Now.AddSeconds(-100);

    #endregion
    #region References to our GameObjects in the 3d scene

    // Loaded at start-up (GameSettings.LoadFromDisk); the defaults read Game.Instance, so they can't be built here.
    public GameSettings GameSettings;

    /// <summary>
    /// Each list is built from a width, a height and a third value, which is 20, 6 or 3 across
    /// these fields. All are allocated when Instance is constructed, whether or not that size is
    /// used.
    /// </summary>
    public SpriteObjectList sn2x2 = new SpriteObjectList( 2, 2, 20 );
    public SpriteObjectList sn4x4 = new SpriteObjectList( 4, 4, 20 );
    public SpriteObjectList sn4x128 = new SpriteObjectList( 4, 128, 20 );
    public SpriteObjectList sn8x8 = new SpriteObjectList( 8, 8, 20 );

    public SpriteObjectList sn10x16 = new SpriteObjectList( 10, 16, 20 );
    public SpriteObjectList sn16x16 = new SpriteObjectList( 16, 16, 20 );
    public SpriteObjectList sn16x32 = new SpriteObjectList( 16, 32, 20 );
    public SpriteObjectList sn24x24 = new SpriteObjectList( 24, 24, 20 );
    public SpriteObjectList sn32x16 = new SpriteObjectList( 32, 16, 20 );

    public SpriteObjectList sn32x32 = new SpriteObjectList( 32, 32, 20 );
    public SpriteObjectList sn32x64 = new SpriteObjectList( 32, 64, 20 );
    public SpriteObjectList sn32x128 = new SpriteObjectList( 32, 128, 20 );
    public SpriteObjectList sn48x48 = new SpriteObjectList( 48, 48, 6 );
    public SpriteObjectList sn54x54 = new SpriteObjectList( 54, 54, 6 );
    public SpriteObjectList sn84x84 = new SpriteObjectList( 84, 84, 6 );

    public SpriteObjectList sn64x8 = new SpriteObjectList( 64, 8, 20 );
    public SpriteObjectList sn64x32 = new SpriteObjectList( 64, 32, 20 );
    public SpriteObjectList sn64x64 = new SpriteObjectList( 64, 64, 20 );
    public SpriteObjectList sn64x96 = new SpriteObjectList( 64, 96, 20 );
    public SpriteObjectList sn64x128 = new SpriteObjectList( 64, 128, 20 );
    public SpriteObjectList sn64x256 = new SpriteObjectList( 64, 256, 20 );
    public SpriteObjectList sn64x512 = new SpriteObjectList( 64, 512, 20 );

    public SpriteObjectList sn96x96 = new SpriteObjectList( 96, 96, 6 );

    public SpriteObjectList sn112x112 = new SpriteObjectList( 112, 112, 6 );

    public SpriteObjectList sn128x128 = new SpriteObjectList( 128, 128, 20 );
    public SpriteObjectList sn128x4 = new SpriteObjectList( 128, 4, 20 );
    public SpriteObjectList sn128x16 = new SpriteObjectList( 128, 16, 20 );
    public SpriteObjectList sn128x32 = new SpriteObjectList( 128, 32, 20 );
    public SpriteObjectList sn128x64 = new SpriteObjectList( 128, 64, 20 );
    public SpriteObjectList sn128x72 = new SpriteObjectList( 128, 72, 20 );
    public SpriteObjectList sn128x96 = new SpriteObjectList( 128, 96, 20 );
    public SpriteObjectList sn128x256 = new SpriteObjectList( 128, 256, 20 );
    public SpriteObjectList sn128x512 = new SpriteObjectList( 128, 512, 20 );

    public SpriteObjectList sn146x146 = new SpriteObjectList( 146, 146, 6 );

    public SpriteObjectList sn180x180 = new SpriteObjectList( 180, 180, 6 );

    public SpriteObjectList sn192x96 = new SpriteObjectList( 192, 96, 20 );

    public SpriteObjectList sn200x200 = new SpriteObjectList( 200, 200, 6 );

    public SpriteObjectList sn256x32 = new SpriteObjectList( 256, 32, 20 );
    public SpriteObjectList sn256x64 = new SpriteObjectList( 256, 64, 20 );
    public SpriteObjectList sn256x96 = new SpriteObjectList( 256, 96, 20 );

    public SpriteObjectList sn256x128 = new SpriteObjectList( 256, 128, 20 );
    public SpriteObjectList sn256x256 = new SpriteObjectList( 256, 256, 20 );
    public SpriteObjectList sn256x300 = new SpriteObjectList( 256, 300, 20 );
    public SpriteObjectList sn256x512 = new SpriteObjectList( 256, 512, 20 );
    public SpriteObjectList sn256x1024 = new SpriteObjectList( 256, 1024, 20 );

    public SpriteObjectList sn400x128 = new SpriteObjectList( 400, 128, 6 );
    public SpriteObjectList sn400x400 = new SpriteObjectList( 400, 400, 6 );

    public SpriteObjectList sn512x512 = new SpriteObjectList( 512, 512, 6 );
    public SpriteObjectList sn512x256 = new SpriteObjectList( 512, 256, 20 );
    public SpriteObjectList sn512x16 = new SpriteObjectList( 512, 16, 20 );
    public SpriteObjectList sn512x32 = new SpriteObjectList( 512, 32, 20 );
    public SpriteObjectList sn512x64 = new SpriteObjectList( 512, 64, 20 );
    public SpriteObjectList sn512x128 = new SpriteObjectList( 512, 128, 20 );

    public SpriteObjectList sn512x1024 = new SpriteObjectList( 512, 1024, 6 );

    public SpriteObjectList sn1024x1024 = new SpriteObjectList( 1024, 1024, 6 );
    public SpriteObjectList sn1024x512 = new SpriteObjectList( 1024, 512, 6 );

    public SpriteObjectList sn1200x1200 = new SpriteObjectList( 1200, 1200, 6 );

    public SpriteObjectList sn1100x512 = new SpriteObjectList( 1100, 512, 6 );
    public SpriteObjectList sn664x1024 = new SpriteObjectList( 664, 1024, 6 );

    public SpriteObjectList sn1024x256 = new SpriteObjectList( 1024, 256, 6 );
    public SpriteObjectList sn1024x64 = new SpriteObjectList( 1024, 64, 6 );
    public SpriteObjectList sn1024x32 = new SpriteObjectList( 1024, 32, 6 );

    public SpriteObjectList sn1440x900 = new SpriteObjectList( 1440, 900, 6 );

    public SpriteObjectList sn1920x1080 = new SpriteObjectList( 1920, 1080, 6 );
    public SpriteObjectList sn1920x1280 = new SpriteObjectList( 1920, 1280, 3 );
    public SpriteObjectList sn1920x256 = new SpriteObjectList( 1920, 256, 3 );
    public SpriteObjectList sn1284x1284 = new SpriteObjectList( 1284, 1284, 3 );

    public SpriteObjectList sn1536x1536 = new SpriteObjectList( 1536, 1536, 6 );

    public SpriteObjectList sn2048x2048 = new SpriteObjectList( 2048, 2048, 20 );
    public SpriteObjectList sn2048x1024 = new SpriteObjectList( 2048, 1024, 6 );

    public SpriteObjectList sn3072x3072 = new SpriteObjectList( 3072, 3072, 6 );

    public SpriteObjectList sn768x512 = new SpriteObjectList( 768, 512, 20 );
    public SpriteObjectList sn768x384 = new SpriteObjectList( 768, 384, 20 );
    public SpriteObjectList sn768x768 = new SpriteObjectList( 768, 768, 6 );
    public SpriteObjectList sn512x768 = new SpriteObjectList( 512, 768, 6 );
    public SpriteObjectList sn256x768 = new SpriteObjectList( 256, 768, 20 );
    public SpriteObjectList sn384x128 = new SpriteObjectList( 384, 128, 20 );

    public SpriteObjectList sn384x384 = new SpriteObjectList( 384, 384, 20 );

    public SpriteObjectList sn640x640 = new SpriteObjectList( 640, 640, 6 );

    public SpriteObjectList sn768x256 = new SpriteObjectList( 768, 256, 20 );

    public SpriteObjectList sn4096x2400 = new SpriteObjectList( 4192, 2400, 3 );
    public SpriteObjectList sn768x180 = new SpriteObjectList( 768, 180, 6 );
    public SpriteObjectList sn1280x1280 = new SpriteObjectList( 1280, 1280, 6 );

    public SpriteObjectList sn768x1280 = new SpriteObjectList( 768, 1280, 3 );
    public SpriteObjectList sn768x128 = new SpriteObjectList( 768, 128, 3 );
    public SpriteObjectList sn128x768 = new SpriteObjectList( 128, 768, 6 );
    public SpriteObjectList sn3152x1280 = new SpriteObjectList( 3152, 1280, 3 );

    public SpriteObjectList sn700x300 = new SpriteObjectList( 700, 300, 6 );

    public SpriteObjectList sn280x280 = new SpriteObjectList( 280, 280, 20 );
    public SpriteObjectList sn300x128 = new SpriteObjectList( 300, 128, 20 );
    public SpriteObjectList sn300x300 = new SpriteObjectList( 300, 300, 20 );
    public SpriteObjectList sn400x300 = new SpriteObjectList( 400, 300, 20 );
    public SpriteObjectList sn500x300 = new SpriteObjectList( 500, 300, 6 );
    public SpriteObjectList sn550x300 = new SpriteObjectList( 550, 300, 6 );
    public SpriteObjectList sn600x300 = new SpriteObjectList( 600, 300, 6 );
    public SpriteObjectList sn600x32 = new SpriteObjectList( 600, 32, 6 );

    public SpriteObjectList sn12x12 = new SpriteObjectList( 12, 12, 20 );
    public SpriteObjectList sn18x16 = new SpriteObjectList( 18, 16, 20 );
    public SpriteObjectList sn22x22 = new SpriteObjectList( 22, 22, 20 );
    public SpriteObjectList sn1600x16 = new SpriteObjectList( 1600, 16, 3 );

    public SpriteObjectList sn1440x16 = new SpriteObjectList( 1440, 16, 6 );
    public SpriteObjectList sn960x1080 = new SpriteObjectList( 960, 1080, 6 );


    //Shaders----------
    public Shader ssNormal = Shader.Find( "Alpha Layer - SpriteRenderer Composite" );
    /// <summary>
    /// Each Shader.Find call runs at instance construction. In Unity it returns null when the named
    /// shader is not in the build, so a renamed or stripped shader shows up later as a null field,
    /// not as an error here.
    /// </summary>
    public Shader ssAdditive = Shader.Find( "Alpha Layer - SpriteRenderer Additive" );
    public Shader ssPartialBlend = Shader.Find( "Alpha Layer - SpriteRenderer Partial Blend" );
    public Shader ssMultiplicative = Shader.Find( "Alpha Layer - SpriteRenderer Composite Multiplicative" );
    public Shader ssInverseAdditive = Shader.Find( "Alpha Layer - SpriteRenderer Composite Inverse Additive" );
    public Shader ssInverseAdditiveWithAlpha = Shader.Find("Alpha Layer - SpriteRenderer Composite Inverse Additive With Alpha");
    public Shader ssInverseSubtractive = Shader.Find( "Alpha Layer - SpriteRenderer Composite Inverse Subtractive" );
    public Shader ssExperimental = Shader.Find( "Alpha Layer - SpriteRenderer Composite - Experimental" );
    public Shader ssExperimentalCutoff = Shader.Find( "Alpha Layer - SpriteRenderer Composite - Experimental Cutoff" );
    public Shader ssHSV = Shader.Find( "Alpha Layer - SpriteRenderer Composite - HSV Partial Blend" );
    public Shader ssHSVAdditive = Shader.Find( "Alpha Layer - SpriteRenderer Composite - HSV Additive" );

    public GameObject musicObj;
    /// <summary>
    /// Fixed at 120 slots. Every entry is null until it is filled.
    /// </summary>
    public GameObject[] soundObjs = new GameObject[120];

    

    #endregion References to GameObjects
    #region  References to our scene camera

    public Camera MainCameraCamera = null;
    #endregion



    #region Thread-related stuff

    public static bool HasHadPThreadError = false;

    #endregion
}

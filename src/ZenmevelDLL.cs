using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

using Ionic.Zip;
using Lidgren.Network;

/// <summary>
/// Has no explicit numbers, so inserting a member shifts any stored values that follow it.
/// </summary>
public enum DrawFrom {
    UpperLeftScreen,
    CenterScreen,
    UpperLeftGameUnits,
    CenterGameUnits,
    BottomCenterGameUnits,
    BottomCenterScreen
};
public enum DrawIn {
    ScreenUnits,
    GameUnits
}
/// <summary>
/// Layers draw in declaration order from bottom to top, so moving a member changes what covers
/// what; members named Unsorted carry no ordering within the layer.
/// </summary>
public enum DrawLayer {
	BottommostHiddenJunkUnsorted,
    SkyboxUnsorted,

    Combat_BackgroundUnsorted,
    Combat_SpaceGridUnsorted,

    Combat_DebrisUnsorted,

    NonSimEffects_Background,

    Combat_ShipsThatDrawBelowOthersUnsorted,
    Combat_ShipsUnderlaysUnsorted,
    Combat_ShipsUnsorted,
    Combat_ShotsUnsorted,

    Combat_OrderLinesUnsorted,
    Combat_AttackRangesUnsorted,

    Combat_GUIBackgroundLowestUnsorted,
    Combat_GUIBackgroundMidUnsorted,
    Combat_ObjectivesHeaderBarUnsorted,
    Combat_ShipBarBackgroundsUnsorted,
    Combat_ShipPartialBarsUnsorted,
    Combat_ShipBarsUnsorted,
    Combat_ShipTitlesUnsorted,

    Combat_MinimapUnderlayUnsorted,
    Combat_MinimapBlipsSmallUnsorted,
    Combat_MinimapBlipsFlagshipUnsorted,
    Combat_MinimapBlipsKeyStuffUnsorted,
    Combat_MinimapOverlayUnsorted,

    NonSimEffects_PreCenterEntities,
    NonSimEffects_PreCentralTileLayers,
    WorldMap_LargeDebris,
    MetaMapBackgroundUnsorted,
    MetaMapNodeUnderlaysUnsorted,
    MetaMapNodesUnsorted,
    MetaMapNodeDecorationsUnsorted,
    MetaMapNodeArrivalTimesUnsorted,
    MetaMapFleetNodeUnderlaysUnsorted,
    MetaMapFleetNodesUnsorted,
    MetaMapNodeFactionIconsUnsorted,
    MetaMapNodeOverlayDataUnsorted,
    MetaMapOffscreenArrowsUnsorted,
    Lighting,
    /// <summary>
    /// Sits just after Lighting, so floating text draws over the lighting pass instead of being
    /// shaded by it.
    /// </summary>
    NonSimFloatingTextUnsorted, //above the lighting!

    /// <summary>
    /// Also after Lighting, so the combat centre menu background stays unlit.
    /// </summary>
    Combat_MenuBackgroundCenterUnsorted, //above the lighting!

    Combat_MenuBackgroundLeftUnsorted,

    Combat_MenuCenterDetailUnsorted,

    Combat_ShipSystemButtonsUnsorted,
    Combat_ShipSystemButtonEnergyMarkersUnsorted,
    Combat_ShipSystemButtonHighlightsUnsorted,

    Combat_TextboxStuff,

    Combat_CentralPopups,

    Combat_Letterboxing,

    Combat_OffscreenArrowsUnsorted,

    MetaMap_WhiteOut,

    PreGUI_FreestandingStuffUnsorted,
    RaceRelations_Lines,
    RaceRelations_Crests,
    GUI_LowestFreestandingStuffUnsorted,

    CutsceneGraphicsUnsorted,

    LetterboxingLow,

    /// <summary>
    /// Marker member that splits the list in two: layers declared before it are below the divisor
    /// and those after it are above, so adding a layer on the wrong side changes where the sprite
    /// 9-part and vector batch drawing can be used.
    /// </summary>
    DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed,

    CutsceneGUIAndText,

    GUI_CentralScreenMessage,

    PreGUI_LowestWorldMapPopups,
    PreGUI_Popups,

    GUI_MenuBackgroundCenterUnsorted,

    GUI_MessagesWindow,
    GUI_MainWindowsUnsorted,
    GUI_RCIOverlayData,
    GUI_TickerBG,
    GUI_TickerText,
    GUI_TickerIcon,
    GUI_ButtonsUnsorted,

    DebugText,
    GUI_ExpandedDropdown,
    GUI_TooltipSpecial,
    GUI_TooltipWindows,
    GUI_ChatPopup,
    GUI_LesserPopups,
    GUI_MainPopupOnly,
    GUI_ConfirmPopups,
    
    /// <summary>
    /// Always the last member, so its value is the count of layers before it; arrays sized by it
    /// get one slot per layer, and any new layer must go above this line.
    /// </summary>
    Length
};
/// <summary>
/// Each enum that ends in Length has Length equal to the count of real members, None included. It
/// can size arrays or bound loops, so it must be renumbered whenever a member is added.
/// </summary>
public enum EvidenceBlackmailType {
    None = 0,
    AnyWarlord = 1,
    PrimeWarlord = 2,
    NonPrimeWarlord = 3,
    Length = 4
};

public enum EvidenceJudgeType {
    None = 0,
    AnyWarlord = 1,
    PrimeWarlord = 2,
    NonPrimeWarlord = 3,
    Length = 4
};

public enum EvidenceType {
    None = 0,
    EvidenceOfBetrayal = 1,
    WidespreadConspiracy = 2,
    MurderCoverup = 3,
    MateBetrayal = 4,
    MinorGossip = 5,
    Length = 6
};
public enum EvuckCouncilMemberDisposition {
    None = 0,
    Warmonger = 1,
    Defensive = 2,
    BusinessMinded = 3,
    Peaceable = 4,
    Isolationist = 5,
    Length = 6
};
public enum Expansion {
    None = 0,
    Length = 1,
    /// <summary>
    /// The base game, always installed; later expansions follow it.
    /// </summary>
    ArchipelagoWorldsVastAndWide = None,
    _TheMax = Length
};
public enum ExpansionsStatus {
    Missing = 0,
    Installed = 1
};
public enum FadeType {
    None = 0,
    Top = 1
};
/// <summary>
/// Has no explicit numbers, so values follow declaration order, and DontDrawAtAll is the default.
/// Inserting a member shifts the values of every member after it.
/// </summary>
public enum FinalShaderType {
    DontDrawAtAll,
    Normal,
    Additive,
    Experimental,
    ExperimentalCutoff,
    InverseAdditive,
    InverseAdditiveWithAlpha,
    Multiplicative,
    HSV,
    HSVAdditive,
    PartialBlend,
    InverseSubtractive
};
/// <summary>
/// Members are indexes, not angles. Unlimited is 0, so a default-initialised field means no cone
/// limit.
/// </summary>
public enum FiringCone {
    Unlimited = 0,
    _90 = 1,
    _110 = 2,
    _150 = 3,
    _170 = 4,
    Length = 5
};
public enum FlockBehaviorType {
    None = 0,
    Attacker = 1,
    Buddy = 2,
    Stationary = 3,
    Wanderer = 4,
    PatrolConstellations = 5,
    StoogeAround = 6,
    PerimeterGuard = 7,
    CowardlyFlight = 8,
    StayAwayFromThePlayer = 9,
    Length = 10
};
public enum FlockFormationType {
    None = 0,
    Orbiting = 1,
    FollowTheLeader = 2,
    Calm = 3,
    Diamond = 4,
    Ring = 5,
    Length = 6
};
public enum FlockOrderType {
    None = 0,
    Move = 1,
    Attack = 2,
    Length = 3
};
public enum FontType {
    BlackSemiSmall = 0,
    ChatText = 1,
    LightNormal = 2,
    LightSmall = 3,
    BlackSmall = 4,
    BlackTiny = 5,
    LightNormalNowrap = 6,
    BlackSemiTiny = 7,
    BlackNormal = 8,
    BlackMedium = 9,
    BlackBig = 10
};
public enum FourDirection {
    North = 0,
    East = 1,
    South = 2,
    West = 3,
    Length = 4
};
/// <summary>
/// Has no Length member. Next is the value just past the newest named version.
/// </summary>
public enum GameVersion {
    None = 0,
    _1000 = 1,
    /// <summary>
    /// The trailing comma is legal C# and adds no member.
    /// </summary>
    Next = 2,
};
public enum HostAdvertisementSortOption {
    None,
    ServerName,
    NumberOfConnectedPlayers,
    NumberOfPlayerAccounts,
    WorldLevel,
    TurnNumber,
    GameVersion,
    ActionDifficulty,
    Length
};
public enum HullGroup {
    None = 0,
    Normal = 1,
    Large = 2,
}
/// <summary>
/// Each method changes its arguments through ref parameters and returns nothing. Callers should
/// expect the values they pass in to be overwritten.
/// </summary>
public interface IZenmevelSkews {
	void CalculateSkews();
	void SkewBoundingValues( ref float x, ref float y, ref float right, ref float bottom );
	void SkewOffsetValues( ref int OffsetWest, ref int OffsetNorth, ref int OffsetEast, ref int OffsetSouth );
	/// <summary>
	/// The vertices array is passed by ref, so the method may replace the caller's reference as
	/// well as edit its elements.
	/// </summary>
	void SkewVertices( ref Vector3[] vertices, float width, float height );
}
/// <summary>
/// Ticker entries give both wrapped and unwrapped forms. The width method measures the unwrapped
/// text for the ticker line, and the height method measures the wrapped form.
/// </summary>
public interface IBleat {
    string GetUnwrappedText();  
    string GetWrappedText();  
    int GetUnwrappedWidthForTicker(); 
    int GetWrappedHeight();
    GameImage GetIcon();
};
/// <summary>
/// Sprite wrapper that loads lazily. Use CheckIfNeedsToLoad and IsTextureReady to test whether
/// GetTexture can be relied on yet.
/// </summary>
public interface IGameImage {
    int ID { get; }

    /// <summary>
    /// Material depends on both shader mode and immediate versus batched drawing, so callers must
    /// pass the context they will actually draw in.
    /// </summary>
    Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw );
    bool IsImmuneToOverallRotations { get; set; }
    Texture2D GetTexture();
    bool CheckIfNeedsToLoad();
    bool IsTextureReady { get; }
    bool ShouldSkipSortingBasedOnShader { get; set; }
    bool ShouldInvertSortingBasedOnDrawOrder { get; set; }
    int SpriteWidth { get; }
    int SpriteHalfWidth { get; }
    int SpriteHeight { get; }
    int SpriteHalfHeight { get; }
    string ImageDisplayName { get; }
    void TryToRepairMissingTexture();
    void UnloadTexture();
    TextureWrapMode WrapMode { get; } 
    bool UseTextureScale { get; }
    float TextureScale { get; set; }
};
public enum InfluenceFactorType {
    None = 0,
    HatredFromFirstRace = 1,
    HydralOppression = 2,
    AttacksAgainstOurShips = 3,
    CapturedOurOutposts = 4,
    CameToOurDefense = 5,
    ActsOfTerrorism = 6,
    GiftOfSpacefaringTech = 7,
    DisseminationOfSpacefaringTech = 8,
    StoleOurTechnology = 9,
    StoleOurRawResources = 10,
    BenevolentDiplomacy = 11,
    Gifts = 12,
    OutsourcingHelp = 13,
    Cheat_Positive = 14,
    EnemyOfMyEnemy = 15,
    HostileAlliance = 16,
    TheGreatPeacebroker = 17,
    MyFavoriteWarmonger = 18,
    TradeBroker = 19,
    AskingForFavors = 20,
    GoodAdvisor = 21,
    PoliticalMeddler = 22,
    AbettingTheEnemy = 23,
    FoundingPartner = 24,
    HarmingMyFriends = 25,
    FriendInNeed = 26,
    ExcellentBribes = 27,
    BackhandedDiplomacy = 28,
    HatesWimps = 29,
    FearsBullies = 30,
    TerrorizedOurEnemies = 31,
    ExcellentFighter = 32,
    AidedAResistanceAgainstUs = 33,
    UsageOfNuclearWeaponsInOrbit = 34,
    BombedUsFromOrbit = 35,
    FailedToLiveUpToYourEndOfAContract = 36,
    DisgruntledAtLackOfAttention = 37,
    HelpedAttackOurEnemies = 38,
    IntimidatedByExtremeViolence = 39,
    YouRanFromTheAFA = 40,
    YouRanFromOurAssassins = 41,
    ActsOfCowardice = 42,
    BetrayedUsDuringCombat = 43,
    BrokeNeutralityDuringCombat = 44,
    DestroyingOurSatellites = 45,
    AidedUsInWar = 46,
    OpposedUsInWar = 47,
    BetrayalFromWithinFederation = 48,
    DestroyingOurOrbitalMilitaryFacilities = 49,
    DestroyingOurOrbitalCivilianFacilities = 50,
    DispersalOfPoisonsIntoOurAtmosphere = 51,
    CollateralDamageAgainstOurShips = 52,
    HelpingUsCleanUpAntiFederationScum = 53,
    AttackedOurAntiFederationPopulace = 54,
    MistrustDespiteExtremeBrutality = 55,
    LoathingFromExtremeBrutality = 56,
    MercenaryScum = 57,
    GotInOurWay = 58,
    HelpedWithInternalMatters = 59,
    Length = 60
};
/// <summary>
/// Ordered from strongest hatred to strongest love, with Neutral in the middle at 4. Any comparison
/// that uses the numeric values depends on this order.
/// </summary>
public enum InfluenceRangeType {
    None = 0,
    Hate3 = 1,
    Hate2 = 2,
    Hate1 = 3,
    Neutral = 4,
    Love1 = 5,
    Love2 = 6,
    Love3 = 7,
    Length = 8
};
#if DUPLICATE_DEFINITION
/// <summary>
/// The explicit int base and fixed values let contexts be used as indexes below Length.
/// </summary>
public enum InputContext : int {
    UtilityAnytime = 0,
    InGame = 1,
    InGameEvenWhileOnKeyboardNavigableMenu = 2,
    OnKeyboardNavigableMenu = 3,
    InGameOrOnMultiplayerServer = 4,
    Length = 5
};
/// <summary>
/// OverridedBy is the reverse of Overrides. The spelling is part of the member name, so it stays as
/// written.
/// </summary>
public enum InputContextRelationship : int {
	None,
	Overrides,
	OverridedBy
};
#endif
/// <summary>
/// Stored as short to keep the type small. New sources must fit in that range.
/// </summary>
public enum InputSource : short {
    None,
    Mouse,
    Keyboard,
    Gamepad
};
public enum InputVisibleContext {
    UtilityAnytime,
    InGameBasics,
    InGameCombat,
    InGameSolarMap,
    CurrentlyHidden,
    Length
};
/// <summary>
/// Values are fixed by number, and Length is 56. Saved bindings that store these numbers depend on
/// existing members never being renumbered.
/// </summary>
public enum KeyBind : int {
    None = 0,
    TakeScreenshot = 1,
    MarkAllLocalMessagesAsNew = 2,
    Debug = 3,
    DebugNetwork = 4,
    ToggleGhostMode = 5,
    StartStopPerFrameDebugger = 6,
    NextFrameInPerFrameDebugger = 7,
    SmoothZoomIn = 8,
    SmoothZoomOut = 9,
    Ingame_ConfirmOrAction2_UKB1 = 10,
    OpenMenuSlashCancel = 11,
    OpenChatPopup_UKB3 = 12,
    DebugReloadLanguageFiles = 13,
    OpenDebugMenu = 14,
    SwapLeftAndRightMouseButtons = 15,
    DebugDoMemoryProfilingSample = 16,
    Debug_RegenerateGameAndMission = 17,
    DebugReloadParticlePatterns = 18,
    DebugClearGraphicalEffects = 19,
    ToggleHueShiftingMode = 20,
    ExportEventsSpreadsheet = 21,
    Debug_IncrementKerningX = 22,
    Debug_IncrementKerningY = 23,
    Debug_DecrementKerningX = 24,
    Debug_DecrementKerningY = 25,
    Ingame_MoveHomeFleetUp_UKB1 = 26,
    Ingame_MoveHomeFleetLeft_UKB1 = 27,
    Ingame_MoveHomeFleetRight_UKB1 = 28,
    Ingame_MoveHomeFleetDown_UKB1 = 29,
    ShowShipDetailedStats = 30,
    DoBalanceExport = 31,
    Pause = 32,
    SlowMotion = 33,
    FastForward = 34,
    SuperFastForward = 35,
    SlowFlagshipToHalfSpeed_UKB1 = 36,
    Ingame_StopMovement_UKB1 = 37,
    UseSpecialAbility1_UKB1 = 38,
    UseSpecialAbility2_UKB1 = 39,
    UseSpecialAbility3_UKB1 = 40,
    UseSpecialAbility4_UKB1 = 41,
    UseSpecialAbility5_UKB1 = 42,
    UseSpecialAbility6_UKB1 = 43,
    ShowRanges = 44,
    SuppressShowRangesFilter = 45,
    ShowMovementWayPointsAndSetNewWaypoints = 46,
	/// <summary>
	/// The indentation differs from nearby lines, but these values continue the sequence with no
	/// gaps.
	/// </summary>
	ZoomAtDoubleSpeed = 47,
	CycleWeaponLeft_UKB1 = 48,
	CycleWeaponRight_UKB1 = 49,
    SolarMap_TogglePlanetOverlays = 50,
    SolarMap_TogglePlanetSidebar = 51,
    ToggleGUI = 52,
    ToggleMinimapSize = 53,
    ToggleMinimapMode = 54,
    BuyRepairs = 55,
    // The puzzle game's binds; the key-bindings menu lists Escape up to Length.
    Escape = 56,
    Control = 57,
    MoveModifierKey = 58,
    LeftClickActsAsRightClick_UKB1 = 59,
    HintsModeToggle = 60,
    ReviveBoard = 61,
    TertiaryReviveBoard = 62,
    SimSpeedPlus = 63,
    SimSpeedMinus = 64,
    EditorSave = 65,
    ExportDynamicTextForTranslation = 66,
    DebugAuthCycles = 67,
    DebugMustAuthCyclesIncrement = 68,
    MouseManuallyMarkBlock_4 = 69,
    UseItemPaletteSlot_1 = 70,
    UseItemPaletteSlot_2 = 71,
    UseItemPaletteSlot_3 = 72,
    UseItemPaletteSlot_4 = 73,
    UseItemPaletteSlot_5 = 74,
    SwitchSecondaryCursorBoard = 75,
    SecondaryCursorMoveUp = 76,
    SecondaryCursorMoveDown = 77,
    SecondaryCursorMoveLeft = 78,
    SecondaryCursorMoveRight = 79,
    SecondarySetDirectionUp = 80,
    SecondarySetDirectionDown = 81,
    SecondarySetDirectionLeft = 82,
    SecondarySetDirectionRight = 83,
    SecondaryBlockDrag = 84,
    SecondaryBlockReverseDrag = 85,
    SecondaryBlockEmit = 86,
    SecondaryClearMarks = 87,
    SecondaryManuallyMarkBlock = 88,
    SecondaryManuallyMarkBlock_2 = 89,
    SecondaryManuallyMarkBlock_3 = 90,
    SecondaryGoBackToLastMark_1 = 91,
    SecondaryGoBackToLastMark_2 = 92,
    SecondaryGoBackToLastMark_3 = 93,
    SecondaryGoBackToLastMark_4 = 94,
    SwitchTertiaryCursorBoard = 95,
    TertiaryCursorMoveUp = 96,
    TertiaryCursorMoveDown = 97,
    TertiaryCursorMoveLeft = 98,
    TertiaryCursorMoveRight = 99,
    TertiarySetDirectionUp = 100,
    TertiarySetDirectionDown = 101,
    TertiarySetDirectionLeft = 102,
    TertiarySetDirectionRight = 103,
    TertiaryBlockDrag = 104,
    TertiaryBlockReverseDrag = 105,
    TertiaryBlockEmit = 106,
    TertiaryClearMarks = 107,
    TertiaryManuallyMarkBlock = 108,
    TertiaryManuallyMarkBlock_2 = 109,
    TertiaryManuallyMarkBlock_3 = 110,
    TertiaryGoBackToLastMark_1 = 111,
    TertiaryGoBackToLastMark_2 = 112,
    TertiaryGoBackToLastMark_3 = 113,
    TertiaryGoBackToLastMark_4 = 114,
    TertiaryUseItemPaletteSlot_1 = 115,
    TertiaryUseItemPaletteSlot_2 = 116,
    TertiaryUseItemPaletteSlot_3 = 117,
    TertiaryUseItemPaletteSlot_4 = 118,
    TertiaryUseItemPaletteSlot_5 = 119,
    LevelEditor_ClearBlock = 120,
    Length = 121,
    COUNT = Length,
    OpenChatPopup = OpenChatPopup_UKB3
};
#if DUPLICATE_DEFINITION
public enum KeyBindMappingType {
    None,
    Keyboard1,
    Keyboard2,  
    KeyboardModifier1,
    KeyboardModifier2,  
    Mouse,
    JoystickOrAxis
};
#endif
public enum LastDestinationFromType {
	Normal,
	Keybind,
	Longmouse
};
/// <summary>
/// Off is 0, so an unset or default-initialised scale leaves the message log off.
/// </summary>
public enum MessageLogScale : int {
    Off = 0,
    Normal = 1,
    Disappears = 2,
    Full = 3,
}
public enum MetaMapNodeType {
    None = 0,
    HomeFleet = 1,
    RacialHomeworld = 2,
    WarpGate = 3,
    MilitaryOutpost = 4,
    ScienceOutpost = 5,
    ManufacturingOutpost = 6,
    AttackFleet = 7,
    PirateFleet = 8,
    AFAFleet = 9,
    PlanetCracker = 10,
    PirateBaseFleet = 11,
    AssassinFleet = 12,
    PotentialOutpostLocation = 13,
    OutpostBuildingFleet = 14,
    BlackMarket = 15,
    DestroyedPlanet1 = 16,
    DestroyedPlanet2 = 17,
    DestroyedPlanet3 = 18,
    TradeFleet = 19,
    RogueAsteroid = 20,
    ThoraxianHunterFleet = 21,
    PirateSalvageFleet = 22,
    SkirmisherFleet = 23,
    Length = 24
};
public enum MetaMapType {
    None = 0,
    Default = 1,
    Length = 2
};
public enum MetagameModifierType {
    None = 0,
    BudgetEffectiveness_Penalty_10 = 1,
    ShutDownAllFunctions = 2,
    ShipProductionSpeed_Penalty_50 = 3,
    GroundSoldierEffectiveness_Penalty_10 = 4,
    ShipAttackPower_Penalty_10 = 5,
    SquadronDeploymentSpeed_Penalty_10 = 6,
    Length = 7,
    Unrest = SquadronDeploymentSpeed_Penalty_10
};
public enum MinimapMode {
    Normal,
    ColorByTeams
};
public enum MinimapSize {
    Small,
    Medium,
    Large
}
public enum MinorityPopulationType {
    None = 0,
    Expatriate = 1,
    Refugee = 2,
    Prisoner = 3,
    ResistanceFighter = 4,
    Tourist = 5,
    POWEscaped = 6,
    Length = 7,
    PrisonerOfWar = Prisoner,
    Revolutionaries = ResistanceFighter
}
public enum MultiStageProcessType {
    None = 0,
    GameInit = 1,
}
public enum MusicType {
    None = 0,
    TitleTheme = 1,
    Acutians = 2,
    Andors = 3,
    Burlusts = 4,
    Boarines = 5,
    Evucks = 6,
    Peltians = 7,
    Thoraxians = 8,
    Skylaxians = 9,
    GeneralCombatMusic = 10,
    BlackMarket = 11,
    Outpost = 12,
    VictoryEntireGame = 13,
	DefeatEntireGame = 14,
	VictoryBattle = 15,
	BurlustsBattleTheme = 16,
    Length = 17,
    GameWon = VictoryEntireGame,
    GameLost = DefeatEntireGame
};
public enum NarrativeBackgroundBoxStyle {
    None = 0,
    Normal = 1
};
public enum NarrativeGUILayoutStyle {
    Normal = 0
};
public enum NavyPriorityType {
    None = 0,
    PreAgitated = 1,
    DefendPlanets = 2,
    DefendEverything = 3,
    Picket = 4,
    Raid = 5,
    Suppress = 6,
    Length = 7
};
/// <summary>
/// Stored in a byte, so codes must stay within 0 to 255. The numbers are what go over the wire, so
/// a client and a host that both use them must agree; renumbering or reusing a value breaks that.
/// </summary>
public enum NetworkMessageType : byte {
    /// <summary>
    /// The C_ and S_ prefixes mark the two directions of traffic. Keep both sides of a pair
    /// distinct, since the same text with the other prefix is a different message with its own
    /// code.
    /// </summary>
    None = 0,    
    C_LobbyPlayerNameCheck = 1,
    S_LobbyPlayerConnecting = 2,
    C_LobbyPlayerNumberAssigned = 3,
    C_LobbyGameIsFull = 4,
    S_LobbyPlayerInit = 5,
    C_LobbyPlayerUpdate = 6,
    S_LobbyPlayerUpdate = 7,
    C_LobbyMapUpdate = 8,
    S_LobbyChatMessage = 9,
    C_LobbyChatMessage = 10,
    C_LobbyVersionCheck = 11,
    S_LobbyQueryAllPlanetControl = 12,
    C_BeginGameFromLobby = 13,
    C_LobbyPlanetControlChange = 14,
    S_PlanetControlChangeRequest = 15,
    C_ForceDisconnect = 16,
    C_ReconnectPlayer = 17,
    S_RequestFullSync = 18,
    C_ClearEntireGame = 19,
    C_SyncPlanet = 20,
    C_SyncForegroundObjects = 21,
    C_SyncPlayer = 22,
    C_SyncComplete = 23,
    S_RememberPlayerConnection = 24,
    C_TurnTimer = 25,
    S_TurnStarting = 26,
    C_LobbyReadinessUpdate = 27,
    S_LobbyReadinessUpdate = 28,
    S_ReportPause = 29,
    C_ReportPause = 30,
    S_ChatMessage = 31,
    C_ChatMessage = 32,
    C_LobbyGameOptionsUpdate = 33,
    C_FullSync = 34,
    S_RequestSpeedChange = 35,
    /// <summary>
    /// Kept as a placeholder so the numbering after it does not shift.
    /// </summary>
    C_Unused = 36,
    C_PingResponse = 37,
    C_PreSync = 38,
    /// <summary>
    /// Value 39 is never assigned, and 36 and 48 are named as unused. Leaving those values
    /// unassigned keeps existing codes from shifting.
    /// </summary>
    C_GameBeingGeneratedByHost = 40,
    S_LoadProgress = 41,
    C_LoadProgress = 42,
    C_SyncLegacyJournalEntry = 43,
    C_SyncOptions = 44,
    S_LobbyQueryAllData = 45,
    C_SyncJournalEntry = 46,
	C_SyncGalaxyWideStateVariables = 47,
	Unused = 48,
	/// <summary>
	/// Takes its value implicitly as 49, one above Unused. That holds only while the explicit 50
	/// after it stays in place.
	/// </summary>
	Unused1,
	C_SendWorldData = 50,
	S_RequestAbilityUse = 51,
	C_NotifyOfAbilityUse = 52,
	C_NotifyOfNewPlayerAccount = 53,
	C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse = 54,
	C_NotifyOfRefusedLoginDueToVersionMismatch = 55,
	C_NotifyOfRefusedLoginDueToLackOfRoom = 56,
	C_NotifyOfAdminKick = 57,
	C_NotifyOfRefusedLoginDueToBan = 58,
    C_NotifyOfRefusedLoginDueToTrialPlayer = 59,
    C_NotifyOfServerHadFatalError = 60,
    C_ReceiveRequestForCustomerID = 61,
    S_ReceiveCustomerID = 62,
    C_NotifyOfRefusedLoginDueToSameProfileNameAsHost = 63,
    C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName = 64,
    C_Heartbeat = 65,
    S_Heartbeat = 66,
    // Puzzle-board protocol (NetworkHandling, GameLoop, the level and adventure windows); new codes go on from 67.
    C_BoardHasViewedStartingScreen = 67,
    S_BoardHasViewedStartingScreen = 68,
    C_BoardStartCheckIn = 69,
    S_BoardStartCheckIn = 70,
    C_BoardTurnChange = 71,
    S_BoardTurnChange = 72,
    S_ClearEntireGame = 73,
    C_DefinitelyPlayAdventure = 74,
    S_DefinitelyPlayAdventure = 75,
    C_DefinitelyPlayBoard = 76,
    S_DefinitelyPlayBoard = 77,
    C_DefinitelyPlayCutscene = 78,
    S_DefinitelyPlayCutscene = 79,
    C_HadDesync = 80,
    S_HadDesync = 81,
    S_Ping = 82,
    C_PlayerHasLoadedBoard = 83,
    S_PlayerHasLoadedBoard = 84,
    C_ReceivingProgress = 85,
    S_Reconnect = 86,
    C_RejectAdventure = 87,
    S_RejectAdventure = 88,
    C_RejectBoard = 89,
    S_RejectBoard = 90,
    C_ReportHelpOpened = 91,
    S_ReportHelpOpened = 92,
    C_ReportRunStatusChange = 93,
    S_ReportRunStatusChange = 94,
    C_ReportSimSpeedChange = 95,
    S_ReportSimSpeedChange = 96,
    C_RequestPlayAdventure = 97,
    S_RequestPlayAdventure = 98,
    C_RequestPlayBoard = 99,
    S_RequestPlayBoard = 100,
    C_ReviveBoard = 101,
    S_ReviveBoard = 102,
    C_SendGameCommandForBoardPlayback = 103,
    S_SendGameCommandForBoardPlayback = 104,
    C_SendGameCommandToBoardHost = 105,
    S_SendGameCommandToBoardHost = 106,
    // The same messages as the members named, under the names that the puzzle-board code sends or reads.
    C_PlayerNameCheck = C_ReceiveRequestForCustomerID,
    S_PlayerConnecting = S_LobbyPlayerConnecting,
    C_VersionCheck = C_LobbyVersionCheck,
    C_PlayerUpdate = C_LobbyPlayerUpdate,
    S_PlayerUpdate = S_LobbyPlayerUpdate,
    C_ConnectPlayer = C_ReconnectPlayer,
    C_GameIsFull = C_LobbyGameIsFull,
    C_Ping = C_PingResponse,
    CS_Ping = C_Ping,
    SC_PlayerHasLoadedBoard = C_PlayerHasLoadedBoard,
    S_OpenHelp = C_ReportHelpOpened,
    C_SendAbilityUse = S_RequestAbilityUse,
}
/// <summary>
/// Some values come in per-race variants, such as the broadcast towers and terraforming kits. Each
/// variant is a separate building type, so every variant needs its own handling.
/// </summary>
public enum NodeBuildingType {
    None = 0,
    SolarShield = 1,
    SolettaArray = 2,
    NuclearFusionPlants = 3,
    MeatVats = 4,
    CompactHousing = 5,
    VirtualRealityCenters = 6,
    CoreCoolers = 7,
    AutomatedTransitSystem = 8,
    EcologyStation = 9,
    AutomatedFactory = 10,
    QuantumPowerPlants = 11,
    SportsComplex = 12,
    PeltianAsteroidPerturber = 13,
    EvucksPsyopsBroadcastTower_Acutian = 14,
    EvucksPsyopsBroadcastTower_Andor = 15,
    EvucksPsyopsBroadcastTower_Boarine = 16,
    EvucksPsyopsBroadcastTower_Burlust = 17,
    EvucksPsyopsBroadcastTower_Skylaxian = 18,
    EvucksPsyopsBroadcastTower_Thoraxian = 19,
    EvucksPsyopsBroadcastTower_Peltian = 20,
    BurlustPsyopsVirusDevelopmentCenter = 21,
    SkylaxianCyberwarfareFacility = 22,
    ThoraxianSearchAndDestroyCommandCenter = 23,
    HotelAndCasinoComplex = 24,
    SpaceElevator = 25,
    AcutianIndustrialSabotageLaunchpad = 26,
    AIEnhancedResearchCenter = 27,
    BoarineIsolationShield = 28,
    WirelessCommunicationsInfrastructure = 29,
    ExoZoologicalPark = 30,
    TeachingHospital = 31,
    PlanetaryHistoryMuseum = 32,
    University = 33,
    SpaceBasedTelescope = 34,
    TerraformingKit_Acutian = 35,
    TerraformingKit_Andor = 36,
    TerraformingKit_Boarine = 37,
    TerraformingKit_Burlust = 38,
    TerraformingKit_Evuck = 39,
    TerraformingKit_Peltian = 40,
    TerraformingKit_Thoraxian = 41,
    TerraformingKit_Skylaxian = 42,
    AcutianIndustry_DroneServiceStation = 43,
    AcutianIndustry_GPSSatellite = 44,
    AcutianIndustry_SubwayDepot = 45,
    AcutianIndustry_SwitchingStation = 46,
    AcutianIndustry_CommTower = 47,
    AcutianIndustry_BroadcastStation = 48,
    AcutianIndustry_ElectricSubStation = 49,
    AcutianIndustry_OilPumps = 50,
    AcutianIndustry_OilTreatmentsystem = 51,
    AcutianIndustry_Mine = 52,
    AcutianIndustry_OreTreatmentPlant = 53,
    AcutianIndustry_Foundry = 54,
    AcutianIndustry_MunicipalSupplyStation = 55,
    AcutianIndustry_RechargeStation = 56,
    AcutianIndustry_TuneUpShop = 57,
    AcutianIndustry_DistributionCenter = 58,
    AcutianIndustry_Warehouse = 59,
    AcutianIndustry_TransportTruck = 60,
    AcutianIndustry_Bank = 61,
    AcutianIndustry_StockExchange = 62,
    AcutianIndustry_CurrencyMint = 63,
    AcutianIndustry_AgentsOffice = 64,
    AcutianIndustry_ClaimsBuilding = 65,
    AcutianIndustry_PayoutsOffice = 66,
    AcutianIndustry_RealtorsStation = 67,
    AcutianIndustry_SurveyorsPost = 68,
    AcutianIndustry_ArchitectsOffice = 69,
    AcutianIndustry_PartsFactory = 70,
    AcutianIndustry_AssemblyLine = 71,
    AcutianIndustry_EngineeringOffice = 72,
    AcutianIndustry_Store = 73,
    AcutianIndustry_ShoppingMall = 74,
    AcutianIndustry_UpgradeShop = 75,
    AcutianIndustry_TargetRange = 76,
    AcutianIndustry_DigitalLibrary = 77,
    AcutianIndustry_ZooofBreathers = 78,
    AcutianIndustry_BinaryPoetryNook = 79,
    AcutianIndustry_DigitalOrchestraHall = 80,
    AcutianIndustry_HolographicArtMuseum = 81,
    AcutianIndustry_Laboratory = 82,
    AcutianIndustry_Telescope = 83,
    AcutianIndustry_DataCenter = 84,
    AcutianIndustry_ComputationalComplex = 85,
    AcutianIndustry_TechincalSupportCenter = 86,
    AcutianIndustry_RepairDrone = 87,
    AcutianIndustry_RecyclingCenter = 88,
    AcutianIndustry_DisassemblyPlant = 89,
    AcutianIndustry_ChemicalTreatmentFacility = 90,
    AcutianIndustry_SpySatellite = 91,
    AcutianIndustry_Weaponsmith = 92,
    AcutianIndustry_TrainingFacility = 93,
    CesiumProcessingPlant = 94,
    MolybdenumProcessingPlant = 95,
    PerovskiteProcessingPlant = 96,
    TerbiumProcessingPlant = 97,
    UraniumProcessingPlant = 98,
    XenotimeProcessingPlant = 99,
    CesiumMine = 100,
    MolybdenumMine = 101,
    PerovskiteMine = 102,
    TerbiumMine = 103,
    UraniumMine = 104,
    XenotimeMine = 105,
    /// <summary>
    /// Length is 106, one past XenotimeMine. New buildings go before it, and Length must be
    /// increased to match.
    /// </summary>
    Length = 106,
    NumTypes = Length,
    SpyCouncil = XenotimeMine
};
public enum NodeEventCategory {
    None = 0,
    Military = 1,
    Commercial = 2,
    Residential = 3,
    Industrial = 4,
    SocioPolitical = 5,
    Medical = 6,
    Environmental = 7,
    SpaceInstallationBased = 8
};
public enum NodeEventType {
    None = 0,
    PatritotismRises = 1,
    MilitaryProductionSlowDown = 2,
    SoldiersStrike = 3,
    SplinterFactionsAttacking = 4,
    CitizensTurnAgainstSoldiers = 5,
    Coup = 6,
    WorkersTurnAgainstTheQueen = 7,
    SoldierInfightingBrawl = 8,
    StockMarketBoom = 9,
    StockMarketCrash = 10,
    AgroSharesBoom = 11,
    AgroSharesCrash = 12,
    CasinoProfiteeringBoom = 13,
    BacklashAgainstCasinos = 14,
    LargeScaleBankingFailure = 15,
    BlueCollarWorkersWidespreadStrike = 16,
    PlagueOfLocusts = 17,
    AncientArtifactFound = 18,
    PlanetBecomesRecognizedAsTourismHotSpot = 19,
    HousingBoom = 20,
    BabyBoom = 21,
    SuddenDropInBirthRate = 22,
    GlobalFactoryMalfunction = 23,
    NuclearPlantAccident = 24,
    BiologicalWeaponTestGoneWrong = 25,
    RevoltAgainstTheAristocracy = 26,
    FarmersMassSuicide = 27,
    PeltianFarmersMassSuicide = 28,
    RepairPartsShortage = 29,
    GeneralRiseInSuicideRate = 30,
    MassRiots = 31,
    MassBrawls = 32,
    DiseaseAppears = 33,
    PlanetGainsVaccineForDisease = 34,
    MedicalDoctorsToTheRescue = 35,
    DiseaseRelapse = 36,
    TechnologyResearchStagnation = 37,
    NavigationAccidentInstallationCrashesIntoMoon = 38,
    SuddenCollisionWithSpaceJunk = 39,
    IncomingAsteroid = 40,
    DepressurizationEvent = 41,
    RadiationBurst = 42,
    Wildfires = 43,
    SmallCreatureBeginsToOverReproduce = 44,
    SeaLevelDropping = 45,
    PlantlifeIsSurging = 46,
    DisappearingRainforest = 47,
    GlobalCooling = 48,
    GlobalWarming = 49,
    Typhoon = 50,
    NewDangerousHallucinogenicDrugCraze = 51,
    MassInsanityHitsThePlanet = 52,
    GeneticTestingLeadsToASuperBreed = 53,
    WidespreadFlooding = 54,
    ScientificBreakthrough = 55,
    ResourceMotherloadFound = 56,
    RadiationEvent = 57,
    PollutionOvertakesPlanet = 58,
    SignificantMedicalBreakthrough = 59,
    IncreasedVolcanicActivity = 60,
    ShortageOfDoctors = 61,
    DrugResearchGoneBadKillsMillions = 62,
    DrugResearchBreakthrough = 63,
    AncientArtifactFoundDiseaseSpreads = 64,
    AncientArtifactFoundVirusSpreads = 65,
    MeteorStrike = 66,
    BountyForResourceType = 67,
    DesperateNeedForResourceType = 68,
    /// <summary>
    /// Length is one past the last event, which is 68.
    /// </summary>
    Length = 69,
    Count = Length
};
/// <summary>
/// Planet images come in numbered sets of three per planet type. The numbers count sequentially
/// from 5, so there are no gaps to fill.
/// </summary>
public enum NodeImageType {
    None = 0,
    BlackMarket = 1,
    ManufacturingOutpost = 2,
    MilitaryOutpost = 3,
    ScienceOutpost = 4,
    DenseTurbulent1 = 5,
    DenseTurbulent2 = 6,
    DenseTurbulent3 = 7,
    EquatorialRing1 = 8,
    EquatorialRing2 = 9,
    EquatorialRing3 = 10,
    GaussGasGiant1 = 11,
    GaussGasGiant2 = 12,
    GaussGasGiant3 = 13,
    HeliosalDesert1 = 14,
    HeliosalDesert2 = 15,
    HeliosalDesert3 = 16,
    HypertonicGasGiant1 = 17,
    HypertonicGasGiant2 = 18,
    HypertonicGasGiant3 = 19,
    IceDwarf1 = 20,
    IceDwarf2 = 21,
    IceDwarf3 = 22,
    IronSilicate1 = 23,
    IronSilicate2 = 24,
    IronSilicate3 = 25,
    Molten1 = 26,
    Molten2 = 27,
    Molten3 = 28,
    OverIndustrialized1 = 29,
    OverIndustrialized2 = 30,
    OverIndustrialized3 = 31,
    Terrestrial1 = 32,
    Terrestrial2 = 33,
    Terrestrial3 = 34,
    TransitionDesert1 = 35,
    TransitionDesert2 = 36,
    TransitionDesert3 = 37,
    Length = 38
};
/// <summary>
/// Has no None member, so a default value of 0 means Background.
/// </summary>
public enum NonSimEffectLevel {
    Background = 0,
    PreCentral = 1,
    PreForeground = 2
}
public enum NonSimEffectType {
    None = 0,
    DustCloud = 1,
    ShotHitShip = 2,
    ShotHitShield = 3,
    ExplosionShipSmall = 4,
    ExplosionShipMedium = 5,
    ExplosionShipLarge = 6,
    ExplosionShipGiant = 7,
    Exhaust = 8,
    Length = 9
}

/*
 * Turns game events into player-facing output: narrative pages (an image path, localized story
 * text, a shared layout rectangle and a music track) and sidebar notifications, and it records
 * events in each race's action log through PassiveLogAction. Every method is a static hook that
 * other game code calls when the event happens. Most hooks queue their pages directly on
 * World.Instance, but the game-won and flagship-loss hooks build and return a list so the caller
 * decides when to show them. Initialize fills the static Lookup table once, and the race-action
 * hooks use each action's LogType to decide whether a notification is created.
 */
using System;
using System.Collections.Generic;
using Ionic.Zip;

/// <summary>
/// Holds per-NotificationType data; instances live in the static Lookup table, indexed by the
/// enum's integer value.
/// </summary>
public class NotificationTypeData {

    /// <summary>
    /// Set once in the constructor; it is also the entry's own index in Lookup after Initialize
    /// runs.
    /// </summary>
    public readonly NotificationType Type;
    public readonly GameImage BaseIcon;

    public NotificationTypeData( NotificationType Type ) {
        this.Type = Type;
    }

    /// <summary>
    /// Fixed at 14 slots, so Initialize only creates entries for enum values whose integer value is
    /// below 14.
    /// </summary>
    public static NotificationTypeData[] Lookup = new NotificationTypeData[14];

    /// <summary>
    /// Guard so that Initialize builds the table only on its first call.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Layout rectangle passed to every NarrativePage.Create call in this class, so changing it
    /// moves or resizes every story page produced here at once.
    /// </summary>
    public static ZenmevelRectangle STANDARD_RECT = ZenmevelRectangle.Create( 40, 40, 500, 150 );

    #region Initialize
    /// <summary>
    /// Builds one NotificationTypeData per enum value, starting at NotificationType.None and
    /// stepping the enum up to index 13. A second call returns at once, so entries already handed
    /// out are never replaced.
    /// </summary>
    public static void Initialize() {
        if ( HasInitialized )
            return;
        // Set before the loop, so a call made while the loop is still running also returns early.
        HasInitialized = true;

        // Increments the enum value directly and compares its integer form against Lookup.Length,
        // which keeps every write inside the array.
        for ( NotificationType i = NotificationType.None ; (int)i < Lookup.Length ; i++ ) {
            Lookup[(int)i] = new NotificationTypeData( i );
        }
    }
    #endregion



    #region Hook_GameStart
    /// <summary>
    /// Queues three intro pages in order: the spacefaring scene, the player race's background, then
    /// an orbit view of the home fleet's planet. All three play the player race's music track.
    /// </summary>
    public static void Hook_GameStart(RaceType StartingRace) {
        // Both null checks run before anything is queued, so a missing fleet or design produces a
        // log line and no intro pages, rather than a partial sequence.
        if ( World.Instance.HomeFleet == null ) {
            ZenmevelDebugging.ZenmevelDebugLog( "No home fleet, somehow!", Verbosity.Displayed );
            return;
        }
        if ( World.Instance.HomeFleet.Design == null ) {
            ZenmevelDebugging.ZenmevelDebugLog( "No home fleet design, somehow!", Verbosity.Displayed );
            return;
        }

        // The "Story_Intro" text is formatted with three positional arguments: the solar-months
        // string, the race's plural name and the home fleet design's type name. The localized
        // string must use placeholders {0} through {2} to match.
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/RaceBecomesSpacefaring", 
            String.Format( Language.Current.GetValue( "Story_Intro" ), 
                Configuration.GetStringForSolarMonths( World.Instance.SolarMonths ),
                World.Instance.PlayerRace.GetData().NamePlural,
                World.Instance.HomeFleet.Design.TypeData.Name
            ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)World.Instance.PlayerRace.GetData().MusicType] ) );

        // The image path and the text key are both built from the race enum's string form, so each
        // race needs a matching "Aliens/Backgrounds/<race>" image and a "Story_Intro_<race>"
        // language entry.
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Aliens/Backgrounds/" + World.Instance.PlayerRace, 
            Language.Current.GetValue( "Story_Intro_"+World.Instance.PlayerRace ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)World.Instance.PlayerRace.GetData().MusicType] ) );

        // Fallback image, used when the fleet has no docked node or that node has no planet type
        // data.
        string narrativeGraphicsPath = "BattleBackgrounds/Light/Omega";
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode( false, false);
        // Example: if the docked node's planet type is Desert, the path becomes
        // "PlanetPortraits/DesertOrbit".
        if ( dockedNode != null && dockedNode.PlanetTypeData != null )
            narrativeGraphicsPath = "PlanetPortraits/" + dockedNode.PlanetTypeData.Type + "Orbit";

        World.Instance.QueueNarrativePage( NarrativePage.Create( narrativeGraphicsPath, 
            Language.Current.GetValue( "Story_Intro3" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)World.Instance.PlayerRace.GetData().MusicType] ) );
    }
    #endregion

    #region Hook_GameLostViaFlagshipDeath
    /// <summary>
    /// Returns a single-page list instead of queueing it, so the caller controls when the loss page
    /// is shown. The text is chosen by real seconds played.
    /// </summary>
    public static List<NarrativePage> Hook_GameLostViaFlagshipDeath() {
        string message = string.Empty;
        // Thresholds are checked in order: up to 600 s, then up to 3600 s, then 18000 s or more.
        // Anything between 3600 and 18000 s falls to the standard text; for example, 7200 s played
        // gives "Story_LostFlagship".
        if ( World.Instance.CampaignRealSecondsPlayed <= 10 * 60 ) //ten minutes or under
            message = Language.Current.GetValue( "Story_LostFlagship_Under10Min" );
        else if ( World.Instance.CampaignRealSecondsPlayed <= 60 * 60 ) //one hour or under
            message = Language.Current.GetValue( "Story_LostFlagship_UnderAnHour" );
        else if ( World.Instance.CampaignRealSecondsPlayed >= 60 * 60 * 5 ) //five hours or over
            message = Language.Current.GetValue( "Story_LostFlagship_Over5Hours" );
        else //Standard
            message = Language.Current.GetValue( "Story_LostFlagship" );

        // Every loss branch uses the GameLost music track.
        List<NarrativePage> pages = new List<NarrativePage>();
        pages.Add( NarrativePage.Create( "Scenes/FlagshipDestroyed", message,
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameLost] ) );

        return pages;
    }

    /// <summary>
    /// Queues a single loss page, in contrast to the flagship-death hook, which returns its page to
    /// the caller.
    /// </summary>
    public static void Hook_GameLostViaFederationFall() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FederationHasFallen", 
            Language.Current.GetValue( "Story_LostFederation" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameLost] ) );
    }

    /// <summary>
    /// Reuses the flagship-destroyed scene image, but with its own localized text key.
    /// </summary>
    public static void Hook_GameLostViaAllRacesInNonFederationAlliances() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", 
            Language.Current.GetValue( "Story_LostViaAllRacesInNonFederationAlliances" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameLost] ) );
    }

    /// <summary>
    /// Same pattern as the alliance-loss hook: one queued page with the GameLost track and the
    /// flagship-destroyed image.
    /// </summary>
    public static void Hook_GameLostViaAllPlanetsHeldBySingleNonFederationRace() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", 
            Language.Current.GetValue( "Story_LostViaAllPlanetsHeldBySingleNonFederationRace" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameLost] ) );
    }
    #endregion

    #region Hook_BadAllianceFormed
    /// <summary>
    /// Logs an alliance-specific action into every founding race's state. Each case loops over all
    /// founders, so with three founders three log entries are written. Alliance types not listed in
    /// the switch are ignored.
    /// </summary>
    public static void Hook_BadAllianceFormed(AllianceType Alliance, params RaceType[] FoundingRaces) {
        switch ( Alliance ) {
            case AllianceType.SolarAxisPact:
                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedSolarAxisPact );
                }
                break;
            case AllianceType.FearEmpire:
                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedFearEmpire );
                }
                break;
            case AllianceType.SmugglerEmpire:
                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    // For this alliance the founders log a "devolved" action rather than a
                    // "formed" one.
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.DevolvedIntoSmugglerEmpire );
                }
                break;
            case AllianceType.UnionOfIndependentStates:
                // Indexes the first and last founders directly, so this case needs at least one
                // founding race to be passed.
                string names = FoundingRaces[0].GetData().Name;
                if ( FoundingRaces.Length > 2 )
                    names += ", " + FoundingRaces[1].GetData().Name;
                string namesLast = FoundingRaces[FoundingRaces.Length-1].GetData().Name;

                // As in the other cases, the alliance action is logged for every founder.
                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedUnionOfIndependentStates );
                }
                break;
            case AllianceType.ThoraxianProtectorate:
                // Builds a comma-separated list; the separator is added only once the string is
                // non-empty, so one founder gives just that name.
                string names2 = string.Empty;
                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    if ( names2.Length > 0 )
                        names2 += ", ";
                    names2 += FoundingRaces[i].GetData().Name;
                }

                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedThoraxianProtectorate );
                }
                break;
            case AllianceType.TrifectaOfSuperiority:
                for ( int i = 0 ; i < FoundingRaces.Length ; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedTrifectaOfSuperiority );
                }
                break;
        }
    }
    #endregion

    #region Hook_RaceBecomesSpacefaring
    /// <summary>
    /// Logs only when the race reached spacefaring on its own; otherwise the call has no effect.
    /// </summary>
    public static void Hook_RaceBecomesSpacefaring(RaceType Race, bool DidItOnTheirOwn) {
        if ( DidItOnTheirOwn )
            Race.GetData().State.PassiveLogAction( RaceActionType.RaceBecomesSpacefaringOnOwn );
    }
    #endregion

    #region Hook_DiseaseStarts
    /// <summary>
    /// Maps each disease to its matching RaceActionType and logs it on the afflicted race. Virus
    /// types use CaughtVirus_ actions, while the others use CaughtDisease_ actions.
    /// </summary>
    public static void Hook_DiseaseStarts(RaceType AfflictedRace, DiseaseType Disease, MetaMapNode AfflictedPlanet) {
        switch ( Disease ) {
            case DiseaseType.MaggotPox:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_MaggotPox );
                break;
            case DiseaseType.Teethworms:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_Teethworms );
                break;

            case DiseaseType.BlackBubbles:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_BlackBubbles );
                break;

            case DiseaseType.Redrash:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_Redrash );
                break;

            case DiseaseType.PlumpingTubers:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_PlumpingTubers );
                break;

            case DiseaseType.i42:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtVirus_i42 );
                break;
            case DiseaseType.LxA:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtVirus_LxA );
                break;
            case DiseaseType.Adai4870:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtVirus_Adai4870 );
                break;
            case DiseaseType.TheFuzz:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_TheFuzz );
                break;

            // Diseases without a mapping are reported in the debug log, and nothing is written to
            // the race's log.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No notification for disease "+Disease, Verbosity.Displayed );
                break;
        }
    }
    #endregion

    #region Hook_DeclarationOfWar
    public static void Hook_DeclarationOfWar(RaceType AggressorRace, RaceType DefenderRace, MetaMapNode InitialTargetPlanet) {
    }

    public static void Hook_WarEnded(RaceType AggressorRace, RaceType DefenderRace) {
    }
    #endregion
    #region Hook_RaceJoinsFederation
    /// <summary>
    /// A single call covers both the founding case and a later joining; IsFormation picks which
    /// action is logged.
    /// </summary>
    public static void Hook_RaceJoinsFederation(RaceType NewMemberRace, bool IsFormation) {
        NewMemberRace.GetData().State.PassiveLogAction( IsFormation ? RaceActionType.FormedFederation : RaceActionType.JoinedFederation );
    }
    #endregion

    #region Hook_FederationFormed
    public static void Hook_FederationFormed(List<RaceState> FoundingRaces) {
    }
    #endregion

    #region Hook_FirstTimePoliticsScreenForRace
    /// <summary>
    /// Shows a race's politics introduction with that race's background image and music. The text
    /// key "Story_Politics_&lt;race&gt;" is built from the enum's name.
    /// </summary>
    public static void Hook_FirstTimePoliticsScreenForRace(RaceType Race) {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Aliens/Backgrounds/" + Race, 
            Language.Current.GetValue( "Story_Politics_"+Race ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)Race.GetData().MusicType] ) );
    }
    #endregion
    #region Hook_FirstTimeContractsScreen
    /// <summary>
    /// Queues an introduction for the contracts screen. The division picks the page count: 5 for
    /// AssistLocals, 6 for HinderLocals, 2 for BlackMarket, and no pages for any other division.
    /// </summary>
    public static void Hook_FirstTimeContractsScreen(MetaMapNode DockedNode, ContractDivision Division) {
        switch ( Division ) {
            case ContractDivision.AssistLocals:
            case ContractDivision.HinderLocals:
                // Without a docked node, the local-contract divisions queue nothing.
                if (DockedNode != null ) {
                    // Defaults are the pirate-base image and Outpost music. An owning race
                    // replaces both; an unowned node can only change the image.
                    MusicType music = MusicType.Outpost;
                    string image = "OutpostPortraits/PirateBaseExterior";
                    // Reads Owner.Type, so the node must have a non-null Owner even when it is
                    // unowned; in that case the owner's Type is RaceType.None.
                    if ( DockedNode.Owner.Type != RaceType.None ) {
                        music = DockedNode.Owner.MusicType;
                        image = "Aliens/Backgrounds/" + DockedNode.Owner.Type;
                    } else {
                        // Only manufacturing and science outposts have their own image; every
                        // other unowned node keeps the pirate-base image.
                        switch ( DockedNode.TypeData.Type ) {
                            case MetaMapNodeType.ManufacturingOutpost:
                                image = "OutpostPortraits/MilitaryOutpostExterior";
                                break;
                            case MetaMapNodeType.ScienceOutpost:
                                image = "OutpostPortraits/ScienceOutpostExterior";
                                break;
                        }
                    }
                    // The inner switch repeats the outer division check so that the image and
                    // music chosen above are shared by both local-contract divisions.
                    switch ( Division ) {
                        case ContractDivision.AssistLocals:
                            // Keys run from _1 to _5, so the language file needs exactly those
                            // five entries, shown in that order.
                            for ( int i = 1 ; i <= 5 ; i++ ) {
                                World.Instance.QueueNarrativePage( NarrativePage.Create( image, 
                                    Language.Current.GetValue( "Story_Contracts_AssistLocals_" + i ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)music] ) );
                            }
                            break;
                        case ContractDivision.HinderLocals:
                            for ( int i = 1 ; i <= 6 ; i++ ) {
                                World.Instance.QueueNarrativePage( NarrativePage.Create( image, 
                                    Language.Current.GetValue( "Story_Contracts_HinderLocals_" + i ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)music] ) );
                            }
                            break;
                    }
                }
                break;
            case ContractDivision.BlackMarket:
                // Black-market pages always use the fixed exterior image and BlackMarket music,
                // whatever the docked node is.
                for ( int i = 1 ; i <= 2 ; i++ ) {
                    World.Instance.QueueNarrativePage( NarrativePage.Create( "OutpostPortraits/BlackMarketExterior", 
                        Language.Current.GetValue( "Story_Contracts_BlackMarket_" + i ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.BlackMarket] ) );
                }
                break;
        }
    }
    #endregion

    #region Hook_FirstTimeBlackMarketMercsScreen
    /// <summary>
    /// Queues three pages, keyed "Story_Contracts_BlackMarketCustomization_1" through _3, with the
    /// black-market image and music.
    /// </summary>
    public static void Hook_FirstTimeBlackMarketMercsScreen() {
        for ( int i = 1 ; i <= 3 ; i++ ) {
            World.Instance.QueueNarrativePage( NarrativePage.Create( "OutpostPortraits/BlackMarketExterior", 
                Language.Current.GetValue( "Story_Contracts_BlackMarketCustomization_" + i ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.BlackMarket] ) );
        }
    }
    #endregion

    #region Hook_RaceActionPassiveLogged
    /// <summary>
    /// Turns a passively logged race action into a sidebar notification unless its log type is one
    /// of the silent ones.
    /// </summary>
    public static void Hook_RaceActionPassiveLogged( RaceAction NewAction, RaceType ActingRace ) {
        // The four silent log types return before any notification is built.
        switch ( NewAction.TypeData.LogType ) {
            case RaceActionLogType.SilentOnStart:
            case RaceActionLogType.SilentOnFinish:
            case RaceActionLogType.SilentOnAll:
            case RaceActionLogType.PurelyForLogSilent:
                return;
        }

        // Actions flagged to skip the sidebar are dropped while the acting race is still not
        // spacefaring.
        if ( NewAction.TypeData.SkipsNotificationSidebarIfNotSpacefaring && ActingRace.GetData().State.IsNotSpacefaring )
            return;

        //else for all the rest
        Notification notification = Notification.Create( NotificationType.RaceActionPassiveLogged );
        // The name, the description and the on-start description are all formatted now and stored
        // as strings on the notification.
        notification.RelatedRaceType = ActingRace;
        notification.RelatedRaceActionType = NewAction.TypeData.Type;
        notification.RelatedActionNameString = NewAction.GetFormattedName();
        notification.RelatedActionDescriptionString = NewAction.GetFormattedDescription();
        notification.RelatedActionDescriptionOnStartString = NewAction.GetFormattedDescriptionOnStart();
        World.Instance.QueueNotification( notification );
    }
    #endregion
    #region Hook_RaceActionStarted
    /// <summary>
    /// Runs in two independent stages. First, two special actions each queue a story page whatever
    /// their log type. Then a sidebar notification is queued only when the action's log type
    /// reports on start.
    /// </summary>
    public static void Hook_RaceActionStarted( RaceAction NewAction, RaceType ActingRace ) {
        switch ( NewAction.TypeData.Type ) {
            case RaceActionType.EvuckGasGiantIgnition:
                World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", 
                    Language.Current.GetValue( "Story_EvuckGasGiantIgnition_Start" ),
                    STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.Evucks] ) );
                break;
            case RaceActionType.BuildAcutianPlanetCracker:
                World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/PlanetcrackerStrikes",
                    Language.Current.GetValue( "Story_BuildAcutianPlanetCracker_Start" ),
                    STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[2] ) );
                break;
        }

        // Only OnStart and OnStartAndFinish set this; OnFinish actions are left to
        // Hook_RaceActionEnded.
        bool shouldMakeWorldNotification = false;
        switch ( NewAction.TypeData.LogType ) {
            case RaceActionLogType.OnStart:
            case RaceActionLogType.OnStartAndFinish:
                shouldMakeWorldNotification = true;
                break;
        }

        if ( shouldMakeWorldNotification ) {
            Notification notification = Notification.Create( NotificationType.RaceActionStarted );
            notification.RelatedRaceType = ActingRace;
            notification.RelatedRaceActionType = NewAction.TypeData.Type;
            notification.RelatedActionNameString = NewAction.GetFormattedName();
            notification.RelatedActionDescriptionString = NewAction.GetFormattedDescription();
            notification.RelatedActionDescriptionOnStartString = NewAction.GetFormattedDescriptionOnStart();
            World.Instance.QueueNotification( notification );
        }
    }
    #endregion

    #region Hook_RaceActionEnded
    /// <summary>
    /// Mirror of the start hook for finished actions. Only OnFinish and OnStartAndFinish log types
    /// pass the first switch; every other type returns.
    /// </summary>
    public static void Hook_RaceActionEnded( RaceAction EndedAction, RaceType ActingRace ) {
        switch ( EndedAction.TypeData.LogType ) {
            case RaceActionLogType.OnFinish:
            case RaceActionLogType.OnStartAndFinish:
                break;
            default:
                return;
        }

        // Same sidebar skip rule for races that are not yet spacefaring as in the passive-log
        // hook.
        if ( EndedAction.TypeData.SkipsNotificationSidebarIfNotSpacefaring && ActingRace.GetData().State.IsNotSpacefaring )
            return;
        
        //else for all the rest
        Notification notification = Notification.Create( NotificationType.RaceActionFinished );
        // The on-start description is filled here too, so finished-action notifications carry all
        // three formatted strings.
        notification.RelatedRaceType = ActingRace;
        notification.RelatedRaceActionType = EndedAction.TypeData.Type;
        notification.RelatedActionNameString = EndedAction.GetFormattedName();
        notification.RelatedActionDescriptionString = EndedAction.GetFormattedDescription();
        notification.RelatedActionDescriptionOnStartString = EndedAction.GetFormattedDescriptionOnStart();
        World.Instance.QueueNotification( notification );
    }

    /// <summary>
    /// Closing page of the gas giant ignition sequence started in Hook_RaceActionStarted. It uses
    /// the same image and Evucks music, with the "_End" text key.
    /// </summary>
    public static void Hook_GasGiantBoom(MetaMapNode GasGiant) {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", 
            Language.Current.GetValue( "Story_EvuckGasGiantIgnition_End" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.Evucks] ) );
    }

    /// <summary>
    /// Closing page of the planet cracker sequence, with the same image and music index as its
    /// start page.
    /// </summary>
    public static void Hook_PlanetCrackerBoom(MetaMapNode CrackedPlanet) {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/PlanetcrackerStrikes",
            Language.Current.GetValue( "Story_BuildAcutianPlanetCracker_End" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[2] ) );
    }
    #endregion


    #region Hook_EventStarted
    /// <summary>
    /// Creates one EventStarted notification that carries the event's type, name and description,
    /// plus the location's owner race and node type.
    /// </summary>
    public static void Hook_EventStarted( NodeEvent NewEvent, MetaMapNode EventLocation ) {
        Notification notification = Notification.Create( NotificationType.EventStarted );
        notification.RelatedEventType = NewEvent.Type;
        // Reads EventLocation.Owner, so the location must have an owner object; unowned nodes
        // would supply RaceType.None here.
        notification.RelatedRaceType = EventLocation.Owner.Type;
        notification.RelatedMetaMapNodeType = EventLocation.TypeData.Type;
        notification.RelatedEventNameString = NewEvent.GetFormattedName();
        notification.RelatedEventDescriptionString = NewEvent.GetFormattedDescription();

        // Name is set from the location's effective name, not from the event's own name, which is
        // stored separately above.
        notification.Name = EventLocation.GetEffectiveName();

        World.Instance.QueueNotification( notification );
    }
    #endregion

    #region Hook_GameWon
    /// <summary>
    /// Builds the victory sequence as a returned list: pages 1 to 3, one page chosen by federation
    /// size, then pages 5 to 9. That makes nine pages in total, all with the same image and GameWon
    /// music.
    /// </summary>
    public static List<NarrativePage> Hook_GameWon() {
        List<NarrativePage> pages = new List<NarrativePage>();

        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_1" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_2" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_3" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        // Counts every race whose current alliance is the Federation.
        int numRacesInFed = 0;
        foreach ( RaceState race in World.Instance.Races ) {
            if ( race.CurrentAlliance == AllianceType.Federation )
                numRacesInFed++;
        }
        // Exactly one of these branches runs: 0 or 1 member gives OneRace, 2 gives TwoRaces, 3 or
        // 4 gives FourOrFewer, 5 to 7 gives LessThanEight, and 8 or more gives EightRaces. For
        // example, 6 members select "Story_GameWon_4_LessThanEight".
        if ( numRacesInFed <= 1 ) {
            pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_OneRace" ),
                STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );

        } else if ( numRacesInFed <= 2 ) {
            pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal",
                Language.Current.GetValue( "Story_GameWon_4_TwoRaces" ),
                STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        } else if ( numRacesInFed <= 4 ) {
            pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_FourOrFewer" ),
                STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        } else if ( numRacesInFed <= 7 ) {
            pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_LessThanEight" ),
                STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        } else if ( numRacesInFed >= 8 ) {
            pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_EightRaces" ),
                STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        }
        // The remaining pages follow the size-specific page, so it is always the fourth page in
        // the list.
        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_5" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_6" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_7" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );
        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_8" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );

        pages.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_9" ),
            STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[(int)MusicType.GameWon] ) );

        //ok, and now we're done

        return pages;
    }

    #endregion

    #region Hook_RaceLostLastPlanet / Hook_RaceLostPlanet
    public static void Hook_RaceLostPlanet(RaceType RaceLosingPlanet, RaceType RaceGainingPlanet, MetaMapNode PlanetChangingHands ) {

    }

    public static void Hook_RaceLostLastPlanet(RaceType RaceLosingPlanet, RaceType RaceGainingPlanet, MetaMapNode PlanetChangingHands) {
    }
    #endregion

    #region Hook_CombatJustAboutToStart
    public static void Hook_CombatJustAboutToStart(ScenarioType Scenario, ContractType Contract) {
    }

    #endregion
}

/*
 * Loads localized strings from XML files into a dictionary for each instance: each "ln" element's
 * "id" attribute is the key and its text is the value. A language is read from an override folder
 * (Language/trans) and from a folder for that language. Override entries are read first and win,
 * and a transonly.txt marker in the override folder skips the language folder entirely. Initialize
 * builds two static instances, Current for interface text and TranslatedDynamicText for level,
 * adventure and scene text, then copies splash-screen and board-game strings out of Current into
 * static fields. Missing keys are logged once each; dynamic-text lookups also record their source
 * text so it can be exported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class Language
{
    /// <summary>
    /// Empty until Initialize sets it to a file in the local application data folder; every error
    /// write in this class goes to it.
    /// </summary>
    public static string LanguageErrorsFile = string.Empty;

    
    //these statics contain special strings required for opening the splash screen
    public static string NoneSelected = string.Empty;
    public static string LoadingImage = string.Empty;
    public static string Start_version = string.Empty;
    public static string Start_server = string.Empty;
    public static string Start_client = string.Empty;
    public static string Start_host = string.Empty;
    public static string Start_trial = string.Empty;
    public static string Start_trial_expansion = string.Empty;
    public static string Start_Steam = string.Empty;

    
    //misc system strings
    public static string ConnectionLost = string.Empty;
    public static string FPS = string.Empty;
    public static string MetersAbbrev = string.Empty;
    public static string HoursAbbrev = string.Empty;
    public static string MinutesAbbrev = string.Empty;
    public static string SecondsAbbrev = string.Empty;
    public static string MillisecondsAbbrev = string.Empty;
    public static string FoundUpdates = string.Empty; //for the "Found X updates"
    public static string Official = string.Empty; //as in the Official Version
    public static string Beta = string.Empty; //as in the BETA VERSION

    //board game strings
    public static string Win = string.Empty;
    public static string TutorialFriendlyLose = string.Empty;
    public static string Restart = string.Empty;
    public static string NextPuzzle = string.Empty;
    public static string Lose = string.Empty;
    public static string BackToAdventureMap = string.Empty;
    public static string TrialMode = string.Empty;
    public static string Trial = string.Empty;
    public static string TimeRemaining = string.Empty;
    public static string TimeElapsed = string.Empty;
    public static string ThemeEditorInstructions = string.Empty;
    public static string TestStop = string.Empty;
    public static string TestStart = string.Empty;
    public static string StreamCredits = string.Empty;
    public static string SpeedIncrease = string.Empty;
    public static string Speed = string.Empty;
    public static string Score2 = string.Empty;
    public static string Score1 = string.Empty;
    public static string Score = string.Empty;
    public static string Reload = string.Empty;
    public static string Paused = string.Empty;
    public static string NextTutorial = string.Empty;
    public static string MovesRemaining = string.Empty;
    public static string MovesElapsed = string.Empty;
    public static string MainMenuPlayersTooltip = string.Empty;
    public static string MainMenuPlayers2Network = string.Empty;
    public static string MainMenuPlayers2Local = string.Empty;
    public static string MainMenuPlayers1 = string.Empty;
    public static string LevelBy = string.Empty;
    public static string EditorInstructions = string.Empty;
    public static string ContinueAdventure = string.Empty;
    public static string BoardPaletteWall = string.Empty;
    public static string BoardPaletteRemove = string.Empty;
    public static string BoardPaletteRandomize = string.Empty;
    public static string BoardPaletteDirectionLocked = string.Empty;
    public static string BoardPaletteCurrent = string.Empty;
    public static string BoardPaletteBoardedUp = string.Empty;
    public static string BoardEditor = string.Empty;
    public static string Board2 = string.Empty;
    public static string Board1 = string.Empty;
    public static string AuthorizeCycles = string.Empty;


    //this dictionary contains our string, looked up by Token
    private Dictionary<string,string> valuesDictionary = new Dictionary<string,string>();
    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made through it affect every later
    /// lookup.
    /// </summary>
    public Dictionary<string, string> Dictionary { get{ return this.valuesDictionary; } }
    /// <summary>
    /// Used as a set of keys already logged. It is shared by the missing-key, useless-key and
    /// missing-translation logs, so a key is reported at most once across all of them.
    /// </summary>
    private Dictionary<string, bool> missingValues = new Dictionary<string, bool>();
    public string LanguageName = string.Empty;
    public string LanguageFile = string.Empty;
    /// <summary>
    /// WasFileOpened is set when a language-folder file loads and HasLoadedTrans when an override
    /// file loads. Both are set before the root element is checked.
    /// </summary>
    public bool WasFileOpened = false;
    public bool HasLoadedTrans = false;

    /// <summary>
    /// Both stay null until Initialize runs. CustomAxisData and the lookup helpers here dereference
    /// them without checking, except GetTranslatedDynamicTextIfAny.
    /// </summary>
    public static Language Current;
    public static Language TranslatedDynamicText;
    /// <summary>
    /// Counts words across all instances, split on space, period, comma and hyphen, and only in
    /// test mode: "Hello, world." adds 2.
    /// </summary>
    public static int WordsLoaded = 0;
    /// <summary>
    /// When this is false, missing dynamic translations return null without being logged.
    /// </summary>
    public static bool LogMissingTranslations = false;

    public Language( string LanguageName, string LanguageFile )
    {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;

        // The marker only has to exist; its contents are not read.
        bool TransOnly = File.Exists( Configuration.CurrentDirectory + "Language/trans/transonly.txt" );
        // The override file must load first: once HasLoadedTrans is set, the language-folder file
        // adds only keys that are not already present.
        this.OpenLanguageFile( true );
        if ( !TransOnly ) this.OpenLanguageFile( false );
    }

    public Language( string LanguageName, string LanguageFile, bool IncludeInUILess )
    {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;
        
        // In UI-less mode an instance built with IncludeInUILess false stays empty, so every
        // lookup on it returns the placeholder.
        if ( Game.IsUILess && !IncludeInUILess ) return;

        bool TransOnly = File.Exists( Configuration.CurrentDirectory + "Language/trans/transonly.txt" );
        //the /Language/trans/LANGUAGEFILE.xml is the 'overrides' - sort of like a user mod, if it exists - strings in here always take precedent over core files,
        //and so should not get overwritten by items in the core folder once loaded
        for ( Expansion Loop = Expansion.None; Loop < Expansion._TheMax; Loop++ )
        {
            // For each expansion, the override file loads before the language-folder file. The
            // flag set by any override file also keeps later language-folder files from
            // overwriting keys already loaded.
            this.OpenLanguageFile( (int)Loop, true );
            if ( !TransOnly )
                this.OpenLanguageFile( (int)Loop, false );
        }
    }

    private void OpenLanguageFile( bool Trans )
    {
        string Path;
        if ( Trans )
            Path = Configuration.CurrentDirectory + "Language/trans/" + this.LanguageFile + ".xml";
        else
            Path = Configuration.CurrentDirectory + "Language/" + this.LanguageName + "/" + this.LanguageFile + ".xml";
        // Only a missing language-folder file is logged; a missing override file is normal.
        if ( !File.Exists( Path ) )
        {
            if ( !Trans )
            	Configuration.WriteToErrorFile( LanguageErrorsFile, "Missing file", Path );

            return;
        }

        XmlDocument xmlDoc = null;
        XmlElement xmlRoot = null;
        try
        {
            xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities that the
            // file refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( Path );
            xmlRoot = xmlDoc.DocumentElement;
        }
        catch
        {
            // A file that fails to parse leaves the flags unset, so a broken override file does
            // not stop language-folder files from filling the same keys.
            if ( !Trans )
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Error Opening file", Path );
            return;
        }
        if ( Trans )
            this.HasLoadedTrans = true;
        else
            this.WasFileOpened = true;

        if ( xmlRoot == null )
        {
            Configuration.WriteToErrorFile( LanguageErrorsFile, "Missing root xml element in file", Path );
            return;
        }

        char[] Splitters = new char[]{ ' ', '.', ',', '-' };
        foreach ( XmlNode node in xmlRoot.GetElementsByTagName( "ln" ) )
        {
            try
            {
                // Override files, and language-folder files read before any override file loaded,
                // use Add, so a duplicate id throws into the catch below, gets logged, and the
                // first value stays.
                if ( Trans || !this.HasLoadedTrans )
                {
                    this.valuesDictionary.Add( node.Attributes["id"].Value, Language.FormatInnerText( node.InnerText ) );
                    if ( Game.Instance.TestMode )
                        WordsLoaded += node.InnerText.Split( Splitters, StringSplitOptions.RemoveEmptyEntries ).Length;
                }
                else
                {
                    // After an override file has loaded, language-folder entries fill only the
                    // gaps, without errors for the keys already present.
                    if ( !this.valuesDictionary.ContainsKey( node.Attributes["id"].Value ) )
                    {
                        this.valuesDictionary.Add( node.Attributes["id"].Value, Language.FormatInnerText( node.InnerText ) );
                        if ( Game.Instance.TestMode )
                            WordsLoaded += node.InnerText.Split( Splitters, StringSplitOptions.RemoveEmptyEntries ).Length;
                    }
                }
            }
            catch ( Exception e )
            {
                // A node without an id attribute is logged with an empty ID.
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Node add error", "Error adding " + ( node.Attributes["id"] != null ? node.Attributes["id"].Value : string.Empty ) + "(" + Path + "): " + e );
            }
        }
    }

    /// <summary>
    /// Text with neither CR nor LF comes back unchanged.
    /// </summary>
    public static string FormatInnerText( string InnerText )
    {
        if ( InnerText.IndexOf( '\r' ) < 0 && InnerText.IndexOf( '\n' ) < 0 )
            return InnerText;
        
        //remove linux newlines
        //remove windows newlines
        //convert tabs into spaces, since we don't support tabs in the text, they just show up as hazard symbols
        return InnerText.Replace( "\r\n", "\n" ).Replace( "\n\r", "\n" ).Replace( "\r", "\n" ).Replace( "\t", "     " );
    }

    public bool Contains( string ID )
    {
        return this.valuesDictionary.ContainsKey( ID );
    }

    /// <summary>
    /// Logs only keys that do exist, and only once per key.
    /// </summary>
    public void LogUselessLocaKeyIfExists( string ID )
    {
        if ( !this.valuesDictionary.ContainsKey( ID ) )
            return;

        if ( !this.missingValues.ContainsKey( ID ) )
        {
            this.missingValues[ID] = true;
            Configuration.WriteToErrorFileSingleLine( LanguageErrorsFile, "USELESS LOCALIZATION KEY", ID );
        }
    }

    /// <summary>
    /// Never returns null: a missing key yields "MISSING LOCALIZATION:" followed by the key, for
    /// example "MISSING LOCALIZATION:Win".
    /// </summary>
    public string GetValue( string ID )
    {
        if ( this.valuesDictionary.ContainsKey( ID ) )
            return this.valuesDictionary[ID];
        
        if ( !this.missingValues.ContainsKey( ID ) )
        {
            this.missingValues[ID] = true;
            Configuration.WriteToErrorFileSingleLine( LanguageErrorsFile, "MISSING LOCALIZATION", ID );
            ZenmevelDebugging.ZenmevelDebugLog( "MISSING LOCALIZATION: " + ID, Verbosity.Silent );
        }

        return "MISSING LOCALIZATION:" + ID;
    }
    /// <summary>
    /// Removes the key once it has been read, so a second call for the same key returns the
    /// placeholder and logs it as missing.
    /// </summary>
    public string GetValueOnce( string ID )
    {
        if ( this.valuesDictionary.ContainsKey( ID ) )
        {
            string ToReturn = this.valuesDictionary[ID];
            this.valuesDictionary.Remove( ID );
            return ToReturn;
        }
        
        if ( !this.missingValues.ContainsKey( ID ) )
        {
            this.missingValues[ID] = true;
            Configuration.WriteToErrorFileSingleLine( LanguageErrorsFile, "MISSING LOCALIZATION", ID );
            ZenmevelDebugging.ZenmevelDebugLog( "MISSING LOCALIZATION: " + ID );
        }

        return "MISSING LOCALIZATION:" + ID;
    }

    /// <summary>
    /// Returns an empty string for a missing key and logs nothing.
    /// </summary>
    public string GetValueIfExists( string ID )
    {
        if ( this.valuesDictionary.ContainsKey( ID ) )
            return this.valuesDictionary[ID];
        return string.Empty;
    }

    public static void Initialize( string LanguageSet  )
    {
        // The errors path is set only on the first call; later calls keep it.
        if ( LanguageErrorsFile == string.Empty )
        {
            LanguageErrorsFile = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";
        }
        // Current is built with IncludeInUILess false and so stays empty in UI-less mode, while
        // TranslatedDynamicText loads in every mode.
        Language.Current = new Language( LanguageSet, "a_updater", false );
        Language.TranslatedDynamicText = new Language( LanguageSet, "translateddynamictext", true );
        if ( Language.TranslatedDynamicText.valuesDictionary.Count > 0 )
            ZenmevelDebugging.ZenmevelDebugLog( "TranslatedDynamicText Count: " + Language.TranslatedDynamicText.valuesDictionary.Count );
        // Must follow the construction of Current. Calling InitializeFromCurrent a second time
        // without rebuilding Current would set every field to the placeholder, because
        // GetValueOnce has already removed the keys.
        InitializeFromCurrent();
    }

    public static void InitializeFromCurrent()
    {
        // Each key is removed from Current as it is copied, so these strings are read from the
        // static fields and not looked up again.
        NoneSelected = Language.Current.GetValueOnce( "NoneSelected" );
        LoadingImage = Language.Current.GetValueOnce( "LoadingImage" );
        Start_version = Language.Current.GetValueOnce( "Start_version" );
        Start_server = Language.Current.GetValueOnce( "Start_server" );
        Start_client = Language.Current.GetValueOnce( "Start_client" );
        Start_host = Language.Current.GetValueOnce( "Start_host" );
        Start_trial = Language.Current.GetValueOnce( "Start_trial" );
        Start_trial_expansion = Language.Current.GetValueOnce( "Start_trial_expansion" );
        Start_Steam = Language.Current.GetValueOnce( "Start_Steam" );
        ConnectionLost = Language.Current.GetValueOnce( "ConnectionLost" );
        FPS = Language.Current.GetValueOnce( "FPS" );
        MetersAbbrev = Language.Current.GetValueOnce( "MetersAbbrev" );
        HoursAbbrev = Language.Current.GetValueOnce( "HoursAbbrev" );
        MinutesAbbrev = Language.Current.GetValueOnce( "MinutesAbbrev" );
        SecondsAbbrev = Language.Current.GetValueOnce( "SecondsAbbrev" );
        MillisecondsAbbrev = Language.Current.GetValueOnce( "MillisecondsAbbrev" );
        FoundUpdates = Language.Current.GetValueOnce( "FoundUpdates" );
        Official = Language.Current.GetValueOnce( "Official" );
        Beta = Language.Current.GetValueOnce( "Beta" );
        Win = Language.Current.GetValueOnce( "Win" );
        TutorialFriendlyLose = Language.Current.GetValueOnce( "TutorialFriendlyLose" );
        Restart = Language.Current.GetValueOnce( "Restart" );
        NextPuzzle = Language.Current.GetValueOnce( "NextPuzzle" );
        Lose = Language.Current.GetValueOnce( "Lose" );
        BackToAdventureMap = Language.Current.GetValueOnce( "BackToAdventureMap" );
        TrialMode = Language.Current.GetValueOnce( "TrialMode" );
        Trial = Language.Current.GetValueOnce( "Trial" );
        TimeRemaining = Language.Current.GetValueOnce( "TimeRemaining" );
        TimeElapsed = Language.Current.GetValueOnce( "TimeElapsed" );
        ThemeEditorInstructions = Language.Current.GetValueOnce( "ThemeEditorInstructions" );
        TestStop = Language.Current.GetValueOnce( "TestStop" );
        TestStart = Language.Current.GetValueOnce( "TestStart" );
        StreamCredits = Language.Current.GetValueOnce( "StreamCredits" );
        SpeedIncrease = Language.Current.GetValueOnce( "SpeedIncrease" );
        Speed = Language.Current.GetValueOnce( "Speed" );
        Score2 = Language.Current.GetValueOnce( "Score2" );
        Score1 = Language.Current.GetValueOnce( "Score1" );
        Score = Language.Current.GetValueOnce( "Score" );
        Reload = Language.Current.GetValueOnce( "Reload" );
        Paused = Language.Current.GetValueOnce( "Paused" );
        NextTutorial = Language.Current.GetValueOnce( "NextTutorial" );
        MovesRemaining = Language.Current.GetValueOnce( "MovesRemaining" );
        MovesElapsed = Language.Current.GetValueOnce( "MovesElapsed" );
        MainMenuPlayersTooltip = Language.Current.GetValueOnce( "MainMenuPlayersTooltip" );
        MainMenuPlayers2Network = Language.Current.GetValueOnce( "MainMenuPlayers2Network" );
        MainMenuPlayers2Local = Language.Current.GetValueOnce( "MainMenuPlayers2Local" );
        MainMenuPlayers1 = Language.Current.GetValueOnce( "MainMenuPlayers1" );
        LevelBy = Language.Current.GetValueOnce( "LevelBy" );
        EditorInstructions = Language.Current.GetValueOnce( "EditorInstructions" );
        ContinueAdventure = Language.Current.GetValueOnce( "ContinueAdventure" );
        BoardPaletteWall = Language.Current.GetValueOnce( "BoardPaletteWall" );
        BoardPaletteRemove = Language.Current.GetValueOnce( "BoardPaletteRemove" );
        BoardPaletteRandomize = Language.Current.GetValueOnce( "BoardPaletteRandomize" );
        BoardPaletteDirectionLocked = Language.Current.GetValueOnce( "BoardPaletteDirectionLocked" );
        BoardPaletteCurrent = Language.Current.GetValueOnce( "BoardPaletteCurrent" );
        BoardPaletteBoardedUp = Language.Current.GetValueOnce( "BoardPaletteBoardedUp" );
        BoardEditor = Language.Current.GetValueOnce( "BoardEditor" );
        Board2 = Language.Current.GetValueOnce( "Board2" );
        Board1 = Language.Current.GetValueOnce( "Board1" );
        AuthorizeCycles = Language.Current.GetValueOnce( "AuthorizeCycles" );
    }
    
    /// <summary>
    /// Builds the file name by putting the expansion number in front of it: expansion 2 with file
    /// "a_updater" reads "Language/trans/2a_updater.xml" and
    /// "Language/&lt;LanguageName&gt;/2a_updater.xml". Numbers of 0 or less use the plain name.
    /// </summary>
    private void OpenLanguageFile( int ExpansionNumber, bool Trans )
    {
        string Path;
        if ( Trans )
        {
            if ( ExpansionNumber <= 0 )
                Path = Configuration.CurrentDirectory + "Language/trans/" + this.LanguageFile + ".xml";
            else
                Path = Configuration.CurrentDirectory + "Language/trans/" + ExpansionNumber + this.LanguageFile + ".xml";
        }
        else
        {
            if ( ExpansionNumber <= 0 )
                Path = Configuration.CurrentDirectory + "Language/" + this.LanguageName + "/" + this.LanguageFile + ".xml";
            else
                Path = Configuration.CurrentDirectory + "Language/" + this.LanguageName + "/" + ExpansionNumber + this.LanguageFile + ".xml";
        }
        if ( !File.Exists( Path ) )
        {
            // Only the base language-folder file counts as required, and not for
            // translateddynamictext; missing override and expansion files are expected.
            if ( ExpansionNumber <= 0 && !Trans && this.LanguageFile != "translateddynamictext" )
            {
                ZenmevelDebugging.ZenmevelDebugLog( "Missing LF: " + LanguageFile + " : " + ExpansionNumber, Verbosity.Displayed );
                Configuration.WriteToErrorFile( LanguageErrorsFile, "MISSING FILE", Path );
            }

            return;
        }

        XmlDocument xmlDoc = null;
        XmlElement xmlRoot = null;
        try
        {
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( Path );
            xmlRoot = xmlDoc.DocumentElement;
        }
        catch
        {
            if ( !Trans )
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Error Opening file", Path );
            return;
        }
        if ( Trans )
            this.HasLoadedTrans = true;
        else
            this.WasFileOpened = true;

        if ( xmlRoot == null )
        {
            Configuration.WriteToErrorFile( LanguageErrorsFile, "Missing root xml element in file", Path );
            return;
        }

        char[] Splitters = new char[]{ ' ', '.', ',', '-' };
        // Declared outside the loop so that the catch can name the id that failed. A node without
        // an id throws before this is assigned and is reported under the previous node's id.
        string NodeAttribute = string.Empty;
        foreach ( XmlNode node in xmlRoot.GetElementsByTagName( "ln" ) )
        {
            try
            {
                NodeAttribute = node.Attributes["id"].Value;
                if ( Trans || !this.HasLoadedTrans )
                {
                    // The merge rules match the single-file loader: Add with logged duplicates
                    // until an override file has loaded, then only missing keys are added.
                    this.valuesDictionary.Add( NodeAttribute, Language.FormatInnerText( node.InnerText ) );
                    if ( Game.Instance.TestMode )
                        WordsLoaded += node.InnerText.Split( Splitters, StringSplitOptions.RemoveEmptyEntries ).Length;
                }
                else
                {
                    if ( !this.valuesDictionary.ContainsKey( NodeAttribute ) )
                    {
                        this.valuesDictionary.Add( NodeAttribute, Language.FormatInnerText( node.InnerText ) );
                        if ( Game.Instance.TestMode )
                            WordsLoaded += node.InnerText.Split( Splitters, StringSplitOptions.RemoveEmptyEntries ).Length;
                    }
                }
            }
            catch ( Exception e )
            {
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Error adding node " + NodeAttribute, "Error adding " + NodeAttribute + "(" + Path + "): " + e );
            }
        }
    }

    /// <summary>
    /// The key joins the four parts with underscores: scene "intro" with 1, 0, 2 gives
    /// "SceneLoca_intro_1_0_2". The result is null when there is no translation, and the text is
    /// not recorded for export.
    /// </summary>
    public static string GetTranslatedSceneTextIfAny( string SceneFileName, int SceneSegmentIndex, int SegmentTextDisplayIndex, int TextDisplaySegmentIndex )
    {
        string Loca = "SceneLoca_"+ SceneFileName + "_" + SceneSegmentIndex + "_" + SegmentTextDisplayIndex + "_" + TextDisplaySegmentIndex;
        // Unlike GetTranslatedDynamicTextIfAny, this needs TranslatedDynamicText to have been
        // built by Initialize.
        if ( Language.TranslatedDynamicText.Contains(Loca ) )
            return Language.TranslatedDynamicText.GetValue(Loca);
        else
        {
            if ( LogMissingTranslations )
            {
                if ( !Language.TranslatedDynamicText.missingValues.ContainsKey( Loca ) )
                {
                    Language.TranslatedDynamicText.missingValues[Loca] = true;
                    Configuration.WriteToErrorFile( LanguageErrorsFile, "MISSING TRANSLATION", Loca );
                }
            }
        }
        return null;
    }

    public static string GetTranslatedLevelDisplayNameIfAny( string LevelFolder, string LevelFile )
    {
        // The level file name doubles as the source text to record, so LevelFolder "world1" with
        // LevelFile "lvl3" records "lvl3" under "LevelLoca_world1_lvl3_DisplayName".
        return GetTranslatedDynamicTextIfAny( "LevelLoca_" + LevelFolder + "_" + LevelFile + "_DisplayName", LevelFile );
    }
    public static string GetTranslatedLevelDuringPlayTextIfAny( string LevelFolder, string LevelFile, string Text )
    {
        return GetTranslatedDynamicTextIfAny( "LevelLoca_" + LevelFolder + "_" + LevelFile + "_DuringPlayText", Text );
    }
    public static string GetTranslatedLevelAfterWinTextIfAny( string LevelFolder, string LevelFile, string Text )
    {
        return GetTranslatedDynamicTextIfAny( "LevelLoca_" + LevelFolder + "_" + LevelFile + "_AfterWinText", Text );
    }
    public static string GetTranslatedLevelAfterLossTextIfAny( string LevelFolder, string LevelFile, string Text )
    {
        return GetTranslatedDynamicTextIfAny( "LevelLoca_" + LevelFolder + "_" + LevelFile + "_AfterLossText", Text );
    }
    public static string GetTranslatedAdventureTitleIfAny( string AdventureFolder )
    {
        // The adventure folder name is recorded as the source text for the title key.
        return GetTranslatedDynamicTextIfAny( "AdventureLoca_" + AdventureFolder + "_Title", AdventureFolder );
    }

    /// <summary>
    /// Source texts met by the lookups below, by key; ExportAllRuntimeDataTextToLocalizationFileForTranslation writes them out.
    /// </summary>
    private static readonly SortedDictionary<string, string> dynamicTextSeen = new SortedDictionary<string, string>();
    /// <summary>
    /// Null when there is no translation (or nothing to translate), so the caller keeps its own text.
    /// </summary>
    private static string GetTranslatedDynamicTextIfAny( string Loca, string Text )
    {
        // Empty text is neither looked up nor recorded; the null check also lets callers run
        // before Initialize.
        if ( string.IsNullOrEmpty( Text ) || Language.TranslatedDynamicText == null )
            return null;
        // The text is recorded before the lookup, so translated keys are exported too. A later
        // call with different text for the same key replaces the recorded text.
        dynamicTextSeen[Loca] = Text;
        if ( Language.TranslatedDynamicText.Contains( Loca ) )
            return Language.TranslatedDynamicText.GetValue( Loca );
        if ( LogMissingTranslations && !Language.TranslatedDynamicText.missingValues.ContainsKey( Loca ) )
        {
            Language.TranslatedDynamicText.missingValues[Loca] = true;
            Configuration.WriteToErrorFile( LanguageErrorsFile, "MISSING TRANSLATION", Loca );
        }
        return null;
    }

    /// <summary>
    /// Writes the level and adventure texts loaded so far as "ln" entries in the translateddynamictext
    /// format, to Language/translateddynamictext_export.xml.
    /// </summary>
    public static void ExportAllRuntimeDataTextToLocalizationFileForTranslation()
    {
        XmlDocument doc = new XmlDocument();
        // The root name is not checked when the file is read back, since the loader searches for
        // "ln" elements anywhere under the root.
        XmlElement root = doc.CreateElement( "language" );
        doc.AppendChild( root );
        // Keys come out in the SortedDictionary's key order, and only keys passed through
        // GetTranslatedDynamicTextIfAny since startup are included.
        foreach ( KeyValuePair<string, string> pair in dynamicTextSeen )
        {
            XmlElement ln = doc.CreateElement( "ln" );
            ln.SetAttribute( "id", pair.Key );
            ln.InnerText = pair.Value;
            root.AppendChild( ln );
        }
        // The file is written under Language rather than Language/trans, so the loaders do not
        // read it by this name.
        doc.Save( Configuration.CurrentDirectory + "Language/translateddynamictext_export.xml" );
    }
}

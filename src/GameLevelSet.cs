/*
 * Finds level sets as subfolders of Logic/LevelFolders under Configuration.CurrentDirectory, and
 * for each set the .dat levels inside with their display names. ResetLevelSetList rebuilds the
 * static registries: a dictionary keyed by folder name, a full list, a display list and static
 * shortcuts for special folders. A set's level lists stay empty until ResetLevels is called on it.
 * The shortcuts and TutorialLevelSet hold values only after ResetLevelSetList has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class GameLevelSet
{
	/// <summary>
	/// Folder names that ResetLevelSetList treats specially. None of these sets enter
	/// LevelSetListDisplay, and all but TESTING also fill a static shortcut.
	/// </summary>
	public const string TUTORIAL_ADVANCED = "_Advanced Tutorials";
	public const string TUTORIAL_BASIC = "_Basic Tutorials";
	public const string TUTORIAL_SPECIALBLOCKS = "_Special Block Tutorials";
	public const string DEMO_PUZZLES = "_DemoPuzzles";
	public const string SAMPLER = "_Sampler";
	public const string TESTING = "Testing";

	const string TutorialLevelSetFolderName = "Tutorial";
	
	static public GameLevelSet TutorialsAdvanced =  null;
	static public GameLevelSet TutorialsBasic = null;
	static public GameLevelSet TutorialsSpecialBlock = null;
	static public GameLevelSet DemoPuzzles = null;
	static public GameLevelSet Sampler = null;
	
	/// <summary>
	/// The "Tutorial" folder is not one of the special names, so it also appears in
	/// LevelSetListDisplay. Null is returned until a scan has found that folder.
	/// </summary>
	static public GameLevelSet TutorialLevelSet
	{
		get
		{
			if (LevelSetDictionary.ContainsKey(TutorialLevelSetFolderName))
				return LevelSetDictionary[TutorialLevelSetFolderName];
			
			return null;
			
		}
	}
	
	
	/// <summary>
	/// Holds every scanned set, just like LevelSetListFull. LevelSetListDisplay leaves out the
	/// special folders.
	/// </summary>
	static public Dictionary<string, GameLevelSet> LevelSetDictionary = new Dictionary<string, GameLevelSet>();
	static public List<GameLevelSet> LevelSetListDisplay = new List<GameLevelSet>(); 
	static public List<GameLevelSet> LevelSetListFull = new List<GameLevelSet>(); 
	
	private string levelSetFolder;
	public string LevelSetFolder 
	{
		get
		{
			return levelSetFolder;
		}
	}
	

    /// <summary>
    /// Both maps are keyed by unique strings, so when two files share a display name the later file
    /// in sort order wins in the first map.
    /// </summary>
    public Dictionary<string, string> levelDisplayNamesToFilenameMapping = new Dictionary<string, string>();
    public Dictionary<string, string> levelFilenamesToDisplayNameMapping = new Dictionary<string, string>();
    public List<string> levelDisplayNamesForDisplay = new List<string>();
    public List<string> levelDisplayNamesAll = new List<string>();
    public List<string> levelFileNamesAll = new List<string>();
	
	public bool IsTutorial = false;

    private GameLevelSet(string LevelSetFolder)
    {
		levelSetFolder = LevelSetFolder;
    }
	
    public void ResetLevels()
    {
        // Clearing first makes a repeated call rebuild the lists instead of appending duplicates.
        levelDisplayNamesToFilenameMapping.Clear();
        levelFilenamesToDisplayNameMapping.Clear();
        levelDisplayNamesForDisplay.Clear();
        levelDisplayNamesAll.Clear();
        levelFileNamesAll.Clear();

        string levelSetFolder = "Logic" + Path.DirectorySeparatorChar + "LevelFolders" + 
            Path.DirectorySeparatorChar + LevelSetFolder + Path.DirectorySeparatorChar;

        string path = Configuration.CurrentDirectory + levelSetFolder;

        // An exception escaping the loop, such as from a missing folder, is swallowed. The lists
        // then keep only the levels added before it.
        try
        {
            string[] files = Directory.GetFiles(path, "*.dat");

            // This sort order becomes the order of every level list below.
            Array.Sort(files, new AlphanumComparator());

            foreach (string f in files)
            {
                string[] components = f.Split(Path.DirectorySeparatorChar);
                string justFilename = components[components.Length - 1];

                // Drops the four-character ".dat" extension, e.g. "Level10.dat" becomes "Level10".
                string filename = justFilename.Substring(0, justFilename.Length - 4);

                string displayName = "";

                string translatedName = Language.GetTranslatedLevelDisplayNameIfAny(LevelSetFolder, filename);

                // A non-empty translation takes precedence, and then the file is never opened.
                if (translatedName != null && translatedName != "")
                {
                    displayName = translatedName;
                }
                else
                {
					// Either no translated name was found, or this is the English version. 
					// so use the data inside the .dat files, which defaults to english. 
					
                    // Read the display name out of the file.
                    string[] dataLines = File.ReadAllLines(f);
                    foreach (string dataLine in dataLines)
                    {
                        if (dataLine.StartsWith("CompressedData:"))
                        {
                            // Contains all the data except for name anyway, so just read this main bit and no more.
                            string serializedData = dataLine.Substring(15);

                            if (serializedData != "")
                            {
                                // This decompression has no local catch. A failure here reaches
                                // the outer catch and ends the scan of the remaining files.
                                string dataToProcess = Compressor.DecompressStringBZip(serializedData);
                                // "\r\n" turns into "\n\n" and then into "\n", and a lone "\r"
                                // becomes "\n", so the split yields one entry per line.
                                dataToProcess = dataToProcess.Replace('\r', '\n').Replace("\n\n", "\n");

                                string[] dataLinesParsed = dataToProcess.Split('\n');

                                foreach (string line in dataLinesParsed)
                                {
                                    if (line.StartsWith("DisplayName:"))
                                    {
                                        try
                                        {
                                            // 12 is the length of "DisplayName:". A value that
                                            // fails to decompress is skipped and the search
                                            // continues.
                                            displayName = Compressor.DecompressStringBZip(line.Substring(12));
                                            break;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }

                            // Scanning stops after the first CompressedData line, whether or not a
                            // name was found.
                            break;
                        }
                        else if (dataLine.StartsWith("DisplayName:"))
                        {
                            // Older files store the display name compressed on a separate data line.
                            try
                            {
                                displayName = Compressor.DecompressStringBZip(dataLine.Substring(12));
                                break;
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // Falls back to the file name when neither a translation nor a readable stored
                // name exists.
                if (displayName == "")
                    displayName = filename;

                levelDisplayNamesToFilenameMapping[displayName] = filename;
                levelFilenamesToDisplayNameMapping[filename] = displayName;

                levelFileNamesAll.Add(filename);
                levelDisplayNamesAll.Add(displayName);

                // File names starting with "_" stay loadable through the All lists but are hidden
                // from display.
                if (!filename.StartsWith("_"))
                    levelDisplayNamesForDisplay.Add(displayName);
            }
        }
        catch (Exception)
        {
        }
	}
	
	public string GetLevelFilePathRelativeToApplicationDataFolder(string level)
	{
		// Null or empty input gives null instead of a path.
		if (level == null || level == "")
			return null;
		

		return "Logic" + Path.DirectorySeparatorChar + "LevelFolders" + 
            Path.DirectorySeparatorChar + LevelSetFolder + 
            Path.DirectorySeparatorChar + level + ".dat";
	}
	
	static public void ResetLevelSetList()
	{
		LevelSetDictionary.Clear();
		LevelSetListDisplay.Clear();
		LevelSetListFull.Clear();
		
		// Unlike ResetLevels, this call is not wrapped in a try, so a missing LevelFolders
		// directory throws to the caller after the registries were cleared.
		string[] possibleFolders = Directory.GetDirectories(Configuration.CurrentDirectory + "Logic" + Path.DirectorySeparatorChar + "LevelFolders" + Path.DirectorySeparatorChar);
		string folderName = "";
		
		GameLevelSet level;
		
		
		foreach (string folderPath in possibleFolders)
		{
			folderName = Path.GetFileName(folderPath);
			
			// Dot-prefixed folders are hidden entries and are never registered.
			if (folderName.StartsWith(".") || folderName == "")
				continue;
			
			level = new GameLevelSet(folderName);
			
           
			switch (folderName)
			{
                case TUTORIAL_ADVANCED:
                    TutorialsAdvanced = level;
					level.IsTutorial = true;
                    break;

                case TUTORIAL_BASIC:
                    TutorialsBasic = level;
					level.IsTutorial = true;
                    break;
					
				case TUTORIAL_SPECIALBLOCKS:
					TutorialsSpecialBlock = level;
					level.IsTutorial = true;
					break;

                case DEMO_PUZZLES:
                    DemoPuzzles = level;
                    break;

                case SAMPLER:
                    Sampler = level;
                    break;

                case TESTING:
                    break;

                default:
                    LevelSetListDisplay.Add(level);
                    break;
			}
		
			// Every registered folder, including Testing and the special sets, goes into the full
			// list and the dictionary under its folder name.
			LevelSetListFull.Add(level);		
			LevelSetDictionary[level.LevelSetFolder] = level;
			
		}
	}
}

/*
 * Holds a human player's persistent profile: name, total play time, lists of unique game
 * identifiers played, won and lost, top score and per-faction kill and death counts. SaveToDisk
 * writes the profile under the local application data Save folder and first moves any previous
 * file for the old name into a dated Backup folder; LoadFromDisk reads it back and returns null on
 * failure. PopulateLabels and PopulateValues build parallel display lists that must line up index
 * by index. The rest of the file holds enum-indexed lookup helpers.
 * PilotModifierTypeData.Initialize fills a static table of modifier lists and localized names that
 * GetData reads, and GetMeltValue maps ship scales to a size weight.
 */
using System;
using System.IO;
using System.Collections.Generic;


using Object = UnityEngine.Object;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;
/// <summary>
/// This is for a human player's profile, which is basically their "character" throughout the game.
/// Make sure to keep DeserializeFromString and SerializeToString in line with one another, else the player may find themselves
/// with a corrupt character file that will crash every time they try to log in!  
/// </summary>
public class PlayerProfile {
	/// <summary>
	/// The name the profile was created or last saved under. SaveToDisk uses it to find the
	/// previous file to back up and updates it only after a successful write, so changing
	/// ProfileName saves to a new file name next time.
	/// </summary>
	private string OriginalProfileName = string.Empty;
	public string ProfileName = string.Empty;
	
	public long TotalGameSecondsPlayed;
	/// <summary>
	/// PopulateValues shows only the counts of these lists.
	/// </summary>
	public List<string> UniqueFullGameIdentifiersPlayed = new List<string>();
	public List<string> UniqueFullGameIdentifiersWon = new List<string>();
	public List<string> UniqueFullGameIdentifiersLost = new List<string>();
	public List<string> UniqueCombatPracticeGameIdentifiersPlayed = new List<string>();
	public List<string> UniqueCombatPracticeGameIdentifiersWon = new List<string>();
	public List<string> UniqueCombatPracticeGameIdentifiersLost = new List<string>();
	public int TopScore;
	/// <summary>
	/// Created in CreateBrandNew; PopulateValues reads at most one of them per call.
	/// </summary>
	public FactionStats RedStats, BlueStats, YellowStats;

	private PlayerProfile() { }
	public static PlayerProfile CreateBrandNew( string ProfileName ) {
		return new PlayerProfile() {
			OriginalProfileName = ProfileName,
			ProfileName = ProfileName,
			RedStats = new FactionStats(),
			BlueStats = new FactionStats(),
			YellowStats = new FactionStats()
		};
	}

	public void SaveToDisk() {
		// An empty name is replaced by a new GUID string so the file always has a name.
		if ( ProfileName == string.Empty ) {
			ProfileName = System.Guid.NewGuid().ToString();
		}

		// Sanitized before any paths are built, so the saved file name and the later
		// OriginalProfileName both use the cleaned name.
		ProfileName = Configuration.MakeValidFilename( ProfileName );
		string pathOnDisk = Configuration.GetLocalApplicationDataFolder() + "Save/";
		string backupOnDisk = Configuration.GetLocalApplicationDataFolder() + "Save/Backup/";
		if ( !System.IO.Directory.Exists( pathOnDisk ) )
			System.IO.Directory.CreateDirectory( pathOnDisk );
		if ( !System.IO.Directory.Exists( backupOnDisk ) )
			System.IO.Directory.CreateDirectory( backupOnDisk );
		string oldSavePath = pathOnDisk + ( OriginalProfileName ) + ".profile";
		string fullSavePath = pathOnDisk + ( ProfileName ) + ".profile";
		// The month and day are not zero-padded. A second save on the same day deletes and
		// replaces that day's backup.
		string backupPath = backupOnDisk + OriginalProfileName + "_" +
							System.DateTime.Now.Year + "_" +
							System.DateTime.Now.Month + "_" +
							System.DateTime.Now.Day +
							".profile";
		// Any failure while backing up is swallowed, so the new save is still attempted.
		try {
			if ( System.IO.File.Exists( oldSavePath ) ) {
				if ( System.IO.File.Exists( backupPath ) ) System.IO.File.Delete( backupPath );
				System.IO.File.Move( oldSavePath, backupPath );
			}
		} catch {
		}

		ZenmevelSerializationBuffer saveBuffer = new ZenmevelSerializationBuffer();
		this.SerializePlayerProfileMetadataTo( saveBuffer );

		// OriginalProfileName advances only on success, so after a failed write the next save
		// again backs up the same older file.
		try {
			Configuration.AppendTextToFile( fullSavePath, saveBuffer.ToString(), 0 );
			OriginalProfileName = ProfileName;
		} catch ( Exception e ) {
			ZenmevelDebugging.ZenmevelDebugLog( e );
			ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "CouldNotSaveProfile" ), ColorMath.LightRed );
		}
	}

	/// <summary>
	/// Returns null when the file is missing (logging the localized "MissingProfile" text with the
	/// name) or when parsing throws; callers must handle null.
	/// </summary>
	public static PlayerProfile LoadFromDisk( string ProfileName ) {
		PlayerProfile ToReturn = null;

		string path = Configuration.GetLocalApplicationDataFolder() + "/Save/" + ProfileName + ".profile";
		if ( System.IO.File.Exists( path ) ) {
			ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create( System.IO.File.ReadAllText( path ) );
			try {
				ToReturn = PlayerProfile.DeserializePlayerProfileMetadataFrom( buffer, ProfileName );
			} catch ( Exception exc ) {
				ZenmevelDebugging.ZenmevelDebugLog( exc );
			}
		} else {
			ZenmevelDebugging.ZenmevelDebugLogSingleLine( string.Format( Language.Current.GetValue( "MissingProfile" ), ProfileName ), Verbosity.Displayed );
		}

		return ToReturn;
	}
	
	/// <summary>
	/// Make sure to keep SerializeToString and DeserializeFromString in sync!
	/// </summary>
	public void SerializePlayerProfileMetadataTo( ZenmevelSerializationBuffer OutputBuffer ) {
		
	}

	/// <summary>
	/// Turns a string back into a PlayerProfile.  Make sure to keep SerializeToString and DeserializeFromString in sync!
	/// </summary>
	public static PlayerProfile DeserializePlayerProfileMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, string OriginalProfileName ) {

		PlayerProfile ToReturn = new PlayerProfile();
		return ToReturn;
	}

	/// <summary>
	/// Must add labels in the same order and under the same flags as PopulateValues: time, full
	/// games played, won and lost, the three combat-practice counts in developer mode only, then
	/// deaths and kills.
	/// </summary>
	public void PopulateLabels( List<string> ListToPopulate, bool IncludeNonFactionStats, bool IncludeFactionStats ) {
		if ( IncludeNonFactionStats ) {
			ListToPopulate.Add( Language.Current.GetValue( "Statistic_TimePlayed" ) );
			ListToPopulate.Add( Language.Current.GetValue( "Statistic_FullGamesPlayed" ) );
			ListToPopulate.Add( Language.Current.GetValue( "Statistic_FullGamesWon" ) );
			ListToPopulate.Add( Language.Current.GetValue( "Statistic_FullGamesLost" ) );
			if ( Game.Instance.IsDeveloperMode ) {
				ListToPopulate.Add( Language.Current.GetValue( "Statistic_CombatPracticeGamesPlayed" ) );
				ListToPopulate.Add( Language.Current.GetValue( "Statistic_CombatPracticeGamesWon" ) );
				ListToPopulate.Add( Language.Current.GetValue( "Statistic_CombatPracticeGamesLost" ) );
			}
		}
		if ( IncludeFactionStats ) {
			ListToPopulate.Add( Language.Current.GetValue( "Statistic_TotalDeaths" ) );
			ListToPopulate.Add( Language.Current.GetValue( "Statistic_TotalKills" ) );
		}
	}
	/// <summary>
	/// Values follow the PopulateLabels order. Only one faction's deaths and kills are added. If no
	/// faction flag is set, those two values are missing even when their labels were added.
	/// </summary>
	public void PopulateValues( List<string> ListToPopulate, bool IncludeNonFactionStats, bool IncludeBlueStats, bool IncludeRedStats, bool IncludeYellowStats ) {
		if ( IncludeNonFactionStats ) {
			ListToPopulate.Add( Configuration.ToTimespanString( TotalGameSecondsPlayed ) );
			ListToPopulate.Add( UniqueFullGameIdentifiersPlayed.Count.ToString() );
			ListToPopulate.Add( UniqueFullGameIdentifiersWon.Count.ToString() );
			ListToPopulate.Add( UniqueFullGameIdentifiersLost.Count.ToString() );
			if ( Game.Instance.IsDeveloperMode ) {
				ListToPopulate.Add( UniqueCombatPracticeGameIdentifiersPlayed.Count.ToString() );
				ListToPopulate.Add( UniqueCombatPracticeGameIdentifiersWon.Count.ToString() );
				ListToPopulate.Add( UniqueCombatPracticeGameIdentifiersLost.Count.ToString() );
			}
		}
		// Blue wins over Red, and Red over Yellow: passing Blue and Red both true shows Blue's
		// numbers only.
		FactionStats toInclude = null;
		if ( IncludeBlueStats ) { toInclude = this.BlueStats; }
		else if ( IncludeRedStats ) { toInclude = this.RedStats; }
		else if ( IncludeYellowStats ) { toInclude = this.YellowStats; }
		if ( toInclude != null ) {
			ListToPopulate.Add( toInclude.TotalDeaths.ToString() );
			ListToPopulate.Add( toInclude.TotalKills.ToString() );
		}
	}
	public class FactionStats {
		public int TotalDeaths;
		public int TotalKills;
		public FactionStats() { }
		/// <summary>
		/// Always writes four integers; DeserializeMetadataFrom reads the same four in the same
		/// order, so the two must change together.
		/// </summary>
		public void SerializeMetadataTo( ZenmevelSerializationBuffer OutputBuffer ) {
			OutputBuffer.AddItem( TotalDeaths );
			OutputBuffer.AddItem( TotalKills );
			OutputBuffer.AddItem( 0 ); //no longer in use, should remain to avoid having to tick the version number
			OutputBuffer.AddItem( 0 ); //no longer in use, should remain to avoid having to tick the version number
		}
		public static FactionStats DeserializeMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, int DeserializingPlayerProfileVersion ) {
			FactionStats ToReturn = new FactionStats();
			ToReturn.TotalDeaths = InputBuffer.ReadInt32();
			ToReturn.TotalKills = InputBuffer.ReadInt32();
			InputBuffer.ReadInt32(); //no longer in use, should remain to avoid having to tick the version number
			InputBuffer.ReadInt32(); //no longer in use, should remain to avoid having to tick the version number
			return ToReturn;
		}
	}
}
public static class PilotModifierTypeExtensionMethods {
	/// <summary>
	/// Reads the static table by the enum's integer value; an entry is null until Initialize has
	/// filled it.
	/// </summary>
	public static PilotModifierTypeData GetData( this PilotModifierType Type ) {
		return PilotModifierTypeData.Lookup[ (int)Type ];
	}
}
/// <summary>
/// The constructor argument is a count, normally the enum's Length member, and every index is the
/// enum value cast to int.
/// </summary>
public class ZenmevelEnumIndexedArray_PilotModifierType<T> {
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_PilotModifierType(PilotModifierType Length) {
		internalArray = new T[(int)Length];
	}
	public T this[ PilotModifierType key ] {
		get { return internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
public class PilotModifierTypeData {
	/// <summary>
	/// Sized by PilotModifierType.Length; entries for values below AcutianSpeed are never filled by
	/// Initialize and stay null.
	/// </summary>
	public static PilotModifierTypeData[] Lookup = new PilotModifierTypeData[(int)PilotModifierType.Length];
	private static bool HasInitialized = false;

	public readonly PilotModifierType Type;
	public readonly string Name;


	public readonly List<ShipModifierType> Modifiers = new List<ShipModifierType>();

	/// <summary>
	/// Runs once: the flag is set before filling, and the loop walks enum values from AcutianSpeed
	/// up to but not including Length, so it depends on the enum's declared order.
	/// </summary>
	public static void Initialize() {
		if ( HasInitialized )
			return;
		HasInitialized = true;

		for ( PilotModifierType ptype = PilotModifierType.AcutianSpeed;
			ptype < PilotModifierType.Length;
			ptype++ ) {
			Lookup[(int)ptype] = new PilotModifierTypeData( ptype );
		}
	}

	public PilotModifierTypeData(PilotModifierType Type) {
		this.Type = Type;
		// Each recognised value adds its ship modifiers. None and Length add nothing, and any
		// other value throws, so a new enum value in the looped range without a case makes
		// Initialize throw.
		switch ( this.Type ) {
			case PilotModifierType.None:
			case PilotModifierType.Length:
				break;
			//Normal pilots:
			case PilotModifierType.AcutianSpeed:
				Modifiers.Add( ShipModifierType.DeploymentSpeed175 );
				break;
			case PilotModifierType.AndorDefensive:
				Modifiers.Add( ShipModifierType.HealthBoost25 );
				Modifiers.Add( ShipModifierType.AttackPenalty50 );
				break;
			case PilotModifierType.BoarineTanklike:
				Modifiers.Add( ShipModifierType.HealthBoost100 );
				Modifiers.Add( ShipModifierType.SpeedPenalty50 );
				break;
			case PilotModifierType.BurlustPulverizer:
				Modifiers.Add( ShipModifierType.AttackBonus100 );
				Modifiers.Add( ShipModifierType.SpeedBoost25 );
				break;
			case PilotModifierType.EvuckTripleBulletWeak:
				Modifiers.Add( ShipModifierType.TripleBulletWeak );
				break;
			case PilotModifierType.EvuckTripleBulletInterceptor:
				Modifiers.Add( ShipModifierType.TripleBulletInterceptor );
				break;
			case PilotModifierType.EvuckTripleMultigun:
				Modifiers.Add( ShipModifierType.TripleMultigun );
				break;
			case PilotModifierType.PeltianExplosiveBulletWeak:
				Modifiers.Add( ShipModifierType.ExplosiveBulletWeak );
				Modifiers.Add( ShipModifierType.HealthPenalty25 );
				break;
			case PilotModifierType.PeltianExplosiveBulletInterceptor:
				Modifiers.Add( ShipModifierType.ExplosiveBulletInterceptor );
				Modifiers.Add( ShipModifierType.HealthPenalty25 );
				break;
			case PilotModifierType.PeltianExplosiveMultigun:
				Modifiers.Add( ShipModifierType.ExplosiveMultigun );
				Modifiers.Add( ShipModifierType.HealthPenalty25 );
				break;
			case PilotModifierType.SkylaxianRange:
				Modifiers.Add( ShipModifierType.RangeBonus50 );
				break;
			case PilotModifierType.ThoraxianTerror:
				Modifiers.Add( ShipModifierType.AttackBonus50 );
				Modifiers.Add( ShipModifierType.ShotSpeedBonus75 );
				break;

			//Flagships
			case PilotModifierType.AcutianFlagshipSpeed:
				Modifiers.Add( ShipModifierType.SpeedBoost100 );
				break;
			case PilotModifierType.PeltianExplosiveFlagship:
				Modifiers.Add( ShipModifierType.ExplosiveHomingMissileWeak );
				Modifiers.Add( ShipModifierType.HealthPenalty25 );
				break;
			case PilotModifierType.EvuckTripleSniperBullet:
				Modifiers.Add( ShipModifierType.TripleSniperBullet );
				break;
			default:
				throw new Exception( "PilotModifierTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
		}

		//Basic data

		Name = Language.Current.GetValue( "PilotModifierType_Name_" + this.Type );
	}

	public void PreloadAllImages() {
	}
}
public static class ShipTypeExtensionMethods {
	/// <summary>
	/// Same pattern as the pilot modifier lookup: an index into ShipTypeData.Lookup by the enum's
	/// integer value.
	/// </summary>
	public static ShipTypeData GetData( this ShipType Type ) {
		return ShipTypeData.Lookup[ (int)Type ];
	}
}
public class ZenmevelEnumIndexedArray_ShipType<T> {
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_ShipType(ShipType Length) {
		internalArray = new T[(int)Length];
	}
	public T this[ ShipType key ] {
		get { return internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
public class ZenmevelEnumIndexedArray_ShipScale<T> {
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_ShipScale(ShipScale Length) {
		internalArray = new T[(int)Length];
	}
	public T this[ ShipScale key ] {
		get { return internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
public static class ShipScaleExtensionMethods {
	/// <summary>
	/// Returns an ever increasing mass, for measuring how big a metamap fleet is
	/// </summary>
	public static int GetMeltValue( this ShipScale Type ) {
		// Each step up doubles the weight: Small 1, Medium 2, Large 4, Giant 8; any other value
		// gives 0.
		switch ( Type ) {
			case ShipScale.Small: return 1;
			case ShipScale.Medium: return 2;
			case ShipScale.Large: return 4;
			case ShipScale.Giant: return 8;
			default: return 0;
		}
	}
}

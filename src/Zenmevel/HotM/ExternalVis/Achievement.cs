/*
 * Builds the achievement table at startup and records unlocks. Initialize walks every
 * AchievementType except None and builds each one. It keeps them all in the Achievements
 * dictionary but puts only valid ones in AllAchievements. It then fixes a display order and
 * asserts that every valid achievement appears in it. The constructor derives the expansion,
 * localized text and images from the enum name. ImmediatelyMarkComplete skips types already
 * recorded and otherwise calls MarkComplete, which records the type, plays a sound and, on a first
 * unlock, lists it in RecentlyUnlockedAchievements and posts a message.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
namespace Zenmevel.HotM.ExternalVis;
public class Achievement
{
	/// <summary>
	/// Keyed by type for every non-None type, including invalid ones, once Initialize has run.
	/// </summary>
	public static Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();
	public static List<Achievement> AllAchievements = new List<Achievement>();
	public static List<AchievementType> AchievementTypesInDisplayOrder = new List<AchievementType>();
	public readonly static List<Achievement> RecentlyUnlockedAchievements = new List<Achievement>();

	public AchievementType Type;
	public string Name = string.Empty;
	public string Description = string.Empty;
	public GameImage OnImage;
	public GameImage OffImage;
	public AchievementLevel Level;

	public bool IsToBeDisplayed = true;
	/// <summary>
	/// Cleared for names starting with "Unused"; such achievements stay in Achievements but are
	/// left out of AllAchievements.
	/// </summary>
	public bool IsValid = true;
	public Expansion AssociatedExpansion;

	public static void Initialize()
	{
		Achievements.Clear();
		AllAchievements.Clear();
		// Runs from None up to, but not including, the Length value; None itself is skipped.
		for (AchievementType type = AchievementType.None; type < AchievementType.Length; type++)
		{
			if (type == AchievementType.None)
				continue;
			Achievement achievement = new Achievement(type);
			Achievements[type] = achievement;
			if (!achievement.IsValid)
				continue;

			AllAchievements.Add(achievement);
		}

		AchievementTypesInDisplayOrder.Add( AchievementType.EasyStrategyDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.MediumStrategyDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.HardestStrategyDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.OPCombatDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.EasyCombatDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.NormalCombatDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.HardCombatDifficulty);
		AchievementTypesInDisplayOrder.Add( AchievementType.FullFederationWin);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithSkylaxiansAndorsPeltiansInFederation);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithAcutiansBurlustsThoraxianInFederations);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithNoMoreThan4PlanetsIntact);
		AchievementTypesInDisplayOrder.Add( AchievementType.AllOutposts);
		AchievementTypesInDisplayOrder.Add( AchievementType.PositiveInfluence);
		AchievementTypesInDisplayOrder.Add( AchievementType.NegativeInfluence);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinGameWithPirateEmpire);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Acutian);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Andor);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Boarine);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Burlust);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Evuck);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Peltian);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Skylaxian);
		AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Thoraxian);
		// Only valid achievements are checked; a missing one raises an assertion failure, but
		// initialization carries on.
		for ( int i = 0; i < AllAchievements.Count; i++ )
		{
			if ( ! AchievementTypesInDisplayOrder.Contains( AllAchievements[i].Type ) )
				ZenmevelDebugging.ProcessAssertionFailure( "Achievement::Initialize(): AchievementType." + AllAchievements[i].Type + " is not added to AchievementTypesInDisplayOrder!" );
		}
	}
	public Achievement( AchievementType Type )
	{
		this.Type = Type;
		string name = this.Type.ToString();
		// Returns early, so unused types get no name, description, image or expansion.
		if ( name.StartsWith( "Unused" ) )
		{
			this.IsValid = false;
			return;
		}

		// A name like "EXP2_Something" splits on '_' to "EXP2", strips "EXP" to "2" and casts to
		// expansion 2; names without the prefix keep the default AssociatedExpansion, and
		// non-numeric text after "EXP" makes Convert.ToInt32 throw.
		if ( name.StartsWith( "EXP" ) )
			this.AssociatedExpansion = (Expansion) Convert.ToInt32( name.Split( '_' )[0].Replace( "EXP", string.Empty ) );
		
		ExpansionsStatus expansionStatus = Game.Instance.GetExpansionStatus( this.AssociatedExpansion );
		
		string[] split = name.Split( '_' );
		string name2 = name;

		// Text comes from the keys "AchievementType_"+name and "AchievementType_"+name+"_Desc";
		// the 64-pixel images come from "Achievements/"+name+"_On" and "_Off".
		if ( expansionStatus == ExpansionsStatus.Installed )
		{
            string languageForName = name;

            this.Name = Language.Current.GetValue( "AchievementType_" + languageForName );
			this.Description = Language.Current.GetValue( "AchievementType_" + languageForName + "_Desc" );

            this.OnImage = Game.Instance.LoadImage( "Achievements/" + name2 + "_On", 64, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp, false );
            this.OffImage = Game.Instance.LoadImage( "Achievements/" + name2 + "_Off", 64, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp, false );
		}
		else
		{
			// Without the expansion installed, the raw enum name with a trailing "*" stands in as
			// the name, and the achievement is hidden.
			this.Name = name + "*";
			this.IsToBeDisplayed = false;
		}
	}
	private void MarkComplete()
	{
		//trial? get out of this now!
		if ( Game.Instance.IsTrialModeEffective )
			return;
		if ( World.Instance.GhostMode && ! Game.Instance.IsDeveloperMode )
			return;

		// Read before AddAchievement records the type, so the unlock message and the recent list
		// fire only for a type not seen before, while the sound plays either way.
		bool previouslyCompleted = Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( this.Type ); //don't make it too obvious that you're getting a new achievement...
		StatisticSet.AddAchievement( this.Type );

		Game.Instance.PlayRandomSound( SoundType.Interface, "Achievement1", "Achievement2", "Achievement3", "Achievement4", "Achievement5", "Achievement6" );

		if ( !previouslyCompleted )
		{
			RecentlyUnlockedAchievements.Add( this );
			ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "AchievementUnlocked" ) + this.Name, ColorMath.LightYellow );
		}
	}
	public static void ImmediatelyMarkComplete( AchievementType AchievementType )
	{
		// Repeats return here with no sound; a type absent from Achievements, such as None, or any
		// type before Initialize runs, makes the dictionary indexer throw.
		if ( Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( AchievementType ) )
			return;
		
		Achievements[AchievementType].MarkComplete();
	}
}

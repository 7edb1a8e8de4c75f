/*
 * Describes groups of special block types. Each group record holds a localized name and tooltip,
 * the SpecialBlockType values it covers, a prototype block that supplies its picture, and flags
 * for where its blocks may be placed, seeded, moved or used by AI. Initialize runs once. It first
 * fills Game.Instance.SpecialBlocks with a block for each type from Glass up to ordinal 49, then
 * builds each group. Every group constructor reads that table to pick its prototype, so the order
 * of these steps matters. Groups are then filed into puzzle, non-puzzle and non-puzzle AI lists
 * sorted by name. GetGroupForType maps a block type back to its group by searching the dictionary.
 */
using System;
using System.Collections.Generic;

public class SpecialBlockGroupData
{
	public GameImage Image
	{
		get
		{
			// An image loaded in the constructor wins. Otherwise the prototype animator's current
			// frame is used, and null is returned when neither exists.
			if (this.internalImage != null)
			{
				return this.internalImage;
			}
			if (this.Prototype != null && this.Prototype.MainAnimator != null && this.Prototype.MainAnimator.CurrentImage != null)
			{
				return this.Prototype.MainAnimator.CurrentImage;
			}
			return null;
		}
	}

	public SpecialBlockGroupData(SpecialBlockGroup Type)
	{
		this.Type = Type;
		if (this.Type == SpecialBlockGroup.Length)
		{
			return;
		}
		this.Name = Language.Current.GetValue(string.Concat("SBG_", this.Type));
		this.Tooltip = Language.Current.GetValue(string.Concat("SBG_", this.Type, "_ToolTip"));
		// If a SpecialBlockType member has the same name as the group, that type is added first
		// and becomes SpecialTypes[0], which picks the prototype. If no member matches, Enum.Parse
		// throws, the empty catch leaves SpecialTypes as it was, and the later cases can still add
		// types.
		try
		{
			SpecialBlockType specialBlockType = (SpecialBlockType)Enum.Parse(typeof(SpecialBlockType), this.Type.ToString());
			this.SpecialTypes.Add(specialBlockType);
		}
		catch
		{
		}
		// Eater is the only group that may be in a non-special column.
		switch (this.Type)
		{
			case SpecialBlockGroup.Eater:
			{
				this.CanBeInNonSpecialColumn = true;
				break;
			}
		}
		switch (this.Type)
		{
			// These groups are puzzle-only, so Initialize keeps them out of ListNonPuzzle and
			// ListNonPuzzleAI.
			case SpecialBlockGroup.Plastic:
			case SpecialBlockGroup.Sun:
			case SpecialBlockGroup.Moon:
			case SpecialBlockGroup.Metal:
			case SpecialBlockGroup.WallPassable:
			case SpecialBlockGroup.WallSolid:
			case SpecialBlockGroup.Apple:
			case SpecialBlockGroup.WaterBalloon:
			case SpecialBlockGroup.Sponge:
			case SpecialBlockGroup.AppleGolden:
			case SpecialBlockGroup.Cured:
			case SpecialBlockGroup.EmptyBlock:
			case SpecialBlockGroup.RandomBlock:
			{
				this.CanBeUsedInNonPuzzles = false;
				break;
			}
			// The six color variants are added after any type matched by name, so a name match, if
			// there is one, stays at SpecialTypes[0].
			case SpecialBlockGroup.ColorReactive:
			{
				this.SpecialTypes.Add(SpecialBlockType.Reactive1);
				this.SpecialTypes.Add(SpecialBlockType.Reactive2);
				this.SpecialTypes.Add(SpecialBlockType.Reactive3);
				this.SpecialTypes.Add(SpecialBlockType.Reactive4);
				this.SpecialTypes.Add(SpecialBlockType.Reactive5);
				this.SpecialTypes.Add(SpecialBlockType.Reactive6);
				break;
			}
			case SpecialBlockGroup.ColorBlocker:
			{
				this.SpecialTypes.Add(SpecialBlockType.ColorBlocker1);
				this.SpecialTypes.Add(SpecialBlockType.ColorBlocker2);
				this.SpecialTypes.Add(SpecialBlockType.ColorBlocker3);
				this.SpecialTypes.Add(SpecialBlockType.ColorBlocker4);
				this.SpecialTypes.Add(SpecialBlockType.ColorBlocker5);
				this.SpecialTypes.Add(SpecialBlockType.ColorBlocker6);
				break;
			}
			// These groups set CreateBlockAsNormal and load a fixed image here, which the Image
			// getter returns ahead of any prototype frame.
			case SpecialBlockGroup.DirectionLocked:
			{
				this.CreateBlockAsNormal = true;
				this.internalImage = Game.Instance.LoadImage("Misc/DirectionLockedBlock", true);
				break;
			}
			case SpecialBlockGroup.BoardedUp:
			{
				this.CreateBlockAsNormal = true;
				this.internalImage = Game.Instance.LoadImage("Misc/BoardedUpBlock", true);
				break;
			}
			// Eater also had CanBeInNonSpecialColumn set above. Both switches apply to it, because
			// the first one breaks out rather than returning.
			case SpecialBlockGroup.Eater:
			case SpecialBlockGroup.PitMonster:
			{
				this.CanBePlacedAtStart = false;
				break;
			}
			case SpecialBlockGroup.WaterFish:
			{
				this.CanBeUsedInNonPuzzles = false;
				this.CanBePlacedAtStart = false;
				break;
			}
			case SpecialBlockGroup.FlipperSmall:
			{
				this.SpecialTypes.Add(SpecialBlockType.FlipperSmall_Inverse);
				break;
			}
			case SpecialBlockGroup.EmissionStatue:
			{
				this.SpecialTypes.Add(SpecialBlockType.EmissionStatue_FlipX);
				break;
			}
			case SpecialBlockGroup.StoneLiving:
			{
				this.SpecialTypes.Add(SpecialBlockType.StoneLiving_FlipX);
				break;
			}
		}
		// Groups in the first set may not start on the bottom row and groups in the second set
		// may. A group in neither set keeps the default of true.
		switch (this.Type)
		{
			case SpecialBlockGroup.Glass:
			case SpecialBlockGroup.Stone:
			case SpecialBlockGroup.Eater:
			case SpecialBlockGroup.MetalGrille:
			case SpecialBlockGroup.MagnetBlue:
			case SpecialBlockGroup.MagnetRed:
			case SpecialBlockGroup.QuadRepeater:
			case SpecialBlockGroup.FlipperBig:
			case SpecialBlockGroup.FlipperSmall:
			case SpecialBlockGroup.ColorBlocker:
			case SpecialBlockGroup.PitMonster:
			case SpecialBlockGroup.WaterBalloon:
			case SpecialBlockGroup.Sick:
			case SpecialBlockGroup.Cured:
			case SpecialBlockGroup.StoneLiving:
			case SpecialBlockGroup.Inverter:
			case SpecialBlockGroup.Energizer:
			{
				this.CanBePlacedAtStartOnBottomRow = false;
				break;
			}
			case SpecialBlockGroup.Plastic:
			case SpecialBlockGroup.Tinder:
			case SpecialBlockGroup.Fire:
			case SpecialBlockGroup.Ice:
			case SpecialBlockGroup.Bubble:
			case SpecialBlockGroup.Charred:
			case SpecialBlockGroup.ColorReactive:
			case SpecialBlockGroup.Sun:
			case SpecialBlockGroup.Moon:
			case SpecialBlockGroup.Metal:
			case SpecialBlockGroup.Turnip:
			case SpecialBlockGroup.WallPassable:
			case SpecialBlockGroup.WallSolid:
			case SpecialBlockGroup.Apple:
			case SpecialBlockGroup.Crystalizer:
			case SpecialBlockGroup.EmissionStatue:
			case SpecialBlockGroup.WaterFish:
			case SpecialBlockGroup.Sponge:
			case SpecialBlockGroup.AppleGolden:
			{
				this.CanBePlacedAtStartOnBottomRow = true;
				break;
			}
		}
		// Copied from the start flag, since this constructor never sets CanSurviveOnBottomRow on
		// its own.
		this.CanSurviveOnBottomRow = this.CanBePlacedAtStartOnBottomRow;
		switch (this.Type)
		{
			case SpecialBlockGroup.Glass:
			case SpecialBlockGroup.Tinder:
			case SpecialBlockGroup.Bubble:
			case SpecialBlockGroup.Charred:
			case SpecialBlockGroup.Eater:
			case SpecialBlockGroup.DirectionLocked:
			case SpecialBlockGroup.QuadRepeater:
			case SpecialBlockGroup.EmissionStatue:
			case SpecialBlockGroup.Inverter:
			case SpecialBlockGroup.Energizer:
			case SpecialBlockGroup.BoardedUp:
			{
				this.IsAISupported = true;
				break;
			}
		}
		// Sun and Moon are flagged as really being color blocks.
		switch (this.Type)
		{
			case SpecialBlockGroup.Sun:
			case SpecialBlockGroup.Moon:
			{
				this.IsActuallyAColorBlock = true;
				break;
			}
		}
		switch (this.Type)
		{
			case SpecialBlockGroup.Tinder:
			case SpecialBlockGroup.Ice:
			case SpecialBlockGroup.Bubble:
			case SpecialBlockGroup.Turnip:
			case SpecialBlockGroup.Apple:
			case SpecialBlockGroup.AppleGolden:
			{
				this.FloatsInWater = true;
				break;
			}
		}
		switch (this.Type)
		{
			case SpecialBlockGroup.Eater:
			case SpecialBlockGroup.PitMonster:
			{
				this.CanMoveDuringInitialSetup = false;
				break;
			}
		}
		// These groups may not be seeded under water. Bubble is also the only group barred from
		// seeding whenever any water exists.
		switch (this.Type)
		{
			case SpecialBlockGroup.Tinder:
			case SpecialBlockGroup.Ice:
			case SpecialBlockGroup.Bubble:
			case SpecialBlockGroup.Turnip:
			case SpecialBlockGroup.Apple:
			case SpecialBlockGroup.WaterFish:
			case SpecialBlockGroup.Sponge:
			case SpecialBlockGroup.AppleGolden:
			{
				this.CanBeSeededUnderWater = false;
				break;
			}
		}
		switch (this.Type)
		{
			case SpecialBlockGroup.Bubble:
			{
				this.CanBeSeededWhenThereIsAnyWaterAtAll = false;
				break;
			}
		}
		// The prototype is taken from the table Initialize filled beforehand, keyed by the first
		// type. A group with no types keeps a null Prototype, so without a loaded image its Image
		// is null.
		if (this.SpecialTypes.Count > 0)
		{
			this.Prototype = Game.Instance.SpecialBlocks[this.SpecialTypes[0]];
		}
	}

	public static SpecialBlockGroup? GetGroupForType(SpecialBlockType Type)
	{
		// Returns the first group whose SpecialTypes contains the type. Dictionary enumeration
		// order is unspecified, so a type listed in two groups could map to either one. The result
		// is null before Initialize or when no group covers the type.
		foreach (SpecialBlockGroupData value in SpecialBlockGroupData.Dictionary.Values)
		{
			if (!value.SpecialTypes.Contains(Type))
			{
				continue;
			}
			return new SpecialBlockGroup?(value.Type);
		}
		return null;
	}

	public static SpecialBlockGroupData GetGroupDataForType(SpecialBlockType Type)
	{
		SpecialBlockGroup? groupForType = SpecialBlockGroupData.GetGroupForType(Type);
		if (!groupForType.HasValue)
		{
			return null;
		}
		// The key came from this same dictionary's values, so the lookup finds it.
		return SpecialBlockGroupData.Dictionary[groupForType.Value];
	}

	public static void Initialize()
	{
		if (SpecialBlockGroupData.HasInitialized)
		{
			return;
		}
		SpecialBlockGroupData.HasInitialized = true;
		// Creates and stores a block for each type ordinal from Glass up to 49. This must come
		// before the group constructors, which read these blocks as prototypes.
		for (SpecialBlockType j = SpecialBlockType.Glass; (int)j < 50; j++)
		{
			SpecialBlock specialBlock = new SpecialBlock(j);
			Game.Instance.SpecialBlocks[specialBlock.Type] = specialBlock;
		}
		for (SpecialBlockGroup i = SpecialBlockGroup.Glass; i < SpecialBlockGroup.Length; i++)
		{
			SpecialBlockGroupData specialBlockGroupDatum = new SpecialBlockGroupData(i);
			// AI support only counts for groups that can also be used outside puzzles. Every
			// group, including the puzzle-only ones, goes into ListPuzzle.
			if (specialBlockGroupDatum.CanBeUsedInNonPuzzles)
			{
				SpecialBlockGroupData.ListNonPuzzle.Add(specialBlockGroupDatum);
				if (specialBlockGroupDatum.IsAISupported)
				{
					SpecialBlockGroupData.ListNonPuzzleAI.Add(specialBlockGroupDatum);
				}
			}
			SpecialBlockGroupData.ListPuzzle.Add(specialBlockGroupDatum);
			SpecialBlockGroupData.Dictionary[specialBlockGroupDatum.Type] = specialBlockGroupDatum;
		}
		SpecialBlockGroupData.SortListOfSpecialBlocks(SpecialBlockGroupData.ListNonPuzzle);
		SpecialBlockGroupData.SortListOfSpecialBlocks(SpecialBlockGroupData.ListNonPuzzleAI);
		SpecialBlockGroupData.SortListOfSpecialBlocks(SpecialBlockGroupData.ListPuzzle);
		// Filled after sorting, so ListGroupNonPuzzle follows the name order of ListNonPuzzle.
		foreach (SpecialBlockGroupData specialBlockGroupDatum1 in SpecialBlockGroupData.ListNonPuzzle)
		{
			SpecialBlockGroupData.ListGroupNonPuzzle.Add(specialBlockGroupDatum1.Type);
		}
		// Creates a second, separate set of blocks for the same ordinals and stores each one at
		// its ordinal index, apart from the ones in Game.Instance.SpecialBlocks.
		for (SpecialBlockType k = SpecialBlockType.Glass; (int)k < 50; k++)
		{
			SpecialBlockGroupData.SpecialBlockFloorModels[(int)k] = new SpecialBlock(k);
		}
	}

	private static void SortListOfSpecialBlocks(List<SpecialBlockGroupData> ListToSort)
	{
		// Unlike the other data classes, groups are sorted only by a culture-sensitive comparison
		// of the localized Name, so the list order can change with language.
		ListToSort.Sort((SpecialBlockGroupData s1, SpecialBlockGroupData s2) => s1.Name.CompareTo(s2.Name));
	}

	public static List<SpecialBlockGroupData> ListPuzzle = new List<SpecialBlockGroupData>();

	public static List<SpecialBlockGroupData> ListNonPuzzle = new List<SpecialBlockGroupData>();

	public static List<SpecialBlockGroupData> ListNonPuzzleAI = new List<SpecialBlockGroupData>();

	public static List<SpecialBlockGroup> ListGroupNonPuzzle = new List<SpecialBlockGroup>();

	public static Dictionary<SpecialBlockGroup, SpecialBlockGroupData> Dictionary = new Dictionary<SpecialBlockGroup, SpecialBlockGroupData>();

	private static bool HasInitialized;

	/// <summary>
	/// Sized 50 to match the type ordinals below 50 that Initialize fills.
	/// </summary>
	public static readonly SpecialBlock[] SpecialBlockFloorModels = new SpecialBlock[50];

	public SpecialBlock Prototype;

	private GameImage internalImage;

	public string Name = "";

	public string Tooltip = "";

	public SpecialBlockGroup Type = SpecialBlockGroup.Length;

	public bool CanBeUsedInNonPuzzles = true;

	public bool CreateBlockAsNormal;

	public bool CanBePlacedAtStart = true;

	public bool CanBePlacedAtStartOnBottomRow = true;

	public bool IsAISupported;

	public bool IsActuallyAColorBlock;

	public bool CanBeInNonSpecialColumn;

	public bool FloatsInWater;

	public bool CanMoveDuringInitialSetup = true;

	public bool CanBeSeededUnderWater = true;

	public bool CanBeSeededWhenThereIsAnyWaterAtAll = true;

	public bool CanSurviveOnBottomRow = true;

	/// <summary>
	/// The first entry picks the Prototype, and GetGroupForType searches these lists to map a type
	/// back to its group.
	/// </summary>
	public List<SpecialBlockType> SpecialTypes = new List<SpecialBlockType>();
}

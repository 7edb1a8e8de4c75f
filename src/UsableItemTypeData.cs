/*
 * Builds, once, the metadata for every usable item type and the concrete item definitions behind
 * each type, and publishes them through static dictionaries and lists. Initialize creates one
 * record per type in enum order. It then sorts the record lists with the two placement types first
 * and the rest by name, and derives the type lists from the sorted records so both share one
 * order. The query and icon helpers read these collections, so Initialize must run before them.
 */
using System.Collections.Generic;
using System;

public class UsableItemTypeData
{
    public const int FIRST_SPECIAL_ITEM_ORDINAL = 3;

    /// <summary>
    /// Keyed by type, with an entry for every type from PlaceColorBlock up to Length.
    /// </summary>
    public static Dictionary<UsableItemType, UsableItemTypeData> TypeDataDictionary = new Dictionary<UsableItemType, UsableItemTypeData>();

    /// <summary>
    /// Holds one shared definition per basic targeted non-co-op type; co-op types go to the
    /// dictionary below instead.
    /// </summary>
    public static Dictionary<UsableItemType, BasicTargetedUsableItemDefinition> BasicTargetedDictionary = new Dictionary<UsableItemType, BasicTargetedUsableItemDefinition>();
    public static Dictionary<UsableItemType, BasicTargetedUsableItemDefinition> CoOpTargetedDictionary = new Dictionary<UsableItemType, BasicTargetedUsableItemDefinition>();

    /// <summary>
    /// Each color has two placement definitions: the one built with false goes here, and the one
    /// built with true goes in the bidirectional dictionary.
    /// </summary>
    public static Dictionary<BlockColor, PlaceColorBlockUsableItemDefinition> BlockColorDictionary = new Dictionary<BlockColor, PlaceColorBlockUsableItemDefinition>();
    public static Dictionary<BlockColor, PlaceColorBlockUsableItemDefinition> BidirectionalBlockColorDictionary = new Dictionary<BlockColor, PlaceColorBlockUsableItemDefinition>();
    public static Dictionary<SpecialBlockType, PlaceSpecialBlockUsableItemDefinition> SpecialBlockDictionary = new Dictionary<SpecialBlockType, PlaceSpecialBlockUsableItemDefinition>();

    public static List<UsableItemDefinition> FullDefinitionList = new List<UsableItemDefinition>();
    public static List<UsableItemDefinition> NonCoOpDefinitionList = new List<UsableItemDefinition>();
    public static List<UsableItemDefinition> CoOpDefinitionList = new List<UsableItemDefinition>();

    public static List<UsableItemType> FullTypeList = new List<UsableItemType>();
    /// <summary>
    /// NonPuzzle lists leave out types whose CanBeUsedInNonPuzzles is false. The AI lists are the
    /// subset of those that also support AI.
    /// </summary>
    public static List<UsableItemType> NonPuzzleTypeList = new List<UsableItemType>();
    public static List<UsableItemType> AINonPuzzleTypeList = new List<UsableItemType>();

    public static List<UsableItemTypeData> FullDataList = new List<UsableItemTypeData>();
    public static List<UsableItemTypeData> NonPuzzleDataList = new List<UsableItemTypeData>();
    public static List<UsableItemTypeData> AINonPuzzleDataList = new List<UsableItemTypeData>();


    private static bool HasInitialized = false;

    public string Name = "";
    public string Tooltip = "";
    public UsableItemType Type = UsableItemType.Length;
    /// <summary>
    /// The enum name with any "CoOp_" prefix removed, used to build localization keys.
    /// </summary>
    public string TypeStringUsed = "";

    public bool IsAISupported = true;
    public bool IsUsedInItemSurvival = false;
    public bool IsBasicTargeted = true;
    public bool CanBeUsedInNonPuzzles = true;
    public bool IsCoOpItem = false;

    /// <summary>
    /// The primary sort key: 0 puts the two placement types ahead of all others, which get 1.
    /// </summary>
    public int OrderIndex = 0;

    public List<UsableItemDefinition> Definitions = new List<UsableItemDefinition>();

    public UsableItemTypeData(UsableItemType Type)
    {
        this.Type = Type;
        if (this.Type == UsableItemType.Length) return;

        TypeStringUsed = this.Type.ToString();

        // Co-op types reuse the plain type's "UIT_" keys. A type named CoOp_X reads UIT_X with the
        // localized co-op label in front, and its tooltip ends with the shared co-op note after a
        // blank line. Substring(5) drops exactly the five characters of "CoOp_".
        if (TypeStringUsed.StartsWith("CoOp_"))
        {
            IsCoOpItem = true;
            TypeStringUsed = TypeStringUsed.Substring(5);
            Name = Language.Current.GetValue("ItemCoOp") + " " + Language.Current.GetValue("UIT_" + TypeStringUsed);
            Tooltip = Language.Current.GetValue("ItemCoOp") + " " + Language.Current.GetValue("UIT_" + TypeStringUsed + "_ToolTip") + Environment.NewLine + Environment.NewLine + Language.Current.GetValue("ItemCoOp_Tooltip");
        }
        else
        {
            Name = Language.Current.GetValue("UIT_" + TypeStringUsed);
            Tooltip = Language.Current.GetValue("UIT_" + TypeStringUsed + "_ToolTip");
        }

        switch (Type)
        {
            // Placement types hold many definitions instead of one targeted definition, so
            // Initialize handles them separately.
            case UsableItemType.PlaceColorBlock:
            case UsableItemType.PlaceSpecialBlock:
                IsBasicTargeted = false;
                OrderIndex = 0; //special, put it up at top
                break;
            default:
                OrderIndex = 1;
                break;
        };

        switch (Type)
        {
            case UsableItemType.CanOBeans:
            case UsableItemType.Crystal:
            case UsableItemType.QuakeHammer:
            case UsableItemType.Lightning:
            case UsableItemType.QuestionMark:
            case UsableItemType.HugeBoulder:
            case UsableItemType.Rainbow:
            case UsableItemType.Flood:
            case UsableItemType.Turnipalooza:
            case UsableItemType.ColorPopper:
            case UsableItemType.RunningShoes:
                IsUsedInItemSurvival = true;
                break;
            // SafetyPin stays in the full lists but is left out of the non-puzzle and AI lists.
            case UsableItemType.SafetyPin:
                CanBeUsedInNonPuzzles = false;
                break;
        };

        // These flags are set after the switches, so for co-op types they override anything the
        // switches set.
        if (IsCoOpItem)
        {
            CanBeUsedInNonPuzzles = false;
            IsUsedInItemSurvival = false;
            IsAISupported = false;
        }

        //One thing to keep in mind here about the AI: If an AI should *not* use the item, then
        // BasicTargetedUsableItemDefinition.CanUse should return false for it.
    }

    public static void Initialize()
    {
        // Later calls return at once, so the static collections are never filled twice.
        if (HasInitialized) return;
        HasInitialized = true;

        UsableItemTypeData Data;

        for (UsableItemType Type = UsableItemType.PlaceColorBlock; Type < UsableItemType.Length; Type++)
        {
            Data = new UsableItemTypeData(Type);
            FullDataList.Add(Data);
            TypeDataDictionary[Type] = Data;

            // The AI list is nested inside the non-puzzle check, so AI support alone does not add
            // a type.
            if (Data.CanBeUsedInNonPuzzles)
            {
                NonPuzzleDataList.Add(Data);
                if (Data.IsAISupported) AINonPuzzleDataList.Add(Data);
            }

            //Add specific definitions for each type
            if (Data.IsBasicTargeted)
            {
                // This one definition serves every use of its type.
                BasicTargetedUsableItemDefinition BTDef = new BasicTargetedUsableItemDefinition(Type);
                AddToList(BTDef, Data);
                //Because they all just delegate back to us (and lower the work and space that we have to do),
                //  we just make one instance per type variant
                if (Data.IsCoOpItem) CoOpTargetedDictionary[Type] = BTDef;
                else BasicTargetedDictionary[Type] = BTDef;
            }
            else
            {
                switch (Type)
                {
                    case UsableItemType.PlaceColorBlock:
                        // Each color yields two definitions, first false and then true, and both
                        // go into this type's Definitions. PlaceColorBlock therefore holds twice
                        // as many definitions as AllColors has colors.
                        foreach (BlockColor Color in BlockColor.AllColors)
                        {
                            PlaceColorBlockUsableItemDefinition Def = new PlaceColorBlockUsableItemDefinition(Color, false);
                            AddToList(Def, Data);
                            BlockColorDictionary[Color] = Def; //Needed for injection into the editor stuff

                            Def = new PlaceColorBlockUsableItemDefinition(Color, true);
                            AddToList(Def, Data);
                            BidirectionalBlockColorDictionary[Color] = Def; //Needed for injection into the editor stuff
                        }
                        break;
                    case UsableItemType.PlaceSpecialBlock:
                        // One definition for each special type from Glass up to Length.
                        for (SpecialBlockType Special = SpecialBlockType.Glass;
                            Special < SpecialBlockType.Length; Special++)
                        {
                            PlaceSpecialBlockUsableItemDefinition Def = new PlaceSpecialBlockUsableItemDefinition(Special);
                            AddToList(Def, Data);
                            SpecialBlockDictionary[Special] = Def; //Needed for injection into the editor stuff 
                        }
                        break;
                }
            }
        }

        // Sorting happens before the type lists are built so that they follow the same order as
        // the data lists.
        SortListOfUsableItemTypes(FullDataList);
        SortListOfUsableItemTypes(NonPuzzleDataList);
        SortListOfUsableItemTypes(AINonPuzzleDataList);

        foreach (UsableItemTypeData Item in FullDataList)
            FullTypeList.Add(Item.Type);
        foreach (UsableItemTypeData Item in NonPuzzleDataList)
            NonPuzzleTypeList.Add(Item.Type);
        foreach (UsableItemTypeData Item in AINonPuzzleDataList)
            AINonPuzzleTypeList.Add(Item.Type);
    }

    /// <summary>
    /// Routes a definition by its own IsCoopItem flag into the co-op or non-co-op list. Every
    /// definition also goes into the full list and into the owning type's Definitions.
    /// </summary>
    public static void AddToList(UsableItemDefinition Definition, UsableItemTypeData Data)
    {
        if (Definition.IsCoopItem)
            CoOpDefinitionList.Add(Definition);
        else
            NonCoOpDefinitionList.Add(Definition);
        FullDefinitionList.Add(Definition);
        Data.Definitions.Add(Definition);
    }

    /// <summary>
    /// Compares OrderIndex first and falls back to Name using string.CompareTo, which is
    /// culture-sensitive. So any type with index 0 comes before every type with index 1, whatever
    /// their names.
    /// </summary>
    private static void SortListOfUsableItemTypes(List<UsableItemTypeData> ListToSort)
    {
        //Sort by name, but putting special types at the top!
        ListToSort.Sort(delegate(UsableItemTypeData s1, UsableItemTypeData s2)
        {
            int IndexComparison = s1.OrderIndex.CompareTo(s2.OrderIndex);
            if (IndexComparison != 0) return IndexComparison;
            else
                return s1.Name.CompareTo(s2.Name);
        });
    }

    #region AllowedDefinitionsByType
    /// <summary>
    /// One result buffer is shared by every call. Each call clears and refills it, so a caller that
    /// keeps the returned list sees it change on the next call.
    /// </summary>
    private static readonly List<UsableItemDefinition> result_GetAllowedDefinitionsForAllowedTypes = new List<UsableItemDefinition>();
    /// <summary>
    /// Only types in the non-puzzle lists are considered, so co-op types and SafetyPin are never
    /// returned. In item survival mode AllowedTypes is ignored, and each type flagged
    /// IsUsedInItemSurvival adds all its definitions. Otherwise a type adds its definitions only
    /// when it is listed in AllowedTypes. Definitions come out in sorted type order.
    /// </summary>
    public static List<UsableItemDefinition> GetAllowedDefinitionsForAllowedTypes(List<UsableItemType> AllowedTypes,
                                                                                  bool IsItemSurvival, bool UseAILists)
    {
        result_GetAllowedDefinitionsForAllowedTypes.Clear();

        List<UsableItemTypeData> TypeList = UseAILists ? AINonPuzzleDataList : NonPuzzleDataList;

        UsableItemDefinition Def;

        foreach (UsableItemTypeData Type in TypeList)
        {
            if (IsItemSurvival)
            {
                if (Type.IsUsedInItemSurvival)
                {
                    foreach (UsableItemDefinition Definition in Type.Definitions)
                    {
                        Def = Definition;
                        result_GetAllowedDefinitionsForAllowedTypes.Add(Def);
                    }
                }
            }
            else
            {
                if (AllowedTypes.Contains(Type.Type))
                {
                    foreach (UsableItemDefinition Definition in Type.Definitions)
                    {
                        Def = Definition;
                        result_GetAllowedDefinitionsForAllowedTypes.Add(Def);
                    }
                }
            }
        }
        return result_GetAllowedDefinitionsForAllowedTypes;
    }
    #endregion

    #region Icon
    /// <summary>
    /// Lazy cache of each type's icon and overlay text, indexed by type ordinal minus one and sized
    /// to match.
    /// </summary>
    private static readonly PairC<GameImage, string>[] imagesByType = new PairC<GameImage, string>[(int)UsableItemType.Length - 1];
    public static PairC<GameImage, string> GetImageAndOverlayForType(UsableItemType ItemType)
    {
        if (ItemType == UsableItemType.Length) return null;

        // The first request for a type fills its slot, and later requests return the same pair.
        // The TypeDataDictionary lookup needs Initialize to have run.
        if (imagesByType[(int)ItemType - 1] == null)
        {
            UsableItemTypeData Data = TypeDataDictionary[ItemType];
            // Basic targeted types reuse their first definition's image and overlay. Other types
            // load the image "Items/Type_<type name>" with no overlay.
            if (Data.IsBasicTargeted && Data.Definitions.Count > 0)
                imagesByType[(int)ItemType - 1] = new PairC<GameImage, string>(Data.Definitions[0].Image, Data.Definitions[0].ImageOverlayText);
            else
                imagesByType[(int)ItemType - 1] = new PairC<GameImage, string>(
                                                    Game.Instance.LoadImage("Items/Type_" + ItemType.ToString(), true),
                                                    "");
        }
        return imagesByType[(int)ItemType - 1];
    }
    #endregion
}

/*
 * Builds one localized record per block-clearing method and indexes it in shared static
 * collections. Initialize fills them once, in enum order, and any later call returns at once, so
 * it must run before the dictionary or lists are read.
 */
using System.Collections.Generic;

public class BlockClearingMethodData
{
    public const int NUMBER_OF_CLEAR_METHODS_INELIGIBLE_FOR_EDITOR = 2;

    public static Dictionary<BlockClearingMethod, BlockClearingMethodData> Dictionary = new Dictionary<BlockClearingMethod, BlockClearingMethodData>();
    public static List<BlockClearingMethodData> FullDataList = new List<BlockClearingMethodData>();
    public static List<BlockClearingMethodData> EligibleForObjectivesDataList = new List<BlockClearingMethodData>();

    private static bool HasInitialized = false;

    public string Name = "";
    public string Tooltip = "";
    public BlockClearingMethod Type = BlockClearingMethod.Length;

    public bool IsEligibleForUseInObjective = true;

    /// <summary>
    /// The Length sentinel returns early, so it keeps an empty Name and Tooltip and stays
    /// objective-eligible. Real methods look up the keys "BCM_&lt;name&gt;" and
    /// "BCM_&lt;name&gt;_ToolTip".
    /// </summary>
    public BlockClearingMethodData(BlockClearingMethod Type)
    {
        this.Type = Type;
        if (this.Type == BlockClearingMethod.Length) return;

        Name = Language.Current.GetValue("BCM_" + this.Type);
        Tooltip = Language.Current.GetValue("BCM_" + this.Type + "_ToolTip");

        switch (Type)
        {
            // These two methods stay in FullDataList and Dictionary but are left out of
            // EligibleForObjectivesDataList.
            case BlockClearingMethod.DeCharring:
            case BlockClearingMethod.AboveBoardInZen:
                IsEligibleForUseInObjective = false;
                break;
        };
    }

    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;

        BlockClearingMethodData Data;
        for (BlockClearingMethod Type = BlockClearingMethod.Chain;
            Type < BlockClearingMethod.Length; Type++)
        {
            Data = new BlockClearingMethodData(Type);
            Dictionary[Type] = Data;
            FullDataList.Add(Data);
            if (Data.IsEligibleForUseInObjective) EligibleForObjectivesDataList.Add(Data);
        }
    }
}

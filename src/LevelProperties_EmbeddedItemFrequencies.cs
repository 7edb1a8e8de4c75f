/*
 * Lets the user edit one integer frequency for each entry of
 * UsableItemTypeData.NonCoOpDefinitionList on the current game board. SubclassInit creates one
 * textbox per entry, stores it in FrequencyTextboxes at the entry's list index and lays the
 * textboxes out in three columns. SubclassPreShow loads the board's EmbeddedItemFrequencies into
 * them, and Save writes them back by the same index. Each textbox accepts values from 0 up to 1000
 * minus the sum of the other textboxes.
 */
using UnityEngine;

public class LevelProperties_EmbeddedItemFrequencies : AbstractZenmevelWindow
{
    public static LevelProperties_EmbeddedItemFrequencies Instance = new LevelProperties_EmbeddedItemFrequencies();

    private LevelProperties_EmbeddedItemFrequencies()
    {
    }

    #region SubclassMethods

	/// <summary>
	/// Indexed the same way as NonCoOpDefinitionList, and filled in SubclassInit before
	/// SubclassPreShow, Save or the maximum-value check read from it.
	/// </summary>
	private ZenmevelTextbox[] FrequencyTextboxes = null;

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("LevelProperties_EmbeddedItemFrequencies");
		CountsAsMainMenuWindow = false;

		SetSize(760, 550);

		// Content height grows with the number of rows: 10 definitions give 50 + (10 / 3 + 1) * 34
		// = 186.
		BeginVerticallyScrollableArea(0, 25, 750, 350, 50 + ((UsableItemTypeData.NonCoOpDefinitionList.Count / 3 + 1) * 34));


		FrequencyTextboxes = new ZenmevelTextbox[UsableItemTypeData.NonCoOpDefinitionList.Count];

		int items_per_row = UsableItemTypeData.NonCoOpDefinitionList.Count / 3;

		UsableItemDefinition Definition;

		int EndIndex = items_per_row;

		int EndIndex2 = items_per_row;

		int EndIndex3 = items_per_row;
		// The remainder of Count / 3 goes to the first columns, so 10 entries give columns of 4, 3
		// and 3, and 11 entries give 4, 4 and 3. The three loops together therefore cover every
		// index exactly once.
		if (UsableItemTypeData.NonCoOpDefinitionList.Count % 3 > 0)
			EndIndex++;

		if (UsableItemTypeData.NonCoOpDefinitionList.Count % 3 > 1)
			EndIndex2++;

		int i = 0;
		for(i = 0; i < EndIndex; i++)
        {
			Definition = UsableItemTypeData.NonCoOpDefinitionList[i];
			AddEmbeddedItemFrequencyControl(Definition, i);
        }

		EndLayoutColumnAndStartAnother();
		// An empty label placed in its own column acts as a gap between the item columns.
		AddLabel(20, 20, "");
		EndLayoutColumnAndStartAnother();

		// i carries on from where the first column stopped, so each loop bound is a running total.
		for (; i < EndIndex2 + EndIndex; i++)
		{
			Definition = UsableItemTypeData.NonCoOpDefinitionList[i];
			AddEmbeddedItemFrequencyControl(Definition, i);
		}

		EndLayoutColumnAndStartAnother();
		AddLabel(20, 20, "");
		EndLayoutColumnAndStartAnother();

		for (; i < EndIndex3 + EndIndex2 + EndIndex; i++)
		{
			Definition = UsableItemTypeData.NonCoOpDefinitionList[i];
			AddEmbeddedItemFrequencyControl(Definition, i);
		}

		EndVerticallyScrollableArea();

		AddLabel(20, 20, "");
		BeginRow();
		AddLabel(300, 40, Language.Current.GetValue("LevelProperties_EmbeddedItemFrequencies_ToolTip"));
		AddLabel(300, 40, Language.Current.GetValue("LevelProperties_EmbeddedItemFrequencies_ToolTip2"));
		EndRow();
		AddLabel(20, 20, "");

		AddButton(280, 26, Language.Current.GetValue("LevelProperties_ClearEmbeddedItemFrequencies"), _ =>
		{
			// A null array is shown by SubclassPreShow as all zeros.
			Game.Instance.CurrentGameBoard.EmbeddedItemFrequencies = null;
			ZenmevelGUIManager.Instance.HideAllWindows();
		});
		BeginRow();
		AddButton(70, 26, Language.Current.GetValue("Back"), _ => { ZenmevelGUIManager.Instance.HideAllWindows(); });
		AddButton(70, 26, Language.Current.GetValue("Save"), _ =>
		{
			// The array is created only on the first save; after that, the existing array is
			// overwritten in place.
			if (Game.Instance.CurrentGameBoard.EmbeddedItemFrequencies == null)
				Game.Instance.CurrentGameBoard.EmbeddedItemFrequencies = new int[UsableItemTypeData.NonCoOpDefinitionList.Count];

			ZenmevelTextbox Textbox;
			int Setting;
			for (int j = 0; j < UsableItemTypeData.NonCoOpDefinitionList.Count; j++)
            {
				Textbox = FrequencyTextboxes[j];
				// Convert.ToInt32 parses the text; AddEmbeddedItemFrequencyControl gave every
				// textbox integer validation.
				Setting = System.Convert.ToInt32(Textbox.GetText());
				Game.Instance.CurrentGameBoard.EmbeddedItemFrequencies[j] = Setting;
			}
			ZenmevelGUIManager.Instance.HideAllWindows();
		});
		EndRow();

        CenterWindow();
    }

	/// <summary>
	/// Adds one row with the definition's name and a textbox at Index that starts at "0" and is
	/// limited to integers between 0 and GetMaxValueForTextbox.
	/// </summary>
	private void AddEmbeddedItemFrequencyControl(UsableItemDefinition Definition, int Index)
	{
		BeginRow();
		AddLabel(170, 32, Definition.Name);
		FrequencyTextboxes[Index] = AddTextbox(50, 26, "0");
		FrequencyTextboxes[Index].ValidationType = ZenmevelTextboxValidationType.INTEGER;
		FrequencyTextboxes[Index].MinimumValueDelegate = delegate (ZenmevelTextbox control){ return 0; };
		FrequencyTextboxes[Index].MaximumValueDelegate =  GetMaxValueForTextbox;
		EndRow();
	}

    protected override void SubclassPreShow()
    {
		// With no board there is nothing to load, so the textboxes keep their current text.
		if (Game.Instance.CurrentGameBoard == null)
			return;
		ZenmevelTextbox Textbox;
		for (int i = 0; i < UsableItemTypeData.NonCoOpDefinitionList.Count; i++)
		{
			Textbox = FrequencyTextboxes[i];
			if (Game.Instance.CurrentGameBoard.EmbeddedItemFrequencies == null)
				Textbox.SetText("0");
			else
				Textbox.SetText(Game.Instance.CurrentGameBoard.EmbeddedItemFrequencies[i].ToString());
		}
	}

	/// <summary>
	/// Adds up every other textbox and returns what is left of 1000, so the values of all textboxes
	/// together can't go past 1000. For example, if the others hold 300 and 450, this one may go up
	/// to 250.
	/// </summary>
	private int GetMaxValueForTextbox(ZenmevelTextbox control)
	{
		int AxisTotal = 0;

		for (int i = 0; i < FrequencyTextboxes.Length; i++)
		{
			ZenmevelTextbox Textbox = FrequencyTextboxes[i];
			if (Textbox == control)
			{
				continue;
			}
			AxisTotal += System.Convert.ToInt32(Textbox.GetText());
		}

		return 1000 - AxisTotal;
	}

	#endregion
}

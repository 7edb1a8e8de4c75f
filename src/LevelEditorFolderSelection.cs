/*
 * Window listing the level-set folders for the level editor; choosing one opens that set in
 * LevelEditorMenu. The list is rebuilt from GameLevelSet each time the window is about to show.
 */
using UnityEngine;

public class LevelEditorFolderSelection : AbstractZenmevelWindow
{
	public static LevelEditorFolderSelection Instance = new LevelEditorFolderSelection();

	private const int minimumButtonWidth = 10;
	private const int maximumButtonWidth = 500;

	private ZenmevelButtonSet<GameLevelSet> levelSetSelect = null;
	private LevelEditorFolderSelection()
	{
		AllowsSettingsButton = true;
	}
	protected override void SubclassInit()
	{
		ToolbarText = Language.Current.GetValue("LevelEditor");

		AddButton( 100, 26, Language.Current.GetValue("Back"),
										  delegate
										  {
											ZenmevelGUIManager.Instance.HideAllWindows();
											ZenmevelGUIManager.Instance.ShowWindow(EditorsMenu.Instance);
										  });

		AddLabel(100, 20, "");
		// A click, whether single, double or right, hides all windows and opens the editor for
		// that set. Each entry's label comes from the set's folder name via
		// Configuration.GetLevelSetName.
		levelSetSelect =
			AddButtonSet<GameLevelSet>(400, 468, 26, null,
			(GameLevelSet item, bool IsDoubleClick, bool IsRightClick) =>
			{
			  ZenmevelGUIManager.Instance.HideAllWindows();
			LevelEditorMenu.Instance.Show(item);
		},(GameLevelSet item) =>
				{
				return ZenmevelGUIManager.Instance.GetNextFreeGUIContent(Configuration.GetLevelSetName(item.LevelSetFolder));
		});


		SetFromControls();
		this.CenterWindow();
}

	/// <summary>
	/// Resets the level-set list before loading it, so folders added since the last visit appear.
	/// </summary>
	protected override void SubclassPreShow()
	{
		GameLevelSet.ResetLevelSetList();
		levelSetSelect.SetItems(GameLevelSet.LevelSetListFull);
	}
}

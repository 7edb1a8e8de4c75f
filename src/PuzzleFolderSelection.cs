/*
 * A singleton window that lists the puzzle level sets as buttons. Init adds a Back button that
 * returns to the single-player menu, and a button set labelled from each set's folder name. A
 * click on any item hides all windows and opens the puzzle menu for that set. Before each showing,
 * the level set list is reset and reloaded into the button set.
 */
using UnityEngine;

public class PuzzleFolderSelection : AbstractZenmevelWindow
{
  public static PuzzleFolderSelection Instance = new PuzzleFolderSelection();

  private ZenmevelButtonSet<GameLevelSet> levelSetSelect = null;

  private const int minimumButtonWidth = 10;

  private const int maximumButtonWidth = 280;

  private PuzzleFolderSelection()
  {
    this.AllowsSettingsButton = true;
  }

  protected override void SubclassInit()
  {
    this.ToolbarText = Language.Current.GetValue("SinglePlayer_Puzzles");

    this.AddButton(100, 26, Language.Current.GetValue("Back"), delegate
    {
      ZenmevelGUIManager.Instance.HideAllWindows();
      ZenmevelGUIManager.Instance.ShowWindow(SinglePlayerMenu.Instance);
    }
    );

    this.AddLabel(100, 20, "");

    // Double-click and right-click flags are ignored, so any click opens the chosen set.
    this.levelSetSelect = this.AddButtonSet<GameLevelSet>(400, 520, 26, null, delegate(GameLevelSet item, bool IsDoubleClick, bool IsRightClick)
    {
      ZenmevelGUIManager.Instance.HideAllWindows();
      PuzzleMenu.Instance.Show(item);
    }
    , (GameLevelSet item) => ZenmevelGUIManager.Instance.GetNextFreeGUIContent(Configuration.GetLevelSetName(item.LevelSetFolder)));

    this.SetFromControls();
    this.CenterWindow();
  }


  protected override void SubclassPreShow()
  {
    // The list is reset before the button set reads LevelSetListDisplay, so each showing reflects
    // the current sets.
    GameLevelSet.ResetLevelSetList();
    this.levelSetSelect.SetItems(GameLevelSet.LevelSetListDisplay);
  }

}

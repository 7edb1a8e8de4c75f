/*
 * A single editor window that lists the levels of one level set and opens them for editing. Show
 * stores the set, then SubclassPreShow reloads it and fills the button list with display names.
 * "New" clears the game and builds a blank 12 by 12 board with an unused numeric name. Clicking a
 * name loads that level's file. Either path starts the game running and swaps this window for the
 * palette. Hovering a name loads a preview board for the tooltip. Only opening a level from the
 * list records the set that ShowUsingLevelSetLastUsedToActuallyOpenEditor returns to later.
 */
using UnityEngine;

public class LevelEditorMenu : AbstractZenmevelWindow
{
    public static LevelEditorMenu Instance = new LevelEditorMenu();

    private const int minimumPuzzleButtonWidth = 10;
    private const int maximumPuzzleButtonWidth = 280;
    private GameLevelSet levelSet = null;
    /// <summary>
    /// Set only when a level loads from the list, not when "New" builds a blank board; while null,
    /// the return path shows folder selection instead.
    /// </summary>
    private GameLevelSet levelSetLastUsedToActuallyOpenEditor = null;
    /// <summary>
    /// Items are display names, not file names; they are mapped to file names through
    /// levelDisplayNamesToFilenameMapping when clicked or hovered.
    /// </summary>
    private ZenmevelButtonSet<string> puzzleFilenames = null;

    private LevelEditorMenu()
    {
        this.AllowsSettingsButton = true;
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("LevelEditor");

        BeginRow();
        this.AddButton(100, 26, Language.Current.GetValue("Back"), delegate
        {
            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.ShowWindow(LevelEditorFolderSelection.Instance);
        });
        this.AddButton(100, 26, Language.Current.GetValue("New"), delegate
        {
            Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.LevelEditor, true);

            // Width and Height are assigned before FinishSizeSet, which must follow them.
            GameBoard blankBoard = new GameBoard(0, false);
            blankBoard.Width = 12; blankBoard.Height = 12; 
            blankBoard.FinishSizeSet();
            // The display name starts at the level count plus one and skips numbers already used
            // as a level name or file name, since those would share the file path.
            int levelNumber = this.levelSet.levelDisplayNamesAll.Count + 1;
            // Example: with 5 display names the search starts at 6; if "6" is already a display
            // name or a file name it tries 7, and so on.
            while (this.levelSet.levelDisplayNamesToFilenameMapping.ContainsKey(levelNumber.ToString()) ||
                this.levelSet.levelFileNamesAll.Contains(levelNumber.ToString()))
                levelNumber++;
            blankBoard.DisplayName = levelNumber.ToString();
            blankBoard.FileName = blankBoard.DisplayName;
            blankBoard.LevelFolderName = this.levelSet.LevelSetFolder;
            // Built with the same folder layout that the list's click handler uses at load time,
            // so a saved new level can be reopened from the list.
            blankBoard.BoardPath = "Logic/LevelFolders/" + this.levelSet.LevelSetFolder + "/" + blankBoard.FileName + ".dat";
            // New boards get a random seed here, while boards loaded from the list pass 0.
            blankBoard.FinishLoad(Configuration.PermanentRandom.Next());//do this last so it can have stuff set above

            Game.Instance.GameBoards.Add(blankBoard);
            Game.Instance.SetCurrentGameBoard(blankBoard);
            Game.Instance.SetRunStatus(RunStatus.Running, true, true);

            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.ShowWindow(LevelEditorPalette.Instance);
        });
        this.EndRow();
        this.AddLabel(100, 20, "");

        // The click handler ignores the double-click and right-click flags, so any click on a name
        // opens it.
        this.puzzleFilenames = this.AddButtonSet<string>(400, 468, 26, null, delegate(string item, bool IsDoubleClick, bool IsRightClick)
        {
            if (item == null)
                return;
            if (this.levelSet.levelDisplayNamesToFilenameMapping.ContainsKey(item) == false)
                return; //should never happen
            Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.LevelEditor, true);
            // If Load returns null, the game stays cleared and this menu stays open.
            GameBoard b = GameBoard.Load(0, "Logic/LevelFolders/" + this.levelSet.LevelSetFolder + "/" + this.levelSet.levelDisplayNamesToFilenameMapping[item] + ".dat", true, true);
            if (b != null)
            {
                b.FinishLoad(0);
                Game.Instance.GameBoards.Add(b);
                Game.Instance.SetCurrentGameBoard(Game.Instance.GameBoards[0]);
                Game.Instance.SetRunStatus(RunStatus.Running, true, true);
                ZenmevelGUIManager.Instance.HideAllWindows();
                ZenmevelGUIManager.Instance.ShowWindow(LevelEditorPalette.Instance);

                // Recorded only after a successful load, so a failed load leaves the previous set
                // in place.
                this.levelSetLastUsedToActuallyOpenEditor = this.levelSet;
            }
        }, delegate(string item)
        {
            // Turns each display name into the GUI content drawn on its button.
            return ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item);
        });
        this.puzzleFilenames.SetItemMouseoverDelegate(delegate(string Item)
        {
            if (Item == null)
                return;
            if (ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput())
                return;
            if (this.levelSet == null)
                return;
            if (this.levelSet.levelDisplayNamesToFilenameMapping.ContainsKey(Item) == false)
                return; //should never happen
            string fileName = this.levelSet.levelDisplayNamesToFilenameMapping[Item];
            if (fileName == null || fileName == "")
                return;
            // Stored before the visibility check, so the file name is updated even while a tooltip
            // is already showing.
            InputHandling.Instance.LevelFileNameForLevelPreviewTooltip = fileName;

            // A preview board is loaded only when the tooltip is hidden; it is shown 30 pixels to
            // the right of this window, level with its top.
            if (AdventureMapNodeTooltipDisplay.Instance.IsVisible == false)
            {
                string path = this.levelSet.GetLevelFilePathRelativeToApplicationDataFolder(fileName);
                if (path == null || path == "") return;
                //we need to make a dummy game board
                GameBoard fakeBoard = GameBoard.Load(0, path, false, false);
                if (fakeBoard == null)
                    return;
                AdventureMapNodeTooltipDisplay.Instance.Show(null, fakeBoard, (int)this.Bounds.xMax + 30, (int)this.Bounds.y);
            }
        });


        this.SetFromControls();
        this.CenterWindow();
    }

    /// <summary>
    /// The set is stored before showing so that SubclassPreShow finds it.
    /// </summary>
    public void Show(GameLevelSet LevelSet)
    {
        this.levelSet = LevelSet;
        ZenmevelGUIManager.Instance.ShowWindow(this);
    }
    /// <summary>
    /// In some cases, you just want to go to the last puzzle you were in.
    /// 
    /// Null check: if it's null, will take you to the folder level.
    /// </summary>
    public void ShowUsingLevelSetLastUsedToActuallyOpenEditor()
    {
        if (this.levelSetLastUsedToActuallyOpenEditor == null)
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelEditorFolderSelection.Instance);
        }
        else
        {
            this.Show(this.levelSetLastUsedToActuallyOpenEditor);
        }
    }
    /// <summary>
    /// Reloads the set's levels each time the window opens. With no set, the list keeps whatever
    /// items it had.
    /// </summary>
    protected override void SubclassPreShow()
    {
        if (this.levelSet == null)
            return; //should never happen

        this.levelSet.ResetLevels();

        this.puzzleFilenames.SetItems(this.levelSet.levelDisplayNamesAll);
    }
}

/*
 * Lists the available themes as buttons; clicking one clears the board and starts the game in
 * theme-editor mode with that theme. The theme list is rebuilt each time the window is shown.
 */
using UnityEngine;

public class ThemeEditorMenu : AbstractZenmevelWindow
{
    #region Instance and Setup
    public static ThemeEditorMenu Instance = new ThemeEditorMenu();
    private ThemeEditorMenu()
        : base()
    {
    }

    #endregion

    private ZenmevelButtonSet<GameTheme> themeButtonSet = null;
    protected override void SubclassInit()
    {
        AddLabel(190, 20, Language.Current.GetValue("ThemeEditor"));
        AddButton(190, 26, Language.Current.GetValue("Back"), _ => this.ProcessClick_Back());

        // Every click, including double and right clicks, goes to ProcessItemClicked_Theme.
        themeButtonSet = this.AddButtonSet<GameTheme>(190, 56 * 6, 56, null, (Theme, IsDoubleClick, IsRightClick) => this.ProcessItemClicked_Theme(Theme), this.ItemToGUIContent_Theme);
        SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        GameTheme.ResetThemesList();
        themeButtonSet.SetItems(GameTheme.ThemeList);
    }
    private void ProcessClick_Back()
    {
        ZenmevelGUIManager.Instance.HideAllWindows();

        ZenmevelGUIManager.Instance.ShowWindow(EditorsMenu.Instance);
    }
    private void ProcessItemClicked_Theme(GameTheme Theme)
    {
        if(Theme == null)
			return;
        ZenmevelGUIManager.Instance.HideAllWindows();

        Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.ThemeEditor, true);

        // The folder is read before ResetThemesList rebuilds the themes, and the theme is then
        // looked up again by folder. CurrentTheme therefore comes from the rebuilt dictionary
        // rather than being the clicked object.
        string themeFolder = Theme.ThemeFolder;
        GameTheme.ResetThemesList();
        Game.Instance.CurrentTheme = GameTheme.ThemeDictionary[themeFolder];

        Game.Instance.SetRunStatus(RunStatus.Running, false, true);
    }
    private GUIContent ItemToGUIContent_Theme(GameTheme Theme)
    {		
        // Themes without a loaded icon texture show the loading image instead.
        if(Theme.Icon != null && Theme.Icon.Texture != null)
			return ZenmevelGUIManager.Instance.GetNextFreeGUIContent(Theme.Icon.Texture);
        return ZenmevelGUIManager.Instance.GetNextFreeGUIContent(Language.LoadingImage);
    }
}

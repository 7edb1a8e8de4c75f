using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class EditorTests
{
    private static string Data(string path) { return Path.Combine(ProgramDriver.WorkFolder, "RuntimeData", path); }

    private static string Log()
    {
        return string.Concat(new[] { "UnhandledErrors.txt", "ErrorsReportedByEngine.txt", "ZenmevelDebugLog.txt" }
            .Select(f => File.Exists(Data(f)) ? File.ReadAllText(Data(f)) : ""));
    }

    private static void Shown(AbstractZenmevelWindow window)
    {
        Assert.True(ProgramDriver.RunUntil(() => window.IsVisible, 30), window.GetType().Name + " not shown; visible: "
            + string.Join(",", ProgramDriver.VisibleWindows().Select(w => w.GetType().Name)) + "\n" + Log());
    }

    /// <summary>Main menu -> editors -> the editor's button, until its first window shows.</summary>
    private static void OpenEditor(string key, AbstractZenmevelWindow window)
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuEditors");
        Shown(EditorsMenu.Instance);
        ProgramDriver.ClickButton(EditorsMenu.Instance, key);
        Shown(window);
    }

    /// <summary>Clicks the row of the window's button list that holds the first item matching.</summary>
    private static void ClickItem<T>(AbstractZenmevelWindow window, Func<T, bool> match)
    {
        ZenmevelButtonSet<T> set = ProgramDriver.Controls(window).OfType<ZenmevelButtonSet<T>>().First();
        ZenmevelButton drawn = ProgramDriver.Controls(window).OfType<ZenmevelButton>().First();
        Assert.True(ProgramDriver.RunUntil(() => drawn.lastAdjustedScreenBounds.width > 0, 10));
        int index = set.GetItems().FindIndex(i => match(i));
        Assert.True(index >= 0, "no such item in " + window.GetType().Name);
        int h = (int)typeof(ZenmevelButtonSet<T>).GetField("heightPerItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(set);
        float x = drawn.lastAdjustedScreenBounds.x - drawn.childBounds.x + set.childBounds.x + 20;
        float y = drawn.lastAdjustedScreenBounds.y - drawn.childBounds.y + set.childBounds.y + index * h + h / 2;
        HostLoop.Click(x, y);
        HostLoop.RunFrames(2);
    }

    /// <summary>The editor opened as far as trial mode lets it: its palette gets no chance to show.</summary>
    private static void PaletteRefused(AbstractZenmevelWindow palette)
    {
        HostLoop.RunFrames(30);
        Assert.False(palette.IsVisible, palette.GetType().Name + " shown in trial mode");
    }

    /// <summary>
    /// Level editor: the sets and their levels are listed; New makes a blank board in editor mode,
    /// but the palette is not offered in trial mode and no title shows over it; Esc in an opened level
    /// shows the set's levels, and the menus' Back lead to the title again.
    /// </summary>
    [Fact]
    public void TheLevelEditorListsSetsAndLevelsAndIsNotOfferedInTrialMode()
    {
        OpenEditor("EditorsLevelEditor", LevelEditorFolderSelection.Instance);
        ClickItem<GameLevelSet>(LevelEditorFolderSelection.Instance, s => s.LevelSetFolder == "FirstAdventure");
        Shown(LevelEditorMenu.Instance);
        Assert.Equal(3, ProgramDriver.Controls(LevelEditorMenu.Instance).OfType<ZenmevelButtonSet<string>>().First().GetItems().Count);
        ProgramDriver.ClickButton(LevelEditorMenu.Instance, "New");
        Assert.Equal(Language.Current.GetValue("TrialNotAvailableB"), Popup.Instance.Content);
        Assert.Equal(GameMode.LevelEditor, Game.Instance.GameMode);
        Assert.Equal(12, Game.Instance.CurrentGameBoard.Width);
        PaletteRefused(LevelEditorPalette.Instance);

        ProgramDriver.ClickButton(Popup.Instance, "OK");
        HostLoop.RunFrames(5);
        Assert.False(MainMenu.Instance.IsVisible, "the title over the new board");
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuEditors");
        ProgramDriver.ClickButton(EditorsMenu.Instance, "EditorsLevelEditor");
        ClickItem<GameLevelSet>(LevelEditorFolderSelection.Instance, s => s.LevelSetFolder == "FirstAdventure");
        ClickItem<string>(LevelEditorMenu.Instance, n => true); // a demo level opens in the editor, its palette refused
        Assert.True(ProgramDriver.RunUntil(() => Popup.Instance.IsVisible && Game.Instance.RunStatus == RunStatus.Running, 30));
        ProgramDriver.ClickButton(Popup.Instance, "OK");
        HostLoop.Key("Escape"); // the open set's levels, then Back through the editors to the title
        Shown(LevelEditorMenu.Instance);
        ProgramDriver.ClickButton(LevelEditorMenu.Instance, "Back");
        ProgramDriver.ClickButton(LevelEditorFolderSelection.Instance, "Back");
        ProgramDriver.ClickButton(EditorsMenu.Instance, "Back");
        Shown(MainMenu.Instance);
        Assert.Empty(Game.Instance.GameBoards);
    }

    /// <summary>
    /// Theme editor: picking a theme opens it in editor mode with its layers (the palette is not
    /// offered in trial mode); a layer and a sprite added to it are written by Save and read back.
    /// </summary>
    [Fact]
    public void TheThemeEditorOpensAThemeWhoseAddedLayerIsSavedAndLoadsBack()
    {
        OpenEditor("EditorsThemeEditor", ThemeEditorMenu.Instance);
        ClickItem<GameTheme>(ThemeEditorMenu.Instance, t => t.ThemeFolder == "Garden");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameMode == GameMode.ThemeEditor, 10), Log());
        PaletteRefused(ThemeEditorPalette.Instance);
        GameTheme theme = Game.Instance.CurrentTheme;
        Assert.Equal("Garden", theme.ThemeFolder);
        GameThemeLayer layer = new GameThemeLayer(theme) { LayerName = "Clouds", ScrollDirection = ScrollingDirection.Left, ScrollSpeedRaw = 5, IsCutsceneDrawnHere = true };
        new GameThemeSprite(layer) { SpriteName = "Tree" }.SetImage("Sprite_Tree");
        string path = Data("Themes/Garden/theme.dat"), before = File.ReadAllText(path);
        theme.Save(false);
        try
        {
            string saved = File.ReadAllText(path);
            GameTheme.ResetThemesList();
            GameTheme back = GameTheme.ThemeDictionary["Garden"];
            back.LoadDetailsIfNotAlreadyLoaded();
            GameThemeLayer layerBack = back.Layers.Last();
            Assert.Equal(new object[] { "Clouds", ScrollingDirection.Left, 5, true, "Tree" },
                new object[] { layerBack.LayerName, layerBack.ScrollDirection, layerBack.ScrollSpeedRaw, layerBack.IsCutsceneDrawnHere, layerBack.Sprites.Single().SpriteName });
            back.Save(false);
            Assert.Equal(saved, File.ReadAllText(path));
        }
        finally { File.WriteAllText(path, before); GameTheme.ResetThemesList(); }
    }

    /// <summary>Adventure editor: picking an adventure opens its map in editor mode; the palette is not offered in trial mode.</summary>
    [Fact]
    public void TheAdventureEditorOpensAnAdventureAndIsNotOfferedInTrialMode()
    {
        OpenEditor("EditorsAdventureEditor", AdventureEditorMenu.Instance);
        ClickItem<GameAdventure>(AdventureEditorMenu.Instance, a => a.AdventureFolder == "FirstAdventure");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameMode == GameMode.AdventureEditor, 10), Log());
        Assert.Equal(3, Game.Instance.CurrentAdventure.MapNodes.Count);
        PaletteRefused(AdventureEditorPalette.Instance);
    }

    /// <summary>
    /// What the level editor's Save writes loads back equal (walls, blocks, the packed display
    /// name); opening a level not marked for the demo is refused in trial mode.
    /// </summary>
    [Fact]
    public void ASavedLevelLoadsBackEqualAndALevelNotForTheDemoIsRefusedForEditing()
    {
        OpenEditor("EditorsLevelEditor", LevelEditorFolderSelection.Instance);
        GameBoard level = GameBoard.Load(0, "Logic/LevelFolders/FirstAdventure/1_Meadow.dat", false, true);
        level.BoardPath = "Logic/LevelFolders/First Steps/EditorTest.dat";
        level.DisplayName = "Editor test";
        level.CanBePlayedInDemo = false;
        level.Tiles[5, 0].IsWall = true;
        level.Save(false);
        try
        {
            string saved = File.ReadAllText(Data(level.BoardPath));
            Assert.Contains("WallList:5,0", saved);
            Assert.Equal(saved, GameBoard.Load(0, level.BoardPath, false, true).SaveToStringBuilder().ToString());
            ClickItem<GameLevelSet>(LevelEditorFolderSelection.Instance, s => s.LevelSetFolder == "First Steps");
            Shown(LevelEditorMenu.Instance);
            ClickItem<string>(LevelEditorMenu.Instance, n => n == "Editor test");
            Shown(ConfirmPopup.Instance);
            Assert.StartsWith(Language.Current.GetValue("ContainsNonTrialContent"), ConfirmPopup.Instance.Content);
        }
        finally { File.Delete(Data(level.BoardPath)); }
    }

    /// <summary>A node added to an adventure is written by Save and offered back by the adventure list.</summary>
    [Fact]
    public void AnAdventureNodeSavedLoadsBackTheSame()
    {
        ProgramDriver.ToMainMenu();
        GameAdventure.ResetAdventuresList();
        GameAdventure adventure = GameAdventure.AdventureDictionary["FirstAdventure"];
        AdventureMapNode node = new AdventureMapNode("Pond", 700, 220, 1, true);
        node.SetVariationLevel(AdventureMapNodeLevelVariationType.NO_VARIATION, "3_Hill");
        adventure.MapNodes.Add(node);
        string path = Data("Logic/Adventures/FirstAdventure/adventure.dat"), before = File.ReadAllText(path);
        adventure.Save(false);
        try
        {
            string saved = File.ReadAllText(path);
            Assert.Contains("MapNode:Pond|700|220|1|1|0,3_Hill||0", saved);
            GameAdventure.ResetAdventuresList();
            Assert.Equal(saved, GameAdventure.AdventureDictionary["FirstAdventure"].SaveToStringBuilder().ToString());
        }
        finally { File.WriteAllText(path, before); GameAdventure.ResetAdventuresList(); }
    }
}

using System.IO;
using System.Linq;
using Xunit;

/// <summary>Adventure mode, its cutscenes and the credits, from the main menu.</summary>
public class AdventureTests
{
    private static GameAdventure Adventure { get { return Game.Instance.CurrentAdventure; } }

    /// <summary>Single player, new adventure, a save name and OK: the map of the shipped adventure.</summary>
    private static void StartNewAdventure(string name)
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "SinglePlayer_NewAdventure");
        Assert.True(ProgramDriver.RunUntil(() => TextboxInputPopup.Instance.IsVisible, 10));
        HostLoop.Type(name);
        ProgramDriver.ClickButton(TextboxInputPopup.Instance, "OK");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameMode == GameMode.Adventure && Adventure != null, 10));
        Assert.Equal(name, Game.Instance.CurrentAdventureState.PlayerSpecifiedName);
    }

    /// <summary>Moves the mouse onto the node (showing its tooltip), then clicks it.</summary>
    private static void ClickNode(AdventureMapNode node)
    {
        ZenmevelRectangle r = Adventure.GetZenmevelRectangleForNode(node, GameDisplay.Instance.CurrentAdventureMapOffset);
        UnityEngine.EngineHost.MouseMove(r.X + 4, r.Y + 4);
        HostLoop.RunFrames(2);
        Assert.Same(node, AdventureMapNodeTooltipDisplay.Instance.CurrentMapNode);
        HostLoop.Click(r.X + 4, r.Y + 4);
    }

    /// <summary>Presses a key until the playing scene has ended.</summary>
    private static void SkipScene()
    {
        for (int i = 0; i < 10 && Game.Instance.CurrentScene != null; i++) { HostLoop.Key("Space"); HostLoop.RunFrames(3); }
        Assert.Null(Game.Instance.CurrentScene);
    }

    private static void ClickWhenDrawn(AbstractZenmevelWindow window, string key)
    {
        HostLoop.RunFrames(120);
        ProgramDriver.ClickButton(window, key);
    }

    /// <summary>
    /// A new adventure's first node plays its level (after its cutscene); winning it completes
    /// the node, reveals the next and writes the save, and Continue goes back to the map.
    /// </summary>
    [Fact]
    public void NewAdventure_WinningANodeCompletesItAndWritesTheSave()
    {
        StartNewAdventure("Mine");
        AdventureMapNode first = Adventure.MapNodes[0], second = Adventure.MapNodes[1];
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, first.CurrentState);
        Assert.Equal(AdventureMapNodeMarkerState.NOT_REVEALED, second.CurrentState);

        ClickNode(first);
        Assert.Equal("1_Meadow", Game.Instance.CurrentGameBoard.FileName);
        Assert.Equal("FirstAdventureIntro", Game.Instance.CurrentScene.FileName);
        SkipScene();
        Assert.True(ProgramDriver.RunUntil(() => BeforeLevelPopup.Instance.IsVisible, 60));
        ProgramDriver.ClickButton(BeforeLevelPopup.Instance, "START");
        Assert.True(ProgramDriver.RunUntil(() => GameOverPopup.Instance.IsVisible, 600));
        Assert.True(Game.Instance.CurrentGameBoard.IsVictory);
        Assert.Equal(AdventureMapNodeMarkerState.COMPLETED, first.CurrentState);
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, second.CurrentState);

        SavedAdventureState state = Game.Instance.CurrentAdventureState;
        SavedAdventureState.ResetInstanceList();
        SavedAdventureState saved = SavedAdventureState.InstanceList.Single(s => s.Filename == state.Filename);
        Assert.True(saved.GetIsNodeCompleted(first));
        Assert.Contains("FirstAdventureIntro", saved.ViewedScenes);

        ClickWhenDrawn(GameOverPopup.Instance, "Continue");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameMode == GameMode.Adventure && Game.Instance.CurrentGameBoard == null, 10));
    }

    /// <summary>
    /// Continue adventure lists the saves; a click resumes one with its nodes' states; in delete
    /// mode a click asks first and OK deletes the save.
    /// </summary>
    [Fact]
    public void ContinueAdventure_ResumesASaveAndDeletesOneAfterConfirmation()
    {
        ProgramDriver.ToMainMenu();
        GameAdventure.ResetAdventuresList();
        GameAdventure adventure = GameAdventure.AdventureList.Single();
        SavedAdventureState state = SavedAdventureState.Create(adventure.AdventureFolder);
        state.PlayerSpecifiedName = "Resumed";
        state.RecordNodeCompleted(adventure.MapNodes[0]);
        state.Save();

        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "SinglePlayer_ContinueAdventure");
        Assert.True(ProgramDriver.RunUntil(() => ContinueAdventureMenu.Instance.IsVisible, 10));
        ZenmevelButtonSet<SavedAdventureState> list = ProgramDriver.Controls(ContinueAdventureMenu.Instance).OfType<ZenmevelButtonSet<SavedAdventureState>>().Single();
        System.Action<string> clickSave = name =>
        {
            int i = list.GetItems().FindIndex(s => s.PlayerSpecifiedName == name);
            Assert.True(i >= 0, name + " not listed");
            UnityEngine.Rect w = ContinueAdventureMenu.Instance.Bounds;
            HostLoop.Click(w.x + list.childBounds.x + 40, w.y + list.childBounds.y + 28 + i * 56);
            HostLoop.RunFrames(2);
        };
        clickSave("Resumed");
        Assert.Equal(GameMode.Adventure, Game.Instance.GameMode);
        Assert.Equal("Resumed", Game.Instance.CurrentAdventureState.PlayerSpecifiedName);
        Assert.Equal(AdventureMapNodeMarkerState.COMPLETED, Adventure.MapNodes[0].CurrentState);
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, Adventure.MapNodes[1].CurrentState);

        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "SinglePlayer_ContinueAdventure");
        Assert.True(ProgramDriver.RunUntil(() => ContinueAdventureMenu.Instance.IsVisible, 10));
        ProgramDriver.ClickButton(ContinueAdventureMenu.Instance, "Delete");
        clickSave("Resumed");
        Assert.True(ConfirmPopup.Instance.IsVisible);
        Assert.True(File.Exists(Configuration.GetLocalApplicationDataFolder() + "AdventureSaves/" + state.Filename + ".dat"));
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.False(File.Exists(Configuration.GetLocalApplicationDataFolder() + "AdventureSaves/" + state.Filename + ".dat"));
        Assert.DoesNotContain(list.GetItems(), s => s.PlayerSpecifiedName == "Resumed");
        Assert.True(ContinueAdventureMenu.Instance.IsVisible);
    }

    /// <summary>
    /// On the map, the cutscene index lists the viewed scene and replays it; the statistics
    /// button opens the adventure statistics.
    /// </summary>
    [Fact]
    public void AdventureMap_CutsceneIndexReplaysAViewedSceneAndStatisticsOpen()
    {
        StartNewAdventure("Scenes");
        Game.Instance.CurrentAdventureState.RecordSceneViewed(Scene.Dictionary["FirstAdventureIntro"]);
        ProgramDriver.Click(GameDisplay.Instance.btnCutsceneIndex);
        Assert.True(AdventureCutsceneIndexPopup.Instance.IsVisible);
        ZenmevelButton replay = ProgramDriver.Controls(AdventureCutsceneIndexPopup.Instance).OfType<ZenmevelButton>()
            .Single(b => b.GetText() != Language.Current.GetValue("Close"));
        ProgramDriver.Click(replay);
        Assert.Equal("FirstAdventureIntro", Game.Instance.CurrentScene?.FileName);
        SkipScene();
        StartNewAdventure("Statistics");
        ProgramDriver.Click(GameDisplay.Instance.btnAdventureStats);
        Assert.True(StatisticsPopup.Instance.IsVisible);
        HostLoop.Key("Equals"); // the game speed key, with no board on the map: refused with a message
        Assert.Contains(ZenmevelGUIManager.Instance.LocalMessages, m => m.DrawnText.EndsWith(Language.Current.GetValue("CannotChangeSimSpeed1")));
    }

    /// <summary>The title screen's credits button plays the credits scene; it ends on a key and the menu returns.</summary>
    [Fact]
    public void CreditsButton_PlaysTheCreditsSceneAndReturnsToTheMenu()
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.Click(GameDisplay.Instance.btnCredits);
        Assert.NotNull(Scene.DefaultCreditsScene);
        Assert.Same(Scene.DefaultCreditsScene, Game.Instance.CurrentScene);
        Assert.False(MainMenu.Instance.IsVisible);
        SkipScene();
        Assert.True(ProgramDriver.RunUntil(() => MainMenu.Instance.IsVisible, 10));
    }

    /// <summary>
    /// Nodes without a click chain in file order; a click-to-appear node stays hidden until
    /// clicked; a skipped node unlocks the next like a completed one; the node before the last
    /// gives the final collectible.
    /// </summary>
    [Fact]
    public void NodeUnlocking_FollowsFileOrderClicksAndSkips()
    {
        ProgramDriver.ToMainMenu();
        GameAdventure adventure = GameAdventure.LoadFromStateString("FirstAdventure",
            "Version:2\nMapNode:A|10|10|1|false|0,a\nMapNode:B|20|10|1|true|0,b\nMapNode:C|30|10|1|false|0,c\nMapNode:D|40|10|1|false|0,d");
        AdventureMapNode a = adventure.MapNodes[0], b = adventure.MapNodes[1], c = adventure.MapNodes[2], d = adventure.MapNodes[3];
        Game.Instance.SetCurrentAdventureAndState(adventure, SavedAdventureState.Create("FirstAdventure"), false);
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, a.CurrentState);
        Assert.Equal(AdventureMapNodeMarkerState.NOT_REVEALED, b.CurrentState);
        Assert.Equal(AdventureMapNodeMarkerState.NOT_REVEALED, c.CurrentState);
        Assert.True(c.GivesFinalLevelCollectible);
        b.HasBeenClicked = true;
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, b.CurrentState);
        a.HasBeenSkipped = true;
        Assert.Equal(AdventureMapNodeMarkerState.ATTEMPTED_BUT_NOT_COMPLETED, a.CurrentState);
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, c.CurrentState);
        c.HasBeenCompleted = true;
        Assert.Equal(AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED, d.CurrentState);
        Assert.Same(c, adventure.GetNodeByLevelFileName("Logic\\LevelFolders\\Set\\c"));
    }

    /// <summary>A save read back holds its name (line breaks too), nodes, scenes and collectibles.</summary>
    [Fact]
    public void SavedAdventureState_RoundTripsThroughItsFile()
    {
        ProgramDriver.ToMainMenu();
        GameAdventure.ResetAdventuresList();
        GameAdventure adventure = GameAdventure.AdventureList.Single();
        SavedAdventureState state = SavedAdventureState.Create(adventure.AdventureFolder);
        state.PlayerSpecifiedName = "Two\nLines \\ slash";
        state.RecordNodeCompleted(adventure.MapNodes[0]);
        state.RecordNodeSkipped(adventure.MapNodes[1]);
        state.RecordSceneViewed(Scene.Dictionary["FirstAdventureIntro"]);
        state.AddToCollectibleType(AdventureCollectibleType.Apple, 7, false);
        state.AddToCollectibleType(AdventureCollectibleType.Apple, 5, false);
        state.Save();
        SavedAdventureState.ResetInstanceList();
        SavedAdventureState loaded = SavedAdventureState.InstanceList.Single(x => x.Filename == state.Filename);
        Assert.Equal(state.PlayerSpecifiedName, loaded.PlayerSpecifiedName);
        Assert.Same(adventure, loaded.FindAdventureObject());
        Assert.True(loaded.GetIsNodeCompleted(adventure.MapNodes[0]) && loaded.GetIsNodeSkipped(adventure.MapNodes[1]));
        Assert.False(loaded.GetIsNodeCompleted(adventure.MapNodes[1]));
        Assert.Equal(new[] { "FirstAdventureIntro" }, loaded.ViewedScenes);
        Assert.Equal(12, loaded.GetCountOfCollectibleType(AdventureCollectibleType.Apple));
        Assert.Equal("33%", loaded.GetPercentageString(adventure));
        loaded.Delete();
    }

    /// <summary>
    /// A scene's first trigger is ignored after Start; frames count only once it has rendered;
    /// passing the last segment ends it on the next update and calls the end delegate once.
    /// </summary>
    [Fact]
    public void SceneTiming_AdvancesOnTriggersAndEndsAfterTheLastSegment()
    {
        ProgramDriver.ToMainMenu();
        Scene scene = Scene.LoadFromString("Test", "<scene><SceneSegment><TextDisplay>One</TextDisplay></SceneSegment><SceneSegment><TextDisplay>Two</TextDisplay></SceneSegment></scene>");
        Assert.Equal(2, scene.Segments.Count);
        int ends = 0;
        scene.CallOnEndDelegate = _ => ends++;
        scene.Start(false);
        scene.IgnoreNextTriggerNextSegment = true;
        scene.TriggerNextSegment();
        Assert.Same(scene.Segments[0], scene.CurrentSegment);
        for (int i = 0; i < 6 && scene.CurrentSegment != null; i++) scene.TriggerNextSegment();
        Assert.Null(scene.CurrentSegment);
        scene.DoFixedTimingUpdates();
        Assert.Same(scene, Game.Instance.CurrentScene);
        scene.HasRenderedYet = true;
        scene.DoFixedTimingUpdates();
        Assert.Null(Game.Instance.CurrentScene);
        Assert.Equal(1, ends);
    }
}

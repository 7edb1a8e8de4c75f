/*
 * Lists the available adventures as buttons. Picking one resets the game state and asks the player
 * to name a new save. A non-empty name creates and saves a SavedAdventureState for that
 * adventure's folder and makes it current. Cancelling repeats the reset, then reopens a window
 * chosen by where the flow began and by how many adventures and saves exist. The adventure list is
 * reloaded every time the window is about to be shown.
 */
using UnityEngine;

public class NewAdventureMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the private constructor leaves this as the only way to reach the
    /// menu.
    /// </summary>
    public static NewAdventureMenu Instance = new NewAdventureMenu();

    private ZenmevelButtonSet<GameAdventure> adventureButtonSet = null;

    private NewAdventureMenu()
    {
    }

    protected override void SubclassInit()
    {
        AddLabel(200, 20, Language.Current.GetValue("SinglePlayer_NewAdventure"));
        
        AddButton(180, 26, Language.Current.GetValue("Back"), delegate
        {
            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.ShowWindow(SinglePlayerMenu.Instance);
        });

        // Single clicks, double clicks and right clicks all start the clicked adventure in the
        // same way.
        adventureButtonSet = AddButtonSet<GameAdventure>(190, 336, 56,
            null,
            (item, IsDoubleClick, IsRightClick) => StartAdventure(item, false, "") ,
            item => {
                // Empty slots get content with blank text and no image.
                if (item == null)
                    return ZenmevelGUIManager.Instance.GetNextFreeGUIContent("");
                GUIContent content = ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.AdventureTitle);
                    // An icon whose texture is not loaded yet is queued for loading, and the
                    // button shows only the title until the texture is there.
                    if (item.Icon != null)
                    {
                        //if not loaded, queue it
                        if (item.Icon.Texture == null)
                            item.Icon.QueueForLoading();
                        else
                            content.image = item.Icon.Texture;
                    }
                    return content;
                }
            );

        SetFromControls();
        CenterWindow();
    }

    public void StartAdventure(GameAdventure item, bool ComingFromGuidedTour, string PrepopulatedAdventureSaveName)
    {
        if (item == null)
            return;

        // The menu and floating controls are hidden and the current adventure is cleared before
        // the prompt, so the prompt opens over a reset game.
        this.IsVisible = false;
        ZenmevelGUIManager.Instance.HideFloatingControls();
        Game.Instance.ShowMenuRegardlessOfWindowState = true;
        Game.Instance.ClearAdventureAndState();
        Game.Instance.CurrentTheme = null;
        Game.Instance.CurrentGameBoard = null;
        Game.Instance.GameMode = GameMode.Normal;
        Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);

        TextboxInputPopup.Instance.Show(Language.Current.GetValue("PleaseEnterANameForYourAdventure"),
            PrepopulatedAdventureSaveName,
            //ok clicky
            delegate(string input)
            {
                // An empty name returns false and nothing is created or saved.
                if (string.IsNullOrEmpty(input))
                {
                    return false;
                }
                ZenmevelGUIManager.Instance.ShowFloatingControls();
                Game.Instance.ShowMenuRegardlessOfWindowState = false;

                // The new state is saved to disk before it becomes the current one, with
                // isTotallyNew set to true.
                SavedAdventureState ProposedState = SavedAdventureState.Create(item.AdventureFolder);
                ProposedState.PlayerSpecifiedName = input;
                ProposedState.Save();
                Game.Instance.SetCurrentAdventureAndState(item, ProposedState, /*isTotallyNew*/true);

                return true;
            },
            //cancel
            delegate
            {
                // Repeats the reset done before the prompt, so a cancel leaves no adventure
                // half-selected.
                Game.Instance.ClearAdventureAndState();
                Game.Instance.CurrentTheme = null;
                Game.Instance.CurrentGameBoard = null;
                Game.Instance.GameMode = GameMode.Normal;
                Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);
                ZenmevelGUIManager.Instance.ShowFloatingControls();
                Game.Instance.ShowMenuRegardlessOfWindowState = false;

                ZenmevelGUIManager.Instance.HideAllWindows();

                // Return target: the guided tour if that is where the flow began. With zero or
                // several adventures it is this list. With exactly one adventure it is the
                // continue menu if saves exist, and otherwise the single-player menu.
                if (ComingFromGuidedTour)
                {
                    ZenmevelGUIManager.Instance.ShowWindow(GuidedTourWindow.Instance);
                    return;
                }

                if (GameAdventure.AdventureList.Count != 1)
                {
                    ZenmevelGUIManager.Instance.ShowWindow(NewAdventureMenu.Instance);
                    return;
                }

                if (SavedAdventureState.InstanceList.Count > 0)
                {
                    ZenmevelGUIManager.Instance.ShowWindow(ContinueAdventureMenu.Instance);
                    return;
                }

                ZenmevelGUIManager.Instance.ShowWindow(SinglePlayerMenu.Instance);
            });
    }

    protected override void SubclassPreShow()
    {
        // The list is rebuilt before each show, so adventures added since the last visit appear.
        GameAdventure.ResetAdventuresList();
        adventureButtonSet.SetItems(GameAdventure.AdventureList);
    }

    public void IfOnlyOneAdventureStartThatOneOtherwiseShow()
    {
        // With exactly one adventure the list is skipped and the name prompt opens straight away.
        if (GameAdventure.AdventureList.Count == 1)
            StartAdventure(GameAdventure.AdventureList[0], false, "");
        else
            ZenmevelGUIManager.Instance.ShowWindow(Instance);
    }
}

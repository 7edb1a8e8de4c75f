/*
 * Shows a popup listing the cutscenes already viewed in the current adventure, each as a button
 * that replays it. Show clears the window and resets scene and level set state. It then walks the
 * adventure state's ViewedScenes, keeping only ids found in Scene.Dictionary whose title is
 * non-empty, and stacks one button per scene in a scroll area under a centered Close button, or a
 * notice label if none qualify. The callback passed to Show is stored last and invoked with false
 * when Close is pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventureCutsceneIndexPopup : AbstractZenmevelWindow
{
    public static AdventureCutsceneIndexPopup Instance = new AdventureCutsceneIndexPopup();

	private ZenmevelButtonClickDelegate closeClickedDelegate = null;
    
	private AdventureCutsceneIndexPopup()
    {
		this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsPopupAndShouldPreventOtherInput = true;
        this.CanBeAutoClosed = false;
	}
	
	protected override void SubclassInit()
	{
		this.SetSize(390, 360);
        this.CenterWindow();
	}

	protected override void SubclassPreShow() { }

	public void Show(string HeaderText, ZenmevelButtonClickDelegate CloseClickedDelegate)
	{
		this.ClearAndResetWindowContent();

		// Without an adventure and its state, the window stays cleared and is not made visible.
		if (Game.Instance.CurrentAdventure == null || Game.Instance.CurrentAdventureState == null)
			return;

		this.ToolbarText = HeaderText;

		ZenmevelButton closeButton = this.AddButton(200, 26, Language.Current.GetValue("Close"), _ =>
		{
			if (this.closeClickedDelegate != null)
                this.closeClickedDelegate.Invoke(false);

			this.IsVisible = false;
		});

		// Centers the Close button: a 390-wide window and a 200-wide button give x = 95.
		closeButton.childBounds.x = (this.Bounds.width - closeButton.childBounds.width) / 2f;
		
		int curY = 8;
		Scene.ResetInstanceCollections();
		GameLevelSet set = Game.Instance.CurrentAdventure.LevelSet;
		if (set != null)
			set.ResetLevels();
		this.BeginVerticallyScrollableArea(20, (int)closeButton.childBounds.yMax + 10, 350, 300, 300);
		
		bool foundAny = false;
		ZenmevelButton button;
		string title = "";
		
		for (int i = 0; i < Game.Instance.CurrentAdventureState.ViewedScenes.Count; i++)
		{
            // Declared inside the loop so each button's click closure captures its own scene
            // rather than the last one.
            Scene sceneForDelegate;
            if (Scene.Dictionary.ContainsKey(Game.Instance.CurrentAdventureState.ViewedScenes[i]))
                sceneForDelegate = Scene.Dictionary[Game.Instance.CurrentAdventureState.ViewedScenes[i]];
            else
                continue;

			title = Game.Instance.CurrentAdventure.GetTitleAssociatedWithScene(sceneForDelegate);

			if (title == "")
				continue;

			button = this.AddButton(300, 26, "", null);
			button.SetClickDelegate(_ =>
            {
                if (sceneForDelegate == null)
                    return;

                if (sceneForDelegate != null)
					sceneForDelegate.Start(true);
			});
			foundAny = true;

			button.SetText(title);
			button.childBounds.y = curY;
			// Each row advances by its height plus 10: the first button at y 8 with height 26 ends
			// at 34, so the next starts at 44.
			curY = (int)button.childBounds.yMax + 10;
			button.IsVisible = true;
		}

		if (!foundAny)
		{
			ZenmevelLabel label = this.AddLabel(300, 26, Language.Current.GetValue("CutsceneIndexEmpty"), FontType.LightNormal);
			label.childBounds.y = curY;
			curY = (int)label.childBounds.yMax + 10;
		}

		this.EndVerticallyScrollableArea();

		this.AmendVerticallyScrollableAreaHeightOfInternalPlane(Mathf.RoundToInt(curY));

		this.IsVisible = true;

        closeClickedDelegate = CloseClickedDelegate;
	}
}

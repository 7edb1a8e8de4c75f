/*
 * Lists the saved adventure states as a button set, and either resumes the clicked one or, while
 * delete mode is on, asks to delete it. SubclassInit builds the controls once. SubclassPreShow
 * reloads the saved-state list and turns delete mode off each time the window is shown. The
 * inDeleteMode property is the way to change the backing flag, because its setter also restyles
 * the Delete button.
 */
using System;
using UnityEngine;

public class ContinueAdventureMenu : AbstractZenmevelWindow
{
	public static ContinueAdventureMenu Instance = new ContinueAdventureMenu();

	private ZenmevelButtonSet<SavedAdventureState> adventureButtonSet = null;
	private ZenmevelButton deleteButton = null;
	/// <summary>
	/// Backing flag for inDeleteMode. Change it only through the property, or the Delete button's
	/// look will no longer match the mode.
	/// </summary>
	private bool usePropertyInsteadPlease_inDeleteMode = false;

	private ContinueAdventureMenu()
	{
	}

	private bool inDeleteMode
	{
		get
		{
			return usePropertyInsteadPlease_inDeleteMode;
		}
		set
		{
			// Returns early when the value is unchanged, so the button style is not applied again.
			if(usePropertyInsteadPlease_inDeleteMode == value) return;
			usePropertyInsteadPlease_inDeleteMode = value;
			// Before SubclassInit runs, deleteButton is still null; the flag is stored but no
			// styling happens.
			if(deleteButton != null)
			{
				if(usePropertyInsteadPlease_inDeleteMode)
				{
					deleteButton.TextColor = ColorMath.Yellow;
					deleteButton.TextBorderColor = ColorMath.DarkYellow;
					deleteButton.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];
				}
				else
				{
					deleteButton.RevertTextColorToDefault();
					deleteButton.Style = null;
				}
			}
		}
	}
		
	protected override void SubclassInit()
	{
		ToolbarText = Language.Current.GetValue("SinglePlayer_ContinueAdventure");
		
		// When an item is clicked in delete mode, a confirm popup is shown and delete mode is then
		// switched off at once. Each click in delete mode therefore arms one deletion, whichever
		// answer is given. Outside delete mode the click resumes the item's adventure. A null item
		// does nothing.
		adventureButtonSet = this.AddButtonSet<SavedAdventureState>(190, 336, 56, null, delegate(SavedAdventureState item, bool IsDoubleClick, bool IsRightClick)
		{
			if(item == null) return;
			if(inDeleteMode)
			{
				ConfirmPopup.Instance.Show(Language.Current.GetValue("ConfirmAdventureSaveDeletion"), delegate
				{
					item.Delete();
					adventureButtonSet.RemoveItem(item);
					// Both the confirm and the cancel branch hide every window and then show this
					// one again, which closes the popup and returns to the list.
					ZenmevelGUIManager.Instance.HideAllWindows();
					IsVisible = true;
				}, delegate
				{
					ZenmevelGUIManager.Instance.HideAllWindows();
					IsVisible = true;
				});
				inDeleteMode = false;
			}
			else Game.Instance.SetCurrentAdventureAndState(item.FindAdventureObject(), item, true);
		}, delegate(SavedAdventureState item)
		{
			// Builds each button's content. A null item or a missing adventure gives empty
			// content. A player-given name shows as the name, a newline and the percentage;
			// otherwise the filename is shown. An icon texture that is not loaded yet is queued
			// for loading and left off for this pass.
			if(item == null) return ZenmevelGUIManager.Instance.GetNextFreeGUIContent("");
			GameAdventure adventure = item.FindAdventureObject();
			if(adventure == null) return ZenmevelGUIManager.Instance.GetNextFreeGUIContent("");
			GUIContent newContent;
			if(item.PlayerSpecifiedName != null && item.PlayerSpecifiedName != "") newContent = ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.PlayerSpecifiedName + Environment.NewLine + item.GetPercentageString(adventure));
			else newContent = ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.Filename);
			if(adventure.Icon != null)
			{
				if(adventure.Icon.Texture == null) adventure.Icon.QueueForLoading();
				else newContent.image = adventure.Icon.Texture;
			}
			return newContent;
		});
		adventureButtonSet.ItemBorderOffset = 2;
		adventureButtonSet.ItemBorderIncludeCorners = true;

		this.EndLayoutColumnAndStartAnother();

		this.AddButton(180, 26, Language.Current.GetValue("SinglePlayer_NewAdventure"), delegate
		{
			ZenmevelGUIManager.Instance.HideAllWindows();
			NewAdventureMenu.Instance.IfOnlyOneAdventureStartThatOneOtherwiseShow();
		});
		
		deleteButton = this.AddButton(180, 26, Language.Current.GetValue("Delete"), delegate
		{
			inDeleteMode = !inDeleteMode;
		});

		this.AddButton(180, 26, Language.Current.GetValue("Back"), delegate
		{
			ZenmevelGUIManager.Instance.HideAllWindows();
			ZenmevelGUIManager.Instance.ShowWindow(SinglePlayerMenu.Instance);
		});
		
		this.SetFromControls();
		this.CenterWindow();
	}

	protected override void SubclassPreShow()
	{
		// The list is reset before SetItems, so deletions and new saves appear each time the
		// window opens.
		SavedAdventureState.ResetInstanceList();
		adventureButtonSet.SetItems(SavedAdventureState.InstanceList);
		
		inDeleteMode = false;
	}
}

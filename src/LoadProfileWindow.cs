/*
 * Singleton window for choosing a player profile from top-level .profile files in the Save folder.
 * PreShow rescans the folder and opens the new-profile prompt at once when no profile files exist.
 * Loading needs exactly one selection and RunStatus.GameStart; it records the name in settings,
 * loads the profile and makes it current. Cancel is refused with a buzz while no profile is
 * current, and the prompt reshows itself if closed in that state. tempProfileList is a static
 * scratch list shared by scanning, deletion and loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenmevel.Universal;

public class LoadProfileWindow : AbstractZenmevelWindow {
	#region Event Handling
	private LoadProfileWindow() { this.AllowsDragging = false; }
	public static LoadProfileWindow Instance = new LoadProfileWindow();
	protected override void SubclassReinitializeForNewGame() { }
	#endregion Event Handling

	#region Layout
	#region Layout Data
	private ZenmevelButtonToggleSet<string> profileToggleSet;
	private static readonly List<string> tempProfileList = new List<string>();
	#endregion Layout Data

	#region Layout Methods
	protected override void SubclassInit() {
		this.ToolbarText = Language.Current.GetValue("WindowHeader_LoadProfile");
        
		this.profileToggleSet = this.AddButtonToggleSet<string>(550, 200, ZenmevelSize.Create(540,20), null,
			delegate (string Item, bool IsDoubleClick, bool IsRightClick) {
				// Same selection rule as the save list; the window hides only when the load
				// succeeds.
				if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Left && IsDoubleClick && this.profileToggleSet.SelectedItemCount <= 1) {
					this.profileToggleSet.AddSelectedItem(Item);
					if (this.HandleRequestToActuallyLoadProfile())
						this.ShouldBeDrawnNextGUIFrame = false;
					} else if (this.profileToggleSet.SelectedItemCount > 1) {
                        this.profileToggleSet.ClearSelection();
                        this.profileToggleSet.AddSelectedItem(Item);
                    }
			}, null);

		this.BeginRow();
		this.AddLabel(10, 20, string.Empty);
		this.AddButton(300, 26, Language.Current.GetValue("ViewProfileBackups"), delegate (bool a) {
			// Creates the Backup folder if missing, then hands the directory path to Process.Start
			// for the system to open.
			if (!System.IO.Directory.Exists(Configuration.CurrentDirectory + @"Save/Backup/")) System.IO.Directory.CreateDirectory(Configuration.CurrentDirectory + @"Save/Backup/");
			System.Diagnostics.Process.Start(Configuration.CurrentDirectory + @"Save/Backup/");
		});
		this.EndRow();
        
        
		this.BeginRow();

		this.AddLabel(10, 20, string.Empty);
		this.AddButton(100, 26, Language.Current.GetValue("Cancel"), delegate (bool a) {
			// With no current profile, Cancel only buzzes, so this window cannot be left for the
			// main menu yet.
			if (Game.Instance.CurrentLocalPlayerProfile == null) {
				Game.Instance.PlaySound("Buzz", SoundType.Interface);
				return;
			}
			this.ShouldBeDrawnNextGUIFrame = false;
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		});
		
		this.AddLabel(10, 20, string.Empty);
		this.AddButton(130, 26, Language.Current.GetValue("Delete"), delegate (bool a) {
			tempProfileList.Clear();
			tempProfileList.AddRange(this.profileToggleSet.GetSelectedItems());
			// Exactly one selected profile is required; otherwise a popup is shown and nothing is
			// deleted.
			if (tempProfileList.Count != 1) {
				Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoProfile"), Language.Current.GetValue("DeleteNoProfileSelected"));
				return;
			}
			string fileToDelete = tempProfileList[0];
			ConfirmPopup.Instance.Show(string.Empty, "DeleteProfile '" + fileToDelete + "'?", delegate (bool b) {
				// After deleting, the rescan opens the new-profile prompt if this was the last
				// profile.
				File.Delete(Configuration.CurrentDirectory + @"Save/" + fileToDelete + ".profile");
				this.SubclassPreShow();
			}, null);
		});

		this.AddLabel(10, 20, string.Empty);
		this.AddButton(140, 26, Language.Current.GetValue("AddNew"), delegate (bool a) {
			this.HandleAddNewProfile();
		});

		this.AddLabel(10, 20, string.Empty);
		this.AddButton(140, 26, Language.Current.GetValue("Load"), delegate (bool a) {
			if (this.HandleRequestToActuallyLoadProfile())
				this.ShouldBeDrawnNextGUIFrame = false;
		});
        
		this.EndRow();

		this.SetFromControls();
	}

	/// <summary>
	/// Returns early if the prompt is already up, so prompts never stack. Otherwise it hides this
	/// window while the prompt runs. The submit delegate returns true only after creating and
	/// saving a profile.
	/// </summary>
	public void HandleAddNewProfile() {
		if (TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame) return;

		this.ShouldBeDrawnNextGUIFrame = false;
		TextboxInputPopupDark.Instance.Show(Language.Current.GetValue("NameProfile_Header"), string.Empty, delegate (string Value) {
			// Checks run in order: blank, existing file, filename validity, then length.
			if (Value == null || Value == string.Empty) {
				Game.Instance.ShowPopup(string.Empty, Language.Current.GetValue("InvalidProfile_Blank"));
				return false;
			}
            if (System.IO.File.Exists(Configuration.CurrentDirectory + @"Save/" + Value + ".profile")) {
                Game.Instance.ShowPopup(string.Empty, Language.Current.GetValue("InvalidProfile_Duplicate"));
                return false;
            }
			// This check shows no popup of its own and just rejects the name.
			if (!Configuration.ValidateFilename(Value))
			{
				return false;
			}
			// Names over 20 characters are rejected; a 21-character name produces the message with
			// 21 and 20.
			if (Value.Length > 20) {
				Game.Instance.ShowPopup(string.Empty, string.Format(Language.Current.GetValue("ProfileTooLong"), Value.Length, 20));
				return false;
			}
			// Makes the new profile current, writes it, then records its name as last selected and
			// writes settings.
			Game.Instance.CurrentLocalPlayerProfile = PlayerProfile.CreateBrandNew(Value);
			Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
			Game.Instance.GameSettings.LastProfileNameSelected = Value;
			Game.Instance.GameSettings.SaveToDisk();
			return true;
		}, delegate (bool a) {
			// Close callback: with no current profile it buzzes and reshows the prompt; otherwise
			// it brings this window back.
			if (Game.Instance.CurrentLocalPlayerProfile == null) {
				Game.Instance.PlaySound("Buzz", SoundType.Interface);
				TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame = true;
				return;
			}
			this.ShouldBeDrawnNextGUIFrame = true;
		});
	}
	#endregion Layout Methods
	#endregion Layout

	#region Control Overrides
	protected override void SubclassPreShow() {
		try {
			string directory = Configuration.CurrentDirectory + @"Save/";
			if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
			string[] fileNames = Directory.GetFiles(directory, "*.profile", SearchOption.TopDirectoryOnly);
			tempProfileList.Clear();
			foreach (string file in fileNames) {
				tempProfileList.Add(Path.GetFileNameWithoutExtension(file));
			}
			this.profileToggleSet.SetItems(tempProfileList);
			// An empty folder sends the player straight to creating a profile.
			if (tempProfileList.Count == 0) {
				this.HandleAddNewProfile();
			}
		} catch (Exception) {}
	}

	protected override bool SubclassPreRender() {
        this.CenterWindow();
		return true;
	}

	/// <summary>
	/// Returns true only after a successful load; it returns false when the selection is not
	/// exactly one (with a popup), when the run status is not GameStart, or when LoadFromDisk
	/// returns null.
	/// </summary>
	private bool HandleRequestToActuallyLoadProfile() {
		tempProfileList.Clear();
		tempProfileList.AddRange(this.profileToggleSet.GetSelectedItems());
		if (tempProfileList.Count == 1) {
			if (Game.Instance.RunStatus != RunStatus.GameStart) {
				return false;
			}
			// The name is saved as last selected before loading, so it is recorded even if the
			// load then returns null.
			Game.Instance.GameSettings.LastProfileNameSelected = tempProfileList[0];
			Game.Instance.GameSettings.SaveToDisk();
			var loadedProfile = PlayerProfile.LoadFromDisk(tempProfileList[0]);
			if (loadedProfile == null) return false;
			this.ShouldBeDrawnNextGUIFrame = false;
			Game.Instance.CurrentLocalPlayerProfile = loadedProfile;
			return true;
		}
		
		Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoProfile"), Language.Current.GetValue("SelectProfile"));

		return false;
	}
	#endregion Control Overrides
}

/*
 * Singleton window listing saved games. Each PreShow scans the Save folder for top-level .save
 * files, builds entries of name and last write time, optionally sorts them newest first, and fills
 * the list. Double click and Load both call HandleRequestToActuallyLoadGame. Delete removes one
 * confirmed file and rescans, and the sort button flips a settings flag and rescans.
 * tempFileDataList is a static scratch list shared by scanning and deletion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenmevel.Universal;

public class LoadGameMenu : AbstractZenmevelWindow {
	#region Event Handling
	private LoadGameMenu() { this.AllowsDragging = false; }
	public static LoadGameMenu Instance = new LoadGameMenu();
	protected override void SubclassReinitializeForNewGame() { }
	#endregion Event Handling

	#region Layout
	#region Layout Data
	private ZenmevelButtonFileDataSet saveGameToggleSet;
	/// <summary>
	/// Shared scratch list; each user clears it first, so nothing carries over between a scan and a
	/// delete.
	/// </summary>
	private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();
	#endregion Layout Data

	#region Layout Methods
	protected override void SubclassInit() {
		this.ToolbarText = Language.Current.GetValue("WindowHeader_LoadGame");

		this.saveGameToggleSet = this.AddButtonFileDataSet(550, 500, ZenmevelSize.Create(540,20), null,
			delegate (ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick, bool IsRightClick) {
				// A left double click with at most one item selected selects it and loads; any
				// click while several are selected collapses the selection to the clicked item.
				if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Left && IsDoubleClick && this.saveGameToggleSet.SelectedItemCount <= 1) {
					this.saveGameToggleSet.AddSelectedItem(Item);
					this.HandleRequestToActuallyLoadGame();
				} else if (this.saveGameToggleSet.SelectedItemCount > 1) {
                    this.saveGameToggleSet.ClearSelection();
                    this.saveGameToggleSet.AddSelectedItem(Item);
                }
			});

		this.BeginRow();

		this.AddLabel((int) this.saveGameToggleSet.childBounds.width - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140, 20, string.Empty);

		//buttons
		this.AddLabel(20, 20, string.Empty);
		this.AddButton(100, 26, Language.Current.GetValue("Cancel"), delegate (bool a) {
			this.ShouldBeDrawnNextGUIFrame = false;
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		});
		this.AddLabel(20, 20, string.Empty);
		this.AddButton(100, 26, Language.Current.GetValue("Delete"), delegate (bool a) {
			tempFileDataList.Clear();
			tempFileDataList.AddRange(this.saveGameToggleSet.GetSelectedItems());
			// Delete needs exactly one selection; zero or several show a popup and stop.
			if (tempFileDataList.Count != 1) {
				Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoSave"), Language.Current.GetValue("DeleteNoSaveSelected"));
				return;
			}
			string fileToDelete = tempFileDataList[0].Filename;
			ConfirmPopup.Instance.Show(string.Empty, "DeleteSave '" + fileToDelete + "'?", delegate (bool b) {
				// Rebuilds the path from the listed name plus ".save", undoing the extension strip
				// in PreShow, then rescans so the file drops off the list.
				File.Delete(Configuration.CurrentDirectory + @"Save/" + fileToDelete + ".save");
				this.SubclassPreShow();
			}, null);
		});
		this.AddLabel(20, 20, string.Empty);
		this.AddButton(140, 26, Language.Current.GetValue("SortByDate"), delegate (bool a) {
			// Flips the persisted sort preference and rescans to apply it.
			Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
			this.SubclassPreShow();
		});
		this.AddLabel(20, 20, string.Empty);
		this.AddButton(140, 26, Language.Current.GetValue("Load"), delegate (bool a) {
			this.HandleRequestToActuallyLoadGame();
		});

		this.EndRow();

		this.SetFromControls();
	}
	#endregion Layout Methods
	#endregion Layout

	#region Control Overrides
	protected override void SubclassPreShow() {
		try {
			string directory = Configuration.CurrentDirectory + @"Save/";
			// Creating the folder first keeps GetFiles from throwing on first use; other failures
			// are swallowed, leaving the list unchanged.
			if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
			string[] fileNames = Directory.GetFiles(directory, "*.save", SearchOption.TopDirectoryOnly);
			tempFileDataList.Clear();
			foreach (string file in fileNames) {
				tempFileDataList.Add(new ZenmevelButtonFileDataSet.FileData(System.IO.Path.GetFileNameWithoutExtension(file), System.IO.File.GetLastWriteTime(file)));
			}
			
			// When off, entries keep the order GetFiles returned. When on, s2 is compared to s1
			// for newest first, and equal times fall back to ascending name, so "a" comes before
			// "b".
			if (Game.Instance.GameSettings.LastShowSaveLoadByDate) {
				tempFileDataList.Sort(delegate (ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2) {
					int lastResult = s2.LastUpdated.CompareTo(s1.LastUpdated);
					if (lastResult != 0) return lastResult;
					return s1.Filename.CompareTo(s2.Filename);
				});
			}

			this.saveGameToggleSet.SetItems(tempFileDataList);
		} catch (Exception) {}
	}

	protected override bool SubclassPreRender() {
        // Recenters every frame and returns true without calling the base method.
        this.CenterWindow();
		return true;
	}

	private void HandleRequestToActuallyLoadGame() {
	}
	#endregion Control Overrides
}

/*
 * Lists the .save files in the Save folder under Configuration.CurrentDirectory and saves the
 * current game under a name that is typed in or picked from that list. SubclassPreShow rebuilds
 * the list from disk and sorts it newest first when the date setting is on. Clicking an item
 * copies its name into the textbox, and a left double-click saves at once. DoSave checks the name
 * and asks before overwriting on a manual save. FinishSaving then writes the world, records the
 * name as the last savegame and, in ironman mode, queues a quit after a manual save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveGameWindow : AbstractZenmevelWindow
{
  public static SaveGameWindow Instance = new SaveGameWindow();
  private SaveGameWindow()
  {
    this.AllowsDragging = false;
  }
  private ZenmevelButtonFileDataSet saveGameToggleSet;
  private ZenmevelTextbox saveNameTextbox;

  /// <summary>
  /// Shared scratch list, used by both the file listing and the Delete button. It is cleared before
  /// each use.
  /// </summary>
  private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();

  protected override void SubclassReinitializeForNewGame()
  {
  }

  protected override void SubclassInit()
  {
    this.ToolbarText = Language.Current.GetValue( "EscapeMen_SaveGame" );

    this.saveGameToggleSet = this.AddButtonFileDataSet( 550, 500, ZenmevelSize.Create( 540, 20 ), null,
        delegate( ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick, bool IsRightClick )
        {
          this.saveNameTextbox.SetText( Item.Filename );
          // A left double-click saves only when at most one item is selected. With several items
          // selected, the click narrows the selection to this item instead.
          if ( ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Left && IsDoubleClick
              && this.saveGameToggleSet.SelectedItemCount <= 1 )
          {
            this.saveGameToggleSet.AddSelectedItem( Item );
            DoSave();
          }
          else if ( this.saveGameToggleSet.SelectedItemCount > 1 )
          {
            this.saveGameToggleSet.ClearSelection();
            this.saveGameToggleSet.AddSelectedItem (Item );
          }
        } );

    {
      this.saveNameTextbox = this.AddTextbox( 550, 26, string.Empty );
    }

    this.BeginRow();
    // Spacer label whose width is the list width minus the widths of the buttons and gaps after
    // it, 580 pixels in total, so that the row lines up with the list.
    this.AddLabel( (int)this.saveGameToggleSet.childBounds.width - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140 , 20,
        string.Empty );
    this.AddLabel( 20, 20, string.Empty );
    this.AddButton( 100, 26, Language.Current.GetValue( "Cancel" ), delegate( bool a )
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    } );

    this.AddLabel( 20, 20, string.Empty );
    this.AddButton( 100, 26, Language.Current.GetValue( "Delete" ), delegate( bool a )
    {
      tempFileDataList.Clear();
      tempFileDataList.AddRange(this.saveGameToggleSet.GetSelectedItems() );
      // Deleting needs exactly one selected save. Selecting none, or several, shows a notice
      // instead.
      if ( tempFileDataList.Count != 1 )
      {
        Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoSave"), Language.Current.GetValue("DeleteNoSaveSelected"));
      }
      else
      {
        string fileToDelete = tempFileDataList[0].Filename;

        ConfirmPopup.Instance.Show( string.Empty, "DeleteSave '" + fileToDelete + "'?",
            delegate( bool b )
            {
              // Rebuilds the path as Save/<name>.save under the current directory, then relists
              // the files.
              System.IO.File.Delete(Configuration.CurrentDirectory + "Save/" + fileToDelete + ".save");
              this.SubclassPreShow();
            }, null);
      }
    } );

    this.AddLabel( 20, 20, string.Empty );
    this.AddButton( 140, 26, Language.Current.GetValue( "SortByDate" ), delegate( bool a )
   {
     // Flips the sort flag and relists. The flag is stored in GameSettings, so the choice carries
     // over to later showings.
     Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
     this.SubclassPreShow();
   } );

    this.AddLabel( 20, 20, string.Empty );
    this.AddButton( 140, 26, Language.Current.GetValue( "Save" ), delegate( bool a )
    {
      DoSave();
    } );
    this.EndRow();

    this.SetFromControls();
  }

  protected override void SubclassPreShow()
  {
    try
    {
      string directory = Configuration.CurrentDirectory + "Save/";
      if(!System.IO.Directory.Exists(directory))
      {
        System.IO.Directory.CreateDirectory(directory);
      }
      string[] filePaths = System.IO.Directory.GetFiles(directory, "*.save");
      tempFileDataList.Clear();
      foreach(string file in filePaths)
      {
        tempFileDataList.Add(new ZenmevelButtonFileDataSet.FileData(System.IO.Path.GetFileNameWithoutExtension(file),System.IO.File.GetLastWriteTime(file)));
      }

      // Sorts newest first by last write time and breaks ties by filename. Without the flag the
      // list keeps the order Directory.GetFiles returned.
      if ( Game.Instance.GameSettings.LastShowSaveLoadByDate )
        tempFileDataList.Sort( (s1, s2 ) =>
        {
          int dateComp = s2.LastUpdated.CompareTo( s1.LastUpdated );
          if ( dateComp != 0 )
            return dateComp;

          return s1.Filename.CompareTo( s2.Filename);
        } );

      this.saveGameToggleSet.SetItems (tempFileDataList);

    }
    catch ( Exception ) { }
  }

  protected override bool SubclassPreRender()
  {
    CenterWindow();

    return true;
  }

  private void DoSave()
  {
    string fileName = this.saveNameTextbox.GetText();
    DoSave(fileName, false, false);
  }

  public void DoSave(string fileName, bool IsAutomaticSave, bool IsSaveAndQuitSave)
  {
    // Manual saves with names longer than 20 characters are rejected with a popup. For example, a
    // 25-character name shows the limit 20 and the length 25. Automatic and save-and-quit saves
    // skip this check.
    if ( fileName.Length > 20 && !IsAutomaticSave && !IsSaveAndQuitSave )
    {
      Popup.Instance.Show( string.Empty, string.Format( Language.Current.GetValue( "SavegameNameTooLong" ), 20, fileName.Length ), false, OptOutType.None );
      return;
    }
    if ( fileName == null || fileName == string.Empty ) return;
    if ( !Configuration.ValidateFilename(fileName)) return;

    // Nothing is saved while the run status is GameStart.
    if ( Game.Instance.RunStatus != RunStatus.GameStart )
    {
      string target = Configuration.CurrentDirectory + "Save/" + fileName + ".save";
      // Only a manual save asks for confirmation before replacing an existing file. Automatic and
      // save-and-quit saves overwrite it without asking.
      if ( System.IO.File.Exists( target ) && !IsAutomaticSave && !IsSaveAndQuitSave)
      {
        ConfirmPopup.Instance.Show( Language.Current.GetValue( "SaveOverwrite_Header" ),
          string.Format( Language.Current.GetValue( "SaveOverwrite_Text" ), fileName ), delegate( bool a )
          {
            FinishSaving(fileName, IsAutomaticSave);
          }, null );
      }
      else
        FinishSaving(fileName, IsAutomaticSave);
    }
  }
  private void FinishSaving(string fileName, bool IsAutomaticSave)
  {
    this.ShouldBeDrawnNextGUIFrame = false;
    World.Instance.SaveEverythingRightNow(fileName);
    // Settings are written to disk only when the last-savegame name actually changes.
    if ( Game.Instance.GameSettings.LastSavegame != fileName )
    {
      Game.Instance.GameSettings.LastSavegame = fileName;
      Game.Instance.GameSettings.SaveToDisk();
    }

    // In ironman mode a manual save ends the session. Queued ability uses are cancelled first, so
    // QuitGame is added to an emptied queue.
    if ( World.Instance.IsIronman && !IsAutomaticSave )
    {
      QueuedAbilityUse QA = QueuedAbilityUse.Create(AbilityType.QuitGame);
      Game.Instance.CancelAllQueuedAbilityUses();
      Game.Instance.QueueAbilityUse(QA);
    }
  }
}

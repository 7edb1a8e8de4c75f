/*
 * Shows the current local player profile's statistics as a two-column grid inside a popup window
 * that blocks other input. SubclassInit builds the grid once: a header row, then one row per label
 * the profile supplies, with the value cell of each row left empty. SubclassPreShow refills those
 * value cells from the profile every time the window is about to show. It also sets the header
 * text and lays out the two bottom buttons. Which controls are visible follows currentTab, and the
 * enum has only one real tab.
 */
using System.Collections.Generic;
using UnityEngine;

/// Used to just show full stats. May be expanded later.
public class ProfileStatisticsWindow : AbstractZenmevelWindow
{
  /// <summary>
  /// Single shared instance. The constructor is private, so every caller goes through this field.
  /// </summary>
  public static ProfileStatisticsWindow Instance = new ProfileStatisticsWindow();
  private const int GRID_HEIGHT = 395;
  private ZenmevelGrid PlayerSquadStatsGrid;
  /// <summary>
  /// Filled once in SubclassInit. Its count fixes how many data rows the grid has, and the value
  /// refresh in SubclassPreShow loops over that count.
  /// </summary>
  private readonly List<string> factionStatsLabels = new List<string>();
  /// <summary>
  /// Refilled on every PreShow. Entry v goes into grid row v + 1, because row 0 is the header.
  /// </summary>
  private readonly List<string> PlayerSquadStatsValues = new List<string>();
  private ZenmevelButton closeButton;
  private ZenmevelButton openProfilesButton;
  private enum StatisticsWindowTab
  {
    PlayerSquadStats, //force break
    /// <summary>
    /// Counts the real tabs and is never shown as a tab itself.
    /// </summary>
    Length
  }
  private StatisticsWindowTab currentTab;

  /// <summary>
  /// Controls that HideAllTabSpecificElements hides together before the current tab's controls are
  /// shown again.
  /// </summary>
  private List<AbstractZenmevelControl> tabSpecificControls = new List<AbstractZenmevelControl>();

  private ProfileStatisticsWindow()
  {
    IsPopupAndShouldPreventOtherInput = true;
  }

  protected override void SubclassReinitializeForNewGame()
  {
  }

  private void SwitchToTab( StatisticsWindowTab NewTab )
  {
    // Choosing the tab already shown does nothing. Only a real change hides everything, closes any
    // expanded dropdown or active textbox, and shows the new tab's controls.
    if ( this.currentTab != NewTab )
    {
      this.currentTab = NewTab;
      HideAllTabSpecificElements();
      ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
      ShowElementsForTab( currentTab );
    }
  }

  protected override void SubclassInit()
  {
    this.SetSize( 770, 530 );

    //Stats
    {
      // Labels are read only here, so the number of grid rows stays fixed for the window's
      // lifetime even though values are reread on every PreShow.
      Game.Instance.CurrentLocalPlayerProfile.PopulateLabels(factionStatsLabels, true, true);
      PlayerSquadStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT);
      this.tabSpecificControls.Add(PlayerSquadStatsGrid);

      PlayerSquadStatsGrid.DisableDrawingOfDividers = true;        //extremely not good for performance

      // Row 0 is the header row, and data rows start at index 1.
      ZenmevelGridRow row = PlayerSquadStatsGrid.AddRow();
      row.MinimumHeight = 20; row.MaximumHeight = 60;

      ZenmevelGridCell cell = row.AddCell(Language.Current.GetValue("Statistics_Stat"), true);
      cell.ForegoundColor = ColorMath.LightYellow; cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition c0 = PlayerSquadStatsGrid.AddColumn();
      c0.MinimumWidth = 20; c0.MaximumWidth = 450; c0.Alignment = TextAlign.Right;
      cell = row.AddCell(Language.Current.GetValue("Statistics_Value"), true);
      cell.ForegoundColor = ColorMath.LightYellow; cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition c1 = PlayerSquadStatsGrid.AddColumn();
      c1.MinimumWidth = 80; c1.MaximumWidth = 200; c1.Alignment = TextAlign.Right;

      for ( int v = 0; v < factionStatsLabels.Count; v++ )
      {
        row = PlayerSquadStatsGrid.AddRow();
        row.MinimumHeight = 20; row.MaximumHeight = 200;
        // Cell 0 gets the label and every other column starts empty. SubclassPreShow fills cell 1
        // later.
        for ( int a = 0; a < PlayerSquadStatsGrid.ColumnDefinitions.Count; a++ )
        {
          if ( a == 0 )
            row.AddCell( factionStatsLabels[v], false );
          else
            row.AddCell( string.Empty, false );
        }
      }
    }

    //bottom row
    {
      closeButton = this.AddButton( 200, 26, Language.Current.GetValue( "Close" ),
          delegate( bool a )
          {
            this.ShouldBeDrawnNextGUIFrame = false;
          } );
      openProfilesButton = this.AddButton( 200, 26, Language.Current.GetValue( "ViewAllProfiles" ),
          delegate( bool a )
          {
            LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
          } );
    }

    this.CenterWindow();
  }

  protected override void SubclassPreShow()
  {
    //header
    {
      this.ToolbarText = string.Format(Language.Current.GetValue("ProfileStatisticsHeader"), Game.Instance.CurrentLocalPlayerProfile.ProfileName);
    }

    //Stats
    {
      PlayerSquadStatsValues.Clear();
      Game.Instance.CurrentLocalPlayerProfile.PopulateValues(PlayerSquadStatsValues, true, false, true, false);
      // Values are indexed by label position, so PopulateValues must return at least as many
      // entries as there are labels. For example, value 0 goes into Rows[1].Cells[1].
      for ( int v = 0; v < factionStatsLabels.Count; v++ )
        PlayerSquadStatsGrid.Rows[v + 1].Cells[1].Text = PlayerSquadStatsValues[v];
    }

    //bottom row
    {
      // Centers both buttons as one block. With widths of 200 and 200 plus the 4-pixel gap,
      // unifiedWidth is 404, so in a 770-wide window Close starts at x 183 and the profiles button
      // at 183 + 200 + 4 = 387.
      float unifiedWidth = this.closeButton.childBounds.width
          + 4
          + this.openProfilesButton.childBounds.width;

      // Sits the buttons on the bottom edge, raised by the toolbar height.
      this.closeButton.childBounds.y = this.Bounds.height - this.closeButton.childBounds.height - this.ToolbarHeight;
      this.closeButton.childBounds.x = (this.Bounds.width - unifiedWidth ) / 2f;
      this.openProfilesButton.childBounds.y = closeButton.childBounds.y;
      this.openProfilesButton.childBounds.x = closeButton.childBounds.xMax + 4;
    }

    CenterWindow();
  }

  public void Show()
  {
    // Calling Show while the window is already showing returns early, so the tab layout is not
    // redone.
    if ( this.ShouldBeDrawnNextGUIFrame )
      return;

    if ( !this.HasInitialized )
      this.PreShow();

    ShouldBeDrawnNextGUIFrame = true;

    // Resets visibility so that only the current tab's controls show.
    HideAllTabSpecificElements();
    ShowElementsForTab( currentTab );
  }

  private void HideAllTabSpecificElements()
  {
    foreach ( AbstractZenmevelControl control in this.tabSpecificControls )
    {
      control.IsVisible = false;
    }
  }

  private void ShowElementsForTab( StatisticsWindowTab Tab )
  {
    float offsetX = 0;
    switch ( Tab )
    {
      case StatisticsWindowTab.PlayerSquadStats:
        this.PlayerSquadStatsGrid.IsVisible = true;
        this.PlayerSquadStatsGrid.childBounds.x = 2;
        this.PlayerSquadStatsGrid.childBounds.y = offsetX;
        break;

      case StatisticsWindowTab.Length: break;
      default: break;
    }
  }
}

/*
 * A tabbed statistics window with eight tabs, each showing one of eight grids: all-time and
 * last-day high scores, four two-column stat grids (all-time, adventure, today, session) that
 * share one label list, a detailed-stat grid and an achievements grid. SubclassInit builds every
 * tab button and grid once, with the value cells left empty. SubclassPreShow fills the stat values
 * and achievement states. Show fills the high-score grids and picks the tab. Rows are looked up by
 * index, so each grid's row i+1 must stay paired with entry i of its data list, since row 0 is the
 * header.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StatisticsPopup : AbstractZenmevelWindow {

  /// <summary>
  /// The single shared window. The constructor is private, so this field is the only way to get an
  /// instance.
  /// </summary>
  public static StatisticsPopup Instance = new StatisticsPopup();
  
  /// <summary>
  /// Also used as the minimum row height and minimum column width in every grid. Changing it
  /// changes those sizes as well as the number of high-score rows.
  /// </summary>
  public const int MAXIMUM_HIGH_SCORES_TO_SHOW = 20;

  /// <summary>
  /// When SubclassInit's loop reaches this tab it ends the current row and starts a new one. Tabs 0
  /// to 2 go on the first row and tabs 3 to 7 on the second.
  /// </summary>
  private const StatisticsWindowTab StartOfSecondRow = StatisticsWindowTab.SummaryStats;
  /// <summary>
  /// Values double as indices into tabButtons, and Length sizes that array and bounds the build
  /// loop. A name ending in "_2x" doubles the button's width. Each name also forms a language key,
  /// so renaming a member changes which text is looked up.
  /// </summary>
  private enum StatisticsWindowTab : int {
    AllTimeHighScores = 0,
    TodayHighScores = 1,
    Achievements_2x = 2,

    SummaryStats = 3,
    DetailedStats = 4,
    TodayStats = 5,
    SessionStats = 6,
    AdventureStats = 7,
    
    Length = 8
  }

  /// <summary>
  /// Every grid gets this height and is placed at the same spot. Only the grid for the current tab
  /// is visible.
  /// </summary>
  private const int GRID_HEIGHT = 395;
  private ZenmevelGrid allTimeHighScoreGrid = null;
  /// <summary>
  /// Refilled and sorted on every Show from the recorded games, then written into
  /// allTimeHighScoreGrid.
  /// </summary>
  private readonly List<RecordedGame> allTimeHighScoreData = new List<RecordedGame>();
  private ZenmevelGrid todayHighScoreGrid = null;
  /// <summary>
  /// Holds only games from the last 24 hours, rebuilt on every Show.
  /// </summary>
  private readonly List<RecordedGame> todayHighScoreData = new List<RecordedGame>();

  private ZenmevelGrid summaryStatsGrid = null;
  /// <summary>
  /// Filled once in SubclassInit. All four summary grids take their row count and first-column text
  /// from this list.
  /// </summary>
  private readonly List<string> summaryStatsLabels = new List<string>();
  /// <summary>
  /// Refilled in SubclassPreShow. Entry i goes into row i+1 of summaryStatsGrid.
  /// </summary>
  private readonly List<string> summaryStatsValues = new List<string>();

  private ZenmevelGrid summaryAdventureStatsGrid = null;
  /// <summary>
  /// Stays empty when there is no current adventure. SubclassPreShow then writes blank text instead
  /// of indexing it.
  /// </summary>
  private readonly List<string> summaryAdventureStatsValues = new List<string>();

  private ZenmevelGrid summaryTodayStatsGrid = null;
  private readonly List<string> summaryTodayStatsValues = new List<string>();

  private ZenmevelGrid summarySessionStatsGrid = null;
  private readonly List<string> summarySessionStatsValues = new List<string>();

  private ZenmevelGrid detailedStatsGrid = null;
  /// <summary>
  /// Filled once in SubclassInit with a different flag pair than the summary labels, and sets the
  /// detailed grid's row count.
  /// </summary>
  private readonly List<string> detailedStatsLabels = new List<string>();
  private readonly List<string> detailedStatsValues = new List<string>();

  private ZenmevelGrid achievementsGrid = null;

  private StatisticsPopup() {}

  /// <summary>
  /// Kept between shows. Show overrides it for adventure mode and moves it off AdventureStats
  /// otherwise.
  /// </summary>
  private StatisticsWindowTab currentTab = StatisticsWindowTab.AllTimeHighScores;
  private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)StatisticsWindowTab.Length];
  /// <summary>
  /// Kept separately so that Show can hide this tab in every mode. The adventure grid is only
  /// reached through adventure mode.
  /// </summary>
  private ZenmevelButton adventureTabButton = null;
  /// <summary>
  /// Does nothing when the tab is already current. Otherwise it restores the old button's default
  /// colour and style, highlights the new one in yellow with custom style 8, then hides every grid
  /// and shows the new tab's grid.
  /// </summary>
  private void SwitchToTab(StatisticsWindowTab NewTab) {
    if ( currentTab != NewTab ) {
      tabButtons[(int)currentTab].RevertTextColorToDefault(); tabButtons[(int)currentTab].Style = null;
      currentTab = NewTab;
      tabButtons[(int)currentTab].TextColor = ColorMath.Yellow; tabButtons[(int)currentTab].TextBorderColor = ColorMath.DarkYellow; tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

      HideAllTabSpecificElements();
      ShowElementsForTab(currentTab);
    }
  }

  /// <summary>
  /// Holds every grid and nothing else, so hiding these leaves the tab buttons and btnConfirm
  /// visible.
  /// </summary>
  private List<AbstractZenmevelControl> tabSpecificControls = new List<AbstractZenmevelControl>();
  private ZenmevelButton btnConfirm = null;

  /// <summary>
  /// Builds all controls once at a 770 by 530 size. Grids, their columns and their row counts are
  /// fixed here, and later methods only change cell contents.
  /// </summary>
  protected override void SubclassInit() {
    SetSize(770, 530);

    BeginRow();
    // The enum is walked in order, so the tab buttons land in tabButtons at their own enum index.
    for( StatisticsWindowTab i = (StatisticsWindowTab)(0); i < StatisticsWindowTab.Length; i++ ) {
      if ( i == StartOfSecondRow ) { EndRow(); BeginRow(); }
      // A for loop has one shared variable. Without this copy every click delegate would see the
      // final value, Length, and index past tabButtons.
      StatisticsWindowTab tabForDelegate = i;
      // Width is 160, or 320 for Achievements_2x. The caption key is "StatisticsWindowTab_" plus
      // the member name, for example StatisticsWindowTab_SummaryStats.
      tabButtons[(int)i] = AddButton(i.ToString().EndsWith("_2x") ? (160 * 2) : 160, 26, Language.Current.GetValue("StatisticsWindowTab_" + i.ToString()), delegate {
        SwitchToTab(tabForDelegate);
      });
      if ( i == StatisticsWindowTab.AdventureStats ) adventureTabButton = tabButtons[(int)i];
    }
    // SwitchToTab only restyles on a change, so the starting tab's highlight is applied here
    // directly.
    tabButtons[(int)currentTab].TextColor = ColorMath.Yellow; tabButtons[(int)currentTab].TextBorderColor = ColorMath.DarkYellow; tabButtons[(int)currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];
    EndRow();

    //all time high scores
    List<string> gridColumnsToUse = new List<string>();
    // Both high-score grids use these 13 keys as their column headers. Their order fixes cell
    // indices 0 to 12, which PopulateHighScoreGrid writes by number, so any reordering must be
    // matched there.
    gridColumnsToUse.Add("RecordedGame_PlayerDescription");
    gridColumnsToUse.Add("RecordedGame_Score");
    gridColumnsToUse.Add("RecordedGame_Timestamp");
    gridColumnsToUse.Add("RecordedGame_GameStyle");
    gridColumnsToUse.Add("RecordedGame_ActionDifficulty");
    gridColumnsToUse.Add("RecordedGame_TimeLimit");
    gridColumnsToUse.Add("RecordedGame_ActualTimeSpent");
    gridColumnsToUse.Add("RecordedGame_MoveLimit");
    gridColumnsToUse.Add("RecordedGame_ActualMovesUsed");
    gridColumnsToUse.Add("RecordedGame_ActualBlocksCleared");
    gridColumnsToUse.Add("RecordedGame_Won");
    gridColumnsToUse.Add("RecordedGame_NumberOfPlayers");
    gridColumnsToUse.Add("RecordedGame_PlayerRelationship");
    // Each grid is registered in tabSpecificControls as soon as it is created, so
    // HideAllTabSpecificElements covers it.
    allTimeHighScoreGrid = AddZenmevelGrid(740, GRID_HEIGHT);  tabSpecificControls.Add(allTimeHighScoreGrid);
    // Row 0 is the header. Data rows are always addressed as index plus one.
    ZenmevelGridRow headerRow = allTimeHighScoreGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    foreach( string labelKey in gridColumnsToUse ) {
      AddHighScoreGridColumn(headerRow, labelKey);
    }
    // Exactly 20 blank data rows. By now the header loop has defined 13 columns, so each row gets
    // 13 empty cells.
    for( int i = 0; i < MAXIMUM_HIGH_SCORES_TO_SHOW; i++ ) {
      ZenmevelGridRow row = allTimeHighScoreGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < allTimeHighScoreGrid.ColumnDefinitions.Count; j++ ) {
        row.AddCell("", false);
      }
    }

    //today's high scores
    todayHighScoreGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(todayHighScoreGrid);
    // Same header and 20 blank rows as the all-time grid, using the same column key list.
    headerRow = todayHighScoreGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    foreach( string labelKey in gridColumnsToUse ) {
      AddHighScoreGridColumn(headerRow, labelKey);
    }
    for( int i = 0; i < MAXIMUM_HIGH_SCORES_TO_SHOW; i++ ) {
      ZenmevelGridRow row = todayHighScoreGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < todayHighScoreGrid.ColumnDefinitions.Count; j++ ) {
        row.AddCell("", false);
      }
    }


    //Now, to get some labels for the summary stats
    Game.Instance.GameSettings.AllTimeStatistics.PopulateLabels(summaryStatsLabels, true, false);

    //summary stats
    summaryStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(summaryStatsGrid);
    // The labels were fetched just above, before the grid, because the row loop below needs their
    // count.
    summaryStatsGrid.DisableDrawingOfDividers = true;
    headerRow = summaryStatsGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    {
      // First column, up to 450 wide, holds the stat names.
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Stat"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summaryStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 450;
    }
    {
      // Second column, up to 100 wide, holds the values written by SubclassPreShow into Cells[1].
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Value"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summaryStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 100;
    }

    // One row per label, with the label in cell 0 and an empty value cell 1.
    for( int i = 0; i < summaryStatsLabels.Count; i++ ) {
      ZenmevelGridRow row = summaryStatsGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < summaryStatsGrid.ColumnDefinitions.Count; j++ ) {
        if ( j == 0 ) row.AddCell(summaryStatsLabels[i], false);
        else row.AddCell("", false);
      }
    }

    
    //summary adventure stats
    summaryAdventureStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(summaryAdventureStatsGrid);
    // Built the same way as the summary grid and from the same labels. SubclassPreShow's single
    // loop indexes all four summary grids with the same i.
    summaryAdventureStatsGrid.DisableDrawingOfDividers = true;
    headerRow = summaryAdventureStatsGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Stat"), true);
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summaryAdventureStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 450;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Value"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summaryAdventureStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 100;
    }

    // Row count comes from summaryStatsLabels, so the adventure values list must have at least
    // that many entries whenever it is used.
    for( int i = 0; i < summaryStatsLabels.Count; i++ ) {
      ZenmevelGridRow row = summaryAdventureStatsGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < summaryAdventureStatsGrid.ColumnDefinitions.Count; j++ ) {
        if ( j == 0 ) row.AddCell(summaryStatsLabels[i], false);
        else row.AddCell("", false);
      }
    }



    //summary today stats
    summaryTodayStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(summaryTodayStatsGrid);
    // Same layout and labels as the summary grid, filled from today's statistics.
    summaryTodayStatsGrid.DisableDrawingOfDividers = true;
    headerRow = summaryTodayStatsGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Stat"), true);
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summaryTodayStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 450;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Value"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summaryTodayStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 100;
    }

    for( int i = 0; i < summaryStatsLabels.Count; i++ ) {
      ZenmevelGridRow row = summaryTodayStatsGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < summaryTodayStatsGrid.ColumnDefinitions.Count; j++ ) {
        if ( j == 0 ) row.AddCell(summaryStatsLabels[i], false);
        else row.AddCell("", false);
      }
    }

    
    //summary session stats
    summarySessionStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(summarySessionStatsGrid);
    // Same layout and labels again, filled from the current session's statistics.
    summarySessionStatsGrid.DisableDrawingOfDividers = true;
    headerRow = summarySessionStatsGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Stat"), true);
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summarySessionStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 450;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Value"), true);
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = summarySessionStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 100;
    }

    for( int i = 0; i < summaryStatsLabels.Count; i++ ) {
      ZenmevelGridRow row = summarySessionStatsGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < summarySessionStatsGrid.ColumnDefinitions.Count; j++ ) {
        if ( j == 0 ) row.AddCell(summaryStatsLabels[i], false);
        else row.AddCell("", false);
      }
    }



    //Now, to get some labels for the detailed stats
    Game.Instance.GameSettings.AllTimeStatistics.PopulateLabels(detailedStatsLabels, false, true);

    //detailed stats
    detailedStatsGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(detailedStatsGrid);
    // The detailed labels come from a second PopulateLabels call with the flags swapped, so this
    // grid has its own row count.
    detailedStatsGrid.DisableDrawingOfDividers = true;
    headerRow = detailedStatsGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Stat"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = detailedStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 450;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Statistics_Value"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = detailedStatsGrid.AddColumn();
      columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 100;
    }

    for( int i = 0; i < detailedStatsLabels.Count; i++ ) {
      ZenmevelGridRow row = detailedStatsGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < detailedStatsGrid.ColumnDefinitions.Count; j++ ) {
        if ( j == 0 ) row.AddCell(detailedStatsLabels[i], false);
        else row.AddCell("", false);
      }
    }

    //achievements
    achievementsGrid = AddZenmevelGrid(740, GRID_HEIGHT); tabSpecificControls.Add(achievementsGrid);
    // The first header cell is left blank because column 0 holds only achievement images.
    headerRow = achievementsGrid.AddRow(); headerRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; headerRow.MaximumHeight = 60;
    headerRow.AddCell("", true);
    {
      ZenmevelGridColumnDefinition columnDef = achievementsGrid.AddColumn();
      // Fixed column widths of 72, 102, 293 and 100 make the columns 567 wide in total.
      columnDef.MinimumWidth = 72; columnDef.MaximumWidth = 72;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Name"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = achievementsGrid.AddColumn();
      columnDef.MinimumWidth = 102; columnDef.MaximumWidth = 102;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Description"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = achievementsGrid.AddColumn();
      columnDef.MinimumWidth = 293; columnDef.MaximumWidth = 293;
    }
    {
      ZenmevelGridCell cell = headerRow.AddCell(Language.Current.GetValue("Achievements_Completed"), true); 
      cell.ForegoundColor = ColorMath.LightYellow;
      cell.BackgroundColor = Color.black;
      ZenmevelGridColumnDefinition columnDef = achievementsGrid.AddColumn();
      columnDef.MinimumWidth = 100; columnDef.MaximumWidth = 100;
    }

    // Row i+1 matches AllAchievements[i], and SubclassPreShow relies on that order. Cell 0 starts
    // with the off image, cells 1 and 2 hold name and description, and status cell 3 is filled
    // later.
    for( int i = 0; i < Achievement.AllAchievements.Count; i++ ) {
      ZenmevelGridRow row = achievementsGrid.AddRow(); row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW; row.MaximumHeight = 200;
      for( int j = 0; j < achievementsGrid.ColumnDefinitions.Count; j++ ) {
        switch( j ) {
          case 0: row.AddCell(Achievement.AllAchievements[i].OffImage); break;
          case 1: row.AddCell(Achievement.AllAchievements[i].Name, false); break;
          case 2: row.AddCell(Achievement.AllAchievements[i].Description, false); break;
          default: row.AddCell("", false); break;
        }
      }
    }
    
    // The delegate is read when the button is clicked, so the one passed to the latest Show
    // decides the action. With none, every window is hidden and the main menu is shown.
    btnConfirm = AddButton(200, 26, Language.Current.GetValue("OK"), delegate {
      if (ConfirmClickedDelegate != null) {
        ConfirmClickedDelegate(false);
      } else {
        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
      }
    });

    // Centred once here. SubclassPreShow centres it again after moving the OK button.
    CenterWindow();
  }

  /// <summary>
  /// Adds a header cell and a column definition as a pair, so the column count always equals the
  /// header cell count. Each column is 20 to 175 wide.
  /// </summary>
  private void AddHighScoreGridColumn(ZenmevelGridRow HeaderRow, string ColumnHeadLabelLocaKey) {
    ZenmevelGridCell cell = HeaderRow.AddCell(Language.Current.GetValue(ColumnHeadLabelLocaKey), true); 
    cell.ForegoundColor = ColorMath.LightYellow;
    cell.BackgroundColor = Color.black;
    ZenmevelGridColumnDefinition columnDef = HeaderRow.Table.AddColumn();
    columnDef.MinimumWidth = MAXIMUM_HIGH_SCORES_TO_SHOW; columnDef.MaximumWidth = 175;
  }

  /// <summary>
  /// Rewrites the value column of every stat grid and the achievement states. It depends on
  /// SubclassInit having created the rows it indexes.
  /// </summary>
  protected override void SubclassPreShow() {
    // Cleared first so that each refresh starts from empty lists, keeping value i aligned with
    // label i.
    summaryStatsValues.Clear();
    summaryAdventureStatsValues.Clear();
    summaryTodayStatsValues.Clear();
    summarySessionStatsValues.Clear();
    Game.Instance.GameSettings.AllTimeStatistics.PopulateValues(summaryStatsValues, true, false);
    // Only queried when an adventure exists. Otherwise summaryAdventureStatsValues stays empty.
    if ( Game.Instance.CurrentAdventureState != null )
      Game.Instance.CurrentAdventureState.Statistics.PopulateValues(summaryAdventureStatsValues, true, false);
    Game.Instance.GameSettings.TodaysStatistics.PopulateValues(summaryTodayStatsValues, true, false);
    Game.Instance.CurrentSessionStatistics.PopulateValues(summarySessionStatsValues, true, false);
    // The loop runs to the label count, so every values list it indexes needs at least that many
    // entries.
    for( int i = 0; i < summaryStatsLabels.Count; i++ ) {
      summaryStatsGrid.Rows[i+1/*+1 for header*/].Cells[1].Text = summaryStatsValues[i];
      // Without an adventure the cells are blanked, so no stale values from an earlier adventure
      // stay on screen.
      if ( Game.Instance.CurrentAdventureState != null )
        summaryAdventureStatsGrid.Rows[i+1/*+1 for header*/].Cells[1].Text = summaryAdventureStatsValues[i];
      else
        summaryAdventureStatsGrid.Rows[i+1/*+1 for header*/].Cells[1].Text = "";
      summaryTodayStatsGrid.Rows[i+1/*+1 for header*/].Cells[1].Text = summaryTodayStatsValues[i];
      summarySessionStatsGrid.Rows[i+1/*+1 for header*/].Cells[1].Text = summarySessionStatsValues[i];
    }

    // Refilled with the same flag pair used for detailedStatsLabels, so entry i is the value for
    // label i.
    detailedStatsValues.Clear();
    Game.Instance.GameSettings.AllTimeStatistics.PopulateValues(detailedStatsValues, false, true);
    for( int i = 0; i < detailedStatsLabels.Count; i++ ) {
      detailedStatsGrid.Rows[i+1/*+1 for header*/].Cells[1].Text = detailedStatsValues[i];
    }

    // Counted during the loop below and shown in the achievements tab caption.
    int achievementsEarned = 0;
    for (int i = 0; i < Achievement.AllAchievements.Count; i++) {
      ZenmevelGridCell imageCell = achievementsGrid.Rows[i + 1/*+1 for header*/].Cells[0];
      ZenmevelGridCell statusCell = achievementsGrid.Rows[i + 1/*+1 for header*/].Cells[3];
      statusCell.BackgroundColor = Color.black;
      // The dictionary maps achievement type to the time it was earned. A type is earned exactly
      // when it is a key.
      if (Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey(Achievement.AllAchievements[i].Type)) {
        achievementsEarned++;
        // The image is swapped only when the cell does not already hold exactly the on image, so
        // repeated shows leave a correct cell alone.
        if (imageCell.GetImageCount() != 1 || imageCell.GetImage(0) != Achievement.AllAchievements[i].OnImage) {
          imageCell.ClearImages();
          imageCell.AddImage(Achievement.AllAchievements[i].OnImage);
        }

        DateTime dateEarned = Game.Instance.GameSettings.AllTimeStatistics.Achievements[Achievement.AllAchievements[i].Type];
        // Earned on today's calendar date shows a 12-hour time such as "03:15 PM" in yellow. Any
        // earlier day shows a year-month-day date in green.
        if ( dateEarned.Day == System.DateTime.Now.Day && dateEarned.Month == DateTime.Now.Month && dateEarned.Year == DateTime.Now.Year ) {
          //Today!
          statusCell.Text = dateEarned.ToString("hh:mm tt");
          statusCell.ForegoundColor = ColorMath.LightYellow;
        } else {
          //Not today
          statusCell.Text = dateEarned.ToString("yyyy-MM-dd");
          statusCell.ForegoundColor = ColorMath.LightGreen;
        }
      } else {
        if (imageCell.GetImageCount() != 1 || imageCell.GetImage(0) != Achievement.AllAchievements[i].OffImage) {
          imageCell.ClearImages();
          imageCell.AddImage(Achievement.AllAchievements[i].OffImage);
        }

        // Unearned achievements show the localized "No" in red. The status cell's background was
        // set to black above for both cases.
        statusCell.Text = Language.Current.GetValue("No");
        statusCell.ForegoundColor = ColorMath.LightRed;
      }

    }
    // With 3 earned out of 10, the caption reads the tab name, four spaces, then "3", the out-of
    // text, and "10".
    tabButtons[(int)StatisticsWindowTab.Achievements_2x].SetText(Language.Current.GetValue("StatisticsWindowTab_Achievements_2x") + "    " + achievementsEarned + " " + Language.Current.GetValue("AchievementsOutOf") + " " + Achievement.AllAchievements.Count);
    // Pins the OK button to the bottom of the window, above the toolbar height.
    btnConfirm.childBounds.y = Bounds.height - btnConfirm.childBounds.height - ToolbarHeight;
    // Centres the button horizontally. A 200-wide button in a 770-wide window gives x = (770 -
    // 200) / 2 = 285.
    btnConfirm.childBounds.x = (Bounds.width - btnConfirm.childBounds.width) / 2f;
    CenterWindow();
  }

  /// <summary>
  /// Set on every Show that opens the window. When it is null, the OK button falls back to
  /// returning to the main menu.
  /// </summary>
  private ZenmevelButtonClickDelegate ConfirmClickedDelegate = null;
  /// <summary>
  /// Acts only when the window is hidden, so a call while it is visible changes nothing, including
  /// the delegate and the toolbar text. Adventure mode makes a palette-style popup that blocks
  /// other input, hides every tab button and forces the adventure tab. Otherwise the window counts
  /// as a main menu window.
  /// </summary>
  public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, bool AdventureMode) {
    if ( !this.IsVisible ) {
      if ( AdventureMode ) {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsPopupAndShouldPreventOtherInput = true;
      } else {
        this.IsPaletteStyleWindow = false;
        this.CountsAsMainMenuWindow = true;
        this.IsPopupAndShouldPreventOtherInput = false;
      }
      if (!this.HasInitialized) this.PreShow();
      this.IsVisible = true;
      this.ToolbarText = Content;
      this.ConfirmClickedDelegate = ConfirmClickedDelegate;
      // In adventure mode no tab buttons are shown, so the user cannot leave the adventure tab.
      foreach( ZenmevelButton button in tabButtons ) button.IsVisible = !AdventureMode;
      // Hidden in both modes. That is why a normal show moves off AdventureStats just below.
      this.adventureTabButton.IsVisible = false;
      if ( AdventureMode ) currentTab = StatisticsWindowTab.AdventureStats;
      else if ( currentTab == StatisticsWindowTab.AdventureStats ) currentTab = StatisticsWindowTab.AllTimeHighScores;


      //First the all time grid
      allTimeHighScoreData.Clear();
      // Every recorded game is copied in and then sorted, so the grid shows the first 20 after
      // sorting.
      foreach (RecordedGame recordedGame in Game.Instance.GameSettings.RecordedGames) {
        RecordedGame recordedGameForDelegate = recordedGame;
        allTimeHighScoreData.Add(recordedGameForDelegate);
      }
      // Sorted by descending absolute score, using the comparer below.
      allTimeHighScoreData.Sort(CompareRecordedGamesForHighScoreData);
      PopulateHighScoreGrid(allTimeHighScoreGrid, allTimeHighScoreData);

      //Now the todays' grid
      todayHighScoreData.Clear();
      foreach (RecordedGame recordedGame in Game.Instance.GameSettings.RecordedGames) {
        RecordedGame recordedGameForDelegate = recordedGame;
        // Keeps games stamped at or after now minus 24 hours. This is a rolling window, not a
        // calendar day, so a game from 23 hours ago is included even when PopulateHighScoreGrid
        // shows its date instead of a time.
        if (DateTime.Compare(recordedGameForDelegate.Timestamp, System.DateTime.Now.AddDays(-1)) >= 0) {
          todayHighScoreData.Add(recordedGameForDelegate);
        }
      }
      todayHighScoreData.Sort(CompareRecordedGamesForHighScoreData);
      PopulateHighScoreGrid(todayHighScoreGrid, todayHighScoreData);

      // Resets the caption to the localized OK each time the window opens.
      btnConfirm.SetText(Language.Current.GetValue("OK"));

      // Shows the grid for currentTab, which may have just been changed above.
      HideAllTabSpecificElements();
      ShowElementsForTab(currentTab);

      // Repositions the OK button the same way SubclassPreShow does.
      btnConfirm.childBounds.y = Bounds.height - btnConfirm.childBounds.height - ToolbarHeight;
      btnConfirm.childBounds.x = (Bounds.width - btnConfirm.childBounds.width) / 2f;
    }
  }

  /// <summary>
  /// Compares |Right| with |Left|, so larger magnitudes sort first. Scores 50 and -80 put the -80
  /// game ahead, because 80 is greater than 50. List.Sort is unstable, so the order of equal
  /// magnitudes is not fixed.
  /// </summary>
  public int CompareRecordedGamesForHighScoreData(RecordedGame Left, RecordedGame Right) {
    //This returns a positive number if the right one is "greater". If we are sorting descending, then we want to do this in order to have them appear in the correct order.
    return (Math.Abs(Right.Score)).CompareTo(Math.Abs(Left.Score));
  }

  /// <summary>
  /// Writes one game per data row in the column order set by gridColumnsToUse. The first call
  /// resets the rows below the header; cells 3 and 4 are built by appending, so they rely on that
  /// reset.
  /// </summary>
  private void PopulateHighScoreGrid(ZenmevelGrid gridToPopulate, List<RecordedGame> dataForGrid) {
    gridToPopulate.ClearRowCellContents(1, false);
    
    // Stops at the end of the data or of the data rows (Rows.Count - 1, which is 20), whichever
    // comes first. Rows with no game keep their reset contents.
    for (int i = 0; i < dataForGrid.Count && i < gridToPopulate.Rows.Count - 1; i++) {
      RecordedGame recordedGame = dataForGrid[i];
      ZenmevelGridRow row = gridToPopulate.Rows[i + 1]; //+1 to account for header row
      row.Cells[0].Text = recordedGame.PlayerDescription;
      // "#,0" adds group separators, so 1234567 becomes "1,234,567" under comma grouping.
      row.Cells[1].Text = recordedGame.Score.ToString("#,0");
      // A game on today's calendar date shows only its 12-hour time. Older games show only the
      // date.
      if (recordedGame.Timestamp.Day == System.DateTime.Now.Day && recordedGame.Timestamp.Month == System.DateTime.Now.Month && recordedGame.Timestamp.Year == System.DateTime.Now.Year) {
        //show only the time if it's today
        row.Cells[2].Text = recordedGame.Timestamp.ToString("hh:mm tt");
      } else {
        //show the date if it's not today, and cut out the time altogether
        row.Cells[2].Text = recordedGame.Timestamp.ToString("yyyy-MM-dd");
      }
      // One image per game style, looked up in GameStyleData.Dictionary.
      if (recordedGame.GameStyles.Count > 0) {
        foreach (GameStyle style in recordedGame.GameStyles) row.Cells[3].AddImage(GameStyleData.Dictionary[style].Image);
      }
      if (recordedGame.ActionDifficulties.Count > 0) {
        // Joins the difficulties with ", ", so 2 and 5 become "2, 5".
        bool first = true;
        foreach (int difficulty in recordedGame.ActionDifficulties) {
          if (first) first = false;
          else row.Cells[4].Text += ", ";
          row.Cells[4].Text += difficulty.ToString();
        }
      }
      // A negative time limit means endless. Otherwise a limit of 120 shows as 120 followed by the
      // TimeSeconds text.
      if ( recordedGame.TimeLimit < 0 ) row.Cells[5].Text = Language.Current.GetValue("TimeEndless");
      else row.Cells[5].Text = recordedGame.TimeLimit.ToString() + Language.Current.GetValue("TimeSeconds");
      row.Cells[6].Text = recordedGame.ActualNumberOfSecondsPlayed.ToString() + Language.Current.GetValue("TimeSeconds");
      row.Cells[7].Text = recordedGame.MoveLimit.ToString();
      row.Cells[8].Text = recordedGame.ActualNumberOfMovesUsed.ToString();
      row.Cells[9].Text = recordedGame.ActualNumberOfBlocksCleared.ToString();
      // Won shows a green "Yes", lost a red "No", both on black.
      if ( recordedGame.Won ) {
        row.Cells[10].Text = Language.Current.GetValue("Yes");
        row.Cells[10].ForegoundColor = ColorMath.LightGreen;
        row.Cells[10].BackgroundColor = Color.black;
      } else {
        row.Cells[10].Text = Language.Current.GetValue("No");
        row.Cells[10].ForegoundColor = ColorMath.LightRed;
        row.Cells[10].BackgroundColor = Color.black;
      }
      row.Cells[11].Text = recordedGame.NumberOfPlayers.ToString();
      // Looks up the display name for the relationship value in PlayerRelationshipData.Dictionary.
      row.Cells[12].Text = PlayerRelationshipData.Dictionary[recordedGame.PlayerRelationship].Name;
    }
  }

  /// <summary>
  /// Hides every grid, leaving the tab buttons and the OK button untouched.
  /// </summary>
  private void HideAllTabSpecificElements() {
    foreach( AbstractZenmevelControl control in tabSpecificControls ) control.IsVisible = false;
  }
  private void ShowElementsForTab(StatisticsWindowTab Tab) {
    // All grids start 2 pixels below the last tab button, which sits in the second row. The y
    // value is computed even when that button is hidden.
    float yToStartTabElementsAt = tabButtons[(int)StatisticsWindowTab.Length-1].childBounds.yMax + 2f;
    // Each of the eight tabs has a case that shows and places exactly one grid, at x = 2.
    switch( Tab ) {
      case StatisticsWindowTab.AllTimeHighScores:
        allTimeHighScoreGrid.IsVisible = true;
        allTimeHighScoreGrid.childBounds.x = 2f;
        allTimeHighScoreGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.TodayHighScores:
        todayHighScoreGrid.IsVisible = true;
        todayHighScoreGrid.childBounds.x = 2f;
        todayHighScoreGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.Achievements_2x:
        achievementsGrid.IsVisible = true;
        achievementsGrid.childBounds.x = 2f;
        achievementsGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.SummaryStats:
        summaryStatsGrid.IsVisible = true;
        summaryStatsGrid.childBounds.x = 2f;
        summaryStatsGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.DetailedStats:
        detailedStatsGrid.IsVisible = true;
        detailedStatsGrid.childBounds.x = 2f;
        detailedStatsGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.AdventureStats:
        summaryAdventureStatsGrid.IsVisible = true;
        summaryAdventureStatsGrid.childBounds.x = 2f;
        summaryAdventureStatsGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.TodayStats:
        summaryTodayStatsGrid.IsVisible = true;
        summaryTodayStatsGrid.childBounds.x = 2f;
        summaryTodayStatsGrid.childBounds.y = yToStartTabElementsAt;
        break;
      case StatisticsWindowTab.SessionStats:
        summarySessionStatsGrid.IsVisible = true;
        summarySessionStatsGrid.childBounds.x = 2f;
        summarySessionStatsGrid.childBounds.y = yToStartTabElementsAt;
        break;
    }
  }
}

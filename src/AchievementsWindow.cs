/*
 * Builds and shows a full-screen list of achievements in a grid, as a single shared instance that
 * cannot be dragged and hides the game HUD. SubclassInit lays out the controls once and files each
 * one under a tab through StartAddingControlsToTab and AddControlToCurrentTab. Show then hides
 * every filed control, makes the chosen tab's controls visible, and refills the grid from the
 * game's achievement tables. The window is hidden again by the OK button, by Close, or by the
 * cancel key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsWindow : AbstractZenmevelWindow {
	/// <summary>
	/// One grid entry, built before any rows are added so that the counts for the summary label are
	/// known first; the icon is chosen once here, OnImage when complete and OffImage otherwise.
	/// </summary>
	public class AchievementStatus {
		public Achievement Achievement;
		public GameImage Icon;
		public bool Complete,
			SteamComplete;
		public DateTime CompletionDate;

		public AchievementStatus ( bool Complete, DateTime CompletionDate, bool SteamComplete, Achievement Achievement ) {
			this.Achievement = Achievement;
			this.Complete = Complete;
			this.CompletionDate = CompletionDate;
			this.SteamComplete = SteamComplete;
			this.Icon = this.Complete ? Achievement.OnImage : Achievement.OffImage;
		}
	}

	public enum AchievementsWindowTab {
		Achievements,
		Length
	}

	private const int MAXIMUM_HIGH_SCORES_TO_SHOW = 20;
	private const int GRID_HEIGHT = 395;
	private const AchievementsWindowTab DEFAULT_TAB = AchievementsWindowTab.Achievements;
	private AchievementsWindowTab currentTab,
		tabCurrentlyAddingControlsTo;
	private ZenmevelGrid achievementsGrid;
	private ZenmevelLabel achievementsSummaryLabel;
	private ZenmevelButton leaderboardsButton,
		closeButton;
	/// <summary>
	/// Indexed by the tab's int value, so the array has one slot per enum member before Length.
	/// </summary>
	private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)AchievementsWindowTab.Length];
	/// <summary>
	/// Maps each tab to the controls it owns, so switching tabs only toggles visibility instead of
	/// rebuilding controls.
	/// </summary>
	private Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>>();

	private AchievementsWindow () {
		this.AllowsDragging = false;
		this.SuppressesGameHUD = true;
	}

	public static AchievementsWindow Instance = new AchievementsWindow();

	protected override void SubclassReinitializeForNewGame () {
	}

	/// <summary>
	/// IsForPreShow forces the full switch even when NewTab already equals currentTab: the old
	/// tab's button colour is reset, the new one is turned yellow, every tab's controls are hidden,
	/// and then only the new tab's are shown.
	/// </summary>
	private void SwitchToTab ( AchievementsWindowTab NewTab, bool IsForPreShow ) {
		if ( this.currentTab != NewTab || IsForPreShow ) {
			this.tabButtons[(int)this.currentTab].RevertTextColorToDefault();
			this.currentTab = NewTab;
			this.tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
			this.HideAllTabSpecificElements();
			ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
			this.ShowElementsForTab( this.currentTab );
		}
	}

	/// <summary>
	/// Must be called before AddControlToCurrentTab, because the dictionary entry it creates is
	/// what the indexer there reads; calling it twice for the same tab keeps the existing list.
	/// </summary>
	private void StartAddingControlsToTab ( AchievementsWindowTab Tab ) {
		this.tabCurrentlyAddingControlsTo = Tab;
		if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
			this.tabSpecificControls.Add( this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
		this.StartNewAlternateContentForUnionedArea();//start some entirely new content
	}

	/// <summary>
	/// Throws KeyNotFoundException if StartAddingControlsToTab was never called for the current
	/// tab.
	/// </summary>
	private void AddControlToCurrentTab ( AbstractZenmevelControl Control ) {
		this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add( Control );
	}

	private void HideAllTabSpecificElements () {
		foreach ( KeyValuePair<AchievementsWindowTab, List<AbstractZenmevelControl>> KVP in this.tabSpecificControls )
			foreach ( AbstractZenmevelControl Control in KVP.Value )
				Control.IsVisible = false;
	}

	/// <summary>
	/// Throws KeyNotFoundException for a tab that never had controls registered; showing the
	/// Achievements tab also rebuilds its grid, so the list is fresh on every show.
	/// </summary>
	private void ShowElementsForTab ( AchievementsWindowTab Tab ) {
		List<AbstractZenmevelControl> ControlList = this.tabSpecificControls[Tab];
		foreach ( AbstractZenmevelControl Control in ControlList )
			Control.IsVisible = true;
		if ( Tab == AchievementsWindowTab.Achievements )
			this.PopulateAchievementsGrid();
	}

	/// <summary>
	/// Order matters: the nav row and header come first, then the unioned area that holds the tab
	/// contents, then the close button, and SetFromControls must run before the header is centred
	/// because the centring reads the final Bounds.
	/// </summary>
	protected override void SubclassInit () {
		ZenmevelLabel Header = null;
		//the nav
		this.BeginRow();
		// With one tab before Length, the loop adds a single label, and Header ends up holding the
		// last label added.
		for ( AchievementsWindowTab i = AchievementsWindowTab.Achievements; i < AchievementsWindowTab.Length; ++i ) {
			Header = this.AddLabel( 120, 26, Language.Current.GetValue( "AchievementsWindowTab_" + i.ToString() ), BitmapFontType.ZektonWhiteBold, 13f );
		}
		this.EndRow();
		this.EndLayoutHorizontalSectionAndStartAnother();
		this.BeginUnionedArea();

		#region Achievements Tab
		this.StartAddingControlsToTab( AchievementsWindowTab.Achievements ); int GridWidth, ParentControlWidth, Col1Size = 90, Col2aSize = 68, Col2bSize = 190, Col3Size = 320,
			SummaryLabelXPosition; ZenmevelGridRow NewRow; ZenmevelGridColumnDefinition NewColumn; ZenmevelGridCell NewCell;
		//the grid
		ParentControlWidth = GridWidth = Col1Size + 2 + Col2aSize + 2 +
			Col2bSize + 2 + Col3Size;
		// The columns are 90 + 68 + 190 + 320 wide, plus three 2-pixel gaps, which gives 674; the
		// grid and the summary label both use this width.
		SummaryLabelXPosition = ParentControlWidth;
		this.AddControlToCurrentTab( this.achievementsGrid = this.AddZenmevelGrid( ParentControlWidth, GRID_HEIGHT ) );
		// The first row is the column header row, and PopulateAchievementsGrid later clears from
		// row 1 onward.
		NewRow = this.achievementsGrid.AddRow();
		NewRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
		NewRow.MaximumHeight = 60;
		NewCell = NewRow.AddCell( Language.Current.GetValue( "Achievements_Complete" ), true );
		NewCell.ForegoundColor = ColorMath.LightYellow;
		NewCell.BackgroundColor = Color.black;
		NewColumn = this.achievementsGrid.AddColumn();
		NewColumn.MinimumWidth = Col1Size;
		NewColumn.MaximumWidth = Col1Size;
		// The icon column gets an empty header cell with no colours set.
		NewCell = NewRow.AddCell( string.Empty, true );//icon
		NewColumn = this.achievementsGrid.AddColumn();
		NewColumn.MinimumWidth = Col2aSize;
		NewColumn.MaximumWidth = Col2aSize;
		NewCell = NewRow.AddCell( Language.Current.GetValue( "Achievements_Name" ), true );
		NewCell.ForegoundColor = ColorMath.LightYellow;
		NewCell.BackgroundColor = Color.black;
		NewColumn = this.achievementsGrid.AddColumn();
		NewColumn.MinimumWidth = Col2bSize;
		NewColumn.MaximumWidth = Col2bSize;
		NewCell = NewRow.AddCell( Language.Current.GetValue( "Achievements_Description" ), true );
		NewCell.ForegoundColor = ColorMath.LightYellow;
		NewCell.BackgroundColor = Color.black;
		NewColumn = this.achievementsGrid.AddColumn();
		NewColumn.MinimumWidth = Col3Size;
		NewColumn.MaximumWidth = Col3Size;
		// Added to the tab after the grid, so it is hidden and shown together with the grid.
		this.AddControlToCurrentTab( this.achievementsSummaryLabel = this.AddLabel( SummaryLabelXPosition, 20, string.Empty, BitmapFontType.ZektonWhiteBold, 13f ) );
		#endregion Achievements Tab

		this.closeButton = this.AddButton( 200, 26, Language.Current.GetValue( "OK" ), delegate ( bool bDummy ) { this.ShouldBeDrawnNextGUIFrame = false; } );
		//leave this as last
		this.SetFromControls();
		// Centres the header over the whole window; for example, a 700-wide window with a 120-wide
		// header gives x = 350 - 60 = 290.
		Header.childBounds.x = this.Bounds.width / 2 - Header.childBounds.width / 2;
		Header.CenterHorizontally = true;
	}

	protected override void SubclassPreShow () {
		// Pins the close button to the bottom-right corner of the window's bounds.
		this.closeButton.childBounds.y = this.Bounds.height - this.closeButton.childBounds.height;
		this.closeButton.childBounds.x = this.Bounds.width - this.closeButton.childBounds.width;
		if ( this.leaderboardsButton != null ) {
			this.leaderboardsButton.childBounds.y = this.closeButton.childBounds.y;
			this.leaderboardsButton.childBounds.x = this.closeButton.childBounds.x - this.leaderboardsButton.childBounds.width - 10;
		}
		this.CenterWindow();
	}

	protected override bool SubclassPreRender () {
		this.CenterWindow();
		return true;
	}

	/// <summary>
	/// Does nothing if the window is already showing, so the tab can't be changed while it is open;
	/// the first call runs PreShow to build the controls before tab visibility is set.
	/// </summary>
	public void Show ( AchievementsWindowTab Tab ) {
		if ( this.ShouldBeDrawnNextGUIFrame ) return;
		if ( !this.
			HasInitialized ) {
			this.PreShow();
		}
		this.ShouldBeDrawnNextGUIFrame = true;
		this.currentTab = Tab;
		this.HideAllTabSpecificElements();
		this.ShowElementsForTab( currentTab );
	}
	/// <summary>
	/// Row 1 is the first row after the header row that SubclassInit added, and is where the
	/// clearing starts.
	/// </summary>
	private void PopulateAchievementsGrid () {
		this.achievementsGrid.ClearRowCellContents( 1, true );
		bool Complete, SteamComplete; int Complete_Count = 0, Num_Achievement_Types = 0, Num_Achievement_Bronze = 0, Num_Achievement_Bronze_Complete = 0, Num_Achievement_Silver = 0,
			Num_Achievement_Silver_Complete = 0, Num_Achievement_Gold = 0, Num_Achievement_Gold_Complete = 0;
		AchievementType CurrentType;
		Achievement CurrentAchievement;
		List<AchievementStatus> Entries = new List<AchievementStatus>();

		// Walks the achievement types in display order, skipping any type without an Achievement
		// entry and any achievement marked not to be displayed, so skipped ones count neither as
		// complete nor in the total.
		for ( int i = 0; i < Achievement.AchievementTypesInDisplayOrder.Count; ++i ) {
			CurrentType = Achievement.AchievementTypesInDisplayOrder[i];
			if ( !Achievement.Achievements.ContainsKey( CurrentType ) ) continue;
			CurrentAchievement = Achievement.Achievements[CurrentType];
			if ( !CurrentAchievement.IsToBeDisplayed ) continue;
			Complete = SteamComplete = false;
			// Completion comes from the all-time statistics, whose value is the completion date;
			// the Steam flag is stored on the entry, but the grid only displays local completion.
			if ( Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( CurrentAchievement.Type ) ) {
				Complete = true;
				++Complete_Count;
			}
			if ( Game.Instance.GameSettings.CompletedAchievementsSteam.ContainsKey( CurrentAchievement.Type ) )
				SteamComplete = true;
			// Incomplete entries get DateTime.Now as a placeholder date, which is never drawn
			// because the date cell stays empty unless Complete is true.
			Entries.Add( new AchievementStatus( Complete, ( Complete ) ? ( Game.Instance.GameSettings.AllTimeStatistics.Achievements[CurrentAchievement.Type] ) : ( DateTime.Now ),
				SteamComplete, CurrentAchievement ) );
			++Num_Achievement_Types;
			// Any level other than Gold or Silver is counted as bronze.
			switch ( CurrentAchievement.Level ) {
				case AchievementLevel.Gold:
					++Num_Achievement_Gold;
					if ( Complete ) ++Num_Achievement_Gold_Complete;
					break;
				case AchievementLevel.Silver:
					++Num_Achievement_Silver;
					if ( Complete ) ++Num_Achievement_Silver_Complete;
					break;
				default:
					++Num_Achievement_Bronze;
					if ( Complete ) ++Num_Achievement_Bronze_Complete;
					break;
			}
		}
		// Produces text such as "12/30 " followed by the localized total word, for 12 complete out
		// of 30 displayed achievements.
		this.achievementsSummaryLabel.SetText( string.Concat( new object[] { Complete_Count, '/', Num_Achievement_Types, ' ', Language.Current.GetValue( "Achievements_Header_Total" ) } ) );

		ZenmevelGridRow NewRow; ZenmevelGridCell NewCell;
		foreach ( AchievementStatus Status in Entries ) {
			NewRow = this.achievementsGrid.AddRow();
			NewRow.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
			NewRow.MaximumHeight = 200;
			// Completed rows show the short date and draw the date, name and description cells in
			// light green, while the icon cell carries the on or off image.
			NewCell = NewRow.AddCell( Status.Complete ? Status.CompletionDate.ToShortDateString() : string.Empty, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 10f );
			if ( Status.Complete ) NewCell.ForegoundColor = ColorMath.LightGreen;
			NewCell = NewRow.AddCell( Status.Icon );
			NewCell = NewRow.AddCell( Status.Achievement.Name, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 11f );
			if ( Status.Complete ) NewCell.ForegoundColor = ColorMath.LightGreen;
			NewCell = NewRow.AddCell( Status.Achievement.Description, BitmapFontType.ZektonWhiteBoldForParagraphsTight, 11f );
			if ( Status.Complete ) NewCell.ForegoundColor = ColorMath.LightGreen;
		}
	}

	public void Close () {
		this.ShouldBeDrawnNextGUIFrame = false;
	}

	/// <summary>
	/// Returning true tells the base window that the key was handled; any other bind falls through
	/// as unhandled.
	/// </summary>
	protected override bool CustomHandleKeyboard ( KeyBind Bind ) {
		switch ( Bind ) {
			case KeyBind.OpenMenuSlashCancel:
				this.Close();
				return true;
		}
		return false;
	}
}

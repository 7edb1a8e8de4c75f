/*
 * Builds a modal popup that shows either the end-of-match result or a rewards summary, depending
 * on the flag passed to Show. Each Show call clears the window and fills it in a fixed order.
 * First comes a coloured header. Then a vertical scroll area holds the outcome text, achievement
 * icons and collectible icons, with a running nextY cursor advanced by AddSizedLabelForScrollArea.
 * Then a centred row of action buttons whose targets depend on the game mode and board outcome. An
 * optional ViewBoard button sits below that row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lidgren.Network;
using System.Security.AccessControl;
using System.Xml.Serialization;
using System.Linq;
using Steamworks;

public class GameOverPopup : AbstractZenmevelWindow
{
	/// <summary>
	/// Single shared instance; every Show call rebuilds its content from the current game state.
	/// </summary>
	public static GameOverPopup Instance = new GameOverPopup();
	
	private const int WINDOW_LEFT_INDENT = 10;
	private const int WINDOW_RIGHT_INDENT = 50;
	private const int BUTTON_PADDING = 10;
	/// <summary>
	/// Height budget for the scroll area, counted from the top of the window. The freestanding
	/// button row is placed at this same y (460).
	/// </summary>
	private const int CONTENT_HEIGHT = 460;

	/// <summary>
	/// Marks the window as an input-blocking popup that cannot be auto-closed, so it stays until
	/// one of its buttons is clicked.
	/// </summary>
	private GameOverPopup()
	{
		IsPaletteStyleWindow = true;
		CountsAsMainMenuWindow = false;
		IsPopupAndShouldPreventOtherInput = true;
		SkipsRenderDuringGameOverAnimations = true;
		CanBeAutoClosed = false;
	}
	/// <summary>
	/// The 30 px CenteringOffsetX set here is subtracted from Bounds.width every time Show centres
	/// the header or a button row.
	/// </summary>
	protected override void SubclassInit()
	{
		this.SetSize(730, 530);
		this.IsCenteredDarkness = true;
		this.CenteringOffsetX = 30;
		
	}

	/// <summary>
	/// ConfirmClickedDelegate may be null. When present it is called with false by the OK and
	/// ViewBoard buttons before the popup hides itself. With IsForAfterGameOver false, the popup
	/// becomes a rewards summary from the current adventure state.
	/// </summary>
	public void Show(ZenmevelButtonClickDelegate ConfirmClickedDelegate, 
		bool IsForAfterGameOver)
	{
		ClearAndResetWindowContent();

		// The after-game-over view reads CurrentGameBoard throughout, so without a board it
		// returns after clearing, leaving the window empty and not made visible.
		if ( IsForAfterGameOver &&
			Game.Instance.CurrentGameBoard == null )
			return; //why are we still around then?

		bool isMultiplayerEnd = false;
		string toDisplay = "";
		Color innerColor = ColorMath.MatchCompleteYellowInner, outerColor = ColorMath.MatchCompleteYellowOuter;
		FontType headerFont = FontType.BlackBig;
		int headerFontType = 2;

		if ( IsForAfterGameOver )
		{
			// Counts as a multiplayer end only with more than one local player and relationship
			// data flagged as versus. Such a match gets a neutral yellow header rather than
			// win/lose colours.
			isMultiplayerEnd = Game.Instance.NumberLocalPlayers > 1 &&
				Game.Instance.CurrentGameBoard.PlayerRelationshipData != null &&
				Game.Instance.CurrentGameBoard.PlayerRelationshipData.IsVs;
			if ( isMultiplayerEnd )
				toDisplay = Language.Current.GetValue("MatchComplete");
			else
			{
				if ( Game.Instance.CurrentGameBoard.IsVictory )
				{
					innerColor = ColorMath.SuccessGreenInner;
					outerColor = ColorMath.SuccessGreenOuter;
					toDisplay = Language.Win;
				}
				else
				{
					// A tutorial-friendly loss keeps the default yellow colours instead of the red
					// failure colours.
					if ( Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss )
						toDisplay = Language.TutorialFriendlyLose;
					else
					{
						innerColor = ColorMath.FailureRedInner;
						outerColor = ColorMath.FailureRedOuter;
						toDisplay = Language.Lose;
					}
				}
			}
		}
		else
		{
			headerFont = FontType.BlackNormal;
			headerFontType = 1;
			toDisplay = Language.Current.GetValue("Rewards_Header");
		}

		ZenmevelSize measurements = GameDisplay.Instance.renderer.MeasureGUIText( toDisplay, 580, headerFont, headerFontType );
		ZenmevelLabel header = this.AddLabel( measurements.Width,
		  measurements.Height, toDisplay, headerFont, headerFontType );
		header.InnerColor = innerColor;
		header.OuterColor = outerColor;
		// Centres the header horizontally. For example, with a 730-wide window and a 300-wide
		// header: (730 - 30 - 300) / 2 = 200.
		header.childBounds.x = ( this.Bounds.width - CenteringOffsetX -
		  header.childBounds.width ) / 2.0f;

		int areaWidth = 700;
		// The scroll area starts just under the header and fills the rest of the 460 budget. For
		// example, a header ending at y 60 gives a height of 460 - 70 = 390.
		this.BeginVerticallyScrollableArea( 0, Mathf.RoundToInt( header.childBounds.yMax ), areaWidth,
		  CONTENT_HEIGHT - Mathf.RoundToInt( header.childBounds.yMax + 10f),
		  2000 );
		float nextY = 8;

		// With a board present this never matches, so the puzzle title only appears in the rewards
		// view of an adventure.
		if ( Game.Instance.CurrentAdventure != null &&
			Game.Instance.CurrentGameBoard == null )
		{
			AddSizedLabelForScrollArea( Language.Current.GetValue("PuzzleTitle"),
		  FontType.BlackMedium, areaWidth, ref nextY );
			AddSizedLabelForScrollArea( Game.Instance.CurrentAdventureState.GetPuzzleTitle(),
		  FontType.BlackNormal, areaWidth, ref nextY );
		}

		if ( IsForAfterGameOver )
		{
			if ( isMultiplayerEnd )
			{
				// Each board's line is guarded by the board count, so a match with one board shows
				// only the first player's result.
				if ( Game.Instance.GameBoards.Count > 0 )
				{
					bool isVictory = Game.Instance.GameBoards[0].IsVictory;
					ZenmevelLabel firstPlayerLabel = AddSizedLabelForScrollArea( Language.Current.GetValue("Board1Player") + " " +
					  ( isVictory ? Language.Current.GetValue("IsVictorious") : Language.Current.GetValue("IsDefeated")),
					  FontType.BlackNormal, areaWidth, ref nextY );
					firstPlayerLabel.InnerColor = isVictory ? Color.green : Color.red;
				}
				if ( Game.Instance.GameBoards.Count > 1 )
				{
					bool isVictory = Game.Instance.GameBoards[1].IsVictory;
					ZenmevelLabel firstPlayerLabel = AddSizedLabelForScrollArea( Language.Current.GetValue("Board2Player") + " " +
					  ( isVictory ? Language.Current.GetValue("IsVictorious") : Language.Current.GetValue("IsDefeated")),
					  FontType.BlackNormal, areaWidth, ref nextY );
					firstPlayerLabel.InnerColor = isVictory ? Color.green : Color.red;
				}
			}
			else
			{
				if ( !Game.Instance.CurrentGameBoard.IsVictory )
				{
					nextY += 20;
					
					string afterText = Game.Instance.CurrentGameBoard.AfterLossText;
					if ( afterText != "" )
					{
						AddSizedLabelForScrollArea( Language.Current.GetValue("GameOver_Tip_Specific"),
						  FontType.BlackMedium, areaWidth, ref nextY );
						AddSizedLabelForScrollArea( afterText,
						  FontType.BlackSemiSmall, areaWidth, ref nextY );
					}

					AddSizedLabelForScrollArea( Language.Current.GetValue("GameOver_Tip_General"),
					  FontType.BlackMedium, areaWidth, ref nextY );
					// Appends a general tip picked at random from the numbered GameOver_Tip_ keys.
					// An empty AfterLossText skips the specific tip but still shows this general
					// one.
					AddSizedLabelForScrollArea(
					  Language.Current.GetValue("GameOver_Tip_" + Configuration.PermanentRandom.Next( 1, 10 ) ),
					  FontType.BlackSemiSmall, areaWidth, ref nextY );
				}
				else
				{
					nextY += 20;
					
					AddSizedLabelForScrollArea( Language.Current.GetValue("GameOver_Victory_MessageHeader"),
					  FontType.BlackMedium, areaWidth, ref nextY );
					if ( Game.Instance.CurrentGameBoard.AfterWinText != "" )
						AddSizedLabelForScrollArea( Game.Instance.CurrentGameBoard.AfterWinText,
						  FontType.BlackSemiSmall, areaWidth, ref nextY );
					else
						AddSizedLabelForScrollArea( Language.Current.GetValue("GameOver_Victory_Message"),
						  FontType.BlackSemiSmall, areaWidth, ref nextY );
				}
			}
		}
		
		List<Achievement> newAchievements = null;
		List<KeyValuePair<AdventureCollectibleType, long>> newAdventureCollectibles = null;
		
		// After a game, only the most recent collectibles and newly unlocked achievements are
		// listed. The rewards view instead totals every collected type and every achievement
		// recorded in the adventure statistics.
		if ( IsForAfterGameOver )
		{
			if ( Game.Instance.CurrentAdventureState != null )
			{
				if ( Game.Instance.CurrentAdventureState != null )
					newAdventureCollectibles = Game.Instance.CurrentAdventureState.MostRecentBatchOfCollectibles;
			}
			newAchievements = Achievement.RecentlyUnlockedAchievements;
		} else
		{
			if ( Game.Instance.CurrentAdventureState != null )
			{
				newAdventureCollectibles = new List<KeyValuePair<AdventureCollectibleType, long>>();
				foreach ( AdventureCollectibleType act in Game.Instance.CurrentAdventureState.CollectedCollectibleTypes )
					newAdventureCollectibles.Add( new KeyValuePair<AdventureCollectibleType, long>( act, 
					  Game.Instance.CurrentAdventureState.GetCountOfCollectibleType( act ) ) );
				newAchievements = new List<Achievement>();
				foreach ( AchievementType at in Game.Instance.CurrentAdventureState.Statistics.Achievements.Keys )
					newAchievements.Add( Achievement.Achievements[ at ] );
			}
			
		}
		
		ZenmevelCustomButton button = null;
		ZenmevelLabel label = null;
		AbstractZenmevelControl lastThingThatsVisibleInArea = null;
		
		//first the achievements
		if ( newAchievements != null &&
		  newAchievements.Count > 0 )
		{
			AddSizedLabelForScrollArea( Language.Current.GetValue("Rewards_AchievementHeader"),
			  FontType.BlackMedium, areaWidth, ref nextY );
			float freeX = 0;
			int freeXPerRow = 0;
			int totalFreeCount = 0;
			// RunCenterCalculations receives the running row counters, the 74 px slot width and
			// the item count, and updates freeX, freeXPerRow and nextY by reference before each
			// icon is placed.
			foreach ( Achievement achievement in newAchievements )
			{
				Configuration.RunCenterCalculations( ref freeXPerRow,
				  ref freeX, ref nextY, totalFreeCount, areaWidth, 74, 0, newAchievements.Count );
									
				button = AddCustomButton( 64, 64 );
				button.Image = achievement.OnImage;
				// textForDelegate is declared inside the loop, so each tooltip closure captures
				// its own achievement's name and description.
				string textForDelegate = achievement.Name +
					Environment.NewLine + Environment.NewLine + achievement.Description;
				button.SetMouseoverDelegate(
				  delegate ()
				  {
				     ZenmevelGUIManager.Instance.AddToolTipLine( textForDelegate );
				  } );
				lastThingThatsVisibleInArea = button;
				
				
				button.childBounds.x = freeX;
				button.childBounds.y = nextY;
				button.IsVisible = true;
				freeX = button.childBounds.xMax + 10;
				totalFreeCount++;
				freeXPerRow--;
			}
		}
		
		// Moves the cursor 10 px below the last placed icon, since nextY alone does not account
		// for the 64 px icon height.
		if ( lastThingThatsVisibleInArea != null )
			nextY = lastThingThatsVisibleInArea.childBounds.yMax + 10;
		
		// Clearing these keeps the check after the collectibles block from reacting to an
		// achievement button.
		button = null;
		label = null;
		lastThingThatsVisibleInArea = null;

		if ( newAdventureCollectibles != null &&
			newAdventureCollectibles.Count > 0 )
		{
			if ( IsForAfterGameOver )
				AddSizedLabelForScrollArea( Language.Current.GetValue("Rewards_CollectibleHeader_GameOver"),
				  FontType.BlackMedium, areaWidth, ref nextY );
			else
				AddSizedLabelForScrollArea( Language.Current.GetValue("Rewards_CollectibleHeader"),
				  FontType.BlackMedium, areaWidth, ref nextY );
			
			// Entries are inserted in enum order from Sheep up to, but not including, Length. For
			// each type only the first matching pair counts, and counts of zero or less are
			// dropped.
			Dictionary<AdventureCollectibleType,long> dic = new Dictionary<AdventureCollectibleType, long>();
			for ( AdventureCollectibleType act = AdventureCollectibleType.Sheep; act < AdventureCollectibleType.Length; act++ )
			{
				foreach ( KeyValuePair<AdventureCollectibleType, long> kv in newAdventureCollectibles )
				{
					if ( kv.Key == act )
					{
						if ( kv.Value > 0 )
							dic[ kv.Key ] = kv.Value;
						break;
					}
				}
			}
			
			
			float freeX = 0;
			int freeXPerRow = 0;
			int totalFreeCount = 0;
			foreach ( KeyValuePair<AdventureCollectibleType, long> act in dic )
			{
				Configuration.RunCenterCalculations( ref freeXPerRow,
				  ref freeX, ref nextY, totalFreeCount, areaWidth, 74, 20, dic.Count );
				
				AdventureCollectibleTypeData type = AdventureCollectibleTypeData.Dictionary[ act.Key ];
				
				button = AddCustomButton( 64, 64 );
				button.Image = type.Image;
				string textForDelegate = type.Name;
				button.SetMouseoverDelegate(
				  delegate ()
				  {
				     ZenmevelGUIManager.Instance.AddToolTipLine( textForDelegate );
				  } );
				
				// A count label such as "x5" goes 4 px under each icon, sized to its measured
				// text. Because the label is tracked as the last visible control, the next section
				// starts below the counts rather than the icons.
				label = AddLabel( 20, 20, "" );
				lastThingThatsVisibleInArea = label;
				
				button.childBounds.x = freeX;
				button.childBounds.y = nextY;
				string text = "x" + act.Value;
				label.SetText( text, FontType.BlackSmall );
				label.childBounds.x = button.childBounds.x;
				label.childBounds.y = button.childBounds.yMax + 4;
				ZenmevelSize measurementsS = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(text,
				  FontType.BlackSmall);
				label.childBounds.width = measurementsS.Width;
				label.childBounds.height= measurementsS.Height;
				
				button.IsVisible = true;
				label.IsVisible = true;
				freeX = button.childBounds.xMax + 10;
				totalFreeCount++;
				freeXPerRow--;
			}
		}

		if ( lastThingThatsVisibleInArea != null )
			nextY = lastThingThatsVisibleInArea.childBounds.yMax + 10;

		// An empty 30 px label placed at the cursor pads the content, and its bottom becomes the
		// final internal height passed to the scroll area.
		ZenmevelLabel heightMaker = AddLabel( 30, 30, "" );
		heightMaker.childBounds.y = nextY;
		nextY = heightMaker.childBounds.yMax;

		this.EndVerticallyScrollableArea();
		this.AmendVerticallyScrollableAreaHeightOfInternalPlane( Mathf.RoundToInt( nextY ) );

		ZenmevelButtonClickDelegate okDelegate = null;
		ZenmevelButtonClickDelegate viewBoardDelegate = null;
		bool hasAddedViewBoardButton = false;
		if ( IsForAfterGameOver )
		{
			if ( Game.Instance.CurrentGameBoard != null )
			{
				// Action buttons depend on the outcome. A victory or versus match gets Play
				// Again/Menu, Next, Back To Guided Tour, Menu or Continue. A loss gets Restart
				// plus Menu or Map, and possibly Skip.
				if ( Game.Instance.CurrentGameBoard.IsVictory ||
					Game.Instance.CurrentGameBoard.PlayerRelationshipData != null && Game.Instance.CurrentGameBoard.PlayerRelationshipData.IsVs )
				{
					if ( Game.Instance.CurrentGameBoard.IsQuickGame || Game.Instance.CurrentGameBoard.IsCustomGame )
					{
						AddFreestandingButton( Language.Current.GetValue("PlayAgain"), 2, ColorMath.FreeButtonOrange,
						  _ => InputHandling.Instance.btnRestart_MouseDown() );
						AddFreestandingButton( Language.Current.GetValue("Menu"), 2, ColorMath.FreeButtonOrange,
						  _ => InputHandling.Instance.btnMainMenu_MouseDown() );
					}
					else
					{
						if ( Game.Instance.CurrentAdventure == null )
						{
							// Next is offered only when the board names a non-empty follow-on
							// path. Otherwise a guided-tour tutorial level at stage 1 returns to
							// the tour, and anything else goes to the menu.
							if ( Game.Instance.CurrentGameBoard.NextBoardPath != null &&
								Game.Instance.CurrentGameBoard.NextBoardPath != "" )
							{
								AddFreestandingButton( Language.Current.GetValue("Next"), 2, ColorMath.FreeButtonOrange,
								  _ => InputHandling.Instance.btnNextLevel_MouseDown() );
							}
							else if ( Game.Instance.GameSettings.GuidedTourStage == 1 &&
								Game.Instance.CurrentGameBoard.IsTutorialLevel )
							{
								AddFreestandingButton( Language.Current.GetValue("BackToGuidedTour"), 2, ColorMath.FreeButtonOrange,
								  _ => InputHandling.Instance.btnNextLevel_MouseDown() );
							}
							else
								AddFreestandingButton( Language.Current.GetValue("Menu"), 2, ColorMath.FreeButtonOrange,
								  _ => InputHandling.Instance.btnMainMenu_MouseDown() );
						}
						else
						{
							AddFreestandingButton( Language.Current.GetValue("Continue"), 2, ColorMath.FreeButtonOrange,
							  _ => InputHandling.Instance.btnNextLevel_MouseDown() );
						}
					}
				}
				else
				{
					AddFreestandingButton( Language.Restart, 2, ColorMath.FreeButtonOrange,
					  _ => InputHandling.Instance.btnRestart_MouseDown() );
					ZenmevelButton toggledButton = AddFreestandingButton( Language.Current.GetValue("Menu"), 2, ColorMath.FreeButtonOrange,
					  _ => InputHandling.Instance.btnMainMenu_MouseDown() );
					// Inside an adventure, the second button becomes Map and moves on through
					// btnNextLevel_MouseDown instead of the main menu.
					if ( Game.Instance.CurrentAdventure == null )
					{
						toggledButton.SetText( Language.Current.GetValue("Menu") );
						toggledButton.SetClickDelegate( _ => InputHandling.Instance.btnMainMenu_MouseDown() );
					}
					else
					{
						ZenmevelButtonClickDelegate skipDelegate = null;
						
						toggledButton.SetText( Language.Current.GetValue("Map") );
						toggledButton.SetClickDelegate(_ => InputHandling.Instance.btnNextLevel_MouseDown());
						
						AdventureMapNode currentNode = null;
						if ( Game.Instance.CurrentAdventure != null &&
							Game.Instance.CurrentGameBoard.FileName != "" )
							currentNode = Game.Instance.CurrentAdventure.GetNodeByLevelFileName(
							  Game.Instance.CurrentGameBoard.FileName );
						// Skip is offered only for a node that appears without a click and is
						// neither completed nor already skipped.
						if ( currentNode != null &&
							!currentNode.RequiresClickToAppear &&
							!currentNode.HasBeenCompleted &&
							!currentNode.HasBeenSkipped )
						{
							string iconicText = Language.Current.GetValue("Skip");
							int fontType = 2;
							Color innerColor2 = ColorMath.FreeButtonOrange;
							if ( skipDelegate == null )
								skipDelegate = delegate { 
									if ( currentNode != null )
									{
										currentNode.HasBeenSkipped = true;
										
										Game.Instance.GameMode = GameMode.Adventure;
										Game.Instance.CurrentGameBoard = null;
										
										this.IsVisible = false;
										Scene.PlayNextSceneIfAnyToPlayImmediately();
									}
							};
							AddFreestandingButton( iconicText, fontType, innerColor2, skipDelegate );
						}
						
					}
				}
				// Any after-game branch that had a board requests the ViewBoard button. It is
				// withdrawn below if the fallback OK button has to be used instead.
				hasAddedViewBoardButton = true;
			}
		}
		// When no freestanding button exists yet, such as in the rewards view, a single OK button
		// calls the confirm delegate and hides the popup.
		if ( freestandingButtons.Count == 0 )
		{
			string iconicText = Language.Current.GetValue("OK");
			int fontType = 2;
			Color innerColor2 = ColorMath.FreeButtonOrange;
			if ( okDelegate == null )
				okDelegate = delegate { 
					if ( ConfirmClickedDelegate != null )
						ConfirmClickedDelegate(false);
					this.IsVisible = false;
			};
			AddFreestandingButton( iconicText, fontType, innerColor2, okDelegate );
			hasAddedViewBoardButton = false;
		}

		// Total row width includes 10 px gaps. Two 150 px buttons give 310, starting at x = (730 -
		// 30 - 310) / 2 = 195, with the second button at 355.
		float totalWidth = 0f;
		foreach ( ZenmevelButton button2 in freestandingButtons )
		{
			ZenmevelButton thisButton = button2;
			if ( totalWidth > 0f )
				totalWidth += 10f;
			totalWidth += thisButton.childBounds.width;
		}
		float y = 460f;
		float x = ( this.Bounds.width - this.CenteringOffsetX - totalWidth ) / 2f;
		foreach ( ZenmevelButton button2 in freestandingButtons )
		{
			ZenmevelButton thisButton = button2;
			thisButton.childBounds.x = x;
			x += thisButton.childBounds.width + 10f;
			thisButton.childBounds.y = y;
		}

		ZenmevelButton vBoardButton;
		if ( hasAddedViewBoardButton )
		{
			string iconicText = Language.Current.GetValue("ViewBoard");
			int fontType = 3;
			Color innerColor2 = ColorMath.RoyalBlue;
			if ( viewBoardDelegate == null )
				viewBoardDelegate = delegate { 
					if ( ConfirmClickedDelegate != null )
						ConfirmClickedDelegate(false);
					this.IsVisible = false;
			};
			 vBoardButton = this.AddFreestandingButton( iconicText, fontType, innerColor2, viewBoardDelegate );
			vBoardButton.childBounds.x = ( this.Bounds.width - this.CenteringOffsetX - vBoardButton.childBounds.width ) / 2f;
			// Placed below the 460 action row and centred on its own, so it is not part of the row
			// width computed above.
			vBoardButton.childBounds.y = 524f;
		}
		
		this.IsVisible = true;
	}

	/// <summary>
	/// Measures the text wrapped to the scroll width minus 40, centres it within the scroll area,
	/// places it at nextY and advances nextY by its height plus 10. For example, width 700 with a
	/// 300-wide label gives x = 200, and a 30-high label at y 8 moves nextY to 48.
	/// </summary>
	private ZenmevelLabel AddSizedLabelForScrollArea( string Text, FontType FType,
	  int ScrollAreaWidth, ref float nextY)
	{
		ZenmevelSize measurements = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( Text, FType, ScrollAreaWidth - 40 );
		ZenmevelLabel rVal = this.AddLabel( measurements.Width, measurements.Height, Text, FType );
		rVal.childBounds.x = ( ScrollAreaWidth - rVal.childBounds.width ) / 2f;
		rVal.childBounds.y = nextY;
		nextY = rVal.childBounds.yMax + 10;
		return rVal;
	}
}

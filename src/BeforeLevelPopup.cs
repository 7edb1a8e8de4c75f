/*
 * Builds the popup shown before a level. It has a centred title, then a scrolling column of labels
 * and icon rows covering tips, win and loss objectives, game styles, board settings, special
 * blocks and usable items, then a centred row of buttons. Two singletons share this code: the
 * plain popup, whose START button marks local boards as having seen the starting screen, and the
 * confirm variant, whose ACCEPT and REJECT or CANCEL buttons send network messages. Show rebuilds
 * all content on every call. It passes a running y cursor by ref through each helper so that every
 * block lands below the one before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeforeLevelPopup : AbstractZenmevelWindow {

	/// <summary>
	/// Plain, non-confirm instance; the confirm variant is BeforeLevelConfirm.
	/// </summary>
	public static BeforeLevelPopup Instance = new BeforeLevelPopup( false );

	private const int WINDOW_LEFT_INDENT = 10;

	private const int WINDOW_RIGHT_INDENT = 50;

	private const int BUTTON_PADDING = 10;

	private const int BUTTON_PADDING_LARGE = 20;

	private const int BUTTON_PADDING_SMALL = 10;

	/// <summary>
	/// Set once by Init. It chooses between the plain layout with a START button and the confirm
	/// layout with accept and reject buttons.
	/// </summary>
	private bool IsForConfirm = false;

	protected BeforeLevelPopup( bool IsForConfirm ) {
		Init( IsForConfirm );
	}

	private void Init( bool IsForConfirm ) {
		this.IsForConfirm = IsForConfirm;
		this.IsPaletteStyleWindow = true;
		this.CountsAsMainMenuWindow = false;
		this.CanBeAutoClosed = false;
		this.IsCenteredDarkness = true;
		this.IsPopupAndShouldPreventOtherInput = true;
		// Confirm popups are interrupt windows; plain ones instead skip rendering while game-over
		// animations run.
		if ( IsForConfirm ) {
			this.IsInterruptWindow = true;
		} else {
			this.SkipsRenderDuringGameOverAnimations = true;
		}
	}

	protected override void SubclassInit() {
		this.SetSize( 730, 550 );
		this.CenteringOffsetX = 30;
	}

	/// <summary>
	/// Marks as having viewed the starting screen every board that is the current board, is bound
	/// to the secondary keyboard, tertiary keyboard or mouse, or is AI driven. Each board is
	/// announced by its index: a running server broadcasts C_BoardHasViewedStartingScreen,
	/// otherwise a running client sends S_BoardHasViewedStartingScreen to the server. With neither
	/// running, the flag is only set locally.
	/// </summary>
	public void SetAllLocalAsViewed() {
		using ( List< GameBoard >.Enumerator enumerator = Game.Instance.GameBoards.GetEnumerator() ) {
			while ( enumerator.MoveNext() ) {
				GameBoard gameBoard = enumerator.Current;
				if ( ( gameBoard == Game.Instance.CurrentGameBoard || gameBoard == InputHandling.Instance.BoardSecondaryKeyboard || gameBoard == InputHandling.Instance.BoardTertiaryKeyboard || gameBoard == InputHandling.Instance.BoardMouse || gameBoard.AI != null ) ) {
					gameBoard.HasViewedStartingScreen = true;
					if ( NetworkServerWrapper.Instance.IsServerRunning ) {
						NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_BoardHasViewedStartingScreen, gameBoard.BoardIndex.ToString() );
					} else {
						if ( NetworkClientWrapper.Instance.IsClientRunning ) {
							NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_BoardHasViewedStartingScreen, gameBoard.BoardIndex.ToString() );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the window, then rebuilds it. A null board leaves it cleared and not made visible.
	/// BoardtoShowMessage is used only by ACCEPT, and IsWaitingForOtherConfirm swaps the prompt and
	/// leaves ACCEPT out.
	/// </summary>
	public void Show( GameBoard BoardToShow, string BoardtoShowMessage, bool IsWaitingForOtherConfirm ) {
		this.ClearAndResetWindowContent();
		if ( BoardToShow != null ) {
			// A plain popup for a quick or custom game builds nothing and is never made visible;
			// it only marks local boards as viewed, doing the work of START at once.
			if ( !this.IsForConfirm && ( BoardToShow.IsQuickGame || BoardToShow.IsCustomGame ) ) {
				this.SetAllLocalAsViewed();
			} else {
				if ( Game.Instance.CurrentAdventure != null && BoardToShow.IsAdventureGame ) {
					AdventureMapNode nodeByLevelFileName = Game.Instance.CurrentAdventure.GetNodeByLevelFileName( BoardToShow.FileName );
					// Opening a level whose adventure node is still NOT_REVEALED marks the node
					// clicked. The state is read again afterwards, and the Secret sound plays only
					// if setting that flag moved the node out of NOT_REVEALED.
					if ( nodeByLevelFileName != null && nodeByLevelFileName.CurrentState == AdventureMapNodeMarkerState.NOT_REVEALED ) {
						nodeByLevelFileName.HasBeenClicked = true;
						if ( nodeByLevelFileName.CurrentState != AdventureMapNodeMarkerState.NOT_REVEALED ) {
							Game.Instance.PlaySound( "Secret" );
						}
					}
				}
				string displayName = BoardToShow.DisplayName;
				Color almostWhite = ColorMath.AlmostWhite;
				// The title is measured wrapping at 580 pixels, and the label is sized to the
				// measured box.
				ZenmevelSize zenmevelSize = GameDisplay.Instance.renderer.MeasureGUIText( displayName, 580, FontType.BlackNormal, 2 );
				ZenmevelLabel zenmevelLabel = this.AddLabel( zenmevelSize.Width, zenmevelSize.Height, displayName, FontType.BlackNormal );
				zenmevelLabel.InnerColor = almostWhite;
				// Centres the title in the window width less CenteringOffsetX. For example, width
				// 730, offset 30 and a 300-wide label give x = (730 - 30 - 300) / 2 = 200.
				zenmevelLabel.childBounds.x = ( this.Bounds.width - ( float ) this.CenteringOffsetX - zenmevelLabel.childBounds.width ) / 2f;
				int num = 700;
				// The scroll area starts just under the title, is 700 wide and ends at y 510,
				// where the buttons are placed. A title bottom of 40 gives a height of 510 - 50 =
				// 460. The last argument, 2000, is amended at the end to the final cursor.
				this.BeginVerticallyScrollableArea( 0, Mathf.RoundToInt( zenmevelLabel.childBounds.yMax ), num, 510 - Mathf.RoundToInt( zenmevelLabel.childBounds.yMax + 10f ), 2000 );
				// Running y cursor inside the scroll area; every AddSizedLabelForScrollArea call
				// and every icon row advances it by ref.
				float num2 = 8f;
				if ( this.IsForConfirm ) {
					if ( IsWaitingForOtherConfirm ) {
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "WaitingForOtherPlayer" ), FontType.BlackMedium, num, UnityEngine.Color.yellow, ColorMath.AlmostBlack, 10, ref num2 );
					} else {
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "WouldYouLikeToPlayThis" ), FontType.BlackMedium, num, UnityEngine.Color.yellow, ColorMath.AlmostBlack, 10, ref num2 );
					}
				} else {
					// The plain popup puts the tip and objectives first; the confirm popup adds
					// them at the end instead.
					this.AddTipAndWinLossConditions( BoardToShow, ref num2, num );
				}
				ZenmevelCustomButton zenmevelCustomButton = null;
				AbstractZenmevelControl abstractZenmevelControl = null;
				this.AddSizedLabelForScrollArea( Language.Current.GetValue( "InGameHelp_GameStyles" ), FontType.BlackMedium, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
				// A board with no game styles is labelled normal, with its own tooltip.
				if ( BoardToShow.GameStyles.Count <= 0 ) {
					this.AddSizedLabelForScrollArea( Language.Current.GetValue( "InGameHelp_GameStyles_Normal" ), FontType.BlackSemiSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 ).SetMouseoverDelegate( delegate {
						ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "InGameHelp_GameStyles_Normal_ToolTip" ) );
					} );
				} else {
					this.AddSizedLabelForScrollArea( Language.Current.GetValue( "InGameHelp_Hover" ), FontType.LightNormal, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
					// Row state: num3 is the x cursor, num4 is decremented per icon and num5
					// counts the icons placed. All three, with the y cursor, go to
					// RunCenterCalculations along with 42, which equals a 32-pixel button plus the
					// 10-pixel gap added after each one.
					float num3 = 0f;
					int num4 = 0;
					int num5 = 0;
					foreach ( GameStyle item in BoardToShow.GameStyles ) {
						// Copied into a per-iteration local so each tooltip delegate captures its
						// own style rather than the shared loop variable.
						GameStyle gameStyleForDelegate = item;
						Configuration.RunCenterCalculations( ref num4, ref num3, ref num2, num5, num, 42, 0, BoardToShow.GameStyles.Count );
						zenmevelCustomButton = this.AddCustomButton( 32, 32 );
						GameStyleData gameStyleData = GameStyleData.Dictionary[ gameStyleForDelegate ];
						zenmevelCustomButton.Image = gameStyleData.Image;
						if ( zenmevelCustomButton.Image.Texture == null ) {
							zenmevelCustomButton.Image.QueueForLoading();
						}
						zenmevelCustomButton.SetMouseoverDelegate( delegate {
							// The tooltip key is built from the style's text, so a style X looks
							// up GS_X_ToolTip.
							ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "GS_" + gameStyleForDelegate + "_ToolTip" ) );
						} );
						abstractZenmevelControl = zenmevelCustomButton;
						zenmevelCustomButton.childBounds.x = num3;
						zenmevelCustomButton.childBounds.y = num2;
						zenmevelCustomButton.IsVisible = true;
						num3 = zenmevelCustomButton.childBounds.xMax + 10f;
						num5++;
						num4--;
					}
				}
				// abstractZenmevelControl holds the last icon placed; if a row was drawn, the
				// cursor moves 10 pixels below it.
				if ( abstractZenmevelControl != null ) {
					num2 = abstractZenmevelControl.childBounds.yMax + 10f;
				}
				if ( this.IsForConfirm ) {
					// The confirm popup summarises the settings of quick and custom games and
					// shows the level path for all other boards.
					if ( BoardToShow.IsQuickGame || BoardToShow.IsCustomGame ) {
						if ( BoardToShow.IsCustomGame ) {
							this.AddSizedLabelForScrollArea( Language.Current.GetValue( "SinglePlayer_CustomGame" ), FontType.BlackMedium, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						} else {
							this.AddSizedLabelForScrollArea( Language.Current.GetValue( "SinglePlayer_QuickGame" ), FontType.BlackMedium, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						}
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "EditBoardActionDifficulty" ) + " " + Configuration.GetActionDifficultyString( BoardToShow.ActionDifficulty ), FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "EditBoardTheme" ) + " " + Configuration.GetThemeName( BoardToShow.ThemeFolder ), FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						// The relationship shows the data's Name when present, otherwise the text
						// of the enum value.
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "EditBoardPlayerRelationship" ) + " " + ( ( BoardToShow.PlayerRelationshipData == null ) ? BoardToShow.PlayerRelationship.ToString() : BoardToShow.PlayerRelationshipData.Name ), FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						if ( BoardToShow.IsCustomGame ) {
							this.AddSizedLabelForScrollArea( string.Concat( new string[] {
								Language.Current.GetValue( "EditBoardSize" ),
								" ",
								BoardToShow.Width.ToString(),
								"x",
								BoardToShow.Height.ToString()
							} ), FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
							// These three settings are listed only when they differ from the
							// values compared here: 6 colours, and 1000 for each frequency.
							if ( BoardToShow.NumberOfDistinctColors != 6 ) {
								this.AddSizedLabelForScrollArea( Language.Current.GetValue( "EditBoardNumberOfDistinctColors" ) + " " + BoardToShow.NumberOfDistinctColors, FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
							}
							if ( BoardToShow.ChanceForSpecialBlock != 1000 ) {
								this.AddSizedLabelForScrollArea( Language.Current.GetValue( "SpecialBlockFrequency" ) + " " + Configuration.GetSpecialBlockFrequencyName( BoardToShow.ChanceForSpecialBlock ), FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
							}
							if ( BoardToShow.ChanceForEmbeddedItem != 1000 ) {
								this.AddSizedLabelForScrollArea( Language.Current.GetValue( "EmbeddedItemFrequency" ) + " " + Configuration.GetSpecialBlockFrequencyName( BoardToShow.ChanceForEmbeddedItem ), FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
							}
						}
					} else {
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "LevelPath" ), FontType.BlackMedium, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						this.AddSizedLabelForScrollArea( BoardToShow.LevelFolderName + "/" + BoardToShow.FileName, FontType.BlackSmall, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
					}
				}
				// Quick games skip the special block and item sections.
				if ( !BoardToShow.IsQuickGame ) {
					zenmevelCustomButton = null;
					abstractZenmevelControl = null;
					// Used as a set. Keys are the special block groups to show, and values are
					// always true, so repeated additions collapse into one entry.
					Dictionary< SpecialBlockGroupData, bool > dictionary = new Dictionary< SpecialBlockGroupData, bool >();
					using ( List< SpecialBlockGroupData >.Enumerator enumerator2 = BoardToShow.AllowedSpecialBlocksFull.GetEnumerator() ) {
						while ( enumerator2.MoveNext() ) {
							SpecialBlockGroupData specialBlockGroupData = enumerator2.Current;
							dictionary[ specialBlockGroupData ] = true;
						}
					}
					if ( BoardToShow.SpecialBlockTypeFrequencies != null ) {
						// The frequency array is indexed by SpecialBlockType value. Any positive
						// entry adds that type's group, and types without a group are skipped.
						for ( int i = 0; i < BoardToShow.SpecialBlockTypeFrequencies.Length; i++ ) {
							if ( BoardToShow.SpecialBlockTypeFrequencies[ i ] > 0 ) {
								SpecialBlockGroupData groupDataForType = SpecialBlockGroupData.GetGroupDataForType( ( SpecialBlockType ) i );
								if ( groupDataForType != null )
									dictionary[ groupDataForType ] = true;
							}
						}
					}
					// Index 0 of BlockSpecialStateFrequencies is tied to DirectionLocked and index
					// 1 to BoardedUp; a positive value adds that group.
					if ( BoardToShow.BlockSpecialStateFrequencies != null && BoardToShow.BlockSpecialStateFrequencies[ 0 ] > 0 && !dictionary.ContainsKey( SpecialBlockGroupData.Dictionary[ SpecialBlockGroup.DirectionLocked ] ) ) {
						dictionary[ SpecialBlockGroupData.Dictionary[ SpecialBlockGroup.DirectionLocked ] ] = true;
					}
					if ( BoardToShow.BlockSpecialStateFrequencies != null && BoardToShow.BlockSpecialStateFrequencies[ 1 ] > 0 && !dictionary.ContainsKey( SpecialBlockGroupData.Dictionary[ SpecialBlockGroup.BoardedUp ] ) ) {
						dictionary[ SpecialBlockGroupData.Dictionary[ SpecialBlockGroup.BoardedUp ] ] = true;
					}
					// Groups of blocks already placed on the board are included too.
					using ( List< Block >.Enumerator enumerator3 = BoardToShow.Blocks.GetEnumerator() ) {
						while ( enumerator3.MoveNext() ) {
							Block block = enumerator3.Current;
							if ( block.SpecialGroupData != null ) {
								dictionary[ block.SpecialGroupData ] = true;
							}
						}
					}
					if ( dictionary.Count > 0 ) {
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "InGameHelp_SpecialBlocks" ), FontType.BlackMedium, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "InGameHelp_Hover" ), FontType.LightNormal, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						float num3 = 0f;
						int num4 = 0;
						int num5 = 0;
						foreach ( SpecialBlockGroupData item2 in dictionary.Keys ) {
							SpecialBlockGroupData groupDataForDelegate = item2;
							// These icons are 64-pixel buttons, so the value passed is 74 instead
							// of 42.
							Configuration.RunCenterCalculations( ref num4, ref num3, ref num2, num5, num, 74, 0, dictionary.Keys.Count );
							zenmevelCustomButton = this.AddCustomButton( 64, 64 );
							zenmevelCustomButton.Image = groupDataForDelegate.Image;
							if ( zenmevelCustomButton.Image.Texture == null ) {
								zenmevelCustomButton.Image.QueueForLoading();
							}
							zenmevelCustomButton.SetMouseoverDelegate( delegate {
								ZenmevelGUIManager.Instance.AddToolTipLine( groupDataForDelegate.Tooltip );
							} );
							abstractZenmevelControl = zenmevelCustomButton;
							zenmevelCustomButton.childBounds.x = num3;
							zenmevelCustomButton.childBounds.y = num2;
							// Images for these two groups are drawn offset by -28 on both axes.
							if ( groupDataForDelegate.Type == SpecialBlockGroup.DirectionLocked || groupDataForDelegate.Type == SpecialBlockGroup.BoardedUp ) {
								zenmevelCustomButton.ImageDrawingOffsetX = -28;
								zenmevelCustomButton.ImageDrawingOffsetY = -28;
							}
							zenmevelCustomButton.IsVisible = true;
							num3 = zenmevelCustomButton.childBounds.xMax + 10f;
							num5++;
							num4--;
						}
					}
					if ( abstractZenmevelControl != null ) {
						// After the special block row the gap is 20 rather than 10.
						num2 = abstractZenmevelControl.childBounds.yMax + 20f;
					}
					zenmevelCustomButton = null;
					abstractZenmevelControl = null;
					// Collects the item definitions to show, skipping duplicates and co-op items.
					// The sources, in order, are: the embedded item frequencies, or the allowed
					// item types when those frequencies are null; then the visible palette; then
					// items embedded in board blocks.
					List< UsableItemDefinition > list = new List< UsableItemDefinition >();
					if ( BoardToShow.EmbeddedItemFrequencies != null ) {
						for ( int j = 0; j < BoardToShow.EmbeddedItemFrequencies.Length; j++ ) {
							if ( BoardToShow.EmbeddedItemFrequencies[ j ] > 0 ) {
								// Frequency index j selects from NonCoOpDefinitionList. The two
								// placement types are replaced by one representative definition
								// each, colour AllColors[1] or the Glass special block, so each
								// appears at most once.
								UsableItemDefinition usableItemDefinition = UsableItemTypeData.NonCoOpDefinitionList[ j ];
								if ( usableItemDefinition.Type == UsableItemType.PlaceColorBlock ) {
									usableItemDefinition = UsableItemTypeData.BlockColorDictionary[ BlockColor.AllColors[ 1 ] ];
								} else {
									if ( usableItemDefinition.Type == UsableItemType.PlaceSpecialBlock ) {
										usableItemDefinition = UsableItemTypeData.SpecialBlockDictionary[ SpecialBlockType.Glass ];
									}
								}
								if ( !list.Contains( usableItemDefinition ) ) {
									if ( !usableItemDefinition.IsCoopItem ) {
										list.Add( usableItemDefinition );
									}
								}
							}
						}
					} else {
						using ( List< UsableItemType >.Enumerator enumerator4 = BoardToShow.AllowedItemTypes.GetEnumerator() ) {
							while ( enumerator4.MoveNext() ) {
								UsableItemType type = enumerator4.Current;
								UsableItemDefinition usableItemDefinition2;
								if ( type == UsableItemType.PlaceColorBlock ) {
									usableItemDefinition2 = UsableItemTypeData.BlockColorDictionary[ BlockColor.AllColors[ 1 ] ];
								} else {
									if ( type == UsableItemType.PlaceSpecialBlock ) {
										usableItemDefinition2 = UsableItemTypeData.SpecialBlockDictionary[ SpecialBlockType.Glass ];
									} else {
										// All other allowed types map through
										// BasicTargetedDictionary.
										usableItemDefinition2 = UsableItemTypeData.BasicTargetedDictionary[ type ];
									}
								}
								if ( !list.Contains( usableItemDefinition2 ) ) {
									if ( !usableItemDefinition2.IsCoopItem ) {
										list.Add( usableItemDefinition2 );
									}
								}
							}
						}
					}
					foreach ( UsableItemDefinition usableItemDefinition3 in BoardToShow.UsableItemsInVisiblePalette ) {
						if ( usableItemDefinition3 != null && !list.Contains( usableItemDefinition3 ) ) {
							if ( !usableItemDefinition3.IsCoopItem ) {
								list.Add( usableItemDefinition3 );
							}
						}
					}
					using ( List< Block >.Enumerator enumerator6 = BoardToShow.Blocks.GetEnumerator() ) {
						while ( enumerator6.MoveNext() ) {
							Block block2 = enumerator6.Current;
							if ( block2.EmbeddedItem != null && !list.Contains( block2.EmbeddedItem ) ) {
								if ( !block2.EmbeddedItem.IsCoopItem ) {
									list.Add( block2.EmbeddedItem );
								}
							}
						}
					}
					// The plain popup drops both placement item types, including any that came
					// from the palette or from blocks. Stepping k back after RemoveAt re-examines
					// the element that slid into slot k. For example, in [A, PlaceColorBlock,
					// PlaceSpecialBlock, B], removing index 1 shifts PlaceSpecialBlock to index 1,
					// and k-- followed by the loop increment revisits it.
					if ( !this.IsForConfirm ) {
						for ( int k = 0; k < list.Count; k++ ) {
							if ( list[ k ].Type == UsableItemType.PlaceColorBlock || list[ k ].Type == UsableItemType.PlaceSpecialBlock ) {
								list.RemoveAt( k );
								k--;
							}
						}
					}
					// Sorts by the numeric order of UsableItemType, so the icon order does not
					// depend on the order items were collected in.
					list.Sort( ( UsableItemDefinition left, UsableItemDefinition right ) => ((Enum)left.Type).CompareTo( right.Type ) );
					if ( list.Count > 0 ) {
						this.AddSizedLabelForScrollArea( Language.Current.GetValue( "InGameHelp_SpecialItems" ), FontType.BlackMedium, num, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref num2 );
						float num3 = 0f;
						int num4 = 0;
						int num5 = 0;
						foreach ( UsableItemDefinition current in list ) {
							// The tooltip text is read into a local now so each delegate keeps its
							// own string.
							string tooltipForDelegate = current.TypeData.Tooltip;
							Configuration.RunCenterCalculations( ref num4, ref num3, ref num2, num5, num, 42, 0, list.Count );
							zenmevelCustomButton = this.AddCustomButton( 32, 32 );
							zenmevelCustomButton.Image = current.Image;
							if ( zenmevelCustomButton.Image.Texture == null ) {
								zenmevelCustomButton.Image.QueueForLoading();
							}
							zenmevelCustomButton.SetMouseoverDelegate( delegate {
								ZenmevelGUIManager.Instance.AddToolTipLine( tooltipForDelegate );
							} );
							abstractZenmevelControl = zenmevelCustomButton;
							zenmevelCustomButton.childBounds.x = num3;
							zenmevelCustomButton.childBounds.y = num2;
							zenmevelCustomButton.IsVisible = true;
							num3 = zenmevelCustomButton.childBounds.xMax + 10f;
							num5++;
							num4--;
						}
					}
					if ( abstractZenmevelControl != null ) {
						num2 = abstractZenmevelControl.childBounds.yMax + 10f;
					}
				}
				// Confirm popups for boards that are neither quick nor custom games end the scroll
				// content with the tip and objectives.
				if ( !BoardToShow.IsQuickGame && !BoardToShow.IsCustomGame && this.IsForConfirm ) {
					this.AddTipAndWinLossConditions( BoardToShow, ref num2, num );
				}
				this.EndVerticallyScrollableArea();
				// The scroll plane's height is set to the final cursor, rounded, so scrolling
				// stops after the last item.
				this.AmendVerticallyScrollableAreaHeightOfInternalPlane( Mathf.RoundToInt( num2 ) );
				if ( this.IsForConfirm ) {
					// While waiting for the other player, the one button reads CANCEL_CAPS and
					// ACCEPT is left out. Either button hides the popup and signals rejection: a
					// running server broadcasts C_RejectBoard, otherwise a running client sends
					// S_RejectBoard.
					string text = Language.Current.GetValue( IsWaitingForOtherConfirm ? "CANCEL_CAPS" : "REJECT" );
					int padding = 2;
					Color freeButtonOrange = ColorMath.FreeButtonOrange;
					this.AddFreestandingButton( text, padding, freeButtonOrange, delegate {
						this.IsVisible = false;
						if ( NetworkServerWrapper.Instance.IsServerRunning ) {
							NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_RejectBoard, "" );
						} else {
							if ( NetworkClientWrapper.Instance.IsClientRunning ) {
								NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_RejectBoard, "" );
							}
						}
					} );
					if ( !IsWaitingForOtherConfirm ) {
						// ACCEPT forwards BoardtoShowMessage using the same choice: server if
						// running, otherwise client.
						this.AddFreestandingButton( Language.Current.GetValue( "ACCEPT" ), 2, ColorMath.FreeButtonOrange, delegate {
							this.IsVisible = false;
							if ( NetworkServerWrapper.Instance.IsServerRunning ) {
								NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_DefinitelyPlayBoard, BoardtoShowMessage );
							} else {
								if ( NetworkClientWrapper.Instance.IsClientRunning ) {
									NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_DefinitelyPlayBoard, BoardtoShowMessage );
								}
							}
						} );
					}
				} else {
					string text = Language.Current.GetValue( "START" );
					int padding = 2;
					Color freeButtonOrange = ColorMath.FreeButtonOrange;
					this.AddFreestandingButton( text, padding, freeButtonOrange, delegate {
						// START marks local boards as viewed, which also notifies the network,
						// before hiding the popup.
						this.SetAllLocalAsViewed();
						this.IsVisible = false;
					} );
				}
				// Sums the button widths with 10-pixel gaps only between buttons, then centres the
				// row the same way as the title, at y 510. For example, two buttons 100 and 120
				// wide total 230 and start at (730 - 30 - 230) / 2 = 235; the second button sits
				// at 235 + 110 = 345.
				float num6 = 0f;
				foreach ( ZenmevelButton zenmevelButton in this.freestandingButtons ) {
					if ( num6 > 0f ) {
						num6 += 10f;
					}
					num6 += zenmevelButton.childBounds.width;
				}
				float num7 = 510f;
				float num8 = ( this.Bounds.width - ( float ) this.CenteringOffsetX - num6 ) / 2f;
				foreach ( ZenmevelButton zenmevelButton2 in this.freestandingButtons ) {
					zenmevelButton2.childBounds.x = num8;
					num8 += zenmevelButton2.childBounds.width + 10f;
					zenmevelButton2.childBounds.y = num7;
				}
				this.IsVisible = true;
			}
		}
	}

	/// <summary>
	/// Appends the board's tip in yellow when DuringPlayText is not empty. It then adds the win
	/// objectives in green and the loss objectives in red, each with a heading only if its progress
	/// descriptions or extra strings contain anything. These objective labels pass 3 where other
	/// labels pass 10.
	/// </summary>
	private void AddTipAndWinLossConditions( GameBoard BoardToShow, ref float nextY, int scrollAreaWidth ) {
		if ( BoardToShow.DuringPlayText != "" ) {
			this.AddSizedLabelForScrollArea( Language.Current.GetValue( "BeforeLevel_Tip" ), FontType.BlackMedium, scrollAreaWidth, UnityEngine.Color.yellow, ColorMath.AlmostBlack, 10, ref nextY );
			this.AddSizedLabelForScrollArea( BoardToShow.DuringPlayText, FontType.BlackSemiSmall, scrollAreaWidth, UnityEngine.Color.yellow, ColorMath.AlmostBlack, 10, ref nextY );
		}
		List< ObjectiveProgressDescription > progressDescription = BoardToShow.SpecialWinObjective.ProgressDescription;
		List< string > extraDisplayStrings = BoardToShow.SpecialWinObjective.extraDisplayStrings;
		if ( progressDescription.Count > 0 || extraDisplayStrings.Count > 0 ) {
			this.AddSizedLabelForScrollArea( Language.Current.GetValue( "SpecialWinObjectives_Ingame" ), FontType.BlackMedium, scrollAreaWidth, ColorMath.LightGreen, ColorMath.AlmostBlack, 3, ref nextY );
			foreach ( ObjectiveProgressDescription current in progressDescription ) {
				ObjectiveProgressDescription objectiveProgressDescription = current;
				this.AddSizedLabelForScrollArea( objectiveProgressDescription.Text, FontType.BlackSemiSmall, scrollAreaWidth, ColorMath.LightGreen, ColorMath.AlmostBlack, 3, ref nextY );
			}
			foreach ( string current2 in extraDisplayStrings ) {
				string text = current2;
				this.AddSizedLabelForScrollArea( text, FontType.BlackSemiSmall, scrollAreaWidth, ColorMath.LightGreen, ColorMath.AlmostBlack, 3, ref nextY );
			}
		}
		progressDescription = BoardToShow.SpecialLossObjective.ProgressDescription;
		extraDisplayStrings = BoardToShow.SpecialLossObjective.extraDisplayStrings;
		if ( progressDescription.Count > 0 || extraDisplayStrings.Count > 0 ) {
			this.AddSizedLabelForScrollArea( Language.Current.GetValue( "SpecialLossObjectives_Ingame" ), FontType.BlackMedium, scrollAreaWidth, ColorMath.LightRed, ColorMath.AlmostBlack, 3, ref nextY );
			foreach ( ObjectiveProgressDescription current in progressDescription ) {
				ObjectiveProgressDescription objectiveProgressDescription = current;
				this.AddSizedLabelForScrollArea( objectiveProgressDescription.Text, FontType.BlackSemiSmall, scrollAreaWidth, ColorMath.LightRed, ColorMath.AlmostBlack, 3, ref nextY );
			}
			foreach ( string current2 in extraDisplayStrings ) {
				string text = current2;
				this.AddSizedLabelForScrollArea( text, FontType.BlackSemiSmall, scrollAreaWidth, ColorMath.LightRed, ColorMath.AlmostBlack, 3, ref nextY );
			}
		}
	}
}

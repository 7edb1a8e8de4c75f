using System;

using UnityEngine;

using System.Xml.XPath;
using System.IO;
using Ionic.Zip;

using System.Runtime.CompilerServices;
using System.Xml.Schema;

public partial class Game {
	#region GUI

	public void InitializeGUIIfNotInitialized() {
		if (this.hasFinishedInitializingGUI) return;

		bool hadProblem = false;

		if (!this.CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.normal, guiTextboxActive)) hadProblem = true;
		if (!this.CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.active, guiTextboxActive)) hadProblem = true;
		if (!this.CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.focused, guiTextboxActive)) hadProblem = true;

		if ( hadProblem ) return;

		this.hasFinishedInitializingGUI = true;
	}

	private bool CheckForGUIImageInit_CustomStyleNormalBackground( int CustomStyle, GameImage Image ) {
		#region null check
		if ( Image == null ) return false; //no text, no background
		#endregion
		#region if the texture isn't finished then force loading
		if ( Image.Texture == null ) {
			Image.QueueForLoading();
			return false;
		}
		#endregion

		#region if the style doesn't have a background applied, then set it
		if ( MainCameraLogic.Instance.CurrentSkin.customStyles[ CustomStyle ].normal.background == null ) {
			MainCameraLogic.Instance.CurrentSkin.customStyles[ CustomStyle ].normal.background = Image.Texture;
		}
		#endregion

		return true;
	}

	private bool CheckForGUIImageInit_GUIStyleStateBackground( GUIStyleState State, GameImage Image ) {
		#region null check
		if ( Image == null ) return false; //no text, no background
		#endregion
		#region if the texture isn't finished then force loading
		if ( Image.Texture == null ) {
			Image.QueueForLoading();
			return false;
		}
		#endregion

		#region if the style doesn't have a background applied, then set it
		if ( State.background == null ) State.background = Image.Texture;
		#endregion

		return true;
	}

	public static ZenmevelPoint SnapPointToScreen( int DrawingRectangleWidth, int DrawingRectangleHeight, ZenmevelPoint DrawingRectangleCurrentTopLeft ) {
		if ( DrawingRectangleCurrentTopLeft.Y < 14 ) DrawingRectangleCurrentTopLeft.Y = 14;
		if ( DrawingRectangleCurrentTopLeft.Y > Game.Instance.ActualHeight - DrawingRectangleHeight ) DrawingRectangleCurrentTopLeft.Y = Game.Instance.ActualHeight - DrawingRectangleHeight; //lowest we can go includes the entire window
		if ( DrawingRectangleCurrentTopLeft.X < 0 ) DrawingRectangleCurrentTopLeft.X = 0;
		if ( DrawingRectangleCurrentTopLeft.X > Game.Instance.ActualWidth - DrawingRectangleWidth ) DrawingRectangleCurrentTopLeft.X = Game.Instance.ActualWidth - DrawingRectangleWidth;
		return DrawingRectangleCurrentTopLeft;
	}

	private void DrawLetterboxing( bool OverrideGameStart ) {
		if ( this.RunStatus == RunStatus.StartMenu && !OverrideGameStart ) return;

		int width = 1024;
		int height = 720;

		int letterboxXToUse = this.GameUnitsOffsetX >> 1;
		int letterboxYToUse = this.GameUnitsOffsetY >> 1;

		if ( letterboxYToUse > 0 ) {
			this.renderer.DrawLineHorizontal( this.GameUnitsOffsetX - 1, this.GameUnitsOffsetX + width + 1, letterboxYToUse - 1, ZenmevelLineType.Normal, letterboxYToUse + 1, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow );
			this.renderer.DrawLineHorizontal( this.GameUnitsOffsetX - 1, this.GameUnitsOffsetX + width + 1, this.GameUnitsOffsetY + height + letterboxYToUse + 2, ZenmevelLineType.Normal, letterboxYToUse + 2, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow );
		}
		if ( letterboxXToUse > 0 ) {
			this.renderer.DrawLineVertical( letterboxXToUse - 1, -1, this.ActualHeight + 1, ZenmevelLineType.Normal, letterboxXToUse + 1, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow );
			this.renderer.DrawLineVertical( this.GameUnitsOffsetX + width + letterboxXToUse + 2, -1, this.ActualHeight + 1, ZenmevelLineType.Normal, letterboxXToUse + 2, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow );
		}
	}

	public void DrawSingleWholeScreenBackgroundImage( UnityRenderer R, IGameImage background, DrawLayer DrawLayer ) {
		this.DrawSingleWholeScreenBackgroundImage( R, background, ColorMath.White, DrawLayer );
	}
	public void DrawSingleWholeScreenBackgroundImage( UnityRenderer R, IGameImage background, Color Diffuse, DrawLayer DrawLayer ) {
		if ( BackgroundAlpha >= 1f ) BackgroundAlpha = 1f; else BackgroundAlpha += this.GameDeltaTime * 1f;
		float width = this.ActualWidth / 1920f;
		if ( ( width * 1080f ) < this.ActualHeight ) width = this.ActualHeight / 1080f;
		R.DrawImageScaled( background, 0, 0, ColorMath.FromAlphaAndColor( Diffuse, BackgroundAlpha ), ShaderType.Normal, 0f, 0f, width, DrawFrom.UpperLeftScreen, DrawLayer );
	}


	public void SetTooltipMode( SolarMapTooltipType Mode ) {
		this.SolarMapTooltip = Mode;
		this.RealTimeRemainingBeforeHide = 0f;
	}

	public void RenderMetamapHUD( UnityRenderer R ) {
	}

	private static string GetFlagshipString() {
		if ( World.Instance.HomeFleet == null || World.Instance.HomeFleet.Design == null ) return string.Empty;
		int maxHealth = World.Instance.HomeFleet.Design.GetMaxHullStrength();
		int health = maxHealth - World.Instance.HomeFleet.LostHullHealth;
		float percent = ((float)health * 100.0f) / (float)maxHealth;
		string retVal = string.Format( Language.Current.GetValue("SolarFlagshipLine"), percent.ToString("0") );
		return retVal;
	}

	public void RenderCombatHUD( UnityRenderer R ) {
	}

	public void RenderRelations( UnityRenderer R, int menuBarBGX, int menuBarBGY, DrawLayer Layer ) {
	}

	private static string GetButtonTooltip_Menu() {
		return string.Format( Language.Current.GetValue( "HUDTooltip_HotKey" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.OpenMenuSlashCancel ) ) + "\n" + Language.Current.GetValue( "HUDTooltip_Menu" );
	}

	private static string GetButtonTooltip_SlowMotion( bool IsForSolar ) {
		return  string.Format( Language.Current.GetValue( "HUDTooltip_HotKey" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.SlowMotion ) ) + "\n" + Language.Current.GetValue( (IsForSolar ? "Solar" : "HUD") + "Tooltip_SlowMotion" );
	}

	private static string GetButtonTooltip_Pause( bool IsForSolar ) {
		return string.Format( Language.Current.GetValue( "HUDTooltip_HotKey" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.Pause ) ) + "\n" + Language.Current.GetValue( (IsForSolar ? "Solar" : "HUD") + "Tooltip_Pause" );
	}

	private static string GetButtonTooltip_UltraFastForward( bool IsForSolar ) {
		return string.Format( Language.Current.GetValue( "HUDTooltip_HotKey" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.SuperFastForward ) ) + "\n" + Language.Current.GetValue( (IsForSolar ? "Solar" : "HUD") + "Tooltip_SuperFastForward" );
	}

	private static string GetButtonTooltip_FastForward( bool IsForSolar ) {
		return string.Format( Language.Current.GetValue( "HUDTooltip_HotKey" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( KeyBind.FastForward ) ) + "\n" + Language.Current.GetValue( (IsForSolar ? "Solar" : "HUD") + "Tooltip_FastForward" );
	}

	/// <summary>
	/// ClickableArea is relative to the image itself, so if you have a central image, the clickable area is relative to that image.
	/// </summary>
	public void Helper_AddNonSystemButton( UnityRenderer R, int x, int y, int clickableAreaXOffset, int clickableAreaYOffset, int clickableAreaWidth, int clickableAreaHeight, IGameImage image, Color Diffuse, RawGUIMouseEventHandler buttonDelegate, DrawLayer Layer ) {
		ZenmevelRectangle clickableArea;
		clickableArea.X = x + clickableAreaXOffset;
		clickableArea.Y = y + clickableAreaYOffset;
		clickableArea.Width = clickableAreaWidth;
		clickableArea.Height = clickableAreaHeight;

		this.AddMouseZone_ThisFrameOnly( clickableArea, buttonDelegate );
		R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );

		if ( ButtonImageToDrawTwice == image ) {
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
		}

		if ( ButtonImageToDrawTwiceExtra == image ) {
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
			R.DrawImage( image, clickableArea.CenterX, clickableArea.CenterY, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.CenterScreen, Layer );
		}
	}

	public void RenderBleatTicker( UnityRenderer R ) {
	}

	public void RenderCombatObjectivesHeaderBar( UnityRenderer R ) {
	}

	#endregion

	#region Methods to run at the end of the sim step or beginning of the next frame


	public bool GetIsMouseBlocked() {
		for ( int i = 0; i < this.MouseBlockingZones_ThisFrameOnly.Count; i++ ) {
			if ( this.MouseBlockingZones_ThisFrameOnly[ i ].ScreenRectangle.ContainsPoint( ZenmevelMouseInput.Instance.ScreenPoint ) ) return true;
		}
		return false;
	}

	///<summary>By 'Partial' here, I mean: don't include .ogg.</summary>
	public void PlayNewAmbientTrack( string PartialFilename ) {
		if ( this.currentAmbientTrack != null ) {
			this.currentAmbientTrack.Destroy();
			this.currentAmbientTrack = null;
		}
		this.currentAmbientTrack = new GameAmbientTrack( PartialFilename, 1f, 1f );
	}

	/// <summary>
	/// When we are drawing a spatial object (a ship that's on a map, etc) we draw on the FixedUpdate, but that is putting the object in
	/// the spot at which it is expected to be on the next fixed update, NOT the spot where it actually is already.  So graphical
	/// elements that aren't attached to the sim directly still need to move themselves around the GUI.
	/// 
	/// This includes the widget radial menu, and potentially other elements
	/// </summary>
	public void UpdateNonFixedAnimations() {
		ZenmevelGUIManager.Instance.UpdateNonSim();
		NonWindowFadeDisplayTypeData.UpdateAllNonSim();
	}

	public static int GetScreenWidth() {
		#if UNITY_IPHONE
		return Screen.currentResolution.width;
		#else
			return Screen.width;
		#endif
	}
	public static int GetScreenHeight() {
		#if UNITY_IPHONE
		return Screen.currentResolution.height;
		#else
			return Screen.height;
		#endif
	}

	public void UpdateCrossChunkEffects( bool MustBeFadingOut ) {
		if ( this.hasUpdatedCrossChunkEffects ) return;
		this.hasUpdatedCrossChunkEffects = true;

		CrossChunkEffect.UpdateStaticNonSim();

		if ( this.QueuedCrossChunkEffects.Count > 0 ) {
			CrossChunkEffect Effect = this.QueuedCrossChunkEffects[ 0 ];

			if ( MustBeFadingOut || this.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw ) {
				if ( !Effect.IsFadingOut ) return; //must wait until the current one is fading out...
			}

			if ( Effect.UpdateNonSim() ) this.QueuedCrossChunkEffects.RemoveAt( 0 );
		}
	}

	public void UpdateStreaming() {
		int highPriority = 0;
		int countLoadable = 0;
		int wwwLimitForThisFrame = Game.MAX_INPROGRESS_WWW;
		if ( Game.Instance.IsCrossChunkEffectExit ) wwwLimitForThisFrame = 0; //shutting down

		LoadingImageCount = 0;
		if ( GameImage.LoadingGameImages.Count > 0 && !IsCrossChunkEffectExit ) {
			GameImage image;
			for ( int i = 0; i < GameImage.LoadingGameImages.Count; i++ ) {
				image = GameImage.LoadingGameImages[ i ];
				if ( image.IsHighPriorityLoad ) highPriority++;

				if ( image.IsCurrentlyLoading ) {
					LoadingImageCount++;
					wwwLimitForThisFrame--;
				} else if ( image.IsHighPriorityLoad ) {
					countLoadable++;
				}
			}

			//now handle it
			for ( int i = 0; i < GameImage.LoadingGameImages.Count; i++ ) {
				image = GameImage.LoadingGameImages[ i ];
				if ( image.IsCurrentlyLoading || image.CheckLoad() ) {
					if ( image.CheckLoad() ) {
						GameImage.LoadingGameImages.RemoveAt( i );
						i--;
					}
				} else if ( wwwLimitForThisFrame > 0 ) {
					if ( countLoadable > 0 && !image.IsHighPriorityLoad ) { } else {
						bool isLoadInitSuccess = image.StartLoading();
						if ( isLoadInitSuccess ) {
							wwwLimitForThisFrame--;
							LoadingImageCount++;

							if ( image.IsHighPriorityLoad ) countLoadable--;
						}
					}

				}

				if ( image.FailedToLoad || image.Data.IsNullFile ) {
					GameImage.LoadingGameImages.RemoveAt( i );
					i--;
				}
			}
		}
		LoadingHighPriorityItems = highPriority;
		GameLoop.Instance.UpdateStreamingAndAnimations();
	}

	public void PingHandling() {
		GameLoop.Instance.PingHandling();
	}

	#endregion

	#region Methods in the instance side of the game object that are generally invoked at the end of the sim step

	public void SetRunStatus( RunStatus Status ) {
		this.RunStatus = Status;
	}

	public bool ProcessSimStep() {

		#region unzip restart process
		if ( this.TimeOfLastUnzipStarted < System.DateTime.Now.AddSeconds( -0.3f ) 
                && Configuration.CurrentUpdatesListIndexes.Count > 0 ) {
			int newFileNumber = Configuration.CurrentUpdatesListIndexes[ 0 ];
			Configuration.CurrentUpdatesListIndexes.RemoveAt( 0 );
			string fileToLoad = Configuration.CurrentParentGameUpdatesDirectory + newFileNumber + ".zip";
			if ( System.IO.File.Exists( fileToLoad ) ) {
				this.TimeOfLastUnzipStarted = System.DateTime.Now;
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Unpacking " + fileToLoad, Verbosity.Displayed );
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( Compressor.UnzipFileToLocation( fileToLoad, Configuration.CurrentParentGameBaseDirectory ), Verbosity.Displayed );
				System.IO.File.Delete( fileToLoad );
			} else {
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ERROR: Cannot find " + fileToLoad, Verbosity.Displayed );
			}


			if ( Configuration.CurrentUpdatesListIndexes.Count <= 0 ) {
				string fileToMove = Configuration.CurrentParentGameBaseDirectory + "/DB";
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( fileToMove, Verbosity.Displayed );
				if ( System.IO.Directory.Exists( fileToMove ) ) {
					this.RecursivelyMove( fileToMove, Configuration.CurrentParentGameExecutableSubdirectory );
					ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Successfully populated " + Configuration.CurrentParentGameExecutableSubdirectory, Verbosity.Displayed );

					if ( Configuration.CurrentParentGameExecutable.Contains( ".app" ) ) { // OSX
						try {
							ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Preparing to launch: open -a \'" + Configuration.CurrentParentGameExecutable + "\' -n" , Verbosity.Displayed);
							System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( "open", "-a \'" + Configuration.CurrentParentGameExecutable + "\' -n" ) { UseShellExecute = false } );
							Game.Instance.ForceClose();
						} catch ( Exception e ) {
							ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Could not restart the game!  But that's okay, you can do it on your own, everything else went well.\n\n" + e.ToString(), Verbosity.Displayed );
						}
					} else {
						try {
							ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Preparing to launch: " + Configuration.CurrentParentGameExecutable, Verbosity.Displayed );
							System.Diagnostics.Process.Start( Configuration.CurrentParentGameExecutable );
							Game.Instance.ForceClose();
						} catch ( Exception e ) {
							ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Could not restart the game!  But that's okay, you can do it on your own, everything else went well.\n\n" + e.ToString(), Verbosity.Displayed );
						}
					}

				}
			}
		}
		#endregion unzip restart process

		PingHandling();
		DoNetworkHandling();
		GameLoop.Instance.RunFrame();
		return false;
	}

	public void RecursivelyMove( string CurrentSourceDir, string CurrentTargetDir ) {
		ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Copy: " + CurrentSourceDir + " to " + CurrentTargetDir, Verbosity.Displayed );

		if ( !System.IO.Directory.Exists( CurrentSourceDir ) ) return;
		if ( !System.IO.Directory.Exists( CurrentTargetDir ) ) System.IO.Directory.CreateDirectory( CurrentTargetDir );

		string[] files = System.IO.Directory.GetFiles( CurrentSourceDir );
		for ( int i = 0; i < files.Length; i++ ) {
			System.IO.File.Copy( files[ i ], CurrentTargetDir + "/" + System.IO.Path.GetFileName( files[ i ] ), true );
			System.IO.File.Delete( files[ i ] );
		}

		string[] directories = System.IO.Directory.GetDirectories( CurrentSourceDir );
		for ( int i = 0; i < directories.Length; i++ ) {
			string fileNameWithoutExtension = directories[ i ].Replace( "\\", "/" );
			string fileName = fileNameWithoutExtension.Substring( fileNameWithoutExtension.LastIndexOf( "/" ) );
			RecursivelyMove( CurrentSourceDir + fileName, CurrentTargetDir + fileName );
		}
	}

	public void HandleQueuedAbilityUses() {
		try {
			Game.Instance.NumberOfQueuedAbilityUsesProcessedThisStep = 0;
			for ( int Index = 0; Index < this.queuedAbilityUses.Count; Index++ ) {
				Game.Instance.NumberOfQueuedAbilityUsesProcessedThisStep++;
				QueuedAbilityUse use = this.queuedAbilityUses[ Index ];
				Game.Instance.IsInAbilityDeserializationOrProcessing = use;

				try {
					if ( use.TryExecute() ) {
						if ( this.queuedAbilityUses.Count <= 0 ) continue;
						//this was not a no-op, or a simple server wait or ping, or anything like that
						use.CleanupAfterUse(); //any cleanup needed
						this.queuedAbilityUses.RemoveAt( Index );
						Index--;

						if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient && use.SendingPlayerAccountID == Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID && use.IsWaitingOnResponseFromServer ) {
							//this was us, and we need to wait for a reply from the server on it
							this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Add( use );
						}
					} else {
						//this was just a no-op, like we're in a real-time pause
						//so just leave it in the list
					}
				} finally {
					Game.Instance.IsInAbilityDeserializationOrProcessing = null;
				}
			}
		} finally {
			Game.Instance.IsInAbilityDeserializationOrProcessing = null;
		}

		//now check for ones that we sent to the server, but never heard back
		for ( int Index = 0; Index < this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; Index++ ) {
			QueuedAbilityUse use = this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[ Index ];
			use.SecondsSinceSentToTheServer += Game.Instance.GameDeltaTime;

			if ( !use.IsWaitingOnResponseFromServer || use.SecondsSinceSentToTheServer >= 60f ) {
				//it's either been resolved, or it's been too long
				this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.RemoveAt( Index );
				Index--;
			}
		}
	}
	#endregion

	#region Methods for handling input - want to handle both keyboard and mouse input as an event, not as state checking, if at all possible

	///<summary>Called from the MainCameraLogic.Update within the Sim Instance's Update, on the main thread.</summary>
	public void CheckInput() {
		ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();

		if ( LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame || Game.Instance.QueuedCrossChunkEffects.Count > 0) {
			this.ClearAllInputDueToHavingRecentlyRegainedFocus();
			return;
		}

		if ( Game.Instance.GameSettings != null && Game.Instance.GameSettings.Bindings != null ) {
			for ( int i = 0; i < InputBindings.ActiveInputContexts.Length; i++ ) InputBindings.ActiveInputContexts[ i ] = false;
			InputBindings.ActiveInputContexts[ (int)InputContext.Fixed ] = true;
			InputBindings.ActiveInputContexts[ (int)InputContext.Textbox ] = ( ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null );

			if ( Game.Instance.RunStatus != RunStatus.StartMenu ) {
				InputBindings.ActiveInputContexts[ (int)InputContext.Running ] = true;
				InputBindings.ActiveInputContexts[ (int)InputContext.RunningWithoutTextbox ] = InputBindings.ActiveInputContexts[ (int)InputContext.Running ] && !InputBindings.ActiveInputContexts[ (int)InputContext.Textbox ];
				InputBindings.ActiveInputContexts[ (int)InputContext.DirectControl ] = InputBindings.ActiveInputContexts[ (int)InputContext.RunningWithoutTextbox ];
			}
			InputHandling.Instance.CheckInput();
		}
	}

	public void ClearAllInputDueToHavingRecentlyRegainedFocus() {
		for ( int i = 0; i < InputBindings.ActiveInputContexts.Length; i++ ) InputBindings.ActiveInputContexts[ i ] = false;

		for ( int i = 0; i < this.ActiveKeyBinds.Length; i++ ) this.ActiveKeyBinds[ i ] = InputSource.None;
		for ( int i = 0; i < this.KeyBindsActiveLastStep.Length; i++ ) this.KeyBindsActiveLastStep[ i ] = InputSource.None;
		for ( int i = 0; i < this.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress.Length; i++ ) this.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[ i ] = InputSource.None;
		this.KeyBindsActivatedByGUIAliasLastFrame.Clear();
		for ( int i = 0; i < this.ActiveKeyboardKeyCodes.Length; i++ ) this.ActiveKeyboardKeyCodes[ i ] = false;

		Input.ResetInputAxes(); //unity-specific, axes thing

		InputBindings.CheckKeys_keyboardBindingsToFire.Clear();
		InputBindings.CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Clear();

	}

	public void CheckMouseInputFromGUIBeforeDrawGUI() {
		ZenmevelMouseInput.Instance.UpdateMouseLocationFromGUI();
		InputHandling.Instance.CheckMouseInputFromGUI();
		if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.ScrollWheel ) {
			float scrollValue = -ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y;
			if ( scrollValue != 0f ) Game.Instance.MouseWheel( scrollValue );
		}

		if ( !ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse ) return;
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown 
                && ZenmevelGUIManager.Instance.ExpandedDropdown != null
                && !ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains( ZenmevelMouseInput.Instance.ScreenPoint.ToVector2() ) ) {
			//close the expanded dropdown window
			ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
		}
	}

	public void CheckMouseInputFromGUIAfterDrawGUI() {
		bool wasHandled = ZenmevelRawGUIManager.Instance.LetZonesProcessMouseInput( ZenmevelMouseInput.Instance );
		if ( wasHandled ) {
			//got to zero these out
			ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent = false;
			ZenmevelMouseInput.Instance.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
			ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownOngoingEvent = false;
			ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent = false;
			ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownOngoingEvent = false;
		}

		if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp ) { //MouseUp implies we were done with the mouse down
			if ( ZenmevelMouseInput.Instance.ForGUI_GetClickType() != ClickType.Unrecognized && !wasHandled ) {
				if ( ZenmevelRawGUIManager.Instance.LetNextMouseUpListenersProcessMouseUp( ZenmevelMouseInput.Instance ) ) return;
			}
		}
	}

	public void ClearKeyDownsForBeginningOfNewStep() {
		for ( int i = 0; i < (int)KeyBind.COUNT; i++ ) {
			this.KeyBindsActiveLastStep[ i ] = this.ActiveKeyBinds[ i ];

			//clear out directional controls, because those have their state processed in unity itself and passed as axes, not keybindings
			//but command input is still happening via keybinds that are processed separately, so those do have to be cleared out
			this.ActiveKeyBinds[ i ] = InputSource.None;
		}
		for ( int i = 0; i < this.ActiveKeyboardKeyCodes.Length; i++ ) this.ActiveKeyboardKeyCodes[ i ] = false;
		InputHandling.Instance.ClearKeyDowns();
	}

	/// <summary>
	/// Raw entry point for any keypress, I think?
	/// </summary>
	public void OnAnyKeyDown() { InputHandling.Instance.OnAnyKeyDown(); }

	public bool ShouldDisableInput {
		get {
			return Game.Instance.IsMenuShowing || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame || EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame || ChatPopup.Instance.ShouldBeDrawnNextGUIFrame;
		}
	}

	public void OnLeftMouseDownFirst() {
		if ( Game.Instance.RunStatus != RunStatus.Running ) return;

		if ( QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ) {
			QuickConfirmPopup.Instance.HandleCancelClick();
			if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent )
				ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, true );
			return;
		}

		if ( ZenmevelGUIManager.Instance.GetHasOpenWindow() ) return;
		if ( ZenmevelMouseInput.Instance.InsideGUIWindow ) return;

		if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent ) {
			if ( this.CheckForClickAction( true ) ) {
				ZenmevelMouseInput.Instance.ConsumeMouseDownEvent(false, true);
			}
		}
	}

	public void OnRightMouseDownFirst() {
		if ( Game.Instance.RunStatus != RunStatus.Running ) return;

		if ( QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ) {
			QuickConfirmPopup.Instance.HandleConfirmClick();
			if ( ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent )
				ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, true );
			return;
		}

		if ( ZenmevelGUIManager.Instance.GetHasOpenWindow() ) return;
		if ( ZenmevelMouseInput.Instance.InsideGUIWindow ) return;

		this.CheckForClickAction( false ); //right-click doesn't get consumed
	}

	///<summary>Returns whether something should have an ability queued.</summary>
	public bool CheckForClickAction( bool IsLeft ) {
		AbilityType typeThatWouldResult;
		return this.InnerCheckForClickAction( IsLeft, false, out typeThatWouldResult );
	}
	public AbilityType GetAbilityTypeThatWouldResultFromClicking( bool IsLeft ) {
		AbilityType retVal;
		this.InnerCheckForClickAction( IsLeft, true, out retVal );
		return retVal;
	}
	///<summary>Returns whether something should have an ability queued.</summary>
	public bool InnerCheckForClickAction( bool IsLeft, bool DoNotActuallyExecuteAction, out AbilityType AbilityTypeThatWouldResult ) {
		AbilityTypeThatWouldResult = AbilityType.None;
		if ( ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame() ) return false;
		if ( Game.Instance.GetIsMouseBlocked() ) return false;
		AbilityTypeThatWouldResult = AbilityType.None;

		bool retVal = false;
		if ( !World.Instance.GetIsInNonSimulationCombat() ) {
			if ( World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0 ) {
				return false;
			}

			if ( !retVal ) {
				if ( IsLeft ) {
					if ( Game.Instance.MetaMapNodeBeingHoveredOver != null ) {
						retVal = true;
						AbilityTypeThatWouldResult = AbilityType.SetHomeFleetDestination;
						if ( !DoNotActuallyExecuteAction ) {
							QueuedAbilityUse use = QueuedAbilityUse.Create( AbilityType.SetHomeFleetDestination );
							use.TargetPoint.X = Game.Instance.MetaMapNodeBeingHoveredOver.PrimaryKeyID;
							Game.Instance.QueueAbilityUse( use );

							if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
								this.DoPauseButtonLogic();
						}
					}
				} else {
					retVal = true;
					AbilityTypeThatWouldResult = AbilityType.SetHomeFleetDestination;
					if ( !DoNotActuallyExecuteAction ) {
						MetaMapNode node = World.Instance.GetHomeFleet();
						if ( node != null ) {
							node.SetDestination( node );
							node.SetDestinationOffsetX( ZenmevelMouseInput.Instance.WorldPoint.X - node.Location.x, false, true );
							node.SetDestinationOffsetY( ZenmevelMouseInput.Instance.WorldPoint.Y - node.Location.y, false, true );

							if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
								this.DoPauseButtonLogic();
						}
					}
				}

			}
		} else {
			if ( IsLeft ) {
				if ( !DoNotActuallyExecuteAction ) {
					if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.MoveModifierKey ] == InputSource.None )
						this.ClearSelection();
					if ( this.ShipBeingHoveredOver != null && ZenmevelMouseInput.Instance.IsLeftDoubleClick ) {
						World.Instance.CurrentCombat.PlayerShip.Side.DoForShips( delegate( Ship drone ) {
							#region select
							if ( drone.Design.TypeData.Type != ShipBeingHoveredOver.Design.TypeData.Type ) return;
							this.TryAddingShipToSelection( drone );
							#endregion
						} );
					}
				}
				//left-click complete
			} else {
				if ( this.BoxSelectFirstPoint != ZenmevelPoint.ZeroZeroPoint ) {
					//special case in the middle of box selection
					if ( !DoNotActuallyExecuteAction )
						this.BoxSelectFirstPoint = ZenmevelPoint.ZeroZeroPoint;
				} else if ( this.SelectedShipIDs.Count > 0 ) {
					AbilityTypeThatWouldResult = AbilityType.SetCombatShipDestination;
					if ( !DoNotActuallyExecuteAction ) {
						this.DoForSelectedShips( delegate( Ship ship ) {
							QueuedAbilityUse use = QueuedAbilityUse.Create( AbilityType.SetCombatShipDestination );
							use.IntMagnitude = ship.PrimaryKeyID;
							use.TargetPoint = ZenmevelMouseInput.Instance.WorldPoint;
							use.RelatedBool = this.ActiveKeyBinds[ (int)KeyBind.MoveModifierKey ] != InputSource.None;
							Game.Instance.QueueAbilityUse( use );
						} );
					}
					//right-click complete
				}
			}
		}
		return retVal;
	}

	public void ClearSelection() {
		this.SelectedShipIDs.Clear();
		if ( World.Instance.CurrentCombat != null )
			this.TryAddingShipToSelection( World.Instance.CurrentCombat.PlayerShip );
	}

	public void DoForSelectedShips( Ship.ProcessorDelegate Processor ) {
		if ( Processor == null ) return;
		if ( World.Instance.CurrentCombat == null ) return;
		for ( int i = 0; i < this.SelectedShipIDs.Count; i++ ) {
			Ship ship = World.Instance.CurrentCombat.GetShipByID( this.SelectedShipIDs[ i ] );
			if ( ship == null ) continue;
			Processor( ship );
		}
	}

	public bool TryAddingShipToSelection( Ship ship ) {
		if ( ship == null ) return false;
		if ( World.Instance.CurrentCombat == null ) return false;
		if ( ship != World.Instance.CurrentCombat.PlayerShip ) return false; //player ship only!
		if ( ship.GetIsSelected() ) return true;
		if ( ship.RemainingFadeInTime > 0 ) return false;
		if ( !ship.Side.IsPlayerSide ) return false;
		if ( ship.Design.TypeData.IsPowerup ) return false;
		SelectedShipIDs.Add( ship.PrimaryKeyID );
		return true;
	}
	#endregion
}

/*
 * A single shared editor window for one theme layer's name, drawing flags, scroll direction,
 * scroll speed and sprite order. Show stores the layer and whether it was just created. The
 * pre-show step copies the layer's values into the controls and its sprites into a working list,
 * and Save writes them all back. Sprite reordering happens only in that working list, so Back
 * leaves the layer's sprites unchanged. Back also removes a layer that was added just for this
 * edit, while Delete removes the layer in either case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LayerProperties : AbstractZenmevelWindow {
	/// <summary>
	/// The constructor is private, so every layer edit goes through this one shared instance.
	/// </summary>
	public static LayerProperties Instance = new LayerProperties();

	/// <summary>
	/// Show sets this before the window appears; the pre-show and Save steps both refuse to work
	/// when it is null.
	/// </summary>
	private GameThemeLayer Layer = null;
	/// <summary>
	/// True when the layer was added to the theme just for this edit; Back then removes it again.
	/// </summary>
	private bool IsNewLayer = false;
	private ZenmevelTextbox layerNameTextbox = null;
	private ZenmevelToggle isDrawnBelowBackgroundToggle = null;
    private ZenmevelToggle isCutsceneDrawnHereToggle = null;
	private ZenmevelToggle isSkippedDuringCutsceneToggle = null;
    private ZenmevelSingleSelectDropdown<ScrollingDirection> scrollingDirectionSelect = null;
    private ZenmevelTextbox scrollSpeedTextbox = null;
	private ZenmevelButtonSet<GameThemeSprite> spriteButtonSet = null;

	/// <summary>
	/// The sprite picked by the first click of a swap, or null when no sprite is picked.
	/// </summary>
	private GameThemeSprite lastClickedSprite = null;
	/// <summary>
	/// A working copy of the layer's sprites that clicks reorder; it is copied to the layer only on
	/// Save.
	/// </summary>
	private List<GameThemeSprite> temporarySpriteList = new List<GameThemeSprite>();

	private LayerProperties()
	{
	}

	protected override void SubclassInit()
    {
		this.ToolbarText = Language.Current.GetValue( "EditLayerH" );
		this.CountsAsMainMenuWindow = false;
		
		BeginRow();
		AddLabel( 100, 26, Language.Current.GetValue( "LayerName" ) );
		this.layerNameTextbox = AddTextbox( 300, 26, "" );
		EndRow();
		
		BeginRow();
		Vector2 dims;
		// Measures the first flag label's text so all three flag labels use the same width and
		// their toggles line up. The content object goes back to the manager's pool right after
		// measuring.
		GUIContent content = ZenmevelGUIManager.Instance.GetNextFreeGUIContent( Language.Current.GetValue( "IsDrawnBelowBackground" ) );
		dims = GUI.skin.label.CalcSize( content );
		ZenmevelGUIManager.Instance.ReleaseGUIContent( content );
		AddLabel( (int) dims.x, 26, Language.Current.GetValue( "IsDrawnBelowBackground" ) );
		isDrawnBelowBackgroundToggle = AddToggle( 20, 20, "", null );
		EndRow();

		BeginRow();
		AddLabel( (int) dims.x, 26, Language.Current.GetValue( "IsSkippedDuringCutscenes" ) );
		isSkippedDuringCutsceneToggle = AddToggle( 20, 20, "", null );
		EndRow();

		BeginRow();
		AddLabel( (int) dims.x, 26, Language.Current.GetValue( "IsCutsceneDrawnHere" ) );
		isCutsceneDrawnHereToggle = AddToggle( 20, 20, "", null );
		EndRow();

        ScrollingDirection[] ScrollingDirections = new ScrollingDirection[ 5 ];
        // Fills each slot with the enum value whose integer equals the slot index, counting up
        // from None until the array's length of five.
        for ( ScrollingDirection direction = ScrollingDirection.None; (int) direction < ScrollingDirections.Length; direction ++ ) ScrollingDirections[ (int) direction ] = direction;
        BeginRow();
        AddLabel( 130, 26, Language.Current.GetValue( "ScrollDirection" ) );
        this.scrollingDirectionSelect = AddSingleSelect<ScrollingDirection>( 150, 26, ScrollingDirections, null, delegate ( ScrollingDirection item ) {
            // Each direction's label comes from a localization key built from its enum name, such
            // as "SD_None".
            return Language.Current.GetValue( "SD_" + item );
        } );
        EndRow();

        BeginRow();
        AddLabel( 130, 26, Language.Current.GetValue( "ScrollSpeed" ) );
        this.scrollSpeedTextbox = AddTextbox( 50, 26, "" );
        // Limits entry to integers, because Save converts this text with Convert.ToInt32.
        this.scrollSpeedTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        EndRow();

		AddLabel( 100, 26, "" );
		BeginRow();
		AddButton( 70, 26, Language.Current.GetValue( "Back" ), delegate {
			// A layer created for this edit is discarded when the user backs out. An existing
			// layer is left untouched, because edited values live only in the controls.
			if ( this.IsNewLayer ) Game.Instance.CurrentTheme.Layers.Remove( this.Layer );
			ZenmevelGUIManager.Instance.HideAllWindows();
		} );
		AddButton( 70, 26, Language.Current.GetValue( "Save" ), delegate {
			// Repeats the pre-show guards: when there is no layer, or while the theme is being
			// tested, nothing is written and the window closes after the popup.
			if ( this.Layer == null )
			{
				GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "EditLayerErrNoLayer" ) );
				ZenmevelGUIManager.Instance.HideAllWindows();
			}
			else if ( ThemeEditorPalette.Instance.IsTestingTheme )
			{
				GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "EditLayerErrTesting" ) );
				ZenmevelGUIManager.Instance.HideAllWindows();
			}
			else
			{
				//write everything back
				this.Layer.LayerName = this.layerNameTextbox.GetText();
				this.Layer.IsDrawnBelowBackground = this.isDrawnBelowBackgroundToggle.GetIsOn();
				this.Layer.IsSkippedDuringCutscene = this.isSkippedDuringCutsceneToggle.GetIsOn();
				this.Layer.IsCutsceneDrawnHere = this.isCutsceneDrawnHereToggle.GetIsOn();
                this.Layer.ScrollDirection = this.scrollingDirectionSelect.GetSelectedItem();
                // The textbox accepts integers only; an empty text reads as 0.
                this.Layer.ScrollSpeedRaw = Convert.ToInt32( this.scrollSpeedTextbox.GetText() );
				// Replaces the layer's sprites with the working list, so swaps made in the window
				// take effect only here.
				this.Layer.Sprites.Clear();
				this.Layer.Sprites.AddRange( this.temporarySpriteList );
				ZenmevelGUIManager.Instance.HideAllWindows();
			}
		} );
		AddButton( 70, 26, Language.Current.GetValue( "Delete" ), delegate {
			// Removes the layer whether or not it is new.
			Game.Instance.CurrentTheme.Layers.Remove( this.Layer );
			ZenmevelGUIManager.Instance.HideAllWindows();
		} );
		EndRow();
		
		EndLayoutColumnAndStartAnother();
		// An empty label in its own column sits between the controls and the sprite list.
		AddLabel( 50, 50, "" );
		
		EndLayoutColumnAndStartAnother();
		AddLabel( 100, 26, Language.Current.GetValue( "ThemePaletteSprites" ) );
		this.spriteButtonSet = AddButtonSet<GameThemeSprite>( 150, 260, 26, null, delegate( GameThemeSprite clickedItem, bool IsDoubleClick, bool IsRightClick ) {
			// First click selects a sprite, clicking the same sprite deselects it, and clicking
			// another sprite swaps the two.
			if ( clickedItem == null ) return;
			if ( this.lastClickedSprite == null )
			{
				this.lastClickedSprite = clickedItem;
			}
			else if ( this.lastClickedSprite == clickedItem ) //deselect
			{
				this.lastClickedSprite = null;
			}
			else
			{
				//we do have one, so we swap the two positions in the theme palette
				int lastIndex = this.temporarySpriteList.IndexOf( this.lastClickedSprite );
				int thisIndex = this.temporarySpriteList.IndexOf( clickedItem );
				this.temporarySpriteList[ lastIndex ] = clickedItem;
				this.temporarySpriteList[ thisIndex ] = this.lastClickedSprite;
				this.lastClickedSprite = null;
				// Pushes the reordered list back into the button set so it redraws in the new
				// order.
				this.spriteButtonSet.SetItems( this.temporarySpriteList );
			}
		}, delegate( GameThemeSprite item ) {
			// The selected sprite is shown with a leading "*" before its name.
			return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( ( ( this.lastClickedSprite == item ) ? "*" : "" ) + item.SpriteName );
		} );

		this.SetFromControls();
		this.CenterWindow();
	}
	
	protected override void SubclassPreShow()
	{
		if ( this.Layer == null )
		{
			GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "EditLayerErrNoLayer" ) );
			ZenmevelGUIManager.Instance.HideAllWindows();
		}
		else if ( ThemeEditorPalette.Instance.IsTestingTheme )
		{
			GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "EditLayerErrTesting" ) );
			ZenmevelGUIManager.Instance.HideAllWindows();
		}
		else
		{
			// Clears the selection and reloads the working list from the layer, so swaps left over
			// from an earlier unsaved edit are dropped.
			this.lastClickedSprite = null;
			this.temporarySpriteList.Clear();
			this.temporarySpriteList.AddRange( this.Layer.Sprites );
			this.spriteButtonSet.SetItems( this.temporarySpriteList );
			this.layerNameTextbox.SetText( this.Layer.LayerName );
			this.isDrawnBelowBackgroundToggle.SetIsOn( this.Layer.IsDrawnBelowBackground );
			this.isSkippedDuringCutsceneToggle.SetIsOn( this.Layer.IsSkippedDuringCutscene );
			this.isCutsceneDrawnHereToggle.SetIsOn( this.Layer.IsCutsceneDrawnHere );
            this.scrollingDirectionSelect.SetSelectedItem( this.Layer.ScrollDirection );
            this.scrollSpeedTextbox.SetText( this.Layer.ScrollSpeedRaw.ToString() );
		}
	}

	/// <summary>
	/// Only stores the layer and flag and makes the window visible; SubclassPreShow fills the
	/// controls.
	/// </summary>
	public void Show( GameThemeLayer LayerToEdit, bool IsNewLayer )
	{
		this.Layer = LayerToEdit;
		this.IsNewLayer = IsNewLayer;
		this.IsVisible = true;
	}
}

/*
 * Edits the current theme's alignment, weather and layer order in a window, keeping every change
 * in working controls until Save copies them into Game.Instance.CurrentTheme. Layers are reordered
 * by clicking two entries in turn, which swaps their places in temporaryLayerList. SubclassPreShow
 * refuses to open when there is no theme or a theme test is running, and otherwise reloads the
 * working state from the theme, so Back discards any unsaved edits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;

/// Window for configuring global properties of the theme.
public class ThemeProperties : AbstractZenmevelWindow
{
    public static ThemeProperties Instance = new ThemeProperties();

    private ThemeProperties()
    {
    }

    private ZenmevelSingleSelectDropdown<Alignment> alignmentSelect = null;
    private ZenmevelSingleSelectDropdown<SceneWeatherType> weatherSelect = null;
    private ZenmevelButtonSet<GameThemeLayer> layerButtonSet = null;
    /// <summary>
    /// This holds the first layer of a pending swap; null means no layer is selected yet.
    /// </summary>
    private GameThemeLayer lastClickedLayer = null;
    /// <summary>
    /// This is a working copy of the theme's layers, reordered in place and written back only on
    /// Save.
    /// </summary>
    private List<GameThemeLayer> temporaryLayerList = new List<GameThemeLayer>();

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("EditThemeH");
        this.CountsAsMainMenuWindow = false;

        this.BeginRow();
        this.AddLabel( 100, 26, Language.Current.GetValue( "ThemeName" ) );
        this.AddLabel( 100, 26, Game.Instance.CurrentTheme.ThemeFolder );
        this.EndRow();

        // Length acts as a count marker and is excluded. Each value from Center up to Length is
        // stored at the index equal to its own integer value.
        Alignment[] alignments = new Alignment[(int)Alignment.Length];
        for ( Alignment a = Alignment.Center; a < Alignment.Length; a++ )
            alignments[(int)a] = a;

        this.BeginRow();
        this.AddLabel( 100, 26, Language.Current.GetValue( "EditThemeAlignment" ) );
        this.alignmentSelect = this.AddSingleSelect<Alignment>( 100, 26, alignments, null, ( Alignment item ) =>
        {
            return Language.Current.GetValue( "AL_" + item.ToString() );
        } );
        this.EndRow();

        SceneWeatherType[] weathers = new SceneWeatherType[(int)SceneWeatherType.Length];
        for ( SceneWeatherType w = SceneWeatherType.None; w < SceneWeatherType.Length; w++ )
            weathers[(int)w] = w;

        this.BeginRow();
        this.AddLabel( 100, 26, Language.Current.GetValue( "EditThemeWeather" ) );
        this.weatherSelect = this.AddSingleSelect<SceneWeatherType>( 100, 26, weathers, null, ( SceneWeatherType item ) =>
        {
            return Language.Current.GetValue( "WT_" + item.ToString() );
        } );
        this.EndRow();

        this.EndLayoutColumnAndStartAnother();
        this.AddLabel( 50, 50, "" );
        this.EndLayoutColumnAndStartAnother();

        this.AddLabel( 100, 26, Language.Current.GetValue( "ThemePaletteLayers" ) );
        // Layer swaps take two clicks. The first click marks a layer, clicking the same layer
        // again unmarks it, and clicking a different layer swaps the two and clears the mark.
        this.layerButtonSet = this.AddButtonSet<GameThemeLayer>( 150, 260, 26, null, ( GameThemeLayer clickedItem, bool IsDoubleClick, bool IsRightClick ) =>
        {
            if ( clickedItem == null )
                return;

            if ( this.lastClickedLayer == null )
                this.lastClickedLayer = clickedItem;
            else
            {
                if ( this.lastClickedLayer == clickedItem )
                    this.lastClickedLayer = null;
                else
                {
                    // The positions are found by reference in the working list. For example, with
                    // the list [A, B, C], clicking A and then C gives [C, B, A].
                    int firstIndex = this.temporaryLayerList.IndexOf( this.lastClickedLayer );
                    int secondIndex = this.temporaryLayerList.IndexOf( clickedItem );
                    this.temporaryLayerList[firstIndex] = clickedItem;
                    this.temporaryLayerList[secondIndex] = this.lastClickedLayer;
                    this.lastClickedLayer = null;

                    // The button set is reset so that the new order, and the removed asterisk, are
                    // displayed.
                    this.layerButtonSet.SetItems( this.temporaryLayerList );
                }
            }
        }, ( GameThemeLayer item ) =>
        {
            // The marked layer is shown with a leading asterisk.
            return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( ( this.lastClickedLayer == item ? "*" : "" ) + item.LayerName );
        } );

        this.BeginRow();
        // Back only hides windows; the working copies are not applied to the theme.
        this.AddButton( 70, 26, Language.Current.GetValue( "Back" ), _ => ZenmevelGUIManager.Instance.HideAllWindows() );
        this.AddButton( 70, 26, Language.Current.GetValue( "Save" ), _ =>
        {
            Game.Instance.CurrentTheme.Alignment = this.alignmentSelect.GetSelectedItem();
            Game.Instance.CurrentTheme.Weather = this.weatherSelect.GetSelectedItem();
            // The theme's layer list is cleared and refilled in place, so the swapped order
            // replaces the old one.
            Game.Instance.CurrentTheme.Layers.Clear();
            Game.Instance.CurrentTheme.Layers.AddRange( this.temporaryLayerList );

            ZenmevelGUIManager.Instance.HideAllWindows();
        } );
        this.EndRow();

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // Both guards hide the window before any working state is loaded, so Save never runs
        // against a missing theme from this show.
        if ( Game.Instance.CurrentTheme == null )
        {
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "EditThemeErrNoTheme" ) );
            ZenmevelGUIManager.Instance.HideAllWindows();
            return;
        }
        else if ( ThemeEditorPalette.Instance.IsTestingTheme )
        {
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "EditThemeErrTesting" ) );
            ZenmevelGUIManager.Instance.HideAllWindows();
            return;
        }

        // Clearing the list and the mark first stops a half-finished swap or a stale list from an
        // earlier showing from carrying over.
        this.temporaryLayerList.Clear();
        this.lastClickedLayer = null;
        this.temporaryLayerList.AddRange( Game.Instance.CurrentTheme.Layers );

        this.layerButtonSet.SetItems( this.temporaryLayerList );

        this.alignmentSelect.SetSelectedItem( Game.Instance.CurrentTheme.Alignment );

        this.weatherSelect.SetSelectedItem( Game.Instance.CurrentTheme.Weather );
    }
}

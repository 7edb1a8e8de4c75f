/*
 * Builds the theme editor's palette window as one shared instance. Picking a layer in the top
 * dropdown fills the sprite dropdown with that layer's sprites. Add and Edit buttons open the
 * layer and sprite property windows. Other buttons open theme details, save, or toggle a test mode
 * that saves, hides the GUI and reloads the theme. Each time the window is shown, both lists are
 * rebuilt from the current theme, keeping earlier selections where possible.
 */
using UnityEngine;

public class ThemeEditorPalette : AbstractZenmevelWindow
{
  /// <summary>
  /// Created once here; the private constructor stops other code from making more.
  /// </summary>
  public static ThemeEditorPalette Instance = new ThemeEditorPalette();

  private ThemeEditorPalette()
  {
    IsPaletteStyleWindow = true;
    CountsAsMainMenuWindow = false;
    IsUnavailableInTrialMode = true;
  }

  /// <summary>
  /// Null until SubclassInit has created the dropdown.
  /// </summary>
  public GameThemeLayer SelectedLayer
  {
    get
    {
      return layerSelect == null ? null : layerSelect.GetSelectedItem();
    }
  }

  public GameThemeSprite SelectedSprite
  {
    get
    {
      return spriteSelect == null ? null : spriteSelect.GetSelectedItem();
    }
    set
    {
      if ( spriteSelect != null )
        spriteSelect.SetSelectedItem( value );
    }
  }

  private ZenmevelSingleSelectDropdown<GameThemeLayer> layerSelect = null;
  private ZenmevelSingleSelectDropdown<GameThemeSprite> spriteSelect = null;
  private ZenmevelButton btnSaveAndTest = null;
  public bool IsTestingTheme = false;

  protected override void SubclassInit()
  {
    SetBounds( new Rect( 6f, 6f, 200f, 450f ) );

    ToolbarText = Language.Current.GetValue( "ThemeEditor" );

    AddLabel( 100, 20, Language.Current.GetValue( "ThemePaletteLayers" ) );


    // When the layer changes, the sprite list is swapped for the new layer's sprites and the old
    // sprite selection is offered back. If nothing ends up selected, the first sprite is chosen.
    layerSelect = AddSingleSelect<GameThemeLayer>( 150, 26, null,
      delegate ( GameThemeLayer item )
      {
        GameThemeSprite existingSprite = spriteSelect.GetSelectedItem();
        spriteSelect.SetItems( item.Sprites );
        spriteSelect.SetSelectedItem( existingSprite );
        spriteSelect.SetSelectionToFirstItemIfCurrentlyNull();
      }, item => item.LayerName );

    BeginRow();

    AddButton( 50, 26, Language.Current.GetValue( "Add" ), delegate
    {
      // Add passes a new layer with true; Edit passes the selected layer with false.
      LayerProperties.Instance.Show( new GameThemeLayer( Game.Instance.CurrentTheme ), true );
    } );

    AddButton( 50, 26, Language.Current.GetValue( "Edit" ), delegate
    {
      if ( layerSelect.GetSelectedItem() != null )
        LayerProperties.Instance.Show( layerSelect.GetSelectedItem(), false );
    } );

    EndRow();

    AddLabel( 100, 20, Language.Current.GetValue( "ThemePaletteSprites" ) );

    //args: width, height, ItemsToDisplay, changedDelegate, itemToStringDelegate
    spriteSelect = AddSingleSelect<GameThemeSprite>( 150, 26, null, null,
      delegate ( GameThemeSprite item )
      {
        // The label falls back from the sprite name, to the image name, to a translated
        // placeholder.
        if ( item.SpriteName != null && item.SpriteName != "" )
          return item.SpriteName;

        if ( item.ImageName != null && item.ImageName != "" )
          return item.ImageName;

        return Language.Current.GetValue( "ThemeEditorSpriteWithNoName" );
      } );

    BeginRow();

    AddButton( 50, 26, Language.Current.GetValue( "Add" ), delegate
    {
      if ( layerSelect.GetSelectedItem() != null )
        SpriteProperties.Instance.Show( new GameThemeSprite( layerSelect.GetSelectedItem() ), true );
    } );

    AddButton( 50, 26, Language.Current.GetValue( "Edit" ), delegate
    {
      if ( spriteSelect.GetSelectedItem() != null )
        SpriteProperties.Instance.Show( spriteSelect.GetSelectedItem(), false );
    } );

    EndRow();

    AddLabel( 100, 20, "" );
    AddButton( 150, 26, Language.Current.GetValue( "EditThemeDetails" ), delegate
    {
        ZenmevelGUIManager.Instance.ShowWindow( ThemeProperties.Instance );
    } );


    AddLabel( 100, 20, "" );
    btnSaveAndTest = AddButton( 150, 26, Language.Current.GetValue( "SaveAndTest" ), delegate
    {
      if ( Game.Instance.CurrentTheme == null )
        return;

      string themeFolder = Game.Instance.CurrentTheme.ThemeFolder;

      // Toggles test mode. Both branches reload the theme list and look the current theme up again
      // by folder, so it refers to the reloaded object. Starting a test saves first, hides all GUI
      // and relabels the button.
      if ( IsTestingTheme )
      {
        IsTestingTheme = false;
        btnSaveAndTest.SetText( Language.Current.GetValue( "SaveAndTest" ) );
        GameTheme.ResetThemesList();
        Game.Instance.CurrentTheme = GameTheme.ThemeDictionary[themeFolder];
      }
      else
      {
        Game.Instance.CurrentTheme.Save( false );
        IsTestingTheme = true;
        ZenmevelGUIManager.Instance.ShouldRenderAnyGUI = false; //hide UI while testing theme
        btnSaveAndTest.SetText( Language.Current.GetValue( "StopTesting" ) );
        GameTheme.ResetThemesList();
        Game.Instance.CurrentTheme = GameTheme.ThemeDictionary[themeFolder];
      }
    } );

    AddButton( 150, 26, Language.Current.GetValue( "Save" ), delegate
    {
      Game.Instance.CurrentTheme.Save( true );
    } );

    SetFromControls();
  }

  protected override void SubclassPreShow()
  {
    // Selections are captured before SetItems replaces the lists, then restored, falling back to
    // the first item.
    GameThemeLayer selectedLayer = layerSelect.GetSelectedItem();
    layerSelect.SetItems( Game.Instance.CurrentTheme.Layers );
    layerSelect.SetSelectedItem( selectedLayer );
    layerSelect.SetSelectionToFirstItemIfCurrentlyNull();

    if ( layerSelect.GetSelectedItem() != null )
    {
      GameThemeSprite existingSprite = spriteSelect.GetSelectedItem();
      spriteSelect.SetItems( layerSelect.GetSelectedItem().Sprites );
      spriteSelect.SetSelectedItem( existingSprite );
    }
    else
    {
      // With no layer selected, the sprite list is emptied and its selection cleared.
      spriteSelect.SetItems( null );
      spriteSelect.ClearSelectedItem();
    }

    spriteSelect.SetSelectionToFirstItemIfCurrentlyNull();
  }
}

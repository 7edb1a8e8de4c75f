using UnityEngine;

/// <summary>
/// Floating palette for the adventure editor: shows the map node last clicked (nodes are moved by
/// dragging them on the map), adds a node or edits the selected one, opens the adventure's
/// properties and saves the adventure.
/// </summary>
public class AdventureEditorPalette : AbstractZenmevelWindow
{
  public static AdventureEditorPalette Instance = new AdventureEditorPalette();

  private AdventureMapNode selectedNode = null;
  private ZenmevelLabel selectedNodeLabel = null;

  private AdventureEditorPalette()
  {
    IsPaletteStyleWindow = true;
    CountsAsMainMenuWindow = false;
    IsUnavailableInTrialMode = true;
  }

  protected override void SubclassInit()
  {
    SetBounds( new Rect( 6f, 6f, 200f, 300f ) );

    ToolbarText = Language.Current.GetValue( "AdventureEditor" );

    AddLabel( 100, 20, Language.Current.GetValue( "AdventurePaletteNode" ) );
    selectedNodeLabel = AddLabel( 150, 26, "" );

    BeginRow();

    AddButton( 50, 26, Language.Current.GetValue( "Add" ), delegate
    {
      if ( Game.Instance.CurrentAdventure == null )
        return;
      // The new node goes in the middle of the part of the map on screen, with the first marker
      // set. AdventureMapNodeProperties removes it again if its Back is pressed.
      AdventureMapNode node = new AdventureMapNode( "", GameDisplay.Instance.CurrentAdventureMapOffset + GameDisplay.Instance.EffectiveWidth / 2,
        GameAdventure.MAP_SEGMENT_HEIGHT / 2, 1, false );
      Game.Instance.CurrentAdventure.MapNodes.Add( node );
      SetSelectedNode( node );
      AdventureMapNodeProperties.Instance.Show( node, true );
    } );

    AddButton( 50, 26, Language.Current.GetValue( "Edit" ), delegate
    {
      if ( selectedNode != null )
        AdventureMapNodeProperties.Instance.Show( selectedNode, false );
    } );

    EndRow();

    AddLabel( 100, 20, "" );
    AddButton( 150, 26, Language.Current.GetValue( "EditAdventureDetails" ), delegate
    {
      if ( Game.Instance.CurrentAdventure != null )
        ZenmevelGUIManager.Instance.ShowWindow( AdventureProperties.Instance );
    } );

    AddLabel( 100, 20, "" );
    AddButton( 150, 26, Language.Current.GetValue( "Save" ), delegate
    {
      if ( Game.Instance.CurrentAdventure != null )
        Game.Instance.CurrentAdventure.Save( true );
    } );

    SetFromControls();
    SetSelectedNode( selectedNode );
  }

  /// <summary>
  /// The node the Edit button opens; null shows no selection.
  /// </summary>
  public void SetSelectedNode( AdventureMapNode Node )
  {
    selectedNode = Node;
    if ( selectedNodeLabel != null )
      selectedNodeLabel.SetText( Node == null ? Language.NoneSelected : Node.Title );
  }

  protected override void SubclassPreShow()
  {
    // Refreshes the title after an edit. A node deleted in its properties window, or one of
    // another adventure, is no longer selected.
    bool stillOnMap = Game.Instance.CurrentAdventure != null && Game.Instance.CurrentAdventure.MapNodes.Contains( selectedNode );
    SetSelectedNode( stillOnMap ? selectedNode : null );
  }
}

using UnityEngine;

/// <summary>
/// Tooltip with a level's name and a small picture of its starting board: for an adventure map
/// node under the cursor, or for a level named in a puzzle or editor list (node null). It stays up
/// until Hide; InputHandling hides it once the cursor leaves what it describes.
/// </summary>
public class AdventureMapNodeTooltipDisplay : AbstractZenmevelWindow
{
  public static AdventureMapNodeTooltipDisplay Instance = new AdventureMapNodeTooltipDisplay();

  /// <summary>
  /// Side of one board cell in the preview, in screen pixels.
  /// </summary>
  public const int PREVIEW_CELL_SIZE = 12;

  public AdventureMapNode CurrentMapNode { get; private set; }
  /// <summary>
  /// The board loaded for the preview; its FileName tells which level is shown.
  /// </summary>
  public GameBoard CurrentLevel { get; private set; }

  private ZenmevelLabel previewArea;

  private AdventureMapNodeTooltipDisplay()
  {
    this.IsPaletteStyleWindow = true;
    this.IsTooltipStyleWindow = true;
    this.CountsAsMainMenuWindow = false;
    this.AllowsDragging = false;
    this.CanBeAutoClosed = false;
    this.CanReceiveMouseInput = false;
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    this.DrawLayer = DrawLayer.GUI_TooltipSpecial;
    this.OverrideBackgroundStyle = Game.defPanelTextDarker;
  }

  protected override void SubclassReinitializeForNewGame()
  {
    this.Hide();
  }

  protected override void SubclassInit()
  {
  }

  /// <summary>
  /// Shows the node's title (or the level's name) over the preview of Board, placed at X, Y and
  /// kept on screen.
  /// </summary>
  public void Show( AdventureMapNode Node, GameBoard Board, int X, int Y )
  {
    if ( Board == null )
      return;
    this.CurrentMapNode = Node;
    this.CurrentLevel = Board;
    this.ClearAndResetWindowContent();

    string title = Node != null && !string.IsNullOrEmpty( Node.Title ) ? Node.Title : Board.DisplayName;
    this.AddAutosizedOneLineLabel( 26, title, BitmapFontType.ZektonWhiteBold, 15f );
    this.previewArea = this.AddLabel( Board.Width * PREVIEW_CELL_SIZE, Board.Height * PREVIEW_CELL_SIZE, "" );
    this.SetFromControls();

    // Kept 6 pixels inside the right and bottom screen edges.
    this.SetX( Mathf.Max( 0, Mathf.Min( X, Game.Instance.ActualWidth - Mathf.RoundToInt( this.Bounds.width ) - 6 ) ) );
    this.SetY( Mathf.Max( 0, Mathf.Min( Y, Game.Instance.ActualHeight - Mathf.RoundToInt( this.Bounds.height ) - 6 ) ) );
    this.IsVisible = true;
  }

  public void Hide()
  {
    this.IsVisible = false;
    this.CurrentMapNode = null;
    this.CurrentLevel = null;
  }

  /// <summary>
  /// Draws the board cell by cell in the preview area: walls dark, blocks in their colour, over
  /// the window's panel.
  /// </summary>
  protected override void SubclassCustomRender( UnityRenderer R )
  {
    GameBoard board = this.CurrentLevel;
    if ( board == null || this.previewArea == null )
      return;
    int left = Mathf.RoundToInt( this.Bounds.x + this.previewArea.childBounds.x );
    int top = Mathf.RoundToInt( this.Bounds.y + this.previewArea.childBounds.y );
    DrawLayer layer = this.DrawLayer + 1;
    R.DrawFilledRectangle( left, top, left + board.Width * PREVIEW_CELL_SIZE, top + board.Height * PREVIEW_CELL_SIZE, ColorMath.AlmostBlack, DrawIn.ScreenUnits, layer );
    for ( int row = 0; row < board.Height; row++ )
    {
      for ( int col = 0; col < board.Width; col++ )
      {
        Color color;
        GameBoardTile tile = board.Tiles == null ? null : board.Tiles[col, row];
        Block block = board.GetPrimaryBlockOnCell( row, col );
        if ( tile != null && tile.IsWall )
          color = Color.gray;
        else if ( block != null && block.BlockColor != null )
          color = block.BlockColor.RawColorLight;
        else if ( block != null )
          color = ColorMath.AlmostWhite;
        else
          continue;
        int x = left + col * PREVIEW_CELL_SIZE, y = top + row * PREVIEW_CELL_SIZE;
        R.DrawFilledRectangle( x + 1, y + 1, x + PREVIEW_CELL_SIZE - 1, y + PREVIEW_CELL_SIZE - 1, color, DrawIn.ScreenUnits, layer );
      }
    }
  }
}

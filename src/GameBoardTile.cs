/*
 * Holds one board cell: its grid position, its links to neighbouring tiles and how it is drawn.
 * The constructor loads the shared grid images and water animators into static fields, and only
 * the first tile built actually fetches them. RecalculateAdjacencies needs the board's Tiles array
 * to be filled already; it sets the tile's position and links its four neighbours. Render draws
 * the base cell, or a tinted cell for the under-block overlay. RenderOverlay then draws water,
 * highlight, flash and item-mode icons on top of it.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents a single tile on a game board, that a block can lock into.
/// </summary>
public class GameBoardTile {
    #region Construction
    public GameBoardTile(GameBoard Board, int Col, int Row) {
        this.Board = Board;
        this.Row = Row;
        this.Col = Col;
        // These images are static and shared by all tiles, so the null checks mean later
        // constructors reuse what the first one loaded.
        if (gridImageWhite == null) gridImageWhite = Game.Instance.GetGameImage("Misc/GridWhite");
        if (gridImageLight == null) gridImageLight = Game.Instance.GetGameImage("Misc/GridLight");
        if (gridImageDark == null) gridImageDark = Game.Instance.GetGameImage("Misc/GridDark");
        if (gridHightlight == null) gridHightlight = Game.Instance.GetGameImage("Misc/GridHighlight");
        if (gridHightlightDark == null) gridHightlightDark = Game.Instance.GetGameImage("Misc/GridHighlightDark");
        if (gridWaterAnimator == null) gridWaterAnimator = Game.Instance.GlobalAnimators["Misc/WaterGrid"];
        if (gridWaterUnderlayAnimator == null) gridWaterUnderlayAnimator = Game.Instance.GlobalAnimators["Misc/WaterGridUnderlay"];
		if (gridWaterTopAnimator == null) gridWaterTopAnimator = Game.Instance.GlobalAnimators["Misc/WaterGridTop"];
    }
    #endregion Construction

    #region Properties
    public int XSim;
    public int YSim;
    public int XDisp;
    public int YDisp;
    /// <summary>
    /// Simulation coordinates are stored at 1000 times display scale, and display is integer
    /// division, so XSim 141000 gives XDisp 141 and 141999 also gives 141.
    /// </summary>
    public void SetX(int X_Sim) {
        XSim = X_Sim;
        XDisp = XSim / 1000;
    }
    public void SetY(int Y_Sim) {
        YSim = Y_Sim;
        YDisp = YSim / 1000;
    }
    public int Row = 0;
    public int Col = 0;
    public bool IsWall = false;

    public GameBoard Board;

    //tile animation/effect stuff
    public bool IsHighlighted = false;
    public float WhiteOverlayAlpha = 0f;

    public GameBoardTile TileBelow = null;
    public GameBoardTile TileAbove = null;
    public GameBoardTile TileToLeft = null;
    public GameBoardTile TileToRight = null;
    public static GameImageAnimator gridWaterAnimator;
    public static GameImageAnimator gridWaterUnderlayAnimator;
	public static GameImageAnimator gridWaterTopAnimator;

    public Block ClaimedBlock = null; //this bit is needed for LightUp
    #endregion Properties

    #region Logic
    public void RecalculateAdjacencies() {
        // Tiles sit 47000 simulation units (47 display pixels) apart, so Col 3 gives XSim 141000
        // and XDisp 141.
        SetX(Col * 47000);
        SetY(Row * 47000);
        // Only links that are still null get filled, so existing neighbours are kept, and tiles on
        // the board edge keep null on the outward side. The lookups assume Board.Tiles is indexed
        // [Col, Row].
        if (TileAbove == null && Row > 0) TileAbove = Board.Tiles[Col, Row - 1];
        if (TileToLeft == null && Col > 0) TileToLeft = Board.Tiles[Col - 1, Row];
        if (TileToRight == null && Col < Board.Width - 1) TileToRight = Board.Tiles[Col + 1, Row];
        if (TileBelow == null && Row < Board.Height - 1) TileBelow = Board.Tiles[Col, Row + 1];
    }

    public static GameImage gridImageWhite = null;
    public static GameImage gridImageLight = null;
    public static GameImage gridImageDark = null;
    public static GameImage gridHightlight = null;
    public static GameImage gridHightlightDark = null;
    public void Render(UnityRenderer R, bool IsForUnderBlockOverlay) {
        if (IsWall) return; //this is a wall tile - don't render it

        // Adding 22 to the top-left display corner gives the point the image is drawn centred on,
        // inside the 47-pixel cell.
        int ImageCenterX = XDisp + 23 - 1;
        int ImageCenterY = YDisp + 23 - 1;

        Color gridColor = Board.GridColor;
        // The under-block pass draws only in the column where the next block will be added, while
        // the game is running, outside Zen, Puzzle and LightUp, and when difficulty data exists;
        // every other tile returns without drawing.
        if (IsForUnderBlockOverlay) {
            if (!Board.IsGameOver && Board.NextBlockAddColumn == Col &&
                !Board.GameStyles.Contains(GameStyle.Zen) &&
                !Board.GameStyles.Contains(GameStyle.Puzzle) &&
                !Board.GameStyles.Contains(GameStyle.LightUp) &&
                Board.ActionDifficultyData != null) {
                //no idea why, but the multiplier is really slow
                float a = Board.NextBlockCounter / (Board.ActionDifficultyData.GetBlockInterval(Board) * 1.4f);
                // a is the elapsed share of a 1.4-times-stretched block interval, clamped to 0..1;
                // counter 70 with interval 100 gives 70 / 140 = 0.5. Solitaire forces it to 0.
                if (a < 0f) a = 0f;
                if (a > 1f) a = 1f;
                if (Board.GameStyles.Contains(GameStyle.Solitaire)) a = 0f;
                // Boards on the secondary keyboard, tertiary keyboard or mouse fade from yellow
                // (1,1,0) toward white; all others fade from red (1,0,0) toward white as a grows.
                if (Board == InputHandling.Instance.BoardSecondaryKeyboard || Board == InputHandling.Instance.BoardTertiaryKeyboard || Board == InputHandling.Instance.BoardMouse) gridColor = new Color(1f, 1f, a);
                else gridColor = new Color(1f, a, a);
            }
            else return;
        }

        // Rows strictly below Height-1-WaterLevel are underwater; with Height 10 and WaterLevel 2
        // that is rows 8 and 9, and with WaterLevel 0 no row qualifies.
        if (Row > Board.Height - 1 - Board.WaterLevel) {
            R.DrawImageFromCenterPossiblyScaledFromBase(
                gridWaterUnderlayAnimator.CurrentImage,
                ImageCenterX, ImageCenterY,
                gridColor,
                ShaderType.Normal, 0f);		
        }
        else {
            // True when row and column parity differ, giving a checkerboard: (0,0) is light, (0,1)
            // and (1,0) are dark.
            bool lightOrDark = (Row % 2 != 0 && Col % 2 == 0) || (Row % 2 == 0 && Col % 2 != 0);
            R.DrawImageFromCenterPossiblyScaledFromBase(
                lightOrDark ? gridImageDark : gridImageLight,
                ImageCenterX, ImageCenterY,
                gridColor,
                ShaderType.Normal, 0f);
        }
    }

    /// <summary>
    /// Unlike Render, this draws even for wall tiles. The water-top image goes on row
    /// Height-WaterLevel, the first underwater row, e.g. row 8 when Height is 10 and WaterLevel is
    /// 2.
    /// </summary>
    public void RenderOverlay(UnityRenderer R) {
        int ImageCenterX = XDisp + 23 - 1;
        int ImageCenterY = YDisp + 23 - 1;

        //it'd be kind of funny if the grid picked up a different water image while on a higher-tier board
        if (Row > Board.Height - 1 - Board.WaterLevel) R.DrawImageFromCenterPossiblyScaledFromBase(
            gridWaterAnimator.CurrentImage,
            ImageCenterX, ImageCenterY,
            ColorMath.WhiteHalfA,
            ShaderType.Normal, 0f);

        // A highlighted tile gets the bright highlight; otherwise LineClear and LightUp boards
        // show the dark highlight on every tile.
        if (IsHighlighted) R.DrawImageFromCenterPossiblyScaledFromBase(
             gridHightlight,
                ImageCenterX, ImageCenterY,
                Color.white,
                ShaderType.Normal, 0f);
        else {
            if (Board.GameStyles.Contains(GameStyle.LineClear) || Board.GameStyles.Contains(GameStyle.LightUp)) {
                R.DrawImageFromCenterPossiblyScaledFromBase(
                    gridHightlightDark,
                    ImageCenterX, ImageCenterY,
                    Color.white,
                    ShaderType.Normal, 0f);
            }
        }
        // Additive white flash whose strength follows WhiteOverlayAlpha; at 0 or below nothing is
        // drawn.
        if (WhiteOverlayAlpha > 0f) R.DrawImageFromCenterPossiblyScaledFromBase(
              gridImageWhite,
              ImageCenterX, ImageCenterY,
              new Color(1f, 1f, 1f, WhiteOverlayAlpha),
              ShaderType.Additive, 0f);

						//it'd really be funny if the grid picked up a different water image while on a higher-tier board
		if (Row == Board.Height - Board.WaterLevel) R.DrawImageFromCenterPossiblyScaledFromBase(
			  gridWaterTopAnimator.CurrentImage,
			  ImageCenterX, ImageCenterY,
			  Color.white,
			  ShaderType.Normal, 0f);


        // Only the top row shows the global item icon, and UsableItemType.Length here means no
        // item mode is active.
        if (Row == 0 && Board.CurrentGlobalItemMode != UsableItemType.Length) {
            PairC<GameImage, string> imageAndOverlay = UsableItemTypeData.GetImageAndOverlayForType(Board.CurrentGlobalItemMode);
            // The icon stays on while more than 295 cycles remain, then blinks off on every cycle
            // count divisible by 4.
            if (Board.RemainingGlobalItemModeCycles > 295 || Board.RemainingGlobalItemModeCycles % 4 != 0) R.DrawImageFromCenterPossiblyScaledFromBase(
                    imageAndOverlay.LeftItem,
                    ImageCenterX, YDisp - 1,
                    Color.white,
                    ShaderType.Normal, 0f);
        }
    }


    #endregion Logic
}

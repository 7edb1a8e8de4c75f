/*
 * Draws a scrollable table of rows and columns and routes mouse input and wheel scrolling to it.
 * Any change to rows, columns or cells sets NeedsSizeRecheck, and RenderNonGUI then recomputes
 * row, cell and column sizes before laying out divider offsets, the background, the vertical
 * scrollbar and the rows. Each render stores the visible rectangle in LastVisibleTableBounds and
 * each row's screen Y in LastRowAdjustedY. OnInput and HandleMouseWheel read these values, so
 * input acts on the layout of the most recent render. With FreezeFirstRow set, row 0 stays fixed
 * at the top as a header, drawn one layer above the scrolled rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZenmevelGrid : AbstractZenmevelControl
{
    /// <summary>
    /// Half of GRID_BORDER_WIDTH; row dividers, column dividers and cell rectangles are shifted by
    /// this amount from their computed offsets.
    /// </summary>
    public const int GRID_BORDER_HALF_WIDTH = 1;
    public const int GRID_BORDER_WIDTH = 2;
    public const int GRID_COLUMN_DIVIDER_WIDTH = 1;
    public const int GRID_ROW_DIVIDER_WIDTH = 1;

    /// <summary>
    /// The order here is the column index into each row's Cells list; AddColumn gives each
    /// definition its list position as ColumnIndex.
    /// </summary>
    public readonly List<ZenmevelGridColumnDefinition> ColumnDefinitions = new List<ZenmevelGridColumnDefinition>();

    /// <summary>
    /// If a row has fewer cells than columns, assume the remaining cells are blank.
    /// </summary>
    public readonly List<ZenmevelGridRow> Rows = new List<ZenmevelGridRow>();

    /// <summary>
    /// Rebuilt on each render: the Y offset of each row's bottom edge from the table top, including
    /// the top border; one ascending entry per row.
    /// </summary>
    readonly List<float> rowDividerYCoordinates = new List<float>();
    /// <summary>
    /// Rebuilt on each render: the X offset of each column's right edge from the table left,
    /// including the left border; one ascending entry per column.
    /// </summary>
    readonly List<float> columnDividerXCoordinates = new List<float>();

    BitmapFontType fontNormal;
    float fontNormalCharacterSize;
    BitmapFontType fontBold;
    float fontBoldCharacterSize;

    public ZenmevelGridClickDelegate OverallClickDelegate;
    public ZenmevelGridMouseoverDelegate OverallMouseoverDelegate;
    public bool DisableDrawingOfDividers;
    public bool NeverHideOrFadeOutRows;

    public ZenmevelScrollbarVertical VerticalScrollbar;

    /// <summary>
    /// Content size from RecalculateSizes: a border on both ends plus each row height or column
    /// width, each followed by one divider. Example: rows of height 20 and 30 give 2 + 21 + 31 + 2
    /// = 56.
    /// </summary>
    ZenmevelSize totalSize = ZenmevelSize.Create(0, 0);
    /// <summary>
    /// Content size rebuilt on every render and possibly stretched to the visible area; its height
    /// sets the scrollbar range.
    /// </summary>
    ZenmevelSize lastOverallGridSize;

    /// <summary>
    /// The table bounds from the last render, 26 units narrower than the full bounds; rows,
    /// dividers, hit tests and wheel handling use this rectangle, while the scrollbar gets the full
    /// one.
    /// </summary>
    Rect LastVisibleTableBounds;

    public bool FreezeFirstRow = true;
    public bool UseDefinedBoundsEvenIfActualContentIsSmaller = true;

    public Sprite9PartMeshDefinition BackgroundStyle = Game.defPanelDarkness;
    public Sprite9PartMeshDefinition BackgroundStyleHeader = Game.defPanelBlack;

    /// <summary>
    /// Set by every mutation of the table, its rows, columns or cells; while true, RenderNonGUI
    /// recomputes all sizes before drawing.
    /// </summary>
    public bool NeedsSizeRecheck;


    /// <summary>
    /// Bold and normal fonts start identical and have no setters here, so cells created with either
    /// IsBold value get the same font and size.
    /// </summary>
    public ZenmevelGrid()
    {
        this.fontNormal = BitmapFontType.ZektonWhiteBold;
        this.fontNormalCharacterSize = 14;
        this.fontBold = BitmapFontType.ZektonWhiteBold;
        this.fontBoldCharacterSize = 14;
        this.VerticalScrollbar = new ZenmevelScrollbarVertical();
    }

    #region properties
    public BitmapFontType FontNormal
    {
        get { return this.fontNormal; }
    }

    public float FontNormalCharacterSize
    {
        get { return this.fontNormalCharacterSize; }
    }

    public BitmapFontType FontBold
    {
        get { return this.fontBold; }
    }

    public float FontBoldCharacterSize
    {
        get { return this.fontBoldCharacterSize; }
    }

    #endregion

    public ZenmevelGridColumnDefinition AddColumn()
    {
        ZenmevelGridColumnDefinition column = new ZenmevelGridColumnDefinition(this.ColumnDefinitions.Count, this);
        this.ColumnDefinitions.Add(column);
        this.NeedsSizeRecheck = true;
        return column;
    }

    public int TopOffsetY = 12;

    /// <summary>
    /// Takes the wheel only while the pointer is inside the narrowed table area from the last
    /// render, and returns false otherwise.
    /// </summary>
    public override bool HandleMouseWheel(float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent)
    {
        if (!LastVisibleTableBounds.Contains(MousePositionFromTopLeftIncludingScrollOffsetCurrent))
            return false;

        this.VerticalScrollbar.HandleMouseWheel(MouseWheelDelta);
        return true;
    }
    
    public ZenmevelGridRow AddRow()
    {
        ZenmevelGridRow row = new ZenmevelGridRow(this);
        this.Rows.Add(row);
        this.NeedsSizeRecheck = true;
        return row;
    }

    /// <summary>
    /// Cells are cleared from the Nth row and on.  This is generally useful if you are discarding previous rendering and building anew.
    /// </summary>
    public void ClearRowCellContents(int FirstRowToClear, bool ActuallyRemoveClearedRows)
    {
        // In removal mode, i is stepped back after RemoveAt because the next row shifts into slot
        // i; with FirstRowToClear 2 on five rows, rows 2 to 4 go and two remain. Otherwise rows
        // are kept and only cells up to the column count are blanked, leaving row height limits
        // and extra cells as they were.
        for (int i = FirstRowToClear; i < this.Rows.Count; i++)
        {
            ZenmevelGridRow row;
            if (ActuallyRemoveClearedRows)
            {
                this.Rows.RemoveAt(i);
                i--;
                continue;
            }
            else
            {
                row = this.Rows[i];
                for (int k = 0; k < this.ColumnDefinitions.Count; k++)
                {
                    if (row.Cells.Count > k)
                    {
                        ZenmevelGridCell cell = this.Rows[i].Cells[k];
                        cell.Text = string.Empty;
                        cell.ClearImages();
                        cell.ClickDelegate = null;
                        cell.MouseoverDelegate = null;
                    }
                }
            }
        }
        this.NeedsSizeRecheck = true;
    }

    /// <summary>
    /// Rows must be sized before columns: each row sizes its cells against the column limits, and
    /// each column then takes the widest of those cell widths. No rows, or a first row without
    /// cells, leaves totalSize at 0 by 0.
    /// </summary>
    void RecalculateSizes()
    {
        totalSize.Width = 0;
        totalSize.Height = 0;

        if (this.Rows.Count == 0)
            return;

        if (this.Rows[0].Cells.Count == 0)
            return;

        totalSize.Height += GRID_BORDER_WIDTH;
        for (int n = 0; n < this.Rows.Count; n++)
        {
            ZenmevelGridRow row = this.Rows[n];
            row.RecalculateSizes(n);
            totalSize.Height += row.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH;
        }
        totalSize.Height += GRID_BORDER_WIDTH;

        totalSize.Width += GRID_BORDER_WIDTH;
        for (int g = 0; g < this.ColumnDefinitions.Count; g++)
        {
            ZenmevelGridColumnDefinition column = this.ColumnDefinitions[g];
            column.RecalculateSizes();
            totalSize.Width += column.EffectiveWidth + GRID_COLUMN_DIVIDER_WIDTH;
        }
        totalSize.Width += GRID_BORDER_WIDTH;
    }

    public override void OnPreShow()
    {
        this.VerticalScrollbar.OnPreShow();
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
        // Rows are culled with LastRowAdjustedY from the previous render, so rows scrolled out of
        // view are not hit-tested. The scrollbar gets input even when the pointer is outside the
        // table.
        if (LastVisibleTableBounds.Contains(MousePositionFromTopLeft))
        {
            for (int n = 0; n < this.Rows.Count; n++)
            {
                ZenmevelGridRow row = this.Rows[n];

                //If we do not render, we cannot input either
                if (row.LastRowAdjustedY + row.EffectiveHeight < LastVisibleTableBounds.y
                    || row.LastRowAdjustedY > LastVisibleTableBounds.yMax)
                    continue;

                row.OnInput(n, MousePositionFromTopLeft, LastVisibleTableBounds);
            }
        }
        this.VerticalScrollbar.OnInput(MousePositionFromTopLeft);
    }

    #region main render body

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds,
        Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        // Recomputing before any layout keeps the divider offsets and row positions below in step
        // with changed content.
        if (this.NeedsSizeRecheck)
            RecalculateSizes();

        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);//register for input

        Rect tableBounds = this.GetBounds(ParentBounds);
        this.LastVisibleTableBounds = tableBounds;
        // Only the stored copy is narrowed; tableBounds keeps the full width for the scrollbar.
        LastVisibleTableBounds.width -= 26;

        this.rowDividerYCoordinates.Clear();
        this.columnDividerXCoordinates.Clear();

        this.lastOverallGridSize = ZenmevelSize.Create(0, 0);

        // Example: columns of width 100 and 50 put dividers at 2 + 100 = 102 and 102 + 1 + 50 =
        // 153, for a width of 156. With no columns, the size stays 0 by 0 and no dividers are
        // recorded.
        if (this.ColumnDefinitions.Count > 0)
        {

            lastOverallGridSize.Width += GRID_BORDER_WIDTH;
            for (int n = 0; n < this.ColumnDefinitions.Count; n++)
            {
                ZenmevelGridColumnDefinition column = this.ColumnDefinitions[n];

                lastOverallGridSize.Width += column.EffectiveWidth;
                this.columnDividerXCoordinates.Add(lastOverallGridSize.Width);

                lastOverallGridSize.Width += GRID_COLUMN_DIVIDER_WIDTH;
            }

            lastOverallGridSize.Width += GRID_BORDER_WIDTH;
            lastOverallGridSize.Height += GRID_BORDER_WIDTH;

            for (int n = 0; n < this.Rows.Count; n++)
            {
                ZenmevelGridRow row = this.Rows[n];

                lastOverallGridSize.Height += row.EffectiveHeight;
                this.rowDividerYCoordinates.Add(lastOverallGridSize.Height);

                lastOverallGridSize.Height += GRID_ROW_DIVIDER_WIDTH;
            }

            lastOverallGridSize.Height += GRID_BORDER_WIDTH;
        }

        // Example: a visible width of 400 and a content width of 156 give 374; content already
        // larger is left as is.
        if (UseDefinedBoundsEvenIfActualContentIsSmaller)
        {
            if (lastOverallGridSize.Width < LastVisibleTableBounds.width -26)
                lastOverallGridSize.Width = Mathf.CeilToInt(LastVisibleTableBounds.width) -26;
            if (lastOverallGridSize.Height < LastVisibleTableBounds.height -26)
                lastOverallGridSize.Height = Mathf.CeilToInt(LastVisibleTableBounds.height) -26;
        }


        if (BackgroundStyle != null)
            R.Draw9PartSprite(BackgroundStyle, Mathf.RoundToInt(LastVisibleTableBounds.x), Mathf.RoundToInt(LastVisibleTableBounds.y), Mathf.RoundToInt(LastVisibleTableBounds.width), Mathf.RoundToInt(LastVisibleTableBounds.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

        // The scroll range is the content height minus childBounds height.
        this.VerticalScrollbar.MaxScrollingOffset = lastOverallGridSize.Height - this.childBounds.height;
        this.VerticalScrollbar.RenderNonGUI(R, DrawLayer, DrawColor, tableBounds, EffectiveScrollPosition, MousePositionFromTopLeft);

        if (!DisableDrawingOfDividers)
        {
            // Offsets are ascending, so dividers above the top are skipped and the loop stops at
            // the first one below the bottom. The divider under a frozen header ignores scrolling
            // and culling, which keeps it fixed under row 0.
            for (int i = 0; i < this.rowDividerYCoordinates.Count; i++)
            {
                float yToUse;
                float localY = this.rowDividerYCoordinates[i];
                if (FreezeFirstRow && i == 0)
                    yToUse = LastVisibleTableBounds.y + localY + GRID_BORDER_HALF_WIDTH;
                else
                    yToUse = LastVisibleTableBounds.y + localY + GRID_BORDER_HALF_WIDTH - this.VerticalScrollbar.CurrentScrollingOffset;

                //allow partial drawing in case of scrolling
                if (!FreezeFirstRow || i != 0) {
                    if (yToUse + GRID_ROW_DIVIDER_WIDTH < LastVisibleTableBounds.y)
                        continue;
                    if (yToUse - GRID_ROW_DIVIDER_WIDTH > LastVisibleTableBounds.yMax)
                        break;
                }

                R.DrawLineHorizontal(Mathf.RoundToInt(LastVisibleTableBounds.x), Mathf.RoundToInt(LastVisibleTableBounds.xMax), Mathf.RoundToInt(yToUse), ZenmevelLineType.Dotted, GRID_ROW_DIVIDER_WIDTH, ColorMath.GridLineGreen, DrawIn.ScreenUnits, DrawLayer);

            }

            // Column dividers ignore the vertical scroll offset, so only the left and right edges
            // of the visible area cut them off.
            for (int i = 0; i < this.columnDividerXCoordinates.Count; i++)
            {
                float xToUse;
                float localX = this.columnDividerXCoordinates[i];
                xToUse = LastVisibleTableBounds.x + localX + GRID_BORDER_HALF_WIDTH;

                //allow partial drawing in case of scrolling
                if (xToUse + GRID_COLUMN_DIVIDER_WIDTH < LastVisibleTableBounds.x)
                    continue;
                if (xToUse - GRID_COLUMN_DIVIDER_WIDTH > LastVisibleTableBounds.xMax)
                    break;

                R.DrawLineVertical(Mathf.RoundToInt(xToUse), Mathf.RoundToInt(LastVisibleTableBounds.y), Mathf.RoundToInt(LastVisibleTableBounds.yMax), ZenmevelLineType.Dotted, GRID_COLUMN_DIVIDER_WIDTH, ColorMath.GridLineGreen, DrawIn.ScreenUnits, DrawLayer);

            }
        }


        ZenmevelGridRow row0 = null;
        // Rows start at the table top, shifted up by the scroll offset; with a frozen header, row
        // 0's height and divider are skipped first so row 1 starts beneath it.
        float yCurrent = LastVisibleTableBounds.y - this.VerticalScrollbar.CurrentScrollingOffset;
        if (FreezeFirstRow)
        {
            if (this.Rows.Count > 0)
            {
                row0 = this.Rows[0];
                yCurrent += row0.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH;
            }
        }
        // The increment adds the height of row0, which at that point is the row just handled, so
        // each Y is the previous row's Y plus its height plus one divider. A culled row still
        // advances Y because continue runs the increment.
        for (int r = (FreezeFirstRow ? 1 : 0); r < this.Rows.Count; r++, yCurrent += row0.EffectiveHeight + GRID_ROW_DIVIDER_WIDTH)
        {
            row0 = this.Rows[r];
            row0.LastRowAdjustedY = yCurrent;

            // Only rows lying entirely above or below the visible area are skipped. Partly visible
            // rows go to Render, which draws a cell only if it fits completely, unless
            // NeverHideOrFadeOutRows is set.
            if (!NeverHideOrFadeOutRows && (row0.LastRowAdjustedY + row0.EffectiveHeight < LastVisibleTableBounds.y
                || row0.LastRowAdjustedY > LastVisibleTableBounds.yMax))
                continue;

            row0.Render(R, r, LastVisibleTableBounds, DrawLayer, DrawColor);
        }

        // The header is drawn last, one layer higher and over its own background, so it covers
        // rows scrolled beneath it. Its LastRowAdjustedY is pinned to the table top so input
        // hit-tests it there.
        if (FreezeFirstRow && this.Rows.Count > 0)
        {
            row0 = this.Rows[0];
            row0.LastRowAdjustedY = LastVisibleTableBounds.y;

            R.Draw9PartSprite(this.BackgroundStyleHeader, Mathf.RoundToInt(LastVisibleTableBounds.x), Mathf.RoundToInt(LastVisibleTableBounds.y), Mathf.RoundToInt(LastVisibleTableBounds.width), Mathf.RoundToInt(row0.EffectiveHeight), true, DrawIn.ScreenUnits, DrawColor, DrawLayer+1);

            row0.Render(R, 0, LastVisibleTableBounds, DrawLayer+1, DrawColor);
        }
    }

    /// <summary>
    /// Empty; all drawing for this control happens in RenderNonGUI.
    /// </summary>
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }

    #endregion
}

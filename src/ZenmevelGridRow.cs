/*
 * Holds one grid row's cells in column order together with its height limits, and sizes, draws and
 * hit-tests them. RecalculateSizes sizes every cell and takes the tallest; the grid runs it before
 * computing column widths. The grid sets LastRowAdjustedY before calling Render, which lays cells
 * out left to right and records which ones were fully visible. OnInput considers only those.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelGridRow
{
    public readonly ZenmevelGrid Table;

    /// <summary>
    /// Screen Y of the row's top from the most recent render, already shifted by scrolling; the
    /// grid uses it for culling and input.
    /// </summary>
    public float LastRowAdjustedY;

    public readonly List<ZenmevelGridCell> Cells = new List<ZenmevelGridCell>();

    int minimumHeight;
    /// <summary>
    /// Defaults to 500 and caps both this row's height and the height of each cell in it.
    /// </summary>
    int maximumHeight = 500;

    int effectiveHeight;

    public ZenmevelGridRow(ZenmevelGrid Table)
    {
        this.Table = Table;
    }

    public int MinimumHeight
    {
        get { return this.minimumHeight; }
        set
        {
            if (this.minimumHeight != value)
            {
                this.Table.NeedsSizeRecheck = true;
                this.minimumHeight = value;
            }
        }
    }
    public int MaximumHeight
    {
        get { return this.maximumHeight; }
        set
        {
            if (this.maximumHeight != value)
            {
                this.Table.NeedsSizeRecheck = true;
                this.maximumHeight = value;
            }
        }
    }

    public int EffectiveHeight
    {
        get { return this.effectiveHeight; }
    }

    public ZenmevelGridCell AddCell(string Text, BitmapFontType FontType, float FontSize)
    {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell cell = new ZenmevelGridCell(this.Table, Text, FontType, FontSize);
        // Cells in this font get their text raised by 3 units.
        switch (FontType)
        {//this is super-hacked
            case BitmapFontType.ZektonWhiteBoldForParagraphsTight:
                cell.TextOffsetY = -3;
                break;
        }
        this.Cells.Add(cell);
        return cell;
    }

    public ZenmevelGridCell AddCell(string Text, bool IsBold)
    {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell cell = new ZenmevelGridCell(this.Table, Text, IsBold);
        this.Cells.Add(cell);
        return cell;
    }

    public ZenmevelGridCell AddCell(IGameImage Image)
    {
        this.Table.NeedsSizeRecheck = true;
        ZenmevelGridCell cell = new ZenmevelGridCell(this.Table, Image);
        this.Cells.Add(cell);
        return cell;
    }

    /// <summary>
    /// Sizing each cell here also prepares the cell widths the column pass reads afterwards. The
    /// row height is the tallest cell clamped to the row limits, so a row with no cells gets its
    /// minimum, 0 by default.
    /// </summary>
    public void RecalculateSizes(int RowIndex)//this probably ONLY needs to be done if something was explicitly changed
    {
        this.effectiveHeight = 0;

        for (int n = 0; n < this.Cells.Count; n++)
        {
            ZenmevelGridCell cell = this.Cells[n];
            cell.RecalculateSize(RowIndex, n);
            if (this.effectiveHeight < cell.EffectiveHeight)
                this.effectiveHeight = cell.EffectiveHeight;
        }

        if (this.effectiveHeight < this.minimumHeight)
            this.effectiveHeight = this.minimumHeight;

        if (this.effectiveHeight > this.maximumHeight)
            this.effectiveHeight = this.maximumHeight;
    }

    /// <summary>
    /// Only cells drawn in the last render and under the pointer respond, and the grid-wide
    /// mouseover handler fires before the cell's own input. Cells beyond the column count are
    /// ignored.
    /// </summary>
    public void OnInput(int RowIndex, Vector3 MousePositionFromTopLeft, Rect TableBounds)
    {
        for (int i = 0; i < this.Table.ColumnDefinitions.Count; i++)
        {
            if (i < this.Cells.Count)
            {
                ZenmevelGridCell cell = this.Cells[i];
                if (!cell.LastDidRender)
                    continue;

                if (cell != null && cell.LastAdjustedRect.Contains(MousePositionFromTopLeft))
                {
                    if (this.Table.OverallMouseoverDelegate != null)
                        this.Table.OverallMouseoverDelegate(RowIndex, i);
                    cell.OnInput(RowIndex, i);
                }
            }
        }
    }

    public void Render(UnityRenderer R, int RowIndex, Rect TableBounds, DrawLayer DrawLayer, Color DrawColor)
    {
        // Each cell spans its column's width and the row's height, starting half a border in from
        // the column's left; for example, table x 10 with columns 100 and 50 puts cells at x 11
        // and 112. A cell not fully inside TableBounds is skipped and marked so input ignores it,
        // unless NeverHideOrFadeOutRows is set. The loop stops once the next column would start at
        // or past the right edge.
        float currentLeft = TableBounds.x;
        for (int i = 0; i < this.Table.ColumnDefinitions.Count; i++)
        {
            ZenmevelGridColumnDefinition column = this.Table.ColumnDefinitions[i];

            if (i < this.Cells.Count)
            {
                ZenmevelGridCell cell = this.Cells[i];
                if (cell != null)
                {

                    cell.LastAdjustedRect.x = currentLeft+ZenmevelGrid.GRID_BORDER_HALF_WIDTH;
                    cell.LastAdjustedRect.y = this.LastRowAdjustedY;
                    cell.LastAdjustedRect.width = column.EffectiveWidth;
                    cell.LastAdjustedRect.height = this.EffectiveHeight;

                    if (this.Table.NeverHideOrFadeOutRows
                        || (cell.LastAdjustedRect.xMax <= TableBounds.xMax
                            && cell.LastAdjustedRect.x >= TableBounds.x
                            && cell.LastAdjustedRect.yMax <= TableBounds.yMax
                            && cell.LastAdjustedRect.y >= TableBounds.y)
                    )
                    {
                        cell.LastDidRender = true;
                        cell.Render(R, RowIndex, i, DrawLayer, DrawColor);
                    }
                    else
                    {
                        cell.LastDidRender = false;
                    }
                }
            }
            currentLeft += column.EffectiveWidth + ZenmevelGrid.GRID_COLUMN_DIVIDER_WIDTH;

            if (currentLeft >= TableBounds.xMax)//no point overflowing to the side
                break;
        }
    }

    /// <summary>
    /// Only cells present now get the handler; cells added later keep their own.
    /// </summary>
    public void SetMouseoverDelegateForAllExistingCells(ZenmevelControlMouseoverDelegate Delegate)
    {
        for (int i = 0; i < this.Cells.Count; i++)
        {
            ZenmevelGridCell cell = this.Cells[i];
            cell.MouseoverDelegate = Delegate;
        }
    }
}

/*
 * Holds one column's width limits, padding and alignment, and derives its drawn width from the
 * cells at its index in every row. Each setter marks the grid for a size recheck only when the
 * value changes.
 */
using UnityEngine;

public class ZenmevelGridColumnDefinition
{
    public readonly ZenmevelGrid Table;

    /// <summary>
    /// Position in the grid's ColumnDefinitions when added; picks this column's cell from each row.
    /// </summary>
    public readonly int ColumnIndex;

    int minimumWidth;
    /// <summary>
    /// Starts at 0, and both this column and its cells clamp to it, so content only has width once
    /// it is set.
    /// </summary>
    int maximumWidth;
    int paddingWidth;

    int effectiveWidth;

    public TextAlign Alignment;

    public ZenmevelGridColumnDefinition(int ColumnIndex, ZenmevelGrid Table)
    {
        this.Table = Table;
        this.ColumnIndex = ColumnIndex;
    }

    public int MinimumWidth
    {
        get { return this.minimumWidth; }
        set
        {
            if (this.minimumWidth != value)
            {
                this.Table.NeedsSizeRecheck = true;
                this.minimumWidth = value;
            }
        }
    }
    public int MaximumWidth
    {
        get { return this.maximumWidth; }
        set
        {
            if (this.maximumWidth != value)
            {
                this.Table.NeedsSizeRecheck = true;
                this.maximumWidth = value;
            }
        }
    }

    public int PaddingWidth
    {
        get { return this.paddingWidth; }
        set
        {
            if (this.paddingWidth != value)
            {
                this.Table.NeedsSizeRecheck = true;
                this.paddingWidth = value;
            }
        }
    }

    public int EffectiveWidth
    {
        get { return this.effectiveWidth; }
    }

    /// <summary>
    /// Widest cell, raised to the minimum, plus padding, then capped at the maximum, so the cap can
    /// cut into padding. Example: cells 80 and 120, minimum 100, padding 10, maximum 125 give 120,
    /// then 130, then 125. Rows with too few cells are skipped.
    /// </summary>
    public void RecalculateSizes()//this probably ONLY needs to be done if something was explicitly changed
    {
        this.effectiveWidth = 0;

        for (int z = 0; z < this.Table.Rows.Count; z++)
        {
            ZenmevelGridRow row = this.Table.Rows[z];
            if (row.Cells.Count > this.ColumnIndex)
            {
                ZenmevelGridCell cell = row.Cells[this.ColumnIndex];
                if (this.effectiveWidth < cell.EffectiveWidth)
                    this.effectiveWidth = cell.EffectiveWidth;
            }
        }

        if (this.effectiveWidth < this.minimumWidth)
            this.effectiveWidth = this.minimumWidth;

        this.effectiveWidth += this.paddingWidth;

        if (this.effectiveWidth > this.maximumWidth)
            this.effectiveWidth = this.maximumWidth;
    }
}

/*
 * Holds one grid cell's content, either text or a list of images, and computes its size and screen
 * placement. RecalculateSize runs from the owning row during the grid's size pass. It word-wraps
 * text or flows images into lines within the column's maximum width, then clamps the result to the
 * column and row limits. The row sets LastAdjustedRect and LastDidRender before calling Render,
 * and OnInput relies on both from that render.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelGridCell
{
    public readonly ZenmevelGrid Table;

    /// <summary>
    /// originalText is what callers set; wrappedText is the copy with line breaks inserted by
    /// RecalculateSize, and it is what gets drawn.
    /// </summary>
    string wrappedText = string.Empty, originalText = string.Empty;

    /// <summary>
    /// Set by the row on each render: whether the cell fit fully in view and was drawn, and where
    /// it was placed.
    /// </summary>
    public bool LastDidRender;
    public Rect LastAdjustedRect;

    int effectiveWidth = 300;
    int effectiveHeight = 50;
    /// <summary>
    /// Vertical nudge added after the text is centred and clamped, so it can move text outside the
    /// cell.
    /// </summary>
    public int TextOffsetY;

    List<IGameImage> images;

    public Color BackgroundColor = Color.blue;
    public Color ForegoundColor = Color.white;
    public ZenmevelButtonClickDelegate ClickDelegate;
    public ZenmevelControlMouseoverDelegate MouseoverDelegate;
    public bool ShouldDrawAsButton;

    BitmapFontType fontType = BitmapFontType.ZektonWhiteBold;
    float fontSize = 13;

    /// <summary>
    /// Per-image offsets from the cell's top left, produced by RecalculateSize in the same order as
    /// images.
    /// </summary>
    List<Rect> imageRectangles;

    public ZenmevelGridCell(ZenmevelGrid Table, string Text, BitmapFontType FontType, float FontSize)
    {
        this.Table = Table;
        this.Text = Text;
        this.fontType = FontType;
        this.fontSize = FontSize;
        this.Table.NeedsSizeRecheck = true;
    }

    public ZenmevelGridCell(ZenmevelGrid Table, string Text, bool IsBold)
    {
        this.Table = Table;
        this.Text = Text;
        if (IsBold)
            this.fontType = this.Table.FontBold;
        else
            this.fontType = this.Table.FontNormal;

        if (IsBold)
            this.fontSize = this.Table.FontBoldCharacterSize;
        else
            this.fontSize = this.Table.FontNormalCharacterSize;

        this.Table.NeedsSizeRecheck = true;
    }

    public ZenmevelGridCell(ZenmevelGrid Table, IGameImage Image)
    {
        this.Table = Table;

        // A null image leaves the cell with no images and empty text.
        if (Image != null)
            AddImage(Image);

        this.Table.NeedsSizeRecheck = true;
    }

    public string Text
    {
        get { return this.originalText; }
        // Only a real change marks the grid; wrappedText takes the raw value until the next size
        // pass rewraps it.
        set
        {
            if (this.originalText != value)
            {
                this.Table.NeedsSizeRecheck = true;
                this.originalText = value;
                this.wrappedText = value;
            }
        }
    }

    public IGameImage GetImage(int ImageIndex)
    {
        return this.images[ImageIndex];
    }

    public int GetImageCount()
    {
        if (this.images == null)
            return 0;
        return this.images.Count;
    }

    public void AddImage(IGameImage Image)
    {
        // Render draws an image only once CheckIfNeedsToLoad returns false; the call is also made
        // here as the image is added.
        Image.CheckIfNeedsToLoad();
        if (this.images == null)
            this.images = new List<IGameImage>();
        this.images.Add(Image);
        this.Table.NeedsSizeRecheck = true;
    }

    public void ClearImages()
    {
        if (this.images == null)
            return;
        this.images.Clear();
        this.Table.NeedsSizeRecheck = true;
    }

    public int EffectiveWidth
    {
        get { return this.effectiveWidth; }
    }

    public int EffectiveHeight
    {
        get { return this.effectiveHeight; }
    }

    public BitmapFontType GetFont()
    {
        return this.fontType;
    }

    public float GetFontCharacterSize()
    {
        return this.fontSize;
    }

    public void RecalculateSize(int RowIndex, int ColumnIndex)//this probably ONLY needs to be done if something was explicitly changed
    {
        // Images take priority over text for sizing, while Render draws text first when it is
        // non-empty. The starting 4 by 4 is also the top offset of the first image line.
        this.effectiveWidth = 4;
        this.effectiveHeight = 4;

        ZenmevelGridColumnDefinition column = this.Table.ColumnDefinitions[ColumnIndex];
        ZenmevelGridRow row = this.Table.Rows[RowIndex];

        if (this.images != null && this.images.Count > 0)
        {
            if (this.imageRectangles == null)
                this.imageRectangles = new List<Rect>();
            else
                this.imageRectangles.Clear();

            int currentWidthOfCurrentRow = 0, maxHeightOfCurrentRow = 0;
            IGameImage image;
            Rect rect; rect = new Rect();
            // Images flow left to right with one unit after each, and a new line starts when the
            // next image would pass the column maximum, though the first image of a line is always
            // placed. Example with maximum 50 and images 20x10, 20x12 and 20x8: they sit at (0,4),
            // (21,4) and (0,17), giving width 42 and height 17 + 8 + 1 = 26 before clamping.
            for (int i = 0; i < this.images.Count; i++)
            {
                image = this.images[i];

                rect.width = image.SpriteWidth;
                rect.height = image.SpriteHeight;

                if (currentWidthOfCurrentRow != 0 && currentWidthOfCurrentRow + 1 + image.SpriteWidth > column.MaximumWidth)
                {//new row
                    if (this.effectiveWidth < currentWidthOfCurrentRow)
                        this.effectiveWidth = currentWidthOfCurrentRow;

                    this.effectiveHeight += maxHeightOfCurrentRow + 1;

                    currentWidthOfCurrentRow = 0;
                    maxHeightOfCurrentRow = 0;

                    rect.x = currentWidthOfCurrentRow;
                    rect.y = this.effectiveHeight;

                    currentWidthOfCurrentRow += image.SpriteWidth + 1;
                    maxHeightOfCurrentRow = image.SpriteHeight;
                }
                else
                {//same row
                    rect.x = currentWidthOfCurrentRow;
                    rect.y = this.effectiveHeight;

                    currentWidthOfCurrentRow += image.SpriteWidth + 1;

                    if (maxHeightOfCurrentRow < image.SpriteHeight)
                        maxHeightOfCurrentRow = image.SpriteHeight;
                }
                this.imageRectangles.Add(rect);
            }

            if (this.effectiveWidth < currentWidthOfCurrentRow)
                this.effectiveWidth = currentWidthOfCurrentRow;

            if (maxHeightOfCurrentRow != 0) //i.e. it was set
                this.effectiveHeight += maxHeightOfCurrentRow + 1;


        }
        else if (this.originalText != null)
        {
            this.wrappedText = this.originalText;

            // The measuring call rewrites wrappedText through ref and returns the wrapped block's
            // size; a click handler adds 8 to width and height for the button background Render
            // draws.
            ZenmevelSize measurements = ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer(ref this.wrappedText, this.GetFont(), this.GetFontCharacterSize(), column.MaximumWidth);
            this.effectiveWidth = measurements.Width;
            this.effectiveHeight = measurements.Height;

            if (this.ClickDelegate != null)
            {
                this.effectiveWidth += 8;
                this.effectiveHeight += 8;
            }
        }

        // The maximum is applied last, so it wins over the minimum; a column whose MaximumWidth
        // was never set still has 0 there, which forces the width to 0.
        if (this.effectiveWidth < column.MinimumWidth)
            this.effectiveWidth = column.MinimumWidth;

        if (this.effectiveWidth > column.MaximumWidth)
            this.effectiveWidth = column.MaximumWidth;

        if (this.effectiveHeight < row.MinimumHeight)
            this.effectiveHeight = row.MinimumHeight;

        if (this.effectiveHeight > row.MaximumHeight)
            this.effectiveHeight = row.MaximumHeight;
    }

    /// <summary>
    /// Runs only while the pointer is over this cell. Clicks count on mouse-down for button cells
    /// while the grid is enabled; the cell's own handler takes priority, else OverallClickDelegate
    /// gets the row and column. The mouseover handler runs on every call.
    /// </summary>
    public void OnInput(int RowIndex, int ColumnIndex)
    {
        if (this.ClickDelegate != null || this.ShouldDrawAsButton)
        {
            if (this.Table.IsEnabled && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown)
            {
                if (this.ClickDelegate != null)
                    ClickDelegate(false);
                else if (this.Table.OverallClickDelegate != null)
                    this.Table.OverallClickDelegate(RowIndex, ColumnIndex);
            }
        }
        if (this.MouseoverDelegate != null)
            this.MouseoverDelegate();
    }

    public void Render(UnityRenderer R, int RowIndex, int ColumnIndex, DrawLayer DrawLayer, Color DrawColor)
    {
        if (!string.IsNullOrEmpty(this.wrappedText))
        {
            BitmapFontType fontType = this.GetFont();
            float charHeight = this.GetFontCharacterSize();
            ZenmevelSize stringSize = R.MeasureSpriteText(this.wrappedText, fontType, charHeight);

            int textLeft = 0;
            int textTop = 0;

            TextAlign columnAlignment = this.Table.ColumnDefinitions[ColumnIndex].Alignment;

            // Text is centred vertically and placed horizontally by column alignment, then kept
            // from starting left of or above the cell. Example: cell x 100, width 80, text width
            // 40 gives 120 centred and 140 right-aligned; text width 100 would centre at 90 and is
            // moved to 100.
            textTop = (int)Mathf.Round(this.LastAdjustedRect.y + (this.LastAdjustedRect.height - stringSize.Height) / 2);
            switch (columnAlignment)
            {
                case TextAlign.Right:
                    textLeft = (int)Mathf.Round(this.LastAdjustedRect.x + (this.LastAdjustedRect.width - stringSize.Width));
                    break;
                case TextAlign.Left:
                    textLeft = (int)Mathf.Round(this.LastAdjustedRect.x);
                    break;

                default:// TextAlign.Center);
                    textLeft = (int)Mathf.Round(this.LastAdjustedRect.x + (this.LastAdjustedRect.width - stringSize.Width) / 2);
                    break;
            }
            if (textLeft < this.LastAdjustedRect.x)
                textLeft = (int)Mathf.Round(this.LastAdjustedRect.x);
            if (textTop < this.LastAdjustedRect.y)
                textTop = (int)Mathf.Round(this.LastAdjustedRect.y);

            textTop += this.TextOffsetY;

            if (this.ClickDelegate != null || this.ShouldDrawAsButton)
            {
                R.Draw9PartSprite(Game.defButton, Mathf.RoundToInt(this.LastAdjustedRect.x), Mathf.RoundToInt(this.LastAdjustedRect.y), Mathf.RoundToInt(this.LastAdjustedRect.width), Mathf.RoundToInt(this.LastAdjustedRect.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
            }

            // ForegoundColor is multiplied by DrawColor, so a tint or fade on the grid reaches the
            // text too.
            R.DrawSpriteText(this.wrappedText, textLeft, textTop, charHeight, this.ForegoundColor*DrawColor, fontType, DrawIn.ScreenUnits, DrawLayer);
        }
        else if (this.images != null && this.images.Count > 0)
        {
            if (this.imageRectangles == null)
                this.imageRectangles = new List<Rect>();

            Rect rect;
            IGameImage image;
            // Left alignment keeps the layout x from RecalculateSize, while Right and Center
            // replace x relative to the cell width and keep each image's line y. Images still
            // loading are skipped this frame.
            for (int i = 0; i < this.images.Count; i++)
            {
                image = this.images[i];
                if (!image.CheckIfNeedsToLoad())
                {
                    rect = this.imageRectangles[i];

                    TextAlign columnAlignment = this.Table.ColumnDefinitions[ColumnIndex].Alignment;
                    switch (columnAlignment)
                    {
                        case TextAlign.Right:
                            rect.x = (int)Mathf.Round(this.LastAdjustedRect.width - image.SpriteWidth);
                            break;

                        case TextAlign.Center:
                            rect.x = (int)Mathf.Round((this.LastAdjustedRect.width - image.SpriteWidth) / 2);
                            break;
                    }

                    R.DrawImage(image, Mathf.RoundToInt(this.LastAdjustedRect.x+rect.x), Mathf.RoundToInt(this.LastAdjustedRect.y+rect.y), DrawColor, ShaderType.NormalImmuneToDiffuseOffsets, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is an extension of AbstractZenmevelWindow that allows you to do all your own positioning, rather than relying on
/// the default flow layout.
/// 
/// Probably generally only useful for pages where you want to do some funky layout arrangement.
/// </summary>
public abstract class CustomPositioningWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Placement rules used by CustomPositioning_PositionControl. Center, Left and Right use the
    /// running y, or a vertical group's y inside one, and Left and Center also start from the row's x. The four "LastControl" modes
    /// ignore rows and groups and place against the bounds of the previously positioned control.
    /// </summary>
    public enum CustomPositioning_Justification
    {
        Center,
        Left,
        Right,
        LeftJustifiedAgainstLastControlCenterVertically,
        LeftJustifiedAgainstLastControlAlignVertically,
        BottomJustifiedAgainstLastControl,
        TopJustifiedAgainstLastControl
    }

    #region Members
    #region Private
    /// <summary>
    /// Labels are pooled and never destroyed between showings. The "next" indexes count how many of
    /// each list have been handed out during this showing.
    /// </summary>
    private int customPositioning_nextTextLabelIndex = 0;
    /// <summary>
    /// Batch start indexes mark where the current batch begins in each pool. The bounds and move
    /// helpers only touch labels from here up to the matching next index.
    /// </summary>
    private int customPositioning_currentBatchFirstTextLabelIndex = 0;
    private int customPositioning_nextIconLabelIndex = 0;
    private int customPositioning_currentBatchFirstIconLabelIndex = 0;
    private int customPositioning_currentY;
    private bool customPositioning_inRow;
    private int customPositioning_yToPutNextControlAtAfterEndingCurrentRow;
    private int customPositioning_xToPutNextControlAtDuringCurrentRow;
    private bool customPositioning_inVerticalGroupWithinRow;
    private int customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow;
    private int customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow;
    private readonly List<ZenmevelDoubleBufferedLabel> customPositioning_textLabels = new List<ZenmevelDoubleBufferedLabel>();
    private readonly List<ZenmevelLabel> customPositioning_iconLabels = new List<ZenmevelLabel>();
    /// <summary>
    /// Starts empty, so a LastControl justification used before any control has been positioned
    /// measures against an empty rectangle.
    /// </summary>
    private Rect customPositioning_lastPositionedControlBounds = ZenmevelRectangle.UnityRect_Empty;
    /// <summary>
    /// Brown acts as the "no default set" marker. Reinitialize only recolors text labels when this
    /// differs from Brown, so Brown itself can never be applied as a default.
    /// </summary>
    private Color customPositioning_defaultColor = ColorMath.Brown;
    #endregion
    #endregion

    #region Base Methods

    #region SubclassReinitializeForNewGame
    protected override void SubclassReinitializeForNewGame()
    {
        // For a new game, pooled labels are removed from the control list and the pools, so the
        // next showing builds fresh ones.
        this.CustomPositioning_Reinitialize(true);
    }
    #endregion

    #region SubclassInit
    protected override void SubclassInit()
    {
        // With auto layout off, every pooled control keeps the childBounds this class gives it,
        // and nothing reflows them.
        this.autoLayoutEnabled = false;
    }
    #endregion

    #region SubclassPreRender
    protected override bool SubclassPreRender()
    {
        // Runs before each render. It hides and resets every pooled label instead of removing it,
        // so the same instances get reused in order on the next showing.
        this.CustomPositioning_Reinitialize(false);

        return true;
    }

    private void CustomPositioning_Reinitialize(bool RemoveControlsFromMemory)
    {
        // Clean up all text labels from any previous showing of this screen
        for (int textIndex = 0; textIndex < this.customPositioning_textLabels.Count; textIndex++)
        {
            ZenmevelDoubleBufferedLabel cur = this.customPositioning_textLabels[textIndex];
            if (RemoveControlsFromMemory)
            {
                this.controls.Remove(cur);
                // RemoveAt shifts later items down. The index is decremented so the item that
                // moved into this slot is not skipped.
                this.customPositioning_textLabels.RemoveAt(textIndex);
                textIndex--;
            }
            else
            {
                cur.IsVisible = false;
                cur.IsEnabled = false;
                cur.childBounds = ZenmevelRectangle.UnityRect_Empty;
                // Resets to a different font than GetNextTextLabel creates with (ZektonWhiteBold
                // 13). A reused label can therefore start from a different font than a freshly
                // created one.
                cur.SetFontType(BitmapFontType.ZektonWhiteSmall, 14);

                //Reset the stuff that a client might have changed
                cur.CustomBoxStyle = null;
                cur.Buffer.EnsureResetForNextUpdate();
                cur.SetMouseoverDelegate(null);
                // Only applied when a default was set. Otherwise InnerColor keeps whatever the
                // last user set.
                if (this.customPositioning_defaultColor != ColorMath.Brown)
                    cur.InnerColor = this.customPositioning_defaultColor;
            }
        }
        this.customPositioning_nextTextLabelIndex = 0;

        // Clean up all icon labels from any previous showing of this screen
        for (int iconIndex = 0; iconIndex < this.customPositioning_iconLabels.Count; iconIndex++)
        {
            ZenmevelLabel cur = this.customPositioning_iconLabels[iconIndex];
            if (RemoveControlsFromMemory)
            {
                this.controls.Remove(cur);
                this.customPositioning_iconLabels.RemoveAt(iconIndex);
                iconIndex--;
            }
            else
            {
                cur.IsVisible = false;
                cur.IsEnabled = false;
                cur.childBounds = ZenmevelRectangle.UnityRect_Empty;
                // Icon labels always go back to white, whatever default color is set.
                cur.InnerColor = ColorMath.White;
                cur.SetMouseoverDelegate(null);
            }
        }
        this.customPositioning_nextIconLabelIndex = 0;

        this.CustomPositioning_PrepareForNewBatch();
    }

    private void CustomPositioning_PrepareForNewBatch()
    {
        // Both batch start indexes begin at the current next indexes, so labels already handed out
        // are left out of the new batch's bounds and moves.
        this.customPositioning_currentBatchFirstTextLabelIndex = this.customPositioning_nextTextLabelIndex;
        this.customPositioning_currentBatchFirstIconLabelIndex = this.customPositioning_nextIconLabelIndex;
        // Resets the layout cursor to the top-left. A new batch therefore stacks from y 0 again
        // unless it is moved afterwards.
        this.customPositioning_currentY = 0;
        this.customPositioning_inRow = false;
        this.customPositioning_yToPutNextControlAtAfterEndingCurrentRow = 0;
        this.customPositioning_xToPutNextControlAtDuringCurrentRow = 0;
        this.customPositioning_inVerticalGroupWithinRow = false;
        this.customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = 0;
        this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = 0;
        this.customPositioning_lastPositionedControlBounds = ZenmevelRectangle.UnityRect_Empty;
    }
    #endregion
    #endregion

    #region Public Methods

    #region Label Utilities
    /// <summary>
    /// Returns the next available text label that supports multiple colors and is good for displaying text most anywhere.
    /// After requesting one, you can then position it, set the text and color, size it, etc.
    /// </summary>
    public ZenmevelDoubleBufferedLabel CustomPositioning_GetNextTextLabel()
    {
        //If there are none left, then instantiate a new one!
        if (this.customPositioning_textLabels.Count == this.customPositioning_nextTextLabelIndex)
        {
            ZenmevelDoubleBufferedLabel newLabel = this.AddDoubleBufferedLabel(20, 20, BitmapFontType.ZektonWhiteBold, 13);
            this.customPositioning_textLabels.Add(newLabel);
        }

        //Then mark that we've used it up
        ZenmevelDoubleBufferedLabel newLabelResult = this.customPositioning_textLabels[this.customPositioning_nextTextLabelIndex];
        newLabelResult.IsVisible = true;
        newLabelResult.IsEnabled = true;
        this.customPositioning_nextTextLabelIndex++;
        return newLabelResult;
    }

    /// <summary>
    /// Gives the exact size that the text in this text label wants to be drawn at.
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeTextLabel(ZenmevelDoubleBufferedLabel TextLabel)
    {
        return TextLabel.SizeTextLabel(this.Bounds);
    }

    /// <summary>
    /// Gives the exact size that the text in this text label wants to be drawn at.
    /// Will be minimum wide of MinWidth
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeTextLabel(ZenmevelDoubleBufferedLabel TextLabel, int MinWidth)
    {
        return TextLabel.SizeTextLabel(this.Bounds, MinWidth);
    }
    /// <summary>
    /// Will just keep favoring height as wide as it can until it can't be any wider!
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeTextLabel(ZenmevelDoubleBufferedLabel TextLabel, int MinWidth, int MaxWidth)
    {
        return TextLabel.SizeTextLabel(MinWidth, MaxWidth);
    }

    /// <summary>
    /// Sizes this label to fit its text.
    /// </summary>
    public void CustomPositioning_SizeTextLabel(ZenmevelLabel TextLabel)
    {
        TextLabel.SetSizeToText();
    }
    #endregion

    #region Icon Utilities
    /// <summary>
    /// Returns the next available label that supports icons.
    /// After requesting one, you can then position it, set the icon, size it, etc.
    /// </summary>
    public ZenmevelLabel CustomPositioning_GetNextIconLabel()
    {
        //If there are none left, then instantiate a new one!
        if (this.customPositioning_iconLabels.Count == this.customPositioning_nextIconLabelIndex)
        {
            // A freshly created label is appended after every existing control, which puts it at
            // the end of the draw order.
            ZenmevelLabel newLabel = this.AddLabel(20, 20, string.Empty);
            this.customPositioning_iconLabels.Add(newLabel);

            // Moves the new icon label in front of the first pooled text label in the control
            // list. That keeps icons out of the position where they would overdraw text. This only
            // happens once a text label exists.
            if (this.customPositioning_textLabels.Count > 0)
            {
                //So that the icons don't overdraw the text, re-add this one to top of the list, but below the first text label
                this.controls.Remove(newLabel);
                this.controls.Insert(this.controls.IndexOf(this.customPositioning_textLabels[0]), newLabel);
            }
        }

        //Then mark that we've used it up
        ZenmevelLabel newLabelResult = this.customPositioning_iconLabels[this.customPositioning_nextIconLabelIndex];
        // Clears any text or image left over from an earlier use of this pooled label.
        newLabelResult.SetText(string.Empty);
        newLabelResult.Image = null;
        newLabelResult.IsVisible = true;
        newLabelResult.IsEnabled = true;
        this.customPositioning_nextIconLabelIndex++;
        return newLabelResult;
    }

    /// <summary>
    /// Returns the size that the icon in this label wants to be drawn at.
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeIconLabel(ZenmevelLabel IconLabel)
    {
        // A value of -1 means no limit, because only limits above 0 are applied.
        return CustomPositioning_SizeIconLabel(IconLabel, -1, -1);
    }

    /// <summary>
    /// Returns the size that the icon in this label wants to be drawn at.
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeIconLabel(ZenmevelLabel IconLabel, int MaxHeight)
    {
        return CustomPositioning_SizeIconLabel(IconLabel, -1, MaxHeight);
    }

    /// <summary>
    /// Sets both the max width and height
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeIconLabel(ZenmevelLabel IconLabel, int MaxWidth, int MaxHeight)
    {
        // Needs IconLabel.Image to be set before the call, since it reads the sprite's size.
        ZenmevelSize result;
        result.Width = IconLabel.Image.SpriteWidth;
        result.Height = IconLabel.Image.SpriteHeight;

        // Clamps each axis on its own, so the aspect ratio is not kept. For example, a 64x32
        // sprite with MaxHeight 16 gives 64x16.
        if (MaxWidth > 0 && result.Width > MaxWidth)
            result.Width = MaxWidth;
        if (MaxHeight > 0 && result.Height > MaxHeight)
            result.Height = MaxHeight;

        IconLabel.childBounds.width = result.Width;
        IconLabel.childBounds.height = result.Height;
        // Turns scaling off, which undoes an earlier SizeScaledIconLabel on this label.
        IconLabel.TextureScale = 1;
        IconLabel.UseTextureScale = false;

        return result;
    }

    /// <summary>
    /// This will re-set the width and height ONLY IF it thinks it needs to increase it!
    /// 
    /// This exists for us to 'cheat' in the case where you've done CustomPositioning_SizeScaledIconLabel,
    /// but then later you decide that you'd like to make it bigger despite that.
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeIconLabelOnlyIfIncreasing(ZenmevelLabel IconLabel)
    {
        ZenmevelSize result;
        result.Width = IconLabel.Image.SpriteWidth;
        result.Height = IconLabel.Image.SpriteHeight;

        // Keeps the larger of the sprite size and the current bounds on each axis. For example,
        // bounds of 32x32 scaled down from a 64x64 sprite become 64x64 again.
        if(IconLabel.childBounds.width > result.Width)
            result.Width = Mathf.RoundToInt(IconLabel.childBounds.width);
        if (IconLabel.childBounds.height > result.Height)
            result.Height = Mathf.RoundToInt(IconLabel.childBounds.height);

        IconLabel.childBounds.width = result.Width;
        IconLabel.childBounds.height = result.Height;
        IconLabel.TextureScale = 1;
        IconLabel.UseTextureScale = false;

        return result;
    }

    /// <summary>
    /// Gives the exact size that the icon in this label wants to be drawn at, scaled to the provided Scale multiplier.
    /// </summary>
    public ZenmevelSize CustomPositioning_SizeScaledIconLabel(ZenmevelLabel IconLabel, float Scale)
    {
        // An exact 1 goes through the unscaled path, which also turns UseTextureScale off.
        if (Scale == 1)
            return CustomPositioning_SizeIconLabel(IconLabel);

        ZenmevelSize result;
        result.Width = IconLabel.Image.SpriteWidth;
        result.Height = IconLabel.Image.SpriteHeight;

        // Truncates toward zero. For example, a 15-pixel sprite at scale 0.5 gives 7.
        result.Width = (int)(result.Width * Scale);
        result.Height = (int)(result.Height * Scale);

        IconLabel.childBounds.width = result.Width;
        IconLabel.childBounds.height = result.Height;
        IconLabel.TextureScale = Scale;
        IconLabel.UseTextureScale = true;

        return result;
    }
    #endregion

    #region Positioning
    public void CustomPositioning_PositionControl(AbstractZenmevelControl Control, CustomPositioning_Justification JustificationToUse)
    {
        // Places the control first, then advances the cursor that belongs to the current mode,
        // based on where it ended up.
        this.CustomPositioning_PositionControlJustifyHelper(Control, JustificationToUse, null);

        // Truncated to int, so a fractional bottom or right edge is rounded down when the cursor
        // advances.
        int yBounds = (int)Control.childBounds.yMax;
        int xBounds = (int)Control.childBounds.xMax;

        // Cursors only ever grow to the furthest edge seen. A control placed above or left of them
        // never pulls them back.
        if (!this.customPositioning_inRow)
        {
            //If we're not in a row, then our height should advance according to whether we're taking up more height than what we've already determined is the next spot
            if (this.customPositioning_currentY < yBounds)
                this.customPositioning_currentY = yBounds;
        }
        else if (!this.customPositioning_inVerticalGroupWithinRow)
        {
            //If we're in a row, but not a vertical group, then we need to be setting the vertical such that it is the tallest!
            if (this.customPositioning_yToPutNextControlAtAfterEndingCurrentRow < yBounds)
                this.customPositioning_yToPutNextControlAtAfterEndingCurrentRow = yBounds;

            //But we also need to advance our horizontal
            if (this.customPositioning_xToPutNextControlAtDuringCurrentRow < xBounds)
                this.customPositioning_xToPutNextControlAtDuringCurrentRow = xBounds;
        }
        else
        {
            //If we're in a row AND in a vertical group, then widths we'll need to be concerned with what happens when we end this particular vertical group
            if (this.customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow < xBounds)
                this.customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = xBounds;

            //And our top y coord needs to be updated so that it is wherever the top of the vertical group was
            if (this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow < yBounds)
                this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = yBounds;
        }
    }

    private void CustomPositioning_PositionControlJustifyHelper(AbstractZenmevelControl Control, CustomPositioning_Justification JustificationToUse, AbstractZenmevelControl OtherControl)
    {
        int ourLeft = 0;
        int ourTop = this.customPositioning_currentY;

        // Inside a row, controls start at the row's x cursor. Outside a row, they start at x 0.
        if (this.customPositioning_inRow)
            ourLeft = this.customPositioning_xToPutNextControlAtDuringCurrentRow;
        // Left, Center and Right read ourTop. Inside a vertical group it moves down to the group's y cursor,
        // so controls in the group stack.
        if (this.customPositioning_inVerticalGroupWithinRow)
            ourTop = Math.Max(ourTop, this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow);

        //First position the control
        switch (JustificationToUse)
        {
            case CustomPositioning_Justification.Center:
                // Centers within the space left to the right of ourLeft. For example, with width
                // 400, ourLeft 100 and a control 50 wide, x is 100 + 150 - 25 = 225.
                Control.childBounds.x = ourLeft + ((this.Bounds.width - ourLeft) / 2f) - (Control.childBounds.width / 2f);
                Control.childBounds.y = ourTop;
                break;
            case CustomPositioning_Justification.Left:
                Control.childBounds.x = ourLeft;
                Control.childBounds.y = ourTop;
                break;
            case CustomPositioning_Justification.Right:
                // Right justification ignores ourLeft and always hugs the window's right edge.
                Control.childBounds.x = this.Bounds.width - Control.childBounds.width;
                Control.childBounds.y = ourTop;
                break;
            case CustomPositioning_Justification.LeftJustifiedAgainstLastControlAlignVertically:
                // Leaves a fixed 4-pixel gap after the previous control.
                Control.childBounds.x = this.customPositioning_lastPositionedControlBounds.xMax + 4;
                Control.childBounds.y = this.customPositioning_lastPositionedControlBounds.yMin;
                break;
            case CustomPositioning_Justification.LeftJustifiedAgainstLastControlCenterVertically:
                Control.childBounds.x = this.customPositioning_lastPositionedControlBounds.xMax + 4;
                Control.childBounds.y = this.customPositioning_lastPositionedControlBounds.yMin + (this.customPositioning_lastPositionedControlBounds.height / 2)
                                        - (Control.childBounds.height / 2);
                break;
            case CustomPositioning_Justification.BottomJustifiedAgainstLastControl:
                Control.childBounds.x = this.customPositioning_lastPositionedControlBounds.x;
                Control.childBounds.y = this.customPositioning_lastPositionedControlBounds.yMax;
                break;
            case CustomPositioning_Justification.TopJustifiedAgainstLastControl:
                Control.childBounds.x = this.customPositioning_lastPositionedControlBounds.x;
                // Places the control directly above the previous one, so its bottom edge meets
                // that control's top.
                Control.childBounds.y = this.customPositioning_lastPositionedControlBounds.y - Control.childBounds.height;
                break;
        }

        // This is recorded whatever the justification, so every placement becomes the anchor for
        // the next LastControl placement.
        this.customPositioning_lastPositionedControlBounds = Control.childBounds;
    }

    /// <summary>
    /// Any time you do anything after this and before the corresponding EndRow, it will be on the same row!
    /// </summary>
    public void CustomPositioning_BeginRow()
    {
        this.customPositioning_inRow = true;
        this.customPositioning_xToPutNextControlAtDuringCurrentRow = 0;
        // The row's bottom starts at the current y and grows to the tallest control placed in the
        // row.
        this.customPositioning_yToPutNextControlAtAfterEndingCurrentRow = this.customPositioning_currentY;
    }

    /// <summary>
    /// Ends the current row, and makes sure that the next control continues below that particular row!
    /// </summary>
    public void CustomPositioning_EndRow()
    {
        this.customPositioning_inRow = false;
        // The next control after the row goes below the tallest control in it.
        this.customPositioning_currentY = this.customPositioning_yToPutNextControlAtAfterEndingCurrentRow;
        this.customPositioning_yToPutNextControlAtAfterEndingCurrentRow = 0;
        //We do the below anyway, to paranoiacly clear it, in case we start another row so that again it doesn't have a left stuff
        this.customPositioning_xToPutNextControlAtDuringCurrentRow = 0;
    }

    /// <summary>
    /// Must be within a current row. This puts you within a vertical group.
    /// 
    /// This basically means that the height of the row will be the height of the group, but overrides the Y coordinates within the group to be the beginning of the bounds of the group.
    /// </summary>
    public void CustomPositioning_BeginVerticalGroupWithinRow()
    {
        this.customPositioning_inVerticalGroupWithinRow = true;
        // Starts at 0, not at the row's y. The group's y cursor only grows from the bottoms of
        // controls placed inside the group.
        this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = 0;
        // The group's right edge starts at the row's x and grows to the widest control in the
        // group. EndVerticalGroupWithinRow moves the row's x cursor there.
        this.customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = this.customPositioning_xToPutNextControlAtDuringCurrentRow;
    }

    /// <summary>
    /// Pretty self-explanatory, but must be within a vertical group.
    /// </summary>
    public void CustomPositioning_EndVerticalGroupWithinRow()
    {
        this.customPositioning_inVerticalGroupWithinRow = false;
        this.customPositioning_xToPutNextControlAtDuringCurrentRow = this.customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow;
        this.customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = 0;
        this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = 0;
    }

    /// <summary>
    /// Adds the specified amount to the current y coordinate, to skip a line if you like.
    /// </summary>
    public void CustomPositioning_SkipHeight(int AmountToSkip)
    {
        // The row check comes first. Because a vertical group is only entered inside a row, the
        // group branch below is not reached while a row is open.
        if (this.customPositioning_inRow)
            throw new Exception("SkipHeight not supported while in a row");
        else if (this.customPositioning_inVerticalGroupWithinRow)
            this.customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow += AmountToSkip;
        else
            this.customPositioning_currentY += AmountToSkip;
    }

    /// <summary>
    /// Adds the specified amount to the current x coordinate, to create a line width of X amount.
    /// </summary>
    public void CustomPositioning_SkipWidth(int AmountToSkip)
    {
        // Skips are only allowed in a row. They move the row's x cursor, which is also what the
        // next vertical group starts from.
        if (this.customPositioning_inRow)
            this.customPositioning_xToPutNextControlAtDuringCurrentRow += AmountToSkip;
        else if (this.customPositioning_inVerticalGroupWithinRow)
            throw new Exception("SkipHeight not supported while in a vertical group within a row");
        else
            throw new Exception("SkipHeight not supported while not in a row");
    }

    #endregion

    #region Bounds and Moving Blocks of Controls
    /// <summary>
    /// Gets the bounds of all text and icon labels drawn since the last batch
    /// </summary>
    public ZenmevelRectangle CustomPositioning_GetBoundsOfAllCustomPositioningTextAndIconLabelsInCurrentBatch()
    {
        // When the batch holds no labels, this all-zero rectangle is returned.
        ZenmevelRectangle result = ZenmevelRectangle.AllZerosInstance;
        // isFirst actually means "result already holds at least one rectangle". The first label
        // replaces result instead of being unioned, so the all-zero start does not stretch the
        // bounds to the origin.
        bool isFirst = false;

        for (int i = this.customPositioning_currentBatchFirstTextLabelIndex; i < this.customPositioning_nextTextLabelIndex; i++)
        {
            AbstractZenmevelControl label = this.customPositioning_textLabels[i];
            if (isFirst)
            {
                result = result.GetUnionWith(ZenmevelRectangle.FromUnityRect(label.childBounds));
            }
            else
            {
                result = ZenmevelRectangle.FromUnityRect(label.childBounds);
                isFirst = true;
            }
        }

        for (int i = this.customPositioning_currentBatchFirstIconLabelIndex; i < this.customPositioning_nextIconLabelIndex; i++)
        {
            AbstractZenmevelControl label = this.customPositioning_iconLabels[i];
            if (isFirst)
            {
                result = result.GetUnionWith(ZenmevelRectangle.FromUnityRect(label.childBounds));
            }
            else
            {
                result = ZenmevelRectangle.FromUnityRect(label.childBounds);
                isFirst = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Moves all text and icon labels since the last batch by the provided amount, allowing you to move them around in blocks
    /// </summary>
    public void CustomPositioning_MoveAllTextAndIconLabelsInCurrentBatchByOffset(ZenmevelPoint Offset)
    {
        // Only childBounds are moved. The layout cursors are left alone, so controls positioned
        // later do not pick up the offset.
        for (int i = this.customPositioning_currentBatchFirstTextLabelIndex; i < this.customPositioning_nextTextLabelIndex; i++)
        {
            AbstractZenmevelControl cur = this.customPositioning_textLabels[i];
            cur.childBounds.x += Offset.X;
            cur.childBounds.y += Offset.Y;
        }

        for (int i = this.customPositioning_currentBatchFirstIconLabelIndex; i < this.customPositioning_nextIconLabelIndex; i++)
        {
            AbstractZenmevelControl cur = this.customPositioning_iconLabels[i];
            cur.childBounds.x += Offset.X;
            cur.childBounds.y += Offset.Y;
        }
    }
    #endregion

    /// <summary>
    /// Changes what color non-multicolored text labels will be when they're initially set up
    /// </summary>
    public void CustomPositioning_SetDefaultLabelColor(Color NewColor)
    {
        // Only takes effect on text labels when Reinitialize next runs, and only if the color is
        // not Brown.
        this.customPositioning_defaultColor = NewColor;
    }

    /// <summary>
    /// Starts a new batch for drawing the next set of text and icon labels.  This must happen so that it's possible to do things
    /// like inquire more effectively about the bounds of all the controls, or to move them around in large blocks.
    /// </summary>
    public void CustomPositioning_BeginNewControlBatch()
    {
        // Also resets the layout cursor to the top-left, not just the batch start indexes.
        this.CustomPositioning_PrepareForNewBatch();
    }

    #endregion
}

/*
 * Builds and shows a single shared help window that lists the game's control buttons, game styles,
 * special blocks, block colours, usable items and numbered tips, each as an icon or label with a
 * hover tooltip. SubclassInit loads the control button images and pairs them with localisation
 * keys. Show rebuilds the whole content every time the window goes from hidden to visible. In a
 * level it lists only what the current board uses; in the menu it lists every known entry. The
 * close button runs the callback chosen by the latest Show that opened the window, then hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window that tells you everything you need to know about how something works!
/// </summary>
public class InGameHelpPopup : AbstractZenmevelWindow
{
    /// <summary>
    /// The one shared instance; the constructor is private, so every caller goes through this
    /// field.
    /// </summary>
    public static InGameHelpPopup Instance = new InGameHelpPopup();

    /// <summary>
    /// Rebuilt by each Show that opens the window; it sits centred at the bottom edge.
    /// </summary>
    private ZenmevelButton btnClose = null;
    /// <summary>
    /// Read by the close button when it is clicked, not when it is built, so it holds whichever
    /// callback the latest opening Show stored at its end.
    /// </summary>
    private ZenmevelButtonClickDelegate closeClickedDelegate = null;
    /// <summary>
    /// Pairs each control button image with the localisation key of its tooltip. It is filled in
    /// SubclassInit and only read in Show, so Show needs SubclassInit to have run first.
    /// </summary>
    private List<Pair<GameImage, string>> controlButtonInfoList = null;

    /// <summary>
    /// Flags the window as a modal popup that counts as a main menu window and is not a palette
    /// window; the base class acts on these flags.
    /// </summary>
    private InGameHelpPopup()
        : base()
    {
        this.IsPaletteStyleWindow = false;
        this.CountsAsMainMenuWindow = true;
        this.IsPopupAndShouldPreventOtherInput = true;
    }
    protected override void SubclassInit()
    {
        // Fixed 600 by 550 window. Show's layout assumes these numbers: 580 is the widest a header
        // line may be, 600 is the scroll area width, and 510 is the bottom limit of the scroll
        // area.
        this.SetSize(600, 550);

        // Each image is loaded only when the shared display field is still null, so images already
        // loaded elsewhere are reused and not fetched again.
        if (GameDisplay.Instance.imgFullScreenOff == null) GameDisplay.Instance.imgFullScreenOff = Game.Instance.GetGameImage("Buttons/FullScreenOff");
        if (GameDisplay.Instance.imgFullScreenOn == null) GameDisplay.Instance.imgFullScreenOn = Game.Instance.GetGameImage("Buttons/FullScreenOn");
        if (GameDisplay.Instance.imgFastForwardOff == null) GameDisplay.Instance.imgFastForwardOff = Game.Instance.GetGameImage("Buttons/FastForwardOff");
        if (GameDisplay.Instance.imgUltraFastForwardOff == null) GameDisplay.Instance.imgUltraFastForwardOff = Game.Instance.GetGameImage("Buttons/UltraFastForwardOff");
        if (GameDisplay.Instance.imgReviveOff == null) GameDisplay.Instance.imgReviveOff = Game.Instance.GetGameImage("Buttons/ReviveOff");
        if (GameDisplay.Instance.imgClaimVictoryOff == null) GameDisplay.Instance.imgClaimVictoryOff = Game.Instance.GetGameImage("Buttons/ClaimVictoryOff");
        if (GameDisplay.Instance.imgAdmitDefeatOff == null) GameDisplay.Instance.imgAdmitDefeatOff = Game.Instance.GetGameImage("Buttons/GiveUpOff");

        // The list order sets the order of the icons in the control buttons row. The image
        // references are copied from the display fields now, so a later change to those fields
        // does not reach this list.
        controlButtonInfoList = new List<Pair<GameImage, string>>();
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgFullScreenOff, "IGH_FullScreenOff_ToolTip"));
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgFullScreenOn, "IGH_FullScreenOn_ToolTip"));
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgFastForwardOff, "IGH_FastForwardOff_ToolTip"));
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgUltraFastForwardOff, "IGH_UltraFastForwardOff_ToolTip"));
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgReviveOff, "IGH_ReviveOff_ToolTip"));
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgClaimVictoryOff, "IGH_ClaimVictoryOff_ToolTip"));
        controlButtonInfoList.Add(Pair<GameImage, String>.Create(GameDisplay.Instance.imgAdmitDefeatOff, "IGH_AdmitDefeatOff_ToolTip"));
    }
    /// <summary>
    /// Nothing is prepared here; all content is built in Show each time the window opens.
    /// </summary>
    protected override void SubclassPreShow()
    {
    }
    #region Show
    /// <summary>
    /// Layout constants in pixels. The padding values are the gap between icons in a row (small)
    /// and the gap after the last row of a section (large).
    /// </summary>
    const Int32 WINDOW_LEFT_INDENT = 10;
    const Int32 WINDOW_RIGHT_INDENT = 50;
    const Int32 BUTTON_PADDING_LARGE = 20;
    const Int32 BUTTON_PADDING_SMALL = 10;

    /// <summary>
    /// Builds the content and opens the window only when it is hidden; a call while it is open does
    /// nothing. ShouldUnpauseWhenHelpIsClosed picks what closing does, and
    /// ShouldBeSyncedOverNetwork sends the opening to the other peers.
    /// </summary>
    public void Show(Boolean ShouldUnpauseWhenHelpIsClosed, Boolean ShouldBeSyncedOverNetwork)
    {
        // The close callback is chosen now but stored only at the end of the opening branch. With
        // unpause set, closing resumes the game if it is paused. Without it, closing restores the
        // last pushed window set instead.
        ZenmevelButtonClickDelegate nextClickedDelegate = ShouldUnpauseWhenHelpIsClosed ? (ZenmevelButtonClickDelegate)(_ =>
        {
            if (Game.Instance.RunStatus == RunStatus.Paused) Game.Instance.SetRunStatus(RunStatus.Running, false, true);
        }) : (_ =>
        {
            ZenmevelGUIManager.Instance.PopAndShowLastPushedWindowSet();
        });

        // Guard against a second open. The network message, the rebuild and the callback swap all
        // happen only on the hidden to visible change.
        if (this.IsVisible == false)
        {

            // A running server broadcasts an open-help message and a running client reports the
            // opening to the server; both carry the unpause flag. With neither running, no message
            // is sent.
            if (ShouldBeSyncedOverNetwork)
            {
                if (NetworkServerWrapper.Instance.IsServerRunning) NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.S_OpenHelp, Configuration.WriteBool(ShouldUnpauseWhenHelpIsClosed));
                else if (NetworkClientWrapper.Instance.IsClientRunning) NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportHelpOpened, Configuration.WriteBool(ShouldUnpauseWhenHelpIsClosed));
            }

            // Runs the base preparation once. The content built below reads controlButtonInfoList,
            // which is filled during initialisation.
            if (this.HasInitialized == false) this.PreShow();

            // Clears the previous content, so each opening starts from an empty window and does
            // not stack duplicates.
            ClearAndResetWindowContent();
            // With no current board the window is taken to be opened from a menu. Every section
            // below then lists all known entries instead of only what the board uses.
            Boolean isInMenu = Game.Instance.CurrentGameBoard == null;

            //START Header
            String headerText = Language.Current.GetValue("InGameHelp_Header");
            Color headerColor = ColorMath.AlmostWhite;
            // Measures the header with a 580 pixel wrap limit, and the label is sized to the
            // result.
            ZenmevelSize textSize = GameDisplay.Instance.renderer.MeasureGUIText(headerText, 580, FontType.BlackNormal, 2);
            ZenmevelLabel headerTextLabel = this.AddLabel(textSize.Width, textSize.Height, headerText, FontType.BlackNormal);
            headerTextLabel.InnerColor = headerColor;
            // Centres the label horizontally. For example, a 600 wide window and a 240 wide label
            // give x = 180.
            headerTextLabel.childBounds.x = (this.Bounds.width - headerTextLabel.childBounds.width) / 2;
            
            String hoverText = Language.Current.GetValue("InGameHelp_Hover");
            textSize = GameDisplay.Instance.renderer.MeasureGUIText(hoverText, 580, FontType.BlackSmall, 2);
            ZenmevelLabel hoverTextLabel = this.AddLabel(textSize.Width, textSize.Height, hoverText, FontType.BlackSmall);
            hoverTextLabel.InnerColor = headerColor;
            // Centred the same way as the header.
            hoverTextLabel.childBounds.x = (this.Bounds.width - hoverTextLabel.childBounds.width) / 2;
            //END Header
            #region ScrollArea
            float y = 10;
            // Every section below is laid out across this 600 pixel width, which is also the
            // window width.
            int width = 600;
            // The scroll area starts just under the hover line and ends 20 pixels above the 510
            // mark. For example, with the hover line ending at 70 the area starts at 70 and is 510
            // - 90 = 420 tall. Its inner height starts at 2000 and is corrected after the content
            // is built.
            this.BeginVerticallyScrollableArea(0, Mathf.RoundToInt(hoverTextLabel.childBounds.yMax), width, 510 - Mathf.RoundToInt(hoverTextLabel.childBounds.yMax + 20), 2000);
            {
                // button and lastButton are reused by every section. lastButton stays null when a
                // section adds no icons, which tells the code after each loop not to move y.
                ZenmevelCustomButton button = null;
                ZenmevelCustomButton lastButton = null;

                this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_ControlButtonsHeader"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                // x, row and col are the grid cursor shared by every icon section and are reset
                // before each one. y is passed by reference to every label and layout call, so it
                // always holds the next free vertical position.
                Single x = 0f;
                Int32 row = 0;
                Int32 col = 0;
                #region Control Buttons
                foreach (Pair<GameImage, String> controlButtonInfo in this.controlButtonInfoList)
                {
                    // Copied into a local so each tooltip lambda keeps its own key. The key is
                    // looked up when the mouse hovers, so the current language is used at that
                    // moment.
                    String locaKeyForDelegate = controlButtonInfo.RightItem;
                    // The cell stride 42 is the 32 pixel icon plus the 10 pixel padding. The call
                    // may change row, x and y by reference from the column index and the item
                    // count, and the button is placed at the resulting x and y.
                    Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 42, 0, controlButtonInfoList.Count);
                    button = this.AddCustomButton(32, 32);
                    button.Image = controlButtonInfo.LeftItem;
                    // Texture loading is only queued here, so the icon may show without its image
                    // until loading finishes.
                    if (button.Image.Texture == null) button.Image.QueueForLoading();
                    button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue(locaKeyForDelegate)));
                    lastButton = button;
                    button.childBounds.x = x;
                    button.childBounds.y = y;
                    button.IsVisible = true;
                    // Moves x to just past this button. RunCenterCalculations gets this value in
                    // the next iteration.
                    x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                    col++;
                    row--;
                }
                // Moves y below the last row plus the large gap, so the next header does not
                // overlap the icons.
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion

                button = null;
                lastButton = null;
                this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_GameStyles"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                #region GameStyles
                // A board with no game styles gets a single "normal" label with its own tooltip
                // and no icons. lastButton stays null, so the label's own y advance is the only
                // spacing.
                if (!isInMenu && Game.Instance.CurrentGameBoard.GameStyles.Count <= 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_GameStyles_Normal"), FontType.BlackSemiSmall, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y)
                        .SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("InGameHelp_GameStyles_Normal_ToolTip")));
                }
                else
                {
                    x = 0f;
                    row = 0;
                    col = 0;

                    // In the menu this lists every game style, otherwise only the board's. The
                    // count passed to the layout call comes from this same list.
                    List<GameStyle> enumerable = isInMenu ? GameStyleData.EnumList : Game.Instance.CurrentGameBoard.GameStyles;
                    foreach (GameStyle gameStyle in enumerable)
                    {
                        GameStyle gameStyleForDelegate = gameStyle;
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 42, 0, enumerable.Count);
                        button = this.AddCustomButton(32, 32);
                        // Needs every listed style to have an entry in GameStyleData.Dictionary; a
                        // missing key throws.
                        button.Image = GameStyleData.Dictionary[gameStyle].Image;
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        // The tooltip key is built as "GS_" + style name + "_ToolTip" and is
                        // looked up when the mouse hovers.
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("GS_" + gameStyleForDelegate + "_ToolTip")));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion

                button = null;
                lastButton = null;
                // Gathers the special block groups to show. Empty and random groups are always
                // left out.
                List<SpecialBlockGroupData> specialGroups = new List<SpecialBlockGroupData>();
                if (isInMenu)
                {
                    // In the menu every group counts except null entries, entries without an
                    // image, and the empty and random groups.
                    foreach (SpecialBlockGroupData data in SpecialBlockGroupData.Dictionary.Values)
                        if (data != null && data.Image != null && data.Type != SpecialBlockGroup.EmptyBlock && data.Type != SpecialBlockGroup.RandomBlock) specialGroups.Add(data);
                }
                else
                {
                    // In a level each distinct group used by a block is added once; Contains
                    // prevents duplicates.
                    foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
                    {
                        if (block.SpecialGroupData != null && !specialGroups.Contains(block.SpecialGroupData) && block.SpecialGroupData.Type != SpecialBlockGroup.EmptyBlock && block.SpecialGroupData.Type != SpecialBlockGroup.RandomBlock)
                            specialGroups.Add(block.SpecialGroupData);
                        // Direction locking and boarding are block flags, not groups, but they are
                        // shown as their own group entries taken from the dictionary. Each is
                        // added at most once.
                        if (block.IsDirectionLocked && !specialGroups.Contains(SpecialBlockGroupData.Dictionary[SpecialBlockGroup.DirectionLocked]))
                            specialGroups.Add(SpecialBlockGroupData.Dictionary[SpecialBlockGroup.DirectionLocked]);
                        if (block.IsBoardedUp && !specialGroups.Contains(SpecialBlockGroupData.Dictionary[SpecialBlockGroup.BoardedUp]))
                            specialGroups.Add(SpecialBlockGroupData.Dictionary[SpecialBlockGroup.BoardedUp]);
                    }
                }
                // Sorting by Type makes the order independent of the order the blocks were visited
                // in.
                specialGroups.Sort((left, right) => left.Type.CompareTo(right.Type));

                #region Special Blocks
                // The header and icons appear only when at least one group was found.
                if (specialGroups.Count > 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_SpecialBlocks"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    x = 0f;
                    row = 0;
                    col = 0;
                    foreach (SpecialBlockGroupData data in specialGroups)
                    {
                        String tooltipForDelegate = data.Tooltip;
                        // 64 pixel icons use a 74 pixel stride, which is 64 plus the 10 pixel
                        // padding.
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 74, 0, specialGroups.Count);
                        button = this.AddCustomButton(64, 64);
                        button.Image = data.Image;
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        // Tooltip text is taken from the group now, at build time, not at hover
                        // time.
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(tooltipForDelegate));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        // These two pseudo groups have their image drawn 28 pixels up and to the
                        // left inside the button.
                        if (data.Type == SpecialBlockGroup.DirectionLocked || data.Type == SpecialBlockGroup.BoardedUp)
                        {
                            button.ImageDrawingOffsetX = -28;
                            button.ImageDrawingOffsetY = -28;
                        }
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion
                #region Color Blocks
                button = null;
                lastButton = null;
                // Colours are collected the same way: every colour in the menu, otherwise each
                // distinct non-null block colour on the board.
                List<BlockColor> colors = new List<BlockColor>();
                if (isInMenu)
                {
                    foreach (BlockColor color in BlockColor.AllColors)
                    {
                        colors.Add(color);
                    }
                }
                else
                {
                    foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
                    {
                        if (block.BlockColor != null && !colors.Contains(block.BlockColor))
                            colors.Add(block.BlockColor);
                    }
                }
                // Ordered by ColorIndex, so the menu and a level list colours in the same relative
                // order.
                colors.Sort((left, right) => left.ColorIndex.CompareTo(right.ColorIndex));
                if (colors.Count > 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_ColorBlocks"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    x = 0f;
                    row = 0;
                    col = 0;
                    foreach (BlockColor color in colors)
                    {
                        BlockColor colorForDelegate = color;
                        // The 60 pixel stride matches the 50 pixel square buttons made below plus
                        // the 10 pixel padding.
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 60, 0, colors.Count);
                        button = this.AddCustomButton(WINDOW_RIGHT_INDENT, WINDOW_RIGHT_INDENT);
                        button.IsImageCentered = true;
                        button.Image = color.blockImageUp;
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        // The colour tooltip is built once per colour here and captured by the
                        // lambda.
                        String tooltipForDelegate = color.GetColorTooltip();
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(tooltipForDelegate));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion
                #region Usable Items
                button = null;
                lastButton = null;
                // General usable items. Items that place a colour block or a special block are
                // left out here, because each gets its own section further down.
                List<UsableItemDefinition> items = new List<UsableItemDefinition>();
                if (isInMenu)
                {
                    // In the menu only the non co-op definition list is scanned; co-op items get
                    // their own section.
                    foreach (UsableItemDefinition item in UsableItemTypeData.NonCoOpDefinitionList)
                    {
                        if (item.Type != UsableItemType.PlaceColorBlock && item.Type != UsableItemType.PlaceSpecialBlock)
                            items.Add(item);
                    }
                }
                else
                {
                    // In a level, items come from the visible palette and from items embedded in
                    // blocks, and Contains removes duplicates. These lists are not filtered by
                    // IsCoopItem, so a co-op item on the board can show here as well as in the
                    // co-op section.
                    foreach (UsableItemDefinition def in Game.Instance.CurrentGameBoard.UsableItemsInVisiblePalette)
                    {
                        if (def != null && def.Type != UsableItemType.PlaceColorBlock && def.Type != UsableItemType.PlaceSpecialBlock && !items.Contains(def))
                        {
                            items.Add(def);
                        }
                    }
                    foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
                    {
                        if (block.EmbeddedItem != null && block.EmbeddedItem.Type != UsableItemType.PlaceColorBlock && block.EmbeddedItem.Type != UsableItemType.PlaceSpecialBlock && !items.Contains(block.EmbeddedItem))
                        {
                            items.Add(block.EmbeddedItem);
                        }
                    }
                }
                // Sorted by item type, so palette and embedded items mix into one order.
                items.Sort((left, right) => left.Type.CompareTo(right.Type));
                if (items.Count > 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_SpecialItems"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    x = 0f;
                    row = 0;
                    col = 0;
                    foreach (UsableItemDefinition def in items)
                    {
                        // Tooltip text is read from the item's type data at build time.
                        String tooltipForDelegate = def.TypeData.Tooltip;
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 42, 0, items.Count);
                        button = this.AddCustomButton(32, 32);
                        button.Image = def.Image;
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(tooltipForDelegate));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion
                #region Co-Op Items
                button = null;
                lastButton = null;
                // Co-op items: in the menu the whole co-op list, in a level palette and embedded
                // items that report IsCoopItem, each added once.
                List<UsableItemDefinition> coopItems = new List<UsableItemDefinition>();
                if (isInMenu)
                {
                    foreach (UsableItemDefinition item in UsableItemTypeData.CoOpDefinitionList)
                    {
                        coopItems.Add(item);
                    }
                }
                else
                {
                    foreach (UsableItemDefinition def in Game.Instance.CurrentGameBoard.UsableItemsInVisiblePalette)
                    {
                        if (def != null && def.IsCoopItem && !coopItems.Contains(def))
                        {
                            coopItems.Add(def);
                        }
                    }
                    foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
                    {
                        if (block.EmbeddedItem != null && block.EmbeddedItem.IsCoopItem && !coopItems.Contains(block.EmbeddedItem))
                        {
                            coopItems.Add(block.EmbeddedItem);
                        }
                    }
                }
                // Sorted by type like the general items section.
                coopItems.Sort((left, right) => left.Type.CompareTo(right.Type));
                if (coopItems.Count > 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_CoOpItems"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    x = 0f;
                    row = 0;
                    col = 0;
                    foreach (UsableItemDefinition def in coopItems)
                    {
                        String tooltipForDelegate = def.TypeData.Tooltip;
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 42, 0, coopItems.Count);
                        button = this.AddCustomButton(32, 32);
                        button.Image = def.Image;
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(tooltipForDelegate));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion
                #region Special Block Items
                button = null;
                lastButton = null;
                // Items that place special blocks. Empty and random special types are left out, as
                // in the special blocks section.
                List<PlaceSpecialBlockUsableItemDefinition> specialBlockItems = new List<PlaceSpecialBlockUsableItemDefinition>();
                if (isInMenu)
                {
                    foreach (PlaceSpecialBlockUsableItemDefinition item in UsableItemTypeData.SpecialBlockDictionary.Values)
                        if (item.SpecialType != SpecialBlockType.EmptyBlock && item.SpecialType != SpecialBlockType.RandomBlock) specialBlockItems.Add(item);
                }
                else
                {
                    foreach (UsableItemDefinition def in Game.Instance.CurrentGameBoard.UsableItemsInVisiblePalette)
                    {
                        // The cast relies on items of type PlaceSpecialBlock being
                        // PlaceSpecialBlockUsableItemDefinition instances.
                        if (def != null && def.Type == UsableItemType.PlaceSpecialBlock && !specialBlockItems.Contains((PlaceSpecialBlockUsableItemDefinition)def))
                        {
                            PlaceSpecialBlockUsableItemDefinition temp = (PlaceSpecialBlockUsableItemDefinition)def;
                            if (temp.SpecialType != SpecialBlockType.EmptyBlock && temp.SpecialType != SpecialBlockType.RandomBlock) specialBlockItems.Add(temp);
                        }
                    }
                    foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
                    {
                        if (block.EmbeddedItem != null && block.EmbeddedItem.Type == UsableItemType.PlaceSpecialBlock && !specialBlockItems.Contains((PlaceSpecialBlockUsableItemDefinition)block.EmbeddedItem))
                        {
                            PlaceSpecialBlockUsableItemDefinition temp = (PlaceSpecialBlockUsableItemDefinition)block.EmbeddedItem;
                            if (temp.SpecialType != SpecialBlockType.EmptyBlock && temp.SpecialType != SpecialBlockType.RandomBlock) specialBlockItems.Add(temp);
                        }
                    }
                }
                // Ordered by the special type the item places, not by item type, since every entry
                // here has the same item type.
                specialBlockItems.Sort((left, right) => left.SpecialType.CompareTo(right.SpecialType));
                if (specialBlockItems.Count > 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_PlaceSpecialBlockItems"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    x = 0f;
                    row = 0;
                    col = 0;
                    foreach (PlaceSpecialBlockUsableItemDefinition def in specialBlockItems)
                    {
                        // The tooltip joins the item's own tooltip and the tooltip of the group it
                        // places, with a blank line between them.
                        String tooltipForDelegate = def.TypeData.Tooltip + Environment.NewLine + Environment.NewLine + SpecialBlockGroupData.GetGroupDataForType(def.SpecialType).Tooltip;
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 42, 0, specialBlockItems.Count);
                        button = this.AddCustomButton(32, 32);
                        button.Image = def.Image;
                        // The overlay text is drawn over the icon to tell apart items that share
                        // an image.
                        button.SetText(def.ImageOverlayText);
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(tooltipForDelegate));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion
                #region Color Block Items
                button = null;
                lastButton = null;
                // Items that place colour blocks: in the menu the non co-op list filtered to that
                // type, in a level palette and embedded items, each added once.
                List<PlaceColorBlockUsableItemDefinition> colorBlockItems = new List<PlaceColorBlockUsableItemDefinition>();
                if (isInMenu)
                {
                    foreach (UsableItemDefinition item in UsableItemTypeData.NonCoOpDefinitionList)
                    {
                        if (item.Type == UsableItemType.PlaceColorBlock) colorBlockItems.Add((PlaceColorBlockUsableItemDefinition)item);
                    }
                }
                else
                {
                    foreach (UsableItemDefinition def in Game.Instance.CurrentGameBoard.UsableItemsInVisiblePalette)
                    {
                        if (def != null && def.Type == UsableItemType.PlaceColorBlock && !colorBlockItems.Contains((PlaceColorBlockUsableItemDefinition)def))
                        {
                            colorBlockItems.Add((PlaceColorBlockUsableItemDefinition)def);
                        }
                    }
                    foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
                    {
                        if (block.EmbeddedItem != null && block.EmbeddedItem.Type == UsableItemType.PlaceColorBlock && !colorBlockItems.Contains((PlaceColorBlockUsableItemDefinition)block.EmbeddedItem))
                        {
                            colorBlockItems.Add((PlaceColorBlockUsableItemDefinition)block.EmbeddedItem);
                        }
                    }
                }
                // Sorted by colour index first, then by Bidirectional; false sorts before true.
                // For example, a red one-way item, then a red two-way item, then the next colour.
                colorBlockItems.Sort((left, right) =>
                {
                    Int32 val = left.Color.ColorIndex.CompareTo(right.Color.ColorIndex);
                    if (val != 0) return val;
                    return left.Bidirectional.CompareTo(right.Bidirectional);
                });
                if (colorBlockItems.Count > 0)
                {
                    this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_PlaceColorBlockItems"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    x = 0f;
                    row = 0;
                    col = 0;
                    foreach (PlaceColorBlockUsableItemDefinition def in colorBlockItems)
                    {
                        // The item's tooltip and its colour's tooltip, with a blank line between
                        // them.
                        String tooltipForDelegate = def.TypeData.Tooltip + Environment.NewLine + Environment.NewLine + def.Color.GetColorTooltip();
                        Configuration.RunCenterCalculations(ref row, ref x, ref y, col, width, 42, 0, colorBlockItems.Count);
                        button = this.AddCustomButton(32, 32);
                        button.Image = def.Image;
                        if (button.Image.Texture == null) button.Image.QueueForLoading();
                        button.SetMouseoverDelegate(() => ZenmevelGUIManager.Instance.AddToolTipLine(tooltipForDelegate));
                        lastButton = button;
                        button.childBounds.x = x;
                        button.childBounds.y = y;
                        button.IsVisible = true;
                        x = button.childBounds.xMax + BUTTON_PADDING_SMALL;
                        col++;
                        row--;
                    }
                }
                if (lastButton != null) y = lastButton.childBounds.yMax + BUTTON_PADDING_LARGE;
                #endregion

                button = null;
                lastButton = null;
                // The tips header is always added, even when no tip keys exist.
                this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_Tips"), FontType.BlackMedium, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                // Tip keys are read from 1 upward and stop at the first missing number. If keys 1,
                // 2 and 4 exist, only 1 and 2 are shown.
                for (Int32 i = 1; true; i++)
                {
                    String locaString = "InGameHelp_Tip_" + i;
                    if (Language.Current.Contains(locaString))
                    {
                        this.AddSizedLabelForScrollArea(Language.Current.GetValue("InGameHelp_Tip_" + i), FontType.BlackSmall, width, ColorMath.AlmostWhite, ColorMath.AlmostBlack, BUTTON_PADDING_SMALL, ref y);
                    }
                    else break;
                }

                // Closes the scroll area. Widgets added after this line belong to the window
                // itself.
                this.EndVerticallyScrollableArea();
            }
            // Replaces the 2000 pixel inner height with the final y, so the scroll range ends just
            // after the last tip.
            this.AmendVerticallyScrollableAreaHeightOfInternalPlane((Int32)y);
            #endregion
            // The close handler passes false to the stored callback, then hides the window. It
            // reads the field at click time, so it uses the callback stored at the end of this
            // method.
            this.btnClose = this.AddButton(200, 26, Language.Current.GetValue("Close")
                , new ZenmevelButtonClickDelegate(_ => { 
                    if (closeClickedDelegate != null) closeClickedDelegate(false);
                    this.IsVisible = false;
                }));
            // Centred horizontally and placed 10 pixels above the bottom edge.
            btnClose.childBounds.x = ((this.Bounds.width / 2) - (btnClose.childBounds.width / 2));
            btnClose.childBounds.y = this.Bounds.height - BUTTON_PADDING_SMALL - btnClose.childBounds.height;
            this.CenterWindow();
            this.IsVisible = true;
            // Stored only after the window is visible. A later Show while it is still open never
            // reaches this line, so the callback from the first opening stays in place.
            this.closeClickedDelegate = nextClickedDelegate;
        }
    }
    #endregion
}

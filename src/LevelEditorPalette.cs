/*
 * Runs the level editor's palette window: it picks what a click on a board tile will do and
 * applies it to that tile. SubclassInit builds dropdowns for block colour, direction, special
 * block type, embedded item and other actions, plus buttons that open property windows, randomize
 * directions and save. Choosing in a dropdown sets Mode, and every Mode change redraws the preview
 * label from the current dropdown selections. PlaceBlock then reads Mode and those same selections
 * to change one tile. PlaceItemInStock puts the selected item into the board's first free stock
 * slot.
 */
using System.Collections.Generic;

using UnityEngine;

public class LevelEditorPalette : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the constructor is private, so this is the only palette object.
    /// </summary>
    public static LevelEditorPalette Instance = new LevelEditorPalette();

    /// <summary>
    /// Records which dropdown was used last; PlaceBlock and UpdateCurrentPaletteItemLabel both
    /// branch on it.
    /// </summary>
    private enum PaletteMode
    {
        NONE = 0,
        PLACE_NORMAL_BLOCK,
        PLACE_SPECIAL_BLOCK,
        USING_OTHER_PALETTE_ITEM,
        PLACE_ITEM,
    }

    private enum OtherPaletteItemType
    {
        None = 0,
        DirectionLocked,
        Remove,
        Wall,
        BoardedUp,
        Length
    }

    /// <summary>
    /// Filled in SubclassInit and used as the item list of the "other" dropdown.
    /// </summary>
    private OtherPaletteItemType[] validOtherPaletteItems;

    private readonly List<SpecialBlockType> validSpecialBlockTypes = new List<SpecialBlockType>();
    private ZenmevelLabel currentPaletteItemLabel;
    private PaletteMode mode = PaletteMode.NONE;
    private ZenmevelSingleSelectDropdown<BlockColor> colorSelect = null;
    private ZenmevelSingleSelectDropdown<BlockDirection> directionSelect = null;
    private ZenmevelSingleSelectDropdown<SpecialBlockType> specialBlockSelect = null;
    private ZenmevelSingleSelectDropdown<UsableItemDefinition> itemSelect = null;
    private ZenmevelSingleSelectDropdown<OtherPaletteItemType> otherPaletteItemSelect = null;

    /// <summary>
    /// Side of each icon cell in the block dropdowns, and the height of the preview label.
    /// </summary>
    private const int BLOCK_ICON_SIDE_LENGTH = 64;

    private LevelEditorPalette()
    {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsUnavailableInTrialMode = true;
    }

    /// <summary>
    /// Routes every mode change through UpdateCurrentPaletteItemLabel, so the preview always
    /// matches the active mode.
    /// </summary>
    private PaletteMode Mode
    {
        get { return this.mode; }
        set
        {
            this.mode = value;
            this.UpdateCurrentPaletteItemLabel(); 
        }
    }

    /// <summary>
    /// Builds the layout top to bottom in call order: each BeginRow or BeginVerticalGroupWithinRow
    /// is paired with its End call, and controls land in the order they are added.
    /// </summary>
    protected override void SubclassInit()
    {
        this.SetBounds(new Rect(6f, 6f, 330f, 575f));

        this.ToolbarText = Language.Current.GetValue("LevelEditor");

        this.validSpecialBlockTypes.Clear();
        // The special block list runs from Glass up to, but not including, Length. None
        // and anything declared before Glass never appear in the palette.
        for (SpecialBlockType type = SpecialBlockType.Glass; type < SpecialBlockType.Length; ++type)
        {
            this.validSpecialBlockTypes.Add(type);
        }

        // The array has Length (5) slots. The loop fills indices 0 to 3 with DirectionLocked,
        // Remove, Wall and BoardedUp, and the last slot keeps the enum default None.
        this.validOtherPaletteItems = new OtherPaletteItemType[(int)OtherPaletteItemType.Length];
        int i = 0;
        for (OtherPaletteItemType type = OtherPaletteItemType.DirectionLocked; type < OtherPaletteItemType.Length; ++type)
        {
            this.validOtherPaletteItems[i] = type;
            ++i;
        }

        this.AddLabel(100, 20, Language.BoardPaletteCurrent);
        // Spans the full window width taken from the bounds set above, and is one icon tall.
        this.currentPaletteItemLabel = this.AddLabel(Mathf.RoundToInt(this.Bounds.width), BLOCK_ICON_SIDE_LENGTH, "");

        this.BeginRow();
        {
            this.BeginVerticalGroupWithinRow();

            this.AddLabel(100, 20, Language.Current.GetValue("BoardPaletteColors"));

            this.colorSelect = this.AddSingleSelect<BlockColor>(BLOCK_ICON_SIDE_LENGTH, BLOCK_ICON_SIDE_LENGTH, null,
                        (BlockColor item) =>
                        {
                            this.Mode = PaletteMode.PLACE_NORMAL_BLOCK;
                        },
                        item =>
                        {
                            if (item.blockImageUp.Texture == null) return "";
                            return item.blockImageUp.Texture;
                        }
                        );

            List<BlockColor> colors = new List<BlockColor>();
            foreach (BlockColor color in BlockColor.AllColors)
                colors.Add(color);
            this.colorSelect.SetItems(colors);

            // Preselects the first colour, so BlockColor.AllColors must hold at least one entry.
            this.colorSelect.SetSelectedItem(colors[0]);

            this.EndVerticalGroupWithinRow();

            BlockDirection[] directions = new BlockDirection[] {
                BlockDirection.Up,
                BlockDirection.Right,
                BlockDirection.Down,
                BlockDirection.Left,
                BlockDirection.UpDown,
                BlockDirection.LeftRight
            };
            this.BeginVerticalGroupWithinRow();

            this.AddLabel(100, 20, Language.Current.GetValue("BoardPaletteDirections"));

            this.directionSelect = this.AddSingleSelect<BlockDirection>(BLOCK_ICON_SIDE_LENGTH, BLOCK_ICON_SIDE_LENGTH, directions,
                        (BlockDirection item) =>
                        {
                            this.Mode = PaletteMode.PLACE_NORMAL_BLOCK;
                        },
                        item =>
                        {
                            // Every direction icon is drawn with the first colour's images, so the
                            // direction list looks the same whatever colour is selected.
                            GameImage img = BlockColor.AllColors[0].GetImageForDirection(item);
                            if (img == null || img.Texture == null) return "";
                            return img.Texture;
                        });
            this.directionSelect.SetSelectedItem(directions[0]);

            this.EndVerticalGroupWithinRow();

            this.BeginVerticalGroupWithinRow();
            this.AddLabel(100, 20, Language.Current.GetValue("BoardPaletteSpecial"));

            this.specialBlockSelect = this.AddSingleSelect<SpecialBlockType>(BLOCK_ICON_SIDE_LENGTH, BLOCK_ICON_SIDE_LENGTH, this.validSpecialBlockTypes,
                        (SpecialBlockType item) =>
                        {
                            this.Mode= PaletteMode.PLACE_SPECIAL_BLOCK;
                        },
                        item =>
                        {
                            // The floor models are indexed by the numeric value of the special
                            // type. This needs one entry for every value from Glass to
                            // Length.
                            SpecialBlock block = SpecialBlockGroupData.SpecialBlockFloorModels[(int)item];
                            if (block == null || block.MainAnimator == null || block.MainAnimator.CurrentImage == null)
                            {
                                return "";
                            }
                            else
                            {
                                GameImage img = block.MainAnimator.CurrentImage;
                                if (img == null || img.Texture == null) return "";
                                return img.Texture;
                            }
                        }
                        );
            // Sets each row to one icon height so the special block images are not squashed.
            this.specialBlockSelect.SetHeightPerItem(BLOCK_ICON_SIDE_LENGTH);
            this.specialBlockSelect.SetItemMouseoverDelegate((SpecialBlockType item) =>
            {
                // Shows a tooltip only when the type belongs to a group. The text key is built
                // from the group, e.g. "SBG_" + group + "_ToolTip".
                SpecialBlockGroup? Maybe = SpecialBlockGroupData.GetGroupForType(item);
                if (Maybe != null)
                    ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("SBG_" + Maybe.Value + "_ToolTip"), true, false);
            });
            this.specialBlockSelect.SetSelectedItem(this.validSpecialBlockTypes[0]);

            this.EndVerticalGroupWithinRow();
        }
        this.EndRow();

		this.BeginRow();
		{
            this.BeginVerticalGroupWithinRow();

			this.AddLabel(100, 20, Language.Current.GetValue("BoardPaletteItemType"));

			// Item icons use smaller 36-pixel cells. The list comes from NonCoOpDefinitionList,
			// whose first entry is preselected below.
			this.itemSelect = this.AddSingleSelect<UsableItemDefinition>(36, 36, UsableItemTypeData.NonCoOpDefinitionList,

						(UsableItemDefinition item) =>
						{
							this.Mode = PaletteMode.PLACE_ITEM;
						},
						item =>
						{
							if (item == null || item.Image == null) return "";
							if (item.Image.Texture == null)
							{
								// A texture that is not loaded yet is queued and shown as an empty
								// cell until a later draw finds it loaded.
								item.Image.QueueForLoading();
								return "";
							}
							return item.Image.Texture;
						}
			);
			this.itemSelect.SetHeightPerItem(36);
			this.itemSelect.SetItemMouseoverDelegate((UsableItemDefinition item) =>
			{
				ZenmevelGUIManager.Instance.AddToolTipLine(item.Tooltip, true, false);
			});

			this.itemSelect.SetSelectedItem(UsableItemTypeData.NonCoOpDefinitionList[0]);

			this.EndVerticalGroupWithinRow();

		}
		this.EndRow();

        this.BeginRow();
        {
            this.BeginVerticalGroupWithinRow();
            this.AddLabel(100, 20, Language.Current.GetValue("BoardPaletteOther"));

            this.otherPaletteItemSelect = this.AddSingleSelect<OtherPaletteItemType>(300, 26, this.validOtherPaletteItems,
                        (OtherPaletteItemType item) =>
                        {
                            this.Mode = PaletteMode.USING_OTHER_PALETTE_ITEM;
                        },
                        item =>
                        {
                            return GetStringForOtherPaletteItemType(item);
                        }
                        );

            this.otherPaletteItemSelect.SetSelectedItem(this.validOtherPaletteItems[0]);

            this.EndVerticalGroupWithinRow();

        }
        this.EndRow();

        this.AddLabel(100, 20, "");

        this.AddButton(300, 26, Language.BoardPaletteRandomize, delegate
        {
            if (Game.Instance.CurrentGameBoard == null)
                return;
            
            // Only plain blocks that are not direction-locked are randomized; special blocks and
            // locked blocks keep their direction.
            foreach (Block block in Game.Instance.CurrentGameBoard.Blocks)
            {
                if (block.Special == SpecialBlockType.None && !block.IsDirectionLocked)
                {
                    // Next(1, 5) returns 1 to 4 and Next(5, 7) returns 5 or 6. So a block below
                    // UpDown gets a numeric direction from 1 to 4, and a two-way block gets 5 or
                    // 6. Each block stays within its own kind, and the casts depend on the enum's
                    // numbering.
                    if (block.Direction < BlockDirection.UpDown)
                        block.SetDirection((BlockDirection)Configuration.PermanentRandom.Next(1, 5), false);
                    else
                        block.SetDirection((BlockDirection)Configuration.PermanentRandom.Next(5, 7), false);
                }
            }
        });

        this.AddLabel(100, 20, "");

        this.BeginRow();
        this.AddButton(160, 26, Language.Current.GetValue("EditLevelDetails"), delegate
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelProperties.Instance);
        });
        this.AddButton(160, 26, Language.Current.GetValue("EditBoardModeSpecificPropertiesH"), delegate
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelModeSpecificProperties.Instance);
        });
        this.EndRow();

        this.BeginRow();
        this.AddButton(160, 26, Language.Current.GetValue("EditLevelDetails_Text"), delegate
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelProperties_Text.Instance);
        });
        this.AddButton(160, 26, Language.Current.GetValue("EditLevelDetails_Objectives"), delegate
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelProperties_Objectives.Instance);
        });
        this.EndRow();


        this.BeginRow();
        this.AddButton(160, 26, Language.Current.GetValue("EditLevelDetails_SpecialFrequencies"), delegate
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelProperties_SpecialFrequencies.Instance);
        });
        this.AddButton(160, 26, Language.Current.GetValue("EditLevelDetails_SpecialState"), delegate
        {
            ZenmevelGUIManager.Instance.ShowWindow(LevelProperties_StateFrequencies.Instance);
        });
        this.EndRow();

		this.BeginRow();
		this.AddButton(160, 26, Language.Current.GetValue("LevelProperties_EmbeddedItemFrequencies"), delegate
		{
			ZenmevelGUIManager.Instance.ShowWindow(LevelProperties_EmbeddedItemFrequencies.Instance);
		});
		this.AddButton(160, 26, Language.Current.GetValue("LevelProperties_CustomDifficulty"), delegate
		{
			ZenmevelGUIManager.Instance.ShowWindow(LevelProperties_CustomDifficulty.Instance);
		});
		this.EndRow();

		this.AddLabel(100, 20, "");
        this.AddButton(100, 26, Language.Current.GetValue("Save"), delegate
        {
            if (Game.Instance.CurrentGameBoard == null)
                return;

            // Does nothing when no board is loaded.
            Game.Instance.CurrentGameBoard.Save(true);
        });

        // Sets the starting mode only after every dropdown exists, because the label refresh
        // triggered here reads the colour and direction selections.
        this.Mode = PaletteMode.PLACE_NORMAL_BLOCK;
        this.SetFromControls();
    }

    protected override void SubclassPreShow()
    {
    }

    /// <summary>
    /// Applies the active palette tool to one tile. It returns early when the board or tile is
    /// null.
    /// </summary>
    public void PlaceBlock(GameBoard Board, GameBoardTile Tile)
    {
        if (Board == null || Tile == null)
            return;

        // The cell's current primary block. Every branch below that removes or modifies a block
        // acts on this one.
        Block currentBlock = Board.GetPrimaryBlockOnCell(Tile.Row, Tile.Col);

        // Holding the clear key wins over every mode: it removes the block and any wall, then
        // stops.
        if (InputHandling.Instance.ActiveKeyBinds[(int)KeyBind.LevelEditor_ClearBlock])
        {
            if (currentBlock != null)
                Board.Blocks.Remove(currentBlock);

            if (Tile.IsWall)
                Tile.IsWall = false;

            return;
        }

        // Placing a block replaces whatever was on the cell, including a wall, before the new
        // block is added.
        if (this.Mode == PaletteMode.PLACE_NORMAL_BLOCK)
        {
            if (colorSelect.GetSelectedItem() == null)
                return;

            if (currentBlock != null)
                Board.Blocks.Remove(currentBlock);

            if (Tile.IsWall)
                Tile.IsWall = false;

            if (colorSelect.GetSelectedItem() == null)
                return;

            // The new block is positioned, turned and described before AddBlock puts it on the
            // board.
            Block newBlock = Block.GetNextFree(Board);

            newBlock.SetX(Tile.XSim, true);
            newBlock.SetY(Tile.YSim, true);
            newBlock.SetDirection(directionSelect.GetSelectedItem(), false);
            newBlock.SetBlockDesc(SpecialBlockType.None, colorSelect.GetSelectedItem());
            Board.AddBlock(newBlock, false, false);
        }
        else if (this.Mode == PaletteMode.PLACE_SPECIAL_BLOCK)
        {
            if (currentBlock != null)
                Board.Blocks.Remove(currentBlock);

            if (Tile.IsWall)
                Tile.IsWall = false;

            // Refuses None, anything below it and Length or above. The old block and wall are
            // already gone by then, so an out-of-range selection leaves the cell empty.
            if (specialBlockSelect.GetSelectedItem() <= SpecialBlockType.None
                || specialBlockSelect.GetSelectedItem() >= SpecialBlockType.Length)
                return;

            Block newBlock = Block.GetNextFree(Board);

            newBlock.SetX(Tile.XSim, true);
            newBlock.SetY(Tile.YSim, true);
            // Special blocks are always placed facing Up.
            newBlock.SetDirection(BlockDirection.Up, false);
            newBlock.SetBlockDesc(specialBlockSelect.GetSelectedItem(), null);
            Board.AddBlock(newBlock, false, false);
        }
        else if (this.Mode == PaletteMode.USING_OTHER_PALETTE_ITEM)
        {
            switch (this.otherPaletteItemSelect.GetSelectedItem())
            {
                case OtherPaletteItemType.Remove:
                    if (Tile.IsWall)
                        Tile.IsWall = false;

                    if (currentBlock != null)
                        Board.Blocks.Remove(currentBlock);

                    break;
                case OtherPaletteItemType.DirectionLocked:
                    if (currentBlock != null)
                    {
                        // Direction lock and boarded-up exclude each other: toggling one always
                        // clears the other.
                        currentBlock.IsDirectionLocked = !currentBlock.IsDirectionLocked;
                        currentBlock.IsBoardedUp = false;
                    }
                    break;
                case OtherPaletteItemType.BoardedUp:
                    if (currentBlock != null)
                    {
                        currentBlock.IsBoardedUp = !currentBlock.IsBoardedUp;
                        currentBlock.IsDirectionLocked = false;
                    }
                    break;
                case OtherPaletteItemType.Wall:
                    if (currentBlock != null)
                    {
                        Board.Blocks.Remove(currentBlock);
                    }

                    // A wall replaces any block on the cell, and the tile is marked as a wall even
                    // when it was empty.
                    Tile.IsWall = true;
                    break;
            }
        }
		else if (this.Mode == PaletteMode.PLACE_ITEM)
		{
			if (currentBlock != null)
			{
				// Only an existing block can carry an item; clicking an empty cell does nothing.
				// Any earlier embedded item is replaced.
				currentBlock.EmbeddedItem = this.itemSelect.GetSelectedItem();
			}
		}
	}

	public void PlaceItemInStock(GameBoard Board)
	{
		if (Board == null)
			return;

		// Only the first five stock slots are checked. With slots [A, null, B, null, null], the
		// item goes into slot 1; when all five are filled, nothing changes.
		for (int i = 0; i < 5; ++i)
		{
			if (Board.ItemsInPalette[i] == null)
			{
				Board.ItemsInPalette[i] = this.itemSelect.GetSelectedItem();

				return;
			}
		}
	}

	/// <summary>
	/// Rebuilds the "current" preview from the dropdown selections for the active mode. NONE leaves
	/// the label as it is.
	/// </summary>
	private void UpdateCurrentPaletteItemLabel()
    {
        switch (this.Mode)
        {
            case PaletteMode.PLACE_NORMAL_BLOCK:
                BlockColor color = colorSelect.GetSelectedItem();
                BlockDirection dir = directionSelect.GetSelectedItem();
                GameImage img = color.GetImageForDirection(dir);
                if (img == null || img.Texture == null) this.currentPaletteItemLabel.SetTexture(null);
                else this.currentPaletteItemLabel.SetTexture(img.Texture);
                break;
            case PaletteMode.PLACE_SPECIAL_BLOCK:
                SpecialBlock block = SpecialBlockGroupData.SpecialBlockFloorModels[(int)this.specialBlockSelect.GetSelectedItem()];
                img = block.MainAnimator.CurrentImage;
                if (img == null || img.Texture == null) this.currentPaletteItemLabel.SetTexture(null);
                else this.currentPaletteItemLabel.SetTexture(img.Texture);
                break;
            case PaletteMode.USING_OTHER_PALETTE_ITEM:
                string str = GetStringForOtherPaletteItemType(this.otherPaletteItemSelect.GetSelectedItem());
                // Clears the texture so the label shows only the item name text.
                this.currentPaletteItemLabel.SetTexture(null);
                this.currentPaletteItemLabel.SetText(str, FontType.BlackNormal);
                break;
            case PaletteMode.PLACE_ITEM:
                
                img = this.itemSelect.GetSelectedItem().Image;
                if (img == null || img.Texture == null) this.currentPaletteItemLabel.SetTexture(null);
                else this.currentPaletteItemLabel.SetTexture(img.Texture);
                break;
        }
    }


    private static string GetStringForOtherPaletteItemType(OtherPaletteItemType item)
    {
        string str = null;
        switch (item)
        {
            case OtherPaletteItemType.DirectionLocked:
                str = Language.BoardPaletteDirectionLocked;
                break;
            case OtherPaletteItemType.BoardedUp:
                str = Language.BoardPaletteBoardedUp;
                break;
            case OtherPaletteItemType.Remove:
                str = Language.BoardPaletteRemove;
                break;
            case OtherPaletteItemType.Wall:
                str = Language.BoardPaletteWall;
                break;
        }

        // Types without a dedicated string fall back to a key built from the enum name, e.g. None
        // looks up "BoardPaletteNone".
        return str ?? Language.Current.GetValue("BoardPalette" + item);
    }
}

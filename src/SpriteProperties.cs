/*
 * A single shared editor window that edits one theme sprite's properties. Show stores the sprite
 * and a new-sprite flag and sets IsVisible. SubclassPreShow refuses to continue when no sprite is
 * set or a theme test is running; otherwise it fills the layer and image lists from the current
 * theme and copies the sprite's values into the controls. The Save button writes every control
 * back into the sprite. Back and Delete both read the Sprite and IsNewSprite fields that Show set,
 * and all three buttons close every window when they finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteProperties : AbstractZenmevelWindow
{
    /// <summary>
    /// The constructor is private, so this field holds the only instance and callers reach the
    /// window through it.
    /// </summary>
    public static SpriteProperties Instance = new SpriteProperties();
    /// <summary>
    /// The sprite under edit, assigned by Show; SubclassPreShow and Save both treat null as an
    /// error and close the window.
    /// </summary>
    GameThemeSprite Sprite = null;
    /// <summary>
    /// When true, Back removes the sprite from its layer, so cancelling the creation of a sprite
    /// does not leave it behind in the theme.
    /// </summary>
    bool IsNewSprite = false;
    ZenmevelTextbox spriteNameTextbox = null;
    ZenmevelSingleSelectDropdown<GameThemeLayer> layerSelect = null;
    ZenmevelSingleSelectDropdown<string> imageSelect = null;
    ZenmevelTextbox xPositionTextbox = null;
    ZenmevelTextbox yPositionTextbox = null;
    ZenmevelSingleSelectDropdown<SpecialSpriteType> specialSpriteTypeSelect = null;
    ZenmevelSingleSelectDropdown<ScrollingDirection> uvScrollDirectionSelect = null;
    ZenmevelTextbox uvScrollSpeedTextbox = null;
    ZenmevelToggle flipTextureXToggle = null;
    ZenmevelToggle flipTextureYToggle = null;
    ZenmevelHorizontalSlider<int> rotationSlider = null;
    ZenmevelHorizontalSlider<int> alphaSlider = null;
    ZenmevelToggle isHighPriorityLoadToggle = null;
    ZenmevelMultilineTextbox spriteKeyframingTextbox = null;
    /// <summary>
    /// A reused buffer of image names, cleared and refilled on each SubclassPreShow before it is
    /// handed to imageSelect.
    /// </summary>
    List<string> tempImageStringList = new List<string>();

    static ZenmevelSingleSelectItemDelegate<GameThemeLayer> _controlImplementation_NameGetter_1 = delegate(GameThemeLayer item) { return item.LayerName; };
    /// <summary>
    /// Looks up localized text by key, for example a value named None looks up
    /// "SpecialSpriteType_None".
    /// </summary>
    static ZenmevelSingleSelectItemDelegate<SpecialSpriteType> _controlImplementation_NameGetter_2 = delegate(SpecialSpriteType item) { return Language.Current.GetValue("SpecialSpriteType_" + item.ToString()); };
    static ZenmevelSingleSelectItemDelegate<ScrollingDirection> _controlImplementation_NameGetter_3 = delegate(ScrollingDirection item) { return Language.Current.GetValue("SD_" + item.ToString()); };
    /// <summary>
    /// Runs on mouseover of the keyframing label and adds one localized tooltip line.
    /// </summary>
    static ZenmevelControlMouseoverDelegate _controlImplementation_MouseoverDelegate_1 = delegate() { ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("SpriteKeyframing_ToolTip")); };

    SpriteProperties()
    {
    }

    /// <summary>
    /// Required control implementation
    /// </summary>
    protected override void SubclassInit()
    {
        // The order of the Add calls below sets the on-screen order; each BeginRow/EndRow pair
        // makes one row, and the fields keep the controls so PreShow and Save can reach them
        // later.
        ToolbarText = Language.Current.GetValue("EditSpriteH");
        CountsAsMainMenuWindow = false;

        // Row 1: SpriteName
        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("SpriteName"));
        spriteNameTextbox = AddTextbox(200, 26, "");
        EndRow();

        // Row 2: Layer
        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("SpriteLayer"));
        // No items are given here, because layers belong to whichever theme is current;
        // SubclassPreShow supplies them each time the window opens.
        layerSelect = AddSingleSelect(200, 26, null, null, _controlImplementation_NameGetter_1);
        EndRow();

        // Row 3: Image
        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("Image"));
        imageSelect = AddSingleSelect<string>(200, 26, null, null, null);
        EndRow();

        // Row 4: XPosition
        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("XPosition"));
        // Integer validation matters because Save converts this text with Convert.ToInt32.
        xPositionTextbox = AddTextbox(50, 26, ""); xPositionTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        EndRow();

        // Row 5: YPosition
        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("YPosition"));
        yPositionTextbox = AddTextbox(50, 26, ""); yPositionTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        EndRow();

        // Row 6: Special sprite type
        var choicesRow6 = new SpecialSpriteType[(int)SpecialSpriteType.Length];
        // Walks from None up to, but not including, the Length sentinel, storing each value at the
        // index equal to its numeric value, so the dropdown lists the members in numeric order.
        for (SpecialSpriteType type = SpecialSpriteType.None; type < SpecialSpriteType.Length; ++type) choicesRow6[(int)type] = type;
        BeginRow();
        AddLabel(150, 26, Language.Current.GetValue("SpecialSpriteType"));
        specialSpriteTypeSelect = AddSingleSelect(150, 26, choicesRow6, null, _controlImplementation_NameGetter_2);
        EndRow();

        // Row 7: UV scroll direction
        var choicesRow7 = new ScrollingDirection[(int)ScrollingDirection.Length];
        // Same pattern as row 6, for the scroll directions.
        for (ScrollingDirection type = ScrollingDirection.None; type < ScrollingDirection.Length; ++type) choicesRow7[(int)type] = type;
        BeginRow();
        AddLabel(130, 26, Language.Current.GetValue("SpriteUVScrollDirection"));
        uvScrollDirectionSelect = AddSingleSelect(150, 26, choicesRow7, null, _controlImplementation_NameGetter_3);
        EndRow();

        // Row 8: UV scroll speed
        BeginRow();
        AddLabel(130, 26, Language.Current.GetValue("SpriteUVScrollSpeed"));
        uvScrollSpeedTextbox = AddTextbox(50, 26, ""); uvScrollSpeedTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;

        EndRow();

        // Row 9: Flip texture x
        BeginRow();
        AddAutosizedOneLineLabel(Language.Current.GetValue("SpriteFlipTextureX"));
        flipTextureXToggle = AddSimpleToggle();
        EndRow();

        // Row 10: Flip texture y
        BeginRow();
        AddAutosizedOneLineLabel(Language.Current.GetValue("SpriteFlipTextureY"));
        flipTextureYToggle = AddSimpleToggle();
        EndRow();

        // Row 11: Rotation
        var rotationChoices = new int[360];
        // Fills the rotation choices with the whole values 0 through 359.
        for (int i = 0; i < rotationChoices.Length; i++) rotationChoices[i] = i;
        BeginVerticalGroupWithinRow();
        AddLabel(200, 20, Language.Current.GetValue("SpriteRotation"));
        rotationSlider = AddHorizontalSlider(300, 20, 40, rotationChoices, null);
        EndVerticalGroupWithinRow();

        // Row 12: Alpha
        var alphaChoices = new int[1001];
        // Fills the alpha choices with the whole values 0 through 1000; the selected value is
        // stored in AlphaInt as it is.
        for (int i = 0; i < alphaChoices.Length; i++) alphaChoices[i] = i;
        BeginVerticalGroupWithinRow();
        AddLabel(200, 20, Language.Current.GetValue("SpriteAlpha"));
        alphaSlider = AddHorizontalSlider(300, 20, 80, alphaChoices, null);
        EndVerticalGroupWithinRow();

        // Row 13: IsHighPriorityLoad
        BeginRow();
        AddAutosizedOneLineLabel(Language.Current.GetValue("SpriteIsHighPriorityLoad"));
        isHighPriorityLoadToggle = AddSimpleToggle();
        EndRow();

        // Row 14: buttons
        AddLabel(100, 26, "");
        BeginRow();
        AddButton(70, 26, Language.Current.GetValue("Back"), _
            =>
            {
                // Only a sprite created for this window is removed; an existing sprite stays
                // unchanged, because none of the control values were written to it.
                if (IsNewSprite)
                {
                    Sprite.Layer.Sprites.Remove(Sprite);
                }
                ZenmevelGUIManager.Instance.HideAllWindows();
            });

        AddButton(70, 26, Language.Current.GetValue("Save"), _
            =>
            {
                // Stops without writing when there is no sprite, the sprite has no layer, or its
                // layer belongs to a theme other than the current one, for example after the theme
                // changed while the window was open.
                if (Sprite == null || Sprite.Layer == null || Sprite.Layer.Theme != Game.Instance.CurrentTheme)
                {
                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("EditSpriteErrNoSprite"));
                    ZenmevelGUIManager.Instance.HideAllWindows();
                    return;
                }
                // Edits are refused while the theme is being tested, matching the same check in
                // SubclassPreShow.
                if (ThemeEditorPalette.Instance.IsTestingTheme)
                {
                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("EditSpriteErrTesting"));
                    ZenmevelGUIManager.Instance.HideAllWindows();
                    return;
                }

                Sprite.SpriteName = spriteNameTextbox.GetText();
                // The order matters: the sprite is removed from the old layer's list while
                // Sprite.Layer still points at that layer, then it is reassigned and added to the
                // new layer's list.
                if (Sprite.Layer != layerSelect.GetSelectedItem())
                {
                    Sprite.Layer.Sprites.Remove(Sprite);
                    Sprite.Layer = layerSelect.GetSelectedItem();
                    Sprite.Layer.Sprites.Add(Sprite);
                }
                // Puts back the prefix that SubclassPreShow strips, for example selecting "tree"
                // stores "Sprite_tree".
                Sprite.SetImage("Sprite_" + imageSelect.GetSelectedItem());
                // The INTEGER textboxes read empty or unparsable text as "0".
                Sprite.LocationX = (FInt)Convert.ToInt32(xPositionTextbox.GetText());
                Sprite.LocationY = (FInt)Convert.ToInt32(yPositionTextbox.GetText());
                Sprite.SpecialType = specialSpriteTypeSelect.GetSelectedItem();
                Sprite.UVScrollDirection = uvScrollDirectionSelect.GetSelectedItem();
                Sprite.UVScrollSpeedRaw = Convert.ToInt32(uvScrollSpeedTextbox.GetText());
                Sprite.FlipTextureX = flipTextureXToggle.GetIsOn();
                Sprite.FlipTextureY = flipTextureYToggle.GetIsOn();
                Sprite.Rotation = rotationSlider.GetSelectedItem();
                Sprite.AlphaInt = alphaSlider.GetSelectedItem();
                Sprite.IsHighPriorityLoad = isHighPriorityLoadToggle.GetIsOn();
                Sprite.Keyframing = spriteKeyframingTextbox.GetText();
                ZenmevelGUIManager.Instance.HideAllWindows();
            });

        AddButton(70, 26, Language.Current.GetValue("Delete"), _
            =>
        {
            // Removes the sprite from its current layer's list, new or not, and then closes all
            // windows.
            Sprite.Layer.Sprites.Remove(Sprite);
            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        EndRow();

        // The empty 20 by 50 label sits between two column breaks, making a narrow blank column
        // that separates the property rows from the keyframing box.
        EndLayoutColumnAndStartAnother();
        AddLabel(20, 50, "");
        EndLayoutColumnAndStartAnother();

        // Rest of column 2
        BeginRow();
        this.BeginVerticalGroupWithinRow();
        this.AddLabel(240, 26, Language.Current.GetValue("SpriteKeyframing")).SetMouseoverDelegate(_controlImplementation_MouseoverDelegate_1);
        spriteKeyframingTextbox = this.AddMultilineTextbox(250, 360, "");
        this.EndVerticalGroupWithinRow();
        this.EndRow();
        SetFromControls();
        CenterWindow();
    }

    /// <summary>
    /// Required control implementation
    /// </summary>
    protected override void SubclassPreShow()
    {
        // This runs before any control is filled, so a missing sprite shows an error popup and
        // closes the window instead of reading from null.
        if (Sprite == null)
        {
            GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("EditSpriteErrNoSprite"));
            ZenmevelGUIManager.Instance.HideAllWindows();
            return;
        }
        if (ThemeEditorPalette.Instance.IsTestingTheme)
        {
            GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("EditSpriteErrTesting"));
            ZenmevelGUIManager.Instance.HideAllWindows();
            return;
        }

        // The lists are rebuilt on every show, so they follow the theme that is current at that
        // moment.
        layerSelect.SetItems(Game.Instance.CurrentTheme.Layers);
        // Lists the Sprite_*.png files in the current theme's folder under the local application
        // data folder.
        string[] spriteFilenames = System.IO.Directory.GetFiles(Configuration.GetLocalApplicationDataFolder() + "Themes/" + Game.Instance.CurrentTheme.ThemeFolder + "/", "Sprite_*.png");
        tempImageStringList.Clear();
        foreach (string s in spriteFilenames)
        {
            // Takes the text after the first "Sprite_" (7 characters) and removes ".png"; for
            // example a file ending in "Sprite_tree.png" gives "tree".
            string itemToAdd = s.Substring(s.IndexOf("Sprite_") + 7).Replace(".png", "");
            tempImageStringList.Add(itemToAdd);
        }
        imageSelect.SetItems(tempImageStringList);

        spriteNameTextbox.SetText(Sprite.SpriteName);
        layerSelect.SetSelectedItem(Sprite.Layer);
        // ImageName carries the "Sprite_" prefix that Save adds, so it is stripped to match the
        // dropdown items; when ImageName is null or empty, no image is selected here.
        if (Sprite.ImageName != null && Sprite.ImageName != "") imageSelect.SetSelectedItem(Sprite.ImageName.Substring(Sprite.ImageName.IndexOf("Sprite_") + 7));
        // Positions are shown through IntValue, which matches the integer conversion in Save.
        xPositionTextbox.SetText(Sprite.LocationX.IntValue.ToString());
        yPositionTextbox.SetText(Sprite.LocationY.IntValue.ToString());
        specialSpriteTypeSelect.SetSelectedItem(Sprite.SpecialType);
        uvScrollDirectionSelect.SetSelectedItem(Sprite.UVScrollDirection);
        uvScrollSpeedTextbox.SetText(Sprite.UVScrollSpeedRaw.ToString());
        flipTextureXToggle.SetIsOn(Sprite.FlipTextureX);
        flipTextureYToggle.SetIsOn(Sprite.FlipTextureY);
        rotationSlider.SetSelectedItem(Sprite.Rotation);
        alphaSlider.SetSelectedItem(Sprite.AlphaInt);
        spriteKeyframingTextbox.SetText(Sprite.Keyframing);
        isHighPriorityLoadToggle.SetIsOn(Sprite.IsHighPriorityLoad);
    }

    /// <summary>
    /// Sets the target sprite and the flag before IsVisible, so both are in place for
    /// SubclassPreShow and for the button handlers.
    /// </summary>
    public void Show(GameThemeSprite SpriteToEdit, bool IsNewSprite)
    {
        this.Sprite = SpriteToEdit;
        this.IsNewSprite = IsNewSprite;
        this.IsVisible = true;
    }
}

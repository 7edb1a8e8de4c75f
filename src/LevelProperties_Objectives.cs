/*
 * Shows the current game board's special win and loss objectives as two lists and lets the user
 * add, edit and delete entries before writing them back to the board. SubclassPreShow loads both
 * lists from the board. Clicking a list item or an add button sets selectedObjective and one of
 * four mode flags, and ShowElementsForLevelObjective then resets the shared editor controls, lets
 * the objective fill them through ObjectiveEditorControlSet, and stacks the visible ones
 * vertically. The editor's Save copies control values into the objective, but the board changes
 * only when the main Save button replaces its lists, saves the board and calls PlayAgain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmevel.Universal;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.ExternalVis;

public class LevelProperties_Objectives : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared window instance; the constructor is private, so no other instance can be made.
    /// </summary>
    public static LevelProperties_Objectives Instance = new LevelProperties_Objectives();

    /// <summary>
    /// Each list button shows the objective's description text as its content.
    /// </summary>
    private static ZenmevelButtonSetItemToGUIContentDelegate<LevelObjective> objectivesButtonSetItemToGUIContent = (item =>
    {
        return ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.ObjectiveDescription);
    });

    /// <summary>
    /// Objective being shown in the editor. It is null while the editor is hidden, and also right
    /// after an add button is clicked, until a type is picked in the type dropdown.
    /// </summary>
    private LevelObjective selectedObjective = null;
    /// <summary>
    /// Each click handler sets at most one of these four flags. The adding flags mean
    /// selectedObjective is not yet in either list; the editing flags say which list holds it,
    /// which the delete handler relies on.
    /// </summary>
    private bool addingNewWinObjective = false;
    private bool addingNewLossObjective = false;
    private bool editingWinObjective = false;
    private bool editingLossObjective = false;

    private ZenmevelButtonSet<LevelObjective> winObjectiveButtonSet = null;
    private ZenmevelButtonSet<LevelObjective> lossObjectiveButtonSet = null;

    private ZenmevelLabel objectiveEditorLabel = null;
    private ZenmevelLabel selectedObjectiveLabel = null;
    private ZenmevelSingleSelectDropdown<LevelObjectiveType> selectedObjectiveTypeSelect = null;
    private ZenmevelLabel selectedObjectiveTypeReadonlyLabel = null;
    private ZenmevelLabel selectedObjectiveTextbox1Label = null;
    private ZenmevelTextbox selectedObjectiveTextbox1 = null;
    private ZenmevelLabel selectedObjectiveTextbox2Label = null;
    private ZenmevelTextbox selectedObjectiveTextbox2 = null;
    private ZenmevelLabel selectedObjectiveColorSelectLabel = null;
    private ZenmevelSingleSelectDropdown<BlockColor> selectedObjectiveColorSelect = null;
    private ZenmevelLabel selectedObjectiveSpecialTypeSelectLabel = null;
    private ZenmevelSingleSelectDropdown<SpecialBlockType> selectedObjectiveSpecialTypeSelect = null;
    private ZenmevelLabel selectedObjectiveSpecialGroupSelectLabel = null;
    private ZenmevelSingleSelectDropdown<SpecialBlockGroup> selectedObjectiveSpecialGroupSelect = null;
    private ZenmevelLabel selectedObjectiveBlockClearingMethodMultiSelectLabel = null;
    private ZenmevelMutiSelectToggleSet<BlockClearingMethodData> selectedObjectiveBlockClearingMethodMultiSelect = null;
    private ZenmevelToggle selectedObjectiveToggle1 = null;
    private ZenmevelToggle selectedObjectiveToggle2 = null;
    private ZenmevelToggle selectedObjectiveToggle3 = null;

    private ZenmevelButton cancelEditObjectiveButton = null;
    private ZenmevelButton saveEditObjectiveButton = null;
    private ZenmevelButton deleteObjectiveButton = null;

    /// <summary>
    /// Bundle of references to the editor controls, handed to LevelObjective so it can read and
    /// write them. Its fields are assigned near the end of SubclassInit, after the controls exist.
    /// </summary>
    private ObjectiveEditorControlSet ObjectiveEditorControlSet = new ObjectiveEditorControlSet();

    private LevelProperties_Objectives()
    {

    }

    /// <summary>
    /// Back hides every window without copying the lists to the board, so unsaved list changes are
    /// dropped the next time SubclassPreShow reloads from the board.
    /// </summary>
    private static ZenmevelButtonClickDelegate bgButtonClickDelegate = (_ =>
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
    });

    /// <summary>
    /// Dropdown text is looked up in the current language under "LOT_" followed by the enum value's
    /// name.
    /// </summary>
    private static ZenmevelSingleSelectItemDelegate<LevelObjectiveType> levelObjectiveTypeDropdownViaLanguageDelegate = (item =>
    {
        return Language.Current.GetValue("LOT_" + item);
    });

    private static ZenmevelSingleSelectItemDelegate<BlockColor> objectiveBlockColorDelegate = (item =>
    {
        return item.ColorName(ColorContext.Normal);
    });

    private static ZenmevelSingleSelectItemDelegate<SpecialBlockType> objectiveSpecialBlockTypeDelegate = (item =>
    {
        return Language.Current.GetValue("SBT_" + item);
    });

    private static ZenmevelSingleSelectItemDelegate<SpecialBlockGroup> objectiveSpecialBlockGroupDelegate = (item =>
    {
        return Language.Current.GetValue("SBG_" + item);
    });

    /// <summary>
    /// Clearing-method toggles are captioned with the method's name; the next delegate adds its
    /// tooltip line on mouseover.
    /// </summary>
    private static ZenmevelItemToGUIContentDelegate<BlockClearingMethodData> objectiveBlockClearingMethodDelegate = (item =>
    {
        return ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.Name);
    });

    private static ZenmevelItemMouseoverDelegate<BlockClearingMethodData> objectiveBlockClearingMethodTooltipDelegate = (item =>
    {
        ZenmevelGUIManager.Instance.AddToolTipLine(item.Tooltip, false, false);
    });

    /// <summary>
    /// Builds three layout columns in order: the two lists and their buttons, an empty spacer
    /// column, and the objective editor. Controls are placed in the order they are added, but
    /// ShowElementsForLevelObjective later overrides the y of the editor's field controls and
    /// buttons.
    /// </summary>
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("EditBoardH");

        this.CountsAsMainMenuWindow = false;

        // Each list gets three rows of 56, so it is 168 tall.
        int labelHeight = 56;
        int numLabels = 3;

        this.SetSize(700, 570);

        this.AddLabel(300, 26, Language.Current.GetValue("SpecialWinObjectives"));

        // Clicking a win objective opens it for editing in win mode, so Delete will remove it from
        // the win list.
        winObjectiveButtonSet = this.AddButtonSet<LevelObjective>(250, labelHeight * numLabels, labelHeight, null, (item, IsDoubleClick, IsRightClick) =>
        {
            selectedObjective = item;

            addingNewWinObjective = false;
            addingNewLossObjective = false;
            editingWinObjective = true;
            editingLossObjective = false;
            ShowElementsForLevelObjective(selectedObjective);
        }, objectivesButtonSetItemToGUIContent);

        // Adding starts with no objective and an empty type dropdown. Until a type is picked,
        // selectedObjective stays null, so the editor's Save just closes the editor.
        this.AddButton(50, 26, Language.Current.GetValue("LevelProperties_AddSpecialObjective"), _ =>
        {
            selectedObjective = null;

            addingNewWinObjective = true;
            addingNewLossObjective = false;
            editingWinObjective = false;
            editingLossObjective = false;
            ShowObjectiveEditingElements();
            selectedObjectiveTypeSelect.ClearSelectedItem();
        });

        // Empty labels in this method only add spacing.
        this.AddLabel(100, 20, "");

        this.AddLabel(300, 26, Language.Current.GetValue("SpecialLossObjectives"));

        lossObjectiveButtonSet = this.AddButtonSet<LevelObjective>(250, labelHeight * numLabels, labelHeight, null, (item, IsDoubleClick, IsRightClick) =>
        {
            selectedObjective = item;

            addingNewWinObjective = false;
            addingNewLossObjective = false;
            editingWinObjective = false;
            editingLossObjective = true;
            ShowElementsForLevelObjective(selectedObjective);
        }, objectivesButtonSetItemToGUIContent);

        this.AddButton(50, 26, Language.Current.GetValue("LevelProperties_AddSpecialObjective"), _ =>
        {
            selectedObjective = null;

            addingNewWinObjective = false;
            addingNewLossObjective = true;
            editingWinObjective = false;
            editingLossObjective = false;
            ShowObjectiveEditingElements();
            selectedObjectiveTypeSelect.ClearSelectedItem();
        });

        this.AddLabel(100, 20, "");

        this.BeginRow();
        this.AddButton(70, 26, Language.Current.GetValue("Back"), bgButtonClickDelegate);
        this.AddButton(70, 26, Language.Current.GetValue("Save"), _ => ProcessClick_Save());
        this.EndRow();

        // Ends the list column; the empty label below forms the spacer column before the editor
        // column starts.
        EndLayoutColumnAndStartAnother();
        this.AddLabel(50, 20, "");

        EndLayoutColumnAndStartAnother();
        objectiveEditorLabel = this.AddLabel(350, 26, "");

        selectedObjectiveLabel = this.AddLabel(350, 26, "");

        // The callback acts only in add mode, since the dropdown is hidden while editing. Picking
        // another type replaces the blank objective, and ShowElementsForLevelObjective clears any
        // values already entered.
        selectedObjectiveTypeSelect = this.AddSingleSelect<LevelObjectiveType>(350, 26, LevelObjective.ObjectiveTypesAvailableThroughEditor, (item =>
        {
            if (addingNewWinObjective || addingNewLossObjective)
            {
                selectedObjective = LevelObjective.CreateBlankObjective(item);
                ShowElementsForLevelObjective(selectedObjective);
            }
        }), levelObjectiveTypeDropdownViaLanguageDelegate);

        // Read-only type line shown instead of the dropdown when editing. Its bottom edge is where
        // the vertical restacking of field controls starts, whether or not it is visible.
        selectedObjectiveTypeReadonlyLabel = this.AddLabel(350, 52, "");

        selectedObjectiveTextbox1Label = this.AddLabel(250, 26, "");
        selectedObjectiveTextbox1 = this.AddTextbox(250, 26, "");
        // Both number fields accept integer input only.
        selectedObjectiveTextbox1.ValidationType = ZenmevelTextboxValidationType.INTEGER;

        selectedObjectiveTextbox2Label = this.AddLabel(250, 26, "");
        selectedObjectiveTextbox2 = this.AddTextbox(250, 26, "");
        selectedObjectiveTextbox2.ValidationType = ZenmevelTextboxValidationType.INTEGER;

        selectedObjectiveColorSelectLabel = this.AddLabel(250, 26, "");
        selectedObjectiveColorSelect = this.AddSingleSelect<BlockColor>(250, 26,
            BlockColor.AllColors, null, objectiveBlockColorDelegate);
        // Makes sure the color dropdown has a selection from the start.
        selectedObjectiveColorSelect.SetSelectionToFirstItemIfCurrentlyNull();

        // Each enum value v is stored at index v - 1. The loop stops before 50, so the last value
        // stored is 49, at index 48, the final slot of the 49-entry array.
        SpecialBlockType[] specialBlockTypesToUseAtAll = new SpecialBlockType[49];
        for (SpecialBlockType special = SpecialBlockType.Glass; (int)special < 50; special++)
        {
            specialBlockTypesToUseAtAll[(int)special - 1] = special;
        }
        
        selectedObjectiveSpecialTypeSelectLabel = this.AddLabel(250, 26, "");
        selectedObjectiveSpecialTypeSelect = this.AddSingleSelect<SpecialBlockType>(250, 26,
            specialBlockTypesToUseAtAll, null, objectiveSpecialBlockTypeDelegate);
        selectedObjectiveSpecialTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();

        List<SpecialBlockGroup> groups = new List<SpecialBlockGroup>();
        // Groups with zero or one special type are skipped, so the dropdown offers only groups
        // covering several types, in the dictionary's enumeration order.
        foreach (SpecialBlockGroupData group in SpecialBlockGroupData.Dictionary.Values)
        {
            if (group.SpecialTypes.Count <= 1)
                continue;

            groups.Add(group.Type);
        }

        selectedObjectiveSpecialGroupSelectLabel = this.AddLabel(250, 26, "");
        selectedObjectiveSpecialGroupSelect = this.AddSingleSelect<SpecialBlockGroup>(250, 26,
            groups, null, objectiveSpecialBlockGroupDelegate);
        selectedObjectiveSpecialGroupSelect.SetSelectionToFirstItemIfCurrentlyNull();

        selectedObjectiveBlockClearingMethodMultiSelectLabel = this.AddLabel(250, 26, "");
        // Height is 20 per eligible clearing method, so for example five methods give a 100-high
        // toggle set.
        selectedObjectiveBlockClearingMethodMultiSelect = this.AddZenmevelMultiSelectToggleSet<BlockClearingMethodData>(250, BlockClearingMethodData.EligibleForObjectivesDataList.Count * 20, 20,
            BlockClearingMethodData.EligibleForObjectivesDataList, null, objectiveBlockClearingMethodDelegate, objectiveBlockClearingMethodTooltipDelegate);
        selectedObjectiveBlockClearingMethodMultiSelect.ClearSelection();

        // Captions start empty; the objective sets their text and visibility through the control
        // set.
        selectedObjectiveToggle1 = this.AddToggle(250, 20, "", null);
        selectedObjectiveToggle2 = this.AddToggle(250, 20, "", null);
        selectedObjectiveToggle3 = this.AddToggle(250, 20, "", null);

        // The control set holds the same control instances this window shows, so whatever the
        // objective writes or reads goes straight to the visible editor.
        this.ObjectiveEditorControlSet.Textbox1 = this.selectedObjectiveTextbox1;
        this.ObjectiveEditorControlSet.Textbox1Label = this.selectedObjectiveTextbox1Label;

        this.ObjectiveEditorControlSet.Textbox2 = this.selectedObjectiveTextbox2;
        this.ObjectiveEditorControlSet.Textbox2Label = this.selectedObjectiveTextbox2Label;

        this.ObjectiveEditorControlSet.ColorSelect = this.selectedObjectiveColorSelect;
        this.ObjectiveEditorControlSet.ColorSelectLabel = this.selectedObjectiveColorSelectLabel;

        this.ObjectiveEditorControlSet.SpecialTypeSelect = this.selectedObjectiveSpecialTypeSelect;
        this.ObjectiveEditorControlSet.SpecialTypeSelectLabel = this.selectedObjectiveSpecialTypeSelectLabel;

        this.ObjectiveEditorControlSet.SpecialGroupSelect = this.selectedObjectiveSpecialGroupSelect;
        this.ObjectiveEditorControlSet.SpecialGroupSelectLabel = this.selectedObjectiveSpecialGroupSelectLabel;

        this.ObjectiveEditorControlSet.BlockClearingMethodMultiSelect = this.selectedObjectiveBlockClearingMethodMultiSelect;
        this.ObjectiveEditorControlSet.BlockClearingMethodMultiSelectLabel = this.selectedObjectiveBlockClearingMethodMultiSelectLabel;

        this.ObjectiveEditorControlSet.Toggle1 = this.selectedObjectiveToggle1;
        this.ObjectiveEditorControlSet.Toggle2 = this.selectedObjectiveToggle2;
        this.ObjectiveEditorControlSet.Toggle3 = this.selectedObjectiveToggle3;

        this.BeginRow();
        // Cancel discards the editor values. A new objective is never added to a list, and an
        // edited one keeps its earlier values, because values are copied into it only on the
        // editor's Save.
        cancelEditObjectiveButton = this.AddButton(70, 26, Language.Current.GetValue("EditObjective_Cancel"), _ =>
        {
            selectedObjective = null;

            addingNewWinObjective = false;
            addingNewLossObjective = false;
            editingWinObjective = false;
            editingLossObjective = false;
            HideObjectiveEditingElements();
        });
        // A new objective is added to its list first and then filled from the controls. An edited
        // objective is already in its list and is only refilled. When a type was never picked,
        // selectedObjective is null and nothing is added.
        saveEditObjectiveButton = this.AddButton(140, 26, Language.Current.GetValue("EditObjective_Save"), _ =>
        {
            if (selectedObjective != null)
            {
                if (addingNewWinObjective)
                    winObjectiveButtonSet.AddItem(selectedObjective);
                else if (addingNewLossObjective)
                    lossObjectiveButtonSet.AddItem(selectedObjective);

                selectedObjective.PopulateStateFromControlSet(this.ObjectiveEditorControlSet);
            }

            selectedObjective = null;

            addingNewWinObjective = false;
            addingNewLossObjective = false;
            editingWinObjective = false;
            editingLossObjective = false;
            HideObjectiveEditingElements();
        });
        this.EndRow();
        this.AddLabel(50, 26, "");
        // Removal happens only in edit mode, from whichever list the editing flag names. In any
        // other state this behaves like Cancel, and the button is hidden while adding anyway.
        deleteObjectiveButton = this.AddButton(155, 26, Language.Current.GetValue("EditObjective_Delete"), _ =>
        {
            if (selectedObjective != null && (!addingNewWinObjective && !addingNewLossObjective) && (editingWinObjective || editingLossObjective))
            {
                if (editingWinObjective)
                    winObjectiveButtonSet.RemoveItem(selectedObjective);
                else
                    lossObjectiveButtonSet.RemoveItem(selectedObjective);
            }

            selectedObjective = null;

            addingNewWinObjective = false;
            addingNewLossObjective = false;
            editingWinObjective = false;
            editingLossObjective = false;
            HideObjectiveEditingElements();
        });


        this.CenterWindow();
    }

    /// <summary>
    /// Reloads both lists from the board each time the window is shown, discarding list changes
    /// that were not saved, and hides the editor. Without a board it returns early and the lists
    /// keep their previous contents.
    /// </summary>
    protected override void SubclassPreShow()
    {
        if (Game.Instance.CurrentGameBoard == null)
        {
            return;
        }

        winObjectiveButtonSet.SetItems(Game.Instance.CurrentGameBoard.SpecialWinObjective.GetObjectives());
        lossObjectiveButtonSet.SetItems(Game.Instance.CurrentGameBoard.SpecialLossObjective.GetObjectives());
        selectedObjective = null;
        addingNewWinObjective = false;
        addingNewLossObjective = false;
        HideObjectiveEditingElements();
    }

    /// <summary>
    /// Replaces the board's win and loss objectives with the current list contents, clearing first
    /// so entries are not duplicated. Values still open in the editor and not saved there are not
    /// included.
    /// </summary>
    private void ProcessClick_Save()
    {
        if (Game.Instance.CurrentGameBoard == null)
            return;

        Game.Instance.CurrentGameBoard.SpecialWinObjective.ClearObjectives();
        Game.Instance.CurrentGameBoard.SpecialWinObjective.AddObjectives(winObjectiveButtonSet.GetItems());

        Game.Instance.CurrentGameBoard.SpecialLossObjective.ClearObjectives();
        Game.Instance.CurrentGameBoard.SpecialLossObjective.AddObjectives(lossObjectiveButtonSet.GetItems());

        Game.Instance.CurrentGameBoard.Save(false);
        Game.Instance.PlayAgain(Game.Instance.GameMode);
        ZenmevelGUIManager.Instance.HideAllWindows();
    }

    /// <summary>
    /// Hides every editor control, including the cancel, save and delete buttons.
    /// </summary>
    private void HideObjectiveEditingElements()
    {
        objectiveEditorLabel.IsVisible = false;

        selectedObjectiveLabel.IsVisible = false;
        selectedObjectiveTypeReadonlyLabel.IsVisible = false;
        selectedObjectiveTypeSelect.IsVisible = false;
        selectedObjectiveTextbox1.IsVisible = false;
        selectedObjectiveTextbox1Label.IsVisible = false;
        selectedObjectiveTextbox2.IsVisible = false;
        selectedObjectiveTextbox2Label.IsVisible = false;
        selectedObjectiveColorSelect.IsVisible = false;
        selectedObjectiveColorSelectLabel.IsVisible = false;
        selectedObjectiveSpecialTypeSelect.IsVisible = false;
        selectedObjectiveSpecialTypeSelectLabel.IsVisible = false;
        selectedObjectiveSpecialGroupSelect.IsVisible = false;
        selectedObjectiveSpecialGroupSelectLabel.IsVisible = false;
        selectedObjectiveBlockClearingMethodMultiSelect.IsVisible = false;
        selectedObjectiveBlockClearingMethodMultiSelectLabel.IsVisible = false;
        selectedObjectiveToggle1.IsVisible = false;
        selectedObjectiveToggle2.IsVisible = false;
        selectedObjectiveToggle3.IsVisible = false;

        cancelEditObjectiveButton.IsVisible = false;
        saveEditObjectiveButton.IsVisible = false;
        deleteObjectiveButton.IsVisible = false;
    }

    /// <summary>
    /// Shows the header and the cancel and save buttons, then sets the header text for the mode.
    /// Adding shows the type dropdown and hides the description, read-only type and Delete. Editing
    /// reads selectedObjective, so it must not be null, and shows its description and type
    /// read-only with Delete.
    /// </summary>
    private void ShowObjectiveEditingElements()
    {
        objectiveEditorLabel.IsVisible = true;
        cancelEditObjectiveButton.IsVisible = true;
        saveEditObjectiveButton.IsVisible = true;
        if (addingNewWinObjective || addingNewLossObjective)
        {
            if (addingNewWinObjective)
                objectiveEditorLabel.SetText(Language.Current.GetValue("LevelProperties_AddingWinCondition"), FontType.BlackSmall);
            else
                objectiveEditorLabel.SetText(Language.Current.GetValue("LevelProperties_AddingLossCondition"), FontType.BlackSmall);

            selectedObjectiveLabel.IsVisible = false;
            selectedObjectiveTypeSelect.IsVisible = true;
            selectedObjectiveTypeReadonlyLabel.IsVisible = false;

            deleteObjectiveButton.IsVisible = false;
        }
        else
        {
            objectiveEditorLabel.SetText(Language.Current.GetValue("LevelProperties_EditingCondition"), FontType.BlackSmall);

            selectedObjectiveTypeReadonlyLabel.SetText(Language.Current.GetValue("LevelProperties_ObjectiveType") + ": " + Language.Current.GetValue("LOT_" + selectedObjective.ObjectiveType), FontType.BlackSmall);

            UpdateSelectedObjectiveLabel();

            selectedObjectiveLabel.IsVisible = true;
            selectedObjectiveTypeSelect.IsVisible = false;
            selectedObjectiveTypeReadonlyLabel.IsVisible = true;

            deleteObjectiveButton.IsVisible = true;
        }
    }

    /// <summary>
    /// The order here sets the top-to-bottom order used when ShowElementsForLevelObjective restacks
    /// the visible field controls.
    /// </summary>
    private IEnumerable<AbstractZenmevelControl> ControlsForAutoYReadjustment
    {
        get
        {
            yield return this.selectedObjectiveTextbox1Label;

            yield return this.selectedObjectiveTextbox1;

            yield return this.selectedObjectiveTextbox2Label;

            yield return this.selectedObjectiveTextbox2;

            yield return this.selectedObjectiveColorSelectLabel;

            yield return this.selectedObjectiveColorSelect;

            yield return this.selectedObjectiveSpecialTypeSelectLabel;

            yield return this.selectedObjectiveSpecialTypeSelect;

            yield return this.selectedObjectiveSpecialGroupSelectLabel;

            yield return this.selectedObjectiveSpecialGroupSelect;

            yield return this.selectedObjectiveBlockClearingMethodMultiSelectLabel;

            yield return this.selectedObjectiveBlockClearingMethodMultiSelect;

            yield return selectedObjectiveToggle1;
            yield return selectedObjectiveToggle2;
            yield return selectedObjectiveToggle3;
        }
    }

    /// <summary>
    /// Resets every field control to hidden and empty, with dropdowns back on their first item and
    /// toggles off. It then lets the objective show and fill the controls it needs and stacks the
    /// visible ones 4 apart below the read-only type label. For example, with that label's bottom
    /// at 100, the first visible control goes at 104; if it is 26 tall, the next goes at 134.
    /// </summary>
    private void ShowElementsForLevelObjective(LevelObjective objective)
    {
        ShowObjectiveEditingElements();

        selectedObjectiveTextbox1.IsVisible = false;
        selectedObjectiveTextbox1.SetText("");
        selectedObjectiveTextbox1Label.IsVisible = false;
        selectedObjectiveTextbox1Label.SetText("", FontType.BlackSmall);
        selectedObjectiveTextbox2.IsVisible = false;
        selectedObjectiveTextbox2.SetText("");
        selectedObjectiveTextbox2Label.IsVisible = false;
        selectedObjectiveTextbox2Label.SetText("", FontType.BlackSmall);
        selectedObjectiveColorSelect.IsVisible = false;
        // Clearing before selecting the first item stops a dropdown from keeping the previous
        // objective's choice.
        selectedObjectiveColorSelect.ClearSelectedItem();
        selectedObjectiveColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        selectedObjectiveColorSelectLabel.IsVisible = false;
        selectedObjectiveColorSelectLabel.SetText("", FontType.BlackSmall);
        selectedObjectiveSpecialTypeSelect.IsVisible = false;
        selectedObjectiveSpecialTypeSelect.ClearSelectedItem();
        selectedObjectiveSpecialTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        selectedObjectiveSpecialTypeSelectLabel.IsVisible = false;
        selectedObjectiveSpecialTypeSelectLabel.SetText("", FontType.BlackSmall);
        selectedObjectiveSpecialGroupSelect.IsVisible = false;
        selectedObjectiveSpecialGroupSelect.ClearSelectedItem();
        selectedObjectiveSpecialGroupSelect.SetSelectionToFirstItemIfCurrentlyNull();
        selectedObjectiveSpecialGroupSelectLabel.IsVisible = false;
        selectedObjectiveSpecialGroupSelectLabel.SetText("", FontType.BlackSmall);
        selectedObjectiveBlockClearingMethodMultiSelect.IsVisible = false;
        selectedObjectiveBlockClearingMethodMultiSelect.ClearSelection();
        selectedObjectiveBlockClearingMethodMultiSelectLabel.IsVisible = false;
        selectedObjectiveBlockClearingMethodMultiSelectLabel.SetText("", FontType.BlackSmall);
        selectedObjectiveToggle1.IsVisible = false;
        selectedObjectiveToggle1.SetIsOn(false);
        selectedObjectiveToggle2.IsVisible = false;
        selectedObjectiveToggle2.SetIsOn(false);
        selectedObjectiveToggle3.IsVisible = false;
        selectedObjectiveToggle3.SetIsOn(false);

        // Runs after the reset, so only controls this objective makes visible take part in the
        // layout below.
        objective.PopulateControlSetFromState(this.ObjectiveEditorControlSet);

        float yOffset = 4;
        float highestYPlus4 = this.selectedObjectiveTypeReadonlyLabel.childBounds.yMax + yOffset;
        foreach (AbstractZenmevelControl control in ControlsForAutoYReadjustment)
        {
            if (!control.IsVisible)
                continue;

            // Labels are resized to their text first, so their height, and thus the next control's
            // y, matches the text just set.
            if (control is ZenmevelLabel)
            {
                ZenmevelLabel label = (ZenmevelLabel)control;
                ZenmevelSize size = label.GetTextSize();
                label.childBounds.width = size.Width;
                label.childBounds.height = size.Height;
            }

            control.childBounds.y = highestYPlus4;
            highestYPlus4 = control.childBounds.yMax + yOffset;
        }

        // Cancel and Save go on the row right after the last visible control.
        cancelEditObjectiveButton.childBounds.y = highestYPlus4;
        saveEditObjectiveButton.childBounds.y = highestYPlus4;
        // Delete is centered between the cancel and save x positions, for example (400 + 474) / 2
        // = 437, and sits 4 below the save button.
        deleteObjectiveButton.childBounds.x = (cancelEditObjectiveButton.childBounds.x + saveEditObjectiveButton.childBounds.x) / 2;
        deleteObjectiveButton.childBounds.y = saveEditObjectiveButton.childBounds.yMax + yOffset;
    }

    /// <summary>
    /// Requires a non-null selectedObjective; it is called only from the editing branch of
    /// ShowObjectiveEditingElements.
    /// </summary>
    private void UpdateSelectedObjectiveLabel()
    {
        selectedObjectiveLabel.SetText(selectedObjective.ObjectiveDescription, FontType.BlackSmall);
    }
}
/// <summary>
/// Plain holder of references to the objective editor's controls, so LevelObjective can fill them
/// from its state or read them back. Every field stays null until the window assigns it during
/// SubclassInit.
/// </summary>
public class ObjectiveEditorControlSet
{
    public ZenmevelTextbox Textbox1 = null;
    public ZenmevelLabel Textbox1Label = null;

    public ZenmevelTextbox Textbox2 = null;
    public ZenmevelLabel Textbox2Label = null;

    public ZenmevelSingleSelectDropdown<BlockColor> ColorSelect = null;
    public ZenmevelLabel ColorSelectLabel = null;

    public ZenmevelSingleSelectDropdown<SpecialBlockType> SpecialTypeSelect = null;
    public ZenmevelLabel SpecialTypeSelectLabel = null;

    public ZenmevelSingleSelectDropdown<SpecialBlockGroup> SpecialGroupSelect = null;
    public ZenmevelLabel SpecialGroupSelectLabel = null;

    public ZenmevelMutiSelectToggleSet<BlockClearingMethodData> BlockClearingMethodMultiSelect = null;
    public ZenmevelLabel BlockClearingMethodMultiSelectLabel = null;

    public ZenmevelToggle Toggle1 = null;
    public ZenmevelToggle Toggle2 = null;
    public ZenmevelToggle Toggle3 = null;
}

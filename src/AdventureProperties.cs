/*
 * Edits the current adventure's map node order and level set in a singleton window, working on a
 * copy of the node list so nothing changes until Save. SubclassInit builds the controls once.
 * SubclassPreShow refills the working list, the node buttons and the level set dropdown from the
 * adventure each time the window opens. Save replaces the adventure's MapNodes with the working
 * list and applies the selected level set, while Back only hides windows and drops the edits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdventureProperties : AbstractZenmevelWindow
{
    public static AdventureProperties Instance = new AdventureProperties();

    private ZenmevelButtonSet<AdventureMapNode> nodeButtonSet = null;
    private ZenmevelSingleSelectDropdown<GameLevelSet> levelSetSelect = null;

    private AdventureMapNode lastClickedNode = null;
    private List<AdventureMapNode> temporaryNodeList = new List<AdventureMapNode>();

    private AdventureProperties() { }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("AdventurePropertiesH");
        this.CountsAsMainMenuWindow = false;

        this.BeginRow();
        this.AddLabel(70, 26, Language.Current.GetValue("AdventurePropertiesFolder"));
        this.AddLabel(200, 26, Game.Instance.CurrentAdventure.AdventureTitle);
        this.EndRow();

        this.AddLabel(100, 26, Language.Current.GetValue("AdventurePropertiesLevelSet"));
        this.levelSetSelect = this.AddSingleSelect<GameLevelSet>(150, 26, null, null, item => item.LevelSetFolder);
        this.levelSetSelect.AutoSizesToItems = true;

        this.AddLabel(100, 26, Language.Current.GetValue("AdventurePropertiesNodes"));
        this.nodeButtonSet = this.AddButtonSet<AdventureMapNode>(150, 260, 26, null, (clickedItem, IsDoubleClick, IsRightClick) =>
        {
            if (clickedItem == null)
                return;

            // Reordering takes two clicks: the first marks a node (its caption gains a leading
            // "*"), clicking it again unmarks it, and clicking a different node swaps the two.
            // With [A, B, C], clicking A then C gives [C, B, A].
            if (this.lastClickedNode == null)
                this.lastClickedNode = clickedItem;
            else if (this.lastClickedNode == clickedItem)
                this.lastClickedNode = null;
            else
            {
                int firstLoc = this.temporaryNodeList.IndexOf(this.lastClickedNode);
                int secondLoc = this.temporaryNodeList.IndexOf(clickedItem);
                this.temporaryNodeList[firstLoc] = clickedItem;
                this.temporaryNodeList[secondLoc] = this.lastClickedNode;
                this.lastClickedNode = null;
                // Rebuilds the buttons so they show the new order and lose the "*" marker.
                this.nodeButtonSet.SetItems(this.temporaryNodeList);
            }
        }, item => ZenmevelGUIManager.Instance.GetNextFreeGUIContent((this.lastClickedNode == item ? "*" : "") + item.Title));

        this.BeginRow();
        this.AddButton(70, 26, Language.Current.GetValue("Back"), _ => ZenmevelGUIManager.Instance.HideAllWindows());
        this.AddButton(70, 26, Language.Current.GetValue("Save"), _ =>
        {
            Game.Instance.CurrentAdventure.MapNodes.Clear();
            Game.Instance.CurrentAdventure.MapNodes.AddRange(this.temporaryNodeList);
            Game.Instance.CurrentAdventure.SetLevelSet(this.levelSetSelect.GetSelectedItem(), true);
            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        this.EndRow();

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // Copies the nodes into a separate list so reordering never touches MapNodes until Save;
        // the pending mark is cleared too.
        this.temporaryNodeList.Clear();
        this.temporaryNodeList.AddRange(Game.Instance.CurrentAdventure.MapNodes);
        this.lastClickedNode = null;
        this.nodeButtonSet.SetItems(this.temporaryNodeList);
        GameLevelSet.ResetLevelSetList();
        this.levelSetSelect.SetItems(GameLevelSet.LevelSetListFull);
        this.levelSetSelect.SetSelectedItem(Game.Instance.CurrentAdventure.LevelSet);
    }
}

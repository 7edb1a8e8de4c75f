/*
 * An editor window for one adventure map node. SubclassInit builds the controls once: title, X/Y
 * position, marker set, two toggles and the Back/Save/Delete buttons in the first column, then one
 * level dropdown per variation type and a scene dropdown in the second. Show stores the node and
 * its new-node flag, then makes the window visible. SubclassPreShow copies the node's fields into
 * the controls and refreshes their item lists. Save writes the controls back into the node. Node
 * must be set through Show before the window appears, because SubclassPreShow and Save read it
 * without a null check.
 */
using System;

public class AdventureMapNodeProperties : AbstractZenmevelWindow
{
    /// <summary>
    /// The private constructor keeps other code from creating instances, so this static field is
    /// the single editor window.
    /// </summary>
    public static AdventureMapNodeProperties Instance = new AdventureMapNodeProperties();
    

    private AdventureMapNodeProperties()
        : base()
    {
    }

    /// <summary>
    /// The node being edited, assigned only by Show; the buttons change or remove this object
    /// directly.
    /// </summary>
    private AdventureMapNode Node = null;
    /// <summary>
    /// When true, the node was added to the adventure before the editor opened, so Back removes it
    /// rather than leaving an unsaved node on the map.
    /// </summary>
    private bool IsNewNode = false;

    private ZenmevelTextbox nodeTitleTextbox = null;
    private ZenmevelTextbox nodeXTextbox = null;
    private ZenmevelTextbox nodeYTextbox = null;
    private ZenmevelSingleSelectDropdown<int> markerSetSelect = null;
    private ZenmevelToggle requiresClickToAppearToggle = null;
    private ZenmevelToggle showSceneImmediatelyToggle = null;

    private ZenmevelSingleSelectDropdown<string>[] levelSelects = null;
    private ZenmevelSingleSelectDropdown<string> sceneSelect = null;
    /// <summary>
    /// A reused list of marker set IDs, cleared and refilled each time the window is shown.
    /// </summary>
    private System.Collections.Generic.List<int> temporaryMarkerSetIDList = new System.Collections.Generic.List<int>();

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("AdventureMapNodePropertiesH");

        BeginRow();

        AddLabel(100, 26, Language.Current.GetValue("AdventureMapNodePropertiesTitle"));
        nodeTitleTextbox = AddTextbox(300, 26, "");

        EndRow();

        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("XPosition"));
        nodeXTextbox = AddTextbox(50, 26, "");
        nodeXTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        EndRow();
        BeginRow();
        AddLabel(100, 26, Language.Current.GetValue("YPosition"));
        nodeYTextbox = AddTextbox(50, 26, "");
        nodeYTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        EndRow();

        AddLabel(100, 26, Language.Current.GetValue("AdventureMapNodePropertiesMarkerSet"));

        // Each marker set ID is displayed as the texture of its REVEALED_BUT_NOT_COMPLETED
        // animator's current image; a missing set, image or texture yields an empty string.
        markerSetSelect = AddSingleSelect<int>(64, 64, null, null, delegate(int item)
        {
            GameImageAnimator[] anims = Game.Instance.CurrentAdventure.GetMarkerImageSet(item);
            if (anims != null)
            {
                GameImage currentImage = anims[(int)AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED].CurrentImage;
                if (currentImage != null)
                {
                    if (currentImage.Texture == null)
                        return "";
                    return currentImage.Texture;
                }
            }
            return "";
        });
        markerSetSelect.AutoSizesToItems = true;

        BeginRow();
        AddLabel(200, 26, Language.Current.GetValue("AdventureMapNodePropertiesHidden"));
        requiresClickToAppearToggle = AddSimpleToggle(null);
        EndRow();

        BeginRow();
        AddLabel(200, 26, Language.Current.GetValue("AdventureMapNodePropertiesShowSceneImmediately"));
        showSceneImmediatelyToggle = AddSimpleToggle(null);
        EndRow();

        AddLabel(100, 26, "");
        BeginRow();
        // Back discards edits because nothing is copied from the controls, and it deletes the node
        // only when it was created for this edit.
        AddButton(70, 26, Language.Current.GetValue("Back"), delegate
        {
            if (IsNewNode)
                Game.Instance.CurrentAdventure.MapNodes.Remove(Node);

            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        AddButton(70, 26, Language.Current.GetValue("Save"), delegate
        {
            Node.Title = nodeTitleTextbox.GetText();
            // The position textboxes are validated as integers, and their text is converted
            // directly.
            Node.MapLocation = ZenmevelPoint.Create(Convert.ToInt32(nodeXTextbox.GetText()), Convert.ToInt32(nodeYTextbox.GetText()));
            Node.MarkerImageSetID = markerSetSelect.GetSelectedItem();
            // Stores each variation's dropdown selection, which may be null if nothing is chosen.
            for (AdventureMapNodeLevelVariationType variationType = AdventureMapNodeLevelVariationType.NO_VARIATION; variationType < AdventureMapNodeLevelVariationType.Length; variationType++)
            {
                string levelName = levelSelects[(int)variationType].GetSelectedItem();
                Node.SetVariationLevel(variationType, levelName);
                Node.RequiresClickToAppear = requiresClickToAppearToggle.GetIsOn();
            }
            Node.ShowSceneImmediately = showSceneImmediatelyToggle.GetIsOn();
            // A scene cleared with the dropdown's clearing button reads as null and is stored as
            // null, meaning no scene is unlocked.
            if (sceneSelect.GetSelectedItem() != null)
                Node.NameOfSceneUnlockedWithThisNode = sceneSelect.GetSelectedItem();
            else Node.NameOfSceneUnlockedWithThisNode = null;

            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        // Delete removes the node whether it is new or existing.
        AddButton(70, 26, Language.Current.GetValue("Delete"), delegate
        {
            Game.Instance.CurrentAdventure.MapNodes.Remove(Node);

            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        EndRow();

        // Every control added after this point goes into the second column.
        EndLayoutColumnAndStartAnother();

        // One dropdown per variation type, indexed by the enum cast to int. Save and
        // SubclassPreShow both rely on Length matching this length.
        levelSelects = new ZenmevelSingleSelectDropdown<string>[(int)AdventureMapNodeLevelVariationType.Length];

        AddLabel(100, 26, Language.Current.GetValue("AdventureMapNodePropertiesLevels"));
        for (AdventureMapNodeLevelVariationType variationType = AdventureMapNodeLevelVariationType.NO_VARIATION; variationType < AdventureMapNodeLevelVariationType.Length; variationType++)
        {
            BeginRow();
            // The label key is built from the enum name, for example "LVT_NO_VARIATION".
            AddLabel(100, 26, Language.Current.GetValue("LVT_" + variationType.ToString()));
            levelSelects[(int)variationType] = AddSingleSelect<string>(250, 26, null, null, null);
            levelSelects[(int)variationType].AutoSizesToItems = true;
            EndRow();
        }

        AddLabel(100, 26, "");

        AddLabel(100, 26, Language.Current.GetValue("Scene"));

        // Scene names are shown as they are, and the clearing button lets the user select no
        // scene.
        sceneSelect = AddSingleSelect<string>(200, 26, Scene.ListOfNames, null, delegate(string Item)
        {
            return Item;
        });
        sceneSelect.IncludeClearingButtonInDropdown = true;

        SetFromControls();

        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        nodeTitleTextbox.SetText(Node.Title);

            nodeXTextbox.SetText(Node.MapLocation.X.ToString());
            nodeYTextbox.SetText(Node.MapLocation.Y.ToString());
        temporaryMarkerSetIDList.Clear();
        // Marker set IDs start at 1, so three sets offer 1, 2 and 3, and 0 is never listed.
        for (int i = 0; i < Game.Instance.CurrentAdventure.MarkerImageSets.Count; i++)
            temporaryMarkerSetIDList.Add(i + 1);
        markerSetSelect.SetItems(temporaryMarkerSetIDList);
        markerSetSelect.SetSelectedItem(Node.MarkerImageSetID);
        requiresClickToAppearToggle.SetIsOn(Node.RequiresClickToAppear);
        showSceneImmediatelyToggle.SetIsOn(Node.ShowSceneImmediately);

        GameLevelSet levelSet = Game.Instance.CurrentAdventure.LevelSet;
        
        // The level lists are refreshed only when the adventure has a level set; ResetLevels runs
        // before levelFileNamesAll is read.
        if (levelSet != null)
        {
            levelSet.ResetLevels();

            foreach (ZenmevelSingleSelectDropdown<string> dropdown in levelSelects)
                dropdown.SetItems(levelSet.levelFileNamesAll);
        }

        for (AdventureMapNodeLevelVariationType variationType = AdventureMapNodeLevelVariationType.NO_VARIATION; variationType < AdventureMapNodeLevelVariationType.Length; variationType++)
        {
            string levelName = Node.GetVariationLevel(variationType);
            levelSelects[(int)variationType].SetSelectedItem(levelName);
        }

        // A scene name that is null or missing from Scene.Dictionary clears the selection, so a
        // stale name is never shown as selected.
        if (Node.NameOfSceneUnlockedWithThisNode == null || !Scene.Dictionary.ContainsKey(Node.NameOfSceneUnlockedWithThisNode))
            sceneSelect.ClearSelectedItem();
        else
        {
            sceneSelect.SetSelectedItem(Node.NameOfSceneUnlockedWithThisNode);
        }
    }

    /// <summary>
    /// The caller passes IsNewNode as true only for a node it has just added, since Back relies on
    /// that flag to remove it.
    /// </summary>
    public void Show(AdventureMapNode NodeToEdit, bool IsNewNode)
    {
        Node = NodeToEdit;
        this.IsNewNode = IsNewNode;
        IsVisible = true;
    }
}

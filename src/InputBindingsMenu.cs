/*
 * Shows the player's input bindings in a singleton window with four tabs, each mapped to an
 * InputVisibleContext whose binding list is paged fifteen rows at a time. SubclassInit builds the
 * tab buttons and the paging controls. It also builds a fixed pool of line-item rows that is
 * reused for every page, and a dropdown for loading saved binding sets. Switching tab points
 * keyBindsCurrentlyBeingWorkedWith at that context's list and recomputes the page count. Each page
 * change then refills the pooled rows from that list and hides rows past its end. A row's edit
 * button opens a separate editor and sets SkipReinitializationOnNextPreShow, so the next show only
 * refreshes the page instead of resetting the tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmevel.Universal;
using System.IO;

public class InputBindingsMenu : AbstractZenmevelWindow {
	/// <summary>
	/// Rows per page, and also the size of the row pool built once in SubclassInit, so changing it
	/// changes both.
	/// </summary>
	private const int MAX_BINDINGS_PER_PAGE = 15;
	private const InputBindingsMenu.InputBindingsWindowTab DefaultTab = InputBindingsMenu.InputBindingsWindowTab.InGameBasics;

	#region Event Handling
	/// <summary>
	/// Private, so the window exists only through the static Instance; dragging is off, and
	/// SubclassPreRender recenters the window every frame.
	/// </summary>
	private InputBindingsMenu() { 
		this.AllowsDragging = false;
		this.SuppressesGameHUD = true;
	} 
	public static InputBindingsMenu Instance = new InputBindingsMenu();

	protected override void SubclassReinitializeForNewGame() { }

    /// <summary>
    /// When set, Close only hides this window instead of reopening the settings menu, and it clears
    /// the flag so it applies to one close only.
    /// </summary>
    public bool WasNotOpenedFromSettingsThisTime = false;

    /// <summary>
    /// Set by a row's edit button; the next SubclassPreShow clears it and only redraws the current
    /// page, keeping tab and page instead of returning to the first tab and rereading saved sets.
    /// </summary>
    public bool SkipReinitializationOnNextPreShow = false;
	#endregion Event Handling

	#region Layout
	#region Layout Data

	/// <summary>
	/// Values double as indexes into tabButtons; Length is a count, not a tab, and the init loop
	/// stops before it.
	/// </summary>
	private enum InputBindingsWindowTab {
		InGameBasics = 0,
		InGameSolarMap = 1,
		InGameCombat = 2, 
		UtilityAnytime = 3,

		Length = UtilityAnytime + 1
	}
	/// <summary>
	/// Starts as the enum default InGameBasics; SwitchToTab indexes tabButtons with it to restyle
	/// the old button, so it must stay below Length.
	/// </summary>
	private InputBindingsWindowTab currentTab;
	private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int) InputBindingsWindowTab.Length];

	/// <summary>
	/// Maps tabs to the elements in that tab, for easier swapping in and out.
	/// </summary>
	private Dictionary<InputBindingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<InputBindingsWindowTab, List<AbstractZenmevelControl>>();

	private InputBindingsWindowTab tabCurrentlyAddingControlsTo;

	private ZenmevelSingleSelectDropdown<string> savedInputBindingSetSelect;

	private int currentPageOfInputBindings = 0;

	private ZenmevelButton previousBindingPageButton;

	private ZenmevelButton nextBindingPageButton;

	private ZenmevelLabel pagingDescriptionLabel;

	/// <summary>
	/// Pool of MAX_BINDINGS_PER_PAGE rows; on-screen row i shows list entry page * 15 + i.
	/// </summary>
	private readonly List<InputBindingLineItemControlSet> visibleInputBindingControlSets = new List<InputBindingLineItemControlSet>();

	/// <summary>
	/// The list object held in the game settings for the current context, not a copy; it is null
	/// until the first tab switch, so page refreshes must come after one.
	/// </summary>
	private List<InputBindings.InputKeyBinding> keyBindsCurrentlyBeingWorkedWith;
   	private int numberOfPagesInCurrentKeyBindList = 0;
	#endregion Layout Data

	#region Layout Methods

	/// <summary>
	/// IsForPreShow forces the full refresh even when NewTab is already current, because currentTab
	/// keeps its value between openings. The method restyles the old button, highlights the new
	/// one, hides every tab's controls, closes any open dropdown or textbox, shows the new tab's
	/// controls, then reloads bindings at page one.
	/// </summary>
	private void SwitchToTab(InputBindingsWindowTab NewTab, bool IsForPreShow) {
		if (this.currentTab == NewTab && !IsForPreShow) return;

		this.tabButtons[(int)this.currentTab].RevertTextColorToDefault();
		this.tabButtons[(int)this.currentTab].UnselectedStyle = Game.defMenuTab;
		this.currentTab = NewTab;
		this.tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
		this.tabButtons[(int)this.currentTab].UnselectedStyle = Game.defMenuTabHighlighted;

		HideAllTabSpecificElements();
		ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
		ShowElementsForTab(this.currentTab);

		UpdatePagingAfterTabChange(NewTab);
	}

	/// <summary>
	/// Adds the tab's list once (duplicate calls keep the existing list) and opens a new alternate
	/// content in the unioned area, so alternates follow call order.
	/// </summary>
	private void StartAddingControlsToTab(InputBindingsWindowTab Tab) {
		this.tabCurrentlyAddingControlsTo = Tab;

		if (!this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo)) this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());

		this.StartNewAlternateContentForUnionedArea();
	}

	/// <summary>
	/// The dictionary indexer throws for a tab never passed to StartAddingControlsToTab, so that
	/// call must come first.
	/// </summary>
	private void AddControlToCurrentTab(AbstractZenmevelControl Control) {
		this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
	}

	/// <summary>
	/// Hides controls of every registered tab, not only the current one, so nothing from an earlier
	/// tab survives a switch.
	/// </summary>
	private void HideAllTabSpecificElements() {
		foreach (KeyValuePair<InputBindingsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls) {
			foreach (AbstractZenmevelControl Control in kvp.Value) {
				Control.IsVisible = false;
			}
		}
	}

	/// <summary>
	/// Needs Tab registered by StartAddingControlsToTab; SubclassInit registers all four, so any
	/// tab is valid afterwards.
	/// </summary>
	private void ShowElementsForTab(InputBindingsWindowTab Tab) {
		List<AbstractZenmevelControl> controlsToDisplay = this.tabSpecificControls[Tab];
		foreach (AbstractZenmevelControl Control in controlsToDisplay) {
			Control.IsVisible = true;
		}
	}

	/// <summary>
	/// Layout order matters: tab buttons in their own horizontal section, then the unioned area,
	/// then the bottom row. SetFromControls runs last, after every control exists.
	/// </summary>
	protected override void SubclassInit() {
		this.ToolbarText = Language.Current.GetValue("WindowHeader_ViewInputBinding");

		this.BeginRow();
		for (InputBindingsWindowTab tab = 0; tab < InputBindingsWindowTab.Length; tab++) {
			// Copy of the loop variable so each delegate captures its own tab; the for variable
			// itself is shared and would read Length once the loop ends.
			InputBindingsWindowTab tabForDelegate = tab;
			this.tabButtons[(int) tab] = this.AddButton(140, 26, Language.Current.GetValue("InputBindingsWindowTab_Name_" + tab.ToString()), delegate(bool a) {
				this.SwitchToTab(tabForDelegate, false);
			});
			this.tabButtons[(int) tab].UnselectedStyle = Game.defMenuTab;
			this.tabButtons[(int) tab].TextColor = ColorMath.AlmostWhite;
		}
		this.EndRow();

		this.EndLayoutHorizontalSectionAndStartAnother();
		
		this.BeginUnionedArea();
		{
			// All four tabs are registered without adding controls, each opening an empty
			// alternate; the rows and paging built below go into one further alternate shared by
			// every tab.
			this.StartAddingControlsToTab(InputBindingsWindowTab.InGameBasics);
			this.StartAddingControlsToTab(InputBindingsWindowTab.InGameSolarMap);
            this.StartAddingControlsToTab(InputBindingsWindowTab.InGameCombat);
			this.StartAddingControlsToTab(InputBindingsWindowTab.UtilityAnytime);
			
			this.StartNewAlternateContentForUnionedArea();

			this.AddLabel(20, 28, string.Empty);

			// Each set adds its own controls to the row opened around it; rows start hidden until
			// a page fills them.
			for (int i = 0; i < MAX_BINDINGS_PER_PAGE; i++) {
				this.BeginRow();

				InputBindingLineItemControlSet set = new InputBindingLineItemControlSet(this);
				this.visibleInputBindingControlSets.Add(set);

				this.EndRow();
			}

			this.AddLabel(20, 30, string.Empty);
			this.BeginRow();

			// Paging
			this.previousBindingPageButton = this.AddButton(30, 26, "<", delegate (bool LeftButton) {
				// Clamps at page 0 but still refreshes, so the label and rows stay in step.
				if (this.currentPageOfInputBindings > 0) {
					this.currentPageOfInputBindings--;
				}

				UpdatePagingAfterPageChange();
			});
			this.pagingDescriptionLabel = this.AddLabel(100, 20, string.Empty);
			this.nextBindingPageButton = this.AddButton(30, 26, ">", delegate (bool LeftButton) {
				// Moves forward only while another page exists; with 31 bindings (3 pages) the
				// index stops at 2.
				if ((this.currentPageOfInputBindings + 1) < this.numberOfPagesInCurrentKeyBindList) {
					this.currentPageOfInputBindings++;
				}

				UpdatePagingAfterPageChange();
			});

			this.EndRow();
			
		}
		this.EndUnionedArea();

		this.AddLabel(20, 30, string.Empty);
		this.BeginRow();
		{
			ZenmevelButton backButton = this.AddButton(150, 26, Language.Current.GetValue("Back"), delegate(bool a) {
				this.Close();
			});

			this.AddLabel(100, 20, string.Empty);

			
			savedInputBindingSetSelect = this.AddSingleSelect<string>(250, 26, null, null,
				// Saved binding set select display delegate
				delegate(string Item) {
					// Shows the localized name when the language has this key, otherwise the raw
					// file name.
					string key = "SavedInputBindingSetsLocalization_" + Item;
                    string nameText;
					if (Language.Current.Contains(key)) {
                        nameText = Language.Current.GetValue(key);
					} else {
                        nameText = Item;
					}
                    return nameText;
				});

			// The selection is checked here to skip the confirm popup when nothing is chosen, and
			// checked again in the callback because it can change while the popup is open.
			ZenmevelButton loadButton = this.AddButton(200, 26, Language.Current.GetValue("LoadSavedBindings"), delegate(bool LeftButton) {
				string newInput = this.savedInputBindingSetSelect.GetSelectedItem();
				if (newInput == null || newInput.Length <= 0) return;
				ConfirmPopup.Instance.Show(Language.Current.GetValue("LoadSavedBindings_Confirm_Header"), Language.Current.GetValue("LoadSavedBindings_Confirm_Content"), delegate (bool a) {
					string newInput2 = this.savedInputBindingSetSelect.GetSelectedItem();
					if (newInput2 == null || newInput2.Length <= 0) return;
          
					// Reads the chosen set from the SavedInputBindingSets folder, then redraws the
					// current page without changing tab or page.
					Game.Instance.GameSettings.ReadInputBindings("SavedInputBindingSets/", newInput2);
					this.UpdatePagingAfterPageChange();
				}, null);
			});

		}
		this.EndRow();

		// Wrap up initialization
		this.SetFromControls();
		this.KeyboardNavigationMap = WindowKeyNavigationMap.Create();
	}

	/// <summary>
	/// Maps the tab to its context, with unknown values falling back to InGameBasics. A missing
	/// context gets an empty list stored in settings, so lookups never fail and an empty tab just
	/// hides all rows.
	/// </summary>
	private void UpdatePagingAfterTabChange(InputBindingsWindowTab NewTab) {
		this.previousBindingPageButton.IsVisible = true;
		this.nextBindingPageButton.IsVisible = true;
		this.pagingDescriptionLabel.IsVisible = true;

		InputVisibleContext context;
		switch (NewTab) {
			case InputBindingsWindowTab.InGameBasics:
				context = InputVisibleContext.InGameBasics;
				break;
			case InputBindingsWindowTab.InGameSolarMap:
				context = InputVisibleContext.InGameSolarMap;
				break;
            case InputBindingsWindowTab.InGameCombat:
                context = InputVisibleContext.InGameCombat;
                break;
			case InputBindingsWindowTab.UtilityAnytime:
				context = InputVisibleContext.UtilityAnytime;
				break;
			default:
				context = InputVisibleContext.InGameBasics;
				break;
		}

		if (!Game.Instance.GameSettings.Bindings.BindingsByVisibleContext.ContainsKey(context)) {
			Game.Instance.GameSettings.Bindings.BindingsByVisibleContext[context] = new List<InputBindings.InputKeyBinding>();
		}
		this.keyBindsCurrentlyBeingWorkedWith = Game.Instance.GameSettings.Bindings.BindingsByVisibleContext[context];
		
		this.currentPageOfInputBindings = 0;
		// Ceiling division: 31 bindings give 31 / 15 = 2 plus 1 for the remainder, so 3 pages; 30
		// give exactly 2; 0 give 0.
		this.numberOfPagesInCurrentKeyBindList = keyBindsCurrentlyBeingWorkedWith.Count / MAX_BINDINGS_PER_PAGE;
		if ((keyBindsCurrentlyBeingWorkedWith.Count % MAX_BINDINGS_PER_PAGE) > 0) {
			this.numberOfPagesInCurrentKeyBindList++;
		}

		UpdatePagingAfterPageChange();
	}

	private void UpdatePagingAfterPageChange() {
		// Page is shown one-based: index 1 reads "Page 2 of 3".
		this.pagingDescriptionLabel.SetText(Language.Current.GetValue("Page") + " " + (currentPageOfInputBindings + 1) + " " + Language.Current.GetValue("Of") + " " +  numberOfPagesInCurrentKeyBindList);


		// Example: page index 1 starts at entry 15; with 20 bindings, rows 0–4 show entries 15–19
		// and rows 5–14 are hidden.
		int firstItemIndexForPage = this.currentPageOfInputBindings * MAX_BINDINGS_PER_PAGE;

		for (int i = 0; i < MAX_BINDINGS_PER_PAGE; i++) {
			int iToReadFromList = firstItemIndexForPage + i;
			if (keyBindsCurrentlyBeingWorkedWith.Count > iToReadFromList) {
				this.visibleInputBindingControlSets[i].InitializeFromKeyBind(keyBindsCurrentlyBeingWorkedWith[iToReadFromList]);
			} else {
				this.visibleInputBindingControlSets[i].Hide();
			}
		}
	}
	#endregion Layout Methods
	#endregion Layout

	#region Control Overrides
	/// <summary>
	/// The skip path only redraws after returning from the editor. The normal path forces the first
	/// tab and page, then refills the dropdown from top-level .dat files in the saved-sets folder
	/// under local application data, using names without extension.
	/// </summary>
	protected override void SubclassPreShow() {
		if (this.SkipReinitializationOnNextPreShow) {
			this.SkipReinitializationOnNextPreShow = false;
			UpdatePagingAfterPageChange();
			return;
		}
		this.SwitchToTab(InputBindingsWindowTab.InGameBasics, true);

		try {
			// Cleared first, so if reading the folder throws, for example because it is missing,
			// the empty catch leaves the dropdown empty and the window still opens.
			this.savedInputBindingSetSelect.SetItems(null);


			// Get directory containing saved input binding sets
			string directory = Configuration.GetLocalApplicationDataFolder() + "SavedInputBindingSets/";
			// Get names of all files within
			string[] fileNames = Directory.GetFiles(directory, "*.dat", SearchOption.TopDirectoryOnly);
			// Get file names WITHOUT paths
			for (int i = 0; i < fileNames.Length; i++) {
				fileNames[i] = Path.GetFileNameWithoutExtension(fileNames[i]);
			}
			this.savedInputBindingSetSelect.SetItems(fileNames);

			// Prefers a set named Default; otherwise it selects the first item only if nothing is
			// selected yet.
			if (fileNames.Contains("Default")) {
				savedInputBindingSetSelect.SetSelectedItem("Default");
			} else {
				this.savedInputBindingSetSelect.SetSelectionToFirstItemIfCurrentlyNull();
			}
		} catch { }
	}

	protected override bool SubclassPreRender() {
		this.CenterWindow();
		return base.SubclassPreRender();
	}
    
	/// <summary>
	/// Hides this window and reopens the settings menu unless the one-shot flag says it was opened
	/// from elsewhere.
	/// </summary>
	public void Close() {
		this.ShouldBeDrawnNextGUIFrame = false;
		if (this.WasNotOpenedFromSettingsThisTime) {
			this.WasNotOpenedFromSettingsThisTime = false;
			return;
		}
		SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
	}

	/// <summary>
	/// The cancel key acts like Back and returns true to mark the key handled; every other key
	/// returns false.
	/// </summary>
	protected override bool CustomHandleKeyboard(KeyBind Bind) {
		if (Bind == KeyBind.OpenMenuSlashCancel) {
			this.Close();
			return true;
		}
		return false;
	}
	#endregion Control Overrides
}

/// <summary>
/// One pooled row of edit button, binding name and current bind text; InitializeFromKeyBind rebinds
/// it on each page change.
/// </summary>
public class InputBindingLineItemControlSet {
	public InputBindings.InputKeyBinding Binding;

	public ZenmevelLabel BindingNameLabel;
	public ZenmevelLabel CurrentBindDescriptionLabel;
	public ZenmevelButton OpenBindEditorWindowButton;

	private KeyBindData bindData;

	/// <summary>
	/// Adds the button, name label and description label to ParentWindow in that order, inside the
	/// row the caller opened, then starts hidden.
	/// </summary>
	public InputBindingLineItemControlSet(AbstractZenmevelWindow ParentWindow) {
		this.OpenBindEditorWindowButton = ParentWindow.AddButton(100, 26, Language.Current.GetValue("EditInputBinding"), BitmapFontType.ZektonWhiteBold,
		delegate (bool leftClick) {
			// Set before opening the editor so that reopening this menu keeps tab and page.
			InputBindingsMenu.Instance.SkipReinitializationOnNextPreShow = true;
			EditInputBindingWindow.Instance.Show(this.Binding);
		});		

		this.BindingNameLabel = ParentWindow.AddLabel(300, 20, string.Empty, BitmapFontType.ZektonWhiteBold, 14);
		this.BindingNameLabel.SetMouseoverDelegate(delegate () {
			// Reads bindData when hovered, so the tooltip follows whatever binding the row
			// currently holds.
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(this.bindData.Description, TooltipLinePriorityType.Normal);
		});

		this.CurrentBindDescriptionLabel = ParentWindow.AddLabel(300, 20, string.Empty, BitmapFontType.ZektonWhiteBold, 14);
		this.CurrentBindDescriptionLabel.AllowedOverflowWidthBuffer = 0;

		this.Hide();
	}

	/// <summary>
	/// Stores the binding, looks up its display data for the name, formats the current keys, and
	/// makes the row visible.
	/// </summary>
	public void InitializeFromKeyBind(InputBindings.InputKeyBinding Binding) {
		this.Binding = Binding;
		this.bindData = KeyBindData.GetDataForBind(this.Binding.Bind);
		this.BindingNameLabel.SetText(this.bindData.Name);
		this.CurrentBindDescriptionLabel.SetText(this.Binding.GetHumanReadableDescription(false, false, BindingDisplayPurpose.None, false, ResponseType.Normal));

		this.Show();
	}

	public void Hide() {
		BindingNameLabel.IsVisible = false;
		CurrentBindDescriptionLabel.IsVisible = false;
		OpenBindEditorWindowButton.IsVisible = false;
	}

	private void Show() {
		BindingNameLabel.IsVisible = true;
		CurrentBindDescriptionLabel.IsVisible = true;
		OpenBindEditorWindowButton.IsVisible = true;
	}
}

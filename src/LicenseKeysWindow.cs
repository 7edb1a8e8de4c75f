/*
 * Singleton window with one textbox for a license key. PreShow fills it from
 * GameSettings.AudioCheck and relabels the cancel button. Save strips whitespace from the entry,
 * stores it back into AudioCheck, writes settings to disk and hides the window. After
 * SetFromControls, the two buttons are moved to the right edge.
 */
using System;
using Zenmevel.Universal;

public class LicenseKeysWindow : AbstractZenmevelWindow {
	#region Event Handling
	private LicenseKeysWindow() { this.AllowsDragging = false; }
	public static LicenseKeysWindow Instance = new LicenseKeysWindow();
	protected override void SubclassReinitializeForNewGame() { }
	#endregion Event Handling

	#region Layout
	#region Layout Data
	private ZenmevelTextbox licenseKeyTextbox;
	private ZenmevelButton cancelButton;
	public bool IsUpdateDisabled;
	#endregion Layout Data

	#region Layout Methods
	protected override void SubclassInit() {
		this.ToolbarText = Language.Current.GetValue("LicenseKeysHeader");
        
		this.BeginRow();

		this.AddLabel(260, 26, Language.Current.GetValue("LicenseKeyMain"));

		this.licenseKeyTextbox = this.AddTextbox(300, 26, string.Empty);

		this.EndRow();

		this.AddLabel(20, 26, string.Empty);

        
		this.BeginRow();

		this.AddLabel(150, 26, string.Empty);

		// Only hides the window; the textbox contents are not stored.
		this.cancelButton = this.AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate(bool a) {
			this.ShouldBeDrawnNextGUIFrame = false;
		});

		ZenmevelButton saveButton = this.AddButton(150, 26, Language.Current.GetValue("Save"), delegate(bool a) {
			string popup1Content = string.Empty;
			string popup2Content = string.Empty;
				
            //trim off any whitespace
            string currentKeyCheck = this.licenseKeyTextbox.GetText().Replace(" ", string.Empty).Replace("\t", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty);
            // Removes spaces, tabs, CR and LF anywhere in the text, not just at the ends: "AB
            // CD\n" becomes "ABCD".
            Game.Instance.GameSettings.AudioCheck = currentKeyCheck;

			if (popup2Content != string.Empty || popup1Content != string.Empty) {
				string resultsPopupText = string.Empty;
				if (popup1Content != string.Empty) {
					resultsPopupText += Language.Current.GetValue("LicenseKey_Succesful_Header") + "\n\n" + popup1Content + "\n\n" + Language.Current.GetValue("LicenseKey_Succesful_Suffix");
				}
				if (popup2Content != string.Empty) {
					if (resultsPopupText != string.Empty) resultsPopupText += "\n\n\n\n";
					resultsPopupText += Language.Current.GetValue("InvalidKeyT") + " " + Language.Current.GetValue("InvalidKeyMidfix") + "\n\n" + popup2Content + "\n\n" + Language.Current.GetValue("InvalidKey1") + "\n" + Language.Current.GetValue("InvalidKey2");
				}

				if (resultsPopupText != string.Empty) Popup.Instance.Show (string.Empty, resultsPopupText, false, OptOutType.None);
			}
      
			// Settings are written on every save, including when the key is empty.
			Game.Instance.GameSettings.SaveToDisk();

			if (popup2Content == string.Empty) this.ShouldBeDrawnNextGUIFrame = false;
		});

		this.EndRow();

		this.SetFromControls();
		// Overrides the row layout: save sits flush with the window's right edge, and cancel sits
		// 10 pixels to its left.
		saveButton.childBounds.x = this.Bounds.width - saveButton.childBounds.width;
		this.cancelButton.childBounds.x = saveButton.childBounds.x - 10 - this.cancelButton.childBounds.width;
	}
	#endregion Layout Methods
	#endregion Layout

	#region Control Overrides
	protected override void SubclassPreShow() {
        // Reloads the stored key each time the window opens, discarding unsaved edits; cancel
        // reads as continuing the trial instead of its init label.
        this.licenseKeyTextbox.SetText(Game.Instance.GameSettings.AudioCheck);
                
        this.licenseKeyTextbox.IsEnabled = true;

		this.cancelButton.SetText(Language.Current.GetValue("ContinueTrial"));
	}

	protected override bool SubclassPreRender() {
		this.CenterWindow();
		return base.SubclassPreRender();
	}
	#endregion Control Overrides
}

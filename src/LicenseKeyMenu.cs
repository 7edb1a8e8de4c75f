/*
 * Lets the player enter a license key, continue the trial, or open the vendor's page.
 * ShowAndReturnToCurrentWindowWhenDone records the other visible windows before replacing them
 * with this one. ReShowWhatUsedToBeOpen later restores that record, or, if it is empty, shows the
 * guided tour or the main menu. A key that passes Startup.IsValidLicenseKey ends local trial mode
 * and is saved with the settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class LicenseKeyMenu : AbstractZenmevelWindow
{
    #region Instance and Setup
    public static LicenseKeyMenu Instance = new LicenseKeyMenu();
    private LicenseKeyMenu()
        : base()
    {
        this.IsCenteredDarkness = true;
    }

    #endregion

    private ZenmevelTextbox licenseKeyTextbox = null;

    /// <summary>
    /// Filled only by ShowAndReturnToCurrentWindowWhenDone, and cleared each time its windows are
    /// restored.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();
    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("LicenseKeyMenuH");

        AddLabel(40, 40, "");
        AddLabel(200, 20, Language.Current.GetValue("LicenseKey"));
        licenseKeyTextbox = AddTextbox(500, 26, "");
        
		BeginRow();
		AddButton(250, 26, Language.Current.GetValue("UnlockFullVersion"), _ => this.ProcessClick_Unlock());
		AddButton(250, 26, Language.Current.GetValue("ContinueTrial"), _ => this.ProcessClick_Continue());
		EndRow();

        AddButton(500, 26, Language.Current.GetValue("BuyFullVersion"), _ => this.ProcessClick_Buy());

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // Pre-fills the box with the saved key each time the window opens.
        licenseKeyTextbox.SetText( Game.Instance.GameSettings.LicenseKey );
    }
    private void ProcessClick_Buy()
    {

		Application.OpenURL(Startup.VendorURL);
    }
    private void ProcessClick_Continue()
    {
        this.ReShowWhatUsedToBeOpen();
        GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("TrialStartedH"),
        Language.Current.GetValue("TrialStartedB") );
    }
    private void ProcessClick_Unlock()
    {

		string enteredKey = licenseKeyTextbox.GetText();
        // An invalid key changes no setting and does not leave this window.
        if (!Startup.IsValidLicenseKey(enteredKey))
        {
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("InvalidLicenseKeyH"),
            Language.Current.GetValue("InvalidLicenseKeyB") );
        }
        else
        {
            Game.Instance.IsTrialModeLocal = false;
            Game.Instance.GameSettings.LicenseKey = enteredKey;
            Game.Instance.GameSettings.SaveToDisk();
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("ValidLicenseKeyH"),
            Language.Current.GetValue("ValidLicenseKeyB") );
            this.ReShowWhatUsedToBeOpen();
        }
    }

    public void ShowAndReturnToCurrentWindowWhenDone()
    {
        windowsVisibleOnLastShow.Clear();
        foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
            if (window.IsVisible && window != this)
                windowsVisibleOnLastShow.Add(window);

        ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(this);
    }
    private void ReShowWhatUsedToBeOpen()
    {
        if (windowsVisibleOnLastShow.Count > 0)
        {
            foreach (AbstractZenmevelWindow window in windowsVisibleOnLastShow)
                ZenmevelGUIManager.Instance.ShowWindow(window);

            // Cleared after use, so a later call without a fresh record takes the fallback branch.
            windowsVisibleOnLastShow.Clear();
        }
        else
        {
			ZenmevelGUIManager.Instance.HideAllWindows();

			// Uses the same stage test as the first-run window: a stage above 0 returns to the
			// guided tour.
			if(Game.Instance.GameSettings.GuidedTourStage > 0)
				ZenmevelGUIManager.Instance.ShowWindow(GuidedTourWindow.Instance);
			else
                ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
        }
    }
}

/*
 * Edits the Twitter_ entries of GameSettings: five on/off options plus a login and a password.
 * SubclassInit creates the controls and keeps them in the fields at the bottom of the class.
 * SubclassPreShow copies the stored settings into those controls each time the window opens. Save
 * copies the control values back, writes the settings to disk and reopens the settings menu.
 */
using UnityEngine;

public class Settings_Twitter : AbstractZenmevelWindow
{
    public static Settings_Twitter Instance = new Settings_Twitter();

    private Settings_Twitter()
    {
    }

    #region SubclassMethods

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("TwitterH");

		// The toggles have no change handler, so their state is read only when Save is clicked.
		localHighScoreboardOverallAllToggle = AddToggle(750, 20, Language.Current.GetValue("Twitter_LocalHighScoreboardOverallAll"), null);
		localHighScoreboardOverallTop1Toggle = AddToggle(750, 20, Language.Current.GetValue("Twitter_LocalHighScoreboardOverallTop1"), null);
		localHighScoreboardOverallTop3Toggle = AddToggle(750, 20, Language.Current.GetValue("Twitter_LocalHighScoreboardOverallTop3"), null);
		localHighScoreboardDailyTop1Toggle = AddToggle(750, 20, Language.Current.GetValue("Twitter_LocalHighScoreboardDailyTop1"), null);
		localAchievementsToggle = AddToggle(750, 20, Language.Current.GetValue("Twitter_LocalAchievements"), null);

		AddLabel(750, 26, Language.Current.GetValue("Twitter_Login"));
		loginTextbox = AddTextbox(200, 26, "");

		AddLabel(750, 26, Language.Current.GetValue("Twitter_Password"));
		passwordTextbox = AddTextbox(200, 26, "");
		// Hides the typed characters on screen; Save still reads the real text with GetText.
		passwordTextbox.IsPasswordField = true;

		AddLabel(100, 20, "");

		BeginRow();
		// Back drops any edits and reopens SettingsMenu with DoNotReinitializeOnNextPreShow set,
		// the same way ProcessClick_Save returns after storing.
		AddButton(70, 26, Language.Current.GetValue("Back"), _ => { ZenmevelGUIManager.Instance.HideAllWindows(); SettingsMenu.Instance.DoNotReinitializeOnNextPreShow = true; ZenmevelGUIManager.Instance.ShowWindow(SettingsMenu.Instance); });
		AddButton(100, 26, Language.Current.GetValue("Save"), _ => this.ProcessClick_Save());
		EndRow();

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
	{
		// Runs on every show, so edits left unsaved from an earlier visit are replaced by the
		// stored values.
		localHighScoreboardOverallAllToggle.SetIsOn(Game.Instance.GameSettings.Twitter_LocalHighScoreboardOverallAll);
		localHighScoreboardOverallTop1Toggle.SetIsOn(Game.Instance.GameSettings.Twitter_LocalHighScoreboardOverallTop1);
		localHighScoreboardOverallTop3Toggle.SetIsOn(Game.Instance.GameSettings.Twitter_LocalHighScoreboardOverallTop3);
		localHighScoreboardDailyTop1Toggle.SetIsOn(Game.Instance.GameSettings.Twitter_LocalHighScoreboardDailyTop1);
		localAchievementsToggle.SetIsOn(Game.Instance.GameSettings.Twitter_LocalAchievements);

		loginTextbox.SetText(Game.Instance.GameSettings.Twitter_Login);
		passwordTextbox.SetText(Game.Instance.GameSettings.Twitter_Password);

		this.CenterWindow();

	}

    #endregion

	/// <summary>
	/// Copies every control into GameSettings before SaveToDisk, so the saved file matches what the
	/// window showed.
	/// </summary>
	private void ProcessClick_Save()
	{
		Game.Instance.GameSettings.Twitter_LocalHighScoreboardOverallAll = localHighScoreboardOverallAllToggle.GetIsOn();
		Game.Instance.GameSettings.Twitter_LocalHighScoreboardOverallTop1 = localHighScoreboardOverallTop1Toggle.GetIsOn();
		Game.Instance.GameSettings.Twitter_LocalHighScoreboardOverallTop3 = localHighScoreboardOverallTop3Toggle.GetIsOn();
		Game.Instance.GameSettings.Twitter_LocalHighScoreboardDailyTop1 = localHighScoreboardDailyTop1Toggle.GetIsOn();
		Game.Instance.GameSettings.Twitter_LocalAchievements = localAchievementsToggle.GetIsOn();

		Game.Instance.GameSettings.Twitter_Login = loginTextbox.GetText();
		Game.Instance.GameSettings.Twitter_Password = passwordTextbox.GetText();

		Game.Instance.GameSettings.SaveToDisk();

		ZenmevelGUIManager.Instance.HideAllWindows();
		SettingsMenu.Instance.DoNotReinitializeOnNextPreShow = true; ZenmevelGUIManager.Instance.ShowWindow(SettingsMenu.Instance);
	}

	/// <summary>
	/// Assigned once in SubclassInit; SubclassPreShow and ProcessClick_Save dereference them
	/// without a null check.
	/// </summary>
	private ZenmevelToggle localHighScoreboardOverallAllToggle = null;
	private ZenmevelToggle localHighScoreboardOverallTop1Toggle = null;
	private ZenmevelToggle localHighScoreboardOverallTop3Toggle = null;
	private ZenmevelToggle localHighScoreboardDailyTop1Toggle = null;
	private ZenmevelToggle localAchievementsToggle = null;

	private ZenmevelTextbox loginTextbox = null;
	private ZenmevelTextbox passwordTextbox = null;

}

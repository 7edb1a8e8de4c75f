/*
 * Edits the local player's online matchmaking settings: name, handicap, co-op items, skill level,
 * whether partners with positive handicaps are allowed, and fifteen preference toggles. The
 * toggles are grouped by relationship, game type, difficulty and partner skill. SubclassPreShow
 * copies the stored values from the first PlayerPreferences entry and from GameSettings into the
 * controls each time the window opens. ProcessClick_Save writes them back, saves the settings to
 * disk and opens the game search window. Cancel writes nothing and returns to the multiplayer
 * menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InternetGamePreferencesMenu : AbstractZenmevelWindow
{
	public static InternetGamePreferencesMenu Instance = new InternetGamePreferencesMenu();

	private ZenmevelTextbox playerNameTextbox = null;
	private ZenmevelHorizontalSlider<int> playerHandicapSlider = null;
	private ZenmevelToggle playerGetsCoOpItemsToggle = null;
	private ZenmevelHorizontalSlider<byte> playerSkillLevelSlider = null;
	private ZenmevelToggle allowPartnersWithPositiveHandicapsToggle = null;

	/// <summary>
	/// One toggle per matchmaking flag. Each one is read from and written to the
	/// NetworkMatchmakingData field with the same name, in SubclassPreShow and ProcessClick_Save.
	/// </summary>
	private ZenmevelToggle Preference_Cooperative_Toggle = null;
	private ZenmevelToggle Preference_Competitive_Toggle = null;
	private ZenmevelToggle Preference_Adventure_Toggle = null;
	private ZenmevelToggle Preference_Brainteaser_Toggle = null;
	private ZenmevelToggle Preference_Action_Toggle = null;
	private ZenmevelToggle Preference_Difficulty_ImpossibleToLose_Toggle = null;
	private ZenmevelToggle Preference_Difficulty_Easy_Toggle = null;
	private ZenmevelToggle Preference_Difficulty_Medium_Toggle = null;
	private ZenmevelToggle Preference_Difficulty_Hard_Toggle = null;
	private ZenmevelToggle Preference_Difficulty_ImpossibleToWin_Toggle = null;
	private ZenmevelToggle Preference_PartnerSkill_NewPlayer_Toggle = null;
	private ZenmevelToggle Preference_PartnerSkill_NotSoGood_Toggle = null;
	private ZenmevelToggle Preference_PartnerSkill_Average_Toggle = null;
	private ZenmevelToggle Preference_PartnerSkill_PrettyGood_Toggle = null;
	private ZenmevelToggle Preference_PartnerSkill_InsanelyGood_Toggle = null;

	/// <summary>
	/// The three buttons are kept as fields because SubclassPreShow repositions them horizontally
	/// on every show.
	/// </summary>
	private ZenmevelButton btnCancel = null;
	private ZenmevelButton btnPostAndSearch = null;
	private ZenmevelButton btnSearchOnly = null;

	private InternetGamePreferencesMenu()
	{
	}

	protected override void SubclassInit()
	{
		ToolbarText = Language.Current.GetValue("FindInternetGame_PlayerPreferences");

		List<int> possibleHandicaps = new List<int>();
		// Handicap choices run from -300 to 300 in steps of 10: -300, -290, and so on through 0 up
		// to 300, which is 61 values. The slider offers only these.
		for(int i = -300; i <= 300; i += 10) possibleHandicaps.Add(i);

		List<byte> possibleSkillLevels = new List<byte>();
		// Skill levels are the bytes 1 to 5. The loop stops when i reaches 6, so the byte never
		// wraps.
		for(byte i = 1; i <= 5; i++) possibleSkillLevels.Add(i);

		// Every BeginRow has a matching EndRow, and every BeginVerticalGroupWithinRow a matching
		// EndVerticalGroupWithinRow, in nested order. Each vertical group stacks its controls as
		// one column of the current row.
		this.BeginRow();
		
		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("FindInternetGame_PlayerName"));
		playerNameTextbox = this.AddTextbox(250, 26, "");
		// The name box accepts at most 20 characters. ProcessClick_Save may shorten the name
		// further by removing characters.
		playerNameTextbox.MaxTextLength = 20;

		this.EndVerticalGroupWithinRow();

		// An empty 20-wide label separates the name column from the handicap column.
		this.AddLabel(20, 20, "");

		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("FindInternetGame_PlayerHandicap"));
		// The formatter shows each value as a percentage, so -20 displays as "-20%" and 0 as "0%".
		playerHandicapSlider = this.AddHorizontalSlider<int>(250, 20, 50, possibleHandicaps, null, delegate(int Item)
		{
			return Item.ToString() + "%";
		});
		// While the pointer is over the control, the mouseover delegate adds one localized tooltip
		// line. The other controls below follow the same pattern.
		playerHandicapSlider.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerHandicap_ToolTip"));
		});

		playerGetsCoOpItemsToggle = this.AddToggle(300, 20, Language.Current.GetValue("FindInternetGame_PlayerGetsCoOpItems"), null);
		playerGetsCoOpItemsToggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerGetsCoOpItems_ToolTip"));
		});

		this.EndVerticalGroupWithinRow();

		this.EndRow();

		// Empty labels like this one add vertical space between sections.
		this.AddLabel(100, 20, "");

		this.BeginRow();

		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("PlayerSkillLevel"));
		// The label for each level comes from a language key built from the number; level 3 looks
		// up "PlayerSkillLevel_3". A level outside 1 to 5 cannot be selected, because the list
		// holds only those five.
		playerSkillLevelSlider = this.AddHorizontalSlider<byte>(250, 20, 200, possibleSkillLevels, null, delegate(byte Item)
		{
			return Language.Current.GetValue("PlayerSkillLevel_" + Item);
		});
		playerSkillLevelSlider.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerSkillLevel_ToolTip"));
		});

		this.EndVerticalGroupWithinRow();

		allowPartnersWithPositiveHandicapsToggle = this.AddToggle(325, 20, Language.Current.GetValue("Matchmaking_AllowPartnersWithPositiveHandicaps"), null);
		allowPartnersWithPositiveHandicapsToggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Matchmaking_AllowPartnersWithPositiveHandicaps_ToolTip"));
		});

		this.EndRow();

		this.AddLabel(100, 20, "");

		// The instructions text is sized automatically to a width of 500.
		this.AddAutosizedMultiLineLabel(Language.Current.GetValue("Matchmaking_Instructions"), FontType.LightNormal, 500);

		this.AddLabel(100, 20, "");
		
		this.BeginRow();

		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("Matchmaking_PlayerRelationship"), FontType.BlackSmall);

		// Each preference toggle's tooltip key is its label key with "_ToolTip" appended.
		Preference_Cooperative_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Cooperative"), null);
		Preference_Cooperative_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Cooperative_ToolTip"));
		});

		Preference_Competitive_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Competitive"), null);
		Preference_Competitive_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Competitive_ToolTip"));
		});

		this.EndVerticalGroupWithinRow();

		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("Matchmaking_GameType"), FontType.BlackSmall);
		
		Preference_Adventure_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Adventure"), null);
		Preference_Adventure_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Adventure_ToolTip"));
		});

		Preference_Brainteaser_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Brainteaser"), null);
		Preference_Brainteaser_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Brainteaser_ToolTip"));
		});

		Preference_Action_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Action"), null);
		Preference_Action_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Action_ToolTip"));
		});

		this.EndVerticalGroupWithinRow();

		this.EndRow();

		this.AddLabel(100, 20, "");

		this.BeginRow();

		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("Matchmaking_Difficulty"), FontType.BlackSmall);

		Preference_Difficulty_ImpossibleToLose_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Difficulty_ImpossibleToLose"), null);
		Preference_Difficulty_ImpossibleToLose_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Difficulty_ImpossibleToLose_ToolTip"));
		});

		Preference_Difficulty_Easy_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Difficulty_Easy"), null);
		Preference_Difficulty_Easy_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Difficulty_Easy_ToolTip"));
		});

		Preference_Difficulty_Medium_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Difficulty_Medium"), null);
		Preference_Difficulty_Medium_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Difficulty_Medium_ToolTip"));
		});

		Preference_Difficulty_Hard_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Difficulty_Hard"), null);
		Preference_Difficulty_Hard_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Difficulty_Hard_ToolTip"));
		});

		Preference_Difficulty_ImpossibleToWin_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_Difficulty_ImpossibleToWin"), null);
		Preference_Difficulty_ImpossibleToWin_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_Difficulty_ImpossibleToWin_ToolTip"));
		});

		this.EndVerticalGroupWithinRow();

		this.BeginVerticalGroupWithinRow();

		this.AddLabel(250, 20, Language.Current.GetValue("Matchmaking_PartnerSkillLevel"), FontType.BlackSmall);

		Preference_PartnerSkill_NewPlayer_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_PartnerSkill_NewPlayer"), null);
		Preference_PartnerSkill_NewPlayer_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_PartnerSkill_NewPlayer_ToolTip"));
		});

		Preference_PartnerSkill_NotSoGood_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_PartnerSkill_NotSoGood"), null);
		Preference_PartnerSkill_NotSoGood_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_PartnerSkill_NotSoGood_ToolTip"));
		});

		Preference_PartnerSkill_Average_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_PartnerSkill_Average"), null);
		Preference_PartnerSkill_Average_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_PartnerSkill_Average_ToolTip"));
		});

		Preference_PartnerSkill_PrettyGood_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_PartnerSkill_PrettyGood"), null);
		Preference_PartnerSkill_PrettyGood_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_PartnerSkill_PrettyGood_ToolTip"));
		});

		Preference_PartnerSkill_InsanelyGood_Toggle = this.AddToggle(200, 20, Language.Current.GetValue("Preference_PartnerSkill_InsanelyGood"), null);
		Preference_PartnerSkill_InsanelyGood_Toggle.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("Preference_PartnerSkill_InsanelyGood_ToolTip"));
		});

		this.EndVerticalGroupWithinRow();

		this.EndRow();

		this.AddLabel(100, 20, "");

		this.BeginRow();

		// Post and search starts hosting only if no server is running yet, then saves. The host is
		// started before ProcessClick_Save opens the search window.
		btnPostAndSearch = this.AddButton(180, 26, Language.Current.GetValue("PostAndSearch"), delegate
		{
			if(!NetworkServerWrapper.Instance.IsServerRunning) MultiplayerMenu.Instance.StartHost(false);
			this.ProcessClick_Save();
		});
		btnPostAndSearch.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PostAndSearch_ToolTip"));
		});

		btnSearchOnly = this.AddButton(180, 26, Language.Current.GetValue("SearchOnly"), delegate
		{
			// Search only disconnects a running server silently, so no hosted server stays up. It
			// then saves the same way as post and search.
			if(NetworkServerWrapper.Instance.IsServerRunning) NetworkHandling.Instance.DisconnectNetworking(NetworkDisonnectionPopupType.SilentIntentionalDisconnection);
			this.ProcessClick_Save();
		});
		btnSearchOnly.SetMouseoverDelegate(delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("SearchOnly_ToolTip"));
		});

		this.EndRow();
		
		this.AddLabel(100, 20, "");
		
		// Cancel does not write back any edits. Leftover values in the controls are replaced by
		// the stored ones the next time SubclassPreShow runs.
		btnCancel = this.AddButton(180, 26, Language.Current.GetValue("Cancel"), _ => this.ProcessClick_Back());
		
		// SetFromControls is called after the last control is added, and before CenterWindow.
		this.SetFromControls();

		this.CenterWindow();
	}

	protected override void SubclassPreShow()
	{
		// The first entry of PlayerPreferencesList is the one this window shows and the one
		// ProcessClick_Save changes.
		PlayerPreferences myPlayerPreferences = Game.Instance.GameSettings.PlayerPreferencesList[0];
		MatchmakingData myMatchmakingData = Game.Instance.GameSettings.NetworkMatchmakingData;
		// Reloading every control from the stored settings on each show drops any edits left from
		// a visit that ended with Cancel.
		playerNameTextbox.SetText(myPlayerPreferences.PlayerName);
		playerHandicapSlider.SetSelectedItem(myPlayerPreferences.HandicapPercent);
		playerGetsCoOpItemsToggle.SetIsOn(myPlayerPreferences.GetsCoOpItems);
		allowPartnersWithPositiveHandicapsToggle.SetIsOn(Game.Instance.GameSettings.AllowPartnersWithPositiveHandicaps);
		// The stored skill level is selected on the 1-to-5 slider, and the stored handicap on the
		// -300 to 300 slider.
		playerSkillLevelSlider.SetSelectedItem(Game.Instance.GameSettings.NetworkPlayerSkillLevel);

		Preference_Cooperative_Toggle.SetIsOn(myMatchmakingData.Preference_Cooperative);
		Preference_Competitive_Toggle.SetIsOn(myMatchmakingData.Preference_Competitive);
		Preference_Adventure_Toggle.SetIsOn(myMatchmakingData.Preference_Adventure);
		Preference_Brainteaser_Toggle.SetIsOn(myMatchmakingData.Preference_Brainteaser);
		Preference_Action_Toggle.SetIsOn(myMatchmakingData.Preference_Action);
		Preference_Difficulty_ImpossibleToLose_Toggle.SetIsOn(myMatchmakingData.Preference_Difficulty_ImpossibleToLose);
		Preference_Difficulty_Easy_Toggle.SetIsOn(myMatchmakingData.Preference_Difficulty_Easy);
		Preference_Difficulty_Medium_Toggle.SetIsOn(myMatchmakingData.Preference_Difficulty_Medium);
		Preference_Difficulty_Hard_Toggle.SetIsOn(myMatchmakingData.Preference_Difficulty_Hard);
		Preference_Difficulty_ImpossibleToWin_Toggle.SetIsOn(myMatchmakingData.Preference_Difficulty_ImpossibleToWin);
		Preference_PartnerSkill_NewPlayer_Toggle.SetIsOn(myMatchmakingData.Preference_PartnerSkill_NewPlayer);
		Preference_PartnerSkill_NotSoGood_Toggle.SetIsOn(myMatchmakingData.Preference_PartnerSkill_NotSoGood);
		Preference_PartnerSkill_Average_Toggle.SetIsOn(myMatchmakingData.Preference_PartnerSkill_Average);
		Preference_PartnerSkill_PrettyGood_Toggle.SetIsOn(myMatchmakingData.Preference_PartnerSkill_PrettyGood);
		Preference_PartnerSkill_InsanelyGood_Toggle.SetIsOn(myMatchmakingData.Preference_PartnerSkill_InsanelyGood);

		// Centres the two action buttons as a pair with a 50 gap. For example, with a window width
		// of 600 and two 180-wide buttons, the pair is 410 wide, so the first button starts at 300
		// - 205 = 95. The second starts at 95 + 180 + 50 = 325 and ends at 505, leaving a 95
		// margin on each side.
		btnPostAndSearch.childBounds.x = Bounds.width / 2f - (btnPostAndSearch.childBounds.width + 50f + btnSearchOnly.childBounds.width) / 2f;
		btnSearchOnly.childBounds.x = btnPostAndSearch.childBounds.xMax + 50f;
		// Cancel is centred alone; in the same example it starts at 300 - 90 = 210.
		btnCancel.childBounds.x = Bounds.width / 2f - btnCancel.childBounds.width / 2f;
		
		// The window is centred again after the buttons are repositioned.
		CenterWindow();
	}

	private void ProcessClick_Back()
	{
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(MultiplayerMenu.Instance);
	}

	private void ProcessClick_Save()
	{
		PlayerPreferences myPlayerPreferences = Game.Instance.GameSettings.PlayerPreferencesList[0];
		string playerName = playerNameTextbox.GetText();
		// Every "|", ",", ";" and "#" is removed before the name is stored, so "A|b,c;d#" becomes
		// "Abcd". A name made only of these characters becomes empty.
		playerName = playerName.Replace("|", "");
		playerName = playerName.Replace(",", "");
		playerName = playerName.Replace(";", "");
		playerName = playerName.Replace("#", "");
		myPlayerPreferences.PlayerName = playerName;
		// The handicap goes through SetHandicapPercent, while the other values here are assigned
		// directly.
		myPlayerPreferences.SetHandicapPercent(playerHandicapSlider.GetSelectedItem());
		myPlayerPreferences.GetsCoOpItems = playerGetsCoOpItemsToggle.GetIsOn();
		Game.Instance.GameSettings.AllowPartnersWithPositiveHandicaps = allowPartnersWithPositiveHandicapsToggle.GetIsOn();
		Game.Instance.GameSettings.NetworkPlayerSkillLevel = playerSkillLevelSlider.GetSelectedItem();

		// The fifteen matchmaking flags are copied back one to one from their toggles, in the same
		// order they were loaded.
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Cooperative = Preference_Cooperative_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Competitive = Preference_Competitive_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Adventure = Preference_Adventure_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Brainteaser = Preference_Brainteaser_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Action = Preference_Action_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Difficulty_ImpossibleToLose = Preference_Difficulty_ImpossibleToLose_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Difficulty_Easy = Preference_Difficulty_Easy_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Difficulty_Medium = Preference_Difficulty_Medium_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Difficulty_Hard = Preference_Difficulty_Hard_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_Difficulty_ImpossibleToWin = Preference_Difficulty_ImpossibleToWin_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_PartnerSkill_NewPlayer = Preference_PartnerSkill_NewPlayer_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_PartnerSkill_NotSoGood = Preference_PartnerSkill_NotSoGood_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_PartnerSkill_Average = Preference_PartnerSkill_Average_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_PartnerSkill_PrettyGood = Preference_PartnerSkill_PrettyGood_Toggle.GetIsOn();
		Game.Instance.GameSettings.NetworkMatchmakingData.Preference_PartnerSkill_InsanelyGood = Preference_PartnerSkill_InsanelyGood_Toggle.GetIsOn();

		// All changed settings are saved to disk once, after every field has been updated and
		// before the window changes.
		Game.Instance.GameSettings.SaveToDisk();

		// After saving, every window is hidden and the game search window is shown; this is the
		// last step for both the post-and-search and search-only buttons.
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(FindInternetGames.Instance);
	}
}

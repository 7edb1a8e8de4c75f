#pragma warning disable 1591

using UnityEngine;

public class WhatsNew : AbstractZenmevelWindow
{
    public static WhatsNew Instance = new WhatsNew();
	const int minimumButtonWidth = 10;
	const int maximumButtonWidth = 280;
    
    private WhatsNew()
	{
        AllowsSettingsButton = true;
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("WhatsNewH");

        // Each item pairs the display text (LeftItem) with its link (RightItem); the last lambda
        // supplies the content drawn on the button.
        gameVersionHistorySelect = this.AddButtonSet<Pair<string, string>>(740, 520, 26, null, delegate (Pair<string, string> item, bool IsDoubleClick, bool IsRightClick)
        {
			if(item.RightItem.StartsWith("http://"))
			{
				System.Diagnostics.Process.Start(item.RightItem);
			}
			else
            {
                Game.Instance.PlaySound("Buzz");
            }
        }, (Pair<string, string> item) => ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.LeftItem));
        Pair<string, string>[] gameVersionHistoryButtonTexts = new Pair<string, string>[Game.GameVersionsWithHistory.Length];

        for (int i = 0; i < Game.GameVersionsWithHistory.Length; i++)
        {
            // Reads the array from the end, so its last version is listed first: with 3 versions,
            // i = 0 takes index 2.
            int Version = Game.GameVersionsWithHistory[Game.GameVersionsWithHistory.Length-1-i];
			gameVersionHistoryButtonTexts[i] = Pair<string, string>.Create(Language.Current.GetValue("Release_" + Version), Language.Current.GetValue("Release_" + Version+"_URL"));
		}
        this.gameVersionHistorySelect.SetItems(gameVersionHistoryButtonTexts);
        this.gameVersionHistorySelect.CenterTextHorizontally = false;

        AddButton(100, 26, Language.Current.GetValue("Back"), _ => { ZenmevelGUIManager.Instance.HideAllWindows(); ZenmevelGUIManager.Instance.ShowWindow(SinglePlayerMenu.Instance); });

        SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
    }

	private ZenmevelButtonSet<Pair<string, string>> gameVersionHistorySelect = null;
}

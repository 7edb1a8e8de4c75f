/*
 * Runs a small modal window where the player types a server address. It resolves the address
 * through NetworkClientWrapper and either shows a localized error popup or saves the text and
 * schedules a connection. SubclassInit builds the controls once, and SubclassPreShow refills the
 * textbox from settings each time the window is shown.
 */
using System;
using UnityEngine;
using Zenmevel.Universal;

/// <summary>
/// Window for entering a server address manually.
/// </summary>
public class GotoServerManually : AbstractZenmevelWindow
{
    /// <summary>
    /// This is the single shared instance; the private constructor stops any other instance being
    /// created.
    /// </summary>
    public static GotoServerManually Instance = new GotoServerManually();

    private GotoServerManually()
    {
    }

    private ZenmevelTextbox txtServerIP = null;

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("EnterServerAddress");
        BeginRow();
        AddLabel(200, 26, Language.Current.GetValue("ServerIP")).SetMouseoverDelegate(delegate()
        {
            ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("ServerIP_Tooltip"));
        }
        );
        // The textbox reference is kept so that SubclassPreShow and ProcessClick_Connect can read
        // and write its text later.
        txtServerIP = AddTextbox(250, 26, "");
        EndRow();
        AddLabel(100, 20, "");
        BeginRow();
        AddButton(100, 26, Language.Current.GetValue("Cancel"), _ => ProcessClick_Back());
        AddButton(100, 26, Language.Current.GetValue("Connect"), _ => ProcessClick_Connect());
        EndRow();

        SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // The last address that connected successfully is prefilled, because ProcessClick_Connect
        // stores it only after resolution succeeds.
        txtServerIP.SetText(Game.Instance.GameSettings.LastManualServerIP);
        CenterWindow();
    }

    private void ProcessClick_Back()
    {
        MultiplayerMenu.Instance.IsVisible = true;
    }
    private void ProcessClick_Connect()
    {
        ServerAddressResolutionResult resolveResult = NetworkClientWrapper.Instance.ResolveServerAddress(txtServerIP.GetText());
        if (!resolveResult.SuccessfulResolution)
        {
            // Only these two failure types show a popup; any other unsuccessful type falls through
            // with no feedback.
            switch (resolveResult.Type)
            {
                case ServerAddressResolutionResultType.HOST_NOT_FOUND:
                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("DNSResolutionFailureT"), Language.Current.GetValue("DNSResolutionFailure1"));
                    break;

                case ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS:
                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("InvalidIPT"), Language.Current.GetValue("InvalidIP1"));
                    break;
            }
        }
        else
        {
            // The raw typed text is persisted rather than the resolved IP, so a hostname survives
            // between sessions.
            Game.Instance.GameSettings.LastManualServerIP = txtServerIP.GetText();
            Game.Instance.GameSettings.SaveToDisk();

            ServerConnect.Instance.IsVisible = true;
            // The resolved IP, not the typed text, is what gets scheduled for connection.
            NetworkClientWrapper.Instance.SchduledToConnectTo = resolveResult.IPAddress.ToString();
        }
    }
}

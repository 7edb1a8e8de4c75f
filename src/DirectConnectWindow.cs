/*
 * Lets the player type a server address, resolve it, and start a network connection, or go back to
 * the multiplayer window. The textbox is prefilled with the last address that resolved. A
 * successful Connect saves the typed text, swaps this window for the connection status window, and
 * passes the resolved IP and the configured port to the network client.
 */
using System;

public class DirectConnectWindow : AbstractZenmevelWindow
{
    public static DirectConnectWindow Instance = new DirectConnectWindow();

    private DirectConnectWindow()
    {
        this.AllowsDragging = false;
    }

    private ZenmevelTextbox serverAddressTextbox;

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit() {
        // Labels with empty text take up space, adding blank room before the prompt and before the
        // button row.
        this.AddLabel(20, 20, string.Empty);
        this.AddLabel(400, 20, Language.Current.GetValue("EnterServerAddress"));
        this.serverAddressTextbox = this.AddTextbox(400, 26, string.Empty);

        this.BeginRow();
        this.AddLabel(200, 20, string.Empty);
        this.AddButton(98, 26, Language.Current.GetValue("Back"), delegate (bool a)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            // Back hides this window and shows the multiplayer window, without changing the saved
            // address.
            MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        this.AddButton(98, 26, Language.Current.GetValue("Connect"), delegate (bool a)
        {
            string text = this.serverAddressTextbox.GetText();
            ServerAddressResolutionResult result = NetworkClientWrapper.Instance.ResolveServerAddress(text);
            // Only host-not-found and malformed-address failures show a popup. Any other failed
            // result type leaves the window open with no message.
            if (!result.SuccessfulResolution)
            {
                switch (result.Type)
                {
                    case ServerAddressResolutionResultType.HOST_NOT_FOUND:
                        Popup.Instance.Show(Language.Current.GetValue("DNSResolutionFailureT"),
                            Language.Current.GetValue("DNSResolutionFailure1"), false, OptOutType.None);
                        break;
                    case ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS:
                        Popup.Instance.Show(Language.Current.GetValue("InvalidIPT"),
                            Language.Current.GetValue("InvalidIP1"), false, OptOutType.None);
                        break;
                }
            }
            else
            {
                // The typed text is saved, not the resolved IP, so SubclassPreShow shows a host
                // name as it was entered.
                Game.Instance.GameSettings.LastManualServerIP = text;
                Game.Instance.GameSettings.SaveToDisk();
                this.ShouldBeDrawnNextGUIFrame = false;
                ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                // The connection uses the resolved address, converted back to a string, on the
                // port from settings.
                NetworkClientWrapper.Instance.ConnectClient(result.IPAddress.ToString(),
                    Game.Instance.GameSettings.NetworkPort);
            }
        });
        this.EndRow();
        this.SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // Each show refills the box with the last address that resolved, discarding unsaved edits.
        serverAddressTextbox.SetText(Game.Instance.GameSettings.LastManualServerIP);
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        // Returns true directly instead of the base class result.
        return true;
    }

}

/*
 * Lists LAN servers found by network discovery and connects to the one the player picks. Showing
 * the window starts discovery, which empties the list and shows a searching message. Servers are
 * then added or updated through ShowFoundServer, and each frame the message flashes while the
 * network wrapper reports that it is still discovering. Picking a server or pressing Try Again
 * stops discovery, which swaps the message for a result that depends on whether any server was
 * listed.
 */
using System;
using System.Collections.Generic;

public class FindLANGames : AbstractZenmevelWindow
{
    public static FindLANGames Instance = new FindLANGames();

    #region Controls
    private ZenmevelButtonSet<ServerPair> lstServers = null;
    private ZenmevelLabel lblMessage = null;
    #endregion

    /// <summary>
    /// Time of the last flash step, which SubclassPreRender compares against a 500 ms interval.
    /// </summary>
    private DateTime lastColorChangeTime = DateTime.Now;

    private FindLANGames()
    {
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("MultiplayerMenuFindLAN");

        this.lblMessage = this.AddLabel(500, 26, "");
        // The click handler gets null when nothing is selected, so it shows a popup instead of
        // connecting. A real pick stops discovery first, then shows the connection window and
        // connects by ServerName. Each entry's text comes from ServerPair.ToString.
        this.lstServers = this.AddButtonSet<ServerPair>(500, 260, 26, null, delegate(ServerPair item, bool IsDoubleClick, bool IsRightClick)
        {
            if (item == null)
            {
                GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("NoServerSelected"),
                                                       Language.Current.GetValue("MustSelectServer"));
                return;
            }
            StopDiscovery();
            ServerConnect.Instance.IsVisible = true;
            NetworkClientWrapper.Instance.ConnectClient(item.ServerName);
        }, (ServerPair item) => ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.ToString()));
        this.AddLabel(100, 20, "");
        this.BeginRow();
        this.AddButton(100, 26, Language.Current.GetValue("Back"), new ZenmevelButtonClickDelegate(_ => this.ProcessClick_Back()));
        this.AddLabel(20, 26, "");
        // Try Again stops first so that the message reflects the finished search. StartDiscovery
        // then empties the list and searches again.
        this.AddButton(100, 26, Language.Current.GetValue("TryAgain"), delegate
        {
            StopDiscovery();
            StartDiscovery();
        });
        this.EndRow();
        this.SetFromControls();
        this.CenterWindow();
    }

    protected override bool SubclassPreRender()
    {
        // While discovery runs, the label toggles between AlmostWhite and LightYellow at most once
        // every 500 ms.
        if (NetworkClientWrapper.Instance.IsDiscovering)
        {
            if ((DateTime.Now - lastColorChangeTime).TotalMilliseconds > 500)
            {
                lastColorChangeTime = DateTime.Now;
                if (lblMessage.InnerColor == ColorMath.AlmostWhite)
                    lblMessage.InnerColor = ColorMath.LightYellow;
                else
                    lblMessage.InnerColor = ColorMath.AlmostWhite;
            }
        }
        else
            lblMessage.InnerColor = ColorMath.AlmostWhite;
        return true;
    }

    protected override void SubclassPreShow()
    {
        this.StartDiscovery();
    }


    private void ProcessClick_Back()
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow(MultiplayerMenu.Instance);
    }

    public void ClearServers()
    {
        lstServers.ClearItems();
    }

    public void StartDiscovery()
    {
        lstServers.ClearItems();
        lblMessage.SetText(Language.Current.GetValue("FindingLANServers"), FontType.LightNormal);
        NetworkClientWrapper.Instance.StartServerDiscovery();
    }

    public void StopDiscovery()
    {
        // The result message depends only on how many servers are listed: none gives the red "not
        // found" text, and any other count gives the neutral completion text.
        if (lstServers.GetItems().Count == 0)
        {
            lblMessage.SetText(Language.Current.GetValue("NoServersFound"), FontType.LightNormal);
            lblMessage.InnerColor = ColorMath.LightRed;
        }
        else
        {
            lblMessage.SetText(Language.Current.GetValue("SearchComplete"), FontType.LightNormal);
            lblMessage.InnerColor = ColorMath.AlmostWhite;
        }
        // Discovery is ended only by clearing the wrapper's IsDiscovering flag, which also stops
        // the flashing in SubclassPreRender.
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }

    /// <summary>
    /// Servers are matched by ServerName, so a repeat report only replaces the stored message. Only
    /// a new name plays the sound and adds an entry.
    /// </summary>
    public void ShowFoundServer(string Server, string ServerMessage)
    {
        List<ServerPair> items = lstServers.GetItems();
        foreach (ServerPair p in items)
        {
            if (Server == p.ServerName)
            {
                p.ServerMessage = ServerMessage;
                return;
            }
        }

        Game.Instance.PlaySound("ServerFound");
        lstServers.AddItem(new ServerPair(Server, ServerMessage));
    }
}

/// <summary>
/// Holds the name and message of one discovered server. ToString joins them with a space, so "host"
/// and "hello" give "host hello".
/// </summary>
public class ServerPair
{
    public string ServerName;
    public string ServerMessage;
    public ServerPair(string ServerName, string ServerMessage)
    {
        this.ServerName = ServerName;
        this.ServerMessage = ServerMessage;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return this.ServerName + " " + this.ServerMessage;
    }
}

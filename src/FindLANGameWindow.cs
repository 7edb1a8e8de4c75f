/*
 * Lists game hosts found on the local network and connects to the chosen one. StartDiscovery
 * clears the list and starts discovery through NetworkClientWrapper. ShowFoundServer adds each new
 * address as a button, DiscoveryProgress shows elapsed seconds, and StopDiscovery writes the
 * result message and clears the discovery flag. A double click or the Connect button goes through
 * HandleActualRequestToConnect, which uses the first selected address and the configured network
 * port.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Collections.Generic;

public class FindLANGameWindow : AbstractZenmevelWindow
{
    private FindLANGameWindow()
    {
        AllowsDragging = false;
    }

    public static FindLANGameWindow Instance = new FindLANGameWindow();

    private ZenmevelLabel statusLabel;
    ZenmevelButtonToggleSet<IPAddress> FoundHostsButtonSet;

    protected override void SubclassReinitializeForNewGame()
    {
        
    }

    protected override void SubclassInit()
    {
        AddLabel(20, 20, string.Empty);
        statusLabel = AddLabel(400, 20, string.Empty);

        // Keeps the selection to one host: if more than one is selected, only the clicked one
        // remains. A double click also selects the clicked item when nothing is selected, then
        // connects.
        FoundHostsButtonSet = this.AddButtonToggleSet<IPAddress>(400, 182, ZenmevelSize.Create(400, 26), null,
                (IPAddress Item, bool IsDoubleClick, bool IsRightClick) =>
                    {
                        if (this.FoundHostsButtonSet.SelectedItemCount > 1)
                        {
                            FoundHostsButtonSet.ClearSelection();
                            FoundHostsButtonSet.AddSelectedItem(Item);
                        }

                        if (IsDoubleClick)
                        {
                            if (this.FoundHostsButtonSet.SelectedItemCount == 0)
                                FoundHostsButtonSet.AddSelectedItem(Item);

                            HandleActualRequestToConnect();
                        }
                    },
                (IPAddress Item) =>
                    {
                        ZenmevelGUIContent ToReturn = ZenmevelGUIContent.GetNextFree();
                        ToReturn.Text = Item.ToString();
                        return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( ToReturn.Text );
                    });

        ClearServers();
        AddLabel(20, 20, string.Empty);

        BeginRow();
        AddButton(98, 26, Language.Current.GetValue("Back"),
            delegate(bool a)
            {
                this.StopDiscovery();
                this.ShouldBeDrawnNextGUIFrame = false;
                MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            });
        AddButton(98, 26, Language.Current.GetValue("TryAgain"), 
            delegate(bool a)
            {
                this.StopDiscovery();
                this.StartDiscovery();
            });
        AddButton(98, 26, Language.Current.GetValue("Connect"),
            delegate(bool a)
            {
                HandleActualRequestToConnect();
            });

        EndRow();
        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        StartDiscovery();
    }

    /// <summary>
    /// Dragging is off, and the window is recentred on every render.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }

    public void StartDiscovery()
    {
        ClearServers();
        this.statusLabel.SetText(Language.Current.GetValue("FindingLANServers"));

        NetworkClientWrapper.Instance.StartServerDiscovery();
        UpdateMessageColor();
    }
    /// <summary>
    /// The message depends on whether any host was listed; afterwards the wrapper's IsDiscovering
    /// flag is cleared.
    /// </summary>
    public void StopDiscovery()
    {
        if (FoundHostsButtonSet.GetItems().Count == 0)
        {
            statusLabel.SetText(Language.Current.GetValue("NoServersFound"));
            statusLabel.InnerColor = ColorMath.Red;
        }
        else
        {
            statusLabel.SetText(Language.Current.GetValue("SearchComplete"));
            statusLabel.InnerColor = ColorMath.Black;
        }
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }

    /// <summary>
    /// Flips the colour: black becomes dark green, and any other colour becomes black.
    /// StartDiscovery calls it once after setting the searching text.
    /// </summary>
    public void UpdateMessageColor()
    {
        if (statusLabel.InnerColor == ColorMath.Black) { statusLabel.InnerColor = ColorMath.DarkGreen; }
        else { statusLabel.InnerColor = ColorMath.Black; }
    }


    public void DiscoveryProgress(int ElapsedSeconds)
    {
        statusLabel.SetText(Language.Current.GetValue("FindingLANServers") + " (" + ElapsedSeconds + ")");
    }

    public void ClearServers()
    {
        this.FoundHostsButtonSet.ClearItems();
    }
    /// <summary>
    /// Duplicates are detected by comparing string forms, so a host reported again is ignored. The
    /// first host found is selected automatically, so Connect works without a click.
    /// IPAddress.Parse throws on text that is not an address.
    /// </summary>
    public void ShowFoundServer(string Server, string ServerMessage)
    {
        IList<IPAddress> existingItems = FoundHostsButtonSet.GetItems();
        foreach (IPAddress item in existingItems)
        {
            if (Server == item.ToString())
                return;
        }

        Game.Instance.PlaySound("WinMission", SoundType.Interface);

        IPAddress address = IPAddress.Parse(Server);
        FoundHostsButtonSet.AddItem(address);

        if (this.FoundHostsButtonSet.GetItems().Count == 1)
        {
            FoundHostsButtonSet.ClearSelection();
            FoundHostsButtonSet.AddSelectedItem(address);
        }
    }


    /// <summary>
    /// Uses the first selected address, stops discovery, hides this window, shows the connection
    /// status window and connects on the configured port. With nothing selected, it shows a popup
    /// and the window stays open.
    /// </summary>
    private void HandleActualRequestToConnect()
    {
        if (FoundHostsButtonSet.SelectedItemCount == 0)
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoServerSelected"), Language.Current.GetValue("MustSelectServer"));
            return;
        }

        List<IPAddress> selectedItems = new List<IPAddress>();
        selectedItems.AddRange(FoundHostsButtonSet.GetSelectedItems());
        IPAddress selectedItem = selectedItems[0];
        if (selectedItem == null)
            return;

        StopDiscovery();
        this.ShouldBeDrawnNextGUIFrame = false;
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;

        NetworkClientWrapper.Instance.ConnectClient(selectedItem.ToString(), Game.Instance.GameSettings.NetworkPort);
    }
}

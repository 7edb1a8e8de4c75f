/*
 * Browses game hosts advertised through a web service, one page of at most 100 at a time, and lets
 * the player connect to one. Every filter toggle, sort click, paging button and retry calls
 * StopDiscovery and then StartDiscovery with a page number. StartDiscovery empties ServerEntryList
 * and the grid, and GetInternetServers sends the page, filters and sort to the service. The
 * service's callback parses the reply into ServerEntryList, clears
 * GetInternetServersWaitingOnResult and rebuilds the grid with RefreshHostListGridFromData. While
 * that flag is set, those controls return early and cannot start a second request, and
 * SubclassPreRender makes the status label blink.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// Singleton window: the private constructor and static Instance mean every caller shares one set
/// of controls, one entry list and one paging state.
/// </summary>
public class FindInternetGames : AbstractZenmevelWindow
{
    private FindInternetGames() { }
    public static FindInternetGames Instance = new FindInternetGames();
    /// <summary>
    /// Page size for requests; a page with fewer entries than this is treated as the last one, so
    /// Next is offered only after a full page of 100 arrives. It is also used as the Connect column
    /// width and as a spacer width.
    /// </summary>
    private const int MAX_HOSTS_PER_PAGE = 100;

    /// <summary>
    /// Entries for the page currently shown. The web-service callback fills it and StartDiscovery
    /// empties it, and its count drives paging and the found or none message.
    /// </summary>
    private List<ServerEntryForFindInternetGames> ServerEntryList = new List<ServerEntryForFindInternetGames>();
    /// <summary>
    /// Set once in SubclassInit; when true the grid is 730 wide instead of 910, and grid fonts drop
    /// from 14 to 11.
    /// </summary>
    private bool TryingToDisplayOnNarrowResolution = false;

    private ZenmevelLabel lblMessage;
    private ZenmevelGrid hostListGrid;
    private ZenmevelButton pagingPreviousButton;
    private ZenmevelButton pagingNextButton;
    private ZenmevelLabel pagingStatusLabel;
    private ZenmevelToggle excludeRecordsWithNoRoomToggle;
    private ZenmevelToggle excludeRecordsWithDifferentVersionToggle;
    private ZenmevelTextbox serverNameFilterTextbox;

    /// <summary>
    /// Current sort column and direction, sent with each request. SubclassPreShow resets them, so
    /// every opening starts unsorted and ascending.
    /// </summary>
    private HostAdvertisementSortOption LastSortOption = HostAdvertisementSortOption.None;
    private bool LastSortUsingDescending = false;

    /// <summary>
    /// Localized yes and no texts, loaded on the first grid refresh and read by
    /// AssignYesNoTextAndColorToCell.
    /// </summary>
    private string gridCellYes;
    private string gridCellNo;

    protected override void SubclassReinitializeForNewGame()
    {
        
    }

    protected override void SubclassInit()
    {
        int gridWidth = 910;
        //if we cannot display the grid within the space of the screen, shrink it
        this.TryingToDisplayOnNarrowResolution = Game.Instance.ActualWidth < gridWidth + 70;

        this.ToolbarText = Language.Current.GetValue("MultiplayerMenuFindInternet");
        this.lblMessage = AddLabel(400, 26, string.Empty);
        this.hostListGrid = this.AddZenmevelGrid(TryingToDisplayOnNarrowResolution ? 730 : gridWidth, 300);
        // The first row added is the header row; refreshes clear only from row 1 onward, so these
        // headers stay in place.
        ZenmevelGridRow HeaderRow = this.hostListGrid.AddRow();
        HeaderRow.MinimumHeight = 20;
        HeaderRow.MaximumHeight = 60;
        // Each call adds one header cell and one fixed-width column. A sort option other than None
        // makes the header clickable, so the Connect column cannot be sorted.
        this.AddHostListGridColumn(HeaderRow, "HostAdvertisement_Connect", HostAdvertisementSortOption.None, FindInternetGames.MAX_HOSTS_PER_PAGE);
        this.AddHostListGridColumn(HeaderRow, "HostAdvertisement_ServerName", HostAdvertisementSortOption.ServerName, 200);
        this.AddHostListGridColumn(HeaderRow, "HostAdvertisement_Players", HostAdvertisementSortOption.NumberOfConnectedPlayers, 80);
        this.AddHostListGridColumn(HeaderRow, "HostAdvertisement_TotalPlayerAccounts", HostAdvertisementSortOption.NumberOfPlayerAccounts, 80);
        this.AddHostListGridColumn(HeaderRow, "HostAdvertisement_TurnNumber", HostAdvertisementSortOption.TurnNumber, 80);
        this.AddHostListGridColumn(HeaderRow, "HostAdvertisement_Version", HostAdvertisementSortOption.GameVersion, 80);

        AddLabel(FindInternetGames.MAX_HOSTS_PER_PAGE, 20, string.Empty);
        // Changing either exclusion filter restarts at page 0 because the filtered result set
        // differs. While a request is pending, the delegate returns false and starts nothing.
        this.excludeRecordsWithNoRoomToggle = this.AddToggle(200, 20, Language.Current.GetValue("excludeRecordsWithNoRoomToggle"),
                                                            (bool newValue) =>
                                                         {
                                                             if (this.GetInternetServersWaitingOnResult)
                                                                 return false;

                                                             this.StopDiscovery();
                                                             this.StartDiscovery(0);
                                                             return true;
                                                         });
        this.excludeRecordsWithDifferentVersionToggle = this.AddToggle(200, 20, Language.Current.GetValue("excludeRecordsWithDifferentVersionToggle"),
                                                            (bool newValue) =>
                                                            {
                                                                if (this.GetInternetServersWaitingOnResult)
                                                                    return false;

                                                                this.StopDiscovery();
                                                                this.StartDiscovery(0);
                                                                return true;
                                                            });
        BeginRow();
        AddLabel(150, 20, Language.Current.GetValue("ServerNameFilter"));
        // The filter text is read only when a request is built, so typing alone triggers no
        // search; it takes effect on the next retry, sort, page or toggle change.
        this.serverNameFilterTextbox = AddTextbox(200, 26, string.Empty);
        this.serverNameFilterTextbox.MaxTextLength = 20;
        EndRow();

        BeginRow();
        AddButton(80, 26, Language.Current.GetValue("Back"), ProcessClick_Back);
        AddLabel(20, 26, string.Empty);
        AddButton(80, 26, Language.Current.GetValue("TryAgain"),
                    (bool WasRightClick) =>
                    {
                        if (this.GetInternetServersWaitingOnResult)
                            return;

                        this.StopDiscovery();
                        this.StartDiscovery(0);
                    });
        AddLabel(30, 20, string.Empty);
        pagingPreviousButton = AddButton(50, 26, Language.Current.GetValue("HostGrid_Previous"),
                                    (bool WasRightClick) =>
                                    {
                                        // Previous is ignored on page 0, so the page number never
                                        // goes negative.
                                        if (this.GetInternetServersWaitingOnResult || this.GetInternetServersLastPageToLoad <= 0)
                                            return;

                                        this.StopDiscovery();
                                        this.StartDiscovery(this.GetInternetServersLastPageToLoad - 1);
                                    });
        AddLabel(20, 26, string.Empty);
        pagingNextButton = AddButton(50, 26, Language.Current.GetValue("HostGrid_Next"),
                                    (bool WasRightClick) =>
                                    {
                                        // Next needs a full page, since fewer than
                                        // MAX_HOSTS_PER_PAGE entries means nothing follows it. It
                                        // also stops at Int16.MaxValue as the upper page bound.
                                        if (this.GetInternetServersWaitingOnResult || this.GetInternetServersLastPageToLoad >= Int16.MaxValue || this.ServerEntryList.Count < FindInternetGames.MAX_HOSTS_PER_PAGE)
                                            return;

                                        this.StopDiscovery();
                                        this.StartDiscovery(this.GetInternetServersLastPageToLoad + 1);
                                    });
        EndRow();

        pagingStatusLabel = AddLabel(200, 26, string.Empty);

        this.SetFromControls();
        CenterWindow();
    }

    /// <summary>
    /// Adds a header cell and its column with minimum and maximum widths both set to Width, which
    /// fixes the column size, and returns the column definition.
    /// </summary>
    private ZenmevelGridColumnDefinition AddHostListGridColumn(ZenmevelGridRow HeaderRow, string ColumnHeadLabelLocaKey, HostAdvertisementSortOption SortOption, int Width)
    {
        ZenmevelGridCell HeaderCell = HeaderRow.AddCell(Language.Current.GetValue(ColumnHeadLabelLocaKey), BitmapFontType.ZektonWhiteBold, TryingToDisplayOnNarrowResolution ? 11 : 14);
        HeaderCell.ForegoundColor = ColorMath.LightYellow;
        HeaderCell.BackgroundColor = Color.black;

        ZenmevelGridColumnDefinition col = HeaderRow.Table.AddColumn();
        col.MinimumWidth = Width;
        col.MaximumWidth = Width;
        col.PaddingWidth = 10;

        if (SortOption != HostAdvertisementSortOption.None)
        {
            HostAdvertisementSortOption sortOptionForDelegate = SortOption;
            // Clicking the same header again flips the direction, and clicking a different header
            // starts ascending: ServerName, ServerName, then Players gives ascending, descending,
            // then Players ascending. Any sort change reloads from page 0.
            HeaderCell.ClickDelegate = delegate (bool WasRightClick)
            {
                if (this.GetInternetServersWaitingOnResult)
                    return;

                if (this.LastSortOption == sortOptionForDelegate)
                    this.LastSortUsingDescending = !this.LastSortUsingDescending;
                else
                    this.LastSortUsingDescending = false;

                this.LastSortOption = sortOptionForDelegate;

                StopDiscovery();
                StartDiscovery(0);
            };
        }

        return col;
    }

    /// <summary>
    /// Empties the data rows and hides the paging controls. It runs both before a request and at
    /// the start of each refresh, so stale rows and buttons are not shown alongside a new page.
    /// </summary>
    private void ClearHostListGrid()
    {
        this.hostListGrid.ClearRowCellContents(1, true);
        this.pagingStatusLabel.IsVisible = false;
        this.pagingNextButton.IsVisible = false;
        this.pagingPreviousButton.IsVisible = false;
    }

    /// <summary>
    /// Rebuilds one grid row per entry in ServerEntryList, in the order the service returned them,
    /// then sets paging visibility and the shown range.
    /// </summary>
    private void RefreshHostListGridFromData()
    {
        ClearHostListGrid();

        if (this.gridCellYes == null || this.gridCellNo == null)
        {
            this.gridCellYes = Language.Current.GetValue("HostListGridCellYes");
            this.gridCellNo = Language.Current.GetValue("HostListGridCellNo");
        }

        for (int hostIndex = 0; hostIndex < this.ServerEntryList.Count; hostIndex++)
        {
            ZenmevelGridRow Row = this.hostListGrid.AddRow();
            Row.MinimumHeight = 20;
            Row.MaximumHeight = 200;

            // A cell is created for every column before any is filled, so Cells can be indexed by
            // column position; the fills below must follow the header order set in SubclassInit.
            for (int i = 0; i < this.hostListGrid.ColumnDefinitions.Count; i++)
                Row.AddCell(string.Empty, BitmapFontType.ZektonWhiteBold, TryingToDisplayOnNarrowResolution ? 11 : 14);

            int cellIndex = 0;
            ServerEntryForFindInternetGames entry = this.ServerEntryList[hostIndex];
            Row.Cells[cellIndex].Text = Language.Current.GetValue("Connect");
            ServerEntryForFindInternetGames entryForDelegate = entry;
            // Connection checks run in order and stop at the first failure with a popup: the
            // same-public-IP marker set by the parser, then a version different from
            // Game._GameVersion, then a full server. Only after all pass is the status window
            // shown and the client connected.
            Row.Cells[cellIndex].ClickDelegate = delegate (bool leftClick)
            {
                if (entryForDelegate == null)
                {
                    Popup.Instance.Show(Language.Current.GetValue("NoServerSelected"), Language.Current.GetValue("MustSelectServer"));
                    return;
                }

                if (entryForDelegate.ServerName == "HadSamePublicIP")
                { Popup.Instance.Show(Language.Current.GetValue("CannotConnectToServer"), Language.Current.GetValue("CannotConnectToServer_HadSamePublicIP")); return; }

                if (entryForDelegate.GameVersion != Game._GameVersion)
                { Popup.Instance.Show(Language.Current.GetValue("CannotConnectToServer"), Language.Current.GetValue("CannotConnectToServer_GameVersionMismatch")); return; }

                if (entryForDelegate.CurrentConnectedPlayers >= entryForDelegate.MaxConnectedPlayers)
                { Popup.Instance.Show(Language.Current.GetValue("CannotConnectToServer"), Language.Current.GetValue("CannotConnectToServer_ServerIsFull")); return; }

                StopDiscovery();

                ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                int port = entryForDelegate.PortNumber;
                // A negative advertised port falls back to the locally configured network port.
                if (port < 0)
                    port = Game.Instance.GameSettings.NetworkPort;

                NetworkClientWrapper.Instance.ConnectClient(entryForDelegate.ServerName, port);
            };

            cellIndex++;
            Row.Cells[cellIndex].Text = entry.ServerMessage;
            cellIndex++;
            Row.Cells[cellIndex].Text = entry.CurrentConnectedPlayers.ToString() + "/" + entry.MaxConnectedPlayers.ToString();
            cellIndex++;
            Row.Cells[cellIndex].Text = entry.TotalPlayerAccounts.ToString();
            cellIndex++;
            Row.Cells[cellIndex].Text = entry.TurnNumber.ToString();
            cellIndex++;
            // The version number is shown divided by 1000 with three decimals; for example, 1234
            // displays as 1.234.
            Row.Cells[cellIndex].Text = ((float)entry.GameVersion/1000.0f).ToString("0.000");
            cellIndex++;
        }

        if (this.ServerEntryList.Count > 0)
        {
            this.pagingStatusLabel.IsVisible = true;
            this.pagingNextButton.IsVisible = this.ServerEntryList.Count >= FindInternetGames.MAX_HOSTS_PER_PAGE;
            this.pagingPreviousButton.IsVisible = (this.GetInternetServersLastPageToLoad > 0);
            // The range starts at zero: page 2 with 37 entries gives a start of 200 and an end of
            // 237.
            int startRange = (this.GetInternetServersLastPageToLoad * FindInternetGames.MAX_HOSTS_PER_PAGE);
            int endRange = startRange + this.ServerEntryList.Count;
            this.pagingStatusLabel.SetText(Language.Current.GetValue("HostGridShowing") + " " + startRange + " " + Language.Current.GetValue("HostGridThrough") + " " + endRange, this.pagingStatusLabel.FontType, 13);
        }
        else
        {
            this.pagingStatusLabel.IsVisible = false;
            this.pagingNextButton.IsVisible = false;
            this.pagingPreviousButton.IsVisible = false;
        }
    }

    /// <summary>
    /// The text shows the host's value; the colour is green when it matches the local value and
    /// orange when it differs, whether the value is yes or no.
    /// </summary>
    private void AssignYesNoTextAndColorToCell(ZenmevelGridCell Cell, bool TheirValue, bool MyValue)
    {
        Cell.Text = TheirValue ? this.gridCellYes : this.gridCellNo;
        Cell.ForegoundColor = (TheirValue == MyValue) ? yesColor : noColor;
    }

    System.DateTime lastColorChangeTime = System.DateTime.Now;
    private Color yesColor = ColorMath.LightGreen;
    private Color noColor = ColorMath.LightOrange;
    /// <summary>
    /// While a request is pending, switches the message label between almost-white and light yellow
    /// at most once every 500 ms, using lastColorChangeTime, which makes it blink; otherwise it
    /// sets almost-white.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        if (this.GetInternetServersWaitingOnResult)
        {
            if ((System.DateTime.Now - this.lastColorChangeTime).TotalMilliseconds > 500)
            {
                this.lastColorChangeTime = System.DateTime.Now;
                if (this.lblMessage.InnerColor == ColorMath.AlmostWhite)
                    this.lblMessage.InnerColor = ColorMath.LightYellow;
                else
                    this.lblMessage.InnerColor = ColorMath.AlmostWhite;
            }
        }
        else
        {
            this.lblMessage.InnerColor = ColorMath.AlmostWhite;
        }

        return true;
    }

    /// <summary>
    /// Each time the window opens, sorting resets and page 0 is requested. The paging controls are
    /// then moved to the right edge: Next sits 10 px from the edge, Previous 10 px left of Next,
    /// and the status label is right-aligned.
    /// </summary>
    protected override void SubclassPreShow()
    {
        LastSortOption = HostAdvertisementSortOption.None;
        LastSortUsingDescending = false;

        StartDiscovery(0);

        this.pagingNextButton.childBounds.x = this.Bounds.width - 10 - this.pagingNextButton.childBounds.width;
        this.pagingPreviousButton.childBounds.x = this.pagingNextButton.childBounds.xMin - 10 - this.pagingPreviousButton.childBounds.width;
        this.pagingStatusLabel.childBounds.x = this.Bounds.width - 10 - this.pagingStatusLabel.childBounds.width;
    }

    /// <summary>
    /// Back hides every window, then marks the multiplayer window to be drawn.
    /// </summary>
    private void ProcessClick_Back(bool WasRightClick)
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Clears the shown results before the request, so the grid stays empty until the callback
    /// refills it.
    /// </summary>
    public void StartDiscovery(int StartingGridPage)
    {
        ClearHostListGrid();
        this.ServerEntryList.Clear();

        this.lblMessage.SetText(Language.Current.GetValue("FindingInternetServers"), BitmapFontType.ZektonWhiteBold, 13);
        GetInternetServers(StartingGridPage);
    }
    /// <summary>
    /// Only sets the result message from the current list count: a red none-found message when
    /// empty, otherwise search complete. It cancels no request, and callers that follow it with
    /// StartDiscovery replace the text.
    /// </summary>
    public void StopDiscovery()
    {
        if (this.ServerEntryList.Count == 0)
        {
            this.lblMessage.SetText(Language.Current.GetValue("NoServersFound"), BitmapFontType.ZektonWhiteBold, 13);
            this.lblMessage.InnerColor = ColorMath.LightRed;
        }
        else
        {
            this.lblMessage.SetText(Language.Current.GetValue("SearchComplete"), BitmapFontType.ZektonWhiteBold, 13);
            this.lblMessage.InnerColor = ColorMath.AlmostWhite;
        }
    }

    /// <summary>
    /// The waiting flag gates every user-triggered reload. The last page number is the page
    /// currently shown and the base for Previous and Next.
    /// </summary>
    bool GetInternetServersWaitingOnResult = false;
    int GetInternetServersLastPageToLoad = 0;
    /// <summary>
    /// Records the page and sets the waiting flag before sending, so the controls stay locked for
    /// the whole round trip. The request carries the page, both filters, the name filter, and the
    /// sort column name and direction as string pairs.
    /// </summary>
    private void GetInternetServers(int PageToLoad)
    {
        this.GetInternetServersLastPageToLoad = PageToLoad;
        this.GetInternetServersWaitingOnResult = true;
        List<Pair<string, string>> data = new List<Pair<string, string>>();

        data.Add(Pair<string, string>.Create("StartingPage", PageToLoad.ToString()));
        data.Add(Pair<string, string>.Create("ExcludeRecordsWithNoRoom", Configuration.WriteBool(this.excludeRecordsWithNoRoomToggle.GetIsOn())));
        data.Add(Pair<string, string>.Create("ExcludeRecordsWithDifferentVersion", Configuration.WriteBool(this.excludeRecordsWithDifferentVersionToggle.GetIsOn())));
        data.Add(Pair<string, string>.Create("ExcludeServerNamesNotContaining", this.serverNameFilterTextbox.GetText()));
        data.Add(Pair<string, string>.Create("SortOption", LastSortOption.ToString()));
        data.Add(Pair<string, string>.Create("SortUsingDescending", Configuration.WriteBool(LastSortUsingDescending)));

        // With latency simulation on, the request is also flagged as a development test.
        if (Game.Instance.GameSettings.SimulateLatency)
        {
            data.Add(Pair<string, string>.Create("IsDevelopmentTest", Configuration.WriteBool(true)));
        }

        ZenmevelWebServices.Instance.InvokeWebService("BionicGetRecentHostAdvertisements", data, delegate(string ResultData)
        {
            // The reply is text with one host per line and fields separated by '|'.
            lock (this.hostListGrid)
            {
                ClearHostListGrid();

                string[] linesOfResultData = ResultData.Split('\n');
                foreach (string businessRecordLine in linesOfResultData)
                {
                    string[] fieldData = businessRecordLine.Split('|');
                    // Lines with 10 or fewer fields, including a blank trailing line, are skipped;
                    // of the remaining fields, only the first eight are read.
                    if (fieldData.Length > 10)
                    {
                        try
                        {
                            string serverName;
                            // For a host on the requester's own public IP, the service sends a
                            // marker instead of an address. The marker becomes HadSamePublicIP,
                            // which the Connect cell refuses.
                            if (fieldData[0] == "SamePublicIPAsRequestor")
                                serverName = "HadSamePublicIP";
                            else
                                serverName = new IPAddress((long)(uint)Convert.ToInt32(fieldData[0])).ToString();

                            GameVersion serverGameVersion = (GameVersion)Convert.ToInt16(fieldData[1]);
                            short currentConnectedPlayers = Convert.ToInt16(fieldData[2]);
                            short maxConnectedPlayers = Convert.ToInt16(fieldData[3]);
                            int totalPlayerAccounts = Convert.ToInt32(fieldData[4]);
                            int turnNumber = Convert.ToInt32(fieldData[5]);
                            string serverMessage = fieldData[6];
                            int portNumber = Convert.ToInt32(fieldData[7]);

                            // The sound plays once for each line parsed without error.
                            Game.Instance.PlaySound("CivilizationLevelUp", SoundType.Interface);
                            ServerEntryList.Add(new ServerEntryForFindInternetGames(serverName, serverMessage, serverGameVersion, currentConnectedPlayers, maxConnectedPlayers, totalPlayerAccounts, turnNumber, portNumber));
                        }
                        catch (Exception e)
                        {
                            ZenmevelDebugging.ZenmevelDebugLog("Was Unable to parse this line as a server ad due to error; line: " + Environment.NewLine + businessRecordLine + Environment.NewLine + "error:" + e.Message, Verbosity.Displayed);
                        }
                    }
                }
            }

            // The flag is cleared only after parsing, and the grid is then rebuilt from the new
            // list.
            this.GetInternetServersWaitingOnResult = false;
            this.RefreshHostListGridFromData();
                                                       });
    }
}

/// <summary>
/// Holds one parsed advertisement; the Connect cell delegate reads ServerName, GameVersion, the
/// player counts and PortNumber.
/// </summary>
public class ServerEntryForFindInternetGames
{
    public string ServerName;
    public string ServerMessage;
    public GameVersion GameVersion;
    public short CurrentConnectedPlayers;
    public short MaxConnectedPlayers;
    public int TotalPlayerAccounts;
    public int TurnNumber;
    public int TotalNumberOfUnlocks;
    public int PortNumber;

    public ServerEntryForFindInternetGames(string ServerName, string ServerMessage, GameVersion GameVersion, short CurrentConnectedPlayers, short MaxConnectedPlayers, int TotalPlayerAccounts, int TurnNumber, int PortNumber)
    {
        this.ServerName = ServerName;
        this.ServerMessage = ServerMessage;
        this.GameVersion = GameVersion;
        this.CurrentConnectedPlayers = CurrentConnectedPlayers;
        this.MaxConnectedPlayers = MaxConnectedPlayers;
        this.TotalPlayerAccounts = TotalPlayerAccounts;
        this.TurnNumber = TurnNumber;
        this.PortNumber = PortNumber;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Joins the name and the message with a single space.
    /// </summary>
    public override string ToString()
    {
        return this.ServerName + " " + this.ServerMessage;
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Is responsible for supporting window which displays list of open games and allows player to join some of them.
/// </summary>
public class MultiplayerOpenRoomsWindow : MultiplayerWindowTemplate
{
    #region Editor Fields

    /// <summary>
    /// Reference to game object which is room panel (open and rooms panel cannot both stay active in one time).
    /// </summary>
    [SerializeField]
    private GameObject roomPanel;

    /// <summary>
    /// Reference to prefab of item which represents game in list of games to select.
    /// </summary>
    [SerializeField]
    private GameObject openRoomsListItemPrefab;

    /// <summary>
    /// Reference to grid of items representing open games.
    /// </summary>
    [SerializeField]
    private UIGrid listGrid;

    /// <summary>
    /// Label which displays amount of open games and is used as header of list.
    /// </summary>
    [SerializeField]
    private UILabel openRoomsCountLabel;

    /// <summary>
    /// Reference to panel with create room form.
    /// </summary>
    [SerializeField]
    private GameObject createRoomPanel;

    /// <summary>
    /// Reference to button which switches panel to the panel with form for creating room.
    /// </summary>
    [SerializeField]
    private UIButton createRoomButton;

    /// <summary>
    /// Reference to combo box madel from which choose mode of game which will be used during creating game.
    /// </summary>
    [SerializeField]
    private UIPopupList modesComboBox;

    /// <summary>
    /// Reference to combo box madel from which choose map of game which will be used during creating game.
    /// </summary>
    [SerializeField]
    private UIPopupList mapsComboBox;

    /// <summary>
    /// Reference to pop up window which contains input form for searching game name.
    /// </summary>
    [SerializeField]
    private GameObject searchPopUpWindow;

    /// <summary>
    /// Reference to input in search window.
    /// </summary>
    [SerializeField]
    private UIInput searchInput;

    /// <summary>
    /// Reference to pop up window which contains input form for password to selected game.
    /// </summary>
    [SerializeField]
    private GameObject passwordPopUpWindow;

    /// <summary>
    /// Reference to input in password window.
    /// </summary>
    [SerializeField]
    private UIInput passwordInput;

    /// <summary>
    /// Reference to label informing that there are no games fulfilling criteria.
    /// </summary>
    [SerializeField]
    private UILabel noRoomsFoundLabel;

    /// <summary>
    /// Reference to button which allows remove all filter.
    /// </summary>
    [SerializeField]
    private UIButton removeFiltersButton;

    /// <summary>
    /// Reference to sprite pointing create room button when there are no open games.
    /// </summary>
    [SerializeField]
    private UISprite createRoomPointerSprite;

    #endregion

    #region Properties and Fields

    /// <summary>
    /// Mockup list of open games.
    /// </summary>
    private List<RoomGameInfo> mockupOpenRoomsInfoList;

    /// <summary>
    /// Roomm id of game which player is currently joining. Needed if second player creates or deletes password during selecting that game.
    /// </summary>
    private string lastRequestedRoomID;

    /// <summary>
    /// Id of room that user tring to join. Used if password is validated.
    /// </summary>
    private string IDOfRoomToJoin;

    /// <summary>
    /// Password mark of room that user tring to join, as the list gives it. The server checks the typed password.
    /// </summary>
    private string passwordToRoomToJoin;

    /// <summary>
    /// Current status of game mode filter.
    /// </summary>
    private ModeFiltr modeFilter;

    /// <summary>
    /// Indicates if map filter is on or off.
    /// </summary>
    private bool mapFilterOn;

    /// <summary>
    /// Current map type selected in map filter.
    /// </summary>
    private Board.MapType mapTypeFilter;

    /// <summary>
    /// List of inicialized game list items which will represent open games.
    /// </summary>
    private List<MultiplayerGamesListItem> gamesListItems = new List<MultiplayerGamesListItem>();

    /// <summary>
    /// Indicates if list refreshing loop is running.
    /// </summary>
    private bool refreshingPanelLoopActive;

    /// <summary>
    /// Amount of open games on previous list refreshing.
    /// Used to detect cases when new games were recived from server and list needed to be updated.
    /// </summary>
    private int lastOpenRoomsCount;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Initialization of window.
    /// </summary>
    new private void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Registers necessary event handling methods each time window is switched to visible state.
    /// </summary>
    protected void OnEnable()
    {
        // Subscribed on every enable and removed in OnDisable, so showing the window again does
        // not add a second copy of each handler.
        base.OnEnable();
        MultiplayerHelper.MultiplayerHelperInstance.OnGamesListRecived += OnGamesListRecived;
        MultiplayerHelper.MultiplayerHelperInstance.OnJoined += OnJoinedToRoom;
        MultiplayerHelper.MultiplayerHelperInstance.OnCreateOrJoinToRoomFailed += OnJoinedError;

        SessionManager.Instance.OnRenewSessionnResult += OnRenewSessionnResult;

        // Forget any join requested during an earlier showing, so a late reply for it cannot
        // switch this window to the room panel.
        lastRequestedRoomID = null;
        // Zero makes the first list update after enabling reset the scroll position.
        lastOpenRoomsCount = 0;

        //call when filters should have initial values
        RemoveAllFilters();

        //ask for open games list refreshing
        MultiplayerHelper.MultiplayerHelperInstance.RefreashOpenSavedRoomsList();

        //start list refreshing loop
        StartCoroutine(refreshingPanelLoop());
    }

    /// <summary>
    /// Handling Android system hardware back button as click on back button.
    /// </summary>
    void Update()
    {
        // Escape closes the topmost pop-up first: the password window, then the search window.
        // Closing the search window this way also clears the search text. Only with neither open
        // does the base window handle it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (passwordPopUpWindow.activeInHierarchy)
                OnPasswordCancel();
            else if (searchPopUpWindow.activeInHierarchy)
                OnSearchFilterErased();
            else
                base.Update();
        }
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Refresh list of game items. New games are displayed and those which are not open any more are removed.
    /// </summary>
    public void RefreshGameLsit()
    {
        // The filter and sort helpers below remove entries from the list they are given.
        List<RoomGameInfo> visibleRoomList = MultiplayerHelper.MultiplayerHelperInstance.GetOpenRoomsList();

        // Filtering runs before sorting, so the sort only moves rooms that will be shown.
        visibleRoomList = getFilteredList(visibleRoomList);
        // Rooms without a password come first.
        visibleRoomList = getSortedByPublicStatusList(visibleRoomList);

        updateDisplayingList(visibleRoomList);
    }

    /// <summary>
    /// Call when filters should have initial values.
    /// </summary>
    public void RemoveAllFilters()
    {
        modeFilter = ModeFiltr.All;
        mapFilterOn = false;
        // These keys are the values the combo-box callbacks treat as "no filter".
        mapsComboBox.value = "AllMapsKey";
        modesComboBox.value = "AllModesKey";
        searchInput.value = string.Empty;

        // Redraw at once from the rooms already known, before the server answers the refresh
        // request.
        RefreshGameLsit();
    }

    /// <summary>
    /// Switches panel to the panel with form for creating room.
    /// </summary>
    public void SwitchToCreateRoomPanel()
    {
        switchToPanel(createRoomPanel);
        setPreviousPanelOfRoomPanelToCurrent();
    }

    #region Filters Callbacks

    /// <summary>
    /// Callback for mode filter combobox item change.
    /// </summary>
    public void OnModesComboBoxSelectionChanged()
    {
        // The value is compared with these keys. Any other value, including "AllModesKey", means
        // no mode filter.
        if (string.Equals(modesComboBox.value, "BasicTxt"))
            modeFilter = ModeFiltr.Basic;
        else if (string.Equals(modesComboBox.value, "StandardTxt"))
            modeFilter = ModeFiltr.Standard;
        else
            modeFilter = ModeFiltr.All;
        
        RefreshGameLsit();
    }

    /// <summary>
    /// Callback for map filter combobox item change.
    /// </summary>
    public void OnMapsComboBoxSelectionChanged()
    {
        // Cleared first, so "AllMapsKey" or a name matching no known map leaves the map filter
        // off.
        mapFilterOn = false;
        if (mapsComboBox.value != "AllMapsKey")
        {
            // Fills AddMapListItem.mapItems before it is searched.
            AddMapListItem.initMapsInfo();

            for (int map = 0; map < AddMapListItem.mapItems.Count; map++)
            {
                // Matched by display name, and the first matching map wins.
                if (string.Equals(mapsComboBox.value, AddMapListItem.mapItems[map].displayMapName))
                {
                    mapFilterOn = true;
                    mapTypeFilter = AddMapListItem.mapItems[map].type;
                    break;
                }
            }
        }
        RefreshGameLsit();
    }

    /// <summary>
    /// Callback for enter key using in search input field in search pop up windoww.
    /// </summary>
    public void OnSearchInputSubmited()
    {
        OnSearchFilterConfirmed();
    }

    /// <summary>
    /// Show search pop up window with form for searching a room.
    /// </summary>
    public void OnSearchButtonClicked()
    {
        StartCoroutine(PopUpWindow.ShowWindowAnimation(searchPopUpWindow));
    }

    /// <summary>
    /// Callback for conirm search button.
    /// </summary>
    public void OnSearchFilterConfirmed()
    {
        // Refreshed before the pop-up closes, so the list already reflects the new search text.
        RefreshGameLsit();
        StartCoroutine(PopUpWindow.CloseWindowAnimation(searchPopUpWindow, false));
        searchInput.isSelected = false;
    }

    /// <summary>
    /// Callback for clear input field within search pop up window.
    /// </summary>
    public void OnSearchFilterErased()
    {
        // Clearing the text removes the search filter. Confirming then redraws the list and closes
        // the pop-up.
        searchInput.value = string.Empty;
        OnSearchFilterConfirmed();
    }

    #endregion

    #region Password Callbacks

    /// <summary>
    /// Callback for conirm password in password pop up window.
    /// </summary>
    public void OnPasswordConfirmed()
    {
        // The popup close and the deselect happen first. The typed password is then read and sent.
        StartCoroutine(PopUpWindow.CloseWindowAnimation(passwordPopUpWindow, false));
        passwordInput.isSelected = false;

        // The server checks the password; a wrong one comes back as a join error.
        joinToRoom(IDOfRoomToJoin, passwordInput.value);
        // Cleared after the join request, so the next password pop-up starts empty.
        passwordInput.value = string.Empty;
    }

    /// <summary>
    /// Callback for cancel in password pop up window.
    /// </summary>
    public void OnPasswordCancel()
    {
        // Cleared on cancel as well, so a half-typed password is not shown for the next room.
        passwordInput.value = string.Empty;
        StartCoroutine(PopUpWindow.CloseWindowAnimation(passwordPopUpWindow, false));
        passwordInput.isSelected = false;
    }

    #endregion

    #endregion

    #region Private Methods

    /// <summary>
    /// Loop callback for refreshing game list. Game list refreshing is called on every second inside.
    /// </summary>
    private IEnumerator refreshingPanelLoop()
    {
        refreshingPanelLoopActive = true;
        // The displayed list is redrawn every second from rooms already known. A new list is asked
        // of the server only every tenth pass, about every 10 s. OnEnable has already asked once,
        // so the counter starts full.
        int openSavedGamesRefreshCounter = 10;

        // Ends once OnDisable clears the flag.
        while (refreshingPanelLoopActive)
        {
            RefreshGameLsit();

            openSavedGamesRefreshCounter--;
            if (openSavedGamesRefreshCounter <= 0)
            {
                openSavedGamesRefreshCounter = 10;
                MultiplayerHelper.MultiplayerHelperInstance.RefreashOpenSavedRoomsList();
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Callback for selecting game in list of games. Triggers joinToRoom method.
    /// </summary>
    /// <param name="roomID">ID of selected game.</param>
    private void OnGameSelected(object sender, string roomID, string password)
    {
        // A room that is no longer open gives null, and the selection is then ignored.
        RoomGameInfo roomDetails = MultiplayerHelper.MultiplayerHelperInstance.GetOpenRoomDetails(roomID);

        if (roomDetails != null)
        {
            GameMaps map = AddMapListItem.getMapItem(roomDetails.MapType);
            string mapName = map.mapName;
            // A map the player has not bought leads to the buy flow instead of a join.
            if (AddMapListItem.IsMapBought(map))
            {
                bool downloadStarted = GameObject.Find("BackgroundImg").GetComponent<DownloadMap>().DownloadMapIfNeeded(mapName);
                // If a download had to start, nothing is joined. The player selects the room again
                // once the map is present.
                if (!downloadStarted)
                {
                    // An empty password mark means a public room, joined without the password
                    // pop-up.
                    if (string.IsNullOrEmpty(password))
                        joinToRoom(roomID);
                    else
                        showPasswordToRoom(roomID, password);
                }
            }
            else
            {
                GameObject.Find("BackgroundImg").GetComponent<SaveGam>().BuyMap(map);
            }
        }
    }

    /// <summary>
    /// Callback for recived open games list event. Game list displaying is refreshed.
    /// </summary>
    private void OnGamesListRecived(object sender, List<RoomGameInfo> savedGamesList, List<RoomGameInfo> openRooms)
    {
        RefreshGameLsit();
    }

    /// <summary>
    /// Callback for joined to room event. It calls if current player joined some game room (with some open game).
    /// </summary>
    private void OnJoinedToRoom(object sender, string roomName, int playerInRoomCount)
    {
        // Only the room this window asked to join switches to the room panel. Joins started
        // elsewhere are ignored.
        if (string.Compare(roomName, lastRequestedRoomID) == 0)
        {
            switchToPanel(roomPanel);
            // Lets the room panel's back action return to this window.
            setPreviousPanelOfRoomPanelToCurrent();

            CloseLoadingPopUpWindow();
            // Cleared so updateDisplayingList may close loading pop-ups again.
            lastRequestedRoomID = null;
        }
    }

    /// <summary>
    /// Callback for joined to room failed event. Event is invoked when something goes wrong during joining to room. 
    /// </summary>
    /// <param name="message">Message with info why operation failed.</param>
    private void OnJoinedError(object sender, string message)
    {
        CloseLoadingPopUpWindow();
        ShowOperationFailedPopUpWithServerErrorMessage(message);
        // Cleared so a late join reply cannot switch panels after the error has been shown.
        lastRequestedRoomID = null;
    }

    /// <summary>
    /// Callback for renew session result event. Handling result to allow player watch open game list and join to games.
    /// </summary>
    private void OnRenewSessionnResult(object sender, bool success, string errorMessage)
    {
        CloseLoadingPopUpWindow();

        if (success)
            RefreshGameLsit();
        else
        {
            ShowInternetConnectionProblemPopUp();
            // Without a renewed session the list cannot be used, so the player is sent back to the
            // main menu.
            backToMainMenu();
        }
    }

    /// <summary>
    /// Callback for user disconnect event. Starts session renewal.
    /// </summary>
    protected override void OnUserDisconnected(object sender)
    {
        // If renewal started, the loading pop-up stays until OnRenewSessionnResult. Otherwise the
        // base disconnect handling runs.
        if (SessionManager.Instance.RenewSession(false))
            ShowLoadingPopUpWindow();
        else
            base.OnUserDisconnected(sender);
    }

    /// <summary>
    /// Joins to selected room with open game.
    /// </summary>
    /// <param name="roomID">ID of selected room.</param>
    /// <param name="password">Password typed for the room, if it has one.</param>
    private void joinToRoom(string roomID, string password = null)
    {
        // Set only when the request really started. OnJoinedToRoom matches against it, and
        // updateDisplayingList keeps the loading pop-up open while it is set.
        bool operationStarted = MultiplayerHelper.MultiplayerHelperInstance.JoinToRoom(roomID, password);
        ShowLoadingOrInternetConnectionProblemPopUp(operationStarted);
        lastRequestedRoomID = operationStarted ? roomID : null;
    }

    /// <summary>
    /// Shows pop up window with password input where user should type correct password in order to log in to game.
    /// </summary>
    /// <param name="roomID">ID of selected room.</param>
    /// <param name="password">Password mark of selected room.</param>
    private void showPasswordToRoom(string roomID, string password)
    {
        StartCoroutine(PopUpWindow.ShowWindowAnimation(passwordPopUpWindow));
        // Kept for OnPasswordConfirmed, which joins this room with the typed password.
        IDOfRoomToJoin = roomID;
        passwordToRoomToJoin = password;
    }

    /// <summary>
    /// Filter a games depending on input data using search parameters from controlls.
    /// </summary>
    /// <param name="listToFilter">List of games to filter.</param>
    private List<RoomGameInfo> getFilteredList(List<RoomGameInfo> listToFilter)
    {
        if (modeFilter != ModeFiltr.All)
        {
            if (modeFilter == ModeFiltr.Basic)
            {
                // Each filter walks backwards, so RemoveAt never skips the item that moves into
                // the freed index.
                for (int item = listToFilter.Count - 1; item >= 0; item--)
                    if (!listToFilter[item].IsBaseVariant)
                        listToFilter.RemoveAt(item);
            }
            else if (modeFilter == ModeFiltr.Standard)
            {
                for (int item = listToFilter.Count - 1; item >= 0; item--)
                    if (listToFilter[item].IsBaseVariant)
                        listToFilter.RemoveAt(item);
            }
        }

        if (mapFilterOn)
        {
            for (int item = listToFilter.Count - 1; item >= 0; item--)
                if (listToFilter[item].MapType != mapTypeFilter)
                    listToFilter.RemoveAt(item);
        }

        if (!string.IsNullOrEmpty(searchInput.value))
        {
            // Case-insensitive substring match: "abc" matches a room named "My ABC game".
            string searchString = searchInput.value.ToUpperInvariant();
            for (int item = listToFilter.Count - 1; item >= 0; item--)
                if (!listToFilter[item].DisplayRoomName.ToUpperInvariant().Contains(searchString))
                    listToFilter.RemoveAt(item);
        }

        return listToFilter;
    }

    /// <summary>
    /// Sort list of games. Games requiring password goes to the end of the list.
    /// </summary>
    /// <param name="listToSort">List of games to sort.</param>
    private List<RoomGameInfo> getSortedByPublicStatusList(List<RoomGameInfo> listToSort) 
    {
        // Stable split: rooms with a null or empty Password come first, then the rest, each group
        // in its original order. For example A(pw), B, C(pw), D becomes B, D, A, C.
        List<RoomGameInfo> sortedList = new List<RoomGameInfo>();
        for (int game = 0; game < listToSort.Count; game++)
        {
            if (string.IsNullOrEmpty(listToSort[game].Password))
            {
                sortedList.Add(listToSort[game]);
                listToSort.RemoveAt(game);
                // Stays on the same index after RemoveAt, because the next room has moved into it.
                game--;
            }
        }

        sortedList.AddRange(listToSort);

        return sortedList;
    }

    /// <summary>
    /// Update game list with games given by argument.
    /// </summary>
    /// <param name="currentList">List to display.</param>
    private void updateDisplayingList(List<RoomGameInfo> currentList)
    {
        // Items are reused by index and only created when the list grows. The select handler is
        // attached once, when the item is created, so a reused item never gets a second one.
        for (int i = 0; i < currentList.Count; i++)
        {
            if (gamesListItems.Count <= i)
            {
                GameObject roomsListItemGameObject = NGUITools.AddChild(listGrid.gameObject, openRoomsListItemPrefab);
                gamesListItems.Add(roomsListItemGameObject.GetComponent<MultiplayerGamesListItem>());
                gamesListItems[i].OnGameSelected += OnGameSelected;
            }

            gamesListItems[i].SetupItem(currentList[i], false, false);
        }

        //remove unneded list items
        for (int i = gamesListItems.Count - 1; i >= currentList.Count; i--)
        {
            NGUITools.Destroy(gamesListItems[i].gameObject);
            gamesListItems.RemoveAt(i);
        }

        //hide spacer above first item
        if (gamesListItems.Count > 0)
            gamesListItems[0].SetSpacerVisibility(false);

        // update indicator of games count
        openRoomsCountLabel.text = Localization.Get("OpenRoomsKey") + " " + currentList.Count;
        listGrid.Reposition();

        // show or hide info label if empty.
        if (currentList.Count == 0)
        {
            noRoomsFoundLabel.gameObject.SetActive(true);
            // The remove-filters button is offered only when some filter is active. With no filter
            // and no rooms, only the label and the create-room pointer appear.
            removeFiltersButton.gameObject.SetActive(modeFilter != ModeFiltr.All || mapFilterOn || !string.IsNullOrEmpty(searchInput.value));
            createRoomPointerSprite.gameObject.SetActive(true);
        }
        else
        {
            noRoomsFoundLabel.gameObject.SetActive(false);
            removeFiltersButton.gameObject.SetActive(false);
            createRoomPointerSprite.gameObject.SetActive(false);
        }

        //fix open rooms scroll posiotn when new games are received and list needs to be updated 
        if (lastOpenRoomsCount == 0)
            StartCoroutine(resetOpenRoomsScrollPositionWithDelay(0.1f));
        lastOpenRoomsCount = currentList.Count;

        // A join or a session renewal still waiting keeps its loading pop-up.
        if (lastRequestedRoomID == null && !SessionManager.Instance.IsSessionRenewing)
            CloseLoadingPopUpWindow();
    }

    /// <summary>
    /// Resets the open rooms scroll position with delay.
    /// </summary>
    /// <param name="delay">Amount of seconds to wait before method execution.</param>
    private IEnumerator resetOpenRoomsScrollPositionWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The grid's parent must carry a UIScrollView.
        listGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Sets current panel as previous panel of room panel.
    /// </summary>
    private void setPreviousPanelOfRoomPanelToCurrent()
    {
        MultiplayerRoomWindow roomPanelScript = roomPanel.GetComponent<MultiplayerRoomWindow>();
        roomPanelScript.SetPreviousPanel(gameObject);
    }

    #endregion

    #region Subscripted Members

    /// <summary>
    /// Game room search criterions. 
    /// </summary>
    public enum ModeFiltr
    {
        /// <summary>
        /// All means no mode filter is applied.
        /// </summary>
        All,
        Basic,
        Standard
    }

    #endregion
    
    /// <summary>
    /// Unregisters event handling methods when window is switched to inactive state.
    /// </summary>
    protected void OnDisable()
    {
        base.OnDisable();

        // The refresh loop ends at its next check.
        refreshingPanelLoopActive = false;

        // Unsubscribing is skipped for an instance that is no longer active.
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnGamesListRecived -= OnGamesListRecived;
            MultiplayerHelper.MultiplayerHelperInstance.OnJoined -= OnJoinedToRoom;
            MultiplayerHelper.MultiplayerHelperInstance.OnCreateOrJoinToRoomFailed -= OnJoinedError;
        }

        if (SessionManager.IsInstanceActive)
            SessionManager.Instance.OnRenewSessionnResult -= OnRenewSessionnResult;
    }
}

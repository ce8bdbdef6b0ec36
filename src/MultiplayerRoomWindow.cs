using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Is responsible for supporting window which displays list of players in selected room.
/// Players in room are often called "slots" because some room template have provided how many players must join game room
/// and all empty positions are called "slots". When room owner starts game all players who were not join to the room are replaced with AI.
/// </summary>
public class MultiplayerRoomWindow : MultiplayerWindowTemplate 
{
	#region Editor Fields

    /// <summary>
    /// Label indicating name of current room (game).
    /// </summary>
    [SerializeField]
    private UILabel roomsNameLabel;

    /// <summary>
    /// Label indicating basic information about current room. Map name, mode of game type and bounds of players amounf are displayed.
    /// </summary>
    [SerializeField]
    private UILabel roomsShortDetailsLabel;

    /// <summary>
    /// Button responsible for marking local player as ready to play.
    /// </summary>
    [SerializeField]
    private UIButton readyButton;

    /// <summary>
    /// Button responsible for starting current game room (only for room owner).
    /// </summary>
    [SerializeField]
    private UIButton startGameButton;

    /// <summary>
    /// Reference to grid of players rooms.
    /// </summary>
    [SerializeField]
    private UIGrid playerItmesGrid;

    /// <summary>
    /// Prefab of player list item.
    /// </summary>
    [SerializeField]
    private GameObject playerListItemPrefab;

    #endregion

    #region Properties and Fields

    /// <summary>
    /// Indicates if room refreshing loop is running.
    /// </summary>
    private bool refreshingPanelLoopActive;
    
    /// <summary>
    /// List of instantiated player items, each is representing one player in room.
    /// </summary>
    private List<PlayerInRoomListItem> playerListItems = new List<PlayerInRoomListItem>();

    #endregion

    #region Unity Methods 

    private new void Start()
    {
        base.Start();
    }

    protected void OnEnable()
    {
        base.OnEnable();
        // Subscribed on every enable and removed in OnDisable, so handlers are never doubled.
        MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerJoined += OnOtherPlayerJoined;
        MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerLeft += OnOtherPlayerLeaved;
        MultiplayerHelper.MultiplayerHelperInstance.OnGameStarted += OnGameStarted;

        SessionManager.Instance.OnRenewSessionnResult += OnRenewSessionnResult;

        // Name and details are set once per enable. Buttons and the players list are also
        // refreshed by the loop.
        roomsNameLabel.text = MultiplayerHelper.MultiplayerHelperInstance.GetDisplayNameOfCurrentGame();
        updateButtonsState();
        updateShortDetailsLabel();
        StartCoroutine(refreshingPanelLoop());
    }

    /// <summary>
    /// Handling Android system hardware back button as click on back button.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //Handling back button is not necessary in case when select color window is open
            SelectPawnColorWindow selectPawnColorPopupWindow = FindObjectOfType<SelectPawnColorWindow>();
            // While the pawn colour window exists, Escape does nothing here, so picking a colour
            // never leaves the room.
            if (selectPawnColorPopupWindow == null)
                OnLeaveRoomClicked();
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Callback for leaving current room. If player is ready and confirm window is not shown - just send command to multiplayer helper.
    /// </summary>
    public void OnLeaveRoomClicked()
    {
        // A player who is already ready leaves without a confirmation. A player who is not ready
        // must confirm first.
        if (MultiplayerHelper.MultiplayerHelperInstance.IsLocalPlayerReadyToPlay())
        {
            bool operationStarted = MultiplayerHelper.MultiplayerHelperInstance.LeaveRoom(false);
            ShowLoadingOrInternetConnectionProblemPopUp(operationStarted);
        }
        else
        {
            PopUpWindow.ShowConfirmRequestWindow(Localization.Get("ConfirmLeaveRoomKey"), OnCloseWindowWithConfirmOption);
        }
    }

    /// <summary>
    /// Callback ready to game button. Emits event to server that current player is ready to start the game.
    /// </summary>
    public void OnReadyClicked()
    {
        MultiplayerHelper.MultiplayerHelperInstance.SetLocalPlayerReadyToPlay();
    }

    /// <summary>
    /// Callback for start game button clicked. Sends request and marks him as a ready to start.
    /// </summary>
    public void OnStartGameClicked()
    {
        // A start that is refused is only logged, and the button stays as updateButtonsState set
        // it.
        if (!MultiplayerHelper.MultiplayerHelperInstance.StartGame(true))
            Debug.Log("Game not started! Did everyone get ready? Are you the owner of the room?");
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Callback for confirm window which appears if user tries to leave room before being ready or if waiting is too long.
    /// </summary>
    /// <param name="userConfirmedAction">Indicates if player want to exit a game or cancel his request and wait.</param>
    private void OnCloseWindowWithConfirmOption(bool userConfirmedAction)
    {
        if (userConfirmedAction)
        {
            bool operationStarted = MultiplayerHelper.MultiplayerHelperInstance.LeaveRoom(true);
            ShowLoadingOrInternetConnectionProblemPopUp(operationStarted);
        }
    }

    /// <summary>
    /// Loop callback for refreshing room content. All buttons states and displaying players list are refreshed.
    /// </summary>
    private IEnumerator refreshingPanelLoop()
    {
        // Polls every 0.65 s and stops as soon as the player is no longer connected and in the
        // room.
        refreshingPanelLoopActive = true;

        while (refreshingPanelLoopActive)
        {
            if (!MultiplayerHelper.MultiplayerHelperInstance.IsConnectedAndInRoom)
            {
                refreshingPanelLoopActive = false;
                // During a session renewal, OnRenewSessionnResult decides instead: it restarts
                // this loop or goes to the main menu.
                if (!SessionManager.Instance.IsSessionRenewing) //renew session event will handle this
                    OnRoomLeft();
                break;
            }

            refreshPlayersList();
            updateButtonsState();
            
            yield return new WaitForSeconds(0.65f);
        }
    }

    /// <summary>
    /// Callback for starting game. Basically this method loads game scene which causes displaying game form.
    /// </summary>
    private void OnGameStart(object sender)
    {
        Debug.Log("Game is starting...");

        GameStateSingleton.LoadGameFromRoom(true);
        Application.LoadLevel("CameraStaging");
    }

    /// <summary>
    /// Callback for joining other player event. Refreshes players list with this new one.
    /// </summary>
    /// <param name="roomName">Room name (only for getting confirmation for which room this method is called).</param>
    /// <param name="amountOfPlayersInRoom">Amount of players in room after new player join.</param>
    private void OnOtherPlayerJoined(object sender, string roomName, int amountOfPlayersInRoom) 
    {
        refreshPlayersList();
    }

    /// <summary>
    /// Callback for other player leave room event. Refreshes players list without this player.
    /// </summary>
    private void OnOtherPlayerLeaved(object sender, string roomName, int amountOfPlayersInRoom)
    {
        refreshPlayersList();
    }

    /// <summary>
    /// Callback for other player started game. Basically this method loads game scene which causes displaying game form.
    /// </summary>
    private void OnGameStarted(object sender)
    {
        // Called before the game scene is loaded.
        MultiplayerHelper.MultiplayerHelperInstance.SetBackgroundService(true);
        GameStateSingleton.LoadGameFromRoom(true);
        Application.LoadLevel("CameraStaging");
    }

    /// <summary>
    /// Callback for player list item event. It calls when player wants to change  color of pawns he controlls.
    /// </summary>
    private void OnChangePawnColorButtonClicked(object sender)
    {
        List<PlayerInfo.PlayerColor> untakenColors = MultiplayerHelper.MultiplayerHelperInstance.GetUntakenPawnColorsList(null);
        SelectPawnColorWindow.ShowPawnColorSelectionWindow(untakenColors, OnNewPawnColorSelected);
    }

    /// <summary>
    /// Callback for selecting new pawn color from select pawn color form. Pawns color are in this callback sent to server side.
    /// </summary>
    /// <param name="newPawnColor">Selected new color for pawns.</param>
    private void OnNewPawnColorSelected(PlayerInfo.PlayerColor newPawnColor)
    {
        MultiplayerHelper.MultiplayerHelperInstance.TakePawnColor(newPawnColor);
    }

    /// <summary>
    /// Callback for room left event. Switches to panel in previous state.
    /// </summary>
    private void OnRoomLeft()
    {
        CloseLoadingPopUpWindow();
        BackToPreviousPanel();
    }

    /// <summary>
    /// Callback for renew session result event. Handling result to allow player watch room content.
    /// </summary>
    private void OnRenewSessionnResult(object sender, bool success, string errorMessage)
    {
        CloseLoadingPopUpWindow();

        if (success)
        {
            updateButtonsState();
            // The loop stopped when the connection dropped, so it is started again here.
            StartCoroutine(refreshingPanelLoop());
        }
        else
        {
            ShowInternetConnectionProblemPopUp();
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
        if (SessionManager.Instance.RenewSession(true))
            ShowLoadingPopUpWindow();
        else
            base.OnUserDisconnected(sender);
    }

    /// <summary>
    /// Updata buttons states - start button when room owner is viewing panel and ready button for all players.
    /// </summary>
    private void updateButtonsState()
    {
        //only owner have this button
        bool isOwner = MultiplayerHelper.MultiplayerHelperInstance.IsLocalPlayerRoomOwner;
        startGameButton.gameObject.SetActive(isOwner);

        // The start button's own position is never changed. Only the ready button is moved
        // relative to it.
        Vector3 position = startGameButton.transform.localPosition;
        if (isOwner)
        {
            // The owner's ready button is mirrored opposite the start button: start at x = 120
            // puts ready at x = -120. Other players get it centred at x = 0.
            position.x = -position.x;
            startGameButton.isEnabled = MultiplayerHelper.MultiplayerHelperInstance.CanGameBeStartedByLocalPlayer();
        }
        else
            position.x = 0;
        readyButton.transform.localPosition = position;
        // Once the player is ready, the ready button stays disabled.
        readyButton.isEnabled = !MultiplayerHelper.MultiplayerHelperInstance.IsLocalPlayerReadyToPlay();
    }

    /// <summary>
    /// Updates the label text with current game short details. Map type, mode - basic/standard, amound of players and mode is displayed.
    /// </summary>
    private void updateShortDetailsLabel()
    {
        Board.MapType mapType = MultiplayerHelper.MultiplayerHelperInstance.GetMapTypeOfCurrentGame();
        GameMaps map = AddMapListItem.getMapItem(mapType);
        string modeName = MultiplayerHelper.MultiplayerHelperInstance.HasCurrentGameBaseRules()?Localization.Get("BasicTxt"):Localization.Get("StandardTxt");
        // Reads for example "MapName (2-4), Basic".
        roomsShortDetailsLabel.text = map.displayMapName + " (" + map.minPlayers + "-" + map.maxPlayers + "), " + modeName;
    }

    /// <summary>
    /// Refreshes games list player items. Method is creating and destroying items and invokes grid components reposition. 
    /// </summary>
    private void refreshPlayersList()
    {
        List<MultiplayerHelper.MultiplayerPlayerInfo> currentList = MultiplayerHelper.MultiplayerHelperInstance.GetMultiplayerPlayersInfoList();

        bool needsRepositioningGrid = false;
        for (int i = 0; i < currentList.Count; i++)
        {
            // One item is added for each missing index, so the items stay aligned with
            // currentList.
            if (i == playerListItems.Count)
            {
                GameObject playerListItemGameObject = NGUITools.AddChild(playerItmesGrid.gameObject, playerListItemPrefab);
                playerListItems.Add(playerListItemGameObject.GetComponent<PlayerInRoomListItem>());
                playerListItems[i].OnChangePawnColorButtonClicked += OnChangePawnColorButtonClicked;
                needsRepositioningGrid = true;
            }

            // Slots are numbered from 1.
            playerListItems[i].Setup(i + 1, currentList[i].Nickname, currentList[i].IsLocal, currentList[i].Ready, currentList[i].PlayerPawnColor);
        }

        //remove unneded list items
        for (int i = playerListItems.Count - 1; i >= currentList.Count; i--)
        {
            NGUITools.Destroy(playerListItems[i].gameObject);
            playerListItems.RemoveAt(i);
            needsRepositioningGrid = true;
        }

        // The grid is repositioned and the scroll reset only when items were added or removed, so
        // the frequent refresh does not make the list jump.
        if (needsRepositioningGrid)
        {
            playerItmesGrid.Reposition();
            playerItmesGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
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

        // Unsubscribing is skipped for instances that are no longer active.
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerJoined -= OnOtherPlayerJoined;
            MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerLeft -= OnOtherPlayerLeaved;
            MultiplayerHelper.MultiplayerHelperInstance.OnGameStarted -= OnGameStarted;
        }

        if (SessionManager.IsInstanceActive)
            SessionManager.Instance.OnRenewSessionnResult -= OnRenewSessionnResult;
    }
}

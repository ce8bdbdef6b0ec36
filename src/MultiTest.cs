using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// API HOW-TO.
/// </summary>
public class MultiTest : MonoBehaviour {
    [SerializeField]
    private Text savedGames;
    [SerializeField]
    private Text openRooms;
    [SerializeField]
    private Text status;
    [SerializeField]
    private Button loadGameButton;
    
    string longLog;
    
    /// <summary>
    /// To use an API of the MultiplayerHelper class you need to register to its callbacks.
    /// (Called only on our side - other devices don't see that.)
    /// </summary>
    void Start () {
        Debug.Log(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

        // Reading the property creates the FacebookHelper object if none exists yet. FB.Init
        // therefore starts when this screen opens rather than on the first Facebook action.
        FacebookHelper fb= FacebookHelper.FacebookHelperInstance;

        // Call when list of games is received.
        MultiplayerHelper.MultiplayerHelperInstance.OnGamesListRecived 
                               += this.OnGameListRecived;

        // Called when game has started.
        MultiplayerHelper.MultiplayerHelperInstance.OnGameStarted
                               += this.OnGameStart;

        // Called when you joined to a room.
        MultiplayerHelper.MultiplayerHelperInstance.OnJoined
                               += this.OnJoined;

        // Called when other player joined to a room you are a member of.
        MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerJoined
                               += this.OnOtherPlayerJoined;
    }

    void Update () {
        // Escape also matches the Android back key, so pressing back quits the app from this
        // screen.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            quitApp();
        }
    }

    /// <summary>
    /// <para>In this callback ypu can update UI, e.g. how many players are currently in room.</para>
    /// </summary>
    /// <param name="sender">unused</param>
    /// <param name="roomName">string name of room to which player joined.
    /// Arrived from Photon server.</param>
    /// <param name="amountOfPlayersInRoom">integer number of players in room.
    /// Arrived from Photon server.
    /// </param>
    private void OnJoined(object sender, string roomName, int amountOfPlayersInRoom) {
        // amountOfPlayersInRoom counts all members reported by the server, while this figure
        // counts only active ones. For example, "Players in room: 3 (Online: 2)" means one member
        // is not active.
        int onlinePlayersInRoom = MultiplayerHelper.MultiplayerHelperInstance.GetNumberOfActivePlayersInRoom();
        status.text = string.Format("Joined to room {0}, Players in room: {1} (Online: {2})",
                roomName, amountOfPlayersInRoom, onlinePlayersInRoom);
        // Loading a saved state is offered only when the game in the joined room has already
        // started.
        loadGameButton.interactable
                = MultiplayerHelper.MultiplayerHelperInstance.IsGameStarted();
    }

    /// <summary>
    /// <para>In this callback you can update UI, e.g. how many players are currently in room.</para>
    /// </summary>
    /// <param name="sender">unused</param>
    /// <param name="roomName">string name of room to which player joined.
    /// Arrived from Photon server.</param>
    /// <param name="amountOfPlayersInRoom">integer number of players in room.
    /// Arrived from Photon server.
    /// </param>
    private void OnOtherPlayerJoined(object sender, string roomName, int amountOfPlayersInRoom) {
        int onlinePlayersInRoom = MultiplayerHelper.MultiplayerHelperInstance.GetNumberOfActivePlayersInRoom();
        status.text = string.Format("Other player joined to room {0}, Players in room: {1} (Online: {2})",
                roomName, amountOfPlayersInRoom, onlinePlayersInRoom);
    }

    /// <summary>
    /// Issue a request for creating new room with standard rules.
    /// </summary>
    public void CreateRoom() {
        if (MultiplayerHelper.MultiplayerHelperInstance.CreateRoom(
                "Test Room",
                Board.MapType.MAP_000_USA,
                false,
                null)) {
            status.text = "Create room (standard rules) request sent.";
        }
    }

    /// <summary>
    /// Issue a request for creating new room with basic rules.
    /// </summary>
    public void CreateRoomBasic() {
        if (MultiplayerHelper.MultiplayerHelperInstance.CreateRoom(
                "Test Room",
                Board.MapType.MAP_000_USA,
                true, null)) {
            status.text = "Create room (basic rules) request sent.";
        }
    }

    /// <summary>
    /// <para>Joins to last room on list.</para>
    /// </summary>
    public void JoinRoom() {
       
        List<RoomGameInfo> roomGameInfos
                = MultiplayerHelper.MultiplayerHelperInstance.GetSavedGamesInfo();
        // An empty list does nothing and leaves the status text unchanged.
        if (roomGameInfos.Count > 0) {
            // This takes the last saved game, while JoinToOpenRoom takes the first open room.
            if (MultiplayerHelper.MultiplayerHelperInstance.JoinToRoom(
                                  roomGameInfos[roomGameInfos.Count-1].RoomName) ) {
                this.status.text = "Joining to room " + roomGameInfos[roomGameInfos.Count-1].RoomName + "...";
            }
        }

    }

    /// <summary>
    /// Method is called when player touches "exit" button.
    /// </summary>
    public void LeaveRoom() {
        MultiplayerHelper.MultiplayerHelperInstance.LeaveRoom(false);
    }

    /// <summary>
    /// When in some rare circumstances game crashes or interupts we need a way
    /// to reset room and unlock opponents. This function is a solution.
    /// </summary>
    public void AbandonRoom() {
        MultiplayerHelper.MultiplayerHelperInstance.LeaveRoom(true);
    }

    /// <summary>
    /// Save the game state on the server.
    /// </summary>
    public void SaveGame() {

        // Take current state of the game.
        GameStateSingleton.loadGameFromLog(this.longLog, false);

        // Order matters here: the state is loaded from longLog before the remote save is
        // requested.
        MultiplayerHelper.MultiplayerHelperInstance.SaveGameRemote();

    }

    /// <summary>
    /// <para>Load the saved game state from the server and start the game scene.</para>
    /// </summary>
    public void LoadGame() {

        // This is set before the scene change. The room state is loaded into GameStateSingleton
        // before CameraStaging loads, the same order OnGameStart uses.
        MultiplayerHelper.MultiplayerHelperInstance.SetBackgroundService(true);
        GameStateSingleton.LoadGameFromRoom(true);
        Application.LoadLevel("CameraStaging");
        this.status.text = "Loading game state...";
    }

    /// <summary>
    /// Log-in to the multiplayer server with test credentials.
    /// </summary>
    public void Login(){
        if(MultiplayerHelper.MultiplayerHelperInstance.LoginToMultiplayer(
            "TestUserOne",
            "TEST_PASSWORD"
            )) {
                // The status only reports that the request was sent; this screen does not show
                // whether the login succeeded.
                this.status.text = "Log in request sent.";
        }
    }

    /// <summary>
    /// Log in to test id associated with saved online sessions
    /// </summary>
    public void LoginWithTestId()
    {
        if (MultiplayerHelper.MultiplayerHelperInstance.LoginToMultiplayer(
            "TestUserTwo",
            "TEST_PASSWORD"           
            )) 
        {
            this.status.text = "Log in request sent.";
        }
    }

    /// <summary>
    /// Log in specific player 
    /// </summary>
    public void LoginAA()
    {
        if (MultiplayerHelper.MultiplayerHelperInstance.LoginToMultiplayer(
            "TestUserThree",
            "TEST_PASSWORD"           
            )) 
        {
            this.status.text = "Log in request sent.";
        }
    }

    /// <summary>
    /// Log in without specifying all login details a test player is logged in
    /// </summary>
    public void LoginTestPlayer()
    {
        // With no arguments, the helper picks the test player itself.
        if (MultiplayerHelper.MultiplayerHelperInstance.LoginToMultiplayer())
        {
            this.status.text = "Log in request sent.";
        }
    }

    /// <summary>
    /// Join the first room on the list of open rooms.
    /// </summary>
    public void JoinToOpenRoom() {
        
        List<RoomGameInfo> roomGameInfos
                = MultiplayerHelper.MultiplayerHelperInstance.GetOpenRoomsList();
        if (roomGameInfos.Count > 0) {
            if (MultiplayerHelper.MultiplayerHelperInstance.JoinToRoom(
                                  roomGameInfos[0].RoomName) ) {
                this.status.text = "Joining to room " + roomGameInfos[0].RoomName + "...";
            }
        }
    }

    /// <summary>
    /// Lets other players in the room see that you can start the game.
    /// </summary>
    public void SetReady() {
        if (MultiplayerHelper.MultiplayerHelperInstance.SetLocalPlayerReadyToPlay()) {
            this.status.text = "You are ready to play ;-)";
        }
    }

    /// <summary>
    /// <para> Starts the game and sends OnGameStart calback to each participant. </para>
    /// </summary>
    public void StartGame() {
        // Host informs everybody and local player to start the game.
        if (!MultiplayerHelper.MultiplayerHelperInstance.StartGame(false)) {
            Debug.Log("Game not started!");
            // The text lists likely causes of a false result. On success nothing is shown here,
            // because OnGameStart updates the status.
            this.status.text = "Game not started! Did everyone get ready? Are you the owner of the room?";
        }
    }

    /// <summary>
    /// <para> Game starting, client loads the saved data from the room and starts the game scene.</para>
    /// </summary>
    /// <param name="sender"> Unused.</param>
    private void OnGameStart(object sender) {
        // This is raised on every participant, including the one who called StartGame, so the host
        // also reaches CameraStaging through this handler.
        this.status.text = "Game is starting...";

        // Load the stored GameState from the room and reinitialize the Board.
        GameStateSingleton.LoadGameFromRoom(true);

        // Start the actual gameplay activity.
        Application.LoadLevel("CameraStaging");
    }

    /// <summary>
    /// <para>Recived information from Photon Server of saved games list and open games list.</para>
    /// <para>Displays saved game list.</para>
    /// <para>Displays open room list.</para>
    /// </summary>
    /// <param name="sender"> Unused.</param>
    /// <param name="savedGamesList">List of saved games info, contains name of room game name (RoomName).</param>
    /// <param name="openRoomsList">List of open games info.</param>
    private void OnGameListRecived(object sender,
                List<RoomGameInfo> savedGamesList, List<RoomGameInfo> openRoomsList) {
        // Builds a count header and then one room name per line. For example, two saved rooms A
        // and B give "Saved Games: 2\nA\nB". Both lists must be non-null.
        string debugString = "Saved Games: " + savedGamesList.Count;
        foreach (RoomGameInfo roomGameInfo in savedGamesList) {
            debugString += "\n" + roomGameInfo.RoomName;
        }
        this.savedGames.text = debugString;
        debugString = "Open Rooms: " + openRoomsList.Count;
        foreach (RoomGameInfo roomGameInfo in openRoomsList) {
            debugString += "\n" + roomGameInfo.RoomName;
        }
        this.openRooms.text = debugString;

        status.text = "Games list recived.";
    }

    /// <summary>
    /// <para>Request Photon server for saved games and open rooms list.</para>
    /// </summary>
    public void RefreshRoomsList() {
        // The results arrive through OnGameListRecived, which replaces both list texts.
        if (MultiplayerHelper.MultiplayerHelperInstance.RefreashSavedRoomsList()) {
            this.status.text = "Get games list request sent.";
        }
    }

    /// <summary>
    /// <para>This is one of posibble way to log to Photon server . </para>
    /// </summary>
    public void LogInViaFacebook() {
        if (MultiplayerHelper.MultiplayerHelperInstance.LoginViaFacebook()) {
            this.status.text = "Log in request sent.";
        }
    }
    
    /// <summary>
    /// <para>Function to load a sigle palyer game from inside the multiplayer scene.</para>
    /// </summary>
    public void LoadSinglePlayerGame()
    {        
        Application.LoadLevel("PlayerStaging");
    }

    /// <summary>
    /// <para>Quit the application.</para>
    /// </summary>
    public void quitApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// <para>Unregister from all callbacks.</para>
    /// </summary>
    private void OnDestroy()
   {
       // Each handler added in Start is removed here so the helper stops calling into this
       // destroyed screen. The check skips this when no helper instance is active.
       if(MultiplayerHelper.IsMultiplayerHelperInstanceActive) {
           MultiplayerHelper.MultiplayerHelperInstance.OnGamesListRecived -= this.OnGameListRecived;
           MultiplayerHelper.MultiplayerHelperInstance.OnGameStarted -= this.OnGameStart;
           MultiplayerHelper.MultiplayerHelperInstance.OnJoined -= this.OnJoined;
           MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerJoined -= this.OnOtherPlayerJoined;
       }
   }

    /// <summary>
    /// Example of how to use TakePawnColor method.
    /// </summary>
    public void TakePawnColor() {
        if (MultiplayerHelper.MultiplayerHelperInstance.TakePawnColor(
                                           PlayerInfo.PlayerColor.colorP2)) {
            Debug.Log("Take pawn color request sent.");
        } else {
            Debug.Log("Take pawn color request NOT sent.");
        }
    }
}

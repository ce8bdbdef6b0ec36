/*
 * Creates an online room from the form and waits for the outcome. The create click sends the
 * request and sets creating. The join and failure handlers, subscribed in OnEnable, act only while
 * creating is set, so a join or failure started elsewhere leaves this form alone. Each handler
 * clears the flag first, so one request gets one answer.
 */
using UnityEngine;

/// <summary>
/// The form the open rooms window switches to: a room's name, map, rules and an optional password.
/// A map that must be bought opens the store instead; the new room's panel follows its creation.
/// </summary>
public class MultiplayerCreateRoomWindow : MultiplayerWindowTemplate
{
    [SerializeField]
    private UIInput nameInput;
    [SerializeField]
    private UIInput passwordInput;
    [SerializeField]
    private UIPopupList mapsComboBox;
    [SerializeField]
    private UIPopupList modesComboBox;
    [SerializeField]
    private GameObject roomPanel;

    private bool creating;

    protected void OnEnable()
    {
        base.OnEnable();
        MultiplayerHelper.MultiplayerHelperInstance.OnJoined += OnJoinedToRoom;
        MultiplayerHelper.MultiplayerHelperInstance.OnCreateOrJoinToRoomFailed += OnCreateError;
    }

    public void OnCreateRoomClicked()
    {
        AddMapListItem.initMapsInfo();
        // A map name that matches no item falls back to the USA map.
        GameMaps map = AddMapListItem.mapItems.Find(m => m.displayMapName == mapsComboBox.value) ?? AddMapListItem.getMapItem(Board.MapType.MAP_000_USA);
        if (!AddMapListItem.IsMapBought(map))
        {
            GameObject.Find("BackgroundImg").GetComponent<SaveGam>().BuyMap(map);
            return;
        }
        // creating stays false when there is no client, since CreateRoom then returns false; the
        // mode value "BasicTxt" picks the basic rules.
        creating = MultiplayerHelper.MultiplayerHelperInstance.CreateRoom(nameInput.value, map.type, modesComboBox.value == "BasicTxt", passwordInput.value);
        ShowLoadingOrInternetConnectionProblemPopUp(creating);
    }

    private void OnJoinedToRoom(object sender, string roomName, int playersInRoom)
    {
        if (creating)
        {
            creating = false;
            CloseLoadingPopUpWindow();
            switchToPanel(roomPanel);
        }
    }

    private void OnCreateError(object sender, string message)
    {
        if (creating)
        {
            creating = false;
            CloseLoadingPopUpWindow();
            ShowOperationFailedPopUpWithServerErrorMessage(message);
        }
    }

    protected void OnDisable()
    {
        base.OnDisable();
        // The getter would create a new helper object while this window shuts down, so the
        // instance is checked first.
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnJoined -= OnJoinedToRoom;
            MultiplayerHelper.MultiplayerHelperInstance.OnCreateOrJoinToRoomFailed -= OnCreateError;
        }
    }
}

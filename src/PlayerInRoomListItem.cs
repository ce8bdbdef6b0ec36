/*
 * Shows one row of a room's player list. Setup fills the order number, name, local flag, ready
 * state and pawn sprite, and later calls can update the ready state or the pawn color on their
 * own. The color button is enabled only for the local player who is not yet ready, so setting
 * IsLocalPlayer re-applies the current ready state. Clicking the color button raises
 * OnChangePawnColorButtonClicked with this row as the sender.
 */
using UnityEngine;


public class PlayerInRoomListItem : MonoBehaviour {

    public delegate void OnChangePawnColorButtonClickedHandler(object sender);
    public event OnChangePawnColorButtonClickedHandler OnChangePawnColorButtonClicked;

    [SerializeField]
    private UILabel orderNumberLabel;
    [SerializeField]
    private UILabel playersNameLabel;
    [SerializeField]
    private UILabel playersStatusLabel;
    [SerializeField]
    private UIButton pawnColorSelectionButton;
    [SerializeField]
    private UISprite pawnSprite;    
    [SerializeField]
    private UISprite checkSprite;

    const string readyToPlayKey = "ReadyToPlayKey";
    const string consideringKey = "ConsideringKey";

    private bool isLocalPlayer;

    public bool IsLocalPlayer
    {
        get
        {
            return this.isLocalPlayer;
        }
        set
        {
            isLocalPlayer = value;
            SetReadyToPlayStatus(this.IsReadyToPlay);
        }
    }

    /// <summary>
    /// Ready state lives only in the check sprite's own active state, whether or not this row's
    /// hierarchy is active.
    /// </summary>
    public bool IsReadyToPlay
    {
        get
        {
            return this.checkSprite.gameObject.activeSelf;
        }
    }

	void Start () {
	
	}	

    public void Setup(int orderNumber, string playersName, bool isLocal, bool readyToPlay, PlayerInfo.PlayerColor playerColor)
    {
        // Example: orderNumber 3 is shown as "3.".
        orderNumberLabel.text = orderNumber.ToString() + ".";
        playersNameLabel.text = playersName;
        // Writes the field, not the property, so the button state is applied only once, by
        // SetReadyToPlayStatus just below.
        isLocalPlayer = isLocal;

        SetReadyToPlayStatus(readyToPlay);
        SetNewPawnColor(playerColor);
    }

    public void OnPawnColorSelectionClicked()
    {
        // The null check stops an exception when no listener has subscribed.
        if (OnChangePawnColorButtonClicked != null)
        {
            OnChangePawnColorButtonClicked(this);
        }
    }

    public void SetReadyToPlayStatus(bool readyToPlay)
    {
        checkSprite.gameObject.SetActive(readyToPlay);

        playersStatusLabel.text = readyToPlay == false ? Localization.Get(consideringKey) : Localization.Get(readyToPlayKey);

        // Example: a local player who is already ready gets a disabled button, and a remote
        // player's button is always disabled.
        pawnColorSelectionButton.isEnabled = isLocalPlayer && !readyToPlay;
    }

    public void SetNewPawnColor(PlayerInfo.PlayerColor playerColor)
    {
        pawnSprite.spriteName = GamePlay.GetSpriteNameOfPawn(playerColor);
    }
}

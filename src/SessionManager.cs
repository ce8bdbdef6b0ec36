
/// <summary>
/// Renews an online session that has been lost: signs in again and, when asked, goes back into the
/// room, then reports how it went.
/// </summary>
public class SessionManager
{
    public delegate void OnRenewSessionnResultHandler(object sender, bool success, string errorMessage);

    public event OnRenewSessionnResultHandler OnRenewSessionnResult;

    private static SessionManager instance;

    public static SessionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SessionManager();
            }
            return instance;
        }
    }

    public static bool IsInstanceActive
    {
        get { return instance != null; }
    }

    public bool IsSessionRenewing
    {
        get;
        private set;
    }

    /// <summary>Starts the renewal, back into the room with rejoinRoom; false when it cannot start.</summary>
    public bool RenewSession(bool rejoinRoom)
    {
        IsSessionRenewing = MultiplayerHelper.MultiplayerHelperInstance.renewSession(rejoinRoom, OnRenewed);
        return IsSessionRenewing;
    }

    private void OnRenewed(bool success, string errorMessage)
    {
        IsSessionRenewing = false;
        if (OnRenewSessionnResult != null)
        {
            OnRenewSessionnResult(this, success, errorMessage);
        }
    }
}

/// <summary>
/// Keeps the online session alive and renews it when it has run out.
/// </summary>
public class SessionManager
{
    public delegate void OnRenewSessionnResultHandler(object sender, bool success, string errorMessage);

    public event OnRenewSessionnResultHandler OnRenewSessionnResult;

    public static SessionManager Instance
    {
        get
        {
            throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }
    }

    public static bool IsInstanceActive
    {
        get
        {
            throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }
    }

    public bool IsSessionRenewing
    {
        get
        {
            throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }
    }

    public bool RenewSession(bool flag)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }
}

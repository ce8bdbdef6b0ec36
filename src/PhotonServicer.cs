/// <summary>
/// Services the online connection at a fixed interval, the interval the AI's wait loops also use.
/// </summary>
public class PhotonServicer
{
    public static float ServiceTimeInterval;
}

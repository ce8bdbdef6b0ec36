
/// <summary>
/// How often the waiting loops look again for a move that has come from the room.
/// </summary>
public class PhotonServicer
{
    public static float ServiceTimeInterval = 0.1f;
}

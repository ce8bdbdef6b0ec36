/// <summary>
/// Tells whether a click went to the game screen's panels rather than to the map.
/// </summary>
public class DisablePanelRoll
{
    public static bool guiClick;

    public static bool checkFlag()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}


/// <summary>
/// Keeps the bottom panel and the map from reacting while the goods are being handled, and
/// marks a press that a GUI element took, so it does not count as a tap on the map.
/// </summary>
public class DisablePanelRoll
{
    public static bool guiClick;

    public static bool checkFlag()
    {
        return GamePlay.onGui;
    }
}

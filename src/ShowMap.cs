using UnityEngine;

/// <summary>
/// The map window of the game screen, which can be minimized and restored.
/// </summary>
public class ShowMap : MonoBehaviour
{
    public static ShowMap ShowMapInstance
    {
        get
        {
            throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
        }
    }

    public bool IsWindowMinimized
    {
        get
        {
            throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
        }
    }

    public void toggleMap()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

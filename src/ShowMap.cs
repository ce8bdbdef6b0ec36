using UnityEngine;

/// <summary>
/// The map window, which a player may minimize to look at the board behind the game's canvases.
/// </summary>
public class ShowMap : MonoBehaviour
{
    public GameObject mapWindow;

    public static ShowMap ShowMapInstance
    {
        get;
        private set;
    }

    public bool IsWindowMinimized
    {
        get;
        private set;
    }

    void Awake()
    {
        ShowMapInstance = this;
    }

    public void toggleMap()
    {
        IsWindowMinimized = !IsWindowMinimized;
        if (mapWindow != null)
        {
            mapWindow.SetActive(!IsWindowMinimized);
        }
    }
}

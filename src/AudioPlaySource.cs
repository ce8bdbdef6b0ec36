using UnityEngine;

/// <summary>
/// The audio settings on the main camera: whether sound effects and music are on. Both are on until
/// the settings store 0 under "Effects" or "Music".
/// </summary>
public class AudioPlaySource : MonoBehaviour
{
    public bool isEffects()
    {
        return PlayerPrefs.GetInt("Effects", 1) == 1;
    }

    public bool isMusic()
    {
        return PlayerPrefs.GetInt("Music", 1) == 1;
    }
}

using UnityEngine;

/// <summary>
/// Where a goods token is dropped, and the goods colour a token's sprite name stands for.
/// </summary>
public class GoodsDragDetection
{
    public static Vector3 goodPlace;

    public static BoardFieldHex.CityColor getColor(string spriteName)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

using UnityEngine;

/// <summary>
/// Keeps track of the goods token currently picked for a delivery.
/// </summary>
public class GoodsController
{
    public static void activateGood(GameObject good)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static GameObject currentGood()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static Vector3 currentGoodPosition()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static void resetGood()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

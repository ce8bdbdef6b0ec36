using UnityEngine;

/// <summary>
/// The goods token being moved, and where it was taken from.
/// </summary>
public class GoodsController
{
    private static GameObject good;
    private static Vector3 goodPosition;

    public static void activateGood(GameObject good)
    {
        GoodsController.good = good;
        goodPosition = good.transform.position;
    }

    public static GameObject currentGood()
    {
        return good;
    }

    public static Vector3 currentGoodPosition()
    {
        return goodPosition;
    }

    public static void resetGood()
    {
        good = null;
    }
}

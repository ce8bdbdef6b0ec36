using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a goods token: selecting it, the direction buttons for its path and its move along the
/// track.
/// </summary>
public class GoodsSelected : MonoBehaviour
{
    public static bool animatingAi;
    public static float endTime;
    public static bool isActive;
    public static bool newTown;
    public static List<List<Vector3[]>> revertGoodsPos;
    public static float startTime;
    public static GameObject[] trackDirectionButtons;

    public static void deactivateGoods(Transform goodTransform)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void goodSelected()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void moveCurrentPathAi(List<int> directions, List<RailDirectionController> railDirectionControllers)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static void setMovement(int indY, int indX, int goodIndex, Transform goodTransform)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

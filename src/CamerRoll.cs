using System.Collections;
using UnityEngine;

/// <summary>
/// Moves and zooms the main camera over the map, keeping it within the map.
/// </summary>
public class CamerRoll : MonoBehaviour
{
    public static bool active;

    public bool CameraIsMoving
    {
        get
        {
            throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
        }
    }

    public IEnumerator moveCameraToNewPosition(Vector3 position)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public Vector3 SnapPositionToLegalCameraPosition(Vector3 position, float orthographicSize)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

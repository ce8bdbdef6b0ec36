using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the main camera over the map, within the area the map covers.
/// </summary>
public class CamerRoll : MonoBehaviour
{
    public static bool active;

    public float speed = 30f;

    public bool CameraIsMoving
    {
        get;
        private set;
    }

    /// <summary>
    /// Glides to the position's x and y, kept within the map; the camera keeps its depth.
    /// </summary>
    public IEnumerator moveCameraToNewPosition(Vector3 position)
    {
        CameraIsMoving = true;
        Vector3 target = SnapPositionToLegalCameraPosition(new Vector3(position.x, position.y, transform.position.z), GetComponent<Camera>().orthographicSize);
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        CameraIsMoving = false;
    }

    /// <summary>
    /// The nearest position whose view of that size stays over the map; a map smaller than the
    /// view keeps the camera at its middle.
    /// </summary>
    public Vector3 SnapPositionToLegalCameraPosition(Vector3 position, float orthographicSize)
    {
        float[,,] points = VectorMap.points;
        float left = points[0, 0, 0], right = points[0, points.GetLength(1) - 1, 0];
        float top = points[0, 1 % points.GetLength(1), 1], bottom = points[points.GetLength(0) - 1, 0, 1];
        float halfWidth = orthographicSize * Screen.width / Screen.height;
        position.x = clamp(position.x, left + halfWidth, right - halfWidth);
        position.y = clamp(position.y, bottom + orthographicSize, top - orthographicSize);
        return position;
    }

    private static float clamp(float value, float low, float high)
    {
        if (low > high)
        {
            return (low + high) / 2f;
        }
        return value < low ? low : value > high ? high : value;
    }
}

/*
 * Moves the attached object upward along y at deltaY units per second and wraps it back to
 * startYPosition once it passes endYPosition, so the motion loops.
 */
using UnityEngine;

public class MovieCamera : MonoBehaviour {
	
	[SerializeField]
	private float startYPosition;
	[SerializeField]
	private float endYPosition;
	[SerializeField]
	private float deltaY = 1.0f;
	private Vector3 cameraPosition;



	void Start () {
		cameraPosition = transform.position;
		cameraPosition.y = startYPosition;
		transform.position = cameraPosition;
	}

	void Update () {
		cameraPosition.y += deltaY * Time.deltaTime;
		// The wrap happens only when y rises strictly above the end, so a negative deltaY never
		// wraps.
		if (cameraPosition.y > endYPosition) {
			cameraPosition.y = startYPosition;
		}
		transform.position = cameraPosition;
	}
}

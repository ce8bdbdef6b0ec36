/*
 * Keeps a window widget as tall as the UIRoot's active height, capped at maxWidowHeight when that
 * value is non-zero. It resets the optional scroll view whenever the window height or the scroll
 * content height changes. Update polls these values every frame, and Start records the reference
 * heights and the scroll view's starting position.
 */
using UnityEngine;

public class WindowResize : MonoBehaviour {

	[SerializeField]
	private UIWidget windowWidget;
	[SerializeField]
	private UIRoot root;
	[SerializeField]
	private UIScrollView scrollViewObject;
	[SerializeField]
	private int maxWidowHeight;

	private Vector3 scrollViewlocalPostionAtStart;
	private int lastWindowHeight;
	private int firstWindowHeight;
	private float lastScrollViewContentHeight;

	void Start () {
		lastWindowHeight = firstWindowHeight = windowWidget.height;
		if (scrollViewObject != null) {
			scrollViewlocalPostionAtStart = scrollViewObject.transform.localPosition;
			lastScrollViewContentHeight = scrollViewObject.bounds.size.y;
		}
	}

	void Update () {
		int expectedWindowsHeight = root.activeHeight;
		// For example, an active height of 1080 with a cap of 800 expects 800; a cap of 0 means
		// there is no cap.
		if (maxWidowHeight != 0 && maxWidowHeight < root.activeHeight)
				expectedWindowsHeight = maxWidowHeight;
		if (lastWindowHeight != expectedWindowsHeight || lastWindowHeight != windowWidget.height) {
			setupWindowHeight ();
		}
		if (scrollViewObject != null) {
			// Resets when the content height changes by more than 0.1, or when content shorter
			// than the panel has moved away from its starting y (compared as whole numbers).
			if (lastScrollViewContentHeight < scrollViewObject.bounds.size.y - 0.1f || 
			    lastScrollViewContentHeight > scrollViewObject.bounds.size.y + 0.1f
			    || (scrollViewObject.bounds.size.y < scrollViewObject.panel.height && (int) scrollViewlocalPostionAtStart.y != (int) scrollViewObject.transform.localPosition.y ))
				repositionScrollView();
		}
	}

	private void setupWindowHeight() {
		if (maxWidowHeight == 0)
						windowWidget.height = root.activeHeight;
				else {
			if(root.activeHeight > maxWidowHeight)
							windowWidget.height = maxWidowHeight;
						else
							windowWidget.height = root.activeHeight;
				}
		// Stores the applied height so that the next Update compares against it.
		lastWindowHeight = windowWidget.height;
		repositionScrollView ();
	}

	private void repositionScrollView() {
		if (scrollViewObject != null) {
			scrollViewObject.ResetPosition();
			lastScrollViewContentHeight = scrollViewObject.bounds.size.y;
		}
	}

}

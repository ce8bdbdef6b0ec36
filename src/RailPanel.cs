/*
 * Switches the bottom panel between a rails tab and a cities tab through the Animator's "State"
 * integer, and slides the bottom canvas container and its toggle strip with chained NGUI
 * TweenPosition moves. Unless forced is set, each switch records the chosen canvas on the current
 * player's entry in the shared game state. showBottomTracks chains two tweens through one-shot
 * callbacks, and a delay timer ignores new toggles until both halves have had time to finish. The
 * first hide captures the visible y position and the toggle height, and every later move is
 * computed from them.
 */
using UnityEngine;

public class RailPanel : MonoBehaviour {
	
	private Animator myAnimator;
	private float vertExtent;
	private GameObject bottomCanvas;
	public bool hidden;
	public bool first;
	private float toggleHeight;
	public GameObject cityTracks;
	public GameObject railTracks;
	public GameObject fliterCanvas;
	[SerializeField]
	private GameObject citiesCanvas;
	[SerializeField]
	private GameObject filterCanvas;
	private float bottomCanvasVisibleYPosition;
	[SerializeField]
	private UIWidget toogleContainer;
	[SerializeField]
	private UIWidget bottomCanvasContainer;
	private const float mainBottomCanvasAnimationDuration = 0.5f;
	public bool forced;
	private float nowTime;
	private float delayTime;
	/// <summary>
	/// Starts equal to the main duration, and getObjectPosition rescales it to the toggle strip's
	/// share of the container height.
	/// </summary>
	private float toogleAnimationDuration = mainBottomCanvasAnimationDuration;

	
	void Start () {
		bottomCanvas = GameObject.Find ("BottomCanvas");
		myAnimator = gameObject.GetComponent<Animator>();
		// The panel opens on the rails set, so citiesCanvas starts hidden and filterCanvas starts
		// shown.
		setActiveBottomCanvases (true);
	}
	
	public bool getPanelState(){
		return myAnimator.GetBool("HideRailPanel");
	}

	/// <summary>
	/// If the Animator is not cached yet, it is fetched but 0 is returned instead of its state.
	/// </summary>
	public int getState(){
		if (myAnimator == null) {
			myAnimator = gameObject.GetComponent<Animator>();
			return 0;
		}
		return myAnimator.GetInteger("State");
	}

	public void showTracks () {
		if (DisablePanelRoll.checkFlag () || UIDragDropItem.stillReturn)
						return;
		refreshRailCanvas ();
		if (myAnimator == null)
			myAnimator = gameObject.GetComponent<Animator>();
		// Only states 1 and 4 switch to tracks; any other state leaves the tabs and canvases
		// untouched.
		if(myAnimator.GetInteger("State") == 1 || myAnimator.GetInteger("State") == 4){
			GameState gameState = GameStateSingleton.getInstance ();
			if (!forced) {
					// Forced switches leave the player's stored canvas choice unchanged.
					gameState.playersOrderInfo [gameState.currentPlayer].bottomTrackCanvas = PlayerInfo.BottomTrackCanvas.Rails;
			}
			GameObject.Find ("Tracks").GetComponent<UISprite>().spriteName= "tab_tapped";
			GameObject.Find ("Tracks").GetComponent<UIButton>().normalSprite = "tab_tapped";
			
			GameObject.Find ("Cities").GetComponent<UISprite>().spriteName= "tab_normal";
			GameObject.Find ("Cities").GetComponent<UIButton>().normalSprite = "tab_normal";
			
			myAnimator.SetInteger("State",0);
			setActiveBottomCanvases (true);
			// Refreshes again now that BottomFrameRails is active; GameObject.Find skips inactive
			// objects, so the first call could miss RailsCanvas if it sits under that frame.
			refreshRailCanvas ();
		}

	}
	
	public void showCities () {
		if (DisablePanelRoll.checkFlag () || UIDragDropItem.stillReturn)
						return;
	 
		if (myAnimator == null)
			myAnimator = gameObject.GetComponent<Animator>();
		// Only states 0 and 2 switch to cities.
		if(myAnimator.GetInteger("State") == 0 || myAnimator.GetInteger("State") == 2){
			GameState gameState = GameStateSingleton.getInstance ();
			if (!forced) {
					gameState.playersOrderInfo [gameState.currentPlayer].bottomTrackCanvas = PlayerInfo.BottomTrackCanvas.Cities;
			}
			GameObject.Find ("Tracks").GetComponent<UISprite>().spriteName= "tab_normal";
			GameObject.Find ("Tracks").GetComponent<UIButton>().normalSprite = "tab_normal";
			
			GameObject.Find ("Cities").GetComponent<UISprite>().spriteName= "tab_tapped";
			GameObject.Find ("Cities").GetComponent<UIButton>().normalSprite = "tab_tapped";

			myAnimator.SetInteger("State",1);
			setActiveBottomCanvases (false);
		}
	}

	/// <summary>
	/// Exactly one content set is active: either the rails frame with the filter canvas, or the
	/// cities canvas.
	/// </summary>
	private void setActiveBottomCanvases(bool tracksActive) {
		bottomCanvas.transform.Find ("BottomFrameRails").gameObject.SetActive (tracksActive);
		citiesCanvas.SetActive (!tracksActive);
		filterCanvas.SetActive (tracksActive);
	}

	public void showBottomTracks () {
		if (DisablePanelRoll.checkFlag () || UIDragDropItem.stillReturn)
						return;
		nowTime = Time.time;
		GameState gameState = GameStateSingleton.getInstance ();
		// Ignored while a previous toggle's animation window is still open or a scroll view is
		// being dragged.
		if (nowTime < delayTime || UIScrollView.scrollActive)
						return;
		// Blocks toggles for the combined length of both chained tweens; before the first hide
		// both durations are 0.5 s, which gives 1 s.
		delayTime = Time.time + mainBottomCanvasAnimationDuration + toogleAnimationDuration;
		if (hidden) {
			// Find returns the rails frame only while it is active, so its presence shows which
			// tab was open.
			GameObject myTracks = GameObject.Find("BottomFrameRails");
			if(!forced){
				if(myTracks != null)
					gameState.playersOrderInfo[gameState.currentPlayer].bottomTrackCanvas = PlayerInfo.BottomTrackCanvas.Rails;
				else
					gameState.playersOrderInfo[gameState.currentPlayer].bottomTrackCanvas = PlayerInfo.BottomTrackCanvas.Cities;
			}
			Vector3 newPosition = bottomCanvasContainer.transform.localPosition;
			// The first half of showing moves the container to one container-height below the
			// visible y, which is up by the toggle height from its hidden spot; OnTooglesShowed
			// finishes the move.
			newPosition.y = bottomCanvasVisibleYPosition - bottomCanvasContainer.height;
			TweenPosition tween = TweenPosition.Begin (bottomCanvasContainer.gameObject, toogleAnimationDuration, newPosition);
			EventDelegate callback = new EventDelegate(this, "OnTooglesShowed");
			callback.oneShot = true;
			tween.onFinished.Add(callback);
			hidden = false;
		}
		else {
			// The first hide starts from the visible layout, so the positions measured here become
			// the reference for every later move.
			if (!first) {
				first = true;
				getObjectPosition();
			}
			if (!forced) {
				gameState.playersOrderInfo[gameState.currentPlayer].bottomTrackCanvas = PlayerInfo.BottomTrackCanvas.None;
			}

			Vector3 newPosition = bottomCanvasContainer.transform.localPosition;
			// The toggle strip and the container both slide to one container-height below the
			// visible y, and OnMainBottomCanvasHide then drops the container by a further toggle
			// height.
			newPosition.y = bottomCanvasVisibleYPosition - bottomCanvasContainer.height; 
			TweenPosition.Begin (toogleContainer.gameObject, mainBottomCanvasAnimationDuration, newPosition);
			
			TweenPosition tween = TweenPosition.Begin (bottomCanvasContainer.gameObject, mainBottomCanvasAnimationDuration, newPosition);
			EventDelegate callback = new EventDelegate(this, "OnMainBottomCanvasHide");
			callback.oneShot = true;
			tween.onFinished.Add(callback);
			hidden = true;
		}
	}

	void OnMainBottomCanvasHide(UITweener tween) {
		Vector3 newPosition = bottomCanvasContainer.transform.localPosition;
		// Example: with a visible y of 0, a container height of 200 and a toggle height of 40, the
		// final hidden y is -240.
		newPosition.y = bottomCanvasVisibleYPosition - bottomCanvasContainer.height - toggleHeight;
		TweenPosition.Begin (bottomCanvasContainer.gameObject, toogleAnimationDuration, newPosition);
	}

	/// <summary>
	/// The second half of showing raises the container and the toggle strip together to the visible
	/// y.
	/// </summary>
	private void OnTooglesShowed(UITweener tween) {
		Vector3 newPosition = bottomCanvasContainer.transform.localPosition;
		newPosition.y = bottomCanvasVisibleYPosition; 
		TweenPosition.Begin (bottomCanvasContainer.gameObject, mainBottomCanvasAnimationDuration, newPosition);
		TweenPosition.Begin (toogleContainer.gameObject, mainBottomCanvasAnimationDuration, newPosition);
	}
	
	private void getObjectPosition() {
		toggleHeight = GameObject.Find ("ToggleTracks").GetComponent<UIWidget> ().height;
		bottomCanvasVisibleYPosition = bottomCanvasContainer.transform.localPosition.y;
		// Matches the short move's speed to the main move; for example, a height of 40 out of 200
		// gives 0.5*40/200 = 0.1 s.
		toogleAnimationDuration = mainBottomCanvasAnimationDuration * toggleHeight / bottomCanvasContainer.height;
	}

	public void refreshRailCanvas(){
		GameObject railCanvas = GameObject.Find ("RailsCanvas"); 
		if(!ReferenceEquals(railCanvas, null))	
			railCanvas.GetComponent<UIGrid> ().Reposition ();
		// Scrolls the bottom scroll view back to its start.
		bottomCanvas.GetComponent<UIScrollView> ().SetDragAmount (0, 0, false);
	}

}

/*
 * Runs the move-goods phase: a short tap on a selectable hex locks onto that hex's city, zooms the
 * camera in and raises the city's goods tokens so one can be picked, and a cancel reverses the
 * move. Update works as a set of frame-by-frame states: click detection while not focused, the
 * lerpToCity zoom-in that ends in activateGoods, the zoomOut return to the earlier zoom, and the
 * canceled state, which runs the animate coroutine along GoodsSelected.revertGoodsPos and then
 * slides the good home. State is shared through static flags (bypassCityPicked, isAnimating,
 * finishIsAnimating, lerpZoomOut) and through InitGoods.goodsState, which is indexed by
 * hex.townID. removeRef and removeRefAi take a good out of a city's list and renumber the tokens
 * after it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoodsPlaceOnClick : MonoBehaviour
{
    /// <summary>
    /// Orthographic size the camera zooms to when it focuses a city.
    /// </summary>
    public const float lerpZoomIn = 12.5f;
    /// <summary>
    /// Overwritten on each accepted click with the current orthographic size, so zooming out and
    /// cancelling return to the zoom the player had before.
    /// </summary>
    public static float lerpZoomOut = 20f;
    /// <summary>
    /// Reset on each accepted click to 25 - 10 * slider; for example, a slider value of 0.5 gives
    /// 20 size units per second.
    /// </summary>
    public float zoomSpeed = 15.0f;
    private Vector3 clickedPosition;
    private float clickTime;
    public bool lerpToCity, canceled, onFocus, zoomOut;
    private Vector3 lerpPosition;
    private Vector3 currentPosition;
    public BoardFieldHex hex;
    /// <summary>
    /// Holds the locked city as [0] = row y and [1] = column x. A value of -1 in [0] means nothing
    /// is locked. Once it is set, taps on other hexes are ignored until cancel resets it.
    /// </summary>
    private int[] currentCityActive = new int[2];
    GameObject cancelBtn;
    Vector2 goodsPosition;
    /// <summary>
    /// Serves both as the tap window in seconds and as the token scale tween duration.
    /// </summary>
    private const float deltaTime = 0.2f;
    /// <summary>
    /// Set once a zoom-out finishes. It lets the click branch run even while lerpToCity or
    /// GamePlay.onGui is set, and it drops the camera-drift test.
    /// </summary>
    public static bool bypassCityPicked = false;
    private Vector3 lastPos;
    /// <summary>
    /// isAnimating makes sure the cancel coroutine starts only once. finishIsAnimating tells the
    /// cancel state that the route replay is over.
    /// </summary>
    public static bool isAnimating = false, finishIsAnimating = false;

    // Use this for initialization
    private void Start()
    {
       
        // The cancel button belongs to the GamePlay component on the main camera, so that
        // component must already exist when Start runs.
        cancelBtn = Camera.main.GetComponent<GamePlay>().cancelBtn;
        currentCityActive[0] = -1;
    }

    /// <summary>
    /// Scans the focused city's token list for the entry whose sprite is good, and returns null if
    /// none matches. hex must be set first.
    /// </summary>
    public GoodsState getGoodsPlace(GameObject good)
    {
        List<List<GoodsState>> goodsState = InitGoods.goodsState;
        for (
            int i = 0;
            i < goodsState[hex.townID].Count;
            i++)
        {
            if (goodsState[hex.townID][i].getSprite().Equals(good))
            {
                return goodsState[hex.townID][i];
            }
        }
        return null;
    }

    public Vector2 getCurrentGoodsPosition()
    {
        return goodsPosition;
    }

    public void setCurrentGoodsPosition(int x, int y)
    {
        goodsPosition = new Vector2(x, y);
    }

    public Vector3 getCurrentPosition()
    {
        return lerpPosition;
    }

    void activateGoods()
    {
        GameState gameState = GameStateSingleton.getInstance();
        cancelBtn.SetActive(true);
        // The cancel button is shown to every player but can only be pressed when the current
        // player is human and local.
        cancelBtn.GetComponent<UIButton>().isEnabled = 
                gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
        GamePlay.onGui = true;
        List<List<GoodsState>> goodsState = InitGoods.goodsState;

        InitGoods.goodsPositioning(goodsState[hex.townID], true, false);
        foreach (GoodsState g in goodsState[hex.townID])
        {
            GameObject ficheGameObject = g.getSprite();
            // Sorting order 10 draws the raised tokens above the map. deactivateGoods puts them
            // back at 4.
            ficheGameObject.GetComponentInParent<Canvas>().sortingOrder = 10;
            ficheGameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
            // Grows each token to 0.04 over 0.2 s. deactivateGoods shrinks it back to 0.034.
            TweenScale.Begin(ficheGameObject.transform.gameObject, deltaTime,
                new Vector3(0.04f, 0.04f, 0.04f));
            ficheGameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        }
    }

    public void deactivateGoods()
    {
        cancelBtn.SetActive(false);
        GamePlay.onGui = false;

        List<List<GoodsState>> goodsState = InitGoods.goodsState;

        // Guards the case where no city has been focused yet, for example a cancel with no prior
        // tap.
        if (hex != null && goodsState != null && goodsState[hex.townID] != null)
        {
            InitGoods.goodsPositioning(goodsState[hex.townID], true, true);
            foreach (GoodsState g in goodsState[hex.townID])
            {
                if (goodsState[hex.townID] != null)
                {
                    GameObject ficheGameObject = g.getSprite();
                    ficheGameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    ficheGameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
                    TweenScale.Begin(
                        ficheGameObject.transform.gameObject,
                        deltaTime,
                        new Vector3(0.034f, 0.034f, 0.034f));
                    ficheGameObject.GetComponentInParent<Canvas>().sortingOrder = 4;
                }
            }
        }
    }

    /// <summary>
    /// Finds the first token whose sprite is currentGood and records its stored position. Each
    /// later token's position is then lowered by one, to i - 1. The stored position is used as the
    /// list index for RemoveAt, so positions must match indices. Example: with positions 0..3 and
    /// the good at 1, entries 2 and 3 become 1 and 2, and RemoveAt(1) drops the good. If no token
    /// matches, removedPosition stays 0 and the first entry is removed.
    /// </summary>
    public void removeRef(GameObject currentGood)
    {
        List<List<GoodsState>> goodsState = InitGoods.goodsState;
        int removedPosition = 0;
        bool first = true;
        for (int i = 0; i < goodsState[hex.townID].Count; i++)
        {
            if (first && currentGood == goodsState[hex.townID][i].getSprite())
            {
                removedPosition = goodsState[hex.townID][i].getPosition();
                first = false;
            }
            else if (!first)
            {
                goodsState[hex.townID][i].setPosition(i - 1);
            }
        }
        goodsState[hex.townID].RemoveAt(removedPosition);
        GoodsSelected.deactivateGoods(currentGood.transform);
        InitGoods.goodsPositioning(goodsState[hex.townID], true, true);
    }

    /// <summary>
    /// Does the same as removeRef, but is static and takes the city index directly instead of
    /// reading it from hex.
    /// </summary>
    public static void removeRefAi(GameObject currentGood, int townId)
    {
        List<List<GoodsState>> goodsState = InitGoods.goodsState;
        int removedPosition = 0;
        bool first = true;
        for (int i = 0; i < goodsState[townId].Count; i++)
        {
            if (first && currentGood == goodsState[townId][i].getSprite())
            {
                removedPosition = goodsState[townId][i].getPosition();
                first = false;
            }
            else if (!first)
            {
                goodsState[townId][i].setPosition(i - 1);
            }
        }
        goodsState[townId].RemoveAt(removedPosition);
        GoodsSelected.deactivateGoods(currentGood.transform);
        InitGoods.goodsPositioning(goodsState[townId], true, true);
    }

    IEnumerator animate(List<List<Vector3[]>> route)
    {
        // The slider stretches the replay: timing runs from 1.7 at slider 0 to 6.7 at slider 1.
        float timing = 1.70f + 5f * PlayerPrefs.GetFloat("SliderValue"); //offset 1,7, coefficient 5
        GameObject currentGood = GoodsController.currentGood();
        // The camera target is the first point of the recorded route, read before the lists are
        // reversed, so the camera heads to where the good ends up. z is set to -10 to keep the
        // camera in front of the map.
        lastPos = route[0][0][0];
        lastPos.z = -10;
        // Distance the good moves per frame: 1.2 at slider 0, down to 0.3 at slider 1.
        float goodStepDistance = 1.2f + (-0.9f) * PlayerPrefs.GetFloat("SliderValue"); //offset 1,2, coefficient 0,9
        float length = 0;
        float distance = Vector3.Distance(Camera.main.transform.position, lastPos);
        foreach (List<Vector3[]> rails in route)
        {
            // Each rail list adds 2 * Count. After subtracting 2 and multiplying by timing, the
            // result is the estimated frame count used to pace the camera. Example: rail lists of
            // 2 and 1 give 4 + 2 - 2 = 4, and at slider 0 that is 6.8, so a camera distance of
            // 13.6 moves 2 units per frame.
            length += (rails.Count * 3) - (rails.Count);
        }
        length -= 2;
        length *= timing;
        float cameraStepDistance = distance / length;
        // Reversing both list levels in place and walking each rail's points backwards replays the
        // recorded path from its end back to its start. The caller's list is changed by this.
        route.Reverse();
        foreach (List<Vector3[]> rails in route)
        {
            rails.Reverse();
            foreach (Vector3[] rail in rails)
            {
                for (int i = rail.Length - 1; i >= 0; i--)
                {
                    // A point counts as reached within 0.1 units. Both the good and the camera
                    // step once per yield.
                    while (Vector3.Distance(rail[i], currentGood.transform.position) > 0.1f)
                    {
                        currentGood.transform.position = Vector3.MoveTowards
                            (currentGood.transform.position, rail[i], goodStepDistance);
                        Camera.main.transform.position = Vector3.MoveTowards
                           (Camera.main.transform.position, lastPos, cameraStepDistance);
                        yield return new WaitForSeconds(0.0f);
                    }
                }
            }
        }
        // Polled by the canceled branch of Update before it slides the good home.
        finishIsAnimating = true;
        yield break;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!onFocus)
        {
            GameState gameState = GameStateSingleton.getInstance();
            // && binds tighter than ||, so this reads (MoveGoods and not zooming and not on GUI)
            // or (MoveGoods and bypassCityPicked).
            if (gameState.gamePhase == GameState.GamePhase.MoveGoods && !lerpToCity && !GamePlay.onGui ||
                gameState.gamePhase == GameState.GamePhase.MoveGoods && bypassCityPicked)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Records when the press started and where the camera was, so the release can
                    // be told apart from a drag pan.
                    clickTime = Time.time;
                    currentPosition = Camera.main.transform.position;
                }
                // A tap is a release within 0.2 s of the press with the camera moved less than 1.5
                // units and no GUI open. With bypassCityPicked set, only the time test applies.
                if (Input.GetMouseButtonUp(0) &&
                        Time.time <= clickTime + deltaTime &&
                        Vector3.Distance(Camera.main.transform.position, currentPosition) < 1.5f &&
                        !GamePlay.onGui ||
                    bypassCityPicked && Input.GetMouseButtonUp(0) && Time.time <= clickTime + deltaTime)
                {
                    // Accepts the tap only from a human local player, and only when NGUI reports
                    // the pointer over its root rather than a widget.
                    if (!DisablePanelRoll.guiClick &&
                            gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal &&
                            UICamera.hoveredObject.name == "UI Root")
                    {
                        lerpZoomOut = Camera.main.orthographicSize;
                        clickedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // World coordinates are turned into grid column x first, then row y. The
                        // board is indexed row first.
                        int x = VectorMap.findX(clickedPosition.x);
                        int y = VectorMap.findY(clickedPosition.y, x);
                        // While a city is locked, a tap on any other hex leaves Update here, which
                        // skips the guiClick reset below until the later mouse-up check.
                        if (currentCityActive[0] != -1)
                        {
                            if (currentCityActive[0] != y || currentCityActive[1] != x)
                            {
                                return;
                            }
                        }
                        hex = gameState.board.getBoardFieldHex(y, x);
                        if (hex != null)
                        {
                            // The camera target is the hex centre at the current camera depth,
                            // snapped to a legal camera position for the zoomed-in size.
                            lerpPosition = Camera.main.gameObject.GetComponent<CamerRoll>().
                                                           SnapPositionToLegalCameraPosition(new Vector3(VectorMap.points[y, x, 0],
                                                                                                         VectorMap.points[y, x, 1],
                                                                                                         Camera.main.transform.position.z),
                                                                                                         lerpZoomIn);
                            if (hex.IsPossibleToSelectHexToMoveGoods())
                            {
                                // UI input is switched off while the six direction buttons change
                                // from raycaster hits to 2D colliders, then switched back on just
                                // below.
                                GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = false;
                                GameObject.Find("Camera").GetComponent<UICamera>().enabled = false;
                                currentCityActive[0] = y;
                                currentCityActive[1] = x;
                                for (int i = 0; i < 6; i++)
                                {
                                    GoodsSelected.trackDirectionButtons[i].GetComponentInParent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                                    GoodsSelected.trackDirectionButtons[i].GetComponent<CircleCollider2D>().enabled = true; ;
                                }
                                zoomSpeed = 25 - 10f * PlayerPrefs.GetFloat("SliderValue");
                                goodsPosition = new Vector2(x, y);
                                GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = true;
                                GameObject.Find("Camera").GetComponent<UICamera>().enabled = true;
                                // With a single good there is nothing to choose, so the zoom is
                                // skipped: the city is focused, its goods are raised and that good
                                // is selected at once. With several goods, the lerpToCity zoom
                                // starts instead.
                                if (InitGoods.goodsState[hex.townID].Count == 1)
                                {
                                    onFocus = true;
                                    // When bypassCityPicked is set, the current good is not reset,
                                    // so the choice made before the zoom-out is kept.
                                    if (!bypassCityPicked)
                                    {
                                        GoodsController.resetGood();
                                    }
                                    this.activateGoods();
                                    InitGoods.goodsState[hex.townID][0].getSprite().GetComponentInParent<GoodsSelected>().goodSelected();
                                }
                                else
                                {
                                    this.lerpToCity = true;
                                }
                            }
                        }
                        DisablePanelRoll.guiClick = false;
                    }
                }
            }
        }
        if (lerpToCity)
        {
            // Focus is held and UI input stays disabled on every frame of the zoom-in.
            onFocus = true;
            GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = false;
            GameObject.Find("Camera").GetComponent<UICamera>().enabled = false;
            Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize,
                                                                    lerpZoomIn, Time.deltaTime * zoomSpeed);
            // The camera pans at a fixed 30 units per second, while the zoom uses zoomSpeed.
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position,
                                      lerpPosition, 2.0f * Time.deltaTime * 15.0f);
            
            // MoveTowards lands exactly on its target, so exact equality ends the zoom. The finish
            // button is then disabled while a good is being chosen.
            if (Camera.main.transform.position == lerpPosition && Camera.main.orthographicSize == lerpZoomIn)
            {
                Camera.main.GetComponent<GamePlay>().finishBtn.transform.gameObject.GetComponent<UIButton>().isEnabled = false;
                this.lerpToCity = false;
                GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = true;
                GameObject.Find("Camera").GetComponent<UICamera>().enabled = true;
                if (!bypassCityPicked)
                {
                    GoodsController.resetGood();
                }
                this.activateGoods();
            }
        }
        else if (zoomOut)
        {
            // A selection that started after the last recorded end delays the zoom-out by one
            // frame and stamps endTime with the current time.
            if (GoodsSelected.startTime > GoodsSelected.endTime)
            {
                GoodsSelected.endTime = Time.time;
                return;
            }
            Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize,
                                                                         lerpZoomOut,
                                                                         Time.deltaTime * zoomSpeed);
            // Once the earlier zoom is reached, the direction buttons get their raycasters back,
            // the tokens stop taking clicks, and bypassCityPicked is set so the next tap is
            // handled under the relaxed test.
            if (lerpZoomOut == Camera.main.orthographicSize)
            {

                for (int i = 0; i < 6; i++)
                {
                    GoodsSelected.trackDirectionButtons[i].GetComponentInParent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
                    GoodsSelected.trackDirectionButtons[i].GetComponent<CircleCollider2D>().enabled = true;
                }
                List<List<GoodsState>> goodsState = InitGoods.goodsState;
                if (hex != null && goodsState != null && goodsState[hex.townID] != null)
                {
                    foreach (GoodsState g in goodsState[hex.townID])
                    {
                        if (goodsState[hex.townID] != null)
                        {
                            g.getSprite().GetComponent<UnityEngine.UI.Button>().interactable = false;
                        }
                    }
                }
                GameState gameState = GameStateSingleton.getInstance();
                zoomOut = false;
                bypassCityPicked = true;
                onFocus = false;
                // UI input comes back only for a human local player.
                if (gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal)
                {
                    GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = true;
                    GameObject.Find("Camera").GetComponent<UICamera>().enabled = true;
                }
            }
        }
        // Any release clears the GUI-click marker so that the next tap on the map is not blocked.
        if (Input.GetMouseButtonUp(0))
        {
            DisablePanelRoll.guiClick = false;
        }
        // Runs on every frame until the good is back in place. moveGoodes_startAgain and the lock
        // reset are repeated on each of those frames.
        if (canceled)
        {
            if (Camera.main.GetComponent<AudioPlaySource>().isEffects())
            {
                GameObject.Find("MapCanvas").GetComponent<AudioSource>().Pause();
            }
            GameState gameState = GameStateSingleton.getInstance();
            bypassCityPicked = false;
            currentCityActive[0] = -1;
            gameState.moveGoodes_startAgain();
            Vector3 backToPlace = GoodsController.currentGoodPosition();
            GameObject currentGood = GoodsController.currentGood();
            int x = VectorMap.findX(backToPlace.x);
            int y = VectorMap.findY(backToPlace.y, x);
            Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize,
                                                                         lerpZoomOut,
                                                                         Time.deltaTime * zoomSpeed);
            GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = false;
            GameObject.Find("Camera").GetComponent<UICamera>().enabled = false;
            if(currentGood != null) { 
                // The route replay starts once. With no recorded route, it is marked finished
                // straight away.
                if (!isAnimating)
                {
                    isAnimating = true;
                    if (GoodsSelected.revertGoodsPos != null && GoodsSelected.revertGoodsPos.Count > 0)
                    {
                        StartCoroutine(this.animate(GoodsSelected.revertGoodsPos));
                    } else
                    {
                        finishIsAnimating = true;
                    }
                }
                // The good slides home at 8 units per second only after the zoom-out and the
                // replay have both finished. An exact x and y match then clears the flags, empties
                // the route, lowers the tokens and restores input.
                if (Camera.main.orthographicSize == lerpZoomOut && finishIsAnimating)
                {
                    currentGood.transform.position = Vector3.MoveTowards(currentGood.transform.position, backToPlace, Time.deltaTime * 8.0f);
                    if (currentGood.transform.position.x == backToPlace.x)
                    {
                        if (currentGood.transform.position.y == backToPlace.y)
                        {
                            isAnimating = false;
                            finishIsAnimating = false;
                            GoodsSelected.revertGoodsPos = new List<List<Vector3[]>>();
                            currentGood.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
                            this.canceled = false;
                            deactivateGoods();
                            onFocus = false;
                            GoodsSelected.isActive = false;
                            GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = true;
                            GameObject.Find("Camera").GetComponent<UICamera>().enabled = true;
                        }
                    }
                }
            } else if (currentGood == null && Camera.main.orthographicSize == lerpZoomOut)
            {
                this.canceled = false;
                deactivateGoods();
                onFocus = false;
                GoodsSelected.isActive = false;
                GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled = true;
                GameObject.Find("Camera").GetComponent<UICamera>().enabled = true;
            }
        }
    }
}

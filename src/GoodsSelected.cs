using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On each goods token: picking it for a delivery, and carrying it along the path hex by hex.
/// The statics hold the move in progress.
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

    private const float speed = 10f;
    private static readonly Vector3 normalScale = new Vector3(0.034f, 0.034f, 0.034f);

    public static void deactivateGoods(Transform goodTransform)
    {
        goodTransform.localScale = normalScale;
    }

    /// <summary>
    /// A player picks this token: a new path starts with its good, and the direction buttons then
    /// take it from town to town.
    /// </summary>
    public void goodSelected()
    {
        GameState gameState = GameStateSingleton.getInstance();
        for (int townID = 0; townID < InitGoods.goodsState.Count; townID++)
        {
            int index = InitGoods.goodsState[townID].FindIndex(good => good.getSprite() == gameObject);
            if (index >= 0 && gameState.current.IsHumanAndLocal)
            {
                BoardFieldHex town = gameState.board.towns[townID];
                gameState.moveGoodes_startAgain();
                gameState.moveGoodes_selectGoodToMove(town.indX, town.indY, index);
                GoodsController.activateGood(gameObject);
                setMovement(town.indY, town.indX, index, transform);
                isActive = true;
                startTime = Time.time;
                Camera.main.GetComponent<GamePlay>().finishBtn.GetComponent<UIButton>().isEnabled = true;
            }
        }
    }

    void OnClick()
    {
        if (GetComponent<UnityEngine.UI.Button>().interactable)
        {
            goodSelected();
        }
    }

    /// <summary>Carries the token over every hex of the path; animatingAi clears when it arrives.</summary>
    public void moveCurrentPathAi(List<int> directions, List<RailDirectionController> railDirectionControllers)
    {
        StartCoroutine(carry(railDirectionControllers));
    }

    private IEnumerator carry(List<RailDirectionController> steps)
    {
        foreach (RailDirectionController step in steps)
        {
            Vector3 target = new Vector3(VectorMap.points[step.hex.indX, step.hex.indY, 0], VectorMap.points[step.hex.indX, step.hex.indY, 1], transform.position.z);
            while (transform.position != target)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
                yield return null;
            }
        }
        animatingAi = false;
    }

    /// <summary>
    /// Starts a move of good goodIndex from the town at column indY, row indX: the way back for a
    /// cancel starts empty.
    /// </summary>
    public static void setMovement(int indY, int indX, int goodIndex, Transform goodTransform)
    {
        revertGoodsPos = new List<List<Vector3[]>>();
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// On a rail or city tile being placed: shows the land's coin while the tile is set down, then
/// the money for the tile being paid. A player's tile is turned and confirmed by hand; an AI's
/// (bot) is placed as planned.
/// </summary>
public class RotateRails : MonoBehaviour
{
    public bool animatingTrack;
    public bool blockMove;
    public bool bot;
    public bool handled;

    /// <summary>The tile held by a player: its kind, side, turn and the hex it is put on (row -1 for none yet).</summary>
    public int railIndex;
    public bool sideA;
    public int rotation;
    public int row = -1;
    public int column;

    private const float animationTime = 0.3f;

    /// <summary>
    /// Blocks the tile while the land's coin is shown on the hex; land without extra cost shows none.
    /// </summary>
    public IEnumerator animateCoin(int indY, int indX, BoardFieldHex.LandType landType)
    {
        blockMove = true;
        if (landType != BoardFieldHex.LandType.Plain)
        {
            yield return new WaitForSeconds(animationTime);
        }
        blockMove = false;
    }

    /// <summary>
    /// Shows the cost (a negative amount) being paid; animatingTrack holds until it is shown.
    /// </summary>
    public void BuildTrackAnimate(GameState gameState, int cost)
    {
        animatingTrack = true;
        StartCoroutine(showCost(cost));
    }

    private IEnumerator showCost(int cost)
    {
        yield return new WaitForSeconds(animationTime);
        animatingTrack = false;
    }

    /// <summary>Turns the held tile one step (60 degrees) clockwise.</summary>
    public void turn()
    {
        rotation = (rotation + 1) % 6;
        transform.eulerAngles = new Vector3(0, 0, (360 - 60 * rotation) % 360);
    }

    /// <summary>
    /// The tiles of every kind are unlimited, so there is no count of a kind left to lower.
    /// </summary>
    public static void updateTracksLeftTxt(bool isCity)
    {
    }
}

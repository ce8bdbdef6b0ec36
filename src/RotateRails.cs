using System.Collections;
using UnityEngine;

/// <summary>
/// On a rail or city tile being placed: turns it, animates its building and its cost, and updates
/// the tracks-left text.
/// </summary>
public class RotateRails : MonoBehaviour
{
    public bool animatingTrack;
    public bool blockMove;
    public bool bot;
    public bool handled;

    public IEnumerator animateCoin(int indY, int indX, BoardFieldHex.LandType landType)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void BuildTrackAnimate(GameState gameState, int cost)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static void updateTracksLeftTxt(bool flag)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

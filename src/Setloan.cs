using UnityEngine;

/// <summary>
/// The confirm button of the game screen: confirms loans, action tiles and the victory points or
/// income choice.
/// </summary>
public class Setloan : MonoBehaviour
{
    public static int actionCardSelected;
    public static int currentPlayer;
    public bool pointType;

    public void confirmState()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

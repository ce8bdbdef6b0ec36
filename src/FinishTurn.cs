using System.Collections.Generic;

/// <summary>
/// Ends a player's turn: the points earned over links in this turn and the pawns to take off the
/// map.
/// </summary>
public class FinishTurn
{
    public static bool botPass;
    public static List<PlayerAndErnedPoints> playerAndErnedPointsList;

    public static void RemovePawnsAt(int indX, int indY)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}

/// <summary>
/// The points a player earned for a delivery over the player's link.
/// </summary>
public class PlayerAndErnedPoints
{
    public int ernedPoints;
    public int playerNumber;
}

/// <summary>
/// One player of a game: pawn colour, network number, money, income and whether the player is
/// local.
/// </summary>
public class PlayerInfo
{
    public enum BottomTrackCanvas
    {
        Rails,
        Cities,
        None
    }

    public enum PlayerColor
    {
        None,
        colorP1,
        colorP2,
        colorP3,
        colorP4,
        colorP5,
        colorP6
    }

    public BottomTrackCanvas bottomTrackCanvas;
    public PlayerColor color;
    public int incomeLevel;
    public bool isLocal;
    public int moneyCount;
    public string name;
    public int playerNumber;

    public bool IsHumanAndLocal
    {
        get
        {
            throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
        }
    }

    public int avalibleMoney()
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }
}

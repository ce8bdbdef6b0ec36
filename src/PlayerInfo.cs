
/// <summary>
/// One player of a game: pawn colour, network number, money, income, victory points, locomotive
/// and the action tile taken this round.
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
    public bool isBot;
    public bool isBankrupt;
    public int moneyCount;
    public string name;
    public int playerNumber;
    public int victoryPoints;
    public int locomotive = 1;
    public bool hasActionKey;
    public GameState.ActionKeyType actionKey;

    public PlayerInfo(string name, PlayerColor color, int playerNumber, bool isBot, bool isLocal)
    {
        this.name = name;
        this.color = color;
        this.playerNumber = playerNumber;
        this.isBot = isBot;
        this.isLocal = isLocal;
    }

    public bool IsHumanAndLocal
    {
        get { return !isBot && isLocal; }
    }

    /// <summary>
    /// Money the player can spend or bid; a debt counts as none.
    /// </summary>
    public int avalibleMoney()
    {
        return moneyCount > 0 ? moneyCount : 0;
    }

    /// <summary>
    /// Whether the player took this tile this round to use it, not as a plain pass.
    /// </summary>
    public bool holds(GameState.ActionKeyType key)
    {
        return hasActionKey && actionKey == key;
    }
}

/// <summary>
/// Holds the one GameState of the running game and loads a game from a move log or from its room.
/// </summary>
public class GameStateSingleton
{
    public static GameState getInstance()
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public static void loadGameFromLog(string log, bool flag)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public static void LoadGameFromRoom(bool flag)
    {
        throw new System.NotImplementedException("Online game: the other players' moves are played out, surrender, save and load a game in its room");
    }
}

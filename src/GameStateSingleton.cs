using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Holds the one GameState of the running game: a new game from the menu's setup, or a game loaded
/// from a move log or from its room. The log is text: "map", "mode" and one "player" line a player
/// (colour, 1 for AI, name), then one "move" line a move (type, val, x, y, specialVal1,
/// specialBool, directions).
/// </summary>
public class GameStateSingleton
{
    private static GameState instance;

    public static GameState getInstance()
    {
        return instance;
    }

    /// <summary>A new game: the players in their setup order, all on this machine.</summary>
    public static GameState newGame(List<PlayerSetupList> players, Board.MapType mapType, bool baseMode)
    {
        PlayerInfo[] infos = players.Select((p, i) => new PlayerInfo(p.playerName, p.playerColor, i, p.playerBot, true)).ToArray();
        instance = new GameState(mapType, infos, baseMode);
        return instance;
    }

    /// <summary>The running game's setup and every move it logged.</summary>
    public static string saveGameToLog()
    {
        GameState game = instance;
        StringBuilder log = new StringBuilder();
        log.Append("map ").Append(game.mapType).Append('\n');
        log.Append("mode ").Append(game.isBaseMode ? "basic" : "standard").Append('\n');
        foreach (PlayerInfo player in game.playersOrderInfo.OrderBy(p => p.playerNumber))
        {
            log.Append("player ").Append((int)player.color).Append(' ').Append(player.isBot ? 1 : 0).Append(' ').Append(player.name).Append('\n');
        }
        foreach (InfoMove move in game.log)
        {
            log.Append("move ").Append(moveText(move)).Append('\n');
        }
        return log.ToString();
    }

    /// <summary>A move as text: type, val, x, y, specialVal1, specialBool, directions.</summary>
    public static string moveText(InfoMove move)
    {
        return move.mooveType + " " + move.val + " " + move.x + " " + move.y + " " + move.specialVal1 + " " + (move.specialBool ? 1 : 0) + " "
            + (move.directions == null || move.directions.Count == 0 ? "-" : string.Join(",", move.directions));
    }

    public static InfoMove parseMove(string text)
    {
        string[] words = text.Split(' ');
        InfoMove move = new InfoMove((InfoMove.MooveType)Enum.Parse(typeof(InfoMove.MooveType), words[0]), int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
        move.specialVal1 = int.Parse(words[4]);
        move.specialBool = words[5] == "1";
        move.directions = words[6] == "-" ? new List<int>() : words[6].Split(',').Select(int.Parse).ToList();
        return move;
    }

    /// <summary>
    /// Starts the logged game anew. With applyMoves its moves are made at once; otherwise they wait
    /// in notLoadedMoves for the game screen to play them out, and stay in the log. Without a log
    /// the running game stays as it is.
    /// </summary>
    public static void loadGameFromLog(string log, bool applyMoves)
    {
        if (string.IsNullOrEmpty(log))
        {
            return;
        }
        Board.MapType mapType = Board.MapType.MAP_000_USA;
        bool baseMode = false;
        List<PlayerSetupList> players = new List<PlayerSetupList>();
        List<InfoMove> moves = new List<InfoMove>();
        foreach (string line in log.Split('\n'))
        {
            string[] words = line.Trim().Split(' ');
            switch (words[0])
            {
                case "map":
                    mapType = (Board.MapType)Enum.Parse(typeof(Board.MapType), words[1]);
                    break;
                case "mode":
                    baseMode = words[1] == "basic";
                    break;
                case "player":
                    players.Add(new PlayerSetupList(string.Join(" ", words.Skip(3)), words[2] == "1", (PlayerInfo.PlayerColor)int.Parse(words[1])));
                    break;
                case "move":
                    moves.Add(parseMove(string.Join(" ", words.Skip(1))));
                    break;
            }
        }
        GameState game = newGame(players, mapType, baseMode);
        if (applyMoves)
        {
            foreach (InfoMove move in moves)
            {
                game.makeMove(move);
            }
        }
        else
        {
            game.notLoadedMoves = moves;
            game.log = new List<InfoMove>(moves);
        }
    }

    /// <summary>
    /// Starts the game of the room the player is in: the game saved in the room, replayed, or a new
    /// one of its map and rules with its players in the order they came, each with the pawn colour
    /// taken (or the first one left). Players are numbered by the room; the local ones' moves go
    /// out to the room, and in test mode ("MultiplayerTest" 1 in the settings) an AI plays them.
    /// </summary>
    public static void LoadGameFromRoom(bool flag)
    {
        MultiplayerHelper helper = MultiplayerHelper.MultiplayerHelperInstance;
        List<MultiplayerHelper.MultiplayerPlayerInfo> members = helper.GetMultiplayerPlayersInfoList();
        string savedLog = helper.GetSavedGameOfCurrentRoom();
        if (savedLog != null)
        {
            loadGameFromLog(savedLog, false);
        }
        else
        {
            List<PlayerInfo.PlayerColor> free = Enumerable.Range(1, 6).Select(c => (PlayerInfo.PlayerColor)c).Where(c => !members.Any(m => m.PlayerPawnColor == c)).ToList();
            List<PlayerSetupList> players = new List<PlayerSetupList>();
            foreach (MultiplayerHelper.MultiplayerPlayerInfo member in members)
            {
                PlayerInfo.PlayerColor color = member.PlayerPawnColor;
                if (color == PlayerInfo.PlayerColor.None)
                {
                    color = free[0];
                    free.RemoveAt(0);
                }
                players.Add(new PlayerSetupList(member.Nickname, false, color));
            }
            newGame(players, helper.GetMapTypeOfCurrentGame(), helper.HasCurrentGameBaseRules());
        }
        GameState game = instance;
        foreach (PlayerInfo player in game.playersOrderInfo)
        {
            MultiplayerHelper.MultiplayerPlayerInfo member = members.FirstOrDefault(m => m.Nickname == player.name);
            player.playerNumber = member != null ? member.ActorNumber : -1;
            player.isLocal = member != null && member.IsLocal;
        }
        game.IsMultiplayerGame = true;
        game.IsMultiplayerTest = UnityEngine.PlayerPrefs.GetInt("MultiplayerTest", 0) == 1;
        game.MoveMade += helper.SendMove;
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host's part: builds the objects of one scene as the Unity player would load them, then reads
/// commands from standard input, one a line, and prints what the pop-ups show.
/// </summary>
public static class Example
{
    private static readonly Dictionary<PopUpWindow, string> popUps = new Dictionary<PopUpWindow, string>();

    /// <summary>
    /// Reads the commands on a thread of their own: while no line is there, frames keep running in
    /// real time as in the engine; lines that are already there run one after another.
    /// </summary>
    public static int Main(string[] args)
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string read;
            while ((read = Console.ReadLine()) != null)
                lines.Add(read);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        Start(args.Length > 0 ? args[0] : "menu", args.Skip(1).ToArray());
        while (!lines.IsCompleted && !Host.QuitRequested)
        {
            string line;
            if (lines.TryTake(out line, 1))
            {
                if (!Run(line))
                    break;
            }
            else if (!lines.IsCompleted)
            {
                Host.Frames(1);
            }
        }
        return 0;
    }

    /// <summary>
    /// Clears everything and loads the scene: menu, lobby, game (options: the map, then "ai" or
    /// "human" for each player, and "basic" for the basic rules; three AI players on the USA map
    /// and the standard rules by default), or replay with a log
    /// file; "lobby test" lets an AI play the local player of an online game. Unless WWW_REWRITE says otherwise, the alert API's fixed host is this machine's port
    /// 5080, where stubs/server serves it.
    /// </summary>
    public static void Start(string scene, params string[] options)
    {
        if (Environment.GetEnvironmentVariable("WWW_REWRITE") == null)
            Environment.SetEnvironmentVariable("WWW_REWRITE", "https://api.dorvazo.example/=http://127.0.0.1:5080/");
        Host.Reset();
        popUps.Clear();
        Host.SceneLoader = Load;
        if (scene == "game")
        {
            StartGame(options);
        }
        else if (scene == "lobby")
        {
            PlayerPrefs.SetInt("MultiplayerTest", options.Contains("test") ? 1 : 0);
            Load(scene);
        }
        else if (scene == "replay")
        {
            GameStateSingleton.loadGameFromLog(File.ReadAllText(options[0]), false);
            if (IsMapBought(GameStateSingleton.getInstance().mapType))
                Load("CameraStaging");
        }
        else
        {
            Load(scene);
        }
    }

    /// <summary>Sets the menu's setup from the options and presses its start button.</summary>
    private static void StartGame(string[] options)
    {
        Load("menu");
        SaveGam setup = GameObject.Find("BackgroundImg").GetComponent<SaveGam>();
        setup.mapType = options.Length > 0 ? Enum.Parse<Board.MapType>(options[0]) : Board.MapType.MAP_000_USA;
        if (!IsMapBought(setup.mapType))
            return;
        setup.baseModeTutorialSelected = options.Contains("basic");
        string[] kinds = options.Skip(1).Where(o => o != "basic").ToArray();
        if (kinds.Length == 0)
        {
            kinds = new[] { "ai", "ai", "ai" };
        }
        setup.players.Clear();
        for (int i = 0; i < kinds.Length; i++)
        {
            setup.players.Add(new PlayerSetupList((kinds[i] == "ai" ? "AI " : "Player ") + (i + 1), kinds[i] == "ai", (PlayerInfo.PlayerColor)(i + 1)));
        }
        Host.Click(GameObject.Find("StartBtn"));
        Host.Frames(1);
    }

    /// <summary>
    /// Whether the map comes with the game or the store reports it paid; if not, the menu opens the
    /// store's page as its map list does, and no game starts.
    /// </summary>
    private static bool IsMapBought(Board.MapType mapType)
    {
        GameMaps map = AddMapListItem.getMapItem(mapType);
        if (AddMapListItem.IsMapBought(map))
            return true;
        if (GameObject.Find("BackgroundImg") == null)
            Load("menu");
        GameObject.Find("BackgroundImg").GetComponent<SaveGam>().BuyMap(map);
        Console.WriteLine("The map " + map.displayMapName + " must be bought before it is played.");
        return false;
    }

    private static void Load(string level)
    {
        string name = level == "CameraStaging" ? "game" : level == "PlayerStaging" ? "menu" : level;
        string file = Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".txt");
        if (File.Exists(file))
            Host.Build(file);
        else
            Console.WriteLine("No scene " + level);
    }

    /// <summary>
    /// Runs one command: click PATH, key KEYCODE (pressed for one frame), frames N, seconds S,
    /// wait S (frames for S seconds of real time, for answers from the server),
    /// print PATH, type PATH TEXT (the value of an input or a choice list), tap ROW COLUMN (a tap
    /// on that hex of the map), state (the game's phase and
    /// players as its labels show them), savelog FILE (the game's move log), quit. Returns false when the program
    /// should end.
    /// </summary>
    public static bool Run(string line)
    {
        string[] parts = line.Trim().Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "":
                break;
            case "quit":
                return false;
            case "click":
                Console.WriteLine(Host.Click(Find(arg)) ? "clicked " + arg : "cannot click " + arg);
                break;
            case "key":
                Host.Key(Enum.Parse<KeyCode>(arg));
                Host.Frames(1);
                break;
            case "frames":
                Host.Frames(int.Parse(arg));
                break;
            case "seconds":
                Host.Seconds(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "wait":
                for (DateTime end = DateTime.Now.AddSeconds(double.Parse(arg, CultureInfo.InvariantCulture)); DateTime.Now < end && !Host.QuitRequested; Thread.Sleep(1))
                    Host.Frames(1);
                break;
            case "print":
                Console.WriteLine(Describe(arg));
                break;
            case "tap":
                int[] hex = arg.Split(' ').Select(int.Parse).ToArray();
                Host.Tap(ScreenPointOfHex(hex[0], hex[1]), GameObject.Find("UI Root"));
                break;
            case "state":
                if (GameObject.Find("PhaseTxt") == null)
                {
                    Console.WriteLine("No game is on the screen.");
                    break;
                }
                Console.WriteLine(GameObject.Find("PhaseTxt").GetComponent<UILabel>().text);
                foreach (Transform player in GameObject.Find("Players").transform)
                {
                    if (player.GetComponent<UILabel>().text != "")
                        Console.WriteLine("  " + player.GetComponent<UILabel>().text);
                }
                break;
            case "type":
                string[] field = arg.Split(' ', 2);
                GameObject input = Find(field[0]);
                if (input.GetComponent<UIInput>() != null)
                    input.GetComponent<UIInput>().value = field.Length > 1 ? field[1] : "";
                else
                    input.GetComponent<UIPopupList>().value = field.Length > 1 ? field[1] : "";
                break;
            case "savelog":
                File.WriteAllText(arg, GameStateSingleton.saveGameToLog());
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
        ReportPopUps();
        return !Host.QuitRequested;
    }

    /// <summary>Where the hex at row, column is on the screen of the main camera.</summary>
    private static Vector3 ScreenPointOfHex(int row, int column)
    {
        Camera camera = Camera.main;
        float pixelsPerUnit = Screen.height / (2f * camera.orthographicSize);
        Vector3 offset = new Vector3(VectorMap.points[row, column, 0], VectorMap.points[row, column, 1], 0) - camera.transform.position;
        return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, 0);
    }

    /// <summary>
    /// An object found by name or path, the active one first; "Name[2]" names the second of several
    /// objects that share a name, such as the second line of a list.
    /// </summary>
    public static GameObject Find(string path)
    {
        return GameObject.Find(path) ?? Host.Find(path);
    }

    private static string Describe(string path)
    {
        GameObject go = Find(path);
        if (go == null)
            return path + ": not found";
        string text = path + ": " + (go.activeInHierarchy ? "active" : "inactive") + ", position " + go.transform.position;
        if (go.GetComponent<UILabel>() != null)
            text += ", label \"" + go.GetComponent<UILabel>().text + "\"";
        if (go.GetComponent<UnityEngine.UI.Text>() != null)
            text += ", text \"" + go.GetComponent<UnityEngine.UI.Text>().text + "\"";
        if (go.GetComponent<UISprite>() != null)
            text += ", sprite " + go.GetComponent<UISprite>().spriteName;
        return text;
    }

    private static void ReportPopUps()
    {
        foreach (GameObject go in Host.Objects())
        {
            PopUpWindow popUp = go.GetComponent<PopUpWindow>();
            if (popUp != null && go.activeInHierarchy && !popUps.ContainsKey(popUp))
            {
                popUps[popUp] = string.Join(" | ", Labels(go.transform).DefaultIfEmpty(go.name));
                Console.WriteLine("[pop-up] " + popUps[popUp]);
            }
        }
        foreach (PopUpWindow closed in popUps.Keys.Where(p => p == null && popUps[p] != null).ToList())
        {
            Console.WriteLine("[pop-up closed] " + popUps[closed]);
            popUps[closed] = null;
        }
    }

    private static IEnumerable<string> Labels(Transform parent)
    {
        foreach (Transform child in parent)
        {
            UILabel label = child.GetComponent<UILabel>();
            if (child.gameObject.activeSelf && label != null && label.text != "")
                yield return label.text;
            foreach (string text in Labels(child))
                yield return text;
        }
    }
}

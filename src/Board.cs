using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The map of a game: its hexes, towns, goods supply spaces and the rules the map sets, read from
/// the map's data file Resources/Maps/&lt;mapName&gt;.txt. Hexes are indexed [row, column];
/// columns are offset, even ones lower, and edges run 0 (up) to 5 clockwise.
/// </summary>
public class Board
{
    public enum MapType
    {
        MAP_000_USA,
        MAP_001_GERMANY,
        MAP_TUTORIAL,
        MAP_003_CARCASSONNE,
        MAP_005_BARONS_USA,
        MAP_006_BARONS_UK,
        MAP_E1_03_BELGIUM_LUXEMBOURG
    }

    public List<List<BoardFieldHex.CityColor>> goodsSupplySpaces = new List<List<BoardFieldHex.CityColor>>();
    public bool isMapHexInverted;
    public bool isMapUrbanizationDoNotAddGoods;
    public int rounds = 8;
    public int tracksLimit = 3;
    /// <summary>The towns (cities and villages) in reading order; a town's place is its townID.</summary>
    public List<BoardFieldHex> towns = new List<BoardFieldHex>();
    public BoardFieldHex[,] hexes;

    private bool barons;

    public Board(MapType mapType) : this(File.ReadAllText(MapFile(mapType)))
    {
    }

    public static string MapFile(MapType mapType)
    {
        return Path.Combine(AppContext.BaseDirectory, "Resources", "Maps", new GameMaps(mapType).mapName + ".txt");
    }

    /// <summary>
    /// Lines: "rounds N", "tracks N", "flags" with any of inverted, urbanizationWithoutGoods and
    /// barons, "supply" with a group of colour digits a space, "row" with a token a hex (. plain,
    /// ~ river, ^ mountain, A high peaks, # no access, v village, 0-5 a city of that colour,
    /// F a foreign city), and "town ROW COLUMN NAME GOODS" naming a town and giving its goods.
    /// </summary>
    public Board(string data)
    {
        var rows = new List<string[]>();
        var townLines = new List<string[]>();
        foreach (string rawLine in data.Split('\n'))
        {
            string[] words = rawLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            switch (words[0])
            {
                case "rounds":
                    rounds = int.Parse(words[1]);
                    break;
                case "tracks":
                    tracksLimit = int.Parse(words[1]);
                    break;
                case "flags":
                    isMapHexInverted = Array.IndexOf(words, "inverted") > 0;
                    isMapUrbanizationDoNotAddGoods = Array.IndexOf(words, "urbanizationWithoutGoods") > 0;
                    barons = Array.IndexOf(words, "barons") > 0;
                    break;
                case "supply":
                    for (int i = 1; i < words.Length; i++)
                    {
                        goodsSupplySpaces.Add(colors(words[i]));
                    }
                    break;
                case "row":
                    rows.Add(words);
                    break;
                case "town":
                    townLines.Add(words);
                    break;
            }
        }

        hexes = new BoardFieldHex[rows.Count, rows[0].Length - 1];
        for (int row = 0; row < rows.Count; row++)
        {
            for (int column = 0; column < rows[row].Length - 1; column++)
            {
                hexes[row, column] = newHex(row, column, rows[row][column + 1]);
            }
        }
        foreach (BoardFieldHex hex in hexes)
        {
            for (int direction = 0; direction < 6; direction++)
            {
                hex.neighbours[direction] = neighbour(hex, direction);
            }
        }
        foreach (string[] words in townLines)
        {
            BoardFieldHex town = hexes[int.Parse(words[1]), int.Parse(words[2])];
            town.cityName = words[3];
            if (words.Length > 4)
            {
                town.goods.AddRange(colors(words[4]));
                town.initGoodsCount = town.goods.Count;
            }
        }
    }

    private BoardFieldHex newHex(int row, int column, string token)
    {
        var hex = new BoardFieldHex(row, column);
        BoardFieldHex.LandType land = token == "~" ? BoardFieldHex.LandType.River : token == "^" ? BoardFieldHex.LandType.Mountain
            : token == "A" ? BoardFieldHex.LandType.HighPeaks : token == "#" ? BoardFieldHex.LandType.NoAxcess : BoardFieldHex.LandType.Plain;
        BoardFieldHex.CityType city = BoardFieldHex.CityType.Empty;
        BoardFieldHex.CityColor color = BoardFieldHex.CityColor.None;
        if (token == "v")
        {
            city = BoardFieldHex.CityType.Village;
        }
        else if (token == "F" || char.IsDigit(token[0]))
        {
            city = BoardFieldHex.CityType.City;
            color = token == "F" ? BoardFieldHex.CityColor.colorForeign : (BoardFieldHex.CityColor)(token[0] - '0');
        }
        hex.initElements(land, city, 0, color);
        if (city != BoardFieldHex.CityType.Empty)
        {
            hex.townID = towns.Count;
            towns.Add(hex);
        }
        return hex;
    }

    private static List<BoardFieldHex.CityColor> colors(string digits)
    {
        var result = new List<BoardFieldHex.CityColor>();
        foreach (char digit in digits)
        {
            if (char.IsDigit(digit))
            {
                result.Add((BoardFieldHex.CityColor)(digit - '0'));
            }
        }
        return result;
    }

    private BoardFieldHex neighbour(BoardFieldHex hex, int direction)
    {
        int row = hex.indX, column = hex.indY;
        bool even = column % 2 == 0;
        switch (direction)
        {
            case 0: return getBoardFieldHex(row - 1, column);
            case 1: return getBoardFieldHex(even ? row : row - 1, column + 1);
            case 2: return getBoardFieldHex(even ? row + 1 : row, column + 1);
            case 3: return getBoardFieldHex(row + 1, column);
            case 4: return getBoardFieldHex(even ? row + 1 : row, column - 1);
            default: return getBoardFieldHex(even ? row : row - 1, column - 1);
        }
    }

    /// <summary>The hex at [row, column]; null outside the map.</summary>
    public BoardFieldHex getBoardFieldHex(int indX, int indY)
    {
        if (indX < 0 || indY < 0 || indX >= hexes.GetLength(0) || indY >= hexes.GetLength(1))
        {
            return null;
        }
        return hexes[indX, indY];
    }

    /// <summary>Whether neighbouring cities are linked with a baron's token instead of track.</summary>
    public bool useBaronsToken()
    {
        return barons;
    }
}

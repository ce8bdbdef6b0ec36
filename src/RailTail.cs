using System.Collections.Generic;

/// <summary>
/// A two-sided rail tile kind. Each side's name gives its track ends: "21" straight, "22" gentle
/// curve, "23" sharp curve, "41" to "47" two tracks, and a leading "T" a village tile whose every
/// exit leads to the village. Ends are hex edges 0 to 5 clockwise before the tile is turned.
/// </summary>
public class RailTail
{
    public enum Side
    {
        A,
        B,
        top
    }

    /// <summary>Edge pairs of each track tile; a village tile lists its exits instead.</summary>
    private static readonly Dictionary<string, int[]> ends = new Dictionary<string, int[]>
    {
        { "21", new[] { 0, 3 } }, { "22", new[] { 0, 2 } }, { "23", new[] { 0, 1 } },
        { "41", new[] { 0, 3, 1, 4 } }, { "42", new[] { 0, 3, 1, 2 } }, { "43", new[] { 0, 3, 2, 4 } },
        { "44", new[] { 0, 2, 3, 5 } }, { "45", new[] { 0, 1, 3, 4 } }, { "46", new[] { 0, 1, 2, 3 } },
        { "47", new[] { 0, 2, 1, 3 } },
        { "T11", new[] { 0 } }, { "T21", new[] { 0, 3 } }, { "T22", new[] { 0, 2 } }, { "T23", new[] { 0, 1 } },
        { "T31", new[] { 0, 1, 2 } }, { "T32", new[] { 0, 1, 3 } }, { "T33", new[] { 0, 2, 4 } }, { "T34", new[] { 0, 1, 4 } },
        { "T41", new[] { 0, 1, 2, 3 } }, { "T42", new[] { 0, 1, 2, 4 } }, { "T43", new[] { 0, 1, 3, 4 } }
    };

    /// <summary>What a village tile's exit leads to: the village itself.</summary>
    public const int town = 6;

    /// <summary>
    /// The tile kinds by index, each named as its side A prefab: "42-T41" shows "42" on side A and
    /// "T41" on side B; a single name is the same on both sides.
    /// </summary>
    public static readonly string[] tileNames = { "21-22", "T21-T22", "23-T23", "T11", "42-T41", "T31-T34", "T42-41", "43-T43", "T32-T33", "44-45", "44-47", "47-46", "45-46" };

    public int index;
    public bool isVillage1;
    public bool isVillage2;

    public RailTail(int index)
    {
        this.index = index;
        isVillage1 = sideName(Side.A).StartsWith("T");
        isVillage2 = sideName(Side.B).StartsWith("T");
    }

    /// <summary>The tile kind shown by a rail prefab, e.g. "22-21" is kind 0 turned to side B; -1 if none.</summary>
    public static int findPrefab(string prefabName, out Side side)
    {
        for (int i = 0; i < tileNames.Length; i++)
        {
            string[] sides = tileNames[i].Split('-');
            side = tileNames[i] == prefabName ? Side.A : Side.B;
            if (tileNames[i] == prefabName || (sides.Length == 2 && sides[1] + "-" + sides[0] == prefabName))
            {
                return i;
            }
        }
        side = Side.A;
        return -1;
    }

    public bool isVillage(Side side)
    {
        return sideName(side).StartsWith("T");
    }

    /// <summary>The name of the side of the tile kind at index.</summary>
    public string sideName(Side side)
    {
        string[] sides = tileNames[index].Split('-');
        return side == Side.A || sides.Length == 1 ? sides[0] : sides[1];
    }

    /// <summary>
    /// Simple tiles cost 2: one track, or a village with one or two exits. Two tracks, or a
    /// village with three or four exits, cost 3.
    /// </summary>
    public int buildCost(Side side)
    {
        string name = sideName(side);
        return name.StartsWith("2") || name.StartsWith("T1") || name.StartsWith("T2") ? 2 : 3;
    }

    /// <summary>
    /// The connections the side makes on a hex when turned by rotation 60° steps clockwise: for
    /// each edge the other end of its track, RailTail.town for a village exit, -1 for none.
    /// </summary>
    public int[] connections(Side side, int rotation)
    {
        string name = sideName(side);
        int[] tileEnds = ends[name];
        int[] result = { -1, -1, -1, -1, -1, -1 };
        for (int i = 0; i < tileEnds.Length; i++)
        {
            int edge = (tileEnds[i] + rotation) % 6;
            if (name.StartsWith("T"))
            {
                result[edge] = town;
            }
            else
            {
                result[edge] = (tileEnds[i % 2 == 0 ? i + 1 : i - 1] + rotation) % 6;
            }
        }
        return result;
    }
}

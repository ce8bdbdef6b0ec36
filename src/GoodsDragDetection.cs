using UnityEngine;

/// <summary>
/// Where a goods token is put down, and the goods colour a token's sprite shows ("good_N" is
/// colour N).
/// </summary>
public class GoodsDragDetection
{
    public static Vector3 goodPlace;

    public static BoardFieldHex.CityColor getColor(string spriteName)
    {
        int color;
        if (spriteName != null && spriteName.StartsWith("good_") && int.TryParse(spriteName.Substring(5), out color))
        {
            return (BoardFieldHex.CityColor)color;
        }
        return BoardFieldHex.CityColor.None;
    }

    public static string getSpriteName(BoardFieldHex.CityColor color)
    {
        return "good_" + (int)color;
    }
}

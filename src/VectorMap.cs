using UnityEngine;

/// <summary>
/// Where each hex of the map lies in the world, [row, column, 0 for x | 1 for y], and the rail or
/// city object placed on it. Hexes are one unit wide; columns are 1.5 apart and even columns lie
/// half a hex lower.
/// </summary>
public class VectorMap
{
    public static GameObject[,] mappedRails;
    public static float[,,] points;

    private const float columnWidth = 1.5f;
    private static readonly float rowHeight = Mathf.Sqrt(3f);

    public static void init(Board board)
    {
        int rows = board.hexes.GetLength(0);
        int columns = board.hexes.GetLength(1);
        points = new float[rows, columns, 2];
        mappedRails = new GameObject[rows, columns];
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                points[row, column, 0] = column * columnWidth;
                points[row, column, 1] = -(row + (column % 2 == 0 ? 0.5f : 0f)) * rowHeight;
            }
        }
    }

    public static int findX(float worldX)
    {
        return Mathf.RoundToInt(worldX / columnWidth);
    }

    public static int findY(float worldY, int column)
    {
        return Mathf.RoundToInt(-worldY / rowHeight - (column % 2 == 0 ? 0.5f : 0f));
    }
}


/// <summary>
/// Reads a pawn colour back from its sprite name.
/// </summary>
public class ChoosePawnColor
{
    /// <summary>
    /// The 1-based colour whose pawn sprite has this name (the inverse of
    /// GamePlay.GetSpriteNameOfPawn), or 0 when the name is no pawn colour.
    /// </summary>
    public static int getSpriteIndex(string spriteName)
    {
        for (int i = 1; i <= 6; i++)
        {
            if (GamePlay.GetSpriteNameOfPawn((PlayerInfo.PlayerColor)i) == spriteName)
            {
                return i;
            }
        }
        return 0;
    }
}

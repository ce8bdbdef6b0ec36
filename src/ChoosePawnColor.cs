/// <summary>
/// Tells the pawn colour number, counted from 1, that a pawn sprite name stands for.
/// </summary>
public class ChoosePawnColor
{
    public static int getSpriteIndex(string spriteName)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}

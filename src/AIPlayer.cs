/// <summary>
/// A computer-controlled player.
/// </summary>
public class AIPlayer
{
    public enum AIPlayerKind
    {
        Normal
    }
}

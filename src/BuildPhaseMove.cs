/// <summary>
/// A planned build-phase move of an AI player.
/// </summary>
public class BuildPhaseMove
{
    public enum SpecialAction
    {
        None
    }
}

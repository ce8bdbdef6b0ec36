/// <summary>
/// Two values kept together, as a build-track check reports them.
/// </summary>
public class Pair
{
}

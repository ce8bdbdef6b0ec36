/// <summary>
/// One step of a goods path along the track, as the goods animation follows it.
/// </summary>
public class RailDirectionController
{
}

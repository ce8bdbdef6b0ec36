
/// <summary>
/// One hex that a delivered good passes, in order: track hexes and the towns of the path.
/// </summary>
public class RailDirectionController
{
    public BoardFieldHex hex;

    public RailDirectionController(BoardFieldHex hex)
    {
        this.hex = hex;
    }
}

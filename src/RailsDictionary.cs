using System.Collections.Generic;

/// <summary>
/// The rail tile kinds of a game, indexed by tile index.
/// </summary>
public class RailsDictionary
{
    public List<RailTail> railTiles;
}

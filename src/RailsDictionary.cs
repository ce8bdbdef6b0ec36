using System.Collections.Generic;

/// <summary>
/// The thirteen rail tile kinds, indexed by tile index in the order of their prefabs.
/// </summary>
public class RailsDictionary
{
    public List<RailTail> railTiles = new List<RailTail>();

    public RailsDictionary()
    {
        for (int i = 0; i < RailTail.tileNames.Length; i++)
        {
            railTiles.Add(new RailTail(i));
        }
    }
}

using UnityEngine;

/// <summary>
/// One goods token on the map: its object and its place among its town's goods, which is its
/// index in the town's list, as the town's goods on the board.
/// </summary>
public class GoodsState
{
    private GameObject sprite;

    private int position;

    public GoodsState(GameObject sprite, int position)
    {
        this.sprite = sprite;
        this.position = position;
    }

    public int getPosition()
    {
        return position;
    }

    public GameObject getSprite()
    {
        return sprite;
    }

    public void setPosition(int position)
    {
        this.position = position;
    }
}

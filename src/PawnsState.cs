/*
 * Plain data holder for one pawn's placement: a rotation, a GameObject and an X/Y position, filled
 * through the setters from the constructor and read back through the matching getters, with no
 * checks on any value.
 */
using UnityEngine;

public class PawnsState
{
    private int rotation;

    /// <summary>
    /// Set by setSprite and returned by getSprite, so the constructor's sprite argument ends up
    /// here.
    /// </summary>
    private GameObject prefab;

    private int posX;

    private int posY;

    public PawnsState(int rot, GameObject sprite, int x, int y)
    {
        setRotation(rot);
        setSprite(sprite);
        setPosX(x);
        SetPosY(y);
    }

    public void setRotation(int rotation)
    {
        this.rotation = rotation;
    }

    public void setSprite(GameObject img)
    {
        this.prefab = img;
    }

    public int getRotation()
    {
        return rotation;
    }

    public GameObject getSprite()
    {
        return prefab;
    }

    public int getPosX()
    {
        return this.posX;
    }

    public void setPosX(int x)
    {
        this.posX = x;
    }

    public int getPosY()
    {
        return this.posY;
    }

    public void SetPosY(int y)
    {
        this.posY = y;
    }
}

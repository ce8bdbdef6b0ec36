using System.Collections.Generic;

/// <summary>
/// One logged or network move: its type and the values that type needs (tile, side, rotation,
/// hex, goods path).
/// </summary>
public class InfoMove
{
    public enum MooveType
    {
        Buy,
        Bid,
        SelectAction,
        Build,
        BuildBaronsToken,
        BuildUrbanization,
        BuildCityGrowth,
        EndTurnBuild,
        MooveGoods,
        EndTurnMove,
        VPOrIncome,
        Bankrupt,
        TutorialTxt,
        EndPhase,
        EndPhaseBuild,
        EndPhaseMoveGoods
    }

    public List<int> directions;
    public MooveType mooveType;
    public bool specialBool;
    public int specialVal1;
    public string txt;
    public int val;
    public int x;
    public int y;

    public InfoMove(MooveType mooveType, int val, int x, int y)
    {
        this.mooveType = mooveType;
        this.val = val;
        this.x = x;
        this.y = y;
    }
}

/*
 * Represents one candidate track-building move: a rail path from startCity to goalCity, an
 * optional second path from startCity to goalCity2, and an optional single rail at startCity. It
 * checks whether a player may make the move and whether the connection already exists. It also
 * sums the move's cost and puts the rails in the order they are to be laid. For Urbanization moves
 * with a town to add, the rails on the extra town's hex are first swapped for a barons-token rail
 * or a flagged rail. That swap writes into this object's own lists, and the checker undoes it
 * afterwards from saved copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Serializable so the public list, hex and number fields can be stored or copied as plain data.
/// </summary>
[System.Serializable]
public class ConnectionToBuild
{
    /// <summary>
    /// Output of arrangeTracksToBuild: copies of all rails in laying order, beginning at whichever
    /// endpoint the player may start from.
    /// </summary>
    public List<RailToBuildInfo> buildPhaseMoveTracks;
    /// <summary>
    /// Rails of the path between startCity and goalCity; checkIfBuildMoveProper and
    /// calculateBuildCost read it without a null check, so it must be set.
    /// </summary>
    public List<RailToBuildInfo> railsToBuild;
    /// <summary>
    /// Rails of the second branch, which also begins at startCity and runs to goalCity2; null for a
    /// single-branch move.
    /// </summary>
    public List<RailToBuildInfo> railsToBuild2;

    /// <summary>
    /// Lists saved by useBaronsTokensIfNeeded before it swaps rails, and read back by
    /// useBaronsTokensIfNeeded_undo; they hold the same element references.
    /// </summary>
    public List<RailToBuildInfo> railsToBuild_copy;
    public List<RailToBuildInfo> railsToBuild2_copy;

    /// <summary>
    /// A single extra rail at startCity, counted as one more track; arrangeTracksToBuild only
    /// places it for two-branch moves.
    /// </summary>
    public RailToBuildInfo railsToBuildOnStart;
    public BoardFieldHex startCity;
    public BoardFieldHex goalCity;
    public BoardFieldHex goalCity2;
    public int pathLength;

    public BuildPhaseMove.SpecialAction specialAction;
    /// <summary>
    /// Index into connectionsGraph.vertexes of the extra town; -1 means none. The barons-token code
    /// uses it without a check whenever extraInfo_townToAdd is not -1, so it must then be valid.
    /// </summary>
    public int extraInfoTownId;
    public int extraInfoGoodsIndex;
    /// <summary>
    /// Any value other than -1 turns on the rail swapping in useBaronsTokensIfNeeded and the
    /// special limit in the Urbanization final check.
    /// </summary>
    public int extraInfo_townToAdd;
    public double calculatedHeuristicValue;

    /// <summary>
    /// Unlike the public constructors, leaves the three extraInfo fields at 0 instead of the -1
    /// "none" value.
    /// </summary>
    private ConnectionToBuild() { }

    /// <summary>
    /// Single-branch move; the second goal, the second branch and the start rail are null, and the
    /// extraInfo fields are set to -1.
    /// </summary>
    public ConnectionToBuild(List<RailToBuildInfo> railsToBuild, BoardFieldHex startCity, BoardFieldHex goalCity)
    {
        this.railsToBuild = railsToBuild;
        this.startCity = startCity;
        this.goalCity = goalCity;
        this.goalCity2 = null;
        this.railsToBuild2 = null;
        this.railsToBuildOnStart = null;
        extraInfoTownId = -1;
        extraInfoGoodsIndex = -1;
        extraInfo_townToAdd = -1;
    }

    /// <summary>
    /// Two-branch move; both branches are taken to begin at startCity, which is the hex the
    /// ordering code joins them at.
    /// </summary>
    public ConnectionToBuild(List<RailToBuildInfo> railsToBuild, List<RailToBuildInfo> railsToBuild2, RailToBuildInfo railsToBuildOnStart,
        BoardFieldHex startCity, BoardFieldHex goalCity, BoardFieldHex goalCity2)
    {
        this.railsToBuild = railsToBuild;
        this.startCity = startCity;
        this.goalCity = goalCity;
        this.goalCity2 = goalCity2;
        this.railsToBuild2 = railsToBuild2;
        this.railsToBuildOnStart = railsToBuildOnStart;
        extraInfoTownId = -1;
        extraInfoGoodsIndex = -1;
        extraInfo_townToAdd = -1;
    }

    /// <summary>
    /// Swaps rails for barons tokens without undoing it, then fills buildPhaseMoveTracks. Call it
    /// only after the move has been checked, since it throws when no endpoint is a proper start.
    /// </summary>
    public void arrangeTracksToBuild(PlayerInfo.PlayerColor color, GameState gameState)
    {
        useBaronsTokensIfNeeded(this,gameState);

        if (this.goalCity2 == null)
        {
            // Single branch: copy the rails and reverse them when the chosen start has the higher
            // townID. For example, a start with townID 7 and an end with townID 3 gives the
            // reversed order.
            buildPhaseMoveTracks = RailToBuildInfo.copyList(railsToBuild);

            BoardFieldHex startHex = null, endHex = null;
            if (checkIfVertexIsProperStartForPlayer(startCity, color))
            {
                startHex = this.startCity;
                endHex = this.goalCity;            
            }
            else if (checkIfVertexIsProperStartForPlayer(goalCity, color))
            {
                startHex = this.goalCity;
                endHex = this.startCity;
            }
            else
            {
               
                // Neither endpoint is a proper start for this colour, so the move cannot be
                // ordered.
                throw new ApplicationException("ruch do uporzadkowania  jest niepoprawny - nie ma dobrego miejsca by zaczac budowac");
            }

            if (startHex.townID > endHex.townID)
            {
                buildPhaseMoveTracks.Reverse();
            }

            // railsToBuildOnStart is not added for single-branch moves.
            return;
        }

        BoardFieldHex firstStartHex = null, firstEndHex = null, secondStartHex = null, secondEndHex = null;

        firstStartHex = startCity;
        buildPhaseMoveTracks = new List<RailToBuildInfo>();
        
        List<RailToBuildInfo> branch1Tracks = null, branch2Tracks = null;

        // Endpoints are tried in a fixed order: startCity, goalCity, goalCity2. Whichever is a
        // proper start is where building begins. branch1 is the path from that hex to startCity
        // (or out of it), and branch2 always leaves startCity for the remaining goal.
        if (checkIfVertexIsProperStartForPlayer(startCity, color))
        {
            firstStartHex = startCity;
            firstEndHex = goalCity;
            secondEndHex = goalCity2;

            branch1Tracks = RailToBuildInfo.copyList(this.railsToBuild);
            branch2Tracks = RailToBuildInfo.copyList(this.railsToBuild2);

        }
        else if (checkIfVertexIsProperStartForPlayer(goalCity, color))
        {
            firstStartHex = goalCity;
            firstEndHex = startCity;
            secondEndHex = this.goalCity2;

            branch1Tracks = RailToBuildInfo.copyList(this.railsToBuild);
            branch2Tracks = RailToBuildInfo.copyList(this.railsToBuild2);
        }
        else if (checkIfVertexIsProperStartForPlayer(goalCity2, color))
        {
            // Starting from goalCity2 means the second list is walked first, into startCity, and
            // then the first list out to goalCity.
            firstStartHex = goalCity2;
            firstEndHex = startCity;
            secondEndHex = goalCity;

            branch1Tracks = RailToBuildInfo.copyList(this.railsToBuild2);
            branch2Tracks = RailToBuildInfo.copyList(this.railsToBuild);
        }

        if (firstStartHex.townID > firstEndHex.townID)
        {
            branch1Tracks.Reverse();
        }

        // branch2 always begins at startCity, so its direction is decided by startCity's townID
        // and not by firstStartHex's.
        if (startCity.townID > secondEndHex.townID)
        {
            branch2Tracks.Reverse();
        }

        // The start rail goes in once laying reaches startCity. That is first when the path begins
        // there, and otherwise after branch1, just before branch2 leaves startCity.
        if (firstStartHex == startCity && railsToBuildOnStart != null)
        {
            buildPhaseMoveTracks.Add(new RailToBuildInfo(railsToBuildOnStart));
        }

        RailToBuildInfo.copyList(branch1Tracks, buildPhaseMoveTracks);

        if (firstStartHex != startCity && railsToBuildOnStart != null)
        {
            buildPhaseMoveTracks.Add(new RailToBuildInfo(railsToBuildOnStart));
        }

        RailToBuildInfo.copyList(branch2Tracks, buildPhaseMoveTracks);
    }

    /// <summary>
    /// True when the colour already links startCity with goalCity, or with goalCity2 on a
    /// two-branch move. Either existing link is enough.
    /// </summary>
    public static bool checkIfMoveAlreadyExist(ConnectionToBuild move, PlayerInfo.PlayerColor color, ConnectionsGraph connectionsGraph)
    {
        if (connectionsGraph.checkIfConnectionsAlreadyExist(move.startCity, move.goalCity, color))
        {
            return true;
        }

        if (move.goalCity2 != null)
        {
            if (connectionsGraph.checkIfConnectionsAlreadyExist(move.startCity, move.goalCity2, color))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the replacement for a rail on a town. Without barons tokens it returns a copy of
    /// buildInfo marked buildBeforeCity, or an empty list when buildInfo is null. With them it
    /// returns one barons rail on the city hex in the given direction, with all six connections at
    /// -1. So the result holds zero or one rail.
    /// </summary>
    private static List<RailToBuildInfo> baronsTokenOnCity_FirDirection_OrBuildBeforeCityMove(BoardFieldHex city, int derection, RailToBuildInfo buildInfo, GameState gameState)
    {
        RailToBuildInfo railToBuild = null;
        if (gameState.board.useBaronsToken() == false)
        {
            if (buildInfo != null)
            {
                railToBuild = new RailToBuildInfo(buildInfo);
                railToBuild.buildBeforeCity = true;
            }
        }
        else
        {
            railToBuild = new RailToBuildInfo(city.indX, city.indY, 0, derection, RailTail.Side.top);
            railToBuild.isBarons = true;
            railToBuild.connections = new int[] { -1, -1, -1, -1, -1, -1 };
        }

        List<RailToBuildInfo> result = new List<RailToBuildInfo>();

        if (railToBuild != null)
        {
            result.Add(railToBuild);
        }

        return result;
    }

    /// <summary>
    /// Handles a branch made of exactly one rail that sits on the extra town's hex next to
    /// startCity. The rail is swapped for the replacement built on startCity, facing the direction
    /// in which that hex is startCity's neighbour. Any other list, null included, is returned
    /// unchanged.
    /// </summary>
    private static List<RailToBuildInfo> useBaronsTokensForRails_case1(List<RailToBuildInfo> railsToBuild, ConnectionToBuild move, GameState gameState)
    {       
        BoardFieldHex extraInfoTown = gameState.aimanager.connectionsGraph.vertexes[move.extraInfoTownId].hex; 
        
        if (railsToBuild != null && railsToBuild.Count == 1)
        {
            RailTail rail = gameState.railsDictionary.railTiles[railsToBuild[0].indAtRailTailArray];
            bool city = (railsToBuild[0].side == RailTail.Side.top) ? rail.isVillage2 : rail.isVillage1;

            // if rail is on extraInfoTown
            if (railsToBuild[0].whereX == extraInfoTown.indX && railsToBuild[0].whereY == extraInfoTown.indY)
            {
                // i is the neighbour direction from startCity, 0 to 5, and is passed on as the
                // direction of the barons rail.
                for (int i = 0; i < 6; i++)
                {
                    // if startCity is on the second rail hex neighbours
                    if (move.startCity.neighbours[i] != null && move.startCity.neighbours[i].indX == railsToBuild[0].whereX && move.startCity.neighbours[i].indY == railsToBuild[0].whereY)
                    {
                        return baronsTokenOnCity_FirDirection_OrBuildBeforeCityMove(move.startCity, i, railsToBuild[0], gameState);                        
                    }
                }
            }
        }

        return railsToBuild;
    }

    /// <summary>
    /// Handles a branch with no rails where startCity is itself the extra town. The branch gets the
    /// replacement built on goal, in the direction from goal to startCity, from
    /// railsToBuildOnStart. goal may be null for goalCity2 on a single-branch move; the loop then
    /// finds nothing.
    /// </summary>
    private static List<RailToBuildInfo> useBaronsTokensForRails_case2(List<RailToBuildInfo> railsToBuild, BoardFieldHex goal, ConnectionToBuild move, GameState gameState)
    {        
        BoardFieldHex extraInfoTown = gameState.aimanager.connectionsGraph.vertexes[move.extraInfoTownId].hex;
        
        bool onStartBecauseBoots = move.startCity.indX == extraInfoTown.indX && move.startCity.indY == extraInfoTown.indY;

        if ( onStartBecauseBoots && railsToBuild != null && (railsToBuild.Count == 0) )
        {
            for(int i=0;i <6;i++)
            {
                if (goal != null && goal.neighbours[i] != null && move.startCity.indX == goal.neighbours[i].indX &&
                    move.startCity.indY == goal.neighbours[i].indY)
                {
                    return baronsTokenOnCity_FirDirection_OrBuildBeforeCityMove(goal, i, move.railsToBuildOnStart, gameState);
                }
            }
        }

        return railsToBuild;
    }

    /// <summary>
    /// Does nothing unless extraInfo_townToAdd is set. It first saves copies of the lists so the
    /// _undo method can restore them. Then case1 runs on both branches, and case2 runs on what
    /// case1 returned.
    /// </summary>
    private static void useBaronsTokensIfNeeded(ConnectionToBuild move, GameState gameState)
    {       

        if (move.extraInfo_townToAdd != -1)
        {
            // Calling this twice without undo would overwrite the saved copies with already
            // swapped lists.
            move.railsToBuild_copy = new List<RailToBuildInfo>(move.railsToBuild);

            if (move.railsToBuild2 != null)
            {
                move.railsToBuild2_copy = new List<RailToBuildInfo>(move.railsToBuild2);
            }

            move.railsToBuild = useBaronsTokensForRails_case1(move.railsToBuild, move, gameState);
            move.railsToBuild2 = useBaronsTokensForRails_case1(move.railsToBuild2, move, gameState);

            move.railsToBuild = useBaronsTokensForRails_case2(move.railsToBuild, move.goalCity, move, gameState);
            move.railsToBuild2 = useBaronsTokensForRails_case2(move.railsToBuild2, move.goalCity2, move, gameState);
        }
    }

    /// <summary>
    /// Puts back the lists saved by useBaronsTokensIfNeeded, as new lists, so later swaps do not
    /// change the saved copies.
    /// </summary>
    private static void useBaronsTokensIfNeeded_undo(ConnectionToBuild move)
    {
        if (move.extraInfo_townToAdd != -1)
        {
            move.railsToBuild =new List<RailToBuildInfo>( move.railsToBuild_copy);

            if (move.railsToBuild2_copy != null)
            {
                move.railsToBuild2 =new List<RailToBuildInfo>( move.railsToBuild2_copy);
            }
        }
    }

    /// <summary>
    /// A move is proper when its rail count fits the limit and at least one endpoint is a proper
    /// start for the colour. Rails are counted from the lists as they are on entry, before any
    /// barons swap.
    /// </summary>
    public static bool checkIfBuildMoveProper(ConnectionToBuild move, PlayerInfo.PlayerColor color, GameState.ActionKeyType actionKeyType, GameState gameState, bool finalCheck)
    {
        // For example, three rails, two in branch 2 and a start rail give 3 + 2 + 1 = 6.
        int alreadyBuild = move.railsToBuild.Count;

        if (move.railsToBuild2 != null)
        {
            alreadyBuild += move.railsToBuild2.Count;
        }

        if (move.railsToBuildOnStart != null)
        {
            alreadyBuild++;
        }

        int tracksLimit = gameState.tracksLimit;

        // Engineer always allows one track above the base limit. With a base of 3, a move of 4
        // passes and a move of 5 fails.
        if (actionKeyType == GameState.ActionKeyType.Engineer)
        {
            tracksLimit = gameState.tracksLimit + 1;
        }

        if (actionKeyType == GameState.ActionKeyType.Urbanization)
        {
            // Urbanization allows one extra track on a non-final check. A final check allows it
            // only when a rail on the extra town's hex is not marked buildBeforeCity after the
            // swap.
            if (!finalCheck)
            {
                tracksLimit = gameState.tracksLimit + 1;
            }            
            else if (move.extraInfo_townToAdd != -1)
            {
                useBaronsTokensIfNeeded(move, gameState);

                bool buildBeforeCity = false;
                BoardFieldHex extraInfoTown = gameState.aimanager.connectionsGraph.vertexes[move.extraInfoTownId].hex;

                if (move.railsToBuild != null)
                {
                    for (int i = 0; i < move.railsToBuild.Count; i++)
                    {
                        if (move.railsToBuild[i].whereX == extraInfoTown.indX && move.railsToBuild[i].whereY == extraInfoTown.indY)
                        {
                            // The last matching rail decides, and a match in railsToBuild2
                            // overrides one in railsToBuild. If no rail is on the hex, the flag
                            // stays false and the base limit applies.
                            buildBeforeCity = (move.railsToBuild[i].buildBeforeCity == true) ? false : true;
                        }
                    }
                }
                
                if (move.railsToBuild2 != null)
                {
                    for (int i = 0; i < move.railsToBuild2.Count; i++)
                    {
                        if (move.railsToBuild2[i].whereX == extraInfoTown.indX && move.railsToBuild2[i].whereY == extraInfoTown.indY)
                        {
                            buildBeforeCity = (move.railsToBuild2[i].buildBeforeCity == true) ? false : true;
                        }
                    }
                }


                if (buildBeforeCity)
                {
                    tracksLimit = gameState.tracksLimit + 1;
                }
                else
                {
                    tracksLimit = gameState.tracksLimit;
                }

                // Restores the lists so the check leaves the move as it found it.
                useBaronsTokensIfNeeded_undo(move);
            }
            else
            {
                tracksLimit = gameState.tracksLimit;
            }
        }
        

        if (alreadyBuild > tracksLimit)
        {
            return false;
        }

        bool firstStartProper = checkIfVertexIsProperStartForPlayer(move.startCity, color);
        bool seconcStartProper = checkIfVertexIsProperStartForPlayer(move.goalCity, color);
        bool butThirdStartIsProper;

        if (move.goalCity2 == null)
        {
            butThirdStartIsProper = false;
        }
        else
        {
            butThirdStartIsProper = checkIfVertexIsProperStartForPlayer(move.goalCity2, color);
        }        

        if (firstStartProper || seconcStartProper || butThirdStartIsProper)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A City hex is a proper start only if it is active to start. Any other hex qualifies when at
    /// least one of its six connections exists and belongs to this colour. Null is never a proper
    /// start.
    /// </summary>
    public static bool checkIfVertexIsProperStartForPlayer(BoardFieldHex hex, PlayerInfo.PlayerColor color)
    {
        if (hex == null)
            return false;

        if (hex.cityType == BoardFieldHex.CityType.City)
        {
            if (hex.isActiveToStart)
            {
                return true;
            }

            return false;
        }

        for (int i = 0; i < 6; i++)
        {
            if (hex.connections[i] != -1 && hex.connectionsColors[i] == color)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sums the cost of every rail in both branches and the start rail. For Urbanization with an
    /// extra town, rails on that town's hex are skipped and cost nothing.
    /// </summary>
    public int calculateBuildCost(GameState gameState, GameState.ActionKeyType actionKeyType, bool withVillages)
    {
        int result = 0;

        // Left at -1 when nothing is to be skipped; a rail is skipped only when both of its
        // coordinates match.
        int ignoreX=-1;
        int ignoreY=-1;

        if (actionKeyType != GameState.ActionKeyType.Urbanization)
        {
            withVillages = true;
        }

        if( actionKeyType == GameState.ActionKeyType.Urbanization && extraInfoTownId!=-1)
        {
            ignoreX = gameState.aimanager.connectionsGraph.vertexes[extraInfoTownId].hex.indX;
            ignoreY = gameState.aimanager.connectionsGraph.vertexes[extraInfoTownId].hex.indY;
        }

        for (int i = 0; i < this.railsToBuild.Count; i++)
        {
            if (this.railsToBuild[i].whereX != ignoreX || this.railsToBuild[i].whereY != ignoreY)
            {
                result += this.railsToBuild[i].calculateBuildCost(gameState);
            }
        }

        if (this.railsToBuild2 != null)
        {
            for (int i = 0; i < this.railsToBuild2.Count; i++)
            {
                if (this.railsToBuild2[i].whereX != ignoreX || this.railsToBuild2[i].whereY != ignoreY)
                {
                    result += this.railsToBuild2[i].calculateBuildCost(gameState);
                }
            }
        }

        if (this.railsToBuildOnStart != null)
        {
            if (this.railsToBuildOnStart.whereX != ignoreX || this.railsToBuildOnStart.whereY != ignoreY)
            {
                result += this.railsToBuildOnStart.calculateBuildCost(gameState);
            }
        }        

        return result;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

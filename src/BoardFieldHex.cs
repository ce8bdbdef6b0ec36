/*
 * Models one cell of a hex board: its terrain, settlement kind and color, goods, and six per-edge
 * slots for rail connections, their colors, linked cities, validity times and pawns. Constructors
 * either build a fresh Plain, Empty cell with every edge marked -1, or set terrain, city and color
 * through initElements, or copy another cell. The copy gets new arrays and lists, but neighbour
 * and city references and connectionsGraphVertex still point at the same objects as the source.
 * Query methods derive a terrain surcharge, the count of used edges, hex distance, foreign-city
 * exit rights and whether goods may be taken from the cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class BoardFieldHex
{
	public int indX;
	public int indY;

    public bool canAddResources;

    public enum LandType { NoAxcess, Plain, River, Mountain, HighPeaks };
    public LandType landType;
    public enum CityType { Empty, Village, City, TemporaryCity }; //temporaryCity maja zdekonstruowane miasta, ktore uzywane na szyny
    public CityType cityType;
    public enum CityColor { colorC0, colorC1, colorC2, colorC3, colorC4, colorC5, None, colorForeign }; //colorC0 to pierwszy Player
    public CityColor cityColor;
    public string cityName;
    public List<CityColor> goods;
    public List<CityColor> goodsExtra; //for tutorial
    public int townID; //do handlowania kartami

    public int initGoodsCount;
    
    public bool isActiveToStart; //FARM
    public bool isForeignCity;

    public BoardFieldHex[] neighbours;
    /// <summary>
    /// One slot per hex edge; every per-edge array is sized and looped with this value.
    /// </summary>
    private const int hexEdgesCount = 6;

    public int[] connections;//zawiera wartosci, ktore ogarniczaja kto moze korzystac z szyny (-1 jesli nikt nie uzywa)
    public PlayerInfo.PlayerColor[] connectionsColors;
    public BoardFieldHex[] connectionsToCity;

    public ConnectionsGraphVertex connectionsGraphVertex;

    public int[] validityTime;

	public int rotation;
	public string railName;

    public PlayerInfo.PlayerColor[] pawnsColors;
    public PlayerInfo.PlayerColor[] baronsColors;

	public int railIndexAtDixtionary; //Index at dixtionary, to make it faster while I sending to the server
	public List<PlayerInfo.PlayerColor> canMoveFromThisForeignHex;
	// FARM

	public BoardFieldHex ()
	{
	}

    public BoardFieldHex (int x, int y)
    {
        neighbours = new BoardFieldHex[hexEdgesCount];
        pawnsColors = new PlayerInfo.PlayerColor[hexEdgesCount];
        // Barons get three slots, not one per edge; the copy constructor takes its length from the
        // source instead.
        baronsColors = new PlayerInfo.PlayerColor[3];

        indX = x;
        indY = y;
        landType = LandType.Plain;
        cityType = CityType.Empty;
        canAddResources = false;

        goods = new List<CityColor> ();

        // numberOfConnections counts every entry that is not -1, so a new cell reports zero
        // connections.
        connections = new int[hexEdgesCount] { -1, -1, -1, -1, -1, -1 };
        connectionsColors = new PlayerInfo.PlayerColor[hexEdgesCount];
        connectionsToCity = new BoardFieldHex[hexEdgesCount];
        cityColor = CityColor.None;
        validityTime = new int[hexEdgesCount] {-1, -1, -1, -1, -1, -1};
        isActiveToStart = true;
        canMoveFromThisForeignHex = new List<PlayerInfo.PlayerColor> ();
    }

    //FARM
    public BoardFieldHex (int x, int y, LandType landType, CityType cityType, int initGoodsCount, CityColor cityColor)
    {
        this.indX = x;
        this.indY = y;
        initElements (landType, cityType, initGoodsCount, cityColor);
        isActiveToStart = true;
    }

    public BoardFieldHex (int x, int y, LandType landType, CityType cityType, int initGoodsCount, CityColor cityColor, bool isActive)
    {
        this.indX = x;
        this.indY = y;
        initElements (landType, cityType, initGoodsCount, cityColor);
        isActiveToStart = isActive;
    }
    //FARM

    public BoardFieldHex (BoardFieldHex hexToCopy)
	{
		// Must run first: it allocates validityTime, which the edge loop below fills. It also sets
		// isForeignCity and may remap cityColor.
		initElements (hexToCopy.landType, hexToCopy.cityType, hexToCopy.initGoodsCount, hexToCopy.cityColor);

		indX = hexToCopy.indX;
		indY = hexToCopy.indY;

		townID = hexToCopy.townID;
        cityName = hexToCopy.cityName;

        // The source's cityColor was already remapped from colorForeign to colorC5, so
        // initElements set isForeignCity to false; this line restores the source's flag.
        isForeignCity = hexToCopy.isForeignCity;

        rotation = hexToCopy.rotation;
        railName = hexToCopy.railName;

        railIndexAtDixtionary = hexToCopy.railIndexAtDixtionary;

		neighbours = new BoardFieldHex[hexEdgesCount];
		pawnsColors = new PlayerInfo.PlayerColor[hexEdgesCount];
		baronsColors = new PlayerInfo.PlayerColor[hexToCopy.baronsColors.Length];

		connections = new int[hexEdgesCount];
		connectionsColors = new PlayerInfo.PlayerColor[hexEdgesCount];
		connectionsToCity = new BoardFieldHex[hexEdgesCount];

		for (int i = 0; i < hexEdgesCount; i++) {
            neighbours [i] = hexToCopy.neighbours [i];
			pawnsColors [i] = hexToCopy.pawnsColors [i];
            connections [i] = hexToCopy.connections [i];
            connectionsColors [i] = hexToCopy.connectionsColors [i];
            connectionsToCity [i] = hexToCopy.connectionsToCity [i];

            validityTime [i] = hexToCopy.validityTime [i];
        }

		for (int i = 0; i < baronsColors.Length; i++) {
			baronsColors [i] = hexToCopy.baronsColors [i];
		}

		goods = new List<CityColor> ();
		if (hexToCopy.goods != null) {
			for (int i = 0; i < hexToCopy.goods.Count; i++) {
				goods.Add (hexToCopy.goods [i]);
			}
		}

        // goodsExtra stays null when the source has none, while goods and
        // canMoveFromThisForeignHex are always allocated.
        if (hexToCopy.goodsExtra != null) {
            goodsExtra = new List<CityColor> ();
            for (int i = 0; i < hexToCopy.goodsExtra.Count; i++) {
                goodsExtra.Add (hexToCopy.goodsExtra [i]);
            }
        }

		canMoveFromThisForeignHex = new List<PlayerInfo.PlayerColor> ();
		if (hexToCopy.canMoveFromThisForeignHex != null) {
			for (int i = 0; i < hexToCopy.canMoveFromThisForeignHex.Count; i++) {
				canMoveFromThisForeignHex.Add (hexToCopy.canMoveFromThisForeignHex [i]);
			}
		}

		isActiveToStart = hexToCopy.isActiveToStart; //FARM

		// Shared reference: both cells point to the same graph vertex.
		connectionsGraphVertex = hexToCopy.connectionsGraphVertex;
	}

	public void initElements (LandType landType, CityType cityType, int initGoodsCount, CityColor cityColor)
    {
		this.landType = landType;
		this.cityType = cityType;

		isForeignCity = cityColor == CityColor.colorForeign;

		goods = new List<CityColor> ();
		this.initGoodsCount = initGoodsCount;
		// Foreign cities are stored as colorC5, and their foreign status lives only in
		// isForeignCity. For example, colorForeign gives cityColor colorC5 and isForeignCity true.
		this.cityColor = cityColor == CityColor.colorForeign ? CityColor.colorC5 : cityColor;
		validityTime = new int[hexEdgesCount] { -1, -1, -1, -1, -1, -1 };
	}

	/// <summary>
	/// Surcharge: River adds 1, Mountain 2, HighPeaks 3, and a Village adds 1 more; Plain and
	/// NoAxcess add nothing. A Mountain village returns 3.
	/// </summary>
	public int landCost() {
		int shift = 0;
		if (this.landType == LandType.River) {
			shift++;
		}
		if (this.landType == LandType.Mountain) {
			shift +=2;
		}
		if (this.landType == LandType.HighPeaks) {
			shift+=3;
		}
		if (this.cityType == CityType.Village) {
			shift++;
		}
		return shift;
	}

	public int numberOfConnections() {
		int count = 0;
		for (int i = 0; i < connections.Length; i++) {
			if (connections [i] != -1) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Any other cityType is ignored. A City also resets the land to Plain, which drops its terrain
	/// surcharge in landCost.
	/// </summary>
	public void addCityOrVillage(string name, CityType cityType) {
		if (cityType == CityType.City || cityType == CityType.Village) {
			this.cityType = cityType;
		}
		if (cityType == CityType.City) {
			this.landType = LandType.Plain;
		}
	}

    /// <summary>
    /// Turns offset coordinates into cube-style x, y, z values, with x shifted by half the row
    /// through integer division, and returns the largest absolute difference. Example: (0,0) to
    /// (1,2) gives x2=2, y2=0, z2=2, so dx=2, dy=0, dz=2 and the result is 2.
    /// </summary>
    public int distanceToHex(BoardFieldHex hex2) {
    //shortest distance between hexes
        int x = indX + indY / 2;
        int z = indY;
        int y = z - x;

        int x2 = hex2.indX + hex2.indY / 2;
        int z2 = hex2.indY;
        int y2 = z2 - x2;

        int dx = x2 - x;
        int dy = y2 - y;
        int dz = z2 - z;

        return System.Math.Max(System.Math.Abs(dx), System.Math.Max(System.Math.Abs(dy), System.Math.Abs (dz)));
    }

	public bool isForeignCityOKForCurrentPlayer(GameState gameState) {
		// Uses the color of the player at index currentPlayer in playersOrderInfo.
		return isForeignCityOKForCurrentPlayer (gameState, gameState.playersOrderInfo [gameState.currentPlayer].color);
	}

	/// <summary>
	/// A non-foreign cell always passes; a foreign one passes only if the color is listed in
	/// canMoveFromThisForeignHex.
	/// </summary>
	public bool isForeignCityOKForCurrentPlayer(GameState gameState, PlayerInfo.PlayerColor color) {
		if (!isForeignCity) {
			return true;
		}

		return canMoveFromThisForeignHex.Contains (color);
	}


	/// <summary>
	/// Needs at least one good. A City always qualifies; a Village qualifies only when some edge
	/// holds the value 6, the array length. Any other city type returns false.
	/// </summary>
	public bool IsPossibleToSelectHexToMoveGoods() {
		bool isPossible = false;

		if (goods.Count > 0) {
			if (this.cityType == CityType.City) {
				isPossible = true;
			} else if (this.cityType == CityType.Village) {
				for (int i = 0; i < connections.Length; i++) {
					if (connections[i] == connections.Length) { // if val is LAST value - IT IS SMASHING one
						isPossible = true;
						break;
					}
				}
			}
		}

		return isPossible;
	}
}

/*
 * Holds the fixed description of one playable map: asset and localization keys, the allowed player
 * range, a purchase id, audio clip names, a camera size limit and extra scroll margins. One
 * constructor takes every value explicitly. The other fills the values from a built-in table keyed
 * by Board.MapType through the private init methods, then caps the camera size on wide screens.
 * All properties have private setters, so an instance cannot be changed after construction.
 * GetNewRulesDescription builds localized rule text that is chosen by map type.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMaps
{
	/// <summary>
	/// Assigned before any map-specific init, so maps that do not set their own limit keep 27.
	/// </summary>
	private const float defaultMaxCameraSize = 27;
	/// <summary>
	/// Applied only when the aspect ratio exceeds 1.779, which is just above 16:9 (about 1.778).
	/// </summary>
	private const float safeMaxCameraSize = 23.65f;

	/// <summary>
	/// This path never sets the audio or banner names, which stay null, and it never applies the
	/// wide-screen cap. When the margins are omitted they default to zero.
	/// </summary>
	public GameMaps(string assetName, Board.MapType mapType, string displayName, string name, int min, int max, string iapID, string smallIconName, string mapDescriptionKey = null, AdditionalBorderScrollArea additionalBorderArea = new AdditionalBorderScrollArea(), string newRulesDescriptionKey = null)
	{
		this.displayMapName = displayName;
		this.mapName = name;
		this.minPlayers = min;
		this.maxPlayers = max;
		this.iapID = iapID;
		this.smallIconName = smallIconName;
		this.type = mapType;
		this.assetName = assetName;
		this.mapDescriptionKey = mapDescriptionKey;
		this.newRulesKey = newRulesDescriptionKey;
		this.maxCameraSize = defaultMaxCameraSize;
		this.additionalBorderScrollArea = additionalBorderArea;
	}

	/// <summary>
	/// Map types without a case keep only the type and the default camera size; every other
	/// property stays null or 0. The tutorial reuses the Germany data.
	/// </summary>
	public GameMaps(Board.MapType mapType)
	{
		this.type = mapType;
		this.maxCameraSize = defaultMaxCameraSize;

		switch (mapType)
		{
			case Board.MapType.MAP_000_USA:
				this.initUSAMapInfo();
				break;
			
			case Board.MapType.MAP_TUTORIAL: 
			case Board.MapType.MAP_001_GERMANY:
				this.initGermanyMapInfo();
				break;
			
			case Board.MapType.MAP_003_CARCASSONNE:
				this.initCarcassonneMapInfo();
				break;
			
			case Board.MapType.MAP_005_BARONS_USA:
				this.initBaronsUSAMapInfo();
				break;
			
			case Board.MapType.MAP_006_BARONS_UK:
				this.initBaronsUKMapInfo();
				break;
			
			case Board.MapType.MAP_E1_03_BELGIUM_LUXEMBOURG:
				this.initBelgiumLuxembourgMapInfo();
				break;
		}

		// The float cast avoids integer division (1920/1080 would give 1). Example: a Barons map
		// sets 30; at 1920×1080 (ratio 1.777) it stays 30, and at 2560×1080 (ratio 2.37) it drops
		// to 23.65. Belgium's 22 is already below the cap.
		if(this.maxCameraSize > safeMaxCameraSize && (float)Screen.width/Screen.height > 1.779f)
			this.maxCameraSize = safeMaxCameraSize;
	}

	public string displayMapName
	{
		get;
		private set;
	}

	public string mapName
	{
		get;
		private set;
	}

	public string iapID
	{
		get;
		private set;
	}

	public string smallIconName
	{
		get;
		private set;
	}

	public string assetName
	{
		get;
		private set;
	}

	public string mapDescriptionKey
	{
		get;
		private set;
	}

	public string newRulesKey
	{
		get;
		private set;
	}

	public string bannerAssetName
	{
		get;
		private set;
	}

	public string audioClipName
	{
		get;
		private set;
	}

	public string audioDemoClipName
	{
		get;
		private set;
	}

	public int minPlayers
	{
		get;
		private set;
	}

	public int maxPlayers
	{
		get;
		private set;
	}

	public Board.MapType type
	{
		get;
		private set;
	}

	public float maxCameraSize
	{
		get;
		private set;
	}

	public AdditionalBorderScrollArea additionalBorderScrollArea
	{
		get;
		private set;
	}

	/// <summary>
	/// Returns string.Empty for maps without a case. Otherwise it returns the localized entries,
	/// each followed by a blank line, so the text ends with a trailing "\n\n".
	/// </summary>
	public string GetNewRulesDescription()
	{
		List<string> descriptions = new List<string>();

		string descriptionText = string.Empty;

		switch (this.type)
		{
			case Board.MapType.MAP_005_BARONS_USA:
				descriptions.Add("RulesInfoNewColor");
				descriptions.Add("RulesInfoTokenyBaronow");
				descriptions.Add("RulesInfoBudowanieOdPortow");
				descriptions.Add("RulesInfoHighMountains");
				break;

			case Board.MapType.MAP_006_BARONS_UK:
				descriptions.Add("RulesInfoNewColor");
				descriptions.Add("RulesInfoTokenyBaronow");
				break;

			case Board.MapType.MAP_E1_03_BELGIUM_LUXEMBOURG:
				descriptions.Add("RulesInfoUrbanizationWithoutGoods");
				descriptions.Add("RulesInfoMax2Tracks");
				descriptions.Add("RulesInfoForeginCity");
				descriptions.Add("RulesInfoActionTilesCantTwice");
				break;
		}

		for (int i = 0; i < descriptions.Count; ++i )
		{
			descriptionText += Localization.Get(descriptions[i]);
			descriptionText += "\n\n";
		}

		return descriptionText;
	}

	private void initUSAMapInfo()
	{
		this.assetName = "map_01_USA";
		this.displayMapName = "SOUTHEASTERN CANADA & NORTHEASTERN USA";
		this.mapName = "MAP000USA";
		this.audioClipName = "usa demo v1";
		this.audioDemoClipName = null;
		this.minPlayers = 3;
		this.maxPlayers = 4;
		this.iapID = null;
		this.smallIconName = "ic_map_america (2)";
		this.mapDescriptionKey = "Map_01_DescriptionKey";
		this.newRulesKey = null;
		this.additionalBorderScrollArea = new AdditionalBorderScrollArea();
	}

	private void initGermanyMapInfo()
	{
		this.assetName = "map_02_GERMANY";
		this.displayMapName = "EUROPE'S LOWER RHINE & RUHR";
		this.mapName = "MAP001EUROPE";
		this.audioClipName = "germany mix2";
		this.audioDemoClipName = null;
		this.minPlayers = 3;
		this.maxPlayers = 5;
		this.iapID = null;
		this.smallIconName = "ic_map_ruhr";
		this.mapDescriptionKey = "Map_02_DescriptionKey";
		this.newRulesKey = null;
		this.additionalBorderScrollArea = new AdditionalBorderScrollArea();
	}

	private void initCarcassonneMapInfo()
	{
		this.assetName = "map_03_Carcassonne";
		this.displayMapName = "CARCASSONNE";
		this.mapName = "MAP003CARCASSONNE";
		this.audioClipName = "CARCASOME";
		this.audioDemoClipName = "demo_CARCASOME";
		this.minPlayers = 3;
		this.maxPlayers = 5;
		this.iapID = "596820";
		this.smallIconName = "ic_map_carcassonne";
		this.mapDescriptionKey = "Map_03_DescriptionKey";
		this.newRulesKey = null;
		this.additionalBorderScrollArea = new AdditionalBorderScrollArea(0, 5, 0, 5);
	}

	/// <summary>
	/// This limit of 30 can still be lowered to 23.65 by the wide-screen check in the constructor.
	/// </summary>
	private void initBaronsUSAMapInfo()
	{
		this.assetName = "map_05_baronsUSA";
		this.displayMapName = "USA-Canada";
		this.mapName = "MAP005BARONSUSA";
		this.audioClipName = "USA_Canada";
		this.audioDemoClipName = "demo_USA_Canada";
		this.minPlayers = 3;
		this.maxPlayers = 6;
		this.iapID = "596821";
		this.smallIconName = "ic_map_baronsUSA";
		this.mapDescriptionKey = "Map_05_DescriptionKey";
		this.newRulesKey = "NewRulesKey";
		this.bannerAssetName = "map_preview_usa";
		this.additionalBorderScrollArea = new AdditionalBorderScrollArea(3, 14, -4, 25);
		this.maxCameraSize = 30;
	}

	private void initBaronsUKMapInfo()
	{
		this.assetName = "map_06_BaronsUK";
		this.displayMapName = "Northern England";
		this.mapName = "MAP_06_Barons2_UK";
		this.audioClipName = "Northern_England";
		this.audioDemoClipName = "demo_Northern_England";
		this.minPlayers = 3;
		this.maxPlayers = 6;
		this.iapID = "596822";
		this.smallIconName = "ic_map_baronsUK";
		this.mapDescriptionKey = "Map_06_DescriptionKey";
		this.newRulesKey = "NewRulesKey";
		this.bannerAssetName = "map_preview_uk";
		this.additionalBorderScrollArea = new AdditionalBorderScrollArea(8, 18, 10, 5);
		this.maxCameraSize = 30;
	}

	private void initBelgiumLuxembourgMapInfo()
	{
		this.assetName = "map_e1_03_BelgiumLuxembourg";
		this.displayMapName = "BELGIUM & LUXEMBOURG";
		this.mapName = "MAP_e1_03_BelgiumLuxembourg";

		this.audioClipName = "BEL_LUX";
		this.audioDemoClipName = "demo_BEL_LUX";
		// This is the only map with both the minimum and the maximum set to 2 players.
		this.minPlayers = 2;
		this.maxPlayers = 2;
		this.iapID = "596823";
		this.smallIconName = "ic_map_belgium";
		this.mapDescriptionKey = "Map_07_DescriptionKey";
		this.newRulesKey = "NewRulesKey";
		this.bannerAssetName = "map_preview_belgia";
		this.additionalBorderScrollArea = new AdditionalBorderScrollArea(-5, -8, 12, -16);
		this.maxCameraSize = 22f;
	}

	/// <summary>
	/// Four integer margins, stored without any checks, so negative values such as Belgium's are
	/// kept as given.
	/// </summary>
	public struct AdditionalBorderScrollArea
	{
		public int TopMargin;
		public int BottomMargin;
		public int LeftMargin;
		public int RightMargin;

		/// <summary>
		/// The argument order is top, bottom, left, right: (3, 14, -4, 25) gives Top 3, Bottom 14,
		/// Left -4, Right 25.
		/// </summary>
		public AdditionalBorderScrollArea(int top, int bottom, int left, int right)
		{
			TopMargin = top;
			BottomMargin = bottom;
			LeftMargin = left;
			RightMargin = right;
		}
	}
}

using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Result of a build-track check: isLegal is the verdict, and type plus the messages say why.
/// </summary>
public class ErrorBuildTrack {

	public enum ErrorBuildTrackType {
		TheSameTracks, // we already have the same tracks
		MissingRail, //rail in chosen city destroy our railway structure
		IllegalNewRail, ////rail might not be made in this way
		IllegalRedirect, //redirecting is not good, but redirect rail is good
		LegalRedirect, //redirecting is possible, but we  put NEW rail
		VillageCityMismatch, //cities or start are not on chosen hexes
		IllegalCycle,
        NoMoney,
		NeedToContinueUnOwndRedirection,
        Tutorial,
        BuildCityProblem,
        AddGoodsProblem,
		Else
	}

	public bool isLegal;
	public ErrorBuildTrackType type;
	public string message;
	public string LongMessage;
	public Pair pair1;
	public Pair pair2;


	//Storing data about redirection
	public int redirectionValidity;
	public PlayerInfo.PlayerColor redirectionColor;
	public int bestRotation;

	public ErrorBuildTrack(bool isLegal, ErrorBuildTrackType type, string message) {
		this.isLegal = isLegal;
		this.type = type;
		this.message = message;
	}

	/// <summary>
	/// Gives type Else and an empty message, so callers needing a reason must set those themselves.
	/// </summary>
	public static ErrorBuildTrack returnTrue() {
		return new ErrorBuildTrack (true, ErrorBuildTrackType.Else, string.Empty);
	}

	public static ErrorBuildTrack returnFalse() {
		return new ErrorBuildTrack (false, ErrorBuildTrackType.Else, string.Empty);
	}

	void Start () {

	}

	void Update () {

	}
}

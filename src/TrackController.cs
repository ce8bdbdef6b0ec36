/// <summary>
/// Holds one current track GameObject in a static field, readable and settable from any code.
/// </summary>
public class TrackController {
	static UnityEngine.GameObject trackActive;
	
	public static UnityEngine.GameObject getCurrentTrack() {
		return trackActive;
	}
	public static void setCurrentTrack(UnityEngine.GameObject track) {
		trackActive = track;	
	}
}

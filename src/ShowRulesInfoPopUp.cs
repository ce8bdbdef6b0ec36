/*
 * Shows a map's rules popup, records in PlayerPrefs that it was shown, and plays the map's demo
 * clip while the main music is faded out. The static methods decide and show the popup per map
 * without an instance. The instance path also starts a coroutine that fades the camera's music
 * down, plays the clip on the SelectMapCanvas audio source, then fades the music back up. Start
 * must run first to capture the default music volume, which OnDisable restores.
 */
using UnityEngine;
using System.Collections;

public class ShowRulesInfoPopUp : MonoBehaviour {

	private float defaultMusicVolume;
	private AudioSource mainMusicAudioSource;
	private AudioSource demoMusicAudioSource;
	private Board.MapType mapType = Board.MapType.MAP_000_USA;

	public Board.MapType MapType
    {
        get { return mapType;}
        set { mapType = value; }
    }

	void Start() {
		mainMusicAudioSource = Camera.main.GetComponent<AudioSource> ();
		if (mainMusicAudioSource != null) {
			defaultMusicVolume = mainMusicAudioSource.volume;
		}
		GameObject selectMapCanvas = GameObject.Find ("SelectMapCanvas");
		if (selectMapCanvas != null) {
			demoMusicAudioSource = selectMapCanvas.GetComponent<AudioSource>();
		}
	}

	public void ShowPopUp() {
		ShowPopUp (mapType);
		StartCoroutine (playDemoMusicOfMap(mapType));
	}

	public static void ShowPopUp(Board.MapType mapType) {
		GameMaps gameMaps = AddMapListItem.getMapItem( mapType );
		string message = gameMaps.GetNewRulesDescription();
		PopUpWindow.ShowPopUpWindow(Localization.Get ("DetailedRulesOfMapKey"), message, gameMaps.bannerAssetName);
		// Sets the flag that makes ShouldBePopUpShowedForMap return false for this map from now
		// on.
		PlayerPrefs.SetInt (GetPopUpPrefsKeyForMap (mapType), 1);
	}

	/// <summary>
	/// Returns true only when the map's flag is unset (default 0) and the map has a non-empty rules
	/// description.
	/// </summary>
	public static bool ShouldBePopUpShowedForMap(Board.MapType mapType) {
		bool shouldBeShowed = PlayerPrefs.GetInt (GetPopUpPrefsKeyForMap (mapType), 0) == 0;
		if (shouldBeShowed) {
			string message = AddMapListItem.getMapItem (mapType).GetNewRulesDescription ();
			if (string.IsNullOrEmpty (message)) {
				shouldBeShowed = false;
			}
		}
		return shouldBeShowed;
	}

	private static string GetPopUpPrefsKeyForMap(Board.MapType mapType) {
		// For example, MAP_000_USA gives the key "mapMAP_000_USAPopUpShowed".
		return "map" + mapType.ToString() + "PopUpShowed";
	}

	private IEnumerator playDemoMusicOfMap(Board.MapType mapType) {
		string clipName = AddMapListItem.getMapItem(mapType).audioDemoClipName;
		if (!string.IsNullOrEmpty(clipName)) {
			if (demoMusicAudioSource != null && mainMusicAudioSource != null) {
				// Plays only when music or sound effects are enabled on the camera's
				// AudioPlaySource.
				if(Camera.main.GetComponent<AudioPlaySource> ().isMusic() || Camera.main.GetComponent<AudioPlaySource> ().isEffects()){
					AudioClip expansionMapClip = Resources.Load("Sound/" + clipName) as AudioClip;
					if (expansionMapClip != null) {
						
						float volumeStep = 0.0150f;
						// Clearing the clip makes any earlier run of this coroutine see a
						// different clip, so it stops fading the music back up.
						demoMusicAudioSource.clip = null;
						yield return new WaitForEndOfFrame();
						
						// Lowers the volume by 0.015 each frame until it is at most one step; from
						// 1.0 this takes about 66 frames.
						while (mainMusicAudioSource.volume > volumeStep) {
							mainMusicAudioSource.volume -= volumeStep;
							yield return new WaitForEndOfFrame();
						}
						
						// The demo plays at the music's original volume, not at the faded volume.
						demoMusicAudioSource.volume = defaultMusicVolume;
						demoMusicAudioSource.clip = expansionMapClip;
						demoMusicAudioSource.Play ();
						
						// One frame passes before isPlaying is polled, and then the coroutine
						// waits until the clip stops.
						yield return new WaitForEndOfFrame (); 
						yield return new WaitWhile (() => demoMusicAudioSource.isPlaying);
						
						// Restores the music only if no newer request has replaced the clip, and
						// the fade-up loop rechecks this each frame.
						if (demoMusicAudioSource.clip == expansionMapClip) {
							while (mainMusicAudioSource.volume < defaultMusicVolume) {
								mainMusicAudioSource.volume += volumeStep;
								yield return new WaitForEndOfFrame ();
								if (demoMusicAudioSource.clip != expansionMapClip) {
									yield break;
								}
							}
							// Snaps to the exact default, because the stepped fade can overshoot
							// it.
							mainMusicAudioSource.volume = defaultMusicVolume;
						}
					}
				}
			}

		}


	}


	
	/// <summary>
	/// Restores the music volume if the component is disabled during a fade.
	/// </summary>
	void OnDisable() {
		if (mainMusicAudioSource != null) {
			mainMusicAudioSource.volume = defaultMusicVolume;
		}
	}

}

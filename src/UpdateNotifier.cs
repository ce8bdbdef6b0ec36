/*
 * On start, shows the what's-new popup to players whose stored game version is below 3.0 and then
 * records version 3.0. It then asks a remote alert service for a message in the player's language,
 * and the request path carries the language, the last timestamp the server returned, a platform
 * name and the version. A returned timestamp is saved for the next request, and a popup appears
 * only when the reply has a non-empty message. Nothing happens when no language has been chosen
 * yet.
 */
using System.Collections;
using UnityEngine;

public class UpdateNotifier : MonoBehaviour {

	private const float currentVersion = 3.0f; 
	private const string gameVersionPlayerPrefsKey = "GameVersion";
	private const string timestampKey = "timestamp";

	IEnumerator Start() {
		string platform = "Steam";
		string lanuage = PlayerPrefs.GetString ("Language");
		if (string.IsNullOrEmpty (lanuage)) {
			yield break;
		}

		float version = PlayerPrefs.GetFloat(gameVersionPlayerPrefsKey, 0.0f); 
		if (version < 3.0f) {
			PopUpWindow.ShowPopUpWindowWithLocalizedTitleAndMessage("WhatsNew_v3_0_TitleTxt", "WhatsNew30", null); 
			
			version = 3.0f;
		}
		if (version < 2.1f) {
			PopUpWindow.ShowPopUpWindowWithLocalizedTitleAndMessage("WhatsNew_v2_1_TitleTxt", "WhatsNew_v2_1_MessageTxt", null); 
			
			version = 3.0f;
		}
		PlayerPrefs.SetFloat (gameVersionPlayerPrefsKey, currentVersion);
		PlayerPrefs.Save ();

		string timestamp = PlayerPrefs.GetString(timestampKey);

		if (string.IsNullOrEmpty (timestamp)) {
			// When no timestamp has been saved, "0" is sent.
			timestamp = "0";
		}
		// currentVersion 3.0 is formatted as "3.00".
		string url = "https://api.dorvazo.example/dorvazo_downloads/steam/alertapi/alerts/show/" + lanuage + "/" + timestamp + "/" + platform + "/" + currentVersion.ToString("0.00"); 

		WWW www = new WWW (url);
		yield return www;
		// A request error is only logged, and the previously saved timestamp is kept.
		if (www.error == null)
		{ 
			Debug.Log ("Recived JSON " + www.text);
			JSONObject jsonObject = new JSONObject(www.text);
			string messageTitle = string.Empty;
			string message = string.Empty;
			string buttonUrl = string.Empty;
			string urlButtonName = string.Empty;
			// Fields missing from the reply stay as empty strings.
			if (jsonObject.HasField("title")) {
				messageTitle = jsonObject["title"].str;
			}
			if(jsonObject.HasField("message")) {
				message = jsonObject["message"].str;
			}
			if(jsonObject.HasField("url")) {
				buttonUrl = jsonObject["url"].str;
			}
			if(jsonObject.HasField("urlButtonName")) {
				urlButtonName = jsonObject["urlButtonName"].str;
			}
			if(jsonObject.HasField(timestampKey)) {
				timestamp = jsonObject[timestampKey].str;
				PlayerPrefs.SetString(timestampKey, timestamp);
				PlayerPrefs.Save ();
				Debug.Log("Decode timestap: " + timestamp);
			}
			Debug.Log("Decode message: " + message); 
			Debug.Log("Decode url: " + buttonUrl); 

			if(!string.IsNullOrEmpty(message)) {
				PopUpWindow.ShowPopUpWindow( messageTitle, message, buttonUrl, urlButtonName, null);
			}
		}
		else
		{
			Debug.Log ("ERROR: " + www.error);
		}
	}

		
}

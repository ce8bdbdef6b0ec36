/*
 * Keeps a radio marker and the tutorial mode choice in step. repositionRadioBtnImage moves the
 * "RadioImage" sibling to the clicked button and stores whether basic mode was chosen.
 * positionRadioBtn reads that choice back to place the marker. The choice is kept on the camera's
 * GamePlay component when it exists, and otherwise on the SaveGam component of "BackgroundImg".
 */
using UnityEngine;

public class TutorialRadioBtns : MonoBehaviour {
		static string language = "English";
		
		public void repositionRadioBtnImage() {
			bool baseModeTutorialSelected = true;
			transform.parent.Find("RadioImage").localPosition = transform.localPosition;
			// Any button name other than these two keeps the default, basic mode.
			if (string.Compare(gameObject.name, "BasicMode") == 0) {
				baseModeTutorialSelected = true;
			} else if (string.Compare(gameObject.name, "StandardMode") == 0) {
				baseModeTutorialSelected = false;
			}

			SaveGam backgroundSaveGame = null;
			GamePlay mainGamePlay = Camera.main.GetComponent<GamePlay> ();
			if (mainGamePlay != null) {
				mainGamePlay.baseModeTutorialSelected = baseModeTutorialSelected;
			} else {
				GameObject background = GameObject.Find ("BackgroundImg");
				if (background != null) {
					backgroundSaveGame = background.GetComponent<SaveGam> ();
				}
				if (backgroundSaveGame != null) {
					backgroundSaveGame.baseModeTutorialSelected = baseModeTutorialSelected;
				}
			}
		}

		public void positionRadioBtn() {

			SaveGam backgroundSaveGame = null;
			GamePlay mainGamePlay = Camera.main.GetComponent<GamePlay>();
			bool baseModeTutorialSelected = true;
			if (mainGamePlay != null) { 
				baseModeTutorialSelected = mainGamePlay.baseModeTutorialSelected;
			} else {
				GameObject background = GameObject.Find("BackgroundImg");
				if (background != null) {
					backgroundSaveGame = background.GetComponent<SaveGam>();
				}
				if (backgroundSaveGame != null) {
					baseModeTutorialSelected = backgroundSaveGame.baseModeTutorialSelected;
				}
			}

			// When neither holder exists, the marker is not moved at all.
			if (mainGamePlay != null || backgroundSaveGame != null) {
				if(baseModeTutorialSelected) {
					GameObject.Find ("Tutorials/RadioImage").transform.localPosition = GameObject.Find ("Tutorials/BasicMode").transform.localPosition;
				} else {
					GameObject.Find ("Tutorials/RadioImage").transform.localPosition = GameObject.Find ("Tutorials/StandardMode").transform.localPosition;
				}						
			}
	}

}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.XR;
using UnityEngine.UI;


public class GameController : MonoBehaviour {
	public static int currentActiveButtonIndex = 0; // the button the next user will see.  offset by 1 from video number
	public static int currentActiveLevelIndex;

	LevelManager levelManagerScript;
	CarouselInit carouselScript;

	public VidButton[] videoButtons;

	public bool deleteSavedSettings;

	public GirlAnims girlAnimations;

	private bool resetting=false;	
    void Awake() {
        // Leaving VR loads the empty device name, then disables XR a frame later once it has taken
        // effect.
        if (GlobalVars.vrModeActivated) {
            StartCoroutine(SwitchFromVR());
        }
    } 

    IEnumerator SwitchFromVR() {
        XRSettings.LoadDeviceByName(string.Empty);
        yield return null;
        XRSettings.enabled = false;
        GlobalVars.vrModeActivated = false;
    }    

	void Start() {
		if (deleteSavedSettings) {
			PlayerPrefs.DeleteAll ();
		}

		GlobalVars.vrMode = false;

		GlobalVars.lastScene = "02 Menu";

        levelManagerScript = GetComponent<LevelManager>();

		string[] videoButtonsStates = PlayerPrefsManager.GetButtonsArray();
		
		// for first time starting, no buttons have been states have been saved to disk, create this structure
		currentActiveButtonIndex = PlayerPrefsManager.GetActiveButton();

		// An empty saved array means a first run or a wrap. Only button 0 is made Active and the
		// states are saved.
		if (videoButtonsStates.Length == 0) {
			videoButtons[0].SetState("Active");
			currentActiveLevelIndex = 0;

			GetAndSaveAllButtonStates();
		} else {

			SetAllSavedButtonStates(videoButtonsStates);
            SetCurrentActiveLevel();
            
            // The carousel turns to the active level only when saved states exist, and the scene
            // needs a CarouselInit.
            carouselScript = FindObjectOfType<CarouselInit>();
            carouselScript.MoveToActiveLevel(currentActiveLevelIndex);
		}

		girlAnimations.PlayAnim(currentActiveLevelIndex);
	}

    // Update is called once per frame
    void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			levelManagerScript.LoadLevel("01 Start");
		}		
	}
	
	private void SetNextActiveButton(bool screenUpdate = true) {
		if ( (currentActiveButtonIndex + 1) < (videoButtons.Length) ) {			
			currentActiveButtonIndex++;
			// With screenUpdate false the index still advances and is saved, but the button is not
			// made Active.
			if (screenUpdate) {
				videoButtons[currentActiveButtonIndex].SetState("Active");
			}
			PlayerPrefsManager.SetActiveButton(currentActiveButtonIndex);
		} else {		
			// if we've just reset then don't set active on first			
			resetting = true;
            // On wrap, the stored states are emptied. LoadLevel then saves the fresh states
            // straight after this.
            GlobalVars.playingIndex = 0;
            currentActiveButtonIndex = 0;

            PlayerPrefsManager.SetActiveButton(0);

			string[] videoButtonStates = new string[0];
			PlayerPrefsManager.SetButtonsArray(videoButtonStates);

			foreach (VidButton b in videoButtons) {
				b.SetState("Unseen");
			}
			videoButtons[0].SetState("Active");
		}
	}

	private void SetCurrentActiveLevel() {
		// Same mapping as the VR menu: buttons from 2 upward all use level 2.
		if (currentActiveButtonIndex > 1) {			
			currentActiveLevelIndex = 2;
		} else {			
			currentActiveLevelIndex = currentActiveButtonIndex;
		}
	}

	/// <summary>
	/// Button progress advances and is saved before the video is chosen. The 360 scene loads only
	/// if SetVideoUrl succeeds.
	/// </summary>
	public void LoadLevel( int index, bool screenUpdate=true) {
		// the levels mirror the buttons
		SetNextActiveButton(screenUpdate);
       	SetCurrentActiveLevel();
		ResetActiveButtons(currentActiveButtonIndex);
		GetAndSaveAllButtonStates();
		
		bool videoSet = GlobalVars.SetVideoUrl(index);

		// we reset for video session so not all levels			
		if (videoSet) {
			levelManagerScript.LoadLevel("360Video");
		}
	}

	public void PlayAll() {
		GlobalVars.SetVideoUrl(0);

		// tell video player to global programmatically play through the playlist
        GlobalVars.playAll = true;
        levelManagerScript.LoadLevel("360Video");
	}

	private void GetAndSaveAllButtonStates() {
		string[] videoButtonStates = new string[videoButtons.Length];
		int arrayIndex = 0;
		// get current states and save array
		foreach (VidButton b in videoButtons) {
			videoButtonStates[arrayIndex] = b.thisButtonState.ToString();
			arrayIndex++;
		}
		PlayerPrefsManager.SetButtonsArray(videoButtonStates);
	}

	// called on start to set to start when restarting
	private void SetAllSavedButtonStates( string[] videoButtonsStates) {
		// get current states and save array
		int arrayIndex = 0;
		foreach (VidButton b in videoButtons) {
			b.SetState(videoButtonsStates[arrayIndex] );
			arrayIndex++;
		}
	}

	private void ResetActiveButtons(int notThisButton) {
		// we reset all the buttons to "available" except the last selected button if we are going
		// thru all of them again (when we only have one active ball)
		int ctr=0;
		foreach (VidButton b in videoButtons) {
			// Clears stale Active buttons except the new one. After a wrap, button 0 stays Active
			// for one pass.
			if (ctr != notThisButton && b.thisButtonState.ToString() == "Active") {
				if (!resetting || ctr!=0) {
					b.SetState("Unseen");
				}
			}
		ctr++;
		}
		resetting = false;
	}

}

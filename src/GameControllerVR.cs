using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using UnityEngine.UI;


public class GameControllerVR : MonoBehaviour {
    public static int currentActiveButtonIndex = 0;
    public static int currentActiveLevelIndex;

    LevelManager levelManagerScript;

    public Transform playerTransform;
    public Transform[] headPositions;

    public GirlAnims girlAnimations;
    public Transform girl;
    public Transform[] girlPositions;

    public VidButtonVR[] videoButtons;

    public bool deleteSavedSettings;

    private bool resetting = false;

    void Awake() {
        if (!GlobalVars.vrModeActivated) {
            StartCoroutine(SwitchToVR());
        }
    }

    /// <summary>
    /// The device is tried as Daydream, then Cardboard. It loads at the end of the frame, so XR is
    /// enabled and scaled one frame later.
    /// </summary>
    IEnumerator SwitchToVR() {
        string[] vrDevices = new string[]{ "daydream", "cardboard"};

        XRSettings.LoadDeviceByName(vrDevices);
        yield return null;
        XRSettings.enabled = true;
        XRSettings.eyeTextureResolutionScale = GlobalVars.vrRenderScale;
        GlobalVars.vrModeActivated = true;
    }

    void Start() {
        // Deletes every PlayerPrefs key on each start, not only the button states.
        if (deleteSavedSettings) {
            PlayerPrefs.DeleteAll();
        }
        GlobalVars.vrMode = true;

        levelManagerScript = GetComponent<LevelManager>();

        string[] videoButtonsStates = PlayerPrefsManager.GetButtonsArray();
        // for first time starting, no buttons have been states have been saved to disk, create this structure
        currentActiveButtonIndex = PlayerPrefsManager.GetActiveButton();

        // An empty saved array means a first run. Only button 0 is made Active, and the states are
        // saved at once so later starts restore them.
        if (videoButtonsStates.Length == 0) {
            videoButtons[0].SetState("Active");
            currentActiveLevelIndex = 0;

            GetAndSaveAllButtonStates();
        } else {
            // The saved array needs at least one entry per button, or the indexing throws.
            SetAllSavedButtonStates(videoButtonsStates);
            SetCurrentActiveLevel();
        }

        // girlPositions and headPositions are indexed by button, so each needs an entry for every
        // button.
        girl.position = girlPositions[currentActiveButtonIndex].position;

        playerTransform.position = headPositions[currentActiveButtonIndex].position;
        girlAnimations.PlayAnim(currentActiveLevelIndex);
    }

    public void ReturnToStart() {
        levelManagerScript.LoadLevel("01 Start");
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ReturnToStart();
        }
    }

    private void SetNextActiveButton(bool screenUpdate = true) {
        // Advances to the next button that is not Visited, using recursion to skip Visited ones.
        if ((currentActiveButtonIndex + 1) < (videoButtons.Length)) {
            currentActiveButtonIndex++;

            // so that the activeVR ball shows up for the next video
            // make sure we don't go to a spot we've visited
            // because when we reset the bools we also want one of the bumpers to 
            // blink so query "visited" and try again
            if (videoButtons[currentActiveButtonIndex].thisButtonState.ToString() == "Visited") {
                SetNextActiveButton(true);
            } else {
                videoButtons[currentActiveButtonIndex].SetState("Active");
                PlayerPrefsManager.SetActiveButton(currentActiveButtonIndex);
            }
        } else {
            // if we've just reset then don't set active on first
            resetting = true;
            GlobalVars.DoAppReset();
            currentActiveButtonIndex = 0;

            foreach (VidButtonVR b in videoButtons) {
                b.SetState("Unseen");
            }
            videoButtons[0].SetState("Active");
        }
    }

    private void SetCurrentActiveLevel() {
        // Level index is capped at 2. Buttons 0 and 1 map to levels 0 and 1, and button 4 maps to
        // level 2.
        if (currentActiveButtonIndex > 1) {
            currentActiveLevelIndex = 2;
        } else {
            currentActiveLevelIndex = currentActiveButtonIndex;
        }
    }

    /// <summary>
    /// Button progress advances and is saved before the video is chosen. index picks the video and
    /// is separate from the active button.
    /// </summary>
    public void LoadLevel(int index, bool screenUpdate = true) {
        // the levels mirror the buttons
        SetNextActiveButton(screenUpdate);
        SetCurrentActiveLevel();
        ResetActiveButtons(currentActiveButtonIndex);
        GetAndSaveAllButtonStates();

        bool videoSet = GlobalVars.SetVideoUrl(index);

        // we reset for video session so not all levels
        if (videoSet) {
            // The scene loads only when SetVideoUrl reports the video was set.
            levelManagerScript.LoadLevel("360Video VR");
        }
    }

    public void PlayAll() {
        // The SetVideoUrl result is ignored, so the scene loads regardless.
        GlobalVars.SetVideoUrl(0);
        // tell video player to global programmatically play through the playlist
        GlobalVars.playAll = true;
        levelManagerScript.LoadLevel("360Video VR");
    }

    private void GetAndSaveAllButtonStates() {
        // States are saved as enum names in videoButtons order, and SetAllSavedButtonStates reads
        // them back by position.
        string[] videoButtonStates = new string[videoButtons.Length];
        int arrayIndex = 0;
        // get current states and save array
        foreach (VidButtonVR b in videoButtons) {
            videoButtonStates[arrayIndex] = b.thisButtonState.ToString();
            arrayIndex++;
        }
        PlayerPrefsManager.SetButtonsArray(videoButtonStates);
    }

    // called on start to set to start when restarting
    private void SetAllSavedButtonStates(string[] videoButtonsStates) {
        // get current states and save array
        int arrayIndex = 0;
        foreach (VidButtonVR b in videoButtons) {
            b.SetState(videoButtonsStates[arrayIndex] );
            arrayIndex++;
        }
    }

    private void ResetActiveButtons(int notThisButton) {
        // we reset all the buttons to "available" except the last selected button if we are going
        // thru all of them again (when we only have one active ball)
        int ctr = 0;
        foreach (VidButtonVR b in videoButtons) {
            // Clears every other Active button to Unseen. Just after a wrap, button 0 keeps its
            // state, and resetting is cleared so this holds only once.
            if (ctr != notThisButton && b.thisButtonState.ToString() == "Active") {
                if (!resetting || ctr != 0) {
                    b.SetState("Unseen");
                }
            }
            ctr++;
        }
        resetting = false;
    }
}

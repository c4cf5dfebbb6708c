/*
 * Runs the VR intro scene. Awake starts a coroutine that requests a VR device from a name list,
 * waits one frame, then enables XR, applies the render scale from GlobalVars and flags VR mode on.
 * Start records that the intro was seen, clears the saved active button and button list, puts the
 * player at a head position and plays guide sequence 0. LoadLevel and the Move methods then pick
 * later guide sequences or leave for the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;

public class GameControllerVRIntro : MonoBehaviour
{
	private LevelManager levelManagerScript;
	public Transform playerTransform;
	public Transform[] headPositions;
	public GirlAnimsIntro girlAnimations;
	public Transform girl;
	public Transform[] girlPositions;
	public IntroButtonVR[] videoButtons;
	/// <summary>
	/// Static, so its value outlives scene loads; this class only reads it, to choose the player's
	/// head position.
	/// </summary>
	public static int currentActiveButtonIndex = 0;
	public static int currentActiveLevelIndex;

	void Awake()
	{
		StartCoroutine(SwitchToVR());
	}

	IEnumerator SwitchToVR(){
		string[] vrDevices = new string[]  { "daydream",  "cardboard" };
		XRSettings.LoadDeviceByName(vrDevices);

		yield return null;

		XRSettings.enabled = true;
		XRSettings.eyeTextureResolutionScale = GlobalVars.vrRenderScale;

		GlobalVars.vrModeActivated = true;

	}

	void Start()
	{
		
		levelManagerScript = GetComponent<LevelManager>();

		GlobalVars.viewedVrIntro = true;
		GlobalVars.playingIndex = 0;
		PlayerPrefsManager.SetActiveButton(0);
		string[] blankarray = new string[] { };
		PlayerPrefsManager.SetButtonsArray(blankarray);
		PlayerPrefs.SetInt("viewedVrIntro", 1);
		GlobalVars.lastScene = "04 Pre Menu VR";
		currentActiveLevelIndex = 0;
		videoButtons [0].SetState ("Active");
		playerTransform.position = headPositions[currentActiveButtonIndex].position;
		girlAnimations.PlayAnim(currentActiveLevelIndex);
	}



	public void ReturnToStart()
	{
		levelManagerScript.LoadLevel("01 Start");
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ReturnToStart();
		}
	}

	IEnumerator waitTotrigger()
	{
		if (girlAnimations.theAudio.isPlaying)
		{
			float timeTotal = girlAnimations.GetAudioLength(girlAnimations.currentBubble);
			// Waits out the rest of the current clip before loading the menu: a 12 s clip at 4 s
			// waits 8 s. If nothing is playing, the menu loads at once.
			float timeLeft = timeTotal - girlAnimations.theAudio.time;
			yield return new WaitForSeconds(timeLeft);
		}
		levelManagerScript.LoadLevel("04 Menu VR");
	}


	public void LoadLevel(int index)
	{
		if(index == 1)
		{
			StartCoroutine("waitTotrigger");
		} else if(index == 0)
		{
			currentActiveLevelIndex = 3;
			girlAnimations.PlayAnim (currentActiveLevelIndex);
		}
	}

	//THIS ONE MOVES TO THE NEXT LEVEL ON ITS OWN
	public void MoveToNext()
	{
		currentActiveLevelIndex++;
		girlAnimations.PlayAnim (currentActiveLevelIndex);
	}

	//THIS ONE MOVES TO A SPECIFIED LEVEL
	public void MoveToSpecific(int index)
	{
		currentActiveLevelIndex = index;
		girlAnimations.PlayAnim (currentActiveLevelIndex);
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guide character for the phone and VR menus: plays numbered dialog sequences, each a coroutine that
/// fades bubbles, plays clips and then repeats itself without audio.
/// </summary>
public class GirlAnims : MonoBehaviour
{

	public Animator characterAnimator;
	public SpriteRenderer[] speechBubbles;
	AudioSource theAudio;
	AudioClip playingClip;
	AudioClip nextClip;
	public AudioClip[] voiceDialogClips;

	/// <summary>
	/// Sequence index to coroutine name. The names are started by string, so renaming a coroutine
	/// means updating these entries too.
	/// </summary>
	Dictionary<int, string> AnimCoroutines = new Dictionary<int, string>();
	string animRunning = string.Empty;
	int currentBubble = -1;
	int currentAnimLevel = -1;
	FadingAudioSource fadingScript;
	public float normalAudioLevel = 0.8f;
	public float vrAudioLevel = 1.0f;
	bool doneRepeat = false;
	float dialogExtraSilence = 1.5f; //Offset the fade in/out trigger this much so there is a bit of silence around audio clips
	public float fadeSpeed = 2f;
	public float repeatDelay = 7f;

	void Awake()
	{
        
		//Animation Coroutines
		AnimCoroutines.Add(0, "DoHello");
		AnimCoroutines.Add(1, "DoTalk1");
		AnimCoroutines.Add(2, "DoTalk2");
    }

	// Use this for initialization
	void Start()
	{

        //Fetch audio sources and adjust levels
		if (GlobalVars.vrMode)
		{
			GameObject thePlayer = GameObject.FindGameObjectWithTag("Player");
            theAudio = thePlayer.GetComponent<AudioSource>();
			theAudio.volume = vrAudioLevel;
			fadingScript = thePlayer.GetComponent<FadingAudioSource>();
		} else
		{
			theAudio = GetComponent<AudioSource>();
			theAudio.volume = normalAudioLevel;
			fadingScript = GetComponent<FadingAudioSource>();
		}

        //Hide all bubbles so VR can work
        HideAllBubbles();
	}

	//Hide the last bubble that was displayed
	void HideCurrentBubble()
	{
		if (currentBubble >= 0 && currentBubble < speechBubbles.Length)
		{
			// Stops every coroutine on this component, including the running sequence and any
			// fades, before clearing the bubble.
			StopAllCoroutines();
			SpriteRenderer thisSpritePart = speechBubbles[currentBubble];
			TextMesh thisTextMesh = thisSpritePart.gameObject.GetComponentInChildren<TextMesh>();
			Color theTextColour = thisTextMesh.color;
			Color theSpriteColour = thisSpritePart.color;
			theTextColour.a = 0f;
			theSpriteColour.a = 0f;
			thisTextMesh.color = theTextColour;
			thisSpritePart.color = theSpriteColour;
			// -1 means no bubble is shown; the range check above then skips hiding on the next
			// call.
			currentBubble = -1; //Reset current bubble
		}
	}

	//Hide all bubbles (needed for VR so they don't poke through the wall)
	void HideAllBubbles()
	{
		// A fade-out still running would keep writing alpha after the bubbles are cleared.
		StopCoroutine("FadeOut"); //Stop any potentially running fades
		foreach (SpriteRenderer spritePart in speechBubbles)
		{
			TextMesh thisTextMesh = spritePart.gameObject.GetComponentInChildren<TextMesh>();
			Color theTextColour = thisTextMesh.color;
			Color theSpriteColour = spritePart.color;
			theTextColour.a = 0f;
			theSpriteColour.a = 0f;
			thisTextMesh.color = theTextColour;
			spritePart.color = theSpriteColour;
		}
	}

	#region Anim functions
	//Animation functions
	public void PlayAnim(int index)
	{
		// Runs before currentAnimLevel is updated. Because it stops all coroutines, only the
		// sequence started below survives.
		HideCurrentBubble();
		currentAnimLevel = index;
		if (animRunning != string.Empty)
		{
			StopCoroutine(animRunning);
			animRunning = string.Empty;
		}
		// An index with no entry starts nothing.
		foreach (KeyValuePair<int, string> coroutine in AnimCoroutines)
		{
			if (coroutine.Key == index)
			{
				animRunning = coroutine.Value;
				// Each fresh start plays audio again; only the self-restart after repeatDelay runs
				// silent.
				doneRepeat = false;
                StartCoroutine(animRunning);
			}
		}
	}

	IEnumerator DoHello()
    {
		if (GlobalVars.vrMode)
		{
			// Coming from the VR pre-menu shows bubble 11 almost at once; otherwise the bubble
			// index equals the sequence level after a 3 s wait.
			if (GlobalVars.lastScene == "04 Pre Menu VR")
			{
				currentBubble = 11;
				yield return new WaitForSeconds(0.1f);
			} else
			{
				currentBubble = currentAnimLevel;
				yield return new WaitForSeconds(3f);
			}
		} else
		{
			currentBubble = 0;
			yield return new WaitForSeconds(0.1f);
		}
		// Overwritten so that a repeat of this sequence takes the 3 s path instead of bubble 11.
		GlobalVars.lastScene = "04 Menu VR";
		characterAnimator.SetTrigger("talkHello");
		StartCoroutine("FadeIn", speechBubbles[currentBubble]);
		if (!doneRepeat)
		{
			PlayDialogAudio(currentBubble);
		}
		yield return new WaitForSeconds(GetAudioLength(currentBubble));
		StartCoroutine("FadeOut", speechBubbles[currentBubble]);

		currentBubble = 8;
		if (GlobalVars.vrMode)
		{
			yield return new WaitForSeconds(1f); //Allow some silence between clips
			StartTalk(currentBubble);
			yield return new WaitForSeconds(GetAudioLength(currentBubble));
			characterAnimator.SetTrigger("talkHello");
			// Bubble 9 fades in once bubble 8's clip has finished, and bubble 8's fade-out follows
			// 1 s later. Both bubbles use the same alpha fade.
			currentBubble++;
			StartCoroutine("FadeIn", speechBubbles[currentBubble]);
			if (!doneRepeat)
			{
				PlayDialogAudio(currentBubble);
			}
			yield return new WaitForSeconds(1f);
			StopTalk();
			StartCoroutine("FadeOut", speechBubbles[currentBubble - 1]);
			yield return new WaitForSeconds(GetAudioLength(currentBubble));
			StartCoroutine("FadeOut", speechBubbles[currentBubble]);
		} else
		{
			yield return new WaitForSeconds(1f); //Allow some silence between clips
			StartTalk(currentBubble);
			yield return new WaitForSeconds(GetAudioLength(currentBubble));
			StopTalk();
			yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
			StartCoroutine("FadeOut", speechBubbles[currentBubble]);
		}

		animRunning = string.Empty;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(repeatDelay);
		// Repeats play bubbles and animation but skip PlayDialogAudio, since StartTalk and the
		// audio call sites check doneRepeat.
		doneRepeat = true;
		StartCoroutine("DoHello");
    }

    IEnumerator DoTalk1()
    {
        if (!GlobalVars.vrMode)
        {
            HideAllBubbles();
        }
        // Plays bubbles 1 then 2, then bubble 8 on desktop or bubble 10 in VR, after a 4 s break.
        currentBubble = 1;
        yield return new WaitForSeconds(0.1f);
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        currentBubble++;
        yield return new WaitForSeconds(0.5f); //Small gap between talks to give it time to fade to black
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();
        yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);
		if (!GlobalVars.vrMode)
		{
			yield return new WaitForSeconds(4f); //Break before talk 3
			currentBubble = 8;
			StartTalk(currentBubble);
			yield return new WaitForSeconds(GetAudioLength(currentBubble));
			StopTalk();
			yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
			StartCoroutine("FadeOut", speechBubbles[currentBubble]);
		} else
		{
			yield return new WaitForSeconds(4f); //Break before talk 3
            currentBubble = 10;
			StartTalk(currentBubble);
			yield return new WaitForSeconds(GetAudioLength(currentBubble));
			StopTalk();
			yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
			StartCoroutine("FadeOut", speechBubbles[currentBubble]);
		}
        animRunning = string.Empty;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(repeatDelay);
        doneRepeat = true;
        StartCoroutine("DoTalk1");
    }

    IEnumerator DoTalk2()
    {
		if (!GlobalVars.vrMode)
		{
			HideAllBubbles();
		}
		currentBubble = 3;
		int currentBtn = 0;
		if (GlobalVars.vrMode)
		{
			currentBtn = PlayerPrefsManager.GetActiveButton();
		} else
		{
			// VR reads the saved button index; desktop reads the static index on GameController.
			currentBtn = GameController.currentActiveButtonIndex;
		}
        // Button 2 maps to bubble 3, 3 to 4, 4 to 5 and 5 to 7; anything else falls back to bubble
        // 3.
        switch (currentBtn)
        {
            case 2:
                currentBubble = 3;
                break;
            case 3:
                currentBubble = 4;
                break;
            case 4:
                currentBubble = 5;
                break;
            case 5:
                currentBubble = 7;
                break;
            default:
                currentBubble = 3;
                break;
        }
        yield return new WaitForSeconds(0.1f);
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
		StopTalk();
        yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        //Do second items
        if (currentBubble == 5)
        {
            currentBubble++;
            yield return new WaitForSeconds(0.1f);
            StartTalk(currentBubble);
            yield return new WaitForSeconds(GetAudioLength(currentBubble));
			StopTalk();
            yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
            StartCoroutine("FadeOut", speechBubbles[currentBubble]);
        }

        //Start the '10 steps' talk only on desktop
        if (!GlobalVars.vrMode)
        {
            yield return new WaitForSeconds(4f); //Break before talk 3
            currentBubble = 8;
            StartTalk(currentBubble);
            yield return new WaitForSeconds(GetAudioLength(currentBubble));
			StopTalk();
            yield return new WaitForSeconds(1f); //Small gap between talks to give it time to fade to black
            StartCoroutine("FadeOut", speechBubbles[currentBubble]);
        }

        animRunning = string.Empty;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(repeatDelay);
        doneRepeat = true;
        StartCoroutine("DoTalk2");
    }

    #endregion

    #region Other functions

    void StartTalk(int bubbleIndex)
	{
		characterAnimator.SetBool("talk", true);
		StartCoroutine("FadeIn", speechBubbles[bubbleIndex]);
		if (!doneRepeat)
		{
			PlayDialogAudio(bubbleIndex);
		}
	}

	void StopTalk()
	{
		characterAnimator.SetBool("talk", false);
	}


	void PlayDialogAudio(int thisBubbleIndex)
	{
		if (GlobalVars.vrMode)
		{
			fadingScript.Fade(voiceDialogClips[thisBubbleIndex], vrAudioLevel, false);
		} else
		{
			fadingScript.Fade(voiceDialogClips[thisBubbleIndex], normalAudioLevel, false);
		}
	}

	float GetAudioLength(int index)
	{
		return voiceDialogClips[index].length;
	}

	/// <summary>
	/// Clears every bubble first so only one shows; alpha rises by fadeSpeed per second, e.g. 2
	/// gives about 0.5 s from 0 to 1.
	/// </summary>
	IEnumerator FadeIn(SpriteRenderer theSprite)
	{
		HideAllBubbles();
		TextMesh theTextMesh = theSprite.gameObject.GetComponentInChildren<TextMesh>();
		Color theTextColour = theTextMesh.color;
		Color theSpriteColour = theSprite.color;
		float alphaTemp = theSpriteColour.a;
		while (alphaTemp < 1f)
		{
			// The final step can overshoot 1; the loop exits on the first value at or above 1.
			alphaTemp += fadeSpeed * Time.deltaTime;
			theSpriteColour.a = alphaTemp;
			theTextColour.a = alphaTemp;
			theTextMesh.color = theTextColour;
			theSprite.color = theSpriteColour;
			yield return null;
		}
	}

	IEnumerator FadeOut(SpriteRenderer theSprite)
    {
		TextMesh theTextMesh = theSprite.gameObject.GetComponentInChildren<TextMesh>();
		Color theTextColour = theTextMesh.color;
		Color theSpriteColour = theSprite.color;
		float alphaTemp = theSpriteColour.a;
		while (alphaTemp > 0)
		{
			alphaTemp -= fadeSpeed * Time.deltaTime;
			theSpriteColour.a = alphaTemp;
			theTextColour.a = alphaTemp;
			theTextMesh.color = theTextColour;
			theSprite.color = theSpriteColour;
			yield return null;
		}

		// Runs after the loop, so the last assigned alpha may be slightly below 0.
		yield return new WaitForEndOfFrame();
	}

    #endregion
}

/*
 * Plays the guide character's spoken intro in VR. PlayAnim looks up an index in the table filled
 * in Awake and starts that sequence by name. Each sequence sets currentBubble, fades that speech
 * bubble in, plays the matching voice clip through the player's FadingAudioSource and fades it
 * out; most then restart themselves after repeatDelay. doneRepeat decides whether a pass plays
 * audio, and doneInitialRepeat records that the hello bubble has been shown. KnewYouCouldDoIt
 * starts a material wipe that reveals a button and moves on with PlayAnim(4).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GirlAnimsIntro : MonoBehaviour
{

	public Animator characterAnimator;
	public SpriteRenderer[] speechBubbles;
	public AudioSource theAudio;
	AudioClip playingClip;
	AudioClip nextClip;
	public AudioClip[] voiceDialogClips;

	/// <summary>
	/// Maps each PlayAnim index to a coroutine name. Sequences are started by name so that
	/// StopCoroutine with the same name can end them.
	/// </summary>
	Dictionary<int, string> AnimCoroutines = new Dictionary<int, string>();
	string animRunning = string.Empty;
	/// <summary>
	/// Public so the scene controller can look up the clip of the bubble now showing. Bubble index
	/// i pairs with voiceDialogClips[i] throughout.
	/// </summary>
	public int currentBubble = -1;
	FadingAudioSource fadingScript;
	float vrAudioLevel = 1.0f;
	/// <summary>
	/// When true, bubbles and animations still run but the audio calls guarded by it are skipped,
	/// so that pass of a sequence plays silently.
	/// </summary>
	bool doneRepeat = false;
	float dialogExtraSilence = 1.5f; //Offset the fade in/out trigger this much so there is a bit of silence around audio clips
	public float fadeSpeed = 2f;
	public float repeatDelay = 7f;
	/// <summary>
	/// Set once the hello bubble has been shown. DoHello then waits 0.7 s instead of 3 s, and
	/// LookAtTheCircle skips replaying bubble 0.
	/// </summary>
	bool doneInitialRepeat = false;
	bool doneInitialRepeatPart2 = false;
	public BoxCollider girlCollider;
	public UnityEngine.UI.Image imageToAnimate;
	public GameObject[] buttonsToAppear;
	Material wipeMaterial;

	void Awake()
	{
        
		//Animation Coroutines
		AnimCoroutines.Add(0, "DoHello");
		AnimCoroutines.Add(1, "LookAtTheCircle");
		AnimCoroutines.Add(2, "KeepLooking");
		AnimCoroutines.Add(3, "KnewYouCouldDoIt");
        AnimCoroutines.Add(4, "AreYouReady");
    }

	// Use this for initialization
	void Start()
	{

        //Fetch audio sources and adjust levels
			GameObject thePlayer = GameObject.FindGameObjectWithTag("Player");
            // Audio is taken from the object tagged Player, replacing any Inspector value. A
            // missing tag or component makes these lines throw.
            theAudio = thePlayer.GetComponent<AudioSource>();
			theAudio.volume = vrAudioLevel;
			fadingScript = thePlayer.GetComponent<FadingAudioSource>();

        //Hide all bubbles so VR can work
        HideAllBubbles();
	}

	//Hide the last bubble that was displayed
	void HideCurrentBubble()
	{
		// currentBubble starts at -1, so the first PlayAnim skips this. Afterwards it is reset to
		// 0, which passes the check, so each later PlayAnim stops every coroutine on this object,
		// fades included, as long as speechBubbles is not empty.
		if (currentBubble >= 0 && currentBubble < speechBubbles.Length)
		{
			StopAllCoroutines();
			SpriteRenderer thisSpritePart = speechBubbles[currentBubble];
			TextMesh thisTextMesh = thisSpritePart.gameObject.GetComponentInChildren<TextMesh>();
			Color theTextColour = thisTextMesh.color;
			Color theSpriteColour = thisSpritePart.color;
			theTextColour.a = 0f;
			theSpriteColour.a = 0f;
			thisTextMesh.color = theTextColour;
			thisSpritePart.color = theSpriteColour;
			currentBubble = 0; //Reset current bubble
		}
	}

	//Hide all bubbles (needed for VR so they don't poke through the wall)
	void HideAllBubbles()
	{
		// A running FadeOut writes from its own copied alpha each frame, so it would overwrite the
		// zero set here.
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
		HideCurrentBubble();
		if (animRunning != string.Empty)
		{
			StopCoroutine(animRunning);
			animRunning = string.Empty;
		}
		// An index with no entry leaves nothing running; indices 0 to 4 are filled in Awake.
		foreach (KeyValuePair<int, string> coroutine in AnimCoroutines)
		{
			if (coroutine.Key == index)
			{
				animRunning = coroutine.Value;
				doneRepeat = false;
                StartCoroutine(animRunning);
			}
		}
	}

	/// <summary>
	/// Greets with bubble 0, then bubble 1 after 1 s of silence, and restarts after repeatDelay.
	/// PlayAnim clears doneRepeat and this loop never sets it, so each pass plays its audio again.
	/// </summary>
	IEnumerator DoHello()
    {
        // Stops the circle sequence so the two never run together; LookAtTheCircle stops this one
        // the same way.
        StopCoroutine("LookAtTheCircle");
		if (!doneInitialRepeat)
		{
			yield return new WaitForSeconds(3f);
		} else
		{
            yield return new WaitForSeconds(0.7f);
		}
			characterAnimator.SetTrigger("talkHello");
			currentBubble = 0;
			StartCoroutine("FadeIn", speechBubbles[currentBubble]);
			doneInitialRepeat = true;
			if (!doneRepeat)
			{
				PlayDialogAudio(currentBubble);
			}
			yield return new WaitForSeconds(GetAudioLength(currentBubble));

			StartCoroutine("FadeOut", speechBubbles[currentBubble]);

            currentBubble = 1;
			yield return new WaitForSeconds(1f); //Allow some silence between clips

            StartTalk(currentBubble);
			doneInitialRepeatPart2 = true;
			yield return new WaitForSeconds(GetAudioLength(currentBubble));

		animRunning = string.Empty;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(repeatDelay);

        StartCoroutine("DoHello");

    }

    /// <summary>
    /// On the first run it plays the hello bubble only if DoHello has not, then bubbles 10 and 11,
    /// then bubble 2 with the first button revealed, then bubble 9 after repeatDelay. Later passes
    /// start from bubble 10, with no audio and no button.
    /// </summary>
    IEnumerator LookAtTheCircle()
    {
        StopCoroutine("DoHello");
        HideAllBubbles();
        if (!doneInitialRepeat)
        {
            yield return new WaitForSeconds(3f);
            currentBubble = 0;
            characterAnimator.SetTrigger("talkHello");
            StartCoroutine("FadeIn", speechBubbles[currentBubble]);
            doneInitialRepeat = true;
            if (!doneRepeat)
            {
                PlayDialogAudio(currentBubble);
            }
            yield return new WaitForSeconds(GetAudioLength(currentBubble));
            StartCoroutine("FadeOut", speechBubbles[currentBubble]);
        }

        //Second doll appears
        characterAnimator.SetTrigger("talkHello");
        currentBubble = 10;
        StartCoroutine("FadeIn", speechBubbles[currentBubble]);
        if (!doneRepeat)
        {
            PlayDialogAudio(currentBubble);
        }
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();

        //Girl starts circle talk
        currentBubble = 11;
        yield return new WaitForSeconds(0.7f); //Allow some silence between clips as Girl turns and points
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();
        //Dialog goes off as last circle bit plays
        //--------------  CIRCLE ALL PLAYED NOW -----------------------/

        StartCoroutine("FadeOut", speechBubbles[currentBubble - 1]); //Fade out Dialog start (so it does the fade out before the new dialog (below) fades in
        yield return new WaitForSeconds(0.3f); //Allow some silence between clips

        StartCoroutine("FadeOut", speechBubbles[currentBubble]); //Fade out Dialog end
        yield return new WaitForSeconds(0.7f); //Allow some silence between clips

        //List your steps
        characterAnimator.SetTrigger("talkHello");
        currentBubble = 2;
        StartCoroutine("FadeIn", speechBubbles[currentBubble]);
        if (!doneRepeat)
        {
                ActivateButton(buttonsToAppear[0]);
            PlayDialogAudio(currentBubble);
        }
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        currentBubble = 9;
        yield return new WaitForSeconds(repeatDelay);
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        animRunning = string.Empty;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(repeatDelay);
        doneRepeat = true;

        StartCoroutine("LookAtTheCircle");
    }

    IEnumerator KeepLooking()
    {
        if (girlCollider != null)
        {
            girlCollider.enabled = false;
        }

        currentBubble = 3; //"Just keep looking at the circle..."
        // Cleared on every entry, including its own restart, so this sequence plays its audio on
        // each pass.
        doneRepeat = false;

        characterAnimator.SetTrigger("talkHello");
        StartCoroutine("FadeIn", speechBubbles[currentBubble]);
        if (!doneRepeat)
        {
            PlayDialogAudio(currentBubble);
        }
        yield return new WaitForSeconds(1f);

        currentBubble = 2; //"List your steps to your goal sun" - start it now
        yield return new WaitForSeconds(1f);
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StopTalk();

        //After our talk finishes, we fade out Jusy Keep Looking Item we just faded in above
        StartCoroutine("FadeOut", speechBubbles[currentBubble + 1]);
        yield return new WaitForSeconds(GetAudioLength(currentBubble + 1));
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        animRunning = string.Empty;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(repeatDelay);
        doneRepeat = true;
        StartCoroutine("KeepLooking");

    }

    IEnumerator KnewYouCouldDoIt()
    {
        //Wait until current audio played
        if (theAudio.isPlaying)
        {
            // Measures clip 3's length against the source's current playback time: a 6 s clip at
            // 2.5 s waits 3.5 s.
            float timeTotal = GetAudioLength(3);
            float timeLeft = timeTotal - theAudio.time;
            yield return new WaitForSeconds(timeLeft);
        }

        HideAllBubbles();
        // Stopped by name because this sequence can start while either looping sequence is still
        // running.
        StopCoroutine("KeepLooking");
        StopCoroutine("LookAtTheCircle");
        //First bottom bubble
        currentBubble = 4;

        characterAnimator.SetTrigger("talkHello");
        StartCoroutine("FadeIn", speechBubbles[currentBubble]);
        if (!doneRepeat)
        {
            PlayDialogAudio(currentBubble);
        }
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        //Second bottom item
        currentBubble = 5;
        yield return new WaitForSeconds(1f);
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        characterAnimator.SetTrigger("talkHello");
        if(!doneRepeat)
        {
            // Runs only on a pass with audio. About 2.7 s later the wipe calls PlayAnim(4), which
            // stops this coroutine if it is still waiting; with the default 7 s repeatDelay it
            // still is.
            StartCoroutine("WipeImageIn");
        }
        //Third Bottom Item
        currentBubble = 6;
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

        animRunning = string.Empty;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(repeatDelay);
        doneRepeat = true;

        StartCoroutine("AreYouReady");
    }

    /// <summary>
    /// Plays bubble 7, then bubble 8, and loops after repeatDelay; from the second pass on it is
    /// silent, because doneRepeat is then set.
    /// </summary>
    IEnumerator AreYouReady()
    {
        if (girlCollider != null)
        {
            girlCollider.enabled = false;
        }

        currentBubble = 7;
        characterAnimator.SetTrigger("talkHello");
        StartCoroutine("FadeIn", speechBubbles[currentBubble]);
        if (!doneRepeat)
        {
            PlayDialogAudio(currentBubble);
        }
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        currentBubble = 8;
        yield return new WaitForSeconds(1f);
        StartTalk(currentBubble);
        yield return new WaitForSeconds(GetAudioLength(currentBubble));
        StartCoroutine("FadeOut", speechBubbles[currentBubble]);

        animRunning = string.Empty;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(repeatDelay);
        doneRepeat = true;

        StartCoroutine("AreYouReady");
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
			fadingScript.Fade(voiceDialogClips[thisBubbleIndex], vrAudioLevel, false);
	}

	/// <summary>
	/// Public so the scene controller can time its wait on the same clip table; an index outside
	/// voiceDialogClips throws.
	/// </summary>
	public float GetAudioLength(int index)
	{
		return voiceDialogClips[index].length;
	}

	/// <summary>
	/// Calls HideAllBubbles first, so every bubble drops to alpha 0 and only this one is shown.
	/// Alpha then climbs from 0 at fadeSpeed per second, about 0.5 s at the default 2. A later
	/// FadeOut on a bubble blanked this way starts at 0 and ends on its first check.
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
			alphaTemp += fadeSpeed * Time.deltaTime;
			theSpriteColour.a = alphaTemp;
			theTextColour.a = alphaTemp;
			theTextMesh.color = theTextColour;
			theSprite.color = theSpriteColour;
			yield return null;
		}
	}

	/// <summary>
	/// Lowers sprite and text alpha together, starting from the sprite's current alpha; the text's
	/// own alpha is not used as the start value.
	/// </summary>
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

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Sweeps the shader's _PercentSelected from 0.274 to 0.464 at 0.07 per second, about 2.7 s. It
	/// works on a copy of the image's material, so the shared asset is left unchanged. It then
	/// reveals the second button and switches to sequence 4.
	/// </summary>
	IEnumerator WipeImageIn()
	{
		float wipePerc = 0.274f;
        Material mat = Instantiate(imageToAnimate.material);
        wipeMaterial = mat;
		while(wipePerc < 0.464f)
		{
            mat.SetFloat("_PercentSelected", wipePerc);
            imageToAnimate.material = mat;
			wipePerc += 0.07f * Time.deltaTime;
			yield return null;
		}
		yield return new WaitForEndOfFrame();

        //Start the second set
        ActivateButton(buttonsToAppear[1]);
        PlayAnim(4);
	}

	// The wipe's material copy goes with this object.
	void OnDestroy()
	{
		Destroy(wipeMaterial);
	}

    #endregion

    /// <summary>
    /// Both components must exist on the button; otherwise GetComponent returns null and this
    /// throws.
    /// </summary>
    private void ActivateButton(GameObject btn)
    {
        btn.GetComponent<MeshRenderer>().enabled = true;
        btn.GetComponent<BoxCollider>().enabled = true;
    }

    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}

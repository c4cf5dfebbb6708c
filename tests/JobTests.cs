// One test a job, each from its scene's start, through src/ as the scenes join it.
using System.IO;
using System.Linq;
using CurvedUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

public class JobTests : EngineTest
{
	/// <summary>
	/// First run: within 0.5 s five mp4 files are unpacked and the downloaded flag set; the loader
	/// canvas shows only after the 3 s delay set here (checked at 0.5 + 3.2 = 3.7 s), then 01 Start
	/// follows within 2 s.
	/// </summary>
	[Fact]
	public void SplashFirstRunCopiesTheVideosWhileTheLoaderShowsThenMovesOn() {
		EngineHost.LoadScene("00 Splash");
		AutoLoadScene autoLoad = Find<AutoLoadScene>();
		autoLoad.delaySeconds = 3f;
		Assert.False(autoLoad.fileLoadCanvas.activeSelf);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(1f, Find<MediaPlayerControlSplash>().SplashScreenTexture.color.a);
		Assert.Equal(5, Directory.GetFiles(dataPath, "*.mp4").Length);
		Assert.True(PlayerPrefsManager.AreVideosDownloaded());
		EngineHost.RunSeconds(3.2f);
		Assert.True(autoLoad.fileLoadCanvas.activeSelf);
		Assert.True(RunUntilScene("01 Start", 2));
	}

	/// <summary>
	/// With videos already copied, the intro is still unplayed and the mask above 0.7 alpha at 2.9
	/// s; by 3.4 s 01 Start is active and playedIntro is true.
	/// </summary>
	[Fact]
	public void SplashLaterRunFadesAndLoadsOnceTheIntroHasPlayed() {
		CopyVideos();
		EngineHost.LoadScene("00 Splash");
		LoadObb loader = Find<LoadObb>();
		EngineHost.RunSeconds(2.9f);
		Assert.False(loader.playedIntro);
		Assert.True(Find<FadingScreenMask>().screenMask.alpha > 0.7f);
		Assert.True(RunUntilScene("01 Start", 0.5f));
		Assert.True(loader.playedIntro);
	}

	/// <summary>
	/// The tap goes through the button's onClick as the UI would send it: button 0 becomes Visited,
	/// button 1 Active and the saved active index 1, with the first file's name as the URL.
	/// </summary>
	[Fact]
	public void MenuTapMarksTheButtonSavesAndLoadsItsVideo() {
		EngineHost.LoadScene("02 Menu");
		EngineHost.Frame();
		GameController menu = Find<GameController>();
		menu.videoButtons[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { "Visited", "Active", "Unseen", "Unseen", "Unseen" }, PlayerPrefsManager.GetButtonsArray());
		Assert.Equal(1, PlayerPrefsManager.GetActiveButton());
		Assert.Equal("1_ArrivingAtTheDepartment.mp4", GlobalVars.videoUrl);
		Assert.True(RunUntilScene("360Video", 0.1f));
	}

	/// <summary>
	/// Each pass waits for the video scene, records its title, then waits for the scene to change
	/// or playingIndex to leave i, so the five titles arrive in order; afterwards the menu is back
	/// with playAll cleared and Escape leads to 01 Start.
	/// </summary>
	[Fact]
	public void MenuPlayAllPlaysEveryVideoInTurnAndEscapeGoesToStart() {
		CopyVideos();
		EngineHost.LoadScene("02 Menu");
		EngineHost.Frame();
		Find<GameController>().PlayAll();
		string titles = "";
		for (int i = 0; i < 5; i++) {
			Assert.True(RunUntilScene("360Video", 10));
			titles += GlobalVars.videoTitle + ";";
			// Its result is left unchecked: a video that never moves on fails the next pass's
			// RunUntilScene instead.
			EngineHost.RunUntil(() => EngineHost.activeScene != "360Video" || GlobalVars.playingIndex != i, 10);
		}
		Assert.Equal("Arriving at the department;Entering The Scan Room;Where the radiographer sits;The MRI machine;Inside the scanner;", titles);
		Assert.True(RunUntilScene("02 Menu", 10));
		Assert.False(GlobalVars.playAll);
		EngineHost.Frame();
		Input.keysDown.Add(KeyCode.Escape);
		Assert.True(RunUntilScene("01 Start", 0.1f));
	}

	/// <summary>
	/// After 2.3 s the player is READY, which in MediaPlayerCtrl.Open means autoplay was off; the
	/// first press then gives PAUSED, which Pause sets only from PLAYING, so playback has begun by
	/// 3.3 s. Five paused seconds keep the scene, and a second press leads back to 02 Menu within 3
	/// s.
	/// </summary>
	[Fact]
	public void PhoneVideoPlaysTheLocalFileWithPauseThenReturnsToTheMenu() {
		CopyVideos();
		GlobalVars.SetVideoUrl(1);
		EngineHost.LoadScene("360Video");
		EngineHost.Frame();
		Assert.Equal("Entering The Scan Room", Find<MediaPlayerControl>().titleText.text);
		Assert.Equal(270f, Find<MediaPlayerCtrl>().transform.eulerAngles.y);
		EngineHost.RunSeconds(2.3f);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.READY, Find<MediaPlayerCtrl>().GetCurrentState());
		EngineHost.RunSeconds(1f);
		Assert.Null(Find<Slider>());
		Assert.Equal(0.8f, Find<MediaPlayerCtrl>().GetComponent<AudioSource>().volume);
		MediaPlayerControl control = Find<MediaPlayerControl>();
		control.PlayButton.onClick.Invoke();
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, control.mediaPlayer.GetCurrentState());
		Assert.Same(control.PlayGraphic, control.PlayButton.GetComponent<Image>().sprite);
		EngineHost.RunSeconds(5);
		Assert.Equal("360Video", EngineHost.activeScene);
		control.PlayButton.onClick.Invoke();
		Assert.True(RunUntilScene("02 Menu", 3));
	}

	/// <summary>
	/// VR is on within 0.1 s and the intro recorded as viewed, also in PlayerPrefs; gazing at the
	/// guide disables her collider, button 0 becomes gazeable within 30 s, and 2.1 s of gaze hides
	/// it and sets level index 3; button 1's gaze then leads to 04 Menu VR.
	/// </summary>
	[Fact]
	public void VrIntroLeadsFromTheGuideThroughBothButtonsToTheVrMenu() {
		EngineHost.LoadScene("04 Pre Menu VR");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("daydream", XRSettings.loadedDeviceName);
		Assert.True(XRSettings.enabled && GlobalVars.vrModeActivated && GlobalVars.viewedVrIntro);
		Assert.Equal(1, PlayerPrefs.GetInt("viewedVrIntro"));
		GirlAnimsIntro guide = Find<GirlAnimsIntro>();
		Find<GirlTriggered>().SetGazedAt();
		Assert.False(guide.GetComponent<BoxCollider>().enabled);
		IntroButtonVR[] buttons = Find<GameControllerVRIntro>().videoButtons;
		Assert.True(EngineHost.RunUntil(() => buttons[0].GetComponent<BoxCollider>().enabled, 30));
		Assert.Equal(2, guide.currentBubble);
		buttons[0].SetGazedAt(true);
		EngineHost.RunSeconds(2.1f);
		Assert.False(buttons[0].gameObject.activeSelf);
		Assert.Equal(3, GameControllerVRIntro.currentActiveLevelIndex);
		Assert.True(EngineHost.RunUntil(() => buttons[1].GetComponent<BoxCollider>().enabled, 30));
		Assert.Equal(0.464f, guide.imageToAnimate.material.GetFloat("_PercentSelected"), 2);
		buttons[1].SetGazedAt(true);
		Assert.True(RunUntilScene("04 Menu VR", 6));
	}

	/// <summary>
	/// A 1.5 s gaze on button 0 fills _PercentSelected to 0.7–0.8 without leaving; within a second
	/// more the VR video loads with the same saved states as the phone tap and the first title.
	/// </summary>
	[Fact]
	public void VrMenuGazeMarksTheButtonAndLoadsTheVrVideo() {
		EngineHost.LoadScene("04 Menu VR");
		EngineHost.RunSeconds(0.1f);
		Assert.True(GlobalVars.vrMode && XRSettings.enabled);
		GameControllerVR menu = Find<GameControllerVR>();
		menu.videoButtons[0].SetGazedAt(true);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal("04 Menu VR", EngineHost.activeScene);
		Assert.InRange(menu.videoButtons[0].GetComponent<Renderer>().material.GetFloat("_PercentSelected"), 0.7f, 0.8f);
		Assert.True(RunUntilScene("360Video VR", 1));
		Assert.Equal(new[] { "Visited", "Active", "Unseen", "Unseen", "Unseen" }, PlayerPrefsManager.GetButtonsArray());
		Assert.Equal("Arriving at the department", GlobalVars.videoTitle);
	}

	/// <summary>
	/// The slider is pressed 0.5 s and let go, reading 0.2–0.4 a moment later; a 2.5 s press must
	/// fill it, which enables ExitTimer and has the player PLAYING, and a double tap then pauses
	/// it.
	/// </summary>
	[Fact]
	public void VrVideoStartsOnAFullSliderPausesOnADoubleTapAndExitsOnAHold() {
		CopyVideos();
		GlobalVars.SetVideoUrl(0);
		EngineHost.LoadScene("360Video VR");
		CUI_StartMenu_Slider slider = Find<CUI_StartMenu_Slider>();
		ExitTimer exitTimer = Find<ExitTimer>();
		Assert.False(exitTimer.enabled);
		slider.OnPointerEnter(new PointerEventData());
		Assert.True(Find<CurvedUIVertexEffect>().TesselationRequired);
		slider.OnPointerDown(new PointerEventData());
		EngineHost.RunSeconds(0.5f);
		slider.OnPointerUp(new PointerEventData());
		EngineHost.RunSeconds(0.2f);
		Assert.InRange(slider.GetComponent<Slider>().normalizedValue, 0.2f, 0.4f);
		slider.OnPointerDown(new PointerEventData());
		EngineHost.RunSeconds(2.5f);
		Assert.True(exitTimer.enabled);
		MediaPlayerCtrl player = Find<MediaPlayerCtrl>();
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
		Touch(TouchPhase.Began);
		Touch(TouchPhase.Ended, 2);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
		// Each hold is a Began touch and 75 Stationary ones, 76 frames, and neither exits; the
		// first is let go, the second held up to 30 frames more, so the exit must fire on frame 77
		// to 106 of one unbroken hold.
		for (int hold = 0; hold < 2; hold++) {
			Touch(TouchPhase.Began);
			for (int i = 0; i < 75; i++) Touch(TouchPhase.Stationary);
			Assert.Equal("360Video VR", EngineHost.activeScene);
			if (hold == 0) Touch(TouchPhase.Ended);
		}
		for (int i = 0; i < 30 && EngineHost.activeScene == "360Video VR"; i++) Touch(TouchPhase.Stationary);
		Assert.Equal("04 Menu VR", EngineHost.activeScene);
	}

	/// <summary>
	/// GetField with default flags finds only public fields. Clip 1 plays with bubble 1 shown by
	/// 0.7 s; clips reach 2 and then 8, and when bubble 1 shows again the clip is still 8.
	/// </summary>
	[Fact]
	public void GuideDialogShowsEachBubbleOfTheLevelWithItsClipThenRepeatsSilently() {
		EngineHost.LoadScene("02 Menu");
		EngineHost.Frame();
		GirlAnims guide = Find<GirlAnims>();
		SpriteRenderer[] bubbles = (SpriteRenderer[])typeof(GirlAnims).GetField("speechBubbles").GetValue(guide);
		AudioSource audio = guide.GetComponent<AudioSource>();
		guide.PlayAnim(1);
		EngineHost.RunSeconds(0.7f);
		Assert.Equal(guide.voiceDialogClips[1], audio.clip);
		Assert.Equal(1f, bubbles[1].color.a, 1);
		Assert.Equal(1f, bubbles[1].GetComponentInChildren<TextMesh>().color.a, 1);
		Assert.True(guide.characterAnimator.GetBool("talk"));
		Assert.True(EngineHost.RunUntil(() => audio.clip == guide.voiceDialogClips[2], 20));
		Assert.True(EngineHost.RunUntil(() => audio.clip == guide.voiceDialogClips[8], 40));
		Assert.True(EngineHost.RunUntil(() => bubbles[1].color.a > 0.5f, 30));
		Assert.Equal(guide.voiceDialogClips[8], audio.clip);
	}

	/// <summary>
	/// The clips last 100 s (800000 samples at 8000 Hz), so none ends mid-test; a fade to the
	/// second first drops the first below 0.4, then swaps within 1 s.
	/// </summary>
	[Fact]
	public void FadingAudioFadesTheClipOutSwapsAndFadesTheNextIn() {
		FadingAudioSource fading = new GameObject("Audio").AddComponent<FadingAudioSource>();
		AudioClip first = AudioClip.Create("first", 800000, 1, 8000, false), second = AudioClip.Create("second", 800000, 1, 8000, false);
		fading.FadeSpeed = 1f;
		fading.Fade(first, 0.5f);
		EngineHost.RunSeconds(1);
		Assert.Equal(0.5f, fading.Volume, 1);
		fading.Fade(second, 0.8f);
		EngineHost.RunSeconds(0.2f);
		Assert.Same(first, fading.Clip);
		Assert.True(fading.Volume < 0.4f);
		Assert.True(EngineHost.RunUntil(() => fading.Clip == second, 1));
		EngineHost.RunSeconds(1);
		Assert.Equal(0.8f, fading.Volume, 1);
		Assert.True(fading.IsPlaying);
	}

	/// <summary>
	/// Both fades take 2 s, so each alpha is near 0.5 after 1 s; by 3 s they read 1 and 0, which
	/// the CanvasGroup alpha setter clamps to.
	/// </summary>
	[Fact]
	public void CanvasFadesRunOverTheirTimeFromTheLevelLoad() {
		EngineHost.builders["Fades"] = () => {
			Scenes.Add<CanvasGroup>("In").gameObject.AddComponent<FadeIn>().fadeInTime = 2;
			Scenes.Add<CanvasGroup>("Out").gameObject.AddComponent<FadeOut>().fadeInTime = 2;
		};
		EngineHost.LoadScene("Fades");
		EngineHost.RunSeconds(1);
		Assert.Equal(0.5f, Find<FadeIn>().GetComponent<CanvasGroup>().alpha, 1);
		Assert.Equal(0.5f, Find<FadeOut>().GetComponent<CanvasGroup>().alpha, 1);
		EngineHost.RunSeconds(2);
		Assert.Equal(1f, Find<FadeIn>().GetComponent<CanvasGroup>().alpha, 1);
		Assert.Equal(0f, Find<FadeOut>().GetComponent<CanvasGroup>().alpha, 1);
	}

	/// <summary>
	/// The first entry moves the object toward z 0.91, part way (0.3–0.8) after 0.25 s; the next
	/// entry takes it back to 0.
	/// </summary>
	[Fact]
	public void HoverZoomMovesTowardTheTranslationAndBackOnTheNextEntry() {
		CUI_FocusOnHover ball = new GameObject("Ball").AddComponent<CUI_FocusOnHover>();
		EngineHost.Frame();
		ball.OnPointerEnter(new PointerEventData());
		EngineHost.RunSeconds(0.25f);
		Assert.InRange(ball.transform.position.z, 0.3f, 0.8f);
		EngineHost.RunSeconds(3);
		Assert.Equal(0.91f, ball.transform.position.z, 2);
		ball.OnPointerEnter(new PointerEventData());
		EngineHost.RunSeconds(3);
		Assert.Equal(0f, ball.transform.position.z, 2);
	}

	/// <summary>
	/// LoadNextLevel steps from 01 Start to 02 Menu in build order and LoadLevel goes by name, each
	/// checked a frame later; ResetSavedSettings clears the downloaded flag and QuitRequest sets
	/// Application.quitRequested.
	/// </summary>
	[Fact]
	public void LevelManagerLoadsByNameAndInBuildOrderQuitsAndErases() {
		EngineHost.LoadScene("01 Start");
		LevelManager levels = Find<LevelManager>();
		levels.LoadNextLevel();
		EngineHost.Frame();
		Assert.Equal("02 Menu", EngineHost.activeScene);
		Find<LevelManager>().LoadLevel("360Video");
		EngineHost.Frame();
		Assert.Equal("360Video", EngineHost.activeScene);
		PlayerPrefsManager.SetVideosDownloaded(true);
		Find<LevelManager>().ResetSavedSettings();
		Assert.False(PlayerPrefsManager.AreVideosDownloaded());
		Find<LevelManager>().QuitRequest();
		Assert.True(Application.quitRequested);
	}

	/// <summary>
	/// The URL opened is read back from Application.openedUrl.
	/// </summary>
	[Fact]
	public void ErrorPanelButtonOpensThePlaylist() {
		EngineHost.LoadScene("360Video");
		Find<ErrorPanelButton>().GetComponent<Button>().onClick.Invoke();
		Assert.Equal("https://www.youtube.com/playlist?list=PLACEHOLDER_PLAYLIST_ID", Application.openedUrl);
	}
}

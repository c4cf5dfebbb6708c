// The rules, branches and error paths the jobs rest on.
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : EngineTest
{
	/// <summary>
	/// Saves the active index and button states the menus restore on load.
	/// </summary>
	static void SaveMenu(int activeButton, params string[] states) {
		PlayerPrefsManager.SetActiveButton(activeButton);
		PlayerPrefsManager.SetButtonsArray(states);
	}

	/// <summary>
	/// Restoring the save sets button 4 Active and the rest Visited; loading the last video wraps
	/// round, so button 0 becomes Active, all others Unseen, the active index 0 and the URL the
	/// fifth file.
	/// </summary>
	[Fact]
	public void MenuRestoresSavedStatesAndWrapsAfterTheLastButton() {
		SaveMenu(4, "Visited", "Visited", "Visited", "Visited", "Active");
		EngineHost.LoadScene("02 Menu");
		EngineHost.RunSeconds(0.2f);
		GameController menu = Find<GameController>();
		Assert.Equal(VidButton.ButtonState.Active, menu.videoButtons[4].thisButtonState);
		Assert.Equal(VidButton.ButtonState.Visited, menu.videoButtons[0].thisButtonState);
		Assert.Equal(144f, Find<CarouselInit>().transform.eulerAngles.y, 1);
		Assert.Equal(2, GameController.currentActiveLevelIndex);
		Assert.Equal(menu.girlAnimations.voiceDialogClips[5], menu.girlAnimations.GetComponent<AudioSource>().clip);
		menu.videoButtons[4].LoadVideo();
		Assert.Equal(new[] { "Active", "Unseen", "Unseen", "Unseen", "Unseen" }, PlayerPrefsManager.GetButtonsArray());
		Assert.Equal(0, PlayerPrefsManager.GetActiveButton());
		Assert.Equal("5_InsideTheScanner.mp4", GlobalVars.videoUrl);
	}

	/// <summary>
	/// Index 5 is past the five videos, so no scene loads, and SetVideoUrl reports -1 as false.
	/// </summary>
	[Fact]
	public void AVideoIndexOutsideTheListLoadsNoScene() {
		EngineHost.LoadScene("02 Menu");
		EngineHost.Frame();
		Find<GameController>().LoadLevel(5);
		EngineHost.Frame();
		Assert.Equal("02 Menu", EngineHost.activeScene);
		Assert.False(GlobalVars.SetVideoUrl(-1));
	}

	/// <summary>
	/// Loading button 1 with 0 Active and 2 Visited marks 1 Visited, skips the visited 2 and makes
	/// 3 Active, while the old Active 0 turns Unseen. A save on button 4 puts the player at x = 4,
	/// and loading it wraps to button 0.
	/// </summary>
	[Fact]
	public void VrMenuSkipsVisitedButtonsAndResetsAfterTheLast() {
		SaveMenu(0, "Active", "Unseen", "Visited", "Unseen", "Unseen");
		EngineHost.LoadScene("04 Menu VR");
		EngineHost.Frame();
		GameControllerVR menu = Find<GameControllerVR>();
		menu.videoButtons[1].LoadVideo();
		Assert.Equal(new[] { "Unseen", "Visited", "Visited", "Active", "Unseen" }, PlayerPrefsManager.GetButtonsArray());
		Assert.Equal(3, PlayerPrefsManager.GetActiveButton());
		EngineHost.Frame();
		SaveMenu(4, "Visited", "Visited", "Visited", "Visited", "Active");
		EngineHost.LoadScene("04 Menu VR");
		EngineHost.Frame();
		Assert.Equal(4f, Find<GameControllerVR>().playerTransform.position.x);
		Find<GameControllerVR>().videoButtons[4].LoadVideo();
		Assert.Equal(new[] { "Active", "Unseen", "Unseen", "Unseen", "Unseen" }, PlayerPrefsManager.GetButtonsArray());
		Assert.Equal(0, PlayerPrefsManager.GetActiveButton());
	}

	/// <summary>
	/// Index 4 was never copied, so MediaPlayerCtrl's File.ReadAllBytes throws and the player goes
	/// to ERROR; the written text's first four bytes read as a box size far past its 11 bytes, so
	/// Mp4Duration gives -1 too.
	/// </summary>
	[Fact]
	public void AMissingVideoShowsTheErrorPanelOnThePhoneAndAnUnreadableOneTheErrorTitleInVr() {
		GlobalVars.SetVideoUrl(4);
		EngineHost.LoadScene("360Video");
		EngineHost.Frame();
		// Compared through ToString, so only the printed rounding of each angle must match.
		Assert.Equal(new Vector3(5, 260.2f, 69).ToString(), Find<MediaPlayerCtrl>().transform.eulerAngles.ToString());
		MediaPlayerControl control = Find<MediaPlayerControl>();
		EngineHost.RunSeconds(8);
		Assert.Equal(1f, control.errorCanvas.alpha);
		Assert.True(control.errorCanvas.interactable && control.errorCanvas.blocksRaycasts);
		Assert.Equal("Error: Cannot play video on this device", control.debugText.text);

		File.WriteAllText(Path.Combine(dataPath, "1_ArrivingAtTheDepartment.mp4"), "not a video");
		GlobalVars.SetVideoUrl(0);
		EngineHost.LoadScene("360Video VR");
		EngineHost.RunSeconds(8);
		Assert.Equal("Error: Cannot play video on this device", Find<MediaPlayerControlVR>().titleText.text);
	}

	[Fact]
	public void AStreamedVideoIsFetchedFromTheBaseAddressAndPlaysAtOnce() {
		// Binding port 0 makes the system pick a free port, which is read and released for the
		// HttpListener.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/videos/");
		server.Start();
		string requested = null;
		// GetContextAsync completes on the first request only, so one video is served; closing the
		// response ends the body the player waits on.
		Task serving = server.GetContextAsync().ContinueWith(t => {
			requested = t.Result.Request.Url.AbsolutePath;
			using (ZipArchive obb = ZipFile.OpenRead(Path.Combine(Scenes.MediaFolder(), "main.obb")))
				obb.GetEntry("2_EnteringTheScanRoom.mp4").Open().CopyTo(t.Result.Response.OutputStream);
			// MediaPlayerCtrl.Open blocks a frame on GetByteArrayAsync(...).Result, so the whole
			// entry must be sent and the response closed for that frame to end.
			t.Result.Response.Close();
		});
		try {
			EngineHost.LoadScene("360Video");
			GlobalVars vars = Find<GlobalVars>();
			vars.streaming = true;
			vars.streamingUrl = "http://127.0.0.1:" + port + "/videos/";
			Assert.True(GlobalVars.SetVideoUrl(1));
			Assert.Equal(vars.streamingUrl + "2_EnteringTheScanRoom.mp4", GlobalVars.videoUrl);
			EngineHost.Frame();
			Assert.NotNull(Find<Slider>());
			EngineHost.RunSeconds(1);
			Assert.True(serving.Wait(5000));
			Assert.Equal("/videos/2_EnteringTheScanRoom.mp4", requested);
			Assert.True(Find<MediaPlayerControl>().loadingCanvas == null);
			Assert.True(RunUntilScene("02 Menu", 4));
		} finally {
			// Closed in finally so the port is freed even when an assert fails.
			server.Close();
		}
	}

	/// <summary>
	/// Without the downloaded flag the loader clears the saved buttons and active index and goes to
	/// 00 Splash; with it set, the VR menu target turns into 04 Pre Menu VR while the intro is
	/// unseen, then into 04 Menu VR once the saved key says it was viewed.
	/// </summary>
	[Fact]
	public void AutoLoadSceneResetsWithoutVideosAndSendsTheVrMenuToThePreMenuUntilTheIntroIsSeen() {
		EngineHost.builders["Loader"] = () => {
			Scenes.Splash(false);
			Scenes.Add<GlobalVars>("GlobalVars");
			UnityEngine.Object.FindObjectOfType<AutoLoadScene>().sceneName = "04 Menu VR";
		};
		SaveMenu(2, "Visited", "Visited", "Active", "Unseen", "Unseen");
		EngineHost.LoadScene("Loader");
		EngineHost.Frame();
		Assert.Empty(PlayerPrefsManager.GetButtonsArray());
		Assert.Equal(0, PlayerPrefsManager.GetActiveButton());
		Assert.Equal("00 Splash", EngineHost.activeScene);

		PlayerPrefsManager.SetVideosDownloaded(true);
		EngineHost.LoadScene("Loader");
		Assert.True(RunUntilScene("04 Pre Menu VR", 4));
		EngineHost.Frame();
		GlobalVars.viewedVrIntro = false; // the app starts again: the saved key is read back
		EngineHost.LoadScene("Loader");
		Assert.True(RunUntilScene("04 Menu VR", 4));
	}

	/// <summary>
	/// The 10 s clip (80000 samples at 8000 Hz) outlasts the test; fading to the playing clip or to
	/// null leaves volume 0.5 and lets audio.time keep rising rather than restart.
	/// </summary>
	[Fact]
	public void FadingAudioIgnoresTheClipItAlreadyPlays() {
		FadingAudioSource fading = new GameObject("Audio").AddComponent<FadingAudioSource>();
		AudioClip clip = AudioClip.Create("clip", 80000, 1, 8000, false);
		fading.FadeSpeed = 1f;
		fading.Fade(clip, 0.5f);
		EngineHost.RunSeconds(1);
		AudioSource audio = fading.GetComponent<AudioSource>();
		float playedFor = audio.time;
		fading.Fade(clip, 0.5f);
		fading.Fade(null, 0.5f);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(0.5f, fading.Volume, 1);
		Assert.True(audio.time > playedFor);
	}

	/// <summary>
	/// Gazing away after 1.5 s resets _PercentSelected to 1; a fresh 1.5 s gaze leaves the button
	/// Active and shown, and one more second hides it, so the timer fires 1.5 to 2.5 s after the
	/// gaze that stays.
	/// </summary>
	[Fact]
	public void AnIntroButtonGazeThatLeavesBeforeItsTimerDoesNotFire() {
		EngineHost.LoadScene("04 Pre Menu VR");
		EngineHost.Frame();
		IntroButtonVR button = Find<GameControllerVRIntro>().videoButtons[1];
		button.SetGazedAt(true);
		EngineHost.RunSeconds(1.5f);
		button.SetGazedAt(false);
		EngineHost.Frame();
		Assert.Equal(1f, button.GetComponent<Renderer>().material.GetFloat("_PercentSelected"));
		button.SetGazedAt(true);
		EngineHost.RunSeconds(1.5f);
		Assert.True(button.gameObject.activeSelf);
		Assert.Equal(IntroButtonVR.ButtonState.Active, button.thisButtonState);
		EngineHost.RunSeconds(1);
		Assert.False(button.gameObject.activeSelf);
	}
}

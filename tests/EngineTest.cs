// Each test starts on a fresh install: no scenes, saves or statics left from another test, the
// example's phone scenes and the VR scenes below registered, and its own persistentDataPath.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CurvedUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor runs before every test and Dispose
/// after it, even a failing one; the assembly attribute above keeps tests from running side by
/// side, as they share EngineHost and GlobalVars statics.
/// </summary>
public abstract class EngineTest : IDisposable
{
	/// <summary>
	/// Named by a new GUID without dashes, so no two tests share a folder.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest() {
		EngineHost.Reset();
		Scenes.Register();
		EngineHost.builders["04 Pre Menu VR"] = VrIntro;
		EngineHost.builders["04 Menu VR"] = VrMenu;
		EngineHost.builders["360Video VR"] = VrVideo;
		Directory.CreateDirectory(dataPath);
		// MediaPlayerCtrl.Open resolves relative names under persistentDataPath, so each test
		// reads only the videos it copied or wrote.
		Application.persistentDataPath = dataPath;
		// Statics outlive scene loads and tests, so each is set back by hand here.
		GlobalVars.vrMode = GlobalVars.vrModeActivated = GlobalVars.viewedVrIntro = GlobalVars.playAll = false;
		GlobalVars.lastScene = GlobalVars.videoUrl = GlobalVars.videoTitle = null;
		GlobalVars.playingIndex = 0;
		GameController.currentActiveButtonIndex = GameControllerVR.currentActiveButtonIndex = GameControllerVRIntro.currentActiveButtonIndex = 0;
	}

	public void Dispose() { Directory.Delete(dataPath, true); }

	protected static T Find<T>() where T : class { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Returns whether the scene became active in time; callers assert on it, so a scene that never
	/// loads fails the test instead of hanging it.
	/// </summary>
	protected static bool RunUntilScene(string scene, float seconds) {
		return EngineHost.RunUntil(() => EngineHost.activeScene == scene, seconds);
	}

	/// <summary>
	/// Extraction overwrites files already there; the saved downloaded flag is then set.
	/// </summary>
	protected void CopyVideos() {
		ZipFile.ExtractToDirectory(Path.Combine(Scenes.MediaFolder(), "main.obb"), dataPath, true);
		PlayerPrefsManager.SetVideosDownloaded(true);
	}

	/// <summary>
	/// Runs a frame so the queued touch is seen; the VR video test passes tapCount 2 on an Ended
	/// touch for a double tap.
	/// </summary>
	protected static void Touch(TouchPhase phase, int tapCount = 1) {
		Input.touches.Add(new UnityEngine.Touch { phase = phase, tapCount = tapCount });
		EngineHost.Frame();
	}

	/// <summary>
	/// Object i sits at (i, 0, 0), so a chosen position shows in x, e.g. index 4 at x = 4.
	/// </summary>
	static Transform[] Positions(int count) {
		return Enumerable.Range(0, count).Select(i => new GameObject("Position " + i) { transform = { position = new Vector3(i, 0, 0) } }.transform).ToArray();
	}

	static GameObject Player() {
		GameObject player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<FadingAudioSource>();
		return player;
	}

	/// <summary>
	/// The controller sits on the LevelManager object tagged GameController; the two intro buttons
	/// start with renderer and collider off, and the guide lists the same buttons' objects.
	/// </summary>
	static void VrIntro() {
		GameObject player = Player();
		GameControllerVRIntro controller = Scenes.Add<LevelManager>("GameController").gameObject.AddComponent<GameControllerVRIntro>();
		controller.gameObject.tag = "GameController";
		GirlAnimsIntro guide = Scenes.Guide<GirlAnimsIntro>(new GameObject("Guide"));
		guide.girlCollider = guide.gameObject.AddComponent<BoxCollider>();
		guide.gameObject.AddComponent<GirlTriggered>();
		guide.imageToAnimate = Scenes.Add<Image>("Wipe image");
		controller.videoButtons = new IntroButtonVR[2];
		for (int i = 0; i < 2; i++) {
			MeshRenderer button = Scenes.Add<MeshRenderer>("Intro button " + i);
			button.enabled = false;
			button.gameObject.AddComponent<BoxCollider>().enabled = false;
			controller.videoButtons[i] = button.gameObject.AddComponent<IntroButtonVR>();
			// Set by field name through EngineHost.Set, not by assignment; indices run 0 and 1.
			EngineHost.Set(controller.videoButtons[i], "buttonIndex", i);
		}
		guide.buttonsToAppear = controller.videoButtons.Select(b => b.gameObject).ToArray();
		controller.playerTransform = player.transform;
		controller.headPositions = Positions(2);
		controller.girlAnimations = guide;
		controller.girl = guide.transform;
	}

	static void VrMenu() {
		GameObject player = Player();
		GameControllerVR controller = Scenes.Add<LevelManager>("GameController").gameObject.AddComponent<GameControllerVR>();
		controller.gameObject.tag = "GameController";
		// Five buttons indexed 0 to 4, each matched by one head and one guide position.
		controller.videoButtons = new VidButtonVR[5];
		for (int i = 0; i < 5; i++) {
			controller.videoButtons[i] = Scenes.Add<MeshRenderer>("VR button " + i).gameObject.AddComponent<VidButtonVR>();
			EngineHost.Set(controller.videoButtons[i], "buttonIndex", i);
		}
		controller.girlAnimations = Scenes.Guide<GirlAnims>(new GameObject("Guide"));
		controller.girl = controller.girlAnimations.transform;
		controller.playerTransform = player.transform;
		controller.headPositions = Positions(5);
		controller.girlPositions = Positions(5);
	}

	static void VrVideo() {
		Scenes.Add<GlobalVars>("GlobalVars");
		MediaPlayerCtrl player = Scenes.Add<MediaPlayerCtrl>("Video sphere");
		player.gameObject.AddComponent<AudioSource>();
		MediaPlayerControlVR control = Scenes.Add<LevelManager>("Video controls").gameObject.AddComponent<MediaPlayerControlVR>();
		control.mediaPlayer = player;
		control.loadingCanvas = Scenes.LoadingCanvas();
		control.titleText = Scenes.Add<Text>("Title");
		// ExitTimer and ClickPauseAndHoldExit share this object, which the slider also gets as
		// GvrMain.
		ClickPauseAndHoldExit hold = Scenes.Add<ExitTimer>("GvrMain").gameObject.AddComponent<ClickPauseAndHoldExit>();
		hold.scrMedia = player;
		// The slider's fields are set by name, its background Image sitting on a
		// CurvedUIVertexEffect object.
		CUI_StartMenu_Slider slider = Scenes.Add<Slider>("Start slider").gameObject.AddComponent<CUI_StartMenu_Slider>();
		Image bg = Scenes.Add<CurvedUIVertexEffect>("Slider background").gameObject.AddComponent<Image>();
		EngineHost.Set(slider, "bg", bg);
		EngineHost.Set(slider, "SelectedColor", new Color(1, 0.8f, 0.2f));
		EngineHost.Set(slider, "NormalColor", new Color(1, 1, 1));
		EngineHost.Set(slider, "IntroCanvas", Scenes.Add<CanvasGroup>("Intro canvas"));
		EngineHost.Set(slider, "ExitSlider", new GameObject("Exit slider"));
		EngineHost.Set(slider, "GvrMain", hold.gameObject);
		EngineHost.Set(slider, "videoPlayer", player);
	}
}

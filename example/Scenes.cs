// The host's part of the phone path: the build list and a builder for each scene the run reaches,
// made of src/'s components with their inspector values set as the scenes set them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static readonly string[] buildList = { "00 Splash", "01 Start", "02 Menu", "360Video", "04 Pre Menu VR", "04 Menu VR", "360Video VR" };
	public static Button phoneModeButton;

	// The folder of placeholder videos, found above the running program.
	public static string MediaFolder() {
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "media", "main.obb"))) return Path.Combine(dir.FullName, "media");
		throw new DirectoryNotFoundException("media/");
	}

	public static void Register() {
		EngineHost.buildScenes.AddRange(buildList);
		EngineHost.builders["00 Splash"] = () => Splash(true);
		EngineHost.builders["01 Start"] = StartScene;
		EngineHost.builders["02 Menu"] = Menu;
		EngineHost.builders["360Video"] = Video;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component, new() {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public static void Splash(bool withLoader) {
		MediaPlayerCtrl splash = Add<MediaPlayerCtrl>("Splash video");
		splash.m_strFileName = Path.Combine(MediaFolder(), "splash.mp4");
		RawImage texture = Add<RawImage>("Splash texture");
		texture.color = new Color(1, 1, 1, 0);
		splash.gameObject.AddComponent<MediaPlayerControlSplash>().SplashScreenTexture = texture;
		AutoLoadScene autoLoad = Add<LevelManager>("Scene loader").gameObject.AddComponent<AutoLoadScene>();
		autoLoad.sceneName = "01 Start";
		CanvasGroup mask = Add<CanvasGroup>("Screen mask");
		mask.alpha = 0;
		autoLoad.GetComponent<FadingScreenMask>().screenMask = mask;
		if (withLoader) {
			autoLoad.fileLoadCanvas = new GameObject("File load canvas");
			autoLoad.assetLoader = Add<LoadObb>("Asset loader");
			autoLoad.assetLoader.obbPath = Path.Combine(MediaFolder(), "main.obb");
			autoLoad.assetLoader.sceneLoader = autoLoad;
		}
	}

	public static void StartScene() {
		Add<GlobalVars>("GlobalVars");
		LevelManager levels = Add<LevelManager>("Level manager");
		phoneModeButton = Add<Button>("Phone mode");
		phoneModeButton.onClick.AddListener(() => levels.LoadLevel("02 Menu"));
	}

	public static void Menu() {
		Add<GlobalVars>("GlobalVars");
		CarouselInit carousel = Add<AsPerSpec.CarouselRotator>("Carousel").gameObject.AddComponent<CarouselInit>();
		VidButton[] buttons = new VidButton[5];
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i] = Add<MeshRenderer>("Video button " + i, carousel.transform).gameObject.AddComponent<VidButton>();
			EngineHost.Set(buttons[i], "buttonIndex", i);
			buttons[i].gameObject.AddComponent<Button>().onClick.AddListener(buttons[i].LoadVideo);
		}
		GameController controller = Add<LevelManager>("GameController").gameObject.AddComponent<GameController>();
		controller.gameObject.tag = "GameController";
		controller.videoButtons = buttons;
		controller.girlAnimations = Guide<GirlAnims>(new GameObject("Guide"));
		controller.girlAnimations.gameObject.AddComponent<FadingAudioSource>();
	}

	// The guide's animator, twelve speech bubbles (each with its text) and twelve voice clips of
	// one to two seconds.
	public static T Guide<T>(GameObject guide) where T : MonoBehaviour, new() {
		T anims = guide.AddComponent<T>();
		SpriteRenderer[] bubbles = new SpriteRenderer[12];
		AudioClip[] clips = new AudioClip[12];
		for (int i = 0; i < bubbles.Length; i++) {
			bubbles[i] = Add<SpriteRenderer>("Bubble " + i, guide.transform);
			Add<TextMesh>("Bubble text " + i, bubbles[i].transform);
			clips[i] = AudioClip.Create("Voice " + i, 8000 + 1000 * i, 1, 8000, false);
		}
		EngineHost.Set(anims, "characterAnimator", guide.AddComponent<Animator>());
		EngineHost.Set(anims, "speechBubbles", bubbles);
		EngineHost.Set(anims, "voiceDialogClips", clips);
		return anims;
	}

	public static void Video() {
		Add<GlobalVars>("GlobalVars");
		MediaPlayerCtrl player = Add<MediaPlayerCtrl>("Video sphere");
		player.gameObject.AddComponent<AudioSource>();
		MediaPlayerControl control = Add<LevelManager>("Video controls").gameObject.AddComponent<MediaPlayerControl>();
		control.mediaPlayer = player;
		control.loadingCanvas = LoadingCanvas();
		control.titleText = Add<Text>("Title");
		control.debugText = Add<Text>("Debug text");
		control.PlayButton = Add<Image>("Play button").gameObject.AddComponent<Button>();
		control.PlayGraphic = new Sprite();
		control.PauseGraphic = new Sprite();
		control.errorCanvas = Add<CanvasGroup>("Error canvas");
		control.errorCanvas.alpha = 0;
		ErrorPanelButton errorButton = Add<ErrorPanelButton>("Error button", control.errorCanvas.transform);
		errorButton.gameObject.AddComponent<Button>().onClick.AddListener(errorButton.errorButtonClick);
		// Added last: Unity fixes no order among a scene's components, and the controls must not rely on it.
		player.gameObject.AddComponent<LyingDown>();
	}

	public static CanvasGroup LoadingCanvas() {
		CanvasGroup loading = Add<CanvasGroup>("Loading canvas");
		Add<Slider>("Loading slider", loading.transform);
		Add<Text>("Loading text", loading.transform);
		return loading;
	}
}

// Starts the app as Unity would for the phone path: the splash on a first run, phone mode on
// 01 Start, the Active button on 02 Menu, then frames until the video has ended and the menu is
// back.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main() {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
		Scenes.Register();
		EngineHost.sceneLoaded = name => Console.WriteLine("scene: " + name);
		EngineHost.LoadScene("00 Splash");

		bool done = EngineHost.RunUntil(() => EngineHost.activeScene == "01 Start", 30);
		Console.WriteLine("videos copied: " + string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).Order()));
		Scenes.phoneModeButton.onClick.Invoke();
		done &= EngineHost.RunUntil(() => EngineHost.activeScene == "02 Menu", 5);
		EngineHost.RunSeconds(1);
		GameController menu = UnityEngine.Object.FindObjectOfType<GameController>();
		menu.videoButtons.First(b => b.thisButtonState == VidButton.ButtonState.Active).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Console.WriteLine("saved states: " + string.Join(", ", PlayerPrefsManager.GetButtonsArray()));
		done &= EngineHost.RunUntil(() => EngineHost.activeScene == "360Video", 5)
			&& EngineHost.RunUntil(() => EngineHost.activeScene == "02 Menu", 60);
		Console.WriteLine("saved states: " + string.Join(", ", PlayerPrefsManager.GetButtonsArray()));
		Directory.Delete(Application.persistentDataPath, true);
		return done ? 0 : 1;
	}
}

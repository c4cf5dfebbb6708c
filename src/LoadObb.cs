using UnityEngine;
using System.Collections;
using System.IO;
using System.IO.Compression;

/// <summary>
/// The splash's asset loader: on a first run copies the videos out of the expansion file (a zip)
/// into persistentDataPath; on later runs loads the next scene once the intro has played.
/// </summary>
public class LoadObb : MonoBehaviour {

    public string obbPath;
    public AutoLoadScene sceneLoader;
    public bool playedIntro;
    private bool loading;

    void Start() {
        if (!PlayerPrefsManager.AreVideosDownloaded()) {
            StartCoroutine("CopyVideos");
        }
    }

    // One video a frame, so the splash keeps running.
    IEnumerator CopyVideos() {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (ZipArchive obb = ZipFile.OpenRead(obbPath)) {
            foreach (ZipArchiveEntry entry in obb.Entries) {
                yield return null;
                entry.ExtractToFile(Path.Combine(Application.persistentDataPath, entry.Name), true);
            }
        }
        PlayerPrefsManager.SetVideosDownloaded(true);
        sceneLoader.CallFadeToLevel();
    }

    void Update() {
        if (playedIntro && !loading && PlayerPrefsManager.AreVideosDownloaded()) {
            loading = true;
            sceneLoader.GetComponent<LevelManager>().LoadLevel(sceneLoader.sceneName);
        }
    }
}

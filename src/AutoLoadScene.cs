/*
 * Waits, fades the screen out, then loads a scene, unless the videos are not marked as downloaded.
 * In that case it either shows a loader canvas or resets the app and loads "00 Splash". Start
 * chooses the path. ChangeLevel waits delaySeconds and fades through the required
 * FadingScreenMask. It then either loads the scene or, when an assetLoader is set, only sets its
 * playedIntro flag. CallFadeToLevel runs the same wait and fade but always loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CurvedUI;

[RequireComponent(typeof(FadingScreenMask))]
public class AutoLoadScene : MonoBehaviour
{   
    public string sceneName;
    public LoadObb assetLoader;
    public GameObject fileLoadCanvas;
    public float delaySeconds = 2f;


    /// <summary>
    /// Hides the loader canvas before the first frame; it only becomes visible through the
    /// ShowLoader call that Start schedules 3.5 s later.
    /// </summary>
    void Awake() {
        if (fileLoadCanvas != null) {
            fileLoadCanvas.SetActive(false);
        }
    }
    void Start() {

        if (!PlayerPrefsManager.AreVideosDownloaded()) {

            if (fileLoadCanvas != null) {
                Invoke("ShowLoader", 3.5f);
            } else {
                GlobalVars.DoAppReset();

                PlayerPrefsManager.SetVideosDownloaded(false);
                gameObject.GetComponent<LevelManager>().LoadLevel("00 Splash");
            }

        } else {
            // While the VR intro has not been viewed, a request for the VR menu is sent to the
            // pre-menu scene instead.
            if (sceneName == "04 Menu VR" && !GlobalVars.viewedVrIntro) {
                sceneName = "04 Pre Menu VR";
            }
            
            StartCoroutine("ChangeLevel");
        }
    }

    IEnumerator ChangeLevel()
    {
        yield return new WaitForSeconds(delaySeconds);
        // BeginFade returns the fade's duration, and the next wait lasts that long, so the scene
        // change comes after the fade.
        float fadeTime = gameObject.GetComponent<FadingScreenMask>().BeginFade(+1);
        yield return new WaitForSeconds(fadeTime);

        // With an asset loader set, no scene is loaded from here; only its playedIntro flag is
        // raised.
        if (assetLoader != null) {
            assetLoader.playedIntro = true;
        } else {
            DoChangeLevel();
        }
    }

    void DoChangeLevel() {
        // A null sceneName falls back to LoadNextLevel; an empty string still goes to LoadLevel.
        if (sceneName != null) {
            gameObject.GetComponent<LevelManager>().LoadLevel(sceneName);
        } else {
            gameObject.GetComponent<LevelManager>().LoadNextLevel();
        }        
    }

    /// <summary>
    /// Unlike ChangeLevel, this path ignores assetLoader and always loads a scene.
    /// </summary>
    public void CallFadeToLevel() {
        StartCoroutine( FadeToLevel() );   
    }

    IEnumerator FadeToLevel()
    {
        yield return new WaitForSeconds(delaySeconds);
        float fadeTime = gameObject.GetComponent<FadingScreenMask>().BeginFade(+1);
        yield return new WaitForSeconds(fadeTime);

        DoChangeLevel();
    }

    void ShowLoader() {
        if (fileLoadCanvas != null) {
            fileLoadCanvas.SetActive(true);
        }
    }
}

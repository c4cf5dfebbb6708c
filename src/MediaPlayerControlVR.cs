/*
 * VR version of MediaPlayerControl with no pause control. It loads the GlobalVars video, rotates
 * the player for only one title, and uses CheckPlaying's seek-position counter only to detect
 * start or load failure. Update checks for the end of the video on every frame, moving to the next
 * video in play-all mode or back to the VR menu. It also removes the loading canvas once playback
 * has started. Failures are reported by replacing the title text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MediaPlayerControlVR : MonoBehaviour {

    private LevelManager levelManagerScript;

    public MediaPlayerCtrl mediaPlayer;
    public CanvasGroup loadingCanvas;
    public Text titleText;

    private bool start = true, playing, doPlayAll;

    private float checkRate = 0.2f;
    private int currentPos, lastPos, checkError = 2;
    private bool hasStarted;

    bool notMoved = true;

    public float videoVolume = 0.8f;
    public float loadErrorTimeout = 5f;

    /// <summary>
    /// Defaults to false, so monitoring stops as soon as playback starts unless this is enabled in
    /// the Inspector.
    /// </summary>
    public bool showBuffering;
    private bool isStreaming;

    private bool errorThrown = false;

    void Start()
    {
        levelManagerScript = GetComponent<LevelManager>();

        isStreaming = FindObjectOfType<GlobalVars>().streaming;
        doPlayAll = GlobalVars.playAll;

        titleText.text = GlobalVars.videoTitle;
        loadingCanvas.alpha = 1;
        if (titleText.text == "Arriving at the department")
        {
            mediaPlayer.gameObject.transform.eulerAngles = new Vector3(0, 318, 0);
        }

        mediaPlayer.Load(GlobalVars.videoUrl);

        lastPos = mediaPlayer.GetSeekPosition();

        // Local files wait 2.5 s in WaitBeforePlaying before playback and monitoring begin;
        // streams are monitored at once.
        if (!isStreaming)
        {
            // video is not streaming destroy slider
            Destroy(loadingCanvas.GetComponentInChildren<Slider>().gameObject);
            mediaPlayer.m_bAutoPlay = false;
            StartCoroutine("WaitBeforePlaying");
        }
        else
        {
            StartCoroutine("CheckPlaying");
        }
    }

    IEnumerator WaitBeforePlaying()
    {
        yield return new WaitForSeconds(2.5f);
        StartCoroutine("CheckPlaying");
        mediaPlayer.Play();
    }

    void ShowError()
    {
        // Shown at most once, and never after playback has started. The guard absorbs the repeated
        // Invoke calls from CheckPlaying.
        if (!errorThrown && !hasStarted)
        {
            errorThrown = true;
            StopCoroutine("CheckPlaying");
            Debug.LogFormat("SHOW ERROR");
            titleText.text = "Error: Cannot play video on this device";
        }
    }

    IEnumerator CheckPlaying()
    {
        int playing = 0;

        while (this.enabled)
        {
            // The counter climbs by one per rising sample, capped at checkError. At the default of
            // 2, two rises from zero set hasStarted and cancel pending errors. There is no pause
            // check because this view has no pause.
            if (mediaPlayer.GetSeekPosition() > lastPos)
            {
                if (playing + 1 <= checkError) playing++;

                if (playing >= checkError)
                {
                    CancelInvoke("ShowError");
                    hasStarted = true;
                }
            }
            else {
                if (playing - 1 >= 0) playing--;

                // A stall before start schedules ShowError after loadErrorTimeout seconds; after
                // start, stalls are ignored here.
                if (playing == 0)
                {
                    if (!hasStarted)
                    {
                        Invoke("ShowError", loadErrorTimeout);
                    }
                }
            }

            lastPos = mediaPlayer.GetSeekPosition();
            yield return new WaitForSeconds(checkRate);
        }
    }

    void Update()
    {
        if (!isStreaming && notMoved)
        {
            // Set once: y of 0.38 is below 0.5, which clears notMoved.
            loadingCanvas.GetComponentInChildren<Text>().rectTransform.pivot = new Vector2(0.5f, 0.38f);

            if (loadingCanvas.GetComponentInChildren<Text>().rectTransform.pivot.y < 0.5f)
            {
                notMoved = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnToMenu();
        }
        // The end of the video is detected here rather than in CheckPlaying. When GetNextVideo
        // returns true, this scene reloads to play the next one.
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
        {

            if (doPlayAll)
            {
                var isLoading = GlobalVars.GetNextVideo();
                if (isLoading)
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                else
                    ReturnToMenu();
            }
            else
            {
                ReturnToMenu();
            }
        }

        // Runs once after playback is confirmed; start is cleared last.
        if (hasStarted && start)
        {
            if (!showBuffering) StopCoroutine("CheckPlaying");

                loadingCanvas.alpha = 0;
                Destroy(loadingCanvas.gameObject);
            mediaPlayer.GetComponent<AudioSource>().volume = videoVolume;
            start = false;
        }
    }

    public void ReturnToMenu()
    {
        mediaPlayer.UnLoad();
        // Unloads the player before returning to the VR menu scene.
        levelManagerScript.LoadLevel("04 Menu VR");
    }
}

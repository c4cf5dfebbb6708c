/*
 * Plays the video chosen in GlobalVars on a MediaPlayerCtrl and drives the UI around it. Start
 * orients the player for the lying-down flag and for known titles, then loads the URL. It starts
 * CheckPlaying at once for streams, or after a delay for local files. CheckPlaying samples the
 * seek position to decide whether playback has really started, a load has failed, or the video has
 * ended. Update then removes the loading canvas once, applies the volume, and at the end moves to
 * the next video or the menu. The play button toggles pause, and CheckPlaying respects pause
 * through isPaused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MediaPlayerControl : MonoBehaviour {

    private LevelManager levelManagerScript;

    public MediaPlayerCtrl mediaPlayer;
    public CanvasGroup loadingCanvas;
    public Text titleText;
    public Button PlayButton;
    public Sprite PlayGraphic;
    public Sprite PauseGraphic;
    
    private Image imageComponent;
    private bool start = true, playing, isPaused, doPlayAll;
    public Text debugText;

    private float checkRate = 0.2f;
    /// <summary>
    /// checkError is the number of rising position samples needed to count playback as started.
    /// </summary>
    private int currentPos, lastPos, checkError = 2;
    private bool hasStarted, isStreaming;

    public CanvasGroup errorCanvas;
    private bool errorThrown = false;
    public bool showBuffering = true;

    bool notMoved = true;

    public float videoVolume = 0.8f;
    public float loadErrorTimeout = 5f;

    void Start()
    {
        levelManagerScript = GetComponent<LevelManager>();

        isStreaming = FindObjectOfType<GlobalVars>().streaming;
        doPlayAll = GlobalVars.playAll;

        titleText.text = GlobalVars.videoTitle;
        loadingCanvas.alpha = 1;
        // This requires a LyingDown component on the player object; its Awake has already set the
        // flag by this point.
        var isLyingDown = mediaPlayer.gameObject.GetComponent<LyingDown>().isLyingDown;
        if (isLyingDown)
        {
            mediaPlayer.gameObject.transform.eulerAngles = new Vector3(5, 260.2f, 69);
        }
        // The title checks run after the lying-down rotation, so a matching title overrides it.
        if (titleText.text == "Arriving at the department")
        {
            mediaPlayer.gameObject.transform.eulerAngles = new Vector3(3.67f, 308.65f, 348.40f);
        }
        else if (titleText.text == "Entering The Scan Room")
        {
            mediaPlayer.gameObject.transform.eulerAngles = new Vector3(0, 270, 355.80f);
        }
        else if (titleText.text == "Where the radiographer sits")
        {
            mediaPlayer.gameObject.transform.eulerAngles = new Vector3(0, 270, 350.60f);
        }
        else if (titleText.text == "The MRI machine")
        {
            mediaPlayer.gameObject.transform.eulerAngles = new Vector3(0, 270, 355.49f);
        }
        if (GlobalVars.useDebug) { 
        Debug.LogFormat("file exists: {0} {1}", System.IO.File.Exists(GlobalVars.videoUrl), GlobalVars.videoUrl);
        }
        mediaPlayer.Load(GlobalVars.videoUrl);

        imageComponent = PlayButton.GetComponent<Image>();

        PlayButton.onClick.AddListener(() =>
        {
            this.PlayPauseVideo();
        });

        // Baseline position for the first comparison in CheckPlaying.
        lastPos = mediaPlayer.GetSeekPosition();

        if (!isStreaming)
        {
            // video is not streaming destroy slider
            Destroy(loadingCanvas.GetComponentInChildren<Slider>().gameObject);
            // Local files do not autoplay. WaitBeforePlaying starts them after 2.5 s, and only
            // then does monitoring begin.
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
        // The guard limits the error to a single display, even though CheckPlaying may schedule
        // several Invoke calls while stalled, and blocks it entirely once playback has started.
        if (!errorThrown && !hasStarted)
        {
        errorThrown = true;
        StopCoroutine("CheckPlaying");
        debugText.text = "Error: Cannot play video on this device";
        loadingCanvas.alpha = 0;
        errorCanvas.interactable = true;
        errorCanvas.blocksRaycasts = true;
        errorCanvas.alpha = 1;
        }
    }

    IEnumerator CheckPlaying()
    {
        // A local counter, separate from the playing field that the play button uses; it stays
        // between 0 and checkError.
        int playing = 0;

        while (this.enabled)
        {
            // While paused, the position is neither compared nor recorded, so a pause is not read
            // as a stall.
            if (!isPaused)
            {
                if (mediaPlayer.GetSeekPosition() > lastPos)
                {
                    if (playing + 1 <= checkError) playing++;

                    // With checkError 2, two rising samples starting from a zero counter take it
                    // to 2. That marks playback as started and cancels every pending ShowError.
                    if (playing >= checkError)
                    {
                        debugText.text = string.Empty;
                        CancelInvoke("ShowError");
                        hasStarted = true;
                    }
                }
                else {
                    if (playing - 1 >= 0) playing--;

                    // A counter at zero means the position stopped advancing. After start this
                    // means end or buffering; before start it schedules an error after
                    // loadErrorTimeout seconds.
                    if (playing == 0)
                    {

                        if (hasStarted)
                        {

                            if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
                            {
                                debugText.text = "video ended";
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
                            debugText.text = "buffering";
                        }
                        else
                        {
                            Invoke("ShowError", loadErrorTimeout);
                        }
                    }
                }

                lastPos = mediaPlayer.GetSeekPosition();
            }
            // Sampling every checkRate seconds (0.2) gives the player time to advance between
            // samples.
            yield return new WaitForSeconds(checkRate);
        }
    }

    void Update()
    {
        if (!isStreaming && notMoved) {
            // The pivot is set only once: after the assignment, y is 1.5, which clears notMoved.
            loadingCanvas.GetComponentInChildren<Text>().rectTransform.pivot = new Vector2(0.5f, 1.5f);

            if (loadingCanvas.GetComponentInChildren<Text>().rectTransform.pivot.y > 0.5f) {
                notMoved = false;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ReturnToMenu();
        }

        // Runs once, on the first frame after CheckPlaying marks playback as started.
        if (hasStarted && start)
        {
            start = false;

            // With showBuffering off, monitoring stops here, so later stalls produce no buffering
            // text.
            if (!showBuffering) 
            {
                StopCoroutine("CheckPlaying");
            }

                loadingCanvas.alpha = 0;
                Destroy(loadingCanvas.gameObject);
            mediaPlayer.GetComponent<AudioSource>().volume = videoVolume;
        }

        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            // Keeps the play button's toggle in step when playback starts without a click.
            playing = true;
        }

        // Repeats the end handling of CheckPlaying on every frame. When GetNextVideo returns true,
        // this same scene reloads to play the next video.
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
    }

    public void ReturnToMenu()
    {
        // The player is unloaded before the scene changes.
        mediaPlayer.UnLoad();
        levelManagerScript.LoadLevel("02 Menu");
    }

    public void PlayPauseVideo()
    {
        // The branch depends on the playing field, so the sprite shown is the action the next
        // click will perform.
        if (playing)
        {
            mediaPlayer.Pause();
            isPaused = true;
            imageComponent.sprite = PlayGraphic;
            playing = false;
        }
        else
        {
            mediaPlayer.Play();
            isPaused = false;
            imageComponent.sprite = PauseGraphic;
            playing = true;
        }
    }
}

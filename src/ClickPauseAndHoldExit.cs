/*
 * Toggles a media player between pause and play on a multi-tap or a Cardboard click. It starts an
 * exit timer once a touch is held longer than a second. Update reads only the first touch.
 * Touch-began starts a coroutine that adds up the held time in tapTime. Touch-end or cancel stops
 * it, zeroes tapTime and stops the exit timer. timerRunning blocks pause toggling while the exit
 * timer runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickPauseAndHoldExit : MonoBehaviour {

    public MediaPlayerCtrl scrMedia;

    /// <summary>
    /// Taken from the same GameObject in Awake and then called in Update without a null check, so
    /// an ExitTimer must be present.
    /// </summary>
    ExitTimer timerScript;
    // stores which mouse button has been pressed
    private int button;
    private bool timerRunning=false;
    private float tapTime = 0;
    Vector3 pos;
    private float clickSize = 50;
    /// <summary>
    /// Assumes the media is playing at start, so the first click pauses it.
    /// </summary>
    bool playing= true;
    private float tapHoldTimeShowUI = 1;

    bool magnetIsDown;
    bool magnetWentDown;

    private Coroutine holdTimer;

    void Awake() {
        timerScript = GetComponent<ExitTimer>();
    }

    void CardboardDown(object sender) {
        magnetIsDown = true;
    }

    void CardboardUp(object sender) {
        magnetIsDown = false;
    }

    void CardboardClick(object sender) {
        ClickHappened();
    }

    void CardboardMagnetReset(object sender) {
        Debug.Log("Device tilted");
    }

    /// <summary>
    /// Does nothing while the hold timer is running, so a long hold never also toggles playback.
    /// </summary>
    void ClickHappened() {
        if (scrMedia != null && !timerRunning) {
            if (playing) {
                playing = false;
                scrMedia.Pause();
            } else {
                playing = true;
                scrMedia.Play();
            }
        }
    }    

    /// <summary>
    /// Adds frame time until stopped; it has no exit of its own, so each touch end or new touch
    /// must stop it.
    /// </summary>
    IEnumerator _DoHoldTimer() {        
        while(true) {
            tapTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    // Update is called once per frame
    void Update () {
        // handle screen touches
        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                // Stopping any earlier coroutine first keeps a single one adding to tapTime.
                if (holdTimer != null) {
                    StopCoroutine(holdTimer);
                }
                holdTimer = StartCoroutine(_DoHoldTimer());
            }

            if (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended) {  
                // tap is touch up
                if (holdTimer != null) {
                    StopCoroutine(holdTimer);
                    holdTimer = null;
                }
                tapTime = 0;
                timerScript.StopTimer();
                timerRunning = false;
                // Only a second or later tap in a quick series toggles playback; a single tap just
                // ends the hold.
                if (Input.GetTouch(0).tapCount > 1) {
                    ClickHappened();
                }
            }

            // Once a touch has been held over tapHoldTimeShowUI (1 s), the exit timer starts, and
            // StartTimer is called again every frame while held.
            if (tapTime > tapHoldTimeShowUI) {
                timerScript.StartTimer();
                timerRunning = true;
            }
        }
    }        
}

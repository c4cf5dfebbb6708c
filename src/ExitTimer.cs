using UnityEngine;

/// <summary>
/// Sits on the VR camera rig beside ClickPauseAndHoldExit: once a hold starts it, leaves the video
/// for the VR menu after timerDuration seconds unless it is stopped first.
/// </summary>
public class ExitTimer : MonoBehaviour {

    public float timerDuration = 2f;
    private float timer;
    private bool counting;

    // Called every frame while held, so it starts counting only once.
    public void StartTimer() {
        counting = true;
    }

    public void StopTimer() {
        counting = false;
        timer = 0;
    }

    void Update() {
        if (!counting) {
            return;
        }
        timer += Time.deltaTime;
        if (timer > timerDuration) {
            StopTimer();
            FindObjectOfType<MediaPlayerControlVR>().ReturnToMenu();
        }
    }
}

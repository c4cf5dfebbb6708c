using UnityEngine;

/// <summary>
/// VR menu button: gazing at it for timerDuration seconds fills the selection shader, then picks
/// its video as a tap does on the phone menu.
/// </summary>
public class VidButtonVR : VidButton {

    public float timerDuration = 2.0f;
    private float lookTimer;
    private bool isLookedAt;

    public void SetGazedAt(bool gazedAt) {
        isLookedAt = gazedAt;
    }

    void Update() {
        if (!isLookedAt) {
            // Any partial fill is lost once the gaze leaves.
            if (lookTimer > 0) {
                lookTimer = 0.0f;
                SetDefault();
            }
            return;
        }
        lookTimer += Time.deltaTime;
        GetComponent<Renderer>().material.SetFloat("_PercentSelected", lookTimer / timerDuration);
        if (lookTimer > timerDuration) {
            lookTimer = 0.0f;
            isLookedAt = false;
            LoadVideo();
        }
    }

    public override void LoadVideo() {
        GameControllerVR.currentActiveButtonIndex = buttonIndex;
        SetState("Visited");
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerVR>().LoadLevel(buttonIndex);
    }
}

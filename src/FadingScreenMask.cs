using UnityEngine;

/// <summary>
/// Fades a full-screen canvas group: direction +1 to opaque, -1 to clear, over fadeTime seconds.
/// </summary>
public class FadingScreenMask : MonoBehaviour {

    public CanvasGroup screenMask;
    public float fadeTime = 1f;
    private int fadeDirection;

    // Returns the seconds the fade takes.
    public float BeginFade(int direction) {
        fadeDirection = direction;
        return fadeTime;
    }

    void Update() {
        if (fadeDirection != 0 && screenMask != null) {
            screenMask.alpha += fadeDirection * Time.deltaTime / fadeTime;
        }
    }
}

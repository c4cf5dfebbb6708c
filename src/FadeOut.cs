using UnityEngine;

public class FadeOut : MonoBehaviour {
    public float fadeInTime;

    private CanvasGroup fadePanel;
    
    // Use this for initialization
    void Start () {
        fadePanel = GetComponent<CanvasGroup>();
        fadePanel.alpha = 1;
    }
    
    // Update is called once per frame
    void Update () {
        // fadeInTime is the fade-out duration here. With 2 s, alpha loses 0.5 per second from 1.
        if (Time.timeSinceLevelLoad < fadeInTime) {
            fadePanel.alpha -= Time.deltaTime / fadeInTime;
        }
    }
}

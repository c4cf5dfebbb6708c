/*
 * Sets the splash RawImage to opaque white on the first frame this object's MediaPlayerCtrl
 * reports PLAYING; init stops later frames from repeating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MediaPlayerControlSplash : MonoBehaviour {

    MediaPlayerCtrl mediaPlayer;
    public RawImage SplashScreenTexture;
    Color origColor;

    bool init;

	// Use this for initialization
	void Start () {
        mediaPlayer = GetComponent<MediaPlayerCtrl>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!init && mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
            SplashScreenTexture.color = new Color(1, 1, 1, 1);
            init = true;
        }
	}

}

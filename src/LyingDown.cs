/*
 * Sets isLyingDown during Awake when the chosen video path equals one of two scanner-video values,
 * so MediaPlayerControl's Start can read the flag later.
 */
using UnityEngine;

public class LyingDown : MonoBehaviour {

    public bool isLyingDown;

	// Use this for initialization
	void Awake () {

        if (GlobalVars.videoUrl == "5_InsideTheScanner.mp4" || GlobalVars.videoUrl == "http://media.example/vod/videos/mri/new/5_InsideTheScanner.mp4")
        {
            LyingDownView();
        }
    }
	
    private void LyingDownView()
    {
        isLyingDown = true;
        
    }
}

using UnityEngine;

/// <summary>
/// App-wide state shared between scenes, and the video list. A GlobalVars object sits in each
/// scene that reads its inspector values.
/// </summary>
public class GlobalVars : MonoBehaviour {

    public static bool vrMode, vrModeActivated, viewedVrIntro, playAll, useDebug;
    public static string lastScene, videoUrl, videoTitle;
    public static int playingIndex;
    public static float vrRenderScale = 1f;

    public bool streaming;
    public string streamingUrl = "http://media.example/vod/videos/mri/new/";

    // The videos in menu order.
    static readonly string[] videoFiles = {
        "1_ArrivingAtTheDepartment.mp4", "2_EnteringTheScanRoom.mp4", "3_WhereTheRadiographerSits.mp4",
        "4_TheMRIMachine.mp4", "5_InsideTheScanner.mp4" };
    static readonly string[] videoTitles = {
        "Arriving at the department", "Entering The Scan Room", "Where the radiographer sits",
        "The MRI machine", "Inside the scanner" };

    void Awake() {
        viewedVrIntro = PlayerPrefs.GetInt("viewedVrIntro") == 1;
    }

    /// <summary>
    /// Picks the video: a bare file name, or the stream address when this scene streams.
    /// </summary>
    public static bool SetVideoUrl(int index) {
        if (index < 0 || index >= videoFiles.Length) {
            return false;
        }
        playingIndex = index;
        videoTitle = videoTitles[index];
        GlobalVars sceneVars = FindObjectOfType<GlobalVars>();
        videoUrl = (sceneVars != null && sceneVars.streaming) ? sceneVars.streamingUrl + videoFiles[index] : videoFiles[index];
        return true;
    }

    // Play all: the next video, or false at the end of the list.
    public static bool GetNextVideo() {
        if (SetVideoUrl(playingIndex + 1)) {
            return true;
        }
        playAll = false;
        return false;
    }

    public static void DoAppReset() {
        playingIndex = 0;
        PlayerPrefsManager.SetActiveButton(0);
        PlayerPrefsManager.SetButtonsArray(new string[0]);
    }
}

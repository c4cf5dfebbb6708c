/*
 * Static helpers that save the active button index, the button settings array and a downloaded
 * flag under fixed keys. The flag is stored as 1 or 0. Because PlayerPrefs.GetInt returns 0 for a
 * missing key, unsaved state reads as button 0 and as not downloaded.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    private const string ACTIVE_BUTTON = "active_button";
    private const string BUTTONS_SETTINGS = "button_settings";
    private const string VIDEOS_DOWNLOADED = "videos_downloaded";

    public static void SetActiveButton(int num)
    {
        PlayerPrefs.SetInt(ACTIVE_BUTTON, num);
    }

    public static int GetActiveButton()
    {
        return PlayerPrefs.GetInt(ACTIVE_BUTTON);
    }

    public static void SetButtonsArray(string[] array)
    {
        PlayerPrefsX.SetStringArray(BUTTONS_SETTINGS, array);
    }

    public static string[] GetButtonsArray()
    {
        return PlayerPrefsX.GetStringArray(BUTTONS_SETTINGS);
    }

    public static void SetVideosDownloaded(bool isTrue)
    {
        int yesNo = 0;
        if (isTrue)
            yesNo = 1;
        PlayerPrefs.SetInt(VIDEOS_DOWNLOADED, yesNo);
    }

    public static bool AreVideosDownloaded()
    {
        if (PlayerPrefs.GetInt(VIDEOS_DOWNLOADED) == 1)
            return true;
        else
            return false;
    }
}

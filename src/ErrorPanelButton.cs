/*
 * Opens a fixed web address in the default browser when the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorPanelButton : MonoBehaviour
{
    public void errorButtonClick()
    {
        Application.OpenURL("https://www.youtube.com/playlist?list=PLACEHOLDER_PLAYLIST_ID");
    }
}

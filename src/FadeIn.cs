using UnityEngine;
/*
 * Fades canvas group to full opacity.
 */
public class FadeIn : MonoBehaviour {
	
	public float fadeInTime;

	private CanvasGroup fadePanel;

	// Use this for initialization
	void Start () {
		fadePanel = GetComponent<CanvasGroup>();
		fadePanel.alpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha rises by deltaTime/fadeInTime for the first fadeInTime seconds after load. With 2
		// s it gains 0.5 per second to reach about 1. A fadeInTime of 0 leaves the panel at 0.
		if (Time.timeSinceLevelLoad < fadeInTime) {
			fadePanel.alpha += Time.deltaTime / fadeInTime;
		}
	}
}

/*
 * Cross-fades an AudioSource between clips by ramping its volume in Update. Fade stores the next
 * clip. If something is playing, the volume falls to FadeOutThreshold, then the clip is swapped
 * and faded up to nextClipVolume; otherwise the swap is immediate. Enabling the component turns
 * the source on and fades in, and disabling it stops playback.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FadingAudioSource : MonoBehaviour {

	public enum FadeState { None, FadingOut, FadingIn }

	public float FadeOutThreshold = 0.05f;
	public float FadeSpeed = 0.05f;

	public AudioClip Clip { get { return audioSource.clip; } }
	public bool IsPlaying { get { return audioSource.isPlaying; } }
	public bool Loop { get { return audioSource.loop; } }
	public float Volume { get { return audioSource.volume; } }

	private AudioSource audioSource;
	private FadeState fadeState;
	private AudioClip nextClip;
	private bool nextClipLoop;
	private float nextClipVolume;

	public void Fade(AudioClip clip, float volume, bool loop = false) {

		// A null clip, or the clip already loaded, is ignored, so repeating a request does not
		// restart playback.
		if (clip == null || clip == audioSource.clip) return;

		nextClip = clip;
		nextClipVolume = volume;
		nextClipLoop = loop;

		if (audioSource.enabled) {

			if (IsPlaying) fadeState = FadeState.FadingOut;
			else FadeToNextClip();

		} else {

			FadeToNextClip();

		}
	}

	public void Play() {
		fadeState = FadeState.FadingIn;
		audioSource.Play();
	}

	public void Stop() {
		audioSource.Stop();
		fadeState = FadeState.None;
	}

	private void Awake() {
		audioSource = GetComponent<AudioSource>();
		// Starting at volume 0 makes the first clip fade in from silence.
		audioSource.volume = 0;
	}

	private void FadeToNextClip() {

		audioSource.clip = nextClip;
		audioSource.loop = nextClipLoop;

		fadeState = FadeState.FadingIn;

		if (audioSource.enabled) audioSource.Play();
	}

	private void OnDisable() {
		// Disabling the source first makes Update return early until OnEnable runs.
		audioSource.enabled = false;
		Stop();
	}

	private void OnEnable() {
		audioSource.enabled = true;
		Play();
	}

	private void Update() {
		
		if (!audioSource.enabled) return;

		if (fadeState == FadeState.FadingOut) {

			// With FadeSpeed 0.05 per second, a volume of 1 takes about (1 - 0.05) / 0.05 = 19 s
			// to reach the threshold. The new clip then starts from about 0.05, not 0.
			if (audioSource.volume > FadeOutThreshold) {
				audioSource.volume -= FadeSpeed * Time.deltaTime;
			} else {
				FadeToNextClip();
			}

		} else if (fadeState == FadeState.FadingIn) {

			// nextClipVolume is 0 until Fade is first called, so a Play before that moves straight
			// to None without raising the volume.
			if (audioSource.volume < nextClipVolume) {
				audioSource.volume += FadeSpeed * Time.deltaTime;
			} else {
				fadeState = FadeState.None;
			}

		}
	}

}

/*
 * Slide-to-start control. Holding the pointer, the mouse over it, or "Jump" fills a Slider over
 * time, and letting go drains it. Once it is full, the intro canvas fades out and the menu canvas
 * fades in. When the intro is fully transparent, the video is started once, the exit slider is
 * shown, and the ExitTimer and ClickPauseAndHoldExit on GvrMain are switched back on. Awake
 * switches these off so they cannot act during the intro.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CurvedUI;

namespace CurvedUI
{
    /// <summary>
    /// Helper class that handles interactions with CurveUISlider.
    /// </summary>
    public class CUI_StartMenu_Slider : MonoBehaviour
        , IPointerDownHandler
        , IPointerUpHandler
        , IPointerEnterHandler
        , IPointerExitHandler
    {
        /// <summary>
        /// Set by pointer down, "Jump", or Mouse0 while hovering, and cleared by the matching
        /// release.
        /// </summary>
        bool pressed = false;
        bool over = false;
        /// <summary>
        /// Guards the start sequence so the video and exit controls are triggered only once.
        /// </summary>
        bool started = false;

        [SerializeField]
        Image bg;
        [SerializeField]
        Color SelectedColor;
        [SerializeField]
        Color NormalColor;
        [SerializeField]
        CanvasGroup IntroCanvas;
        [SerializeField]
        CanvasGroup MenuCanvas;
        [SerializeField]
        GameObject ExitSlider;
        [SerializeField]
        GameObject GvrMain;
        [SerializeField]
        MediaPlayerCtrl videoPlayer;
        void Awake() {
            if (ExitSlider != null) {
                ExitSlider.SetActive(false);
            }
            if (GvrMain != null) {
                // Assumes GvrMain carries both components; the GetComponent results are used
                // without a null check.
                GvrMain.GetComponent<ExitTimer>().enabled = false;
                GvrMain.GetComponent<ClickPauseAndHoldExit>().enabled = false;
            }
        }

        /// <summary>
        /// The mouse button counts only while the pointer is over the slider, but "Jump" works
        /// anywhere.
        /// </summary>
        void Update() {
            // changes slider value
            ChangeVal();

            // press
            if (Input.GetButtonDown("Jump"))           
                pressed = true;
            // release
            if (Input.GetButtonUp("Jump"))
                pressed = false;

            // check is mouse over
            if (over==true) {
                // mouse button press
                if (Input.GetKeyDown(KeyCode.Mouse0))
                    pressed = true;
                // mouse button release
                if (Input.GetKeyUp(KeyCode.Mouse0))
                    pressed = false;
            }
        }

        /// <summary>
        /// At 60 fps a held press adds about 0.0167 per frame, so the slider fills in about one
        /// second. Once normalizedValue is exactly 1 it is no longer changed, so the slider stays
        /// full after release. The intro alpha then falls about 1 per second.
        /// </summary>
        void ChangeVal() {
             // changes slider value
            if (GetComponent<Slider>().normalizedValue == 1) {
                IntroCanvas.alpha -= Time.deltaTime;
                if (MenuCanvas != null) {
                    MenuCanvas.alpha += Time.deltaTime;
                }
            } else {
                GetComponent<Slider>().normalizedValue += (pressed ? Time.deltaTime : -Time.deltaTime);
            }

            // The intro keeps blocking raycasts until its alpha is exactly 0, not just nearly
            // invisible.
            if (IntroCanvas.alpha > 0) {
                IntroCanvas.blocksRaycasts = true;
            } else {
                IntroCanvas.blocksRaycasts = false;
            }

            if (videoPlayer != null) {
                // With no videoPlayer assigned, none of the start actions run, including showing
                // ExitSlider and re-enabling the GvrMain components.
                if ( (IntroCanvas.alpha == 0) && !started ) {
                    started = true;
                    videoPlayer.Play();   
                    if (ExitSlider != null) {
                        ExitSlider.SetActive(true);
                    }
                    if (GvrMain != null) {
                        GvrMain.GetComponent<ExitTimer>().enabled = true;
                        GvrMain.GetComponent<ClickPauseAndHoldExit>().enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handling pointer press-release-enter-exit for changing FG color
        /// </summary>
        #region POINTER_HANDLING
        public void OnPointerDown(PointerEventData data) {
            pressed = true;

        }

        public void OnPointerUp(PointerEventData data) {
            pressed = false;
        }

        public void OnPointerEnter(PointerEventData data) {
            over = true;
            // Marks the background's CurvedUIVertexEffect for re-tessellation after the colour
            // change; exit does the same.
            bg.color = SelectedColor;
            bg.GetComponent<CurvedUIVertexEffect>().TesselationRequired = true;
        }

        public void OnPointerExit(PointerEventData data) {
            over = false;
            bg.color = NormalColor;
            bg.GetComponent<CurvedUIVertexEffect>().TesselationRequired = true;
        }
        #endregion
    }
}

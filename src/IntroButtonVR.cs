/*
 * Gaze-driven VR menu button. While the user looks at it, a shader fill grows over timerDuration
 * seconds; then the button fires once, records its index on the game controller, asks the
 * controller to load that level and deactivates itself. Awake fills the colour table before Start,
 * because Start's SetState and SetDefault read it. All visual state lives in the material: the
 * Active state runs a pulsing coroutine, Visited applies a fixed look, and SetDefault restores the
 * colour on every frame the button is not gazed at.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class IntroButtonVR : MonoBehaviour {

    public float timerDuration = 2.0f;
    public float activeAnimSpeed = 0.25f;
    public float activeAnimSize = 0.33f;
    public float activeAnimOffset = 0.17f;
    /// <summary>
    /// Keys are button indices. Only 0 and 1 are added, so buttonIndex must be one of them or the
    /// lookup in SetDefault throws.
    /// </summary>
    private Dictionary<int, Color32> buttonColours = new Dictionary<int, Color32>();

    [SerializeField]
    private int buttonIndex;
    public ButtonState thisButtonState;
    private float lookTimer;
    private Renderer myRenderer;
    private BoxCollider myCollider;
    private bool isLookedAt;

    private GameControllerVRIntro gameControllerScriptVR;
    public bool enableAction = true;

    public enum ButtonState {
        Unseen,
        Active,
        Visited
    }

    void Awake()
    {
        buttonColours.Add(0, new Color32(255, 255, 255, 255));
        buttonColours.Add(1, new Color32(255, 201, 52, 255));
    }

    void Start()
    {
        GameObject gameControllerVR = GameObject.FindGameObjectWithTag("GameController");
        gameControllerScriptVR = gameControllerVR.GetComponent<GameControllerVRIntro>();
        myCollider = GetComponent<BoxCollider>();
        myRenderer = GetComponent<Renderer>();
        SetState("Active");
        SetDefault();
    }

    void HideButton()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isLookedAt)
        {
            lookTimer += Time.deltaTime;
            // The fill fraction rises linearly with gaze time. For example, with timerDuration 2,
            // one second of gaze gives 0.5.
            myRenderer.material.SetFloat("_PercentSelected", lookTimer / timerDuration);

            if (lookTimer > timerDuration)
            {
                lookTimer = 0.0f;
                // The collider is disabled before firing so the gaze cannot trigger the button
                // again while the level loads.
                myCollider.enabled = false;
                this.DoSomething();
                this.HideButton();
            }
        }
        else
        {
            // Looking away resets progress, so the full duration must be spent in one unbroken
            // gaze.
            lookTimer = 0.0f;
            this.SetDefault();
        }

    }

    public void LoadVideo()
    {
        // The static index is set before the level loads so the controller can read it afterwards.
        GameControllerVRIntro.currentActiveButtonIndex = buttonIndex;
        SetState("Visited");
        gameControllerScriptVR.LoadLevel(buttonIndex);
    }

    public void SetGazedAt(bool gazedAt)
    {
        isLookedAt = gazedAt;

        // Only button 0 calls MoveToSpecific(2), and it does so both when the gaze starts and when
        // it ends.
        if (buttonIndex == 0)
        {
            gameControllerScriptVR.MoveToSpecific(2);
        }
    }

    public void Triggered()
    {
        DoSomething();
    }

    private void DoSomething()
    {
        LoadVideo();
    }

    public void SetState(string stateString) {
        // Unknown strings fall through to default and leave the state unchanged. The coroutine is
        // started and stopped by name because Unity's string form of StopCoroutine only stops
        // coroutines that were started with a string.
        switch (stateString) {
            case "Unseen":
                thisButtonState = ButtonState.Unseen;
                StopCoroutine("ActiveAnim");
                SetDefault();
                break;
            case "Active":
                thisButtonState = ButtonState.Active;
                StartCoroutine("ActiveAnim");
                break;
            case "Visited":
                thisButtonState = ButtonState.Visited;
                StopCoroutine("ActiveAnim");
                VisitedDisplay();
                break;
            default:
                break;
        }
    }

    private IEnumerator WaitToLoadLevel()
    {
        yield return new WaitForSeconds(0.7f);
        gameControllerScriptVR.LoadLevel(buttonIndex);
    }

    private IEnumerator ActiveAnim() {

        if (this.myRenderer == null)
        {
            myRenderer = GetComponent<Renderer>();
        }

        // The loop ends on the first frame after another state replaces Active.
        while (thisButtonState == ButtonState.Active) {
            float elapsed = Time.time;
            // Example with the default fields at Time.time 2: inner = sin(0.5)*0.33+0.17 ≈ 0.33
            // and outer = PingPong(2,0.33)+0.17 = 0.02+0.17 = 0.19, so _OuterWidth is clamped to
            // 0.09.
            float innerSize = Mathf.Sin(elapsed * activeAnimSpeed) * activeAnimSize + activeAnimOffset;
            float outerSize = Mathf.PingPong(elapsed, activeAnimSize) + activeAnimOffset;

            myRenderer.material.SetFloat("_OuterWidth", Mathf.Clamp(innerSize, 0.0f, outerSize - 0.1f));
            myRenderer.material.SetFloat("_InnerCircle", outerSize);
            yield return null;
        }
    }

    /// <summary>
    /// These fixed values override whatever ActiveAnim last wrote, and _colourSwitch 1 selects the
    /// visited look.
    /// </summary>
    private void VisitedDisplay() {
        if (this.myRenderer == null) {
            myRenderer = GetComponent<Renderer>();
        }
        myRenderer.material.SetFloat("_colourSwitch", 1.0f);
        myRenderer.material.SetFloat("_OuterWidth", 0.164f);
        myRenderer.material.SetFloat("_InnerCircle", 0.562f);
    }

    private void SetDefault()
    {
        if (this.myRenderer == null)
        {
            myRenderer = GetComponent<Renderer>();
        }
        // This runs on every idle frame. Because it sets _colourSwitch back to 0, visited buttons
        // need the visited values applied again afterwards.
        myRenderer.material.SetFloat("_PercentSelected", 1);
        myRenderer.material.SetColor("_mainColour", buttonColours[buttonIndex]);
        myRenderer.material.SetFloat("_colourSwitch", 0.0f);
        if (thisButtonState == ButtonState.Visited)
        {
            VisitedDisplay();
        }
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Phone menu button for one video: Unseen, Active (pulsing) or Visited, shown on its material as
/// IntroButtonVR shows them. A tap picks its video.
/// </summary>
public class VidButton : MonoBehaviour {

    public float activeAnimSpeed = 0.25f;
    public float activeAnimSize = 0.33f;
    public float activeAnimOffset = 0.17f;

    [SerializeField]
    protected int buttonIndex;
    public ButtonState thisButtonState;

    public enum ButtonState {
        Unseen,
        Active,
        Visited
    }

    /// <summary>
    /// Public and parameterless so a UI Button's OnClick event can call it.
    /// </summary>
    public virtual void LoadVideo() {
        GameController.currentActiveButtonIndex = buttonIndex;
        SetState("Visited");
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().LoadLevel(buttonIndex);
    }

    // Unrecognised strings are ignored.
    public void SetState(string stateString) {
        if (!System.Enum.IsDefined(typeof(ButtonState), stateString)) {
            return;
        }
        thisButtonState = (ButtonState)System.Enum.Parse(typeof(ButtonState), stateString);
        StopCoroutine("ActiveAnim");
        if (thisButtonState == ButtonState.Active) {
            StartCoroutine("ActiveAnim");
        } else {
            SetDefault();
        }
    }

    private IEnumerator ActiveAnim() {
        Material mat = GetComponent<Renderer>().material;
        while (thisButtonState == ButtonState.Active) {
            float outerSize = Mathf.PingPong(Time.time, activeAnimSize) + activeAnimOffset;
            float innerSize = Mathf.Sin(Time.time * activeAnimSpeed) * activeAnimSize + activeAnimOffset;
            mat.SetFloat("_OuterWidth", Mathf.Clamp(innerSize, 0.0f, outerSize - 0.1f));
            mat.SetFloat("_InnerCircle", outerSize);
            yield return null;
        }
    }

    // The visited look, or the plain one.
    protected void SetDefault() {
        Material mat = GetComponent<Renderer>().material;
        bool visited = thisButtonState == ButtonState.Visited;
        mat.SetFloat("_PercentSelected", 1);
        mat.SetFloat("_colourSwitch", visited ? 1.0f : 0.0f);
        if (visited) {
            mat.SetFloat("_OuterWidth", 0.164f);
            mat.SetFloat("_InnerCircle", 0.562f);
        }
    }
}

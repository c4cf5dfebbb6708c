/*
 * Reacts to the player's gaze by telling the scene's GameControllerVRIntro to move to target 1 and
 * then disabling this object's box collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GirlTriggered : MonoBehaviour
{
    GameControllerVRIntro gameControllerScriptVR;
    BoxCollider theCollider;
    private bool lookedAway;

    void Start()
    {
        // If no object carries the GameController tag, the next line throws.
        GameObject gameControllerVR = GameObject.FindGameObjectWithTag("GameController");
        gameControllerScriptVR = gameControllerVR.GetComponent<GameControllerVRIntro>();
        theCollider = GetComponent<BoxCollider>();
    }

    public void SetGazedAt()
    {
        lookedAway = true;
        Debug.Log("GIRL Looked At!");

        gameControllerScriptVR.MoveToSpecific(1);
        // Physics raycasts and triggers skip a disabled collider.
        theCollider.enabled = false;
    }

    IEnumerator WaitToCallAnim()
    {
        // The wait uses scaled game time.
        yield return new WaitForSeconds(.7f);
        gameControllerScriptVR.MoveToSpecific(0);
    }
}

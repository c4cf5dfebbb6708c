using UnityEngine;
using UnityEngine.EventSystems;

//this must be applied to some trigger collider to work and have EventSystemGR in the scene.
public class CUI_FocusOnHover : MonoBehaviour, IPointerEnterHandler {

    public Transform childTransform; // used to select and activate a ball object

    Vector3 origVector; // original dimensions
    public float scaleFactor = .5f; // amount to shrink selected object

    public Vector3 translateVector = new Vector3(0f, 0f, 0.91f); // amount to translate selected object
    public float lerpTime=2; // time to lerp scale and translate

    bool zoomed;	

    protected void Start()
    {
        // Stores the start position, not the scale.
        origVector = transform.position;
    }

    void Update() {
        Vector3 target = zoomed ? origVector + translateVector : origVector;
        transform.position = Vector3.Lerp(transform.position, target, lerpTime * Time.deltaTime);
    }
 
    void MakeBigger() {
        zoomed = true;
    }

    void MakeSmaller() {
        zoomed = false;
    }

    /// <summary>
    /// Each pointer entry flips zoomed, so successive entries alternate between MakeBigger and
    /// MakeSmaller.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {

        Debug.Log(eventData);
        if (zoomed) {
            MakeSmaller();
        } else {
            MakeBigger();
        }
    }

}

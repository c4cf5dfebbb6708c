/*
 * Steps the carousel rotator forward to a level index: no steps for 0, one step for 1, two for any
 * other index.
 */
using UnityEngine;

public class CarouselInit : MonoBehaviour {

    AsPerSpec.CarouselRotator rotator;

	void Start () {
		rotator = gameObject.GetComponent<AsPerSpec.CarouselRotator>();		
	}
	
    public void MoveToActiveLevel(int index) {
        if (index != 0) {
            if(index != 1) {
                rotator.Step(true);
            }
            rotator.Step(true);
        }
    }
}

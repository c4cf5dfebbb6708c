// Stand-in for the carousel UI plug-in's rotator: each step turns the carousel by one item.
using UnityEngine;

namespace AsPerSpec
{
	public class CarouselRotator : MonoBehaviour
	{
		// The carousel's items are its transform's children.
		public void Step(bool forward) {
			float angle = 360f / Mathf.Clamp(transform.childCount, 1, int.MaxValue);
			Vector3 e = transform.eulerAngles;
			transform.eulerAngles = new Vector3(e.x, (e.y + (forward ? angle : -angle) + 360f) % 360f, e.z);
		}
	}
}

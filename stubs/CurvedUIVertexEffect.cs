// Stand-in for the curved-canvas plug-in's mesh effect: only the flag that asks for the mesh to be
// rebuilt.
using UnityEngine;

namespace CurvedUI
{
	public class CurvedUIVertexEffect : MonoBehaviour
	{
		public bool TesselationRequired;
	}
}

// Stand-in for the root motion computer asset: with no animation art there is no root motion, so deltaPosition stays zero
using UnityEngine;

public class RootMotionComputer : MonoBehaviour
{
	public Transform rootNode;
	public Transform pelvis;
	public RootMotionComputationMode computationMode;
	public bool applyMotion;
	public bool isDebugMode;
	public bool disableRootMotion;

	public Vector3 deltaPosition
	{
		get { return Vector3.zero; }
	}
}

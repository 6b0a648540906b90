// Stand-in for the SwiftShadow asset: a blob shadow's size (nothing is drawn here)
using UnityEngine;

public class SwiftShadow : MonoBehaviour
{
	public float ShadowSize;
}

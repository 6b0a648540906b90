// Stand-in for the root motion computer asset: which part of the root motion is computed
public enum RootMotionComputationMode
{
	XZTranslation
}

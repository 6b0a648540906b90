/// <summary>
/// One row of a fighter's state table (data/state_manager/&lt;robot&gt;), filled by StateManager.
/// Times are in seconds, already divided by 30 frames.
/// </summary>
public class StateInfo
{
	public string StateName;
	public string ClipName;
	public string StateType;
	public string NextState;
	public float HitFrameTime;
	public float HitDistance;
	public float Damage;
	public float AbilityPoint;
	public float RevengePoint;
	public float StateTransitionTime;
	public float AnimOverTime;
	public float AnimationSpeed;
	public float BackDisplacementValue;
	public float CapsuleMultipler;
}

/// <summary>
/// AI settings read from data/ai/&lt;file&gt; by AIGenericSL2.ReadAISettingsData. The 1-D arrays and
/// the first index of the combo tables are the smart level (0 or 1).
/// </summary>
public class AISettingsGenericSL2
{
	public float[,] ProvabilityMatrix = new float[16, 4];
	public float[] UpdateTimeStep = new float[2];
	public float[] BlockHoldTime = new float[2];
	public float[] StanceHoldTime = new float[2];
	public float[,] LightComboProvability = new float[2, 3];
	public float[,] HeavyComboProvability = new float[2, 2];
	public float[] HoldTimeAfterCombo = new float[2];
	public float[] RevengeMoveProvability = new float[2];
}

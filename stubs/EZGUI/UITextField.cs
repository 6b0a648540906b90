// Stand-in for the EZ GUI kit: UITextField, a text box the player types into
public class UITextField : AutoSpriteControlBase
{
	public string Text { get; set; } = "";

	// What typing a text and committing it does (the host's "type").
	public void Type(string text)
	{
		if (!m_controlIsEnabled || !gameObject.activeInHierarchy)
			return;
		Text = text;
		CallChangeDelegate();
	}
}

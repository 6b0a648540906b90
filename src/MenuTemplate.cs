using UnityEngine;

public class MenuTemplate : MenuBaseScreen, IMenuScreen {

	protected void Awake()
	{
		base.Awake();
	}
	// Use this for initialization
	protected void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected void Update () {
		base.Update ();
	}

	public void GetAllHandler()
	{

	}

	public void ShowScreen(bool immidiate = false)
	{

	}

	public bool HideScreen(bool immidiate = false)
	{
		return true;
	}

	public void UpdateScreen()
	{
	}

	public string BackScreenName()
	{
		return string.Empty;
	}
}

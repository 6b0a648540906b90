/*
 * Menu screen that only toggles its own GameObject: ShowScreen activates it, HideScreen
 * deactivates it and returns true, and the other interface members do nothing or return an empty
 * string.
 */
using UnityEngine;

public class GameStopFeedback : MenuBaseScreen, IMenuScreen
{
	protected override void Awake ()
	{
		base.Awake();
		GetAllHandler();
	}
	
	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void Update ()
	{
		base.Update();
	}

	public void GetAllHandler ()
	{

	}
	
	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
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

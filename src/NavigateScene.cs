/*
 * Loads the garage scene asynchronously 0.1 seconds after start, choosing the "_ld" scene variant
 * when Globals.IsLDDevice is set.
 */
using UnityEngine;

public class NavigateScene : MonoBehaviour {
	private AsyncOperation ao;

	// Use this for initialization
	void Start () {
		Invoke("LoadLevel", 0.1f);
	}
	
	//Change level to Grade1_garage
	void LoadLevel()
	{
		string _SceneName = "grade1_garage";

		if (Globals.IsLDDevice) {
			_SceneName += "_ld";
		}

		ao = Application.LoadLevelAsync (_SceneName);
	}
}

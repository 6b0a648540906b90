using UnityEngine;

public class TorriMexAB{
	public static AssetBundle mainBundle;		//this variable is used to access resources of the main unity bundle.
	public static AssetBundle dataBundle;		//this variable is used to access the data resources of the game.
}

//EOF

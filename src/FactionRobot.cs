/*
 * Holds a robot name together with its faction type value.
 */
using UnityEngine;

public struct FactionRobot
{
	public eFactionType faction;
	public string robotName;

	public FactionRobot(eFactionType _faction, string _robotName){
		faction = _faction;
		robotName = _robotName;
		
	}
	
}

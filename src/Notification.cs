/*
 * Holds a named message from a sending component, with an optional Hashtable payload that stays
 * null when the two-argument constructor is used.
 */
using System;
using UnityEngine;
using System.Collections;

public class Notification 
{
	public Component sender;
	public string name;
	public Hashtable data;

	public Notification(Component aSender, String aName)
	{
		sender = aSender;
		name = aName;
		data = null;
	}
	
	public Notification(Component aSender, String aName, Hashtable aData)
	{
		sender = aSender;
		name = aName;
		data = aData;
	}
}

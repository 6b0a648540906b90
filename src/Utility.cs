/*
 * Static helpers for network status, name-based hierarchy walks, layer changes, animation curve
 * removal, time text, gem prices, faction colours and AI file names. The recursive walks go depth
 * first over children in index order. The two gem converters interpolate linearly between table
 * points and recurse past the last point.
 */
using System;
using UnityEngine;
using System.Linq;

public class Utility
{
    public static bool NetworkAvailability
    {
        get
        {
            bool canAccess = false;
            
            // Only the reachability category is checked, not whether a request would actually
            // succeed.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                canAccess = true;
            }

            return canAccess;
        }
    }

    public static string NetworkStatus
    {
        get
        {
            string status = "offline";

            if (NetworkAvailability)
            {
                status = "online";
            }

            return status;
        }
    }

	public static void ClearPositionCurves(Transform trans)
	{
		foreach (AnimationState anim in trans.GetComponent<Animation>())
		{
			// Each clip of the Animation component is passed with an empty path, which names the
			// root object itself.
			ClearPositionCurveRecursively (trans, string.Empty, anim.clip);
		}
	}
	
	public static Transform FindTransform(Transform parent, string name)
	{
		// The search includes parent itself and runs depth first; the first match in child order
		// wins.
		if (parent == null)
		    return null;

		Transform trans = FindTransformRec(parent, name);
		return trans;
	}
	
	public static void DisableObjectWithName(Transform parent, string containText)
	{
		// Matching is a case-sensitive substring test, and children are still visited after their
		// parent is disabled.
		if (parent.name.Contains(containText))
		{	
			parent.gameObject.SetActive(false);
		}
		
		if (parent.childCount == 0)
		    return;

		for (int i = 0; i < parent.childCount; i++)
		{
			DisableObjectWithName(parent.GetChild(i), containText);
		}
	}
	
	public static void EnableObjectWithName(Transform parent, string containText)
	{
		if (parent.name.Contains(containText))
		{	
			parent.gameObject.SetActive(true);
		}
		
		if (parent.childCount == 0)
		    return;

		for (int i = 0; i < parent.childCount; i++)
		{
			EnableObjectWithName(parent.GetChild(i), containText);
		}
	}

	private static int day = 86400;
	private static int hour = 3600;
	public static string FormatTime(int seconds)
	{
		string displayText = string.Empty;
		// Boundaries are strict: 3600 gives "60m 0s" and 60 gives "60s". Example: 90061 gives 1
		// day, then 3661 / 3600 = 1 hour, so "1d 1h".
		if (seconds > day)
		{
			int days = seconds / day;
			int hours = (seconds % day) / hour;
			displayText = string.Format("{0}d {1}h", days, hours);
			return displayText;
		}
		
		if (seconds > hour)
		{
			int hours = seconds / hour;
			int minutes = (seconds % hour) / 60;
			displayText = string.Format("{0}h {1}m", hours, minutes);
			return displayText;
		}
		
		if (seconds > 60)
		{
			int minutes = seconds / 60;
			seconds = seconds % 60;
			displayText = string.Format("{0}m {1}s", minutes, seconds);
			return displayText;
		}
		
		displayText = string.Format("{0}s", seconds);
		return displayText;
	}
	
	public static string FormatTimeEx(int seconds)
	{
		string displayText = string.Empty;
		// Unlike FormatTime, the boundaries are inclusive and zero parts are dropped: 3600 gives
		// "1h" and 3660 gives "1h 1m". Zero or negative input returns an empty string.
		if (seconds >= day)
		{
			int days = seconds / day;
			int hours = (seconds % day) / hour;
			if (hours == 0)
			    displayText = string.Format("{0}d", days);
			else
			    displayText = string.Format("{0}d {1}h", days, hours);
			return displayText;
		}
		
		if (seconds >= hour)
		{
			int hours = seconds / hour;
			int minutes = (seconds % hour) / 60;

			if (minutes == 0)
			    displayText = string.Format("{0}h", hours);
			else		
			    displayText = string.Format("{0}h {1}m", hours, minutes);
			return displayText;
		}
		
		if (seconds >= 60)
		{
			int minutes = seconds / 60;
			seconds = seconds % 60;
			if (seconds == 0)
			   displayText = string.Format("{0}m", minutes);
		    else
			    displayText = string.Format("{0}m {1}s", minutes, seconds);
			return displayText;
		}
		
        if (seconds > 0)
            displayText = string.Format("{0}s", seconds);

		return displayText;
	}
	
	public static int ConvertTimeToGems(int seconds)
	{
		float[] timeArray = new float[] { 60, 3600, 86400, 604800 }; 		// 1 min, 1 hour, 1 day, 1 week
		float[] gemsArray = new float[] { 1, 20, 260, 1000 }; 			// gems

		if(seconds == 0)
		{
			return 0;
		}
		//less than 1 min equals to 1 gem
		if(seconds <= timeArray[0])
		{
			return (int)gemsArray[0];
		}
		//calculate between 1 min to 1 week period.
		for (int i = 1; i < timeArray.Length; i++)
		{
			if (seconds <= timeArray[i])
			{
				// Straight-line interpolation between table points. Example: 1800 s falls in 60 to
				// 3600, so 1740 / (3540 / 19) + 1 ≈ 10.34, which rounds to 10 gems.
				return (int)Mathf.Round((float)
								    ((float)(seconds - timeArray[i - 1]) / ((timeArray[i] - timeArray[i - 1]) / (gemsArray[i] - gemsArray[i - 1])) + gemsArray[i - 1]));
			}
		}
		
		// Past one week the excess is priced again and 1000 gems are added. Example: 700000 s
		// leaves 95200 s, priced as 8800 / (518400 / 740) + 260 ≈ 272.6, rounded to 273, for 1273
		// in total.
		return ConvertTimeToGems(Convert.ToInt32(seconds - timeArray[timeArray.Length - 1])) + Convert.ToInt32(gemsArray[gemsArray.Length - 1]);
	}
	
	public static int ConvertGoldToGems(int gold)
	{
		float[] goldArray = new float[] { 10, 100, 1000, 10000, 100000, 1000000, 10000000 };
		float[] gemsArray = new float[] { 1, 5, 25, 125, 600, 3000, 15000 }; 			// gems

		if(gold == 0)
		{
			return 0;
		}
		// Amounts up to 10 cost 1 gem. Example: 50 gold gives 40 / (90 / 4) + 1 ≈ 2.78, which
		// rounds to 3.
		if(gold <= goldArray[0])
		{
			return (int)gemsArray[0];
		}
		for (int i = 1; i < goldArray.Length; i++)
		{
			if (gold <= goldArray[i])
			{
				return (int)Mathf.Round((float)
								    ((float)(gold - goldArray[i - 1]) / ((goldArray[i] - goldArray[i - 1]) / (gemsArray[i] - gemsArray[i - 1])) + gemsArray[i - 1]));
			}
		}

		// Past the top table point the excess is priced recursively and 15000 gems are added.
		return ConvertGoldToGems(Convert.ToInt32(gold - goldArray[goldArray.Length - 1])) + Convert.ToInt32(gemsArray[gemsArray.Length - 1]);
	}
	
	public static Color GetColorOfFaction(string factionName)
	{
		Color col = Color.white;
		// Enum.Parse throws on a name that is not an eFactionType member, and matching is
		// case-sensitive. Factions not in the switch keep white.
		eFactionType faction = (eFactionType)System.Enum.Parse(typeof(eFactionType),factionName);

		switch(faction){
		case eFactionType.AMERICA:    col = new Color(0.082f,0.215f,0.501f,1);break;
		case eFactionType.ASIA:       col = new Color(0.710f,0.243f,0.145f,1);break;
		case eFactionType.AFRICA:     col = new Color(0.066f, 0.364f, 0.125f, 1);break;
		}
		return col;
	}
	
	public static string AIFile (eFightType fightType, eDifficulty difficulty)
	{
		string file = string.Empty;
		// Fight types or difficulties not listed leave the empty string.
		switch (fightType)
		{
		case eFightType.SURVIVE:
		{
			switch (difficulty)
			{
			case eDifficulty.EASY: 
				file = "balanced_survival_easy";
			break;
			case eDifficulty.MEDIUM: 
				file = "balanced_survival_medium";
			break;
			// EXTREME shares the hard file.
			case eDifficulty.HARD:
			case eDifficulty.EXTREME: 
				file = "balanced_survival_hard";
			break;
			}
		} break;
		case eFightType.KO:
		case eFightType.ROUND:
		case eFightType.TIME:
		case eFightType.BOSS:
		{
			switch (difficulty)
			{
			case eDifficulty.EASY: 
				file = "balanced_easy";
			break;
			case eDifficulty.MEDIUM: 
				file = "balanced_medium";
			break;
			case eDifficulty.HARD:
			case eDifficulty.EXTREME: 
				file = "balanced_hard";
			break;
			}
		} break;
		}
		return file;
	}
   
   public static void ChangeLayersRecursively(Transform trans, string layerName)
   {
       trans.gameObject.layer = LayerMask.NameToLayer(layerName);
       // Sets the whole subtree, depth first.
       foreach( Transform child in trans )
       {
          ChangeLayersRecursively( child, layerName );
       }
   }
   
   public static void ChangeLayersRecursively(Transform trans, int layer)
   {
		trans.gameObject.layer = layer;
		foreach( Transform child in trans )
		{
			ChangeLayersRecursively( child, layer );
		}
   }
   
   private static void ClearPositionCurveRecursively(Transform node, string nodename, AnimationClip anim)
	{
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.transform.GetChild(i);
			// Only children whose name contains "Robot" are descended into. Their paths are built
			// relative to the root with "/" separators, the form curve paths use.
			if (child.name.Contains("Robot"))
			{
				if (nodename.Length > 0)
					ClearPositionCurveRecursively(child, nodename+"/"+child.name, anim);
				else
					ClearPositionCurveRecursively(child, child.name, anim);
			}
		}
		// Runs after the children, so local position curves are removed bottom up; passing null to
		// SetCurve removes the curve. A node whose path is exactly "Robot" keeps its curve.
		if (nodename != "Robot")
			anim.SetCurve(nodename, typeof(Transform), "m_LocalPosition", null);
	}
	
	private static Transform FindTransformRec(Transform parent, string name)
	{
		if (parent.name == name)
			return parent;
		
		int count = parent.childCount;
		int p_index = 0;
		Transform trans = null;
		
		for (; p_index < count; p_index++)
		{
			trans = FindTransformRec(parent.GetChild(p_index), name);
			// Stops at the first descendant that matches.
			if (trans != null)
				break;
		}
		return trans;
	}
}

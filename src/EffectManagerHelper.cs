/*
 * Finds a transform by name with a depth-first search of a hierarchy. It returns the start itself
 * when its name matches or the name is "_root", and null when nothing matches.
 */
using UnityEngine;

public static class EffectManagerHelper {

	public static Transform getBone(Transform currentTransform, string name){
		if(currentTransform.name==name){
			return currentTransform;
		}
		if(name=="_root"){
			return currentTransform;
		}
		for (int i = 0; i < currentTransform.childCount; i++){
			Transform childTransform = getBone(currentTransform.GetChild(i), name);
			if (childTransform != null){
				return childTransform;
			}
		}
		return null;
	}
}

/*
 * Builds a list of effect definitions from an XML text asset and returns them by name. Awake
 * disables the component when the detail level is off, but still parses the database. Each effect
 * element yields a name, three prefabs loaded from Resources at three detail levels, a bone name
 * and an attach flag. The prefab matching the chosen level is copied into assetBundleReference,
 * and getEffect searches the list linearly.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour {
	
	public List<EffectType> effectTypes = new List<EffectType>();
    public List<string> actorsSetup = new List<string>();
	public TextMesh txt;
	public TextAsset EffectDatabase;
	public LODLevel LODlevel;
    public int effectBundleVersion = 5;
    public bool loaded = false;
	private string AssetBundle0URL = "http://www.effects-host.example/Unity/Database/EffectsLOD0.unity3d";
	private string AssetBundle1URL = "http://www.effects-host.example/Unity/Database/EffectsLOD1.unity3d";
	private string AssetBundle2URL = "http://www.effects-host.example/Unity/Database/EffectsLOD2.unity3d";
	
	public enum LODLevel {off,low,mid,high};
	
	private void Awake(){
        if(LODlevel == LODLevel.off) { this.enabled =false; }
        loadEffects();
    }

	public void loadEffects(){
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// With no resolver, the parser does not fetch external resources named in the document.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(EffectDatabase.text);
		XmlNodeList TypeList = xmlDoc.GetElementsByTagName("effect");

		effectTypes.Clear();

		// Children are read by position, not by tag, so each effect element needs at least six
		// child nodes in this order: name, three prefab paths, bone, attach. With fewer, Item
		// returns null and the InnerText access throws.
		for (int i = 0; i < TypeList.Count; i++)
		{
			EffectType target = new EffectType();

			target.effectName = TypeList.Item(i).ChildNodes.Item(0).InnerText.Trim();

            target.reference_LOD0 = Resources.Load<GameObject>(cleanUpString(TypeList.Item(i).ChildNodes.Item(1).InnerText.Trim()));
            target.reference_LOD1 = Resources.Load<GameObject>(cleanUpString(TypeList.Item(i).ChildNodes.Item(2).InnerText.Trim()));
            target.reference_LOD2 = Resources.Load<GameObject>(cleanUpString(TypeList.Item(i).ChildNodes.Item(3).InnerText.Trim()));

            // With LODlevel off no case matches, and assetBundleReference stays null.
            switch (LODlevel)
            {
                case LODLevel.high:
                    target.assetBundleReference = target.reference_LOD0;
                    break;
                case LODLevel.mid:
                    target.assetBundleReference = target.reference_LOD1;
                    break;
                case LODLevel.low:
                    target.assetBundleReference = target.reference_LOD2;
                    break;
            }
			target.boneReference = TypeList.Item(i).ChildNodes.Item(4).InnerText.Trim();
			// bool.Parse accepts only true or false, in any case; any other text throws.
			target.attach = bool.Parse(TypeList.Item(i).ChildNodes.Item(5).InnerText.Trim());

			effectTypes.Add(target);
		}
	}
	/// <summary>
	/// Strips a fixed 17-character prefix and 7-character suffix; a 30-character input leaves its
	/// middle 6 characters. Inputs shorter than 24 characters make Remove throw.
	/// </summary>
	private string cleanUpString(string s){
		string output;
		output = s.Remove(0,17);
		output = output.Remove(output.Length-7,7);
		return output;
	}
	/// <summary>
	/// Returns the first match, so a repeated name hides later entries; returns null when nothing
	/// matches.
	/// </summary>
	public EffectType getEffect(string effectName){ // gets effectType
		for (int i = 0; i < effectTypes.Count; i++){
			if (effectTypes[i].effectName == effectName){
				return effectTypes[i];
			}
		}
		return null;
	}
}

[System.Serializable]
public class EffectType {
	
	public string effectName;
	public GameObject reference_LOD0;
    public GameObject reference_LOD1;
    public GameObject reference_LOD2;
    /// <summary>
    /// Holds one of the three prefabs, chosen by the detail level during loading.
    /// </summary>
    public GameObject assetBundleReference;
	public string boneReference;
	public bool attach;
}

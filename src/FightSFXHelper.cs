/*
 * Builds a shared lookup of fight sound clips for every robot in both squads. Start clears the
 * static dictionary and collects each distinct robot name, opponent squad first, then player
 * squad. It reads one text file per name; each line maps a key to a clip name, stored under the
 * robot name followed by that key. A clip named on several lines, even across robots, is loaded
 * once and shared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Blue.Core;

public class FightSFXHelper : TorriMexBehaviour
{
	public static Dictionary<string, AudioClip> roboFightSfxDict = new Dictionary<string, AudioClip>();

	protected override void Awake()
    {
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();

		roboFightSfxDict.Clear();
		List<string> roboNameList = new List<string>();
		string roboName;
		for(int i=0;i<Globals.OpponentSquad.Count;i++){
			roboName = Globals.OpponentSquad[i].Name;
			if(!roboNameList.Contains(roboName)){
				roboNameList.Add(roboName);
			}
		}
		for(int i=0;i<Globals.PlayerSquad.Count;i++){
			roboName = Globals.PlayerSquad[i].Name;
			if(!roboNameList.Contains(roboName)){
				roboNameList.Add(roboName);
			}
		}
		ReadRoboFightSfxDataAndMakeList(roboNameList);
	}
	protected override void Update()
	{
		base.Update();
	}

	void ReadRoboFightSfxDataAndMakeList(List<string> roboNamesList){
		Dictionary<string, AudioClip> loadedDictionary = new Dictionary<string, AudioClip>();
		foreach(string roboName in roboNamesList){
			TextAsset textAsset = (TextAsset)Resources.Load("data/sfx/"+roboName);
			// Lines that are empty or start with # are skipped, and a line needs at least two
			// ~-separated fields: key, then clip name.
			var textLines = textAsset.text.Split('\n');
			foreach (var line in textLines)
			{
				if (!String.IsNullOrEmpty(line) && !line.StartsWith("#"))
				{
					var values = line.Split('~');
					if(values.Length>1){
						float clipDelay=0f;
						if(values.Length>2){
							clipDelay = Convert.ToSingle(values[2], System.Globalization.CultureInfo.InvariantCulture);
						}
						// The key field is used untrimmed, so spaces around it become part of the
						// stored key. Robot name plus key must be unique across all files, because
						// Add throws on a repeat.
						if(loadedDictionary.ContainsKey(values[1].Trim())){
							roboFightSfxDict.Add(roboName+values[0], loadedDictionary[values[1].Trim()]);
						}else{
							roboFightSfxDict.Add(roboName+values[0], Resources.Load("sfx/robo_fight_sfx/" + values[1].Trim()) as AudioClip);
							loadedDictionary.Add(values[1].Trim(), Resources.Load("sfx/robo_fight_sfx/" + values[1].Trim()) as AudioClip);
						}
					}
				}
			}
		}
		// After loading, the cache is dropped and unused assets are released; clips still held by
		// the static dictionary stay loaded.
		loadedDictionary.Clear();
		Resources.UnloadUnusedAssets();
		GC.Collect();	
	}

}

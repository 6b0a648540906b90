/*
 * Unity component that, on Awake, fills the static uiSfxDict from data/sfx/ui_sfx, mapping each
 * key to an AudioClip loaded from sfx/ui_sfx, and keeps its GameObject across scene loads when
 * bDontDestroy is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISFXHelper : TorriMexBehaviour
{
	public bool bDontDestroy = true;

	public static Dictionary<string, AudioClip> uiSfxDict = new Dictionary<string, AudioClip>();

	private void Awake()
	{
		base.Awake();
		ReadUISfxDataAndMakeList();
		if (bDontDestroy)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	private void Start()
	{
		base.Start();
	}

	private void Update()
	{
		base.Update();
	}

	private void ReadUISfxDataAndMakeList()
	{
		Dictionary<string, AudioClip> dictionary = new Dictionary<string, AudioClip>();
		TextAsset textAsset = (TextAsset)Resources.Load("data/sfx/ui_sfx");
		string[] array = textAsset.text.Split('\n');
		string[] array2 = array;
		foreach (string text in array2)
		{
			// Lines take the form key~clip~number. Empty lines, lines starting with # and lines
			// without a second field are skipped, and a third field must parse as a float.
			if (!string.IsNullOrEmpty(text) && !text.StartsWith("#"))
			{
				string[] array3 = text.Split('~');
				if (array3.Length <= 1)
				{
					continue;
				}
				float time = 0f;
				if (array3.Length > 2)
				{
					time = Convert.ToSingle(array3[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				}
				// The local cache holds clips by file name, so keys sharing a file reuse one clip;
				// a later duplicate key overwrites the earlier entry in the static dictionary.
				if (dictionary.ContainsKey(array3[1].Trim()))
				{
					uiSfxDict[array3[0].Trim()] = dictionary[array3[1].Trim()];
					continue;
				}
				uiSfxDict[array3[0].Trim()] = Resources.Load("sfx/ui_sfx/" + array3[1].Trim()) as AudioClip;
				dictionary.Add(array3[1].Trim(), Resources.Load("sfx/ui_sfx/" + array3[1].Trim()) as AudioClip);
			}
		}
		dictionary.Clear();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}

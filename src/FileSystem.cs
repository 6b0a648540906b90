/*
 * Holds game data as a key/value list of GameData in one MonoBehaviour that persists across
 * scenes, and uploads it to the cloud as a serialized byte array. SetKey updates or adds an entry
 * and counts the change. AutoSaveToCloud uploads only after ten counted changes, while
 * ManualSaveToCloud uploads whenever the network is up and the user is authenticated. Instance
 * stays null until the first copy's Awake runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class FileSystem : MonoBehaviour 
{
	/// <summary>
	/// Static, so it is shared across copies; Awake on any copy, including a duplicate about to be
	/// destroyed, sets it back to 0.
	/// </summary>
	private static int m_iUpdateDataListCount;
	
	public List<GameData> m_gameDataList = new List<GameData>();

	public List<GameData> GameDataList
	{		
		get
		{
			return m_gameDataList;
		}
		set
		{
			m_gameDataList = value;
		}
	}

	private int m_iMaxCount = 10;

	private static FileSystem m_instance = null;	

	private void Awake()
	{
		m_iUpdateDataListCount = 0;
		
		if(m_instance == null)
		{
			GameObject.DontDestroyOnLoad(this.gameObject);
			m_instance = this;
		}
		else if(m_instance != null)
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{	
	}


	
	void OnGUI () 
	{		
	}	

	public void Init()
	{
	}
	
	public static FileSystem Instance
	{
		get 
		{			
			return m_instance;
		}
	}

	public void SetKey(string key, string value, eValueType valueType)
	{		
		// Lookups scan the list for the first entry with a matching KEY.
		int index = m_gameDataList.FindIndex(a => a.KEY == key);

		if(index != -1)
		{
			// An existing key keeps its original value type; only its value changes.
			m_gameDataList[index].VALUE = value;
		}
		else
		{
			m_gameDataList.Add(new GameData(key, value, valueType));
		}

		m_iUpdateDataListCount++;
	}

	public void AutoSaveToCloud()
	{
		if(Utility.NetworkAvailability)
		{
			if(m_iUpdateDataListCount >= m_iMaxCount)
			{
				// The counter resets before the authentication check, so changes counted while
				// signed out are not carried over.
				m_iUpdateDataListCount = 0;
				if(Prime31.CustomGPManager.Instance.IsUserAuthenticated)
				{
					byte[] byteData = Convertor.ToByteArray(m_gameDataList);
					Prime31.CustomGPManager.Instance.SaveFileToCloud(byteData);		
				}
			}
		}
		else
		{
			// Without network, the session is only flagged as offline; no upload is queued.
			Globals.IsSessionPlayedOffline = true;
		}
	}

	public void ManualSaveToCloud()
	{
		if(Utility.NetworkAvailability)
		{
			if(Prime31.CustomGPManager.Instance.IsUserAuthenticated)
			{
				byte[] byteData = Convertor.ToByteArray(m_gameDataList);
				Prime31.CustomGPManager.Instance.SaveFileToCloud(byteData);			
			}
		}
		else
		{
			Globals.IsSessionPlayedOffline = true;
		}
	}

	public string GetValue(string key)
	{
		int index = m_gameDataList.FindIndex(a => a.KEY == key);

		if(index != -1)
		{
			return m_gameDataList[index].VALUE;
		}

		// Missing keys read as an empty string, just as GetValueType reports TYPE_NONE for them.
		return string.Empty;
	}

	public eValueType GetValueType(string key)
	{
		int index = m_gameDataList.FindIndex(a => a.KEY == key);

		if(index != -1)
		{
			return m_gameDataList[index].VALUE_TYPE;
		}

		return eValueType.TYPE_NONE;
	}

	public bool HasKey(string key)
	{
		int index = m_gameDataList.FindIndex(a => a.KEY == key);
		if(index != -1)
		{
			return true;
		}

		return false;
	}

	public void Delete(string key)
	{
		int index = m_gameDataList.FindIndex(a => a.KEY == key);

		if(index != -1)
		{
			m_gameDataList.RemoveAt(index);
		}
	}

}

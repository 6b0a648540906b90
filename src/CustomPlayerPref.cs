using UnityEngine;

public class CustomPlayerPref
{
	public static int GetInt ( string key, int defaultVal = 0)
	{
		int result = defaultVal;
		// Always get value from playerpref
		result = PlayerPrefs.GetInt(key, defaultVal);

		// File system not exists, return value from playerpref
		if(FileSystem.Instance == null) {
			return result;
		}
		
		// Daca nu exista cheia in file system o setam valoare din playerpref
		string value = FileSystem.Instance.GetValue(key);	// p31-file-utility
		if( string.IsNullOrEmpty( value ) ) {
			
			// Set key to file system
			FileSystem.Instance.SetKey(key, result.ToString(), eValueType.TYPE_INT);
			return result;
		}
		
		if( !PlayerPrefs.HasKey(key) ) {
			PlayerPrefs.SetInt(key, int.Parse(value));
		}
		return int.Parse(value);
	}
	
	
	public static float GetFloat ( string key, float defaultVal)
	{
		float result = defaultVal;
		// Always get value from playerpref
		result = PlayerPrefs.GetFloat(key, defaultVal);
		
		// File system not exists, return value from playerpref
		if(FileSystem.Instance == null) {
			return result;
		}
		
		// Daca nu exista cheia in file system o setam valoare din playerpref
		string value = FileSystem.Instance.GetValue(key);	// p31-file-utility
		if( string.IsNullOrEmpty( value ) ) {
			
			// Set key to file system
			FileSystem.Instance.SetKey(key, result.ToString(), eValueType.TYPE_FLOAT);
			return result;
		}
		
		if( !PlayerPrefs.HasKey(key) ) {
			PlayerPrefs.SetFloat(key, float.Parse(value));
		}
		return float.Parse(value);
	}
	
	
	public static string GetString ( string key, string defaultVal)
	{
		string result = defaultVal;
		
		// Always get value from playerpref
		result = PlayerPrefs.GetString(key, defaultVal);

		// File system not exists, return value from playerpref
		if(FileSystem.Instance == null) {
			return result;
		}
		
		// Daca nu exista cheia in file system o setam valoare din playerpref
		string value = FileSystem.Instance.GetValue(key);	// p31-file-utility

		if( string.IsNullOrEmpty( value ) ) {
			
			// Set key to file system
			FileSystem.Instance.SetKey(key, result, eValueType.TYPE_STRING);
			return result;
		}
		
		if( !PlayerPrefs.HasKey(key) ) {
			PlayerPrefs.SetString(key, value);
		}
		return value;
	}
	
	
	public static void SetInt ( string key, int value)
	{
		PlayerPrefs.SetInt(key, value);

		if(FileSystem.Instance == null) {
			return;
		}
		FileSystem.Instance.SetKey(key, value.ToString(), eValueType.TYPE_INT);
	}
	
	
	public static void SetFloat ( string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);

		if(FileSystem.Instance == null) {
			return;
		}
		FileSystem.Instance.SetKey(key, value.ToString(), eValueType.TYPE_FLOAT);
	}
	
	public static void SetString ( string key, string value)
	{
		PlayerPrefs.SetString(key, value);

		if(FileSystem.Instance == null) {
			return;
		}
		FileSystem.Instance.SetKey(key, value, eValueType.TYPE_STRING);
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();

		Prime31.P31Prefs.removeAll();
		if(FileSystem.Instance == null) {
			return;
		}
		FileSystem.Instance.Init();
	}

	public static void DeleteKey(string key)
	{
		if( PlayerPrefs.HasKey( key ) )
			PlayerPrefs.DeleteKey( key );

		// Delete key from file system
		if(FileSystem.Instance == null) {
			return;
		}
		FileSystem.Instance.Delete(key);
	}

	public static bool HasKey(string key)
	{
		bool hasKey = false;
		hasKey = PlayerPrefs.HasKey(key);

		if(FileSystem.Instance == null) {
			return hasKey;
		}
		
		bool checkFileKey = FileSystem.Instance.HasKey(key);
		if(!checkFileKey) {
			return hasKey;
		}
		
		return checkFileKey;
	}
}

/*
 * Defines one saved setting as a key, its value held as text, and a tag saying whether to read it
 * as int, float or string.
 */
using UnityEngine;

public enum eValueType{
    TYPE_INT,
    TYPE_FLOAT,
    TYPE_STRING,
    TYPE_NONE

}

/// <summary>
/// BinaryFormatter stores these fields by name and the enum by its number, so renaming fields or
/// reordering enum members breaks reading existing snapshots.
/// </summary>
[System.Serializable]
public class GameData 
{
    [SerializeField] private string m_key;
    [SerializeField] private string m_value;
    [SerializeField] private eValueType m_valueType;

    public GameData(string key, string value, eValueType valueType)
    {
        m_key = key;
        m_value = value;
        m_valueType = valueType;
    }

    public string KEY {
        get {
            return m_key;
        }
    }

    public string VALUE {
        get {
            return m_value;
        }
        set {
            m_value = value;
        }
    }

    public eValueType VALUE_TYPE {
        get {
            return m_valueType;
        }
        set {
            m_valueType = value;
        }
    }
}

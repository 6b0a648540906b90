/*
 * Converts saved game data to bytes and back with BinaryFormatter, and strings to and from raw
 * UTF-16 bytes. Reading goes through a binder that accepts only the saved-data list, its entries,
 * their array and the value-type enum.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class  Convertor
{
    //object to binary
    public static byte[] ToByteArray(object source)
    {
        // A null source gives null, not an empty array.
        if (source == null)
            return null;
        var bf = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            bf.Serialize(ms, source);
            return ms.ToArray();
        }
    }

    //binary to object
    public static object ByteArrayToObject(byte[] bytes)
    {
        using (var memStream = new MemoryStream())
        {
            var binForm = new BinaryFormatter();
            binForm.Binder = new GameDataBinder();
            memStream.Write(bytes, 0, bytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            var obj = binForm.Deserialize(memStream);
            return obj;
        }
    }

    //only allows the saved game data types to be read back
    private sealed class GameDataBinder : SerializationBinder
    {
        /// <summary>
        /// A List&lt;GameData&gt; is written together with its internal GameData[] store, so the
        /// array type must be allowed too. Any other type, or a name that does not resolve, makes
        /// Deserialize throw SerializationException.
        /// </summary>
        static readonly Type[] allowedTypes = { typeof(List<GameData>), typeof(GameData), typeof(GameData[]), typeof(eValueType) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || Array.IndexOf(allowedTypes, type) < 0)
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }
    }

	//byte to string
	public static string ConvertByteArrayToString(byte[] data)
	{
		string s = string.Empty;
		char[] chars = new char[data.Length / sizeof(char)];
		System.Buffer.BlockCopy(data, 0, chars, 0, data.Length);
		s = new string(chars);	
		return s;
	}
	//string tobyte
	public static byte[] ConvertStringToByteArray(string textString)
	{
		// Each char becomes two bytes in platform byte order, so "ab" gives 4 bytes.
		// ConvertByteArrayToString reverses this.
		byte[] data = new byte[textString.Length * sizeof(char)];
		System.Buffer.BlockCopy(textString.ToCharArray(), 0, data, 0, data.Length);
		return data;
	}
}

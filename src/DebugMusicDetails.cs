/*
 * Holds static debug text that any class can read or set.
 */
using UnityEngine;

public class DebugMusicDetails : MonoBehaviour {

    static string str = " ";

    public static string append_str = " ";


}

/*
 * Loading screen that frees unused assets and runs garbage collection before it loads the scene
 * named in NextLevel, using the _ld variant on LD devices.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

public class LoadLevel : MenuBaseScreen
{
    /// <summary>
    /// Must be set before this scene loads, because LoadNewLevel reads it.
    /// </summary>
    public static string NextLevel;
      
    void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        base.Start();

        AsyncOperation ao = Resources.UnloadUnusedAssets(); 

        // Waiting for the unload to finish means the collection and the scene load start only
        // after unused assets are released.
        yield return ao;

        GC.Collect();

        Invoke("LoadNewLevel", 0.0f);

        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
    void LoadNewLevel()
    {
        string nextlevel = NextLevel;
        // The suffix is added only once: "Arena" becomes "Arena_ld", and a name that already
        // contains "_ld" is kept as it is.
        if(Globals.IsLDDevice && !nextlevel.Contains("_ld"))
        {
            nextlevel += "_ld";
        }
        Application.LoadLevel(nextlevel);
    }
}

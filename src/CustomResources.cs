/*
 * Loads a Unity asset from one of two sources, chosen by the static UseAssetsBundle flag: a given
 * AssetBundle, or the Resources folder. The overloads differ only in two ways: whether the caller
 * passes the asset name apart from its folder, and whether a type filter is given. In bundle mode
 * only the bare asset name is used. When no bundle is present the call returns null and does not
 * fall back to Resources.
 */
using UnityEngine;

public class CustomResources
{
    /// <summary>
    /// Shared by every caller, so changing it switches the source for all later loads.
    /// </summary>
    public static bool UseAssetsBundle = false;

    public static Object Load(string assetName, string path, System.Type type, AssetBundle ab)
    {
        if (UseAssetsBundle)
        {
            if (ab)
                return ab.LoadAsset(assetName, type);

            // Callers that cast and use the result must handle this null, because bundle mode
            // never tries Resources.
            return null;       
        }
        else
        {
            // Plain concatenation with no separator, so the folder must end with '/': "robots/" +
            // "A" gives "robots/A".
            path = path + assetName;
            return Resources.Load(path, type);
        }
    }

    public static Object Load(string path, System.Type type, AssetBundle ab)
    {
        if (UseAssetsBundle)
        {
            if (ab)
            {
                // Keeps only the text after the last '/', e.g. "robots/A/animation/A@stance"
                // becomes "A@stance". With no '/', LastIndexOf gives -1 and the whole string is
                // kept.
                path = path.Substring(path.LastIndexOf('/') + 1);
                return ab.LoadAsset(path, type);
            }

            return null;
        }
        else
        {
            return Resources.Load(path, type);
        }
    }

    public static Object Load(string assetName, string path, AssetBundle ab)
    {
        if (UseAssetsBundle)
        {
            if (ab)
                return ab.LoadAsset(assetName);

            return null;
        }
        else
        {
            path = path + assetName;
            return Resources.Load(path);
        }
    }

    public static Object Load(string path, AssetBundle ab)
    {
        if (UseAssetsBundle)
        {
            if (ab)
            {
                path = path.Substring(path.LastIndexOf('/') + 1);
                return ab.LoadAsset(path);
            }

            return null;
        }
        else
        {
            return Resources.Load(path);
        }
    }
}

// Stand-in for the Unity engine: Resources, assets by path under the Resources folder (text files; blank art)
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_root;
        static readonly Dictionary<string, List<Object>> s_loaded = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml" };

        // The asset kinds Unity gives these files.
        static readonly Dictionary<string, Type> AssetExtensions = new Dictionary<string, Type>
        {
            { ".png", typeof(Texture2D) }, { ".jpg", typeof(Texture2D) }, { ".jpeg", typeof(Texture2D) }, { ".tga", typeof(Texture2D) },
            { ".psd", typeof(Texture2D) }, { ".mat", typeof(Material) }, { ".wav", typeof(AudioClip) }, { ".mp3", typeof(AudioClip) },
            { ".ogg", typeof(AudioClip) }, { ".anim", typeof(AnimationClip) }, { ".guiskin", typeof(GUISkin) }, { ".prefab", typeof(GameObject) }
        };

        // The build copies Resources/ next to the program; otherwise the nearest Resources/ up from the current folder.
        static string Root
        {
            get
            {
                if (s_root != null) return s_root;
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
                for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(dir) && d != null; d = d.Parent)
                    dir = Path.Combine(d.FullName, "Resources");
                s_root = dir;
                return s_root;
            }
        }

        static string FindFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            List<string> files = new List<string>(Directory.GetFiles(dir, name + ".*",
                new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }));
            files.Sort(StringComparer.Ordinal);
            return files.Find(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        // A level load unloads the assets, as Unity's does with those no object holds (clips come back without events).
        internal static void UnloadAll() { s_loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // The same instance for the same path. A text file is a TextAsset; a path with no file gives null for
        // a TextAsset and a blank placeholder otherwise (untyped: a blank prefab); a file's extension gives the kind.
        public static Object Load(string path, Type type)
        {
            List<Object> loaded;
            if (!s_loaded.TryGetValue(path, out loaded)) s_loaded[path] = loaded = new List<Object>();
            foreach (Object o in loaded)
            {
                Object match = Match(o, type);
                if (match != null) return match;
            }
            Object made = Make(path, type);
            if (made == null) return null;
            made.name = Path.GetFileName(path);
            if (made is AnimationClip) made.name = made.name.Substring(made.name.IndexOf('@') + 1);
            if (made is GameObject && Engine.SceneContent != null) Engine.SceneContent(((GameObject)made).transform);
            loaded.Add(made);
            return Match(made, type);
        }

        static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            GameObject prefab = asset as GameObject;
            if (prefab != null && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            return null;
        }

        static Object Make(string path, Type type)
        {
            string file = FindFile(path);
            string ext = file == null ? null : Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".json" && !typeof(TextAsset).IsAssignableFrom(type))
            {
                // A data asset: the asked type, or the one its "m_Script" names, read from the JSON.
                string json = File.ReadAllText(file);
                Type scriptType = type;
                if (type == typeof(Object))
                {
                    JToken script = JObject.Parse(json)["m_Script"];
                    scriptType = script == null ? null : FindType((string)script);
                }
                if (scriptType != null && Engine.CanCreate(scriptType))
                {
                    Object asset = (Object)Activator.CreateInstance(scriptType, true);
                    JsonConvert.PopulateObject(json, asset);
                    return asset;
                }
            }
            if (ext != null && Array.IndexOf(TextExtensions, ext) >= 0)
            {
                if (!type.IsAssignableFrom(typeof(TextAsset))) return Blank(type);
                TextAsset text = new TextAsset();
                text.m_text = File.ReadAllText(file);
                return text;
            }
            if (type == typeof(TextAsset)) return null;
            Type kind = type;
            if (type == typeof(Object)) kind = ext != null && AssetExtensions.ContainsKey(ext) ? AssetExtensions[ext] : typeof(GameObject);
            return Blank(kind);
        }

        // A placeholder prefab for GameObject and component types; a blank instance of other asset types.
        static Object Blank(Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject();
                prefab.IsPlaceholder = true;
                Engine.MakeAsset(prefab);
                return prefab;
            }
            return Engine.CanCreate(type) ? (Object)Activator.CreateInstance(type, true) : null;
        }

        static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_isDone = true }; }
    }
}

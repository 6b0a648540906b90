// Stand-in for the Unity engine: finding objects, blank placeholders for missing scene content, Instantiate
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        static int s_building, s_fillDepth;

        internal static Transform NewPlaceholder(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.IsPlaceholder = true;
            if (parent != null)
            {
                if (parent.m_gameObject.m_isAsset) MakeAsset(go);
                go.layer = parent.m_gameObject.layer;
                go.transform.SetParent(parent, false);
            }
            return go.transform;
        }

        static Transform FindChildNamed(Transform t, string name, bool activeOnly)
        {
            foreach (Transform c in t.m_children)
                if (c.m_gameObject.name == name && (!activeOnly || c.m_gameObject.m_activeSelf)) return c;
            return null;
        }

        static Transform FindPath(Transform t, string[] parts, int start, bool activeOnly)
        {
            for (int i = start; i < parts.Length && t != null; i++) t = FindChildNamed(t, parts[i], activeOnly);
            return t;
        }

        internal static Transform FindOrMakePath(Transform from, string path)
        {
            Transform t = from;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform child = FindChildNamed(t, part, false);
                if (child == null && NotInScene.Contains(part)) return null;
                t = child ?? NewPlaceholder(part, t);
            }
            return t;
        }

        // GameObject.Find: active objects only. A name that an inactive object holds gives null, as in Unity;
        // a name no object holds gives a blank placeholder there.
        // Names that the host's scene doesn't hold and that the scripts test for null: Find answers null for them.
        public static readonly HashSet<string> NotInScene = new HashSet<string>();

        internal static GameObject FindGameObject(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            List<GameObject> all = LiveObjects();
            foreach (GameObject go in all)
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.m_parent != null)) continue;
                Transform found = FindPath(go.transform, parts, 1, true);
                if (found != null) return found.m_gameObject;
            }
            Transform start = null;
            foreach (GameObject go in all)
            {
                if (go.name != parts[0]) continue;
                if (FindPath(go.transform, parts, 1, false) != null) return null;
                if (start == null && go.activeInHierarchy) start = go.transform;
            }
            if (start == null && NotInScene.Contains(parts[0])) return null;
            if (start == null) start = NewPlaceholder(parts[0], null);
            return FindOrMakePath(start, string.Join("/", parts, 1, parts.Length - 1)).m_gameObject;
        }

        // Instantiate: clones the whole object with its children and the serialized fields of its components;
        // references into the cloned hierarchy point at the clones. Awake/OnEnable run on the active clones.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).m_gameObject;
            if (source == null)
            {
                Object asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            s_building++;
            try
            {
                copy = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            finally { s_building--; }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            if (copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.IsPlaceholder = source.IsPlaceholder;
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = go;
                if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
                go.m_components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.m_children) CopyTree(child.m_gameObject, go.transform, map);
            return go;
        }

        // Fields Unity serializes: public or [SerializeField], not [NonSerialized], not readonly, of a serializable type.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && Serializable(f.FieldType)) yield return f;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool PlainClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainClass(t);
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (value == null || value is string || value.GetType().IsValueType) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth));
                return list;
            }
            if (depth >= 7) return null;
            object n = RuntimeHelpers.GetUninitializedObject(value.GetType());
            CopyFields(value, n, value.GetType(), map, depth + 1);
            return n;
        }

        // The host's values and children that only a scene or prefab holds, for each component that gets filled in.
        public static Action<Component> SceneContent;

        // The host builds a scene's objects inside this: Awake and OnEnable wait until every object of it is there.
        public static void BuildScene(Action build)
        {
            List<GameObject> before = Roots;
            s_building++;
            try { build(); }
            finally { s_building--; }
            foreach (GameObject root in Roots)
                if (!before.Contains(root) && root.activeInHierarchy) Activate(root);
        }

        // What Unity's deserializer leaves in a scene object's fields: its null serialized fields get placeholders
        // (a child placeholder object named after the field for GameObject, engine and kit components, a blank asset
        // otherwise; fields of a game script's type stay null), null strings become "", null arrays and lists empty, null
        // plain serializable classes a new instance.
        public static void FillSerializedFields(Component component)
        {
            FillFields(component, component.GetType(), component.transform);
            if (SceneContent != null) SceneContent(component);
        }

        static void FillFields(object target, Type type, Transform owner)
        {
            s_fillDepth++;
            try
            {
                foreach (FieldInfo f in SerializedFields(type))
                    if (f.GetValue(target) == null)
                    {
                        object blank = Blank(f.FieldType, f.Name, owner);
                        if (blank != null) f.SetValue(target, blank);
                    }
            }
            finally { s_fillDepth--; }
        }

        static object Blank(Type t, string name, Transform owner)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // Only engine and kit types: a field of a game script's type is a link the scene would set, or null.
                if (s_fillDepth > 3 || (t.Namespace != typeof(GameObject).Namespace && !t.IsDefined(typeof(KitComponent), true))) return null;
                // A component the object itself carries (say, one its [RequireComponent] asks for) is the one linked.
                Component own = t == typeof(Transform) ? null : owner.m_gameObject.m_components.Find(t.IsInstanceOfType);
                if (own != null) return own;
                Transform child = NewPlaceholder(name, owner);
                if (t == typeof(GameObject)) return child.m_gameObject;
                return child.m_gameObject.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (!CanCreate(t)) return null;
                Object asset = (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                return asset;
            }
            if (PlainClass(t) && s_fillDepth <= 3 && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                FillFields(n, t, owner);
                return n;
            }
            return null;
        }
    }
}

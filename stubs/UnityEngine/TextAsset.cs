// Stand-in for the Unity engine: TextAsset, a text file from Resources
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string m_text = "";

        public string text { get { return m_text; } }

        public override string ToString() { return m_text; }
    }
}

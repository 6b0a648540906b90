// Stand-in for the Unity engine: Coroutine, a running StartCoroutine
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal object m_wait;
        internal int m_frame;
        internal float m_until;
        internal bool m_done;
    }
}

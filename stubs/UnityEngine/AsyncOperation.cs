// Stand-in for the Unity engine: AsyncOperation, a scene load or unload that coroutines can wait on
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;

        public bool isDone { get { return m_isDone; } }
    }
}

// Stand-in for the Unity engine: WaitForEndOfFrame, a coroutine wait until the frame's end
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}

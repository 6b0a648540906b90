// Stand-in for the Unity engine: marks an outside kit's component (not a game script), which placeholders fill in like an engine type
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class KitComponent : Attribute
    {
    }
}

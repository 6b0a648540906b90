// Stand-in for the Unity engine: AddComponentMenu, an editor menu path (no effect in the player)
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

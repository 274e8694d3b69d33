using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Layout of a chest type (from its bundle): where each chest part image sits.
    /// </summary>
    public class ChestConfig : ScriptableObject
    {
        public Vector2[] ItemPositions;
    }
}

using System.Collections.Generic;

/// <summary>
/// A action frame instance.
/// </summary>
namespace DragonBones
{
    internal class ActionFrame
    {
        public int frameStart;
        /// <summary>
        /// Readonly fixes only the reference; entries are added in place.
        /// </summary>
        public readonly List<int> actions = new List<int>();
    }
}

// Stand-in for the Spine runtime's UI renderer (Spine.Unity.SkeletonGraphic): it keeps the
// animation settings the scripts give it; nothing is animated or drawn.
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : Graphic
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1;

        /// <summary>Rebuilds the skeleton and starts the starting animation; here there is nothing to rebuild.</summary>
        public void Initialize(bool overwrite) { }
    }
}

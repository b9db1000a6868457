// Stand-in for the Spine runtime's SkeletonAnimation (the Spine renderer, outside code): it keeps
// the name of the animation that is set; nothing is drawn or played.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>The animation that loops on the skeleton.</summary>
        public string AnimationName { get; set; }
    }

    /// <summary>Marks a string field as the name of one of the skeleton's animations (an inspector picker).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }
}

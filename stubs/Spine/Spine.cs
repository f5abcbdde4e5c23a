// Stand-in for the Spine runtime: an animation finishes at once, so setting or queueing one leaves nothing to wait for.
using UnityEngine;

namespace Spine {
    public class AnimationState {
        public void SetAnimation (int trackIndex, string animationName, bool loop) { }
        public void AddAnimation (int trackIndex, string animationName, bool loop, float delay) { }
    }
}

namespace Spine.Unity {
    public class SkeletonGraphic : MonoBehaviour {
        Spine.AnimationState state;
        public Spine.AnimationState AnimationState { get { return state ??= new Spine.AnimationState(); } }
    }

    public class SkeletonAnimation : MonoBehaviour {
        Spine.AnimationState state;
        public Spine.AnimationState AnimationState { get { return state ??= new Spine.AnimationState(); } }
    }
}

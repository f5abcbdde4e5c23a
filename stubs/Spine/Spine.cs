// Stand-in for the Spine runtime: an animation finishes at once, so the last one set or queued on a track is the current one.
using System.Collections.Generic;
using UnityEngine;

namespace Spine {
    public class TrackEntry {
        readonly string animation;
        public TrackEntry (string animation) { this.animation = animation; }
        public override string ToString () { return animation; }
    }

    public class AnimationState {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent (int trackIndex) { tracks.TryGetValue(trackIndex, out var e); return e; }

        public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
            return tracks[trackIndex] = new TrackEntry(animationName);
        }

        // The current animation has already completed, so the queued one starts now.
        public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay) {
            return SetAnimation(trackIndex, animationName, loop);
        }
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

namespace Spine.Unity.Examples { internal static class UsedByImportOnly { } }

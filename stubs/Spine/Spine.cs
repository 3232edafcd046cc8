// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components keep their data asset,
// skin, material, color and freeze; AnimationState keeps the animations asked for. Nothing is
// drawn or animated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public string Skin { get; private set; }
        public bool flipX;
        public Skeleton(string skin) { Skin = skin; }
        public void SetSkin(string skinName) { Skin = skinName; }
        /// <summary>
        /// Empty here; Spine puts bones and slots back in the setup pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }
    }

    public class TrackEntry
    {
        public string Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class AnimationState
    {
        public readonly List<TrackEntry> Queue = new List<TrackEntry>();
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Clears all tracks whatever trackIndex is; Spine replaces only that track's queue.
            Queue.Clear();
            return AddAnimation(trackIndex, animationName, loop, 0);
        }
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            // trackIndex and delay are ignored; Spine queues the entry on that track after delay
            // seconds.
            var entry = new TrackEntry { Animation = animationName, Loop = loop };
            Queue.Add(entry);
            return entry;
        }
        public void SetEmptyAnimations(float mixDuration) { Queue.Clear(); }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public Skeleton skeleton;
        public Skeleton Skeleton { get { if (skeleton == null) Initialize(false); return skeleton; } }

        public void Initialize(bool overwrite)
        {
            if (skeleton == null || overwrite) skeleton = new Skeleton(initialSkinName);
        }
        void Awake() { Initialize(false); }
    }

    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public Material material;
        public bool freeze;
        Skeleton skeleton;
        AnimationState state;
        public Skeleton Skeleton { get { if (skeleton == null) Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { if (state == null) Initialize(false); return state; } }

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = new Skeleton(initialSkinName);
            state = new AnimationState();
        }
    }
}

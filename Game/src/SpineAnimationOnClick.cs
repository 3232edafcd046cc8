/*
 * On click, plays the first listed Spine animation once on track 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class SpineAnimationOnClick : MonoBehaviour
{
    [SpineAnimation]
    public List<string> AnimationList;
    SkeletonGraphic animator;
    void Start()
    {
        animator = GetComponent<SkeletonGraphic>();
    }

    public void OnClickPlay()
    {
        animator.AnimationState.SetAnimation(0, AnimationList[0], false);
        // Queues the second entry to loop once the first ends.
        animator.AnimationState.AddAnimation(0, AnimationList[1], true, 0);
    }
}

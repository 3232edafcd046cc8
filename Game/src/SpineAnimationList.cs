using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineAnimationList : MonoBehaviour {

	[SpineAnimation]
	public List<string> AnimationList;
	SkeletonGraphic animator;

	// Use this for initialization
	void OnEnable () {
		animator = GetComponent<SkeletonGraphic>();
		// Needs at least two entries. The first plays once, then the second loops after it
		// finishes.
		animator.AnimationState.SetAnimation(0, AnimationList[0], false);
		animator.AnimationState.AddAnimation(0, AnimationList[1], true, 0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

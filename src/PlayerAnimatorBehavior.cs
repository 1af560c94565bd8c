/*
 * Forwards animator state changes to PlayerControl, which drive the landing sound and the walking
 * flag that the footstep loop reads.
 */
using UnityEngine;

public class PlayerAnimatorBehavior : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (stateInfo.IsName("Land")) {
			animator.GetComponentInParent<PlayerControl>().Land();
		} else if (stateInfo.IsName("Walk")) {
			animator.GetComponentInParent<PlayerControl>().walking = true;
		}
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (stateInfo.IsName("Walk")) {
			animator.GetComponentInParent<PlayerControl>().walking = false;
		}
	}
}

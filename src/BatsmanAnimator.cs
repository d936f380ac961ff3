/*
 * When an animator state named Run exits, tells the same object's Batsman component that all runs
 * are complete.
 */
using UnityEngine;

public class BatsmanAnimator : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if (stateInfo.IsName ("Run")) {
			animator.gameObject.GetComponent<Batsman>().AllRunsComplete();
		}

	}

}

/*
 * Picks a random IdleIndex from 0 to maxIndex minus one whenever the state is entered.
 */
using UnityEngine;

public class SetIdleIndex : StateMachineBehaviour {

	public int maxIndex;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetInteger ("IdleIndex", Random.Range(0,maxIndex));
	}
}

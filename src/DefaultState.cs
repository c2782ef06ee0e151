using UnityEngine;

/// <summary>
/// Animator state hooks: entering animStars notifies the Bridge on the same object, which must be
/// present.
/// </summary>
public class DefaultState : StateMachineBehaviour {

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if(stateInfo.IsName("animStars")){
			animator.gameObject.GetComponent<Bridge>().OnEnterStarsState();
		}
	}
	
	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if(stateInfo.IsName("animBirdFly")){
			// The movement is applied per frame, not scaled by time, so speed follows frame rate.
			animator.gameObject.transform.position += new Vector3(0,0,0.025f);
		}
		else if(stateInfo.IsName("animBirdSlide")){   
			Vector3 v=animator.gameObject.transform.up;  		
			animator.gameObject.transform.position += new Vector3(0,0,-0.005f);
		}
	}
	
	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}
}

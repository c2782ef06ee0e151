using UnityEngine;

/// <summary>
/// Any Animator state with this behaviour starts the scene fade-out as soon as it is entered.
/// </summary>
public class GotoNextScene : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Requires a SceneFadeInOut on the Animator's GameObject, or this throws.
        animator.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}

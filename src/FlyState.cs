using UnityEngine;

public class FlyState : StateMachineBehaviour
{
    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs every frame alongside Fly's own movement. It adds 0.025 to z while flying and
        // subtracts 0.005 while sliding.
        if (stateInfo.IsName("animBirdFly"))
        {
            animator.gameObject.transform.position += new Vector3(0.0f, 0.0f, 0.025f);
        }
        else if (stateInfo.IsName("animBirdSlide"))
        {
            Vector3 forwardVector = animator.gameObject.transform.up;
            animator.gameObject.transform.position += new Vector3(0.0f, 0.0f, -0.005f);
        }
    }
}

/*
 * On start, passes drawState[0] to this object's Animator as its DrawId integer; Update does
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintSceneDrag0 : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[0]);
    }
	
	private void Update()
	{
    }
}

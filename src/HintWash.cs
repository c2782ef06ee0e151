/*
 * On start, logs drawState[4] and passes it to this object's Animator as its DrawId integer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintWash : MonoBehaviour {
    // Use this for initialization
    void Start () {
        Debug.Log(("DrawId" + GlobalObject.Instance.drawState[4].ToString()));
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[4]);
	}
}

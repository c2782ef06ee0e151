/*
 * On start, passes drawState[2] to this object's Animator as its DrawId integer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintTunnel : MonoBehaviour {
    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[2]);
    }
}

/*
 * On start, passes drawState[1] to this object's Animator as its DrawId integer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintRain : MonoBehaviour {
    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[1]);
    }
}

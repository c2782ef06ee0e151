/*
 * On start, passes drawState[3] to this object's Animator as its DrawId integer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintStars : MonoBehaviour {
    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[3]);
    }
}

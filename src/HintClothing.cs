/*
 * On start, passes drawState[5] to this object's Animator as its DrawId integer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintClothing : MonoBehaviour {
    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[5]);
    }
}

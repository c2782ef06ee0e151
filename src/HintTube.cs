/*
 * Starts a coroutine that waits 2 seconds and then loads the game-over scene with the LOSE_TIMEOUT
 * type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintTube : MonoBehaviour {
    // Use this for initialization
    void Start () {
        StartCoroutine(DelayShow());
    }

    private void Update()
    {
    }

    IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(2);
        GlobalObject.Instance.LoadGameOverSceneWithType(GameOverType.LOSE_TIMEOUT);
    }
}

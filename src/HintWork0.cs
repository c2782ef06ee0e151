/*
 * A coroutine waits 2 seconds after start and then loads the game-over scene with the LOSE_TIMEOUT
 * type; Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HintWork0 : MonoBehaviour {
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

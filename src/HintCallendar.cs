/*
 * Waits four seconds of scaled time after starting, then loads the game-over scene as a timeout
 * loss.
 */
using System.Collections;
using UnityEngine;

public class HintCallendar : MonoBehaviour {

    void Start () {
        StartCoroutine(CoShow());
    }
    void OnDestroy () {
    }
    IEnumerator CoShow()
    {
        yield return new WaitForSeconds(4);
        GlobalObject.Instance.LoadGameOverSceneWithType(GameOverType.LOSE_TIMEOUT);
    }
}

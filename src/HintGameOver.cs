/*
 * Shows a close button 3 s after the screen starts; clicking it loads the game-over scene with the
 * GAMEOVER_FAIL_END type.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class HintGameOver : MonoBehaviour
{
    public GameObject btnClosed;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(CoShow());
    }

    void OnDestroy()
    {

    }

    IEnumerator CoShow()
    {
        yield return new WaitForSeconds(3.0f);
        btnClosed.SetActive(true);
    }

    public void OnCloseClicked()
    {
        GlobalObject.Instance.LoadGameOverSceneWithType((int)GlobalObject.GameOverType.GAMEOVER_FAIL_END);
    }
}

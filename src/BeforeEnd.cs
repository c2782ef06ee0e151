/*
 * Fades the background music out over two seconds when the scene starts. It then either marks the
 * game as finished and starts the scene fade, or reports an ending-failure game over, depending on
 * the global completion flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;    // Must include namespace for scene managment.

public class BeforeEnd : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(BGMFadeout());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator BGMFadeout()
    {
        float duration = 2.0f;
        float timeElapsed = 0.0f;

        while (timeElapsed < duration)
        {
            float ratio = timeElapsed / duration;

            // Volume falls linearly from bgmVolume toward zero: at one second of the two elapsed,
            // the ratio is 0.5, so half of bgmVolume is applied; after the loop the music is
            // stopped and the full bgmVolume is set back.
            float v = GlobalObject.Instance.bgmVolume * (1.0f - ratio);
            GlobalObject.Instance.SetBGMVolume(v);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        GlobalObject.Instance.StopBGM();
        GlobalObject.Instance.SetBGMVolume(GlobalObject.Instance.bgmVolume);

        if (GlobalObject.Instance.getIsCompleted() == true)
        {
            GlobalObject.Instance.isTheEnd = true;

            this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
        }
        else
        {
            GlobalObject.Instance.GameOverWithType((int)GlobalObject.GameOverType.GAMEOVER_FAIL_END);
        }
    }
}

/*
 * Fades the object's sprites up from transparent while the game is paused, then resumes and fires
 * OnFadeOutEnd. FadeOut starts one coroutine per SpriteRenderer, plus a master coroutine that
 * zeroes Time.timeScale, waits duration + 1 real seconds and restores it. The per-sprite fades use
 * unscaled time, so they keep running while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FadeToSprite : MonoBehaviour {
    public float duration = 1f;

    [System.Serializable]
    public class TriggerEvent : UnityEvent<FadeToSprite> {}
    /// <summary>
    /// Receives this component when the fade ends.
    /// </summary>
    public TriggerEvent OnFadeOutEnd;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FadeOut()
    {
        // GetComponentsInChildren includes this object's own renderer and, by default, only active
        // children.
        foreach (var sr in gameObject.GetComponentsInChildren<SpriteRenderer>()) {
            StartCoroutine(coFadeOut(sr));
        }
        StartCoroutine(coAllFadeOut());
    }
    IEnumerator coAllFadeOut()
    {
        // Freezes scaled time; with duration 1 the pause lasts 2 real seconds.
        Time.timeScale = 0;

        yield return new WaitForSecondsRealtime(duration+1f);
        
        // Sets the scale to 1, not back to any value it held before.
        Time.timeScale = 1;
        if (null != OnFadeOutEnd)
            OnFadeOutEnd.Invoke(this);
    }
    IEnumerator coFadeOut(SpriteRenderer sr)
    {
        float timeElapsed = 0;
        var originalColor = sr.color;
        // Each sprite starts fully transparent in its own colour and is enabled, so hidden sprites
        // appear too.
        var beginColor = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
        sr.color = beginColor;
        sr.enabled = true;
        while (timeElapsed < duration) {
            float t = timeElapsed / duration;
            sr.color = Color.Lerp(beginColor, originalColor, t);
            // Unscaled delta advances even though timeScale is 0.
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        yield return new WaitForSecondsRealtime(1f);
    }
}

/*
 * Plays a one-time reveal on a sprite: it fades in over half of duration, fades out over one and a
 * half times duration, then deactivates the object. Start makes the sprite transparent first and
 * starts the reveal when startOnAwake is set; otherwise showOnce must be called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Unlock : MonoBehaviour
{
    private bool _showOnce;
    public float delayTime = 0;
    public bool startOnAwake = true;
    public float duration = 1;

    // Use this for initialization
    void Start()
    {
        Color c = gameObject.GetComponent<SpriteRenderer>().color;
        gameObject.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 0);
        if (startOnAwake == true)
        {
            showOnce();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void showOnce()
    {
        // _showOnce makes every later call do nothing, even after the object has been deactivated.
        if (_showOnce == false)
        {
            _showOnce = true;
            StartCoroutine(coShow());
        }
    }

    IEnumerator coShow()
    {
        float timeElapsed = 0f;

        gameObject.SetActive(true);
        Color c0 = gameObject.GetComponent<SpriteRenderer>().color;
        // With duration 1 the sprite reaches full alpha at 0.5 s and fades out over the next 1.5
        // s, 2 s in all; a zero duration skips both loops.
        while (timeElapsed < (duration * 0.5f))
        {
            float x = timeElapsed / (duration * 0.5f);
            gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(new Color(c0.r, c0.g, c0.b, 0), new Color(c0.r, c0.g, c0.b, 1), x);
            timeElapsed += Time.deltaTime;
            yield return false;
        }

        timeElapsed = 0;
        while (timeElapsed < (duration * 1.5f))
        {
            float x = timeElapsed / (duration * 1.5f);
            gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(new Color(c0.r, c0.g, c0.b, 1), new Color(c0.r, c0.g, c0.b, 0), x);
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        gameObject.SetActive(false);
        yield break;
    }
}

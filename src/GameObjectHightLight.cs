/*
 * After a real-time delay, pulses the color of the sprite's material from clear up to white and
 * back down over duration, then sets it to transparent black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectHightLight : MonoBehaviour {

    public float duration = 1.0f;
    public float delayTime = 1.0f;

	// Use this for initialization
	void Start () {
        StartCoroutine(coDelayHightLight());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator coDelayHightLight()
    {
        // hold and flash
        yield return new WaitForSecondsRealtime(delayTime);
        var timeElapsed = 0.0f;
        while (timeElapsed < duration)
        {
            var fraction = timeElapsed / duration;
            // The sine of pi times the fraction rises from 0 to 1 at the halfway point and falls
            // back, so at fraction 0.5 all four channels are 1.
            var alpha = Mathf.Sin(Mathf.PI * fraction);
            this.gameObject.GetComponent<SpriteRenderer>().material.color = new Color(alpha, alpha, alpha, alpha);
            // This uses scaled frame time, unlike the delay, which ignores Time.timeScale.
            timeElapsed += Time.deltaTime;
            yield return false;
        }

        // original texture
        this.gameObject.GetComponent<SpriteRenderer>().material.color = new Color(0, 0, 0, 0);
    }
}

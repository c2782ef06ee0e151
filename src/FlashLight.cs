/*
 * Flashes the color of the SpriteRenderer on the same GameObject. Start makes the sprite
 * transparent and starts coFlash. coFlash waits delayDuration and then repeats a cycle: fade from
 * minColor to maxColor, hold for keepDuration, fade back to minColor, pause for sleepDuration. A
 * loopCount of 0 repeats the cycle for as long as the object lives, and a positive loopCount runs
 * that many cycles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashLight : MonoBehaviour
{
    /// <summary>
    /// Zero means endless, and a negative value runs no cycles because the for loop's test fails at
    /// once.
    /// </summary>
    public int loopCount = 0;
    public float fadeInDuration = 1f;
    public float fadeOutDuration = 1f;
    public Color maxColor = Color.white;
    public Color minColor = Color.clear;
    public float delayDuration = 0;
    public float keepDuration = 0;
    public float sleepDuration = 0;

    // Use this for initialization
    void Start()
    {
        // The sprite stays fully transparent through the initial delay, whatever minColor is.
        this.gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
        StartCoroutine(coFlash());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator coFlash()
    {
        yield return new WaitForSeconds(delayDuration);

        if (loopCount == 0)
        {
            while (true)
            {
                float timeElapsed = 0.0f;
                while (timeElapsed < fadeInDuration)
                {
                    // Time is added before the fraction is computed, so the last frame's fraction
                    // reaches or passes 1 and Color.Lerp clamps it to land exactly on maxColor;
                    // with fadeInDuration 1 and 0.4 s frames the fractions run 0.4, 0.8, 1.2. A
                    // duration of 0 skips the loop entirely.
                    timeElapsed += Time.deltaTime;
                    float fraction = timeElapsed / fadeInDuration;

                    this.gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(minColor, maxColor, fraction);

                    // Yielding a plain value resumes the coroutine on the next frame.
                    yield return false;
                }

                yield return new WaitForSeconds(keepDuration);

                timeElapsed = 0.0f;
                while (timeElapsed < fadeOutDuration)
                {
                    timeElapsed += Time.deltaTime;
                    float fraction = timeElapsed / fadeOutDuration;

                    this.gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(maxColor, minColor, fraction);

                    yield return false;
                }

                yield return new WaitForSeconds(sleepDuration);
                // Adds one more frame after the sleep before the next cycle starts.
                yield return false;
            }
        }
        else
        {
            // Runs the same cycle as the endless branch, loopCount times.
            for (var i = 0; i < loopCount; i++)
            {
                float timeElapsed = 0.0f;
                while (timeElapsed < fadeInDuration)
                {
                    timeElapsed += Time.deltaTime;
                    float fraction = timeElapsed / fadeInDuration;

                    this.gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(minColor, maxColor, fraction);

                    yield return false;
                }

                yield return new WaitForSeconds(keepDuration);

                timeElapsed = 0.0f;
                while (timeElapsed < fadeOutDuration)
                {
                    timeElapsed += Time.deltaTime;
                    float fraction = timeElapsed / fadeOutDuration;

                    this.gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(maxColor, minColor, fraction);

                    yield return false;
                }

                yield return new WaitForSeconds(sleepDuration);
                yield return false;
            }
        }
    }
}

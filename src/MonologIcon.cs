/*
 * Shows the hp from GlobalObject as "X n" on a UI Text, refreshed every frame. FadeOut fades that
 * text and a UI Image to clear. The code matches HPIcon line for line.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class MonologIcon : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        _text.GetComponent<Text>().text = "X " + GlobalObject.Instance.hp.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Reads hp, not monologState, so the number shown is the life count.
        _text.GetComponent<Text>().text = "X " + GlobalObject.Instance.hp.ToString();
    }

    //*************************************
    // General method
    //*************************************
    public void FadeOut(float duration)
    {
        StartCoroutine(coFadeOut(duration));
    }

    IEnumerator coFadeOut(float duration)
    {
        float timeElapsed = 0.0f;

        // The colors are captured when the fade starts, so it fades from the current tint. The
        // final clear assignments cover the last frame, whose fraction stays below 1.
        var originTextColor = _text.GetComponent<Text>().color;
        var originImageColor = _image.GetComponent<Image>().color;
        while (timeElapsed < duration)
        {
            var fraction = timeElapsed / duration;

            _text.GetComponent<Text>().color = Color.Lerp(originTextColor, Color.clear, fraction);
            _image.GetComponent<Image>().color = Color.Lerp(originImageColor, Color.clear, fraction);
            timeElapsed += Time.deltaTime;

            yield return false;
        }

        _text.GetComponent<Text>().color = Color.clear;
        _image.GetComponent<Image>().color = Color.clear;
    }

    /// <summary>
    /// Both references must be assigned in the Inspector, because Start, Update and the fade call
    /// GetComponent on them.
    /// </summary>
    [SerializeField]
    private GameObject _text;

    [SerializeField]
    private GameObject _image;
}

/*
 * Shows the current hp from GlobalObject as "X n" on a UI Text, refreshing it every frame. FadeOut
 * fades that text and a UI Image to clear. Both objects come from serialized fields set in the
 * Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class HPIcon : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        _text.GetComponent<Text>().text = "X " + GlobalObject.Instance.hp.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt each frame, so any change to hp appears on the next frame.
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

        // The starting colors are captured once, so the fade runs from whatever tint the elements
        // had when FadeOut was called. The final assignments make them fully clear, since the last
        // loop frame stops short of 1.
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

    [SerializeField]
    private GameObject _text;
    [SerializeField]
    private GameObject _image;
}

/*
 * Runs the ending screen: it clears the saved progress key and the score, shows the localized end
 * text, asks ComputeScore to compute, and waits for OnScoreComputed. That callback fades the text
 * in, then triggers the Share animation and activates the full-screen button, whose tap sets the
 * GoHome animator flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;    // Must include namespace for scene managment.
using UnityEngine.UI;                 // Need namespace for button script.
using UnityEngine.Events;

public class End : MonoBehaviour
{
    [SerializeField]
    private Text _theEnd;

    public Button screenButton;
    UnityAction screenButtonAction;

    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.DeleteKey("SaveTag");

        GlobalObject.Instance.score = 0;

        _theEnd.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TheEnd");

        gameObject.GetComponent<ComputeScore>().Compute(true);

        screenButtonAction = delegate {
            gameObject.GetComponent<Animator>().SetBool("GoHome", true);
        };
        screenButton.onClick.AddListener(screenButtonAction);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnScoreComputed()
    {
        Debug.Log("OnScoreComputed( ) Called");
        StartCoroutine(coGameOverFadeIn());
    }

    private IEnumerator coGameOverFadeIn()
    {
        // The target is half-transparent black and the lerp starts from fully transparent, so at t
        // = 0.5 the alpha is 0.25.
        Color textColor0 = new Color(0.0f, 0.0f, 0.0f, 0.5f);

        float timeElapsed = 0.0f;
        float duration = 1.0f;

        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;

            _theEnd.color = Color.Lerp(Color.clear, textColor0, t);

            timeElapsed += Time.deltaTime;

            yield return null;
        }


        gameObject.GetComponent<Animator>().SetBool("Share", true);
        // The button is activated here, once the fade has run its full second.
        screenButton.gameObject.SetActive(true);
    }
}

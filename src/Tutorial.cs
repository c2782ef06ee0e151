/*
 * Shows the tutorial text page by page and then starts the game. The localized Tutorial.Text is
 * split on commas, and coShowText shows each piece with fades before loading level 2 through
 * GlobalObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    [SerializeField] private GameObject _centerText;

    private string[] _textArray;

    private void Start()
    {                
        string text = LanguageManager.Instance.GetTextValue("Tutorial.Text");        
        _textArray = text.Split(',');
        ShowText();
    }

    private void OnDestroy()
    {
    }

    private void ShowText()
    {
        StartCoroutine(coShowText());
    }

    /// <summary>
    /// Each piece after the first fades in over 1 s, every piece holds 4 s, and all but the last
    /// fade out over 1 s. Three pieces take 4 + 1 + 1 + 4 + 1 + 1 + 4 = 16 s.
    /// </summary>
    private IEnumerator coShowText()
    {
        for (int i = 0; i < _textArray.Length; i++)
        {
            _centerText.GetComponent<TextMesh>().text = _textArray[i];
            if (i != 0)
            {
                float timeElapsed = 0, duration = 1.0f;
                while (timeElapsed < duration)
                {
                    float fraction = timeElapsed / duration;
                    _centerText.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.black, fraction);

                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
            yield return new WaitForSeconds(4);

            if (i != _textArray.Length - 1)
            {
                float timeElapsed = 0, duration = 1.0f;
                while (timeElapsed < duration)
                {
                    float fraction = timeElapsed / duration;
                    _centerText.GetComponent<TextMesh>().color = Color.Lerp(Color.black, Color.clear, fraction);

                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
        }
        // The level to load is fixed at 2, not derived from the current level.
        GlobalObject.Instance.currentLevelID = 2;
        GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
    }
}

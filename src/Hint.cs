/*
 * Shows a generated hint as a sequence of comma-separated pieces, then moves on to a scene chosen
 * by the current level's name. Start counts the hint in GlobalObject.hintCount, writes the text,
 * splits it and starts showText. showText fades each piece in and out one after another, sets
 * hintHasShown and then loads the follow-up scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Hint : MonoBehaviour {
    [SerializeField]
    private GameObject _text;
    private string[] _textArray;
	// Use this for initialization
	void Start () {
        GlobalObject.Instance.hintCount++;
        _text.GetComponent<TextMesh>().text = GlobalObject.Instance.generateHint();
        // Splits the text already written to the TextMesh; text with no comma yields a single
        // piece.
        _textArray = _text.GetComponent<TextMesh>().text.Split(',');
        StartCoroutine(showText());
    }

    private void Update()
    {

    }

    private IEnumerator showText()
    {
        for (int i = 0; i < _textArray.Length; i ++)
        {
            // The first piece appears at once in the mesh's current color; each later piece fades
            // in from clear to black over 0.25 s.
            _text.GetComponent<TextMesh>().text = _textArray[i];
            if (i != 0)
            {
                float timeElapsed = 0;
                float duration = 0.25f;
                while (timeElapsed < duration)
                {
                    float tl = timeElapsed / duration;
                    _text.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.black, tl);
                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
            // Each piece stays on screen for 2 s.
            yield return new WaitForSeconds(2);
            // The last piece does not fade out, so it stays visible until the next scene loads.
            if (i != _textArray.Length - 1)
            {
                float timeElapsed = 0;
                float duration = 0.25f;
                while (timeElapsed < duration)
                {
                    float tl = timeElapsed / duration;
                    _text.GetComponent<TextMesh>().color = Color.Lerp(Color.black, Color.clear, tl);
                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
        }
        // Set before the scene change so that the rest of the game can see the hint has been
        // shown.
        GlobalObject.Instance.hintHasShown = true;
        // The level name comes from the Name slot of the current level entry and decides the follow-up
        // hint scene.
        string currentLevelName = (string)(GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][(int)GlobalObject.eLevelProperty.Name]);
        if (currentLevelName == "BeforeEnd")
        {
            SceneManager.LoadScene("HintGameOver");
        }
        else if (currentLevelName == "SceneDrag0")
        {
            SceneManager.LoadScene("HintSceneDrag0");
        }
        else if (currentLevelName == "Rain")
        {
            SceneManager.LoadScene("HintRain");
        }
        else if (currentLevelName == "Bicycle2")
        {
            SceneManager.LoadScene("HintTunnel");
        }
        else if (currentLevelName == "Bridge")
        {
            SceneManager.LoadScene("HintStars");
        }
        else if (currentLevelName == "Wash")
        {
            SceneManager.LoadScene("HintWash");
        }
        else if (currentLevelName == "Clothing")
        {
            SceneManager.LoadScene("HintClothing");
        }
        else if (currentLevelName == "Picture")
        {
            // Random.Range with int arguments excludes the upper bound, so index is 0, 1 or 2, and
            // each value leads to one of the three scenes.
            int index = UnityEngine.Random.Range(0, 3);
            if (index == 0)
            {
                SceneManager.LoadScene("HintWork0");
            }
            else if (index == 1)
            {
                SceneManager.LoadScene("HintLetter");
            }
            else
            {
                SceneManager.LoadScene("HintTube");
            }
        }
        else if (currentLevelName == "SceneHands")
        {
            SceneManager.LoadScene("HintHands");
        }
        else if (currentLevelName == "Callendar")
        {
            SceneManager.LoadScene("HintCallendar");
        }
        else if (currentLevelName == "Crane")
        {
            SceneManager.LoadScene("HintCrane");
        }
        else
        {
            // A level name with no match ends the game as a time-out loss.
            GlobalObject.Instance.LoadGameOverSceneWithType(GameOverType.LOSE_TIMEOUT);
        }
    }
}

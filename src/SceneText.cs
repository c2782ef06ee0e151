/*
 * Plays a monologue scene between levels. Start reads the current level's monologue number from
 * GlobalObject. If that monologue's stored state is already non-negative, it goes straight to the
 * next level. Otherwise it looks up the localized text, grants the matching achievement and shows
 * the completion percentage. The text is split on commas, and the showText coroutine shows the
 * pieces one at a time with fades before setting the Animator's FadeOut flag. Update only counts
 * taps and shakes the scene; it never advances the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using SmartLocalization;

public class SceneText : MonoBehaviour
{
    [SerializeField] private GameObject _poetry;
    [SerializeField] private GameObject _completion;
    [SerializeField] private GameObject _timeLeft;
    [SerializeField] private GameObject _canvas;

    /// <summary>
    /// Comma-separated pieces of the localized monologue, filled in Start before showText starts
    /// and read only by that coroutine.
    /// </summary>
    private string[] _textArray;

    private void Start()
    {
        // Blanked first so the prefab's own text does not appear during the 1.5-second delay
        // before showText writes the first piece.
        _poetry.GetComponent<TextMesh>().text = "";
        
        // Element 2 of the current level's entry is the monologue number used for the state check,
        // the text key and the achievement.
        int monologueID = (int)GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][2];
        // monologState reserves three slots per monologue and tests only the first, so monologue 2
        // checks index 6. A value of 0 or more skips the text and the achievement and hands over
        // to SceneFadeInOut; the return stops the rest of Start.
        if (GlobalObject.Instance.monologState[3 * monologueID] >= 0)
        {
            _poetry.SetActive(false);
            gameObject.GetComponent<SceneFadeInOut>().LoadNextLevel();
            return;
        }

        string text = null;
        // Numbers 0 to 8 map to keys Text.Text0 to Text.Text8; any other number falls back to a
        // fixed string that is not looked up.
        switch (monologueID)
        {
            case 0:
                text = LanguageManager.Instance.GetTextValue("Text.Text0");
                break;
            case 1:
                text = LanguageManager.Instance.GetTextValue("Text.Text1");
                break;
            case 2:
                text = LanguageManager.Instance.GetTextValue("Text.Text2");
                break;
            case 3:
                text = LanguageManager.Instance.GetTextValue("Text.Text3");
                break;
            case 4:
                text = LanguageManager.Instance.GetTextValue("Text.Text4");
                break;
            case 5:
                text = LanguageManager.Instance.GetTextValue("Text.Text5");
                break;
            case 6:
                text = LanguageManager.Instance.GetTextValue("Text.Text6");
                break;
            case 7:
                text = LanguageManager.Instance.GetTextValue("Text.Text7");
                break;
            case 8:
                text = LanguageManager.Instance.GetTextValue("Text.Text8");
                break;
            default:
                text = "故事里的秘密";
                break;
        }

        // Numbers outside 0 to 8 keep this initial value, so they still grant the first monologue
        // achievement.
        AchievementType achType = AchievementType.ACH_MONOLOGUE1;
        switch (monologueID)
        {
            case 0:
                achType = AchievementType.ACH_MONOLOGUE1;
                break;
            case 1:
                achType = AchievementType.ACH_MONOLOGUE2;
                break;
            case 2:
                achType = AchievementType.ACH_MONOLOGUE3;
                break;
            case 3:
                achType = AchievementType.ACH_MONOLOGUE4;
                break;
            case 4:
                achType = AchievementType.ACH_MONOLOGUE5;
                break;
            case 5:
                achType = AchievementType.ACH_MONOLOGUE6;
                break;
            case 6:
                achType = AchievementType.ACH_MONOLOGUE7;
                break;
            case 7:
                achType = AchievementType.ACH_MONOLOGUE8;
                break;
            case 8:
                achType = AchievementType.ACH_MONOLOGUE9;
                break;
        }

        // A comma in the translation marks a page break; text with no comma gives a single piece,
        // shown with no fade at all.
        _textArray = text.Split(',');
        StartCoroutine(showText());
        // The achievement is granted at value 100 as soon as display starts, not when the text
        // finishes.
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(achType, 100);
        // getCompletion is scaled by 100 and truncated, so 0.456 shows as 45%.
        _completion.GetComponent<TextMesh>().text = LanguageManager.Instance.GetTextValue("Completion") + " ： " + ((int)(GlobalObject.Instance.getCompletion() * 100)).ToString() + "%";
    }

    private void Update()
    {
        Vector3 touchPos = Vector3.zero;
        bool hasInput = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touchPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
                hasInput = true;
            }
        }
        else if (Input.GetMouseButtonDown(0))              
        {
            touchPos = Input.mousePosition;
            hasInput = true;
        }

        // Taps over UI elements are ignored: touch passes the first finger's id and mouse passes
        // -1. Taps made while a shake is running are dropped.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasInput)
        {
            GameButtons btn = _canvas.GetComponent<GameButtons>();
            // The shared tap counter is incremented before the display is updated, so the first
            // tap shows 1.
            btn.UpdateTap(++GlobalObject.Instance.tap);
            
            GlobalObject.Instance.shake(gameObject);
        }
    }

    /// <summary>
    /// Waits 1.5 s. Each piece after the first fades in over 0.25 s, every piece holds 1 s, and all
    /// but the last fade out over 0.25 s. With three pieces that is 1.5 + 1 + 0.25 + 0.25 + 1 +
    /// 0.25 + 0.25 + 1 = 5.5 s before FadeOut is set.
    /// </summary>
    private IEnumerator showText()
    {
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < _textArray.Length; i++)
        {
            // The first piece keeps whatever color the TextMesh already has, since no fade-in runs
            // for index 0.
            _poetry.GetComponent<TextMesh>().text = _textArray[i];
            if (i != 0)
            {
                float timeElapsed = 0, duration = 0.25f;
                while (timeElapsed < duration)
                {
                    float fraction = timeElapsed / duration;
                    _poetry.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.black, fraction);

                    timeElapsed += Time.deltaTime;
                    // Yielding false waits one frame; Time.deltaTime then advances the fade.
                    yield return false;
                }
            }
            yield return new WaitForSeconds(1);

            if (i != _textArray.Length - 1)
            {
                float duration = 0.25f, timeElapsed = 0;
                while (timeElapsed < duration)
                {
                    float fraction = timeElapsed / duration;
                    _poetry.GetComponent<TextMesh>().color = Color.Lerp(Color.black, Color.clear, fraction);

                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
        }
        // The last piece stays visible, and setting FadeOut leaves the exit to the Animator.
        this.gameObject.GetComponent<Animator>().SetBool("FadeOut", true);
    }
}

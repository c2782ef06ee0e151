/*
 * Drives the in-game HUD: it wires the pause, resume and home buttons, shows a localized tap
 * count, a progress bar and a briefly fading centre text. Pausing freezes Time.timeScale, pauses
 * audio through GlobalObject, blurs the main camera, disables its AudioListener, swaps which
 * buttons show and makes the overlay catch raycasts. Resuming undoes each of these. A static self
 * reference set in Awake gives other scripts access. Once UpdateRestTime receives a non-positive
 * time, the timeout flag stays set and progress updates are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class GameButtons : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake. If several instances exist, the last one to wake is the one referenced.
    /// </summary>
    public static GameButtons self;

    public Button PauseButton;
    public Button ResumeButton;
    public Button HomeButton;

    public int HomeLevel;

    public Text tapText;

    public GameObject progress;
    public GameObject textCenter;

    public GameObject whiteScreen;

    public GameObject borderRight;
    public GameObject borderLeft;

    public GameObject UI;

    //Store difficult images all here for convenience.
    public List<GameObject> difficultyList = new List<GameObject>();

    UnityAction pauseAction;
    UnityAction resumeAction;
    UnityAction homeAction;
    UnityAction replayAction;
    UnityAction scoreUpdateAction;
    UnityAction hintAction;

    /// <summary>
    /// Set by UpdateRestTime and never cleared here, so it stays true for this instance's lifetime.
    /// </summary>
    bool _gameover;
    string[] _textArray;

    void Awake() {
        self = this;
    }

    void Start() {
        int width = Screen.width;

        // Width scales with the screen's aspect ratio. For a 1080x1920 screen it is 1080 * 758 /
        // 1920 ≈ 426.4 units.
        progress.GetComponent<Image>().rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width * (758f / Screen.height));
        whiteScreen.GetComponent<Image>().color = Color.black;
        UpdateTap(GlobalObject.Instance.tap);

        pauseAction = delegate {
            OnGamePaused();
        };
        PauseButton.onClick.AddListener(pauseAction);

        resumeAction = delegate {
            OnGameResumed();
        };
        ResumeButton.onClick.AddListener(resumeAction);

        homeAction = delegate {
            gotoHome();
        };
        HomeButton.onClick.AddListener(homeAction);
        // Scale is reset before hiding, so the bar stays invisible until UpdateProgress first
        // activates it and sets a real scale.
        progress.GetComponent<Image>().rectTransform.localScale = Vector3.one;
        progress.SetActive(false);
    }

    public void PauseSwitch() {
        // Toggles using GlobalObject's shared pause flag rather than local state, so it stays in
        // step with other pause sources.
        if (GlobalObject.Instance.isPaused)
            OnGameResumed();
        else
            OnGamePaused();
    }

    void Update() {
    }

    public void UpdateRestTime(float t) {
        if (t <= 0)
            _gameover = true;
    }

    public void UpdateProgress(float p) {
        if (_gameover)
            return;
        progress.SetActive(true);
        // p becomes the x scale directly. For example, 0.5 shows the bar at half its width.
        progress.GetComponent<Image>().rectTransform.localScale = new Vector3(p, 1, 1);
    }

    public bool isTimeOut() {
        return _gameover;
    }

    public void UpdateTap(int tap) {
        // Produces the localized "Tap" label followed by " : " and the count. For a tap count of 5
        // the text ends in " : 5".
        tapText.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + tap.ToString();
    }

    public void UpdateTextCenterFadeInOut(string str) {
        textCenter.GetComponent<Text>().text = str;
        // Each call starts a separate coroutine on the shared text object.
        StartCoroutine(coTextCenterFadeInOut());
    }

    /// <summary>
    /// Fades the text in over 0.25 s and then out over 0.25 s. It advances by Time.deltaTime, so
    /// while timeScale is 0 the fade does not progress.
    /// </summary>
    IEnumerator coTextCenterFadeInOut() {
        float timeElapsed = 0;
        float duration = 0.25f;

        textCenter.SetActive(true);
        textCenter.GetComponent<Text>().color = Color.clear;

        while (timeElapsed < duration) {
            // Progress through the phase. After 0.1 s, t = 0.4, giving a colour 40% of the way
            // from clear to black.
            float t = timeElapsed / duration;
            textCenter.GetComponent<Text>().color = Color.Lerp(Color.clear, Color.black, t);
            timeElapsed += Time.deltaTime;
            yield return 0;
        }

        timeElapsed = 0;
        while (timeElapsed < duration) {
            float t = timeElapsed / duration;
            textCenter.GetComponent<Text>().color = Color.Lerp(Color.black, Color.clear, t);
            timeElapsed += Time.deltaTime;
            yield return 0;
        }
        // The loops stop before t reaches 1, so this forces the final fully clear colour before
        // hiding the text.
        textCenter.GetComponent<Text>().color = Color.clear;
        textCenter.SetActive(false);
    }

    public void OnGamePaused () {
        GlobalObject.Instance.isPaused = true;
        GlobalObject.Instance.pauseBGM();
        GlobalObject.Instance.pauseEffect();
        // Stops scaled time, including Time.deltaTime-driven animations and physics, until
        // OnGameResumed sets it back to 1.
        Time.timeScale = 0;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurSize = 8f;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurIterations = 2;

        ResumeButton.gameObject.SetActive(true);
        // Silences what the main camera hears, in addition to the explicit BGM and effect pauses.
        Camera.main.GetComponent<AudioListener>().enabled = false;
        // The overlay now blocks clicks to UI behind it while paused. OnGameResumed turns this
        // back off.
        whiteScreen.GetComponent<Image>().raycastTarget = true;
        PauseButton.gameObject.SetActive(false);
        HomeButton.gameObject.SetActive(false);
        GlobalObject.Instance.ShowInterstitialAd(4);
	}

	public void OnGameResumed () {
        GlobalObject.Instance.isPaused = false;
        GlobalObject.Instance.resumeBGM();
        GlobalObject.Instance.resumeEffect();
        Time.timeScale = 1;
        Camera.main.GetComponent<AudioListener>().enabled = true;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurSize = 0f;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurIterations = 1;
        ResumeButton.gameObject.SetActive(false);
        whiteScreen.GetComponent<Image>().raycastTarget = false;
        PauseButton.gameObject.SetActive(true);
        HomeButton.gameObject.SetActive(true);
    }

    public void OnGameOver () {
        // Only the pause button's image is hidden. The button object itself stays active.
        PauseButton.image.enabled = false;
    }

    private void gotoHome() {
        // Leaving through the home button is reported as a timeout loss. timeScale is then
        // restored so later scenes are not left frozen.
        GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
		Time.timeScale = 1;
    }

    public void OnHint() {
    }

    public void ShowDifficult(Difficulty d){
    }
}

/*
 * Runs the first wake-up level and resets run-wide state. Start stops the BGM, resets
 * achievements, sets the score to 0, derives the time limit from Difficulty, and sets up either
 * the tutorial layout or the normal one with an optional intro. Update runs the shared timer and
 * feeds new taps to ProcessTouch. ProcessTouch lets the GlobalObject handlers take a tap first,
 * then checks the tutorial HP bonus in tutorial mode, and finally tests the clock and the light.
 * Hitting the clock silences it and starts background music; hitting the light wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.SceneManagement;

public class SceneGetUp0 : MonoBehaviour {

    [SerializeField]
	private GameObject _clock;
    [SerializeField]
	private GameObject _light;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _arrowClock;
    [SerializeField]
    private GameObject _arrowLamp;
    [SerializeField]
    private GameObject _arrowHP;
	public GameObject _noTutorialhpBonus;
    public GameObject _hpTutorial;
    public GameObject _hpText;
    public GameObject _hpTutorialText;
    public GameObject _tutorialHPBonus;
    public TextMesh textIntroduce;
    private float _timeElapsed;
    private bool _gameover;
    public float gameDuration = 10;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    // Use this for initialization
    void Start () {
		GlobalObject.Instance.StopBGM ();

		GlobalObject.Instance.GetComponent<AchievementManager>().ResetAchievements();

		float value = gameObject.GetComponent<Difficulty> ().GetValue();
		// With the default limits, a difficulty value of 0 gives 240 s, 1 gives 20 s, and 0.5
		// gives 130 s.
		gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
		GlobalObject.Instance.gameDuration = gameDuration;

		GlobalObject.Instance.score = 0;

		// Tutorial mode shows the clock and lamp arrows and swaps the regular HP bonus for the
		// tutorial one. Otherwise the regular bonus is shown and the WaitClock animation starts at
		// once.
		if (GlobalObject.Instance.tutorialOn) {
			_arrowClock.SetActive (true);
			_arrowLamp.SetActive (true);
			_noTutorialhpBonus.SetActive (false);
			_tutorialHPBonus.SetActive (true);
		} else {
			_noTutorialhpBonus.SetActive (true);
			_tutorialHPBonus.SetActive (false);
			gameObject.GetComponent<Animator> ().SetBool ("WaitClock", true);
			if (GlobalObject.Instance.musicOn) {
				string lang = GlobalObject.Instance.getCurrentLanguage ();
				// The intro runs only when music is on and the language is zh-TW or zh-CN.
				if (lang.CompareTo ("zh-TW") == 0 || lang.CompareTo ("zh-CN") == 0) {
					StartCoroutine (coShowIntro ());
				}
			}
		}

        _hpText.GetComponent<Text>().text = " X " + GlobalObject.Instance.hp.ToString();
        // The tutorial text comes from the localization key Tutorial.Text0, but its panel starts
        // hidden until the tutorial bonus is hit.
        _hpTutorialText.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Tutorial.Text0");
        _hpTutorial.SetActive(false);
	}
	
	void OnDestroy () {
	}
	
	// Update is called once per frame
	void Update () {
        _timeElapsed += Time.deltaTime;
		float tl = _timeElapsed / gameDuration;

		_canvas.GetComponent<GameButtons> ().UpdateRestTime (gameDuration - _timeElapsed);

		// Past the limit, the bar and score are held at 0.
		if (tl < 1.0f) {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (1 - tl);
			GlobalObject.Instance.updateScore (gameDuration - _timeElapsed);
		} else {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (0);
			GlobalObject.Instance.updateScore (0);
		}
		// Time-out is decided by GameButtons, not by tl.
		if (!_gameover && _canvas.GetComponent<GameButtons> ().isTimeOut ()) {
			// _gameover keeps the loss to a single firing and blocks it after the light has been
			// hit.
			_gameover = true;
			gameObject.GetComponent<Difficulty> ().Failed ();
			GlobalObject.Instance.GameOverWithType (GameOverType.LOSE_TIMEOUT);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android) {
			if (Input.touchCount > 0) {
				// Only the Began phase of the first touch counts as a tap.
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					Vector3 touchPosition = Input.touches[0].position;
					ProcessTouch (true, touchPosition);
				} else {
					Vector3 touchPosition = new Vector3 (0, 0, 0);
					ProcessTouch (false, touchPosition);
				}
			}
		} else {
			if(Input.GetMouseButtonDown(0)) {
				Vector3 mousePosition = Input.mousePosition;		
				ProcessTouch (true, mousePosition);
			} else {
				Vector3 mousePosition = new Vector3 (0, 0, 0);
				ProcessTouch (false, mousePosition);
			}
		}
	}
    void ProcessTouch(bool clicked, Vector3 position)
    {            
		// Non-taps return at once, so they never reach the tap counter or the shake.
		if (!clicked) {
			return;
		}
        // Taps over UI elements (by finger id, or -1 for the mouse) and taps made during a shake
        // are ignored.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) || GlobalObject.Instance.isShaking) && clicked)
        {
			// Every accepted tap is counted, even one that a handler below takes.
			_canvas.GetComponent<GameButtons> ().UpdateTap (++GlobalObject.Instance.tap);

			// The monolog, HP bonus and secret item handlers run first, in that order, and a
			// handled tap stops here.
			if (GlobalObject.Instance.HandleMonologClick(gameObject, position)) {
				return;
			}
			if (GlobalObject.Instance.HandleHPBonusClick(gameObject, position)) {
				return;
			}
			if (GlobalObject.Instance.HandleSecretItemClick (gameObject, position)) {
				return;
			}
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            if (GlobalObject.Instance.tutorialOn)
            {
                // Hitting the visible tutorial bonus clears hpBonusState[0], plays AddLife, adds
                // one hp, hides the bonus, opens the HP tutorial and sets ShowTutorial. That tap
                // goes no further.
                if (_tutorialHPBonus.activeSelf &&
                    GlobalObject.Object3DHitByTouch(_tutorialHPBonus, position))
                {
                    GlobalObject.Instance.hpBonusState[0] = false;
                    GlobalObject.Instance.PlayEffect("AddLife", 1.0f);
                    GlobalObject.Instance.hp++;
                    _tutorialHPBonus.SetActive(false);
					_hpTutorial.SetActive(true);
                    gameObject.GetComponent<Animator>().SetBool("ShowTutorial", true);
                    return;
                }
                else
                {
                    // A tutorial tap that misses the bonus shakes but does not return, so it still
                    // goes on to the clock and light tests below.
                    GlobalObject.Instance.shake(gameObject);
                }
            }
			else
			{
				// Outside the tutorial, every tap sets WaitClock to true again.
				gameObject.GetComponent<Animator>().SetBool("WaitClock", true);
			}

            // The clock is tested before the light, so a tap over both turns off the clock. An
            // inactive clock or light cannot be hit.
            if (_clock.activeSelf &&
				GlobalObject.Object2DHitByTouch (_clock, position)) {
                gameObject.GetComponent<Animator> ().SetBool ("TurnOffClock", true);
                // Stops this object's own sound and starts the background track instead; hitting
                // the clock does not end the level.
                gameObject.GetComponent<AudioSource> ().Stop ();
                GlobalObject.Instance.PlayBGM ("background", 0f, true);
            } else if (_light.activeSelf &&
				GlobalObject.Object2DHitByTouch (_light, position)) {
				// Only the light gives the win, and it sets the animation flag, _gameover and
				// Succeed together.
				gameObject.GetComponent<Animator> ().SetBool ("TurnOnLight", true);
				_gameover = true;
				gameObject.GetComponent<Difficulty> ().Succeed ();
            }
            else {
                // A tap that hits neither the clock nor the light shakes.
                GlobalObject.Instance.shake(gameObject);
            }
		}
    }

	/// <summary>
	/// Waits 1 s, then takes each comma-separated piece of the fixed string in turn. It fades the
	/// piece in from clear to white over 1 s, holds it for 2 s and fades it out over 1 s, so each
	/// piece takes about 4 s.
	/// </summary>
	IEnumerator coShowIntro() {
		yield return new WaitForSeconds (1);
		string intro = "音乐 《云端》 李华,游戏 星野工作室";
		string[] introArray = intro.Split(',');
		for (int i = 0; i < introArray.Length; i++) {
			textIntroduce.GetComponent<TextMesh> ().text = introArray [i];
			float timeElapsed = 0;
			float duration = 1.0f;
			while (timeElapsed < duration) {
				float tl = timeElapsed / duration;
				textIntroduce.GetComponent<TextMesh> ().color = Color.Lerp (Color.clear, Color.white, tl);
				timeElapsed += Time.deltaTime;
				yield return false;
			}
			yield return new WaitForSeconds(2);
			timeElapsed = 0;
			duration = 1.0f;
			while (timeElapsed < duration) {
				float tl = timeElapsed / duration;
				textIntroduce.GetComponent<TextMesh> ().color = Color.Lerp (Color.white, Color.clear, tl);
				timeElapsed += Time.deltaTime;
				yield return false;
			}
		}
	}

    void OnShowTutorial()
    {
        // Hides the HP tutorial panel that the tutorial bonus tap opened.
        _hpTutorial.SetActive(false);
    }

    public void ShowChange()
    {
        // Refreshes the HP label as " X " followed by hp; for example, hp 4 gives " X 4".
        _hpText.GetComponent<Text>().text = " X " + GlobalObject.Instance.hp.ToString();
    }
}

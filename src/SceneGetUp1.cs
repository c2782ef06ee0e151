/*
 * Start derives the time limit from Difficulty and resets the score to 0; in tutorial mode it also
 * shows the curtain arrow and hides the HP bonus. Update runs the countdown and progress on
 * GameButtons, loses once on time-out, and passes each new tap or click to ProcessTouch.
 * ProcessTouch lets GlobalObject's monolog, HP bonus and secret item handlers take the tap before
 * testing the curtain button. The shared _gameover flag lets only the first win or loss count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Curtain level: one tap on the curtain button wins. This script does not stop the BGM.
/// </summary>
public class SceneGetUp1 : MonoBehaviour {
    [SerializeField]
    private GameObject _btnCutain;
    [SerializeField]
    private GameObject _imgGetUp;
    [SerializeField]
    private GameObject _imgGirl;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _arrowCurtain;
    public GameObject _hpBonus;
    private float _timeElapsed;
    private bool _gameover;
    public float gameDuration = 5;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    // Use this for initialization
    void Start () {
		float value = gameObject.GetComponent<Difficulty> ().GetValue();
		// With the default limits, a difficulty value of 0 gives 240 s, 1 gives 20 s, and 0.75
		// gives 240*0.25+20*0.75 = 75 s.
		gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
		GlobalObject.Instance.gameDuration = gameDuration;

		GlobalObject.Instance.score = 0;

		// Outside the tutorial, the arrow is switched off and the HP bonus keeps whatever state
		// the scene gave it.
		if (GlobalObject.Instance.tutorialOn) {
			_arrowCurtain.SetActive (true);
			_hpBonus.SetActive (false);
		} else {
			_arrowCurtain.SetActive (false);
		}
    }
	
	void OnDestroy () {
	}
	
	// Update is called once per frame
	void Update () {        
		_timeElapsed += Time.deltaTime;
		float tl = _timeElapsed / gameDuration;

		_canvas.GetComponent<GameButtons> ().UpdateRestTime (gameDuration - _timeElapsed);

		// After the limit, progress and score stay at 0.
		if (tl < 1.0f) {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (1 - tl);
			GlobalObject.Instance.updateScore (gameDuration - _timeElapsed);
		} else {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (0);
			GlobalObject.Instance.updateScore (0);
		}
		// _gameover prevents a second loss and also prevents a loss after a win.
		if (!_gameover && _canvas.GetComponent<GameButtons> ().isTimeOut ()) {
			_gameover = true;
			gameObject.GetComponent<Difficulty> ().Failed ();
			GlobalObject.Instance.GameOverWithType (GameOverType.LOSE_TIMEOUT);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android) {
			if (Input.touchCount > 0) {
				// A touch triggers a tap only on the frame it begins.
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
        // Taps over UI (by finger id, or -1 for the mouse) and taps made during a shake are
        // dropped.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) || GlobalObject.Instance.isShaking) && clicked)
        {
			// The tap counter grows even when a handler below consumes the tap.
			_canvas.GetComponent<GameButtons> ().UpdateTap (++GlobalObject.Instance.tap);
			if (GlobalObject.Instance.HandleMonologClick(gameObject, position)) {
				return;
			}

			if (GlobalObject.Instance.HandleHPBonusClick(gameObject, position)) {
				return;
			}

			if (GlobalObject.Instance.HandleSecretItemClick (gameObject, position)) {
				return;
			}
            // Once the outcome is decided, further taps only shake.
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            // To win, the curtain button must be active and hit in 2D; the animation flag,
            // _gameover and Succeed are then set together.
            if (_btnCutain.activeSelf && GlobalObject.Object2DHitByTouch(_btnCutain, position))
            {
                gameObject.GetComponent<Animator>().SetBool("DragCurtain", true);
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }

	IEnumerator DelayGoToNextScene () {
		yield return new WaitForSeconds (2);
	}
}

/*
 * Runs a timed tap level. Start derives the time limit from Difficulty and publishes it to
 * GlobalObject. Update advances the timer, feeds remaining time, progress and score to the
 * GameButtons on the canvas, and turns each new tap or click into a ProcessTouch call. A tap that
 * lands on the shadow's 3D collider sets the DragCurtain animator flag and wins, while a time-out
 * reported by GameButtons loses. The shared _gameover flag lets only the first of these outcomes
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetUp2 : MonoBehaviour {
	[SerializeField]
	private GameObject _hpText;
	[SerializeField]
	private GameObject _hpTutorialText;
    [SerializeField]
    private GameObject _tutorialHPBonus;
    [SerializeField]
    private GameObject _hpBonus;
    [SerializeField]
    private GameObject _hpTutorial;
	[SerializeField]
	private GameObject _canvas;
	[SerializeField]
	private GameObject _shadow;
	private bool _gameover;
    private float _timeElapsed;
    public float gameDuration = 5;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    // Use this for initialization
    void Start () {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
		// Blends between the two limits by the difficulty value. With the default fields, 0 gives
		// 240 s, 1 gives 20 s, and 0.5 gives 240*0.5+20*0.5 = 130 s.
		gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
		GlobalObject.Instance.gameDuration = gameDuration;

        _tutorialHPBonus.SetActive(false);
        _hpBonus.SetActive(true);

        // The shadow's BoxCollider must be on, because the win test in ProcessTouch hits against
        // it.
        _shadow.GetComponent<BoxCollider>().enabled = true;

        gameObject.GetComponent<Animator>().SetInteger("TutorialOn", 0);
    }

    // Update is called once per frame
    void Update () {
		_timeElapsed += Time.deltaTime;
		float tl = _timeElapsed / gameDuration;
		
		_canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

		// Once the limit has passed, the progress bar and score are pinned to 0 instead of going
		// negative.
		if (tl < 1.0f)
		{
			_canvas.GetComponent<GameButtons> ().UpdateProgress (1 - tl);
			GlobalObject.Instance.updateScore (gameDuration - _timeElapsed);
		}
		else
		{
			_canvas.GetComponent<GameButtons> ().UpdateProgress (0);
			GlobalObject.Instance.updateScore (0);
		}
		// _gameover makes the loss fire only on the first timed-out frame, and it blocks the loss
		// entirely after a win.
		if (!_gameover && _canvas.GetComponent<GameButtons> ().isTimeOut ()) {
			_gameover = true;
			gameObject.GetComponent<Difficulty> ().Failed ();
			GlobalObject.Instance.GameOverWithType (GameOverType.LOSE_TIMEOUT);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android) {
			// Only a touch in its Began phase counts as a tap; later phases of the same touch pass
			// false and are ignored.
			if (Input.touchCount > 0) {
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
        // Taps over a UI element are dropped, using the first touch's finger id or -1 for the
        // mouse, and so are taps made while a shake is running.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) || GlobalObject.Instance.isShaking) && clicked)
        {
			// The tap counter rises for every accepted tap, including taps that the handlers below
			// then consume.
			_canvas.GetComponent<GameButtons> ().UpdateTap (++GlobalObject.Instance.tap);

			// The monolog, HP bonus and secret item handlers get first claim on the tap, in that
			// order, and a handled tap stops here.
			if (GlobalObject.Instance.HandleMonologClick(gameObject, position)) {
				return;
			}
			if (GlobalObject.Instance.HandleHPBonusClick(gameObject, position)) {
				return;
			}
			if (GlobalObject.Instance.HandleSecretItemClick (gameObject, position)) {
				return;
			}
            // After a win or a loss, any further tap only shakes.
            if (_gameover)
				{
					GlobalObject.Instance.shake(gameObject);
					return;
				}                
				
                // collider hit
				if (GlobalObject.Object3DHitByTouch(_shadow, position))
                {
					gameObject.GetComponent<Animator> ().SetBool ("DragCurtain", true);
					_gameover = true;
					gameObject.GetComponent<Difficulty> ().Succeed ();
                }
                else
                {
                    GlobalObject.Instance.shake(gameObject);
                }
		}
    }

	void OnDragCurtain()
	{
		// Plays the AudioSource on this same object.
		gameObject.GetComponent<AudioSource> ().Play ();
    }

    void OnShowTutorial()
    {
        // Hides the HP tutorial and turns the shadow's collider back on so the winning tap can
        // land.
        _hpTutorial.SetActive(false);
        _shadow.GetComponent<BoxCollider>().enabled = true;
    }

    public void ShowChange()
    {
        // Shows the HP count with a " X " prefix; for example, hp 3 gives " X 3".
        _hpText.GetComponent<Text>().text = " X " + GlobalObject.Instance.hp.ToString();
    }
}

/*
 * Runs a timed tap puzzle. Start turns the Difficulty value into a time limit and publishes it to
 * GlobalObject. Each frame, Update advances the clock and feeds remaining time, progress and score
 * to GameButtons and GlobalObject, then checks for timeout. A tap that is not over UI and not
 * during a shake first goes to the global monolog, HP-bonus and secret-item handlers. After that,
 * the switch must be tapped to enable the teapot's collider, and tapping the teapot wins. The
 * _gameover flag keeps the win or lose result from being reported twice.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Kitchen : MonoBehaviour {

    float _timeElapsed;

    [SerializeField]
    GameObject _canvas;    

    [SerializeField]
    GameObject _btnSwitch;

    [SerializeField]
    GameObject _btnTeapot;

    [SerializeField]
    GameObject _prefabMilk;

    /// <summary>
    /// Start overwrites this with the value derived from the difficulty.
    /// </summary>
    public float gameDuration = 5;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;

    bool _gameover;

	void Start () {
       // calculate duration of the game
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // Linear blend from the longest to the shortest duration. Value 0 gives 240 s, value 1
        // gives 20 s, and value 0.5 gives 240·0.5 + 20·0.5 = 130 s.
        gameDuration = maxGameDuration * (1 - value) + minGameDuration * value;

        GlobalObject.Instance.gameDuration = gameDuration;
        _btnTeapot.GetComponent<AudioSource>().Play();
    }
	
	
	void Update () {
        _timeElapsed += Time.deltaTime;
        // Progress is the fraction of time used, 0 at start and 1 or more once time runs out.
        float progress = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1.0f) {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - progress);
            // The score equals the remaining seconds, so a faster solve scores higher. After
            // expiry it is pinned to 0 instead of going negative.
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        } else {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0);
        }

        // GameButtons decides the timeout, not progress here. The flag makes Failed and the lose
        // report run once, and it also stops a timeout after the teapot has already been taken.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut()) {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 touchPos = Vector3.zero;
        bool isTouched = false;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    touchPos = Input.touches[0].position;
                    isTouched = true;
                }
            }
        } else {
            if (Input.GetMouseButtonDown(0)) {
                touchPos = Input.mousePosition;
                isTouched = true;
            }
        }

        // Touch devices pass finger 0's id and the mouse passes -1, so presses over UI elements
        // are ignored.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTouched)
        {
            // The tap counter rises before the handlers run, so a tap consumed by any handler
            // below still counts.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (GlobalObject.Instance.HandleMonologClick(this.gameObject, touchPos))
            {
                return;
            }

            if (GlobalObject.Instance.HandleHPBonusClick(this.gameObject, touchPos)) {
                return;
            }

            if (GlobalObject.Instance.HandleSecretItemClick(this.gameObject, touchPos)) {
                return;
            }

            // After a win or a loss, taps on the scene only shake.
            if (_gameover) {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            if (GlobalObject.Object2DHitByTouch(_btnSwitch, touchPos))
            {
               
                _btnSwitch.GetComponent<AudioSource>().Play();
                this.gameObject.GetComponent<Animator>().SetBool("TurnOff", true);
                // The teapot can only be hit once its collider is enabled, so the switch has to
                // come first.
                _btnTeapot.GetComponent<PolygonCollider2D>().enabled = true;
                return;
            }

            if (GlobalObject.Object2DHitByTouch(_btnTeapot, touchPos))
            {
                this.gameObject.GetComponent<Animator>().SetBool("GetTeapot", true);
                _gameover = true;
                // _gameover is set together with Succeed, which stops the timeout check from
                // reporting a loss afterward.
                this.gameObject.GetComponent<Difficulty>().Succeed();
                return;
            }
            // A tap that hits nothing it handles shakes the scene as feedback.
            GlobalObject.Instance.shake(this.gameObject);
        }
    }
}

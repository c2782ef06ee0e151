/*
 * Runs a timed single-tap mini-game in which the player wins by tapping a tear-drop sprite before
 * the countdown ends. Start sets the round length from Difficulty and shares it with GlobalObject.
 * Each frame, Update advances the timer, updates the canvas's GameButtons, and turns at most one
 * tap into a secret-item action, a success or a shake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Cry : MonoBehaviour {

    [SerializeField]
    private GameObject _tearDrop;
    [SerializeField]
    private GameObject _canvas;

    public float gameDuration = 10f;
    public float minGameDuration = 20f; // easy mode
    public float maxGameDuration = 240f; // hard mode
    private float _timeElapsed;
    private bool _gameover;

    // Use this for initialization
    void Start () {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        // Same blend as the other rounds: difficulty 0 gives 240 s and 1 gives 20 s.
        gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update () {
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - progress);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // GAMEOVER-ed!
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            // Set before reporting, so a timeout reports the loss only once while isTimeOut keeps
            // returning true.
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        // TEST: TOUCH ME
        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                tapPos = Input.touches[0].position;
                isTap = true;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                isTap = true;
            }
        }

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap == true)
        { // 如果按下的是画面上的 UIs，則先不處理遊戲邏輯
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            // The secret-item handler gets the tap first, even after the round has ended; when it
            // reports the tap as handled, nothing else happens this frame.
            if (GlobalObject.Instance.HandleSecretItemClick(this.gameObject, tapPos))
            {
                return;
            }
            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // hit
            if (_tearDrop.activeSelf && GlobalObject.Object2DHitByTouch(_tearDrop, tapPos))
            {
                // remove tearDrop
                _tearDrop.GetComponent<SpriteRenderer>().enabled = false;
                // Only the sprite renderer is disabled, so the object stays active; later taps
                // reach the _gameover branch and shake instead of counting again.
                GetComponent<SceneFadeInOut>().sceneEnding = true;
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();

            }
            else
            {
                // Any tap that misses the tear drop, including taps on empty space, shakes the
                // scene as the wrong-tap response.
                GlobalObject.Instance.shake(this.gameObject);
            }

        }
    }
}

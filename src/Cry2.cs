/*
 * Runs a timed mini-game in which repeated taps on a crying figure build up a speed value, which
 * also drives the Animator while it plays the squeeze state. Each hit rolls a new random
 * threshold. The hit wins if the accumulated speed already beats that threshold; otherwise it adds
 * to the speed. While the squeeze state plays, the speed decays every frame, so taps must come
 * fast enough. Round length, the countdown display and the timeout loss follow the same pattern as
 * the other timed rounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Cry2 : MonoBehaviour {

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _cry1;
    [SerializeField]
    private GameObject _tear;

    public float gameDuration = 10f;
    public float minGameDuration = 20f; // easy mode
    public float maxGameDuration = 240f; // hard mode
    private float _timeElapsed;
    /// <summary>
    /// Accumulated tap speed; reset to 1 whenever the Animator is outside animSqueeze.
    /// </summary>
    private float _speed;
    private bool _gameover;

    // Use this for initialization
    void Start()
    {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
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

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // hit
            if (_cry1.activeSelf && GlobalObject.Object2DHitByTouch(_cry1, tapPos))
            {
                float t = Random.value;
                // Threshold from 5 (t = 1) to 15 (t = 0), rerolled on every hit; t = 0.4 gives 2 +
                // 9 = 11, so a speed of 12.5 wins, while a speed of 10 just rises to 12.5.
                float targetSpeed = t * 5 + (1 - t) * 15;

                // GAMEOVER-ed!
                if (_speed > targetSpeed)
                {
                    gameObject.GetComponent<AudioSource>().Play();
                    gameObject.GetComponent<Animator>().SetBool("Done", true);
                    _gameover = true;
                    gameObject.GetComponent<Difficulty>().Succeed();
                }
                else
                {
                    // Each hit below the threshold adds 2.5, which about 17 frames of decay in the
                    // squeeze state take away again.
                    _speed += 2.5f;
                }

            }
            else
            {
                GlobalObject.Instance.shake(this.gameObject);
            }

        }

        // Runs after tap handling, so a hit's increase is applied before this frame's decay; the
        // Animator speed is written only in this state, and a speed of 0 freezes the squeeze
        // animation.
        if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("animSqueeze"))
        {
            _speed -= 0.15f;
            if (_speed < 0)
                _speed = 0;
            gameObject.GetComponent<Animator>().speed = _speed;
        }
        else
        {
            _speed = 1;
        }
    }

}

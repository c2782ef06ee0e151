/*
 * Runs a timed level that is won by tapping a 2D touch area, which sets DragFinish on the
 * Animator. Update counts down the timer and score and fails once on timeout. It sends each
 * accepted tap first to GlobalObject's secret item handler. A tap the handler does not claim is
 * tested against the touch area, and it shakes the scene on a miss or after the game ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Snuggle : MonoBehaviour
{
    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240f;

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _touchArea;

    private float _timeElapsed;
    private bool _gameover;

    /// <summary>
    /// Kept as a field, so it holds the last accepted tap position between frames.
    /// </summary>
    private Vector3 touchPos;

    // Use this for initialization
    void Start()
    {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        // A difficulty value of 0 gives 240 s, 1 gives 20 s and 0.5 gives 130 s.
        gameDuration = maxGameDuration * (1f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    void OnDestroy()
    {
    }
    // Update is called once per frame


    void Update()
    {

        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progress);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0);
        }

        // The guard makes the timeout failure fire only once; after a win _gameover stays set, so
        // no failure follows.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        bool validMouse = false;

        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    touchPos = Input.touches[0].position;
                    validMouse = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchPos = Input.mousePosition;
                validMouse = true;
            }
        }
        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && GlobalObject.Instance.isShaking == false) && validMouse)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // A secret item click ends the tap here, before the game-over check, so secrets stay
            // clickable after the game ends.
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, touchPos))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            // 由鼠标位置判断是否击中对象
            if (GlobalObject.Object2DHitByTouch(_touchArea, touchPos))
            {
                // A hit sets the Animator flag, ends the game and reports success in the same
                // frame.
                gameObject.GetComponent<Animator>().SetBool("DragFinish", true);
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }
}

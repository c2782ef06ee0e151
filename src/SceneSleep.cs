/*
 * Runs a timed level that is won by tapping the girl's 2D object, which sets GotoNextLevel on the
 * Animator. While the game is on, Update counts down the timer, progress and score; after a win
 * these stop updating. Accepted taps go first to GlobalObject's monolog, HP bonus and secret item
 * handlers. Only a tap none of them claims is tested against the girl or shakes the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SceneSleep : MonoBehaviour
{
    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240f;
    float _timeElapsed;
    bool _gameover;

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _girl;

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


    void Update()
    {
        // Gating on _gameover freezes rest time, progress and score at their values on the frame
        // of the win.
        if (!_gameover)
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
        }
        if (_canvas.GetComponent<GameButtons>().isTimeOut())
        {
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 pos = new Vector3(0, 0, 0);
        bool bCheckScreen = false;
        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pos = Input.touches[0].position;
                    bCheckScreen = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                bCheckScreen = true;
            }
        }
        // A tap is accepted when it is not over UI, no shake is running, and a touch began or the
        // mouse went down this frame.
        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && GlobalObject.Instance.isShaking == false) && bCheckScreen)
        {
            GameButtons gb = _canvas.GetComponent<GameButtons>();
            gb.UpdateTap(++GlobalObject.Instance.tap);

            // The handlers run in this order, and the first that returns true ends the tap, so a
            // click on a monolog is never also tested against the girl.
            if(GlobalObject.Instance.HandleMonologClick(gameObject, pos)) {
                return;
            }

            if(GlobalObject.Instance.HandleHPBonusClick(gameObject, pos)) {
                return;
            }

            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, pos))
            {
                return;
            }

            // Taps after the win reach this point only if no handler took them, and they just
            // shake the scene.
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            // 判断是否击中对象
            if (_girl.activeSelf && GlobalObject.Object2DHitByTouch(_girl, pos))
            {
                // A hit needs the girl active and under the tap in 2D; the win then starts the
                // GotoNextLevel transition and reports success in the same frame.
                gameObject.GetComponent<Animator>().SetBool("GotoNextLevel", true);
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

/*
 * Runs a timed level where each tap on the girl pushes her along +x, and reaching x greater than 4
 * wins and starts the scene fade. Update counts down the shared timer and score, fails once on
 * timeout, and turns an accepted tap into a push or a shake. Each tap also sets a short hold
 * budget that is spent frame by frame. When the budget runs out the girl's velocity is zeroed, so
 * she moves only in bursts after taps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class Run : MonoBehaviour
{
    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240f;

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _girl;
    
    private float _timeElapsed;
    /// <summary>
    /// Hold budget in abstract units, not seconds: it drops 0.025 each frame, so 1 lasts 40 frames
    /// and 2 lasts 80.
    /// </summary>
    private float _keepTime;
    private bool _gameover;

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
            // The score equals the seconds left, e.g. a 130 s level scores 100 after 30 s; it is
            // pinned to 0 once time is up.
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0);
        }

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 mousePos = new Vector3(0, 0, 0);
        bool validMouse = false;

        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePos = Input.touches[0].position;
                    validMouse = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
                validMouse = true;
            }
        }
         if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && GlobalObject.Instance.isShaking == false) && validMouse)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            float holdMix = UnityEngine.Random.value;
            // Hold time is 2 minus holdMix, so it lies between 1 and 2; it is reset on every
            // accepted tap, hit or miss.
            _keepTime = holdMix * 1f + (1f - holdMix) * 2f;

            if (_girl.activeSelf && GlobalObject.Object3DHitByTouch(_girl, mousePos))
            {
                Vector3 vel = _girl.GetComponent<Rigidbody>().velocity;
                // Each hit adds its push to the current velocity: from rest it gives 1.25, while
                // already moving at 1.25 it gives 2.5.
                _girl.GetComponent<Rigidbody>().velocity = new Vector3(1.25f, 0, 0) + vel;
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }

        if (_keepTime > 0)
        {
            _keepTime -= 0.025f;

        }
        else
        {
            // Runs every frame once the budget is spent, including before the first tap since
            // _keepTime starts at 0, so the girl moves only while a hold is active.
            _girl.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        // The _gameover guard makes the win count once, on the first frame she is past x = 4.
        if (!_gameover && _girl.transform.position.x > 4)
        {
            // Setting sceneEnding hands the exit of the scene to SceneFadeInOut.
            GetComponent<SceneFadeInOut>().sceneEnding = true;
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Succeed();
            GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_RUNNING, 100);
        }
    }
}

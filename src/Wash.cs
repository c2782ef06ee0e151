/*
 * Runs a one-tap choice: the player must tap the object in _objList whose index equals
 * GlobalObject.Instance.drawState[4]. A right tap records success and starts the scene fade. A
 * wrong tap records failure and starts the FadeToSprite fade-out, after which OnFadeOutEnd reports
 * a failure game over. Once _gameover is set, Update does nothing, which also freezes the
 * countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;    // Must include namespace for scene managment.
using UnityEngine.EventSystems;

public class Wash : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private List<GameObject> _objList;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;

    public FadeToSprite fts;
    bool _gameover = false;
    // Start is called before the first frame update
    void Start()
    {
        float v = gameObject.GetComponent<Difficulty>().GetValue();
        // Uses the same duration blend as the other puzzles: difficulty 0.25 gives 240 × 0.75 + 20
        // × 0.25 = 185 seconds.
        gameDuration = maxGameDuration * (1.0f - v) + minGameDuration * v;

        GlobalObject.Instance.gameDuration = gameDuration;
    }

    // Update is called once per frame
    void Update()
    {
        if(_gameover == true)
        {
            return;
        }

        _timeElapsed += Time.deltaTime;
        float progressRatio = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progressRatio < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progressRatio);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        if (_canvas.GetComponent<GameButtons>().isTimeOut() == true)
        {
            GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType((int)GlobalObject.GameOverType.GAMEOVER_FAIL);
        }

        Vector3 hitPos = Vector3.zero;
        bool fTouch = false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    hitPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);

                    fTouch = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                hitPos = Input.mousePosition;
                fTouch = true;
            }
        }

        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1)
            && !GlobalObject.Instance.isShaking)
            && fTouch == true)
        {
            // Taps consumed by the monolog or HP bonus handlers still count toward the global tap
            // total, since the counter is raised first.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (GlobalObject.Instance.HandleMonologClick(gameObject, hitPos) == true)
            {
                return;
            }
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, hitPos) == true)
            {
                return;
            }

            bool hitObj = false;
            // This is the fifth entry of the global drawState. idx advances for every object, hit
            // or not, so it always equals the object's index in _objList.
            int answer = GlobalObject.Instance.drawState[4];
            int idx = 0;
            // The loop does not stop at the first hit, so each object under the tap is judged in
            // list order.
            foreach (GameObject o in _objList)
            {
                // hit
                if (GlobalObject.Object2DHitByTouch(o, hitPos) == true)
                {
                    if (answer == idx)
                    {
                        GetComponent<Difficulty>().Succeed();
                        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                        _gameover = true;
                    }
                    else
                    {
                        GetComponent<Difficulty>().Failed();

                        // delay fade to next scene
                        fts.FadeOut();
                        _gameover = true;
                    }

                    hitObj = true;
                }

                ++idx;
            }

            // A tap that hits no listed object only shakes; it neither fails nor ends the round.
            if (hitObj == false)
            {
                GlobalObject.Instance.shake(gameObject);

                return;
            }
        }
    }

    /// <summary>
    /// Turns a wrong answer into the failure game over; Update itself only records the failure,
    /// sets _gameover and starts the fade.
    /// </summary>
    public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType((int)GlobalObject.GameOverType.GAMEOVER_FAIL);
    }
}

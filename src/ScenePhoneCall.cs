/*
 * Hides the right phone behind one of several tappable objects; finding it leads to a call
 * animation. Start sets the round length from Difficulty, picks the target index _currentId, sets
 * the Animator's Type parameter from it and hides every phone. Update counts down while the round
 * is open and reads one tap per frame, offering it first to the global monolog, HP bonus and
 * secret item handlers and then checking the objects in order. A hit on the target reveals its
 * phone, calls Succeed and starts gotoPhoneCall(), which holds the Animator for a second before
 * switching to the call state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScenePhoneCall : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _objList;
    [SerializeField]
    private List<GameObject> _phoneList;
    [SerializeField]
    private GameObject _canvas;

    private float _timeElapsed;

    /// <summary>
    /// Target index in the range 0 to 13; only indices below _phoneList.Count can ever be matched
    /// in Update.
    /// </summary>
    private int _currentId;
    private int _currentSceneId;

    private bool _gameover = false;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;

    void Start()
    {
        // Update gameDuration according to difficulty
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1 - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        // Ids 0 to 4 pick Type 0 or 1 by a coin flip, ids 5 to 8 always give Type 0, and ids 9 to
        // 13 give Type 1. For example, id 7 gives 0 and id 11 gives 1.
        _currentId = Random.Range(0, 14);
        if (_currentId < 5)
        {
            if (Random.Range(0, 2) == 0)
            {
                GetComponent<Animator>().SetInteger("Type", 0);
            }
            else
            {
                GetComponent<Animator>().SetInteger("Type", 1);
            }
        }
        else if (_currentId <= 8)
        {
            GetComponent<Animator>().SetInteger("Type", 0);
        }
        else
        {
            GetComponent<Animator>().SetInteger("Type", 1);
        }

        foreach (GameObject obj in _phoneList)
        {
            obj.SetActive(false);
        }

        // Sets the third pictureState flag as soon as the scene starts, whatever the outcome.
        GlobalObject.Instance.pictureState[2] = true;
    }

    void OnDestroy()
    {

    }

    void Update()
    {
        // The timer and score advance only while the round is open, so a win freezes the progress
        // bar and score at their values from that frame.
        if (!_gameover)
        {
            _timeElapsed += Time.deltaTime;
            float factor = _timeElapsed / gameDuration;
            _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
            if (factor < 1.0f)
            {
                _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - factor);
                GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
            }
            else
            {
                _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
                GlobalObject.Instance.updateScore(0f);
            }
        }

        if (_canvas.GetComponent<GameButtons>().isTimeOut())
        {
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 pos = Vector3.zero;
        bool touched = false;
        if (Application.platform == RuntimePlatform.Android
        || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pos = Input.touches[0].position;
                    touched = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                touched = true;
            }
        }
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && touched)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (GlobalObject.Instance.HandleMonologClick(gameObject, pos))
            {
                return;
            }
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, pos))
            {
                return;
            }
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, pos))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            bool tapErr = true;
            // The two lists are paired by index, so _objList needs at least as many entries as
            // _phoneList.
            for (int i = 0; i < _phoneList.Count; ++i)
            {
                GameObject obj = _objList[i];
                GameObject item = _phoneList[i];

                if (obj.activeSelf && GlobalObject.Object2DHitByTouch(obj, pos))
                {
                    // A hit object always hides its phone first; only the target then shows it
                    // again and hides the object itself.
                    item.SetActive(false);
                    if (i == _currentId)
                    {
                        obj.SetActive(false);
                        item.SetActive(true);
                      
                        tapErr = false;
                       
                        StartCoroutine(gotoPhoneCall());

                        _gameover = true;
                        this.gameObject.GetComponent<Difficulty>().Succeed();
                        break;
                    }
                }
            }

            // reset
            if (tapErr)
            {
                if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("call"))
                {
                    GlobalObject.Instance.shake(this.gameObject);
                    return;
                }

                GlobalObject.Instance.shake(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Stops the Animator, waits one second of scaled time, then sets GotoCall and resumes playback
    /// at normal speed.
    /// </summary>
    private IEnumerator gotoPhoneCall()
    {
        gameObject.GetComponent<Animator>().speed = 0.0f;
        yield return new WaitForSeconds(1f);

        GetComponent<Animator>().SetBool("GotoCall", true);
        gameObject.GetComponent<Animator>().speed = 1.0f;
    }
}

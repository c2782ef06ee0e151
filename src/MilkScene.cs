/*
 * Runs a slot puzzle with a drink token and a milk token on the positions in _posList. One sun
 * from _sunList is shown at random, and the puzzle is solved when the drink sits on the slot with
 * the sun's index and the milk sits on the very next slot. Update runs the countdown, score and
 * timeout, then routes each tap first to the monolog and secret-item handlers, and to the token
 * moves only if neither handler consumes it. A solve records the milk achievement and plays a
 * short sun stretch before the scene fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MilkScene : MonoBehaviour
{
    [SerializeField]
	private GameObject _canvas;
    [SerializeField]
    private GameObject _sun;
    [SerializeField]
    private GameObject _drink;
    [SerializeField]
    private GameObject _milk;

    [SerializeField]
    private List<GameObject> _posList;
    [SerializeField]
    private List<GameObject> _sunList;

    [SerializeField]
    private GameObject _river;

    /// <summary>
    /// These are slot indexes into _posList: the drink starts at 0 and the milk at 3, so _posList
    /// needs at least four entries. The move rules below keep the drink always on a lower slot than
    /// the milk.
    /// </summary>
    private int _drinkID;
    private int _milkID = 3;
    private int _sunID;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;

    private bool _gameover;
    public bool debug;

    // Start is called before the first frame update
    void Start()
    {
        float v = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1.0f - v) + minGameDuration * v;

        GlobalObject.Instance.gameDuration = gameDuration;
        // Random.Range with integers excludes the upper bound, so the index is always a valid
        // _sunList entry.
        _sunID = Random.Range(0, _sunList.Count);
        _sunList[_sunID].SetActive(true);
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progressRatio = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progressRatio < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progressRatio);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
            // The river object is hidden once less than one second of the round remains.
            if ((gameDuration - _timeElapsed) < 1.0f)
            {
                _river.SetActive(false);

            }
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut() == true)
        {
            _gameover = true;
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
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (GlobalObject.Instance.HandleMonologClick(gameObject, hitPos) == true)
            {
                return;
            }
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, hitPos) == true)
            {
                return;
            }

            if (_gameover == true)
            {
                // ignore touch;
                GlobalObject.Instance.shake(gameObject);
            }
            else
            {
                if (GlobalObject.Object2DHitByTouch(_drink, hitPos) == true)
                {
                    // The drink steps up one slot unless the milk occupies the next slot. When
                    // blocked, it wraps back to slot 0, or shakes if it is already there; for
                    // example, drink 2 with milk 3 returns the drink to 0.
                    if (_drinkID + 1 != _milkID)
                    {
                        _drinkID++;
                    }
                    else
                    {
                        if (_drinkID == 0)
                        {
                            // shake
                            GlobalObject.Instance.shake(gameObject);
                        }
                        else
                        {
                            _drinkID = 0;
                        }
                    }

                    _drink.transform.position = _posList[_drinkID].transform.position;
                }
                else if (GlobalObject.Object2DHitByTouch(_milk, hitPos) == true)
                {
                    // The milk follows the mirror rule: it steps down one slot unless the drink is
                    // just below it. When blocked, it returns to slot 3, or shakes if it is
                    // already there.
                    if (_milkID - 1 != _drinkID)
                    {
                        _milkID--;
                    }
                    else
                    {
                        if (_milkID == 3)
                        {
                            // shake
                            GlobalObject.Instance.shake(gameObject);
                        }
                        else
                        {
                            _milkID = 3;
                        }
                    }

                    _milk.transform.position = _posList[_milkID].transform.position;
                }
                else
                {
                    GlobalObject.Instance.shake(gameObject);
                }
                
                // Checked after every tap, hit or miss. Example with sun 1: tapping the drink
                // moves it from 0 to 1, tapping the milk moves it from 3 to 2, and since 1 == 1
                // and 2 == 1 + 1, the puzzle is solved.
                if(_sunID == _drinkID && ((_drinkID + 1) == _milkID))
                {
                    _gameover = true;
                    GetComponent<Difficulty>().Succeed();

                    GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_MILK, 100);
                    StartCoroutine(CoDelayNextScene());
                }
            }
        }
    }

    private IEnumerator CoDelayNextScene()
    {
        float timeElapsed = 0.0f;
        float duration = 0.5f;

        GameObject sun = _sunList[_sunID];

        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            // Stretches the shown sun from unit scale to 1.35 by 1.5 over half a second, before
            // the scene fade begins.
            sun.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(1.35f, 1.5f, 1.35f), t);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}

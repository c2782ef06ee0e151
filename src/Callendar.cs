/*
 * Runs a calendar round in which the player must tap the days in order, from the first up to a
 * randomly chosen target day, before a difficulty-scaled timer expires. Start picks the target,
 * moves the target marker onto it, enables only the earlier days, collects them in _dayInUseList
 * and hides them all through ResetDays. Each frame, Update drives the timer, progress, score and
 * timeout loss, then sends a fresh tap through the shared monolog, HP bonus and secret item
 * handlers before checking it against the days. _currentDayID is the next day expected, and any
 * wrong or missed tap sends it back to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class Callendar : MonoBehaviour {

    [SerializeField] private GameObject _canvas;
    /// <summary>
    /// All candidate days in order; only indices below _targetDayID become playable.
    /// </summary>
    [SerializeField] List<GameObject> _dayList;
    [SerializeField] private GameObject _targetDay;
    [SerializeField] private GameObject _prefabUnlock;
    /// <summary>
    /// Playable days 0.._targetDayID-1; _currentDayID indexes into this list.
    /// </summary>
    List<GameObject> _dayInUseList;
    private int _targetDayID;
    private int _currentDayID;
    private float _timeElapsed;
    bool _gameover;
    public float gameDuration = 10;
    public float minGameDuration = 20f;
    public float maxGameDuration = 240f;
    public bool debug;

    void Start () {
        float difficultyValue = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1 - difficultyValue) + minGameDuration * difficultyValue;
        // Published on GlobalObject so other code can read this round's duration.
        GlobalObject.Instance.gameDuration = gameDuration;
        // The integer range excludes its upper bound, so the target is 4..Count-1 and at least
        // four days must be tapped; with 10 days and a target of 6, days 0 to 5 are playable.
        _targetDayID = Random.Range(4, _dayList.Count);

        GameObject go = _dayList[_targetDayID];
        // The marker sits on the first day that is not playable.
        _targetDay.transform.position = go.transform.position;

        _dayInUseList = new List<GameObject>();

        for(var i=0; i<_dayList.Count; i++) {
            GameObject c = _dayList[i];
            if (i<_targetDayID) {
                c.GetComponent<BoxCollider2D>().enabled = true;
                _dayInUseList.Add(_dayList[i]);

            } else {
                c.GetComponent<BoxCollider2D>().enabled = false;
            }
        }                

        // Starts with every playable day hidden and tappable and the expected index at 0.
        ResetDays();
    }

    void OnDestroy () {

    }
    // Update is called once per frame
    void Update() {
        {
            _timeElapsed += Time.deltaTime;
            var progress = _timeElapsed / gameDuration;//0~1
            _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

            if (progress < 1) {
                _canvas.GetComponent<GameButtons>().UpdateProgress(1 - progress);
                GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
            } else {
                _canvas.GetComponent<GameButtons>().UpdateProgress(0);
                GlobalObject.Instance.updateScore(0);
            }

            if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut()) {
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Failed();
                GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
            }

            Vector3 mousePos = Vector3.zero;
            bool isMouseDown = false;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                if (Input.touchCount > 0) {
                    if (Input.GetTouch(0).phase == TouchPhase.Began) {
                        mousePos = Input.touches[0].position;
                        isMouseDown = true;
                    }
                }
            } else {
                if (Input.GetMouseButtonDown(0)) {
                    mousePos = Input.mousePosition;
                    isMouseDown = true;
                }
            }
            
            // A press over UI, during a shake, or with no new press this frame is dropped.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
                _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
                // Every accepted tap calls showOnce on the unlock prefab before any handler can
                // consume it.
                _prefabUnlock.GetComponent<Unlock>().showOnce();
                // Each shared handler may consume the tap; they run before the game-over check, so
                // they still respond after the round has ended.
                if (GlobalObject.Instance.HandleMonologClick(gameObject, mousePos))
                    return;
                if (GlobalObject.Instance.HandleHPBonusClick(gameObject, mousePos))
                    return;
                if (GlobalObject.Instance.HandleSecretItemClick(gameObject, mousePos))
                    return;
                if (_gameover) {
                    GlobalObject.Instance.shake(gameObject);
                    return;
                }

                int i = 0;
                bool hitOneDay = false;
                // i tracks the position in _dayInUseList, which is the order the days must be
                // tapped.
                foreach (GameObject go in _dayInUseList) {
                    if (GlobalObject.Object2DHitByTouch(go, mousePos)) {
                        // A correct day is shown, made untappable and the next one expected; with
                        // a target of 6, the sixth correct tap makes _currentDayID 6 and wins.
                        if (i == _currentDayID) {
                            hitOneDay = true;

                            this.gameObject.GetComponent<AudioSource>().Play();
                            // Integer Random.Range gives 20..99, so the volume is 0.20 to 0.99.
                            this.gameObject.GetComponent<AudioSource>().volume = UnityEngine.Random.Range(20, 100) / 100f;

                            go.GetComponent<SpriteRenderer>().enabled = true;
                            go.GetComponent<BoxCollider2D>().enabled = false;
                            _currentDayID++;

                            if (_currentDayID == _targetDayID) {
                                _gameover = true;
                                gameObject.GetComponent<Difficulty>().Succeed();
                                GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_CELLANDAR, 100);
                                gameObject.GetComponent<Animator>().SetBool("End", true);
                            }
                            break;
                        } else {
                            // A day tapped out of order clears all progress and shakes.
                            hitOneDay = true;
                            ResetDays();
                            GlobalObject.Instance.shake(gameObject);
                        }
                    }
                    i++;
                }
                // A tap that hits no playable day also clears progress.
                if(!hitOneDay) {
                    ResetDays();
                    GlobalObject.Instance.shake(gameObject);
                }     
            }
        }
    }
    /// <summary>
    /// Waits one second of scaled time, then sets sceneEnding on SceneFadeInOut.
    /// </summary>
    System.Collections.IEnumerator CoDelayGotoNextScene()
    {
        yield return new WaitForSeconds(1f);
        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
    /// <summary>
    /// Puts _currentDayID back to 0 and, for each playable day, hides its sprite and re-enables its
    /// collider, undoing every earlier correct tap.
    /// </summary>
    void ResetDays()
    {
        _currentDayID = 0;
        foreach (GameObject go in _dayInUseList) {
            go.GetComponent<SpriteRenderer>().enabled = false;
            go.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}

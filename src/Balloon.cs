/*
 * Runs a balloon tapping round in which the player must send every balloon but two randomly chosen
 * ones flying before a time limit set by difficulty. Start derives the duration, picks the two
 * skipped indices and gives each balloon's Animator a short speed burst. Update advances the
 * timer, pushes rest time, progress and score to the canvas GameButtons, ends the round as a loss
 * on timeout, and turns a fresh tap into either a flying balloon or a shake. CoFly counts balloons
 * that reach the top and declares the win; the shared _gameover flag makes win and loss fire once
 * and makes later taps only shake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Balloon : MonoBehaviour
{
    public float gameDuration = 10f;
    /// <summary>
    /// Balloons in scene order; _bollon0 and _bollon1 are indices into this list.
    /// </summary>
    [SerializeField] List<GameObject> _BalloonList;
    [SerializeField] private GameObject _canvas;
    private float _timeElapsed;
    public float minGameDuration = 20f;
    public float maxGameDuration = 240f;
    /// <summary>
    /// Indices of the two balloons that taps skip, so they never fly and never count toward the
    /// win.
    /// </summary>
    private int _bollon0;
    private int _bollon1;
    /// <summary>
    /// Balloons that have finished flying; the win fires when this reaches _BalloonList.Count - 2.
    /// </summary>
    private int _flyCount;
    bool _gameover;
    // Use this for initialization
    void Start()
    {
        float difficultyValue = gameObject.GetComponent<Difficulty>().GetValue();
        // Linear blend from maxGameDuration down to minGameDuration; with a difficulty value of
        // 0.5 and the defaults, 240 * 0.5 + 20 * 0.5 = 130 seconds.
        gameDuration = maxGameDuration * (1 - difficultyValue) + minGameDuration * difficultyValue;

        _bollon0 = Random.Range(0, _BalloonList.Count);
        // Integer Random.Range excludes its upper bound, so with 5 balloons offset is 1..3;
        // _bollon0 = 2 and offset = 2 give (2 + 2) % 4 = 0 for _bollon1. The modulus keeps
        // _bollon1 in 0..Count-2.
        int offset = Random.Range(1, _BalloonList.Count - 1);
        _bollon1 = (_bollon0+offset)%(_BalloonList.Count-1);
        
        Debug.Log(_bollon0.ToString() + "   " + _bollon1.ToString());
        foreach(GameObject go in _BalloonList) {
            StartCoroutine(EnableBoloon(go));
        }
    }

    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        // Example: gameDuration 20 and 5 seconds elapsed give progress 0.25, a progress bar of
        // 0.75 and a score of 15; once progress reaches 1, both are pinned to 0.
        var progress = _timeElapsed / gameDuration;//0~1
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (progress < 1) {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - progress);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        } else {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // Timeout is read from GameButtons, not from progress; _gameover stops Failed and the
        // game-over call from repeating on later frames.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut()) {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 mousePos = Vector3.zero;
        bool isMouseDown = false;
        // On mobile only the first touch counts, and only in the frame it begins; elsewhere only
        // the frame the left button is pressed counts.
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
        
        // Taps over UI, taps while a shake is running and frames without a new press are ignored;
        // a fingerId of -1 asks about the mouse pointer.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            // The tap counter rises before the game-over check, so taps after the round ends are
            // still counted.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover) {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
                
            int i = 0;
            bool hitOneBollon=false;
            foreach (GameObject bollon in _BalloonList) {
                // The first hit balloon that isn't a skipped index is taken and the loop stops, so
                // a tap flies at most one balloon; a tap on a skipped balloon or on empty space
                // shakes.
                if (GlobalObject.Object2DHitByTouch(bollon, mousePos) && i!=_bollon0 && i!=_bollon1) {                    
                    bollon.GetComponent<PolygonCollider2D>().enabled = false;
                    StartCoroutine(CoFly(bollon));
                    hitOneBollon = true;
                    break;
                }
                i++;
            }
            if(!hitOneBollon)
                GlobalObject.Instance.shake(gameObject);
        }
    }

    IEnumerator EnableBoloon(GameObject obj)
    {
        // Speed is 1 + 4 * rd, between 1 and 5; rd = 0.5 gives 3 for half a second before normal
        // speed resumes, so each balloon's animation starts at a different point.
        var rd = UnityEngine.Random.value;
        obj.GetComponent<Animator>().speed = rd * 5 + (1-rd) * 1;
        yield return new WaitForSeconds(0.5f);
        obj.GetComponent<Animator>().speed = 1f;
    }

    IEnumerator CoFly(GameObject obj) {
        // Moves up 0.15 units per frame until y reaches 2, then counts the balloon as flown.
        while (obj.transform.position.y < 2) {
            obj.transform.position += new Vector3(0, 0.15f, 0);
            yield return null;
        }
        _flyCount++;
        // With 6 balloons the win comes on the fourth arrival, because the two skipped ones never
        // fly; setting sceneEnding starts the scene's ending.
        if(_flyCount >= _BalloonList.Count-2) {
            gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
            // Win                        
            _gameover = true; 
            gameObject.GetComponent<Difficulty>().Succeed();
            GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_BALLOON, 100);
        }
    }
}

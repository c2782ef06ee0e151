/*
 * Runs a timed round in which the player must tap a girl figure again and again to bring her
 * closer, while spawned passersby cross the view. Start sets the round length from the Difficulty
 * component and launches girl(), which places and bobs the girl, and peoples(), which spawns
 * short-lived clones through people(). Update runs the countdown and score and reads one tap per
 * frame. Each result feeds back through _dist and _resetGirl, which girl() reads when it restarts,
 * and _dist reaching 1 ends the round as a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Passenger : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _passengerList;
    [SerializeField]
    private List<Vector3> _directionList;
    [SerializeField]
    private GameObject _girl;
    [SerializeField]
    private GameObject _canvas;

    private List<GameObject> _peopleList = new List<GameObject>();
    public int currentId;
    /// <summary>
    /// Number of people() coroutines still running. It is raised on entry and lowered after the
    /// clone is destroyed, so peoples() never keeps more than maxCount alive.
    /// </summary>
    public int count = 0;
    public int maxCount = 10;

    /// <summary>
    /// Screen x is chosen once in Start and every girl() restart reuses it, so only her depth
    /// changes between taps.
    /// </summary>
    private float _girlX;
    private float _height;
    private bool _resetGirl;
    /// <summary>
    /// Each hit on the girl subtracts 2.5, so from 30 it takes 12 hits in a row to reach the win
    /// threshold of 1. After 11 hits the distance is 30 - 11 * 2.5 = 2.5, still above it.
    /// </summary>
    private float _maxDist = 30.0f;
    private float _dist;

    private bool _gameover = false;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;
    private bool isWaiting;

    void Start()
    {
        // Update gameDuration according to difficulty
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // Linear blend between the two limits: value 0 gives 240 s, value 1 gives 20 s, and 0.5
        // gives 240 * 0.5 + 20 * 0.5 = 130 s.
        gameDuration = maxGameDuration * (1 - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        // Girl begins to walk
        _girlX = Random.Range(Screen.width * 0.25f, Screen.width * 0.75f);
        _dist = _maxDist;

        foreach (GameObject obj in _passengerList)
        {
            obj.SetActive(false);
        }

        _height = Screen.height * 0.15f;

        // Begin generate people
        StartCoroutine(peoples());
        StartCoroutine(girl());
    }

    void OnDestroy()
    {

    }

    void Update()
    {
        if (GlobalObject.Instance.isPaused)
        {
            return;
        }

        _timeElapsed += Time.deltaTime;
        float factor = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        // The remaining time serves as both the progress fraction and the score. Past the deadline
        // both are held at zero instead of going negative.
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

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 pos = Vector3.zero;
        bool touched = false;
        // On Android and iOS only a touch that began this frame counts; elsewhere a left mouse
        // press does, so holding does not repeat taps.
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
        } else {
            if (Input.GetMouseButtonDown(0)) 
            {
                pos = Input.mousePosition;
                touched = true;
            }
        }
        // Taps over UI elements are ignored, using the first touch's finger id or -1 for the
        // mouse, and so are taps during a shake. Every other tap raises the tap counter, including
        // misses and taps after the round ends.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && touched) 
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // The monolog and HP bonus handlers get the tap first; when either consumes it, the
            // girl's distance is left unchanged.
            if (GlobalObject.Instance.HandleMonologClick(gameObject, pos))
            {
                return;
            }
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, pos))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero);
            if (hit.collider != null)
            {
                if (_girl == hit.collider.gameObject)
                {
                    _resetGirl = true;
                    _dist -= 2.5f;
                } 
                else 
                {
                    // reset
                    _dist = _maxDist;
                    _resetGirl = true;
                    GlobalObject.Instance.shake(this.gameObject);
                }
            } 
            else
            {
                // reset
                _dist = _maxDist;
                _resetGirl = true;
                GlobalObject.Instance.shake(this.gameObject);
            }
        }

        if (_dist <= 1f && !_gameover)
        {
            _gameover = true;
            this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
            this.gameObject.GetComponent<Difficulty>().Succeed();
        }
    }

    /// <summary>
    /// Places the girl at _girlX and 15% of screen height, _dist units beyond the camera's near
    /// plane. It then bobs her with a 0.5 s sine and rescales her from her depth each frame until
    /// Update sets _resetGirl. At that point it starts a fresh copy of itself, which picks up the
    /// current _dist.
    /// </summary>
    private IEnumerator girl()
    {
        Vector3 pos = new Vector3(_girlX, _height, Camera.main.nearClipPlane);
        pos = Camera.main.ScreenToWorldPoint(pos);
        pos = pos + new Vector3(0.0f, 0.0f, _dist);

        _girl.transform.position = pos;

        float timeElapsed = 0.0f;
        float duration = Random.Range(0.25f, 0.5f);
        while (!_resetGirl)
        {
            if (GlobalObject.Instance.isPaused)
            {
                yield return false;
                continue;
            }

            float factor = timeElapsed / duration;
            timeElapsed += Time.deltaTime;

            _girl.transform.localPosition = _girl.transform.localPosition + new Vector3(0, 0.0075f * Mathf.Sin(2 * Mathf.PI * (timeElapsed / 0.5f)), 0);

            float scale = GlobalObject.p2s(_girl.transform.position.z, Camera.main.transform.position.z, 0.5f, 1.25f, 30f);
            _girl.transform.localScale = new Vector3(scale, scale, scale);

            yield return false;
        }

        _resetGirl = false;
        StartCoroutine(girl());
    }

    private IEnumerator peoples()
    {
        while (true)
        {
            // A new passerby is attempted every 1 to 3 seconds; when maxCount are alive, that slot
            // is skipped, not queued.
            float delay = Random.Range(1f, 3f);
            yield return new WaitForSeconds(delay);
            if (count < maxCount)
            {
                StartCoroutine(people());
            }
        }
    }

    private IEnumerator people()
    {
        ++count;

        // The integer Range excludes the upper bound and gives 0 to 5, so both lists need at least
        // six entries, paired by index.
        int randomId = Random.Range(0, 6);
        GameObject people = _passengerList[randomId];
        Vector3 direction = _directionList[randomId];
        direction.Normalize();
        // random position
        Vector3 pos = new Vector3(Random.Range(0.0f, Screen.width), Screen.height * 0.3f, Camera.main.nearClipPlane);
        pos = Camera.main.ScreenToWorldPoint(pos);
        pos = pos + new Vector3(0, 0, Random.Range(1f, 5f));

        GameObject clonePeople = Instantiate(people, pos, Quaternion.identity);
        clonePeople.transform.position = pos;
        _peopleList.Add(clonePeople);

        clonePeople.SetActive(true);

        Vector3 posTarget = pos + direction * Random.Range(2f, 4f);

        // move
        float timeElapsed = 0.0f;
        float duration = Random.Range(0.2f, 0.6f);
        // factor is computed before timeElapsed grows, so it stays below 1 and the clone is
        // destroyed just short of posTarget.
        while (timeElapsed < duration)
        {
            float factor = timeElapsed / duration;
            clonePeople.transform.position = Vector3.Lerp(pos, posTarget, factor);
            timeElapsed += Time.deltaTime;

            float scale = GlobalObject.p2s(clonePeople.transform.position.z, Camera.main.transform.position.z, 0.35f, 1.75f, 30f);
            clonePeople.transform.localScale = new Vector3(scale, scale, scale);

            yield return false;
        }

        // destroy
        _peopleList.Remove(clonePeople);
        Destroy(clonePeople);
        --count;
    }
}

/*
 * Runs a level where a long train scrolls past two gates and the player stops it with taps. Start
 * sizes the timer from Difficulty, builds 40 carriage copies behind the head with the tail after
 * the last one, and starts two coroutines. TubeMove drives the train and decides the outcome,
 * while peoples spawns short-lived passer-by sprites. Update runs the countdown and routes each
 * tap; a tap on the touch area halves speed. The speed field links the tap handling, the movement
 * loop and the sound volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SceneTube : MonoBehaviour
{
    [SerializeField] private List<GameObject> _peopleList;
    [SerializeField] private List<Vector3> _directionList;
    [SerializeField] private GameObject _head;
    [SerializeField] private GameObject _carriage;
    [SerializeField] private GameObject _tail;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _gateLeft;
    [SerializeField] private GameObject _gateRight;
    [SerializeField] private GameObject _touchArea;
    [SerializeField] private GameObject _hpBonus;
    /// <summary>
    /// World units moved per frame by TubeMove. It is 1 at full speed, halved per valid tap and
    /// reset to 1 whenever the train wraps around.
    /// </summary>
    private float speed = 1;
    /// <summary>
    /// Number of carriage copies built in Start; each is later checked against the gates.
    /// </summary>
    int _carriageCount = 40;
    List<GameObject> _carriageList = new List<GameObject>();
    public float gameDuration = 10;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    private float _timeElapsed;
    private bool _canStopTube;
    /// <summary>
    /// Cap on live passer-by sprites; count tracks how many people coroutines are running.
    /// </summary>
    private int maxCount = 10;
    private int count;
    private bool _gameover;

    private void Start()
    {
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // The difficulty value blends from maxGameDuration at 0 to minGameDuration at 1. With the
        // defaults, 0 gives 240 s, 0.5 gives 130 s and 1 gives 20 s. This overwrites the
        // serialized gameDuration.
        gameDuration = maxGameDuration * (1-value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
        Vector3 position = _head.transform.position;
        for (int i = 0;i < _carriageCount; ++i)
        {
            GameObject carriageClone = Instantiate(_carriage, Vector3.zero, Quaternion.identity);
            // Parented to the head so the whole train moves when TubeMove shifts the head.
            carriageClone.transform.parent = _head.transform;
            carriageClone.transform.localScale = new Vector3(1, 1, 1);
            // Each carriage sits one sprite width, scaled by the head's x scale, to the right of
            // the previous one. For example, a width of 2 with a head scale of 0.5 spaces
            // carriages 1 unit apart.
            position += new Vector3(_carriage.GetComponent<SpriteRenderer>().sprite.bounds.size.x * _head.transform.localScale.x, 0, 0);
            carriageClone.transform.position = position;
            _carriageList.Add(carriageClone);

            if (i == _carriageCount - 1)
            {
                // The tail goes one more carriage width past the last carriage.
                _tail.transform.position = position + new Vector3(_carriage.GetComponent<SpriteRenderer>().sprite.bounds.size.x * _head.transform.localScale.x, 0, 0);
            }
        }

        StartCoroutine(peoples());
        StartCoroutine(TubeMove());

        GlobalObject.Instance.pictureState[3] = true;
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        _timeElapsed += Time.deltaTime;
        // factor runs from 0 at the start to 1 when time is up. Past 1, the progress bar and score
        // are pinned to 0, while the rest-time display receives the negative remainder.
        float factor = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (factor < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - factor);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {

            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // The loss is decided by GameButtons.isTimeOut, not by factor; _gameover makes Failed and
        // GameOverWithType run once.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 posHead = _head.transform.position;
        Vector3 posTail = _tail.transform.localPosition;
        Vector3 scaleHead = _head.transform.localScale;

        if (_gameover && false)
        {
            _gameover = true;
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 touchPos = Vector3.zero;
        bool hasInput = false;
        // Touch devices take only a touch that began this frame; other platforms take a left mouse
        // press.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touchPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
                hasInput = true;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            touchPos = Input.mousePosition;
            hasInput = true;
        }

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasInput)
        {
            GameButtons btn = _canvas.GetComponent<GameButtons>();
            btn.UpdateTap(++GlobalObject.Instance.tap);
            // Monologue, HP bonus and secret item pickups get the tap first. Any that handles it
            // ends this Update, which also skips the volume update for that frame.
            if (GlobalObject.Instance.HandleMonologClick(this.gameObject, touchPos))
                return;
                
            if (GlobalObject.Instance.HandleHPBonusClick(this.gameObject, touchPos))
                return;

            if (GlobalObject.Instance.HandleSecretItemClick(this.gameObject, touchPos))
            {
                return;
            }
            
            // Once the train has stopped, taps do nothing, not even a shake.
            if (speed <= 0.01)
            {
                return;
            }
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            // Halving needs three things: the first 2 seconds have passed (_canStopTube), the
            // touch area is active, and the tap hits it. Starting from 1, six halvings leave
            // 0.0156, and the seventh gives 0.0078, which is under the 0.01 stop threshold.
            if (_canStopTube && _touchArea.activeSelf && GlobalObject.Object2DHitByTouch(_touchArea, touchPos))
            {
                speed *= 0.5f;
                speed = speed > 0 ? speed : 0;                
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }

        float tempSpeed = speed;
        tempSpeed = tempSpeed > 0 ? tempSpeed : 0;
        // Volume follows speed, so the sound dies away as the train slows; after one tap it is
        // 0.5.
        this.gameObject.GetComponent<AudioSource>().volume = tempSpeed;
    }

    /// <summary>
    /// Waits 2 s, then moves the head left by speed on each unpaused frame until speed is 0.01 or
    /// below. When the head's local x passes -300, it jumps back to 200 and speed resets to 1, so a
    /// train that is not stopped in time comes round again at full speed.
    /// </summary>
    private IEnumerator TubeMove()
    {
        yield return new WaitForSeconds(2f);
        _hpBonus.SetActive(false);
        _canStopTube = true;
        this.gameObject.GetComponent<AudioSource>().Play();
    
        bool successed = false;

        while(speed > 0.01)
        {
            if (_head.transform.localPosition.x < -300)
            {
                _head.transform.localPosition = new Vector3(200, _head.transform.localPosition.y, _head.transform.localPosition.z);
                speed = 1;
            }

            if (!GlobalObject.Instance.isPaused)
            {
                _head.transform.position += speed * new Vector3(-1, 0, 0);
            }
            yield return false;
        }

        float posRight = _gateRight.transform.position.x;
        float posLeft = _gateLeft.transform.position.x;
        foreach(GameObject carriage in _carriageList)
        {
            // World x of this carriage's collider centre: head x plus the carriage's local x and
            // collider offset, scaled by the head's x scale.
            float pos = _head.transform.position.x + (carriage.transform.localPosition.x + carriage.GetComponent<BoxCollider2D>().offset.x) * _head.transform.localScale.x;
            float epsilon = 0.3f;
            // Success needs any one carriage centre within 0.3 units of either gate; the first
            // match ends the search.
            if (Mathf.Abs(pos - posRight) < epsilon || Mathf.Abs(pos - posLeft) < epsilon)
            {
                successed = true;
                break;
            }
        }

        float timeElapsed = 0, duration = 1.0f;
        // Both gates fade in from clear to white over 1 s before the result is applied, whatever
        // the outcome.
        while (timeElapsed < duration)
        {
            float fraction = timeElapsed / duration;
            _gateLeft.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.clear, Color.white, fraction);
            _gateRight.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.clear, Color.white, fraction);

            timeElapsed += Time.deltaTime;
            yield return false;
        }

        if (successed)
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Succeed();
            // On success, SceneFadeInOut handles the ending through sceneEnding. On failure, the
            // same timeout game over as the timer is used.
            GetComponent<SceneFadeInOut>().sceneEnding = true;
            Debug.Log("OK!!!");
        }
        else
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
            Debug.Log("Failed!!!");
        }
    }

    /// <summary>
    /// Every 0.1 to 0.5 s, starts a new person if fewer than maxCount are running; this loop runs
    /// for the life of the component.
    /// </summary>
    private IEnumerator peoples()
    {
        while (true)
        {
            float interval = Random.Range(0.1f, 0.5f);
            yield return new WaitForSeconds(interval);
            if (count < maxCount)
            {
                StartCoroutine(people());
            }
        }
    }

    private IEnumerator people()
    {
        // StartCoroutine runs this body up to the first yield at once, so count rises before
        // peoples checks the cap again.
        count++;
        // The int overload of Random.Range excludes 6, so only indices 0 to 5 are used.
        // _peopleList and _directionList need at least six matching entries.
        int index = Random.Range(0, 6);
        GameObject person = _peopleList[index];
        Vector3 direction = _directionList[index];
        direction.Normalize();
        // Spawns at a random x across the screen, 27% of the screen height up from the bottom; the
        // z of 1 is the depth handed to ScreenToWorldPoint.
        Vector3 positionStart = new Vector3(Random.Range(0f, (float)Screen.width), Screen.height * 0.27f, 1);
        positionStart = Camera.main.ScreenToWorldPoint(positionStart);
        GameObject clonePeople = Instantiate(person, positionStart, Quaternion.identity);
        // The clone stays in _peopleList for its lifetime and is removed before it is destroyed.
        _peopleList.Add(clonePeople);
        clonePeople.SetActive(true);

        clonePeople.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f); 
        clonePeople.GetComponent<SpriteRenderer>().color = new Color(0.1f, 0.1f, 0.1f, 1);
        clonePeople.GetComponent<PolygonCollider2D>().enabled = false;
        // Travels 5 to 10 world units along the normalized direction over 0.25 to 0.5 s.
        Vector3 positionEnd = positionStart + direction * Random.Range(5f, 10f); 

        float timeElapsed = 0, duration = Random.Range(0.25f, 0.5f);
        while (timeElapsed < duration)
        {
            float f = timeElapsed / duration;

            clonePeople.transform.position = Vector3.Lerp(positionStart, positionEnd, f);

            timeElapsed += Time.deltaTime;
            yield return false;
        }

        _peopleList.Remove(clonePeople);
        Destroy(clonePeople);
        count--;
    }
}

/*
 * Runs a timed tap mini-game in which birds spawned on a timer fly across the screen, and the
 * player must tap a randomly chosen number of them before the countdown ends. Start derives the
 * round length from the Difficulty component, publishes it to GlobalObject, and launches
 * generateBirds, which keeps starting one generateBird coroutine per spawn. Each generateBird
 * moves one clone and keeps it in _birdList only while it flies, and Update raycasts taps against
 * that list. Update also drives the countdown UI on the canvas's GameButtons and reports a timeout
 * loss or a success at most once, guarded by the _gameover flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class City2 : MonoBehaviour {

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _prefabBird;

    public float gameDuration = 10f;
    public float minGameDuration = 20f; // easy mode
    public float maxGameDuration = 240f; // hard mode
    /// <summary>
    /// Holds only birds still in flight; generateBird adds a clone on spawn and removes it just
    /// before destroying it, so Update never matches a tap against a destroyed clone.
    /// </summary>
    private List<GameObject> _birdList = new List<GameObject>();
    /// <summary>
    /// Target count, from 3 to 7 inclusive, because the integer Random.Range excludes its upper
    /// bound.
    /// </summary>
    private int _birdNum;
    private int _currentBirdNum;
    private float _timeElapsed;
    private bool _gameover;

    // Use this for initialization
    void Start() {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        // Linear blend between the two limits: a difficulty value of 0 gives 240 s, 1 gives 20 s,
        // and 0.5 gives 130 s.
        gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        _birdNum = Random.Range(3, 8);

        StartCoroutine(generateBirds());
    }

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update() {
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;
        // The remaining time shown here keeps falling below zero after the end; only the progress
        // bar and the score are clamped in the branches below.
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progress);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // GAMEOVER-ed!
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            // The flag makes the loss report fire once, even though isTimeOut stays true on later
            // frames.
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        // TEST: TOUCH ME
        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
        // Touch platforms read only the first finger, and only on the frame it lands; other
        // platforms use the left mouse button's down frame, so holding does not repeat a tap.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                tapPos = Input.touches[0].position;
                isTap = true;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                isTap = true;
            }
        }

        // The fingerId, or -1 for the mouse, asks whether this pointer is over a UI element; taps
        // there, taps during a shake and frames with no tap all skip the game logic.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap == true)
        { // 如果按下的是画面上的 UIs，則先不處理遊戲邏輯
            // The global tap counter is incremented before the game-over check, so taps after the
            // round ends are still counted and shown.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            bool isHitBird = false;
            Ray ray = Camera.main.ScreenPointToRay(tapPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                foreach (GameObject clone in _birdList)
                {
                    // A bird whose sprite is already hidden keeps flying until its path ends, so
                    // the enabled check stops it being counted twice.
                    if (clone == hit.collider.gameObject && clone.GetComponent<SpriteRenderer>().enabled)
                    {
                        clone.GetComponent<SpriteRenderer>().enabled = false;
                        _currentBirdNum++;
                        // Passes a random value from 0.30 to 0.69, the integer range 30..69
                        // divided by 100.
                        GlobalObject.Instance.PlayEffect("Fly", Random.Range(30, 70) / 100.0f);
                        isHitBird = true;
                        break;
                    }
                }
            }

            // A raycast that misses, or hits something not in _birdList, counts as a wrong tap.
            if (!isHitBird)
            {
                GlobalObject.Instance.shake(this.gameObject);
            }

            // Checked only after a tap, so success is registered on the tap that hides the last
            // needed bird; with _birdNum 4, the fourth hit ends the round.
            if (!_gameover && _currentBirdNum >= _birdNum)
            {
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();
                gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
            }
        }
    }

    IEnumerator generateBirds()
    {
        float t = Random.value;
        // Base delay from 1 s (t = 1) to 2 s (t = 0), chosen once; t = 0.5 gives 1.5, so each wait
        // is drawn from 0.75 to 1.5 s.
        float delay = t + (1 - t) * 2.0f;
        while (true)
        {
            float randomT = Random.Range(delay * 0.5f, delay);
            yield return new WaitForSeconds(randomT);
            StartCoroutine(generateBird());
            // Yielding a value that is not a yield instruction waits one frame before the next
            // wait begins.
            yield return false;
        }
    }

    IEnumerator generateBird()
    {
        // 建立 Bird 物件
        Vector3 posBegain = new Vector3(Screen.width, Screen.height * 0.3f, 10.0f);
        // The start is the right screen edge at 30% height, 10 units from the camera; the end is a
        // random x in the left half at the top edge, so each bird heads toward the upper left.
        posBegain = Camera.main.ScreenToWorldPoint(posBegain);
        Vector3 posEnd = new Vector3(
            Random.Range(0, Screen.width * 0.5f),
            Screen.height,
            10.0f);
        posEnd = Camera.main.ScreenToWorldPoint(posEnd);

        GameObject birdClone = Instantiate(_prefabBird, posBegain, Quaternion.identity);
        float timeElapsed = 0;
        // Flight time of 1 to 4 s, with position interpolated linearly by elapsed fraction, so a
        // shorter duration means a faster bird.
        float duration = Random.Range(1.0f, 4.0f);
        birdClone.transform.rotation = _prefabBird.transform.rotation;
        birdClone.transform.localScale = _prefabBird.transform.localScale;
        _birdList.Add(birdClone);

        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            Vector3 posCurrent = Vector3.Lerp(posBegain, posEnd, t);
            birdClone.transform.position = posCurrent;
            timeElapsed += Time.deltaTime;
            if (posCurrent.z > 50)
                break;

            yield return false;
        }
        _birdList.Remove(birdClone);
        Destroy(birdClone);
    }
}

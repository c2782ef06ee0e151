/*
 * Challenges the player to tap a randomly chosen number of birds rising from the bottom of the
 * screen before time runs out. Start sets the round length from Difficulty, picks the target count
 * and starts generateBirds(), which launches a generateBird() flight at a fixed interval. Each
 * flight keeps its clone in _birdList for its lifetime. Update walks that list on a tap, hides the
 * first visible bird under the touch, counts it, and declares the win once the count reaches the
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Pole : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _prefabBird;

    /// <summary>
    /// Birds currently in flight. A tapped bird stays in the list with its sprite disabled until
    /// its flight ends.
    /// </summary>
    private List<GameObject> _birdList = new List<GameObject>();

    /// <summary>
    /// Target in the range 3 to 7, since the integer Range excludes 8.
    /// </summary>
    private int _birdNum;
    private int _currentBirdNum;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;

    private bool _gameover = false;

    void Start()
    {
        // Update gameDuration according to difficulty
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // Same blend as the other rounds: value 0.25 gives 240 * 0.75 + 20 * 0.25 = 185 s.
        gameDuration = maxGameDuration * (1 - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        _birdNum = Random.Range(3, 8);
        StartCoroutine(generateBirds());
    }

    void OnDestroy()
    {

    }

    void Update()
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

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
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

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            Ray ray = Camera.main.ScreenPointToRay(pos);

            bool disappear = false;
            // Only visible birds can be hit, and the break limits a single tap to one bird.
            foreach (GameObject obj in _birdList)
            {
                if (obj.GetComponent<SpriteRenderer>().enabled)
                {
                    if (GlobalObject.Object2DHitByTouch(obj, pos))
                    {
                        obj.GetComponent<SpriteRenderer>().enabled = false;
                        ++_currentBirdNum;
                        GlobalObject.Instance.PlayEffect("Fly", Random.Range(30, 70) / 100.0f);
                        disappear = true;
                        break;
                    }
                }
            }

            if (!disappear)
            {
                GlobalObject.Instance.shake(this.gameObject);
            } 

            // The win is checked only after a tap, so it happens on the tap that hides the last
            // needed bird.
            if (_currentBirdNum >= _birdNum)
            {
                _gameover = true;
                this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                this.gameObject.GetComponent<Difficulty>().Succeed();
            }
        }
    }

    private IEnumerator generateBirds()
    {
        // The interval is chosen once and reused for every bird. For a = 0.5 it is 0.125 + 0.875 =
        // 1.0 s, and all values fall between 0.25 and 1.75 s.
        float a = Random.value;
        float delay = a * 0.25f + (1 - a) * 1.75f;

        while (true)
        {
            yield return new WaitForSeconds(delay);

            StartCoroutine(generateBird());

            yield return false;
        }
    }

    private IEnumerator generateBird()
    {
        // Each bird starts at a random x within the middle 70% of the screen, on the bottom edge,
        // 20 units from the camera, and rises 20 world units along y.
        Vector3 posBegain = new Vector3(Random.Range(Screen.width * 0.15f, Screen.width * 0.85f), 
                                        0f, 
                                        20f);
        posBegain = Camera.main.ScreenToWorldPoint(posBegain);
        Vector3 posEnd = posBegain + new Vector3(0f, 20f, 0f);
        GameObject birdClone = Instantiate(_prefabBird, posBegain, Quaternion.identity);

        float timeElapsed = 0.0f;
        float duration = Random.Range(2.5f, 5.5f);

        // Instantiate was given the identity rotation, so the prefab's rotation and scale are
        // reapplied here.
        birdClone.transform.rotation = _prefabBird.transform.rotation;
        birdClone.transform.localScale = _prefabBird.transform.localScale;

        _birdList.Add(birdClone);

        while (timeElapsed < duration)
        {
            float factor = timeElapsed / duration;
            Vector3 pos = Vector3.Lerp(posBegain, posEnd, factor);
            birdClone.transform.position = pos;
            timeElapsed += Time.deltaTime;

            // The lerp changes only y, so this early exit applies only when the start point
            // already lies past z = 50 in world space.
            if (pos.z > 50.0f)
            {
                break;
            }

            yield return false;
        }

        _birdList.Remove(birdClone);
        Destroy(birdClone);
    }


}

/*
 * Runs a timed round in which three birds must be tapped as they drift from near the camera toward
 * the far clip plane. Start resets the global score, fits the round length to Difficulty and
 * starts generateBirds, which spawns one generateBird coroutine per interval. Each generateBird
 * keeps its clone in _birdList until the bird is touched, passes z 0 or runs out of time, then
 * removes and destroys it. Update raycasts taps against that list, marks hit birds through their
 * Bird component, and checks every frame whether enough birds were touched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SceneCity : MonoBehaviour
{
    public float gameDuration = 5f;
    public float minGameDuration = 20f; // easy mode
    public float maxGameDuration = 240f; // hard mode
    private float _timeElapsed;
    private int _birdNum;
    private int _currentBirdNum;
    private bool _gameover;


    [SerializeField]
    private GameObject _bird;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _safeArea;

    private void Start()
    {
        // Zeroes the shared score before the first Update writes the remaining time into it.
        GlobalObject.Instance.score = 0;
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        _birdNum = 3;
        // Restores the normal time scale, so Time.deltaTime and WaitForSeconds, which the timer
        // and the spawns rely on, advance at real speed.
        Time.timeScale = 1;

        StartCoroutine(generateBirds());
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - progress);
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
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        // TEST: TOUCH ME
        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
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

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap == true)
        { // 如果按下的是画面上的 UIs，則先不處理遊戲邏輯
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (GlobalObject.Instance.HandleSecretItemClick(this.gameObject, tapPos))
            {
                return;
            }
            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
            }
            else
            {
                Ray ray = Camera.main.ScreenPointToRay(tapPos);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    foreach (GameObject clone in _birdList)
                    {
                        // Any hit on a listed clone counts; the Bird flag then makes that bird's
                        // generateBird loop stop and destroy it on a later frame.
                        if (clone == hit.collider.gameObject)
                        {
                            clone.GetComponent<Bird>().isTouched = true;
                            _currentBirdNum++;
                            GlobalObject.Instance.PlayEffect("Fly", Random.Range(30, 70) / 100.0f);
                            break;
                        }
                    }
                }
                else
                {
                    // Only a raycast that hits nothing shakes; a hit on a collider that is not a
                    // bird neither counts nor shakes.
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
        }

        // Checked every frame rather than only on taps, so success is registered as soon as the
        // third bird is counted.
        if (!_gameover && _currentBirdNum >= _birdNum)
        {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Succeed();
            GetComponent<SceneFadeInOut>().sceneEnding = true;
        }
    }

    IEnumerator generateBirds()
    {
        // With _birdNum 3, the base delay is 30 / 6 = 5 s, and each wait is drawn from 1.25 to 5
        // s.
        float delay = 30f / (_birdNum * 2);
        while (true)
        {
            float randomT = Random.Range(delay * 0.25f, delay);
            yield return new WaitForSeconds(randomT);
            StartCoroutine(generateBird());
            yield return false;
        }

    }

    IEnumerator generateBird()
    {
        // 建立 Bird 物件
        float width = Screen.width;
        float height = Screen.height;
        // The start sits on the near clip plane at 30% of the width and 30–70% of the height; the
        // end lies on the far clip plane near the middle of the screen, so birds move away from
        // the camera.
        Vector3 posBegain = new Vector3(
            Random.Range(width * 0.3f, width * 0.3f),
            Random.Range(height * 0.3f, height * 0.7f),
            Camera.main.nearClipPlane);
        posBegain = Camera.main.ScreenToWorldPoint(posBegain);
        Vector3 posEnd = new Vector3(
            Random.Range(width * 0.2f, width * 0.8f),
            Random.Range(height * 0.4f, height * 0.6f),
            Camera.main.farClipPlane);
        posEnd = Camera.main.ScreenToWorldPoint(posEnd);

        GameObject birdClone = Instantiate(_bird, posBegain, Quaternion.identity);
        float timeElapsed = 0;
        // A 400 to 500 s interpolation makes each bird drift slowly; the loop also ends once the
        // bird is touched or its z exceeds 0.
        float duration = Random.Range(400f, 500f);
        _birdList.Add(birdClone);

        while (timeElapsed < duration && !birdClone.GetComponent<Bird>().isTouched)
        {
            float t = timeElapsed / duration;
            Vector3 posCurrent = Vector3.Lerp(posBegain, posEnd, t);
            birdClone.transform.position = posCurrent;
            timeElapsed += Time.deltaTime;
            if (posCurrent.z > 0)
                break;

            yield return false;
        }
        _birdList.Remove(birdClone);
        Destroy(birdClone);
    }

    IEnumerator coDelayNextLevel()
    {
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// A field initializer, so the list exists before Start launches any spawn, even though it is
    /// declared last.
    /// </summary>
    private List<GameObject> _birdList = new List<GameObject>();
}

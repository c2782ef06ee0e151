/*
 * Runs a timed level in which the sun pops up at random spots around the sky, and the player must
 * tap it a set number of times, 1, 3 or 5 depending on the level entry. Start picks the target
 * count and starts blink, which keeps going by restarting itself after each pulse. Update counts
 * down the timer and score and fails once on timeout. It raycasts each accepted tap, flashes the
 * screen and counts a hit when the ray meets the sun's collider, then starts the scene fade when
 * the hits reach the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class SceneSpin : MonoBehaviour
{
    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240f;

    [SerializeField]
    private GameObject _sun;
    [SerializeField]
    private GameObject _sky;

    /// <summary>
    /// Hits on the sun so far; compared against _scoreNum every frame.
    /// </summary>
    int _currentScoreNum;
    float _timeElapsed;

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _world;
    
    /// <summary>
    /// Number of hits needed to win; Start replaces it from the level data.
    /// </summary>
    private int _scoreNum = 1;

    private bool _gameover;
    // Use this for initialization
    void Start()
    {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
        // Reads element 2 of the current level's entry: 0 asks for 1 hit, 1 for 3, and any other
        // value for 5.
        int level = (int)GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][2];

        if (level == 0) {
            _scoreNum = 1;
        } else if (level == 1) {
            _scoreNum = 3;
        } else {
            _scoreNum = 5;
        }

        StartCoroutine(blink());
    }

    void OnDestroy()
    {
    }
    // Update is called once per frame


    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progress);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0);
        }

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        bool validMouse = false;

        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    validMouse = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                validMouse = true;
            }
        }
        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && GlobalObject.Instance.isShaking == false) && validMouse)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            // 判断是否击中对象
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // A ray that hits some other collider neither scores nor shakes; only a ray that hits
            // nothing shakes _world.
            if (Physics.Raycast(ray, out hit))
            {
                if (_sun == hit.collider.gameObject)
                {
                    gameObject.GetComponent<SceneFadeInOut>().flashScreen();
                    _currentScoreNum++;
                }
            }
            else
            {
                GlobalObject.Instance.shake(_world);
            }
        }

        // Checked every frame, so the win lands on the frame the hit count reaches the target,
        // e.g. on the third hit when _scoreNum is 3.
        if (!_gameover && (_currentScoreNum >= _scoreNum))
        {
            _gameover = true;
            
            GetComponent<SceneFadeInOut>().sceneEnding = true;
            gameObject.GetComponent<Difficulty>().Succeed();
        }
    }

     IEnumerator blink()
    {
        Vector3 skyCenter = _sky.GetComponent<Transform>().position;
        float radiusMix = UnityEngine.Random.value;
        // The radius is 2 minus radiusMix, between 1 and 2 units, and the sun sits around the
        // sky's centre in the x–z plane at the sky's height.
        float skyRadius = radiusMix + (1f - radiusMix) * 2f;
        float angle = UnityEngine.Random.Range(0f, 360f);
        Vector3 newPos = new Vector3(skyCenter.x + skyRadius * Mathf.Cos(angle), skyCenter.y, skyCenter.z + skyRadius * Mathf.Sin(angle));
        _sun.transform.position = newPos;
        // Zero scale hides the sun at its new spot for the random 0.25 to 1 second delay.
        _sun.transform.localScale = new Vector3(0, 0, 1);
        float delay = UnityEngine.Random.Range(0.25f, 1.0f);
        yield return new WaitForSeconds(delay);

        float timeElapsed = 0;
        float duration = UnityEngine.Random.Range(1f, 3f);

        float maxScale = UnityEngine.Random.Range(2f, 4f);
        while (timeElapsed < duration * 0.5f)
        {
            // Over the first half period the sine part goes 0 to 1 to 0, so the scale starts at
            // half of maxScale, peaks at the quarter mark and falls back to half: with duration 2
            // and maxScale 3 it goes 1.5, then 3 at 0.5 s, then 1.5 near 1 s.
            float scaleFactor = 0.5f + 0.5f * Mathf.Sin(2f * Mathf.PI * timeElapsed / duration);
            float newScale = maxScale * scaleFactor;
            _sun.transform.localScale = new Vector3(newScale, newScale, 1);
            timeElapsed += Time.deltaTime;
            yield return false;
        }

         // A fresh blink starts before this one ends, which chains the pulses without an outer
         // loop; the chain stops only when the object's coroutines stop.
         StartCoroutine(blink());

        yield break;
    }
}

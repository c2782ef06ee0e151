/*
 * Runs a timed tap level. Each frame it counts down the level time on the canvas's GameButtons,
 * fails once on timeout, and turns an accepted tap into a hit test against the raindrop and then
 * the boy. Tapping the raindrop switches the Animator to the boy. Tapping the boy wins: it shows
 * the unlock, records the umbrella achievement and moves to the next level after one second.
 * OnUmbrellas starts an endless coroutine that spawns grey umbrellas flying past the boy along z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RainSnow1 : MonoBehaviour
{
    /// <summary>
    /// Start always overwrites this from the difficulty value.
    /// </summary>
    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240f;


    [SerializeField]
    private GameObject _rainDrop;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _prefabUmbrella;
    [SerializeField]
    private GameObject _boy;
    [SerializeField]
    private GameObject _prefabUnlock;
    
    private bool _gameover;
    private float _timeElapsed;

    // Use this for initialization
    void Start()
    {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        // Linear blend between the two bounds: a difficulty value of 0 gives 240 s, 1 gives 20 s
        // and 0.5 gives 130 s; GlobalObject keeps a copy.
        gameDuration = maxGameDuration * (1f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
    }
    void OnDestroy()
    {
    }
    // Update is called once per frame


    void Update()
    {
        // Time keeps running after the game ends, so the rest time passed to UpdateRestTime goes
        // below zero once time is up, while the progress bar is clamped at 0 below.
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progress < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progress);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
        }

        // The _gameover guard makes the timeout failure fire only once, and not at all after a
        // win.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 mousePos = new Vector3(0, 0, 0);
        bool validMouse = false;

        RuntimePlatform platform = Application.platform;
        // On mobile only the first frame of touch 0 counts; on other platforms only the frame the
        // left mouse button goes down.
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePos = Input.touches[0].position;
                    validMouse = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
                validMouse = true;
            }
        }
        // A tap counts only when it is not over a UI element (the touch's fingerId on mobile, -1
        // for the mouse) and no shake is running.
        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && GlobalObject.Instance.isShaking == false) && validMouse)
        {
            // The tap counter rises for every accepted tap, even after the game has ended.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            // The raindrop is tested before the boy, so where both are active and overlap, the
            // raindrop takes the tap.
            if (_rainDrop.activeSelf && GlobalObject.Object3DHitByTouch(_rainDrop, mousePos))
            {
                gameObject.GetComponent<Animator>().SetBool("SwitchToBoy", true);
            }
            else if (_boy.activeSelf && GlobalObject.Object3DHitByTouch(_boy, mousePos))
            {
                _prefabUnlock.GetComponent<Unlock>().showOnce();
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();

                GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_UMBRELLA, 100);

                // The one-second delay lets the win show before the Animator is told to move on.
                StartCoroutine(coDelayGoToNextLevel());
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }

    public void OnUmbrellas()
    {
        StartCoroutine(coUmbrellas());
    }

    /// <summary>
    /// Starts one umbrella every 0.5 to 1 seconds for as long as the coroutine keeps running.
    /// </summary>
    IEnumerator coUmbrellas()
    {
        while (true)
        {
            StartCoroutine(coUmbrella());
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.0f));
            yield return false;
        }
    }

    IEnumerator coUmbrella()
    {
        float startMix = UnityEngine.Random.value;
        // startMix in [0,1] places the start between x+50 and x-50 around the boy, 100 units in front on
        // z.
        Vector3 srcPos = new Vector3(_boy.transform.position.x - startMix * 50f + (1 - startMix) * 50f, _boy.transform.position.y + 3f, _boy.transform.position.z - 100f);
        float endMix = UnityEngine.Random.value;
        // The end point lies within 5 units of the boy on x and 100 units past him on z, so each
        // umbrella crosses 200 units of z and narrows in on his line.
        Vector3 dstPos = new Vector3(_boy.transform.position.x - endMix * 5f + (1 - endMix) * 5f, _boy.transform.position.y + 3f, _boy.transform.position.z + 100f);
        Vector3 dir = dstPos - srcPos;
        dir.Normalize();
        GameObject umbrellaClone = Instantiate(_prefabUmbrella, srcPos, Quaternion.identity);

        float tiltMix = UnityEngine.Random.value;
        // Tilt ranges from -60 degrees at tiltMix = 0 to -90 degrees at tiltMix = 1.
        float roateAngle = -90f * tiltMix - 60f * (1 - tiltMix);
        umbrellaClone.transform.RotateAround(umbrellaClone.transform.position, Vector3.left, roateAngle);

        float greyMix = UnityEngine.Random.value;
        // Grey level runs from 0.1 at greyMix 0 to 0.35 at greyMix 1, which keeps the umbrellas
        // dark.
        float lum = greyMix * 0.25f + 0.1f;
        umbrellaClone.GetComponent<SpriteRenderer>().color = new Color(lum, lum, lum);

        float speedMix = UnityEngine.Random.value;
        // Speed runs from 100 at speedMix = 0 down to 25 at speedMix = 1.
        float speed = speedMix * 25f + (1f - speedMix) * 100f;
        // Velocity is set again each frame, so the flight holds a constant speed along dir; the
        // clone is destroyed once it is more than 200 units beyond the boy on z.
        while (umbrellaClone.transform.position.z < _boy.transform.position.z + 200f)
        {
            umbrellaClone.GetComponent<Rigidbody>().velocity = speed * dir;
            yield return false;
        }
        Destroy(umbrellaClone);
    }

    IEnumerator coDelayGoToNextLevel()
    {
        yield return new WaitForSeconds(1.0f);
        gameObject.GetComponent<Animator>().SetBool("GotoNextLevel", true);
    }
}

/*
 * Resets the static game-state flags on Start. Each frame it turns a tap (mobile) or mouse press
 * into a world point, tests that point against the 2D box colliders of five scene objects, and
 * sets the matching Animator bool on its own GameObject. At most one object reacts per click,
 * checked in a fixed order. When the static gameOver flag becomes true, it calls OnGameOver on gbs
 * exactly once, using overShown as a latch.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameScene : MonoBehaviour {
    [SerializeField]
    private GameObject _alarmClock;
    [SerializeField]
    private GameObject _desklamp;
    [SerializeField]
    private GameObject _slippers;
    [SerializeField]
    private GameObject _curtain;
    [SerializeField]
    private GameObject _bed;

    /// <summary>
    /// Static, so these values survive scene reloads. Start resets them each time the scene begins.
    /// </summary>
    public static bool gamePaused;
    public static bool gameOver;
    public static bool overShown;

    public static int scoreNum;

    public static GameButtons gbs;

    void Start () {
        gamePaused = false;
        gameOver = false;
        overShown = false;

        scoreNum = 0;

        // Restores normal time in case the previous scene was left with timeScale at 0.
        Time.timeScale = 1;
    }
    void FixedUpdate() {
        
    }
    void Update() {
        Vector3 pos3d = Vector3.zero;
        bool isclick = false;
        // On Android and iOS only the frame the touch begins counts, elsewhere only the frame the
        // mouse goes down.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                pos3d = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                isclick = true;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                pos3d = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                isclick = true;
            }
        }
        if (isclick)
        {
            // Bounds.Contains is a 3D test, so the click's z is swapped for the collider's centre
            // z. Otherwise the camera-plane depth could miss the box. Inactive objects are
            // skipped. Because of the else-if chain, overlapping colliders resolve in order: alarm
            // clock, desk lamp, bed, slippers, curtain.
            if(_alarmClock.activeSelf && _alarmClock.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(pos3d.x, pos3d.y, _alarmClock.GetComponent<BoxCollider2D>().bounds.center.z)))
            {
                // The bool is only ever set to true here, so repeated clicks leave it true.
                gameObject.GetComponent<Animator>().SetBool("TurnOffAlarmClock", true);
                Debug.Log("alarm clock");
            }
            else if (_desklamp.activeSelf && _desklamp.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(pos3d.x, pos3d.y, _desklamp.GetComponent<BoxCollider2D>().bounds.center.z)))
            {
                gameObject.GetComponent<Animator>().SetBool("TurnOnDeskLamp", true);
                Debug.Log("desk lamp");
            }
            else if (_bed.activeSelf && _bed.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(pos3d.x, pos3d.y, _bed.GetComponent<BoxCollider2D>().bounds.center.z)))
            {
                gameObject.GetComponent<Animator>().SetBool("GetUp", true);
                Debug.Log("bed");
            }
            else if (_slippers.activeSelf && _slippers.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(pos3d.x, pos3d.y, _slippers.GetComponent<BoxCollider2D>().bounds.center.z)))
            {
                gameObject.GetComponent<Animator>().SetBool("PutOnSlipers", true);
                Debug.Log("slippers");
            }
            else if (_curtain.activeSelf && _curtain.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(pos3d.x, pos3d.y, _curtain.GetComponent<BoxCollider2D>().bounds.center.z)))
            {
                gameObject.GetComponent<Animator>().SetBool("GragCurtain", true);
                Debug.Log("curtain");
            }
        }

        // overShown ensures OnGameOver fires on the first frame gameOver is seen and never again
        // until Start resets it.
        if (gameOver && !overShown) {
            overShown = true;
            gbs.OnGameOver();
        }
    }
}

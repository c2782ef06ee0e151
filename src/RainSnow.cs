/*
 * Steers a drifting, sinking snowflake into a pair of hands; each tap pushes it sideways toward
 * them. Start sets the round length from Difficulty, places the snow at a random point on a ring
 * around the origin and starts snowAction(), which applies random sideways forces for the rest of
 * the scene. Update lowers the snow every frame and turns a tap into a velocity toward the hands.
 * It ends the round as a win when the snow is inside the hands' collider bounds, or as a loss when
 * it drops below y = 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RainSnow : MonoBehaviour
{
    [SerializeField]
    private GameObject _snow;
    [SerializeField]
    private GameObject _girl;
    [SerializeField]
    private GameObject _hands;
    [SerializeField]
    private GameObject _canvas;

    private bool _gameover = false;

    public float gameDuration = 20f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;

    void Start()
    {
        // Update gameDuration according to difficulty
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // Value 0 gives 240 s, value 1 gives 20 s, and 0.5 gives 130 s.
        gameDuration = maxGameDuration * (1 - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        StartCoroutine(snowAction());

        // These are the integer overloads, so radius is 5 to 9 and degrees 0 to 359. For radius 5
        // at 90 degrees the snow starts near x = 0, z = 5.
        float radius = Random.Range(5, 10);
        float degrees = Random.Range(0, 360);
        float x = radius * Mathf.Cos(degrees * Mathf.PI / 180);
        float z = radius * Mathf.Sin(degrees * Mathf.PI / 180);
        _snow.transform.position = new Vector3(x, _snow.transform.position.y, z);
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
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
        }

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        // Lowers the snow a fixed 0.5 units every frame on top of its Rigidbody motion; from y =
        // 10 it drops below zero on the 21st frame.
        _snow.transform.position -= new Vector3(0, 0.5f, 0);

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

            // Only the horizontal direction is used. If the snow is straight above the hands, the
            // flattened vector is zero, and the push sets the x and z velocity to zero.
            Vector3 toHands = _hands.transform.position - _snow.transform.position;
            toHands.y = 0;
            toHands.Normalize();
            _snow.GetComponent<Rigidbody>().velocity = new Vector3(5 * toHands.x, _snow.GetComponent<Rigidbody>().velocity.y, 5 * toHands.z);
        }

        // Bounds.Contains tests the collider's axis-aligned box, not its exact shape. The win is
        // checked before the fall, so a frame that meets both counts as a win.
        if (_hands.GetComponent<Collider>().bounds.Contains(_snow.transform.position) && !_gameover)
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Succeed();
            this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
        }

        if (_snow.transform.position.y < 0.0f && !_gameover)
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }
    }

    /// <summary>
    /// Pushes the snow in one random horizontal direction with a small force for up to 2 s,
    /// spinning it at 30 degrees per second around its own vertical axis. It then starts a fresh
    /// copy with new random values, so the drift never stops.
    /// </summary>
    private IEnumerator snowAction()
    {
        float timeElapsed = 0.0f;
        float duration = Random.Range(0.0f, 2.0f);
        float speed = Random.Range(0.05f, 0.2f);
        Vector3 direction = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        direction.Normalize();

        while (timeElapsed < duration)
        {
            _snow.GetComponent<Rigidbody>().AddForce(direction * speed);
            _snow.transform.RotateAround(_snow.transform.position, Vector3.up, 30f * Time.deltaTime);
            timeElapsed += Time.deltaTime;
            yield return false;
        }

        StartCoroutine(snowAction());
    }

}

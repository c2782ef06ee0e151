/*
 * Runs a bird-steering minigame: the bird starts on a random point ten units from the sun, and the
 * round is won when the bird gets close enough to the sun before time runs out. Two coroutines
 * alternate, each starting the other: coSlide turns the bird in a slow circle and drifts it until
 * the _Flying flag is set, then coFly pushes it forward and upward for one second and hands back.
 * Update runs the countdown and score, makes the camera track the bird, and turns a tap on the
 * bird into the flag that ends a slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;                 // Need namespace for button script.

 public class Fly : MonoBehaviour
{
    [SerializeField]
    private GameObject _bird;
    [SerializeField]
    private GameObject _cloud;
    [SerializeField]
    private GameObject _clouds;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _sun;
    [SerializeField]
    private SpriteRenderer _spriteBorder;

    /// <summary>
    /// Replaced in Start by a blend of maxGameDuration and minGameDuration, so the value set here
    /// is not what the round uses.
    /// </summary>
    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;

    private float _rotDir = 1.0f;

    /// <summary>
    /// Shared switch between Update and the coroutines: a tap on the bird sets it true to end
    /// coSlide's loop, and coFly resets it to false when its second of flight is over.
    /// </summary>
    private bool _Flying = false;
    /// <summary>
    /// Set once, on timeout or on reaching the sun; after that, taps only shake and neither end
    /// check fires again.
    /// </summary>
    private bool _gameover;

    // Start is called before the first frame update
    void Start()
    {
        float v = gameObject.GetComponent<Difficulty>().GetValue();
        // Blends the two limits by difficulty: v = 0 gives maxGameDuration (240 s), v = 1 gives
        // minGameDuration (20 s), and v = 0.5 gives 130 s.
        gameDuration = maxGameDuration * (1.0f - v) + minGameDuration * v;

        GlobalObject.Instance.gameDuration = gameDuration;

         float xRand = Random.value;
         float distanceFromSun = 10.0f;
         // A random angle in radians places the bird on a circle of radius distanceFromSun around
         // the sun's x and y, keeping the bird's own z.
         float rad = Mathf.PI * 2.0f * Random.value;
         float xPos = (distanceFromSun * Mathf.Cos(rad)) + _sun.transform.position.x;
         float yPos = (distanceFromSun * Mathf.Sin(rad)) + _sun.transform.position.y;

         _bird.transform.position = new Vector3(xPos, yPos, _bird.transform.position.z);

         // The heading is built from the placement coordinates themselves, normalized, and then
         // turned 90 degrees about the bird's own forward axis.
         Vector3 forwardVector = new Vector3(xPos, yPos, 0.0f);
         forwardVector.Normalize();
         _bird.transform.up = forwardVector;
         _bird.transform.RotateAround(_bird.transform.position, _bird.transform.forward, 90.0f);

        // iterate every cloud.
        foreach(Transform t in _clouds.transform)
        {
            GameObject c = t.gameObject;
            Vector3 p0 = c.transform.position;
            // Each cloud's scale comes from GlobalObject.p2s applied to the cloud's z and the
            // camera's z with the constants shown. This runs once, so the clouds keep that scale
            // for the whole scene.
            float s = GlobalObject.p2s(p0.z, Camera.main.transform.position.z, 1.0f, 3.0f, 20.0f);
            c.transform.localScale = new Vector3(s, s, s);
        }

        StartCoroutine(coSlide());
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progressRatio = _timeElapsed / gameDuration;
        // Rest time goes negative once elapsed time passes gameDuration; in that case progress and
        // score are set to zero below instead.
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progressRatio < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progressRatio);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        // The _gameover guard makes the difficulty failure and the game over fire once, rather
        // than on every frame after the timer runs out.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut() == true)
        {
            _gameover = true;
            GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType((int)GlobalObject.GameOverType.GAMEOVER_FAIL);
        }
        // camera follow bird
        Camera.main.transform.position = new Vector3(_bird.transform.position.x, _bird.transform.position.y, Camera.main.transform.position.z);

        Vector3 hitPos = Vector3.zero;
        bool fTouch = false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    hitPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);

                    fTouch = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                hitPos = Input.mousePosition;
                fTouch = true;
            }
        }

        // Bird scale follows its z through p2s every frame, so height changes made by the
        // coroutines show up as changes in size.
        float scale = GlobalObject.p2s(_bird.transform.position.z, Camera.main.transform.position.z, 0.2f, 1.0f, 20.0f);
        _bird.transform.localScale = new Vector3(scale, scale, scale);

        // Touches over UI elements, and taps made while a shake is running, are ignored entirely
        // and do not count as taps.
        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking) && fTouch == true)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover == true)
            {
                // ignore touch;
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            else
            {
                // A hit on the bird while it is sliding flips _rotDir and sets the flag that
                // starts a flight. A hit while it is already flying, or a tap anywhere else, only
                // shakes.
                if (GlobalObject.Object2DHitByTouch(_bird, hitPos) == true)
                {
                    // 날고 있으면 눌러도 반응 없음.
                    if (_Flying == true)
                    {
                        GlobalObject.Instance.shake(gameObject);
                    }
                    else
                    {
                        _rotDir = -_rotDir;
                        _Flying = true;
                    }
                }
                else
                {
                    GlobalObject.Instance.shake(gameObject);
                }
            }
        }

        // Win test: the squared x/y distance between bird and sun is compared with 0.45 times the
        // sun sprite's horizontal half-width. For example, with a half-width of 2, the squared
        // distance must drop below 0.9.
        if (_gameover == false && Vector2.SqrMagnitude(new Vector2(_bird.transform.position.x, _bird.transform.position.y) - new Vector2(_sun.transform.position.x, _sun.transform.position.y)) < _sun.GetComponent<SpriteRenderer>().bounds.extents.x * 0.45f)
        {
            _gameover = true;
            GetComponent<Difficulty>().Succeed();

            StartCoroutine(coGameOver());
        }
    }

    private IEnumerator coFly()
    {
        float timeElapsed = 0.0f;
        _bird.GetComponent<Animator>().SetBool("Fly", true);
        float duration = 1.0f;
        float height = _bird.transform.position.z;

        while (timeElapsed < duration)
        {
            Vector3 forwardVector = _bird.transform.up;
            forwardVector.Normalize();
            // Moves are fixed steps per frame, not scaled by deltaTime. At 60 frames per second,
            // the one-second flight covers about 2.7 units and raises z by up to 7.5, with the cap
            // at 20 applied each step.
            _bird.transform.position += forwardVector * 0.045f;
            height += 0.125f;
            height = height < 20.0f ? height : 20.0f;

            _bird.transform.position = new Vector3(_bird.transform.position.x, _bird.transform.position.y, height);
            // check position
            if (_bird.transform.position.x > _spriteBorder.bounds.max.x)
            {
                _bird.transform.position = new Vector3(_spriteBorder.bounds.min.x, _bird.transform.position.y, _bird.transform.position.z);
            }
            if (_bird.transform.position.x < _spriteBorder.bounds.min.x)
            {
                _bird.transform.position = new Vector3(_spriteBorder.bounds.max.x, _bird.transform.position.y, _bird.transform.position.z);
            }
            if (_bird.transform.position.y > _spriteBorder.bounds.max.y)
            {
                _bird.transform.position = new Vector3(_bird.transform.position.x, _spriteBorder.bounds.min.y, _bird.transform.position.z);
            }
            if (_bird.transform.position.y < _spriteBorder.bounds.min.y)
            {
                _bird.transform.position = new Vector3(_bird.transform.position.x, _spriteBorder.bounds.max.y, _bird.transform.position.z);
            }

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        // The flag must be cleared before coSlide starts, because coSlide loops only while _Flying
        // is false and would exit at once if the flag were still true.
        _Flying = false;
        StartCoroutine(coSlide());
    }

    private IEnumerator coSlide()
    {
        float timeElapsed = 0.0f;
        _bird.GetComponent<Animator>().SetBool("Fly", false);
        while(_Flying == false)
        {
            // Rotates 0.75 degrees per frame around world z, which is about 45 degrees per second
            // at 60 frames per second, so the slide traces a circle.
            _bird.transform.RotateAround(_bird.transform.position, Vector3.forward, 0.75f);
            Vector3 forwardVector = _bird.transform.up;
            forwardVector.Normalize();
            _bird.transform.position += forwardVector * 0.02f;
            // z is kept from going below zero here; the slide itself does not change z.
            if(_bird.transform.position.z < 0.0f)
            {
                _bird.transform.position = new Vector3(_bird.transform.position.x, _bird.transform.position.y, 0.0f);
            }

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        StartCoroutine(coFly());
    }

    private IEnumerator coGameOver()
    {
        float timeElapsed = 0.0f;
        float duration = 3.0f;

        // Scales this scene object, not the bird, up to 5 over three seconds while the bird fades
        // to transparent. The bird is then hidden and SceneFadeInOut is told to end the scene.
        Vector3 scale0 = this.gameObject.transform.localScale;
        Vector3 scale1 = new Vector3(5.0f, 5.0f, 5.0f);

        Color color0 = _bird.GetComponent<SpriteRenderer>().color;

        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;

            this.gameObject.transform.localScale = Vector3.Lerp(scale0, scale1, t);
            _bird.GetComponent<SpriteRenderer>().color = Color.Lerp(color0, Color.clear, t);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        _bird.SetActive(false);
        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}

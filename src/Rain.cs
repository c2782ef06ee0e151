/*
 * Asks the player to pick one of three tappable objects, a boy, a trunk and a phone, where
 * GlobalObject.Instance.drawState[1] decides the right one. A value of 0 selects the boy, 1 the
 * trunk, and any other value the phone. Start sets the round length from Difficulty; Update counts
 * down, reads one tap per frame and resolves it. A correct pick calls Succeed and sets the
 * Animator's NextLevel flag, and a wrong pick calls Failed and starts the FadeToSprite fade. Once
 * _gameover is set, Update returns at its top, so the timer and taps stop for the rest of the
 * scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Rain : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _btnBoy;
    [SerializeField]
    private GameObject _btnTrunk;
    [SerializeField]
    private GameObject _btnPhone;
    public FadeToSprite fts;

    private float _timeElapsed;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;

    /// <summary>
    /// Set by any of the three picks, after which Update does nothing.
    /// </summary>
    public bool _gameover = false;

    void Start()
    {
        // Update gameDuration according to difficulty
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // Value 0 gives 240 s and value 1 gives 20 s, with a linear blend in between.
        gameDuration = maxGameDuration * (1 - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    void Update()
    {
        if (_gameover)
        {
           return;
        }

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

        if (_canvas.GetComponent<GameButtons>().isTimeOut())
        {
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
        // Taps over UI elements or during a shake are ignored; every other tap raises the tap
        // counter before it is resolved.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && touched)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // The secret item handler gets the tap first; when it consumes the tap, no pick is
            // made.
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, pos))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // Each branch tests the buttons in the same order, boy, trunk, phone, so a tap that
            // overlaps two active buttons counts as the first. Inactive buttons are skipped even
            // when the touch lands on them.
            if (GlobalObject.Instance.drawState[1] == 0)
            {
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Succeed();
                    this.gameObject.GetComponent<Animator>().SetBool("NextLevel", true);

                } 
                else if (_btnTrunk.activeSelf && GlobalObject.Object2DHitByTouch(_btnTrunk, pos))
                {
                    _gameover = true; ;
                    this.gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();
                }
                else if (_btnPhone.activeSelf && GlobalObject.Object2DHitByTouch(_btnPhone, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();
                }
                else 
                {
                    // A tap that misses all three active buttons only shakes, and the round goes
                    // on.
                    GlobalObject.Instance.shake(this.gameObject);
                }
            } 
            else if (GlobalObject.Instance.drawState[1] == 1)
            {
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();

                }
                else if (_btnTrunk.activeSelf && GlobalObject.Object2DHitByTouch(_btnTrunk, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Succeed();
                    this.gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                }
                else if (_btnPhone.activeSelf && GlobalObject.Object2DHitByTouch(_btnPhone, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
            else
            {
                // Any drawState[1] value other than 0 or 1, including a negative one, makes the
                // phone the right choice.
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();

                }
                else if (_btnTrunk.activeSelf && GlobalObject.Object2DHitByTouch(_btnTrunk, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();
                }
                else if (_btnPhone.activeSelf && GlobalObject.Object2DHitByTouch(_btnPhone, pos))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Succeed();
                    this.gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }

              
        }
        
    }

    /// <summary>
    /// Plays the AudioSource attached to the boy button.
    /// </summary>
    void OnHangUp()
    {
        _btnBoy.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Ends the game with LOSE_TIMEOUT, the same type a timeout uses, so a wrong pick finishes like
    /// a timed-out round.
    /// </summary>
    public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
    }
}

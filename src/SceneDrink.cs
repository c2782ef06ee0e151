/*
 * Runs a drinking round in which, within a difficulty-scaled time limit, the player must tap the
 * glass while the scene's Animator is still in its starting state. Start sets the duration, shares
 * it through GlobalObject and fixes the animation speed. Update advances the timer, updates
 * GameButtons progress, rest time and score, and ends in a timeout loss once GameButtons reports
 * one; it then handles a fresh tap. The shared monolog, HP bonus and secret item handlers get the
 * tap first; after that, a glass hit in the right state wins and a miss shakes.
 */
using UnityEngine;
using SmartLocalization;

public class SceneDrink : MonoBehaviour
{
    public float gameDuration = 5f;
    /// <summary>
    /// Animator speed applied on the winning tap; Start sets it to 1.
    /// </summary>
    private float _velocity = 1f;
    [SerializeField] public GameObject _btnGlass;
    [SerializeField] private GameObject _canvas;
    [SerializeField] public GameObject _waterFall;
    [SerializeField] public GameObject _water;
    private float _timeElapsed;
    private bool _gameover;
    
    public float minGameDuration = 20f;
    public float maxGameDuration = 240f;
    // Use this for initialization
    void Start()
    {
        float difficultyValue = gameObject.GetComponent<Difficulty>().GetValue();
        // With the default 240 and 20 and a difficulty of 0.25, this gives 240 * 0.75 + 20 * 0.25
        // = 185 seconds.
        gameDuration = maxGameDuration * (1 - difficultyValue) + minGameDuration * difficultyValue;
        GlobalObject.Instance.gameDuration = gameDuration;
        var r = UnityEngine.Random.value;

        _velocity = 1;
    }

    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;//0~1
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        // With gameDuration 10 and 4 seconds gone, progress is 0.4, the bar shows 0.6 and the
        // score is 6.
        if (progress < 1) {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - progress);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        } else {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // Only the first timeout frame calls Failed and the game-over handler.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut()) {
            _gameover = true;
            gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 mousePos = Vector3.zero;
        bool isMouseDown = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    mousePos = Input.touches[0].position;
                    isMouseDown = true;
                }
            }
        } else {
            if (Input.GetMouseButtonDown(0)) {
                mousePos = Input.mousePosition;
                isMouseDown = true;
            }
        }
        
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            // These handlers run before the game-over check and can still take taps after the
            // round ends.
            if (GlobalObject.Instance.HandleMonologClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, mousePos))
                return;
            if (_gameover) {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
                
            // The glass counts only while its BoxCollider2D is enabled and the tap hits it.
            if (_btnGlass.GetComponent<BoxCollider2D>().enabled && GlobalObject.Object2DHitByTouch(_btnGlass, mousePos)) {
                // A glass tap outside the animStart state on layer 0 does nothing at all, neither
                // winning nor shaking.
                if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("animStart")) {
                    gameObject.GetComponent<Animator>().speed = _velocity;
                    gameObject.GetComponent<Animator>().SetBool("Water", true);
                    // Winning sets _gameover, so later taps only shake and the timeout loss can no
                    // longer fire.
                    _gameover = true;
                    gameObject.GetComponent<Difficulty>().Succeed();
                }
            } else {
                // Any tap off the glass, or on it while its collider is off, shakes.
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }
}

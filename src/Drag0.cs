/*
 * Runs a timed choice round with two buttons, where GlobalObject.drawState[0] decides which one is
 * correct: 0 makes the girl button correct, and any other value the boy button. Start sets the
 * round length from Difficulty and, when the global tutorial flag is on, shows the tutorial text
 * and an arrow over the correct button. A correct tap sets the Animator's Choose flag and records
 * a success. A wrong tap records a failure and starts the FadeToSprite fade, whose completion
 * calls OnFadeOutEnd to report the game over. Once _gameover is set, Update returns at its top, so
 * the timer, the UI and tap handling all stop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Drag0 : MonoBehaviour {

    [SerializeField]
    private GameObject _btnBoy;
    [SerializeField]
    private GameObject _btnGirl;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private FadeToSprite fts;

    [SerializeField]
    private GameObject _arrowGirl;
    [SerializeField]
    private GameObject _arrowBoy;
    [SerializeField]
    private GameObject _tutorialArrow;
    [SerializeField]
    private GameObject _tutorialText;

    public float gameDuration = 10f;
    public float minGameDuration = 20f; // easy mode
    public float maxGameDuration = 240f; // hard mode
    private float _timeElapsed;
    private bool _gameover;

    // Use this for initialization
    void Start () {
        float value = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        // The localized text is assigned before the tutorial check, so it is already in place
        // whenever the object is shown.
        _tutorialText.GetComponent<Text>().text = GlobalObject.Instance.currentLanguageInstance.GetTextValue("Tutorial.Text2");
        // 第一關教學模式啟動
        if (GlobalObject.Instance.tutorialOn)
        {
            _tutorialText.SetActive(true);
            _tutorialArrow.SetActive(true);
            // The arrow choice mirrors the drawState[0] test in Update, so it points at the button
            // that wins.
            if (GlobalObject.Instance.drawState[0] == 0)
            {
                _arrowGirl.SetActive(true);
                _arrowBoy.SetActive(false);
            }
            else
            {
                _arrowGirl.SetActive(false);
                _arrowBoy.SetActive(true);
            }
        }
        else
        {
            _tutorialText.SetActive(false);
            _tutorialArrow.SetActive(false);
            _arrowGirl.SetActive(false);
            _arrowBoy.SetActive(false);
        }
    }

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update () {
        if (_gameover == true)
            return;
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
        if (_canvas.GetComponent<GameButtons>().isTimeOut())
        {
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

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // hit
            if (GlobalObject.Instance.drawState[0] == 0)
            {
                // drawState[0] is 0 here, so the girl button is correct and the boy button wrong;
                // a tap on neither shakes.
                if (_btnGirl.activeSelf && GlobalObject.Object2DHitByTouch(_btnGirl, tapPos))
                {
                    gameObject.GetComponent<Animator>().SetBool("Choose", true);
                    _gameover = true;
                    gameObject.GetComponent<Difficulty>().Succeed();
                    // tutorial
                    if (GlobalObject.Instance.tutorialOn)
                    {
                        // The reward sound plays only for a correct choice made while the tutorial
                        // is on; clearing tutorialOn keeps later rounds from showing the tutorial
                        // or replaying the sound.
                        GlobalObject.Instance.PlayEffect("AddLife", 1.0f);
                        GlobalObject.Instance.tutorialOn = false;
                    }

                }
                else if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, tapPos))
                {
                    // GAMEOVER-ed!
                    gameObject.GetComponent<Difficulty>().Failed();
                    // The game-over report waits until the fade finishes and OnFadeOutEnd runs;
                    // setting _gameover stops Update in the meantime.
                    fts.FadeOut();
                    _gameover = true;
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
            else
            {
                // Any non-zero drawState[0] swaps the roles: the boy button wins and the girl
                // button loses.
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, tapPos))
                {
                    gameObject.GetComponent<Animator>().SetBool("Choose", true);
                    _gameover = true;
                    gameObject.GetComponent<Difficulty>().Succeed();
                    // tutorial
                    if (GlobalObject.Instance.tutorialOn)
                    {
                        GlobalObject.Instance.PlayEffect("AddLife", 1.0f);
                        GlobalObject.Instance.tutorialOn = false;
                    }

                }
                else if (_btnGirl.activeSelf && GlobalObject.Object2DHitByTouch(_btnGirl, tapPos))
                {
                    // GAMEOVER-ed!
                    gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();
                    _gameover = true;
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Called when the FadeToSprite fade completes; the wrong-choice loss is reported with the
    /// LOSE_TIMEOUT type, the same type a real timeout uses.
    /// </summary>
    public void OnFadeOutEnd()
    { // 如果有使用 UI 淡出功能，當淡出完成時會呼叫此方法
        GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
    }
}

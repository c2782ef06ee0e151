/*
 * Runs a one-tap level. Start sizes the countdown from Difficulty and sets entry 0 of
 * pictureState, and Update drives the timer and handles taps. A tap on the collider object wins:
 * it starts the Animator's GotoNextLevel transition and reports success to Difficulty. A tap
 * anywhere else shakes the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Work0 : MonoBehaviour
{
    public float gameDuration = 5;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    [SerializeField] private GameObject _work0;
    [SerializeField] private GameObject _collider;
    [SerializeField] private GameObject _canvas;
    private bool _gameover;
    private float _timeElapsed;

    private void Start()
    {
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // Difficulty 0 gives 240 s and 1 gives 20 s with the defaults; the serialized 5 is always
        // replaced.
        gameDuration = maxGameDuration * (1-value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        GlobalObject.Instance.pictureState[0] = true;
    }

    private void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progress = _timeElapsed / gameDuration;

        // Rest time may go negative after the limit, while progress and score are pinned to 0
        // instead.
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

        // Losing depends on GameButtons.isTimeOut. _gameover limits it to one report and also
        // blocks a later win.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut())
        {
            _gameover = true;
            this.gameObject.GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        Vector3 touchPos = Vector3.zero;
        bool hasInput = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touchPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
                hasInput = true;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            touchPos = Input.mousePosition;
            hasInput = true;
        }

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasInput)
        {
            GameButtons btn = _canvas.GetComponent<GameButtons>();
            btn.UpdateTap(++GlobalObject.Instance.tap);
            
            // Monologue, HP bonus and secret item pickups are offered the tap first, in that
            // order.
            if (GlobalObject.Instance.HandleMonologClick(this.gameObject, touchPos))
                return;
            
            if (GlobalObject.Instance.HandleHPBonusClick(this.gameObject, touchPos))
                return;

            if (GlobalObject.Instance.HandleSecretItemClick(this.gameObject, touchPos))
            {
                return;
            }

            // Once the level is over, any tap only shakes.
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            if (GlobalObject.Object2DHitByTouch(_collider, touchPos))
            {
                // Setting _gameover immediately means further taps on the collider just shake
                // instead of reporting success again.
                this.gameObject.GetComponent<Animator>().SetBool("GotoNextLevel", true);
                _gameover = true;
                this.gameObject.GetComponent<Difficulty>().Succeed();
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }

}

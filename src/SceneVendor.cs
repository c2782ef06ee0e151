/*
 * Runs a vending machine level with a countdown sized by Difficulty. The player must tap the
 * number button, then the coin slot, then the water outlet. Progress is stored as the Animator
 * bools Ready, Coin and Get rather than in fields, so the Animator both records and shows the
 * state. A tap out of order, or one that hits none of the buttons, shakes the scene. Completing
 * the water step wins the level and grants the vendor achievement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SceneVendor : MonoBehaviour
{
    public float gameDuration = 10;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    private float _timeElapsed;
    [SerializeField] private GameObject _btnCoin;
    [SerializeField] private GameObject _btnNum;
    [SerializeField] private GameObject _btnWater;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _prefabUnlock;
    private bool _gameover;

    private void Start()
    {
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // A difficulty of 0 gives maxGameDuration (240 s by default) and 1 gives minGameDuration
        // (20 s); values in between blend linearly.
        gameDuration = maxGameDuration * (1-value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;
        // The machine's sound starts 2 s after the scene loads.
        this.gameObject.GetComponent<AudioSource>().PlayDelayed(2);
    }

    private void OnDestroy()
    {
    }
        
    private void Update()
    {
        _timeElapsed += Time.deltaTime;
        float factor = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (factor < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - factor);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // _gameover stops the timeout from being reported more than once.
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

            // A tap that collects a secret item goes no further, as in the other levels.
            if (GlobalObject.Instance.HandleSecretItemClick(this.gameObject, touchPos))
                return;

            // Monologue pickups are checked after secret items; a handled tap also ends Update.
            if (GlobalObject.Instance.HandleMonologClick(this.gameObject, touchPos))
                return;

            // After a win or a timeout, every remaining tap just shakes.
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            // Buttons are tested in the order number, coin, water, so where two overlap the
            // earlier one takes the tap. The number button works at any time and only sets Ready.
            if (_btnNum.activeSelf && GlobalObject.Object2DHitByTouch(_btnNum, touchPos))
            {
                this.gameObject.GetComponent<Animator>().SetBool("Ready", true);
            }
            else if (_btnCoin.activeSelf && GlobalObject.Object2DHitByTouch(_btnCoin, touchPos))
            {
                // The coin is accepted only after Ready. It shows the unlock prefab once, plays
                // the coin sound and queues the water sound 1 s later.
                if (this.gameObject.GetComponent<Animator>().GetBool("Ready"))
                {
                    _prefabUnlock.GetComponent<Unlock>().showOnce();
                    _btnCoin.GetComponent<AudioSource>().Play();
                    _btnWater.GetComponent<AudioSource>().PlayDelayed(1);
                    this.gameObject.GetComponent<Animator>().SetBool("Coin", true);
                }
                else
                {
                    GlobalObject.Instance.shake(gameObject);
                }
            }
            else if (_btnWater.activeSelf && GlobalObject.Object2DHitByTouch(_btnWater, touchPos))
            {
                // Water wins only once Coin is set; Ready alone is not enough.
                if (this.gameObject.GetComponent<Animator>().GetBool("Coin"))
                {
                    this.gameObject.GetComponent<Animator>().SetBool("Get", true);
                    _gameover = true;
                    this.gameObject.GetComponent<Difficulty>().Succeed();
                    GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_VENDOR, 100);
                }
                else
                {
                    GlobalObject.Instance.shake(gameObject);
                }
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }

}

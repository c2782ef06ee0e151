/*
 * Runs a window level with a countdown sized by Difficulty. Each tap on a hit area fades the girl
 * sprite out and the boy sprite in by a fixed alpha step, and a tap that finds the girl fully
 * faded wins. A tap that hits no area shakes the scene and restores both sprites to the colours
 * saved in Start, so the fades must be finished without a miss. The Animator speed is randomized
 * on each play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SceneWindow : MonoBehaviour
{
    public float gameDuration = 10;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _boy;
    [SerializeField] private GameObject _girl;
    [SerializeField] private List<GameObject> _hitArea;
    /// <summary>
    /// Alpha step per hit; Start replaces this default of 0.15 with 0.2.
    /// </summary>
    private float _deltaAlpha = 0.15f;

    private bool _hasShowBoy;
    private float _timeElapsed;
    private Color _girlColor;
    private Color _boyColor;
    private bool _gameover;
    int rightCount;

    private void Start()
    {
        float value = this.gameObject.GetComponent<Difficulty>().GetValue();
        // The same blend as in other levels: difficulty 0 gives 240 s and 1 gives 20 s with the
        // defaults.
        gameDuration = maxGameDuration * (1-value) + minGameDuration * value;
        GlobalObject.Instance.gameDuration = gameDuration;

        float blend = Random.value;
        _deltaAlpha = .2f;
        // A blend of 0 runs the Animator at 0.8 speed and 1 at full speed, so each play lands
        // somewhere between the two.
        this.gameObject.GetComponent<Animator>().speed = 1 * blend + 0.8f * (1 - blend);

        // The starting colours are saved so that a miss can undo every fade.
        _girlColor = _girl.GetComponent<SpriteRenderer>().color;
        _boyColor = _boy.GetComponent<SpriteRenderer>().color;
    }

    private void OnDestroy()
    {
    }
        
    private void Update()
    {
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

        // Taps over UI or during a shake are ignored.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasInput)
        {
            GameButtons btn = _canvas.GetComponent<GameButtons>();
            btn.UpdateTap(++GlobalObject.Instance.tap);
            if (GlobalObject.Instance.HandleHPBonusClick(this.gameObject, touchPos))
                return;
                
            if (GlobalObject.Instance.HandleMonologClick(this.gameObject, touchPos))
                return;
                
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            float blend = Random.value;
            bool hit = false;
            // Only the first hit area containing the tap counts, because of the break.
            foreach (GameObject area in _hitArea)
            {
                if (GlobalObject.Object2DHitByTouch(area, touchPos))
                {
                    hit = true;
                    // Starting at alpha 1 with a step of 0.2, five hits take the girl to about 0.
                    // The next hit finds alpha at or below 0 and wins. The screen flash marks each
                    // hit that fades.
                    if (_girl.GetComponent<SpriteRenderer>().color.a > 0)
                    {
                        rightCount++;
                        _girl.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, _deltaAlpha);
                        _boy.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, _deltaAlpha);
                        GetComponent<SceneFadeInOut>().flashScreen();
                    }
                    else
                    {
                        // The winning tap fades nothing further; SceneFadeInOut handles the ending
                        // through sceneEnding.
                        _gameover = true;
                        this.gameObject.GetComponent<Difficulty>().Succeed();
                        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                    }
                    break;
                }
            }
            // Below 0.1 alpha the girl is deactivated, but her colour is still read on later taps.
            if(_girl.GetComponent<SpriteRenderer>().color.a < 0.1f)
            {
                _girl.SetActive(false);
            }
            // A miss resets all progress: both colours go back to the saved ones and the girl is
            // reactivated.
            if (!hit)
            {
                GlobalObject.Instance.shake(gameObject);
                _girl.GetComponent<SpriteRenderer>().color = _girlColor;
                _boy.GetComponent<SpriteRenderer>().color = _boyColor;
                _girl.SetActive(true);
            }
        }
    }

    private IEnumerator showBoy()
    {
        float timeElapsed = 0, duration = 2;
        Color colorBoy = _boy.GetComponent<SpriteRenderer>().color;
        Color colorGirl = _girl.GetComponent<SpriteRenderer>().color;
        while (timeElapsed < duration)
        {
            float fraction = timeElapsed / duration;

            float alphaBoy = fraction * 0.25f;
            _boy.GetComponent<SpriteRenderer>().color = new Color(colorBoy.r, colorBoy.g, colorBoy.b, alphaBoy);

            float alphaGirl = (1 - fraction) * 0.25f;
            _girl.GetComponent<SpriteRenderer>().color = new Color(colorGirl.r, colorGirl.g, colorGirl.b, alphaGirl);
            
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        _hasShowBoy = false;
    }    
}

/*
 * Runs a timed level in which tapping an animated pair of hands counts only while the shown sprite
 * matches the drawing recorded in drawState[6]. HandsCross forwards the sprite ids it receives to
 * Hands.OnSpriteChanged, which records the current id and swaps the matching fade object. Four
 * matching taps win, and a tap on a mismatched sprite loses with a fade-out. Once _gameover is
 * set, Update stops both the timer and input handling.
 */
using UnityEngine;

public class Hands : MonoBehaviour {
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _hands;
    public float gameDuration = 10;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    private float _timeElapsed;
    private bool _gameover;

    /// <summary>
    /// Set by OnSpriteChanged and compared with _drawId to decide whether a tap counts.
    /// </summary>
    private int _currentSpriteID;
    private int _drawId;

    /// <summary>
    /// Counts matching taps so far; the matching tap after the third one wins.
    /// </summary>
    private int _OKCount;

    public FadeToSprite fts;
    public GameObject ftsHands0;
    public GameObject ftsHands1;
    // Use this for initialization
    void Start () {
		float value = gameObject.GetComponent<Difficulty> ().GetValue();
		gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;

        GlobalObject.Instance.gameDuration = gameDuration;

        _drawId = GlobalObject.Instance.drawState[6];

        float rnd = UnityEngine.Random.value;

        // With rnd between 0 and 1, the starting speed falls between 0.7 and 0.9; for example, rnd
        // 0.5 gives 0.35+0.45 = 0.8.
        _hands.GetComponent<Animator>().speed = 0.7f * rnd + 0.9f * (1 - rnd);
    }

    // Update is called once per frame
    void Update () {   
        // After a win or a loss nothing else here runs, so the timer, score and input all stop.
        if(_gameover)
        {
            return;
        }
		_timeElapsed += Time.deltaTime;
		float tl = _timeElapsed / gameDuration;
		_canvas.GetComponent<GameButtons> ().UpdateRestTime (gameDuration - _timeElapsed);

		// Past the limit, progress and score are held at 0.
		if (tl < 1.0f) {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (1 - tl);
			GlobalObject.Instance.updateScore (gameDuration - _timeElapsed);
		} else {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (0);
			GlobalObject.Instance.updateScore (0);
		}
		if (_canvas.GetComponent<GameButtons> ().isTimeOut ()) {
			gameObject.GetComponent<Difficulty> ().Failed ();
			GlobalObject.Instance.GameOverWithType (GameOverType.LOSE_TIMEOUT);
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                // Only the Began phase of a touch counts as a tap.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    Vector3 touchPosition = Input.touches[0].position;
                    ProcessTouch(true, touchPosition);
                }
                else
                {
                    Vector3 touchPosition = new Vector3(0, 0, 0);
                    ProcessTouch(false, touchPosition);
                }
            }
        }
        else
        {
            if(Input.GetMouseButtonDown(0))
            {
                Vector3 mousePosition = Input.mousePosition;                              
				ProcessTouch (true, mousePosition);
            }
            else
            {
                Vector3 mousePosition = new Vector3(0, 0, 0);
				ProcessTouch (false, mousePosition);
            }
        }
	}

    void ProcessTouch(bool clicked, Vector3 position)
    {
        // Taps over UI and taps made during a shake are ignored.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) || GlobalObject.Instance.isShaking) && clicked)
        {
			_canvas.GetComponent<GameButtons> ().UpdateTap (++GlobalObject.Instance.tap);

			// In this level only the HP bonus handler gets the tap before the hands test.
			if (GlobalObject.Instance.HandleHPBonusClick(gameObject, position)) {
				return;
			}
            // win or lose
			if (_gameover)
			{
				GlobalObject.Instance.shake(gameObject);
				return;
			}

            // collider hit
            bool hit = false;
			if (GlobalObject.Object2DHitByTouch(_hands, position))
            {
                // A match while the count is below three increments it, speeds the hands up by
                // 0.25 and flashes the screen. Starting from 0.8, three matches reach 1.55, and
                // the fourth match wins.
                if(_currentSpriteID == _drawId)
                {
                    if (_OKCount < 3)
                    {
                        _OKCount++;
                        _hands.GetComponent<Animator>().speed += 0.25f;
                        gameObject.GetComponent<SceneFadeInOut>().flashScreen();
                    }
                    else
                    {
                        gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                        gameObject.GetComponent<SceneFadeInOut>().flashScreen();
                        gameObject.GetComponent<Difficulty>().Succeed();
                        _gameover = true;
                    }
                    hit = true;
                }
                else
                {
                    // A tap on the hands while another sprite is showing loses; hit stays false,
                    // so the tap also shakes.
                    gameObject.GetComponent<Difficulty>().Failed();
                    fts.FadeOut();
                    _gameover = true;
                }
            }
            // Both misses and mismatches shake; matching taps do not.
            if (!hit)
            {
                GlobalObject.Instance.shake(gameObject);
            }
		}
    }    

    public void OnSpriteChanged(int id)
    {
        _currentSpriteID = id;
        // Ids 0 and 1 each show their own fade object and hide the other one; any other id only
        // updates _currentSpriteID.
        if(_currentSpriteID == 0)
        {
            ftsHands0.SetActive(true);
            ftsHands1.SetActive(false);
        }
        else if(_currentSpriteID == 1)
        {
            ftsHands0.SetActive(false);
            ftsHands1.SetActive(true);
        }
    }

    public void OnFadeOutEnd()
    {
        // Ends the game with the LOSE_TIMEOUT type.
        GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
    }
}

/// <summary>
/// Passes each sprite id it is given on to the Hands object set in _delegate, so _delegate must be
/// assigned for the id to be recorded.
/// </summary>
public class HandsCross : MonoBehaviour
{
    [SerializeField]
    private Hands _delegate;
	// Use this for initialization
	void Start () {
		
	}

    // change sprite
    public void OnSpriteChanged(int id)
    {
        _delegate.OnSpriteChanged(id);
    }
}

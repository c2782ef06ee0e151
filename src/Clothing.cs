/*
 * Runs a timed pick-one round. Start turns the Difficulty value into the round length. Each frame
 * Update counts time down on the canvas GameButtons and the shared score, then reads one new tap.
 * A tap that is not on UI is first offered to the shared GlobalObject handlers, and only a tap
 * none of them takes is tested against the pieces in _objList. The piece at index drawState[5]
 * starts the scene-ending fade and reports success, another piece fades out through fts and
 * reports failure, and a miss shakes the scene. _gameover stops both timing and judging once a
 * pick is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Clothing : MonoBehaviour
{    
    [SerializeField] private GameObject _canvas = null;
	[SerializeField] private List<GameObject> _objList = null;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;

    private float _timeElapsed = 0;

    public FadeToSprite fts = null;

    private bool _gameover = false;

	// Use this for initialization
	void Start()
	{
        Difficulty diff = gameObject.GetComponent<Difficulty>();
        float rate = diff.GetValue();
        // Linear blend from maxGameDuration at rate 0 to minGameDuration at rate 1; with the
        // defaults, rate 0.5 gives 240*0.5 + 20*0.5 = 130 seconds. This overwrites the inspector
        // value of gameDuration.
        gameDuration = maxGameDuration * (1.0f - rate) + minGameDuration * rate;
        GlobalObject.Instance.gameDuration = gameDuration;
    }

	// Update is called once per frame
	void Update()
	{
        if (_gameover == true)
		{
			return;
		}

        // Update game restTime
        _timeElapsed += Time.deltaTime;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        // rate is the fraction of the round used; once it reaches 1 the bar and the score are
        // pinned at 0 instead of going negative.
        float rate = _timeElapsed / gameDuration;

        if (rate < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - rate);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        // Update returns early once _gameover is set, so a time-out only ends a round still in play.
        if (_canvas.GetComponent<GameButtons>().isTimeOut() == true)
        {            
			gameObject.GetComponent<Difficulty>().Failed();
			
			GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        // Only a tap that begins this frame counts: the first touch on Android and iOS, or a left
        // mouse press elsewhere. Holding a finger down therefore never repeats a pick.
        Vector3 inputPos = Vector3.zero;
        bool    isTouch  = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Touch mode
            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
				if (t.phase == TouchPhase.Began)
                {
                    inputPos = Input.touches[0].position;
                    isTouch  = true;
                }
            }
        }
        else
        {
            // Editor mode
            if (Input.GetMouseButtonDown(0))
            {
                inputPos = Input.mousePosition;
                isTouch  = true;
            }
        }

        // fingerId is passed for touch and -1 for the mouse, so taps on UI elements are ignored;
        // taps are also dropped while the shake runs.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false && GlobalObject.Instance.isShaking == false && isTouch == true)
        {
            // The tap counter goes up before the special handlers run, so taps they consume are
            // counted too.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (GlobalObject.Instance.HandleMonologClick(gameObject, inputPos) == true)
            {
                return;
            }
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, inputPos) == true)
            {
                return;
            }
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, inputPos) == true)
            {
				return;
            }

            if (_gameover == true)
            {
                GlobalObject.Instance.shake(gameObject);
				return;
            }
			
			bool targetIsHit = false;
			// drawState[5] is an index into _objList; the matching piece is the correct
			// answer.
			int clickActualId = GlobalObject.Instance.drawState[5];
			int index = 0;
			// Every piece under the tap is checked without stopping at the first; index counts
			// positions in _objList so it lines up with drawState[5].
			foreach (GameObject obj in _objList)
			{
				if (GlobalObject.Object2DHitByTouch(obj, inputPos))
				{
                    if (index == clickActualId)
                    {
                        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                        _gameover = true;
                        gameObject.GetComponent<Difficulty>().Succeed();
                    }
                    else
                    {
                        fts.FadeOut();
                        _gameover = true;
                        gameObject.GetComponent<Difficulty>().Failed();
                    }
					
					targetIsHit = true;
				}
				
				index++;
			}
			
			if (targetIsHit == false)
			{
                GlobalObject.Instance.shake(gameObject);
			}
        }
    }

    /// <summary>
    /// Ends the round with the LOSE_TIMEOUT type; it is public and is not called within this class.
    /// </summary>
    public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
    }
}

/*
 * Runs a timed round in which three swinging cranes must be stopped in a random order. Start sets
 * the round length from Difficulty, shuffles _craneList into _rankCraneList, and starts one
 * swinging coroutine for each of the first three shuffled entries. Each crane swings until its
 * _stop flag is set. Update sets those flags only when the player taps the cranes in shuffled
 * order, which _touchID tracks. A wrong crane or a miss shakes the scene and clears every flag, so
 * all cranes swing again and the sequence starts over. Stopping all three wins, sets the crane
 * achievement and ends the scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


public class CraneScene : MonoBehaviour
{    
    [SerializeField] private GameObject _canvas = null;

    [SerializeField] private List<GameObject> _craneList = null;    
    /// <summary>
    /// _craneList in random order. A crane's position here is its place in the tap order, and
    /// entries 0 to 2 are the ones the coroutines swing, so at least three cranes are needed.
    /// </summary>
    private List<GameObject>    _rankCraneList = null;

    private bool _gameover = false;

	private bool _stop0 = false;
    private bool _stop1 = false;
    private bool _stop2 = false;

    /// <summary>
    /// Index in _rankCraneList of the crane the next tap must hit; it goes 0, 1, 2 as cranes are
    /// stopped and back to 0 on ResetCrane.
    /// </summary>
    private int  _touchID = 0;

    /// <summary>
    /// Swing limit in degrees about the Y axis, and the step added to the angle each frame.
    /// </summary>
    private float _maxAngle  = 30.0f;
    private float _velocity  = 1.2f;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;

    private float _timeElapsed = 0;

    public bool debug = false;

	// Use this for initialization
	void Start()
	{
        Difficulty diff = gameObject.GetComponent<Difficulty>();
        float rate = diff.GetValue();
        // Blends from maxGameDuration at rate 0 to minGameDuration at rate 1; rate 0.25 gives
        // 240*0.75 + 20*0.25 = 185 seconds.
        gameDuration = maxGameDuration * (1.0f - rate) + minGameDuration * rate;
        GlobalObject.Instance.gameDuration = gameDuration;

        List<GameObject> objList = new List<GameObject>();

        foreach (GameObject obj in _craneList)
        {
            objList.Add(obj);
        }

        _rankCraneList = new List<GameObject>();
        // Each pass moves one random remaining crane over, so every crane appears exactly once, in
        // random order.
        while(objList.Count > 0)
        {
            int rand = Random.Range(0, objList.Count);
            GameObject obj = objList[rand];
            _rankCraneList.Add(obj);
            objList.Remove(obj);
        }

        StartCoroutine(CoRotateCrane0());
        StartCoroutine(CoRotateCrane1());
		StartCoroutine(CoRotateCrane2());
    }
        
    private void OnDestroy()
    {
        
    }

	// Update is called once per frame
	void Update()
	{
        // Update game restTime
        _timeElapsed += Time.deltaTime;
        
        float rate = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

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

        // The _gameover check makes the time-out failure report only once.
        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut() == true)
        {            
			_gameover = true;
			gameObject.GetComponent<Difficulty>().Failed();
			
			GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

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

        // Accepts only a new tap that is not over UI and not during a shake; the tap counter rises
        // even for taps the monolog handler then consumes.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false && GlobalObject.Instance.isShaking == false && isTouch == true)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (GlobalObject.Instance.HandleMonologClick(gameObject, inputPos) == true)
            {
                return;
            }

            if (_gameover == true)
            {
                GlobalObject.Instance.shake(gameObject);
                return;
            }

            int index = 0;
            bool isTouchMatchedCrane = false;
			// Walks the shuffled cranes in order, so index is each crane's place in the tap
			// sequence.
			foreach (GameObject c in _rankCraneList)
			{
				if (GlobalObject.Object3DHitByTouch(c, inputPos))
				{
					// A hit on a crane out of turn, including one already stopped, clears all
					// flags. The tap then falls through to the shake below, because no later index
					// can equal the reset _touchID of 0.
					if (index == _touchID)
					{
						if (index == 0)
						{
							_stop0 = true;
						}
						else if (index == 1)
						{
							_stop1 = true;
						}
						else if (index == 2)
						{
							_stop2 = true;
						}
						else
						{
							ResetCrane();
						}

						// Advancing here and breaking at once means one tap stops at most one
						// crane.
						_touchID++;

                        isTouchMatchedCrane = true;
                        break;
					}
					else
					{
						ResetCrane();
					}
				}
				
				index++;
			}
			
			if (isTouchMatchedCrane == false)
			{
				GlobalObject.Instance.shake(gameObject);
				ResetCrane();
			}
	        
			// Checked after every accepted tap. It is true only when all three cranes were tapped
			// in order with no reset in between.
			if (_stop0 == true && _stop1 == true && _stop2 == true)
			{
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();
                GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_CRANE, 100); 
				StartCoroutine(CoDelayGotoNextScene());
			}
        }
    }
	
	/// <summary>
	/// Clears all stop flags so every crane resumes swinging from the angle where it stopped, and
	/// restarts the tap sequence at the first crane.
	/// </summary>
	private void ResetCrane()
	{
		_stop0 = false;
		_stop1 = false;
		_stop2 = false;
		_touchID = 0;
	}
	
	/// <summary>
	/// Waits half a second before setting sceneEnding, so the stopped cranes stay visible briefly.
	/// </summary>
	IEnumerator CoDelayGotoNextScene()
	{
		yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
    /// <summary>
    /// Swings the first crane in tap order one step per frame while _stop0 is false. The angle is
    /// applied before it is advanced, and the direction flips once the angle passes ±_maxAngle.
    /// From 15 degrees at 1.2 per step, the angle reaches 30.6 after 13 frames and turns back.
    /// Speed is per frame, not per second.
    /// </summary>
    IEnumerator CoRotateCrane0()
    {
        float angle = 15.0f;
        float direction = 1.0f;
        GameObject crane = _rankCraneList[0];

        while (true)
        {
			if (_stop0 == false)
			{
				crane.transform.localRotation = Quaternion.Euler(0, angle, 0);
				angle += direction * _velocity;
				
				if (angle > _maxAngle)
				{
					direction = -direction;
				}
				else if (angle < -_maxAngle)
				{
					direction = -direction;
				}
			}

            // Yielding any value waits one frame; the loop runs for as long as the coroutine's
            // object lives.
            yield return false;
        }
    }

    /// <summary>
    /// Same swing as CoRotateCrane0 for the second crane, starting at -20 degrees so the cranes
    /// move out of phase.
    /// </summary>
    IEnumerator CoRotateCrane1()
    {
        float angle = -20.0f;
        float direction = 1.0f;
        GameObject crane = _rankCraneList[1];

        while (true)
        {
			if (_stop1 == false)
			{
				crane.transform.localRotation = Quaternion.Euler(0, angle, 0);
				angle += direction * _velocity;
				
				if (angle > _maxAngle)
				{
					direction = -direction;
				}
				else if (angle < -_maxAngle)
				{
					direction = -direction;
				}
			}
			
            yield return false;
        }
    }
	
	
    /// <summary>
    /// Same swing for the third crane, starting from 0 degrees.
    /// </summary>
    IEnumerator CoRotateCrane2()
    {
        float angle = 0.0f;
        float direction = 1.0f;
        GameObject crane = _rankCraneList[2];

        while (true)
        {
			if (_stop2 == false)
			{
				crane.transform.localRotation = Quaternion.Euler(0, angle, 0);
				angle += direction * _velocity;
				
				if (angle > _maxAngle)
				{
					direction = -direction;
				}
				else if (angle < -_maxAngle)
				{
					direction = -direction;
				}
			}
			
            yield return false;
        }
    }
}

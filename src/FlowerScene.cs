/*
 * Runs a timed rose-opening round. Start sets the round length from Difficulty, and each frame
 * Update counts time down on the canvas and score, then handles one new tap. A tap that the shared
 * GlobalObject handlers do not take opens the first closed rose under it, plus a random number of
 * further closed roses. Each opened rose has its collider disabled so it is not opened again.
 * _bloomCount tracks open roses; when it reaches the list size, the round succeeds, the flower
 * achievement is set and the scene ends a second later. A tap on no rose shakes the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FlowerScene : MonoBehaviour
{    
    [SerializeField] private GameObject			_canvas = null;
    [SerializeField] private List<GameObject>   _RoseList = null;    

    private int _bloomCount = 0;

    private bool _gameover = false;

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
        // maxGameDuration at rate 0, minGameDuration at rate 1; rate 0.5 gives 130 seconds with
        // the defaults.
        gameDuration = maxGameDuration * (1.0f - rate) + minGameDuration * rate;
        GlobalObject.Instance.gameDuration = gameDuration;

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
        
        // Requires _gameover to be false so the time-out failure is reported once.
        if (_gameover == false && _canvas.GetComponent<GameButtons>().isTimeOut() == true)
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

        // Only a tap that begins this frame, not over UI and not during a shake, is handled; the
        // shared tap counter rises before the special handlers can consume it.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false && GlobalObject.Instance.isShaking == false && isTouch == true)
        {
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
            
            int index = 0;
			bool isHit = false;
			
			// Stops at the first rose hit, so the tap itself opens only one of several overlapping
			// roses.
			foreach(GameObject rose in _RoseList)
			{			
				if (GlobalObject.Object2DHitByTouch(rose, inputPos))
				{
                    rose.GetComponent<Animator>().SetBool("Bloom", true);
                    // A disabled collider marks the rose as open, and the wrap-around search below
                    // relies on this.
                    rose.GetComponent<PolygonCollider2D>().enabled = false;

                    _bloomCount++;

                    // Random.Range excludes the upper bound, so the extras run from 0 to one fewer
                    // than the roses still closed. With 5 roses, the first tap leaves 4 closed and
                    // opens 0 to 3 more. At least one rose therefore always waits for a tap of its
                    // own, and the search below always finds a closed rose.
                    int rand = Random.Range(0, _RoseList.Count - _bloomCount);
                    int newIndex = index;
                    for (int i = 1; i <= rand; i++)
                    {
                        // Each extra opens the next rose still closed (collider still on), wrapping
                        // round the list, so _bloomCount counts open roses and the win comes exactly
                        // when every rose is open.
                        do newIndex = (newIndex + 1) % _RoseList.Count;
                        while (!_RoseList[newIndex].GetComponent<PolygonCollider2D>().enabled);
                        GameObject obj = _RoseList[newIndex];
                        obj.GetComponent<Animator>().SetBool("Bloom", true);
                        obj.GetComponent<PolygonCollider2D>().enabled = false;

                        _bloomCount++;
                    }

                    isHit = true;
					break;
				}
				
				index++;
			}

            if (isHit == false)
			{
				GlobalObject.Instance.shake(gameObject);
            }

            // Checked after every accepted tap, including a miss.
            if (_bloomCount >= _RoseList.Count)
			{
				StartCoroutine(CoDelayGotoNextScene());
                _gameover = true;
                gameObject.GetComponent<Difficulty>().Succeed();
                GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_FLOWER, 100); 
			}
        }
    }

	/// <summary>
	/// Waits one second, so the last bloom can play before sceneEnding starts the transition.
	/// </summary>
	IEnumerator CoDelayGotoNextScene()
	{
		yield return new WaitForSeconds(1.0f);
        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;

    }
}

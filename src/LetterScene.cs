/*
 * Runs a timed letter-stacking round. Start shuffles _letterList so that letters later in the
 * shuffle are drawn on top. It also keeps an inactive copy of each letter as a template and
 * enables the collider of only the top letter. Each frame Update counts time down and handles one
 * new tap; a hit on the top letter moves it onto _target and makes the next letter the only
 * tappable one. Any miss shakes the scene, destroys every letter on the desk and in the pile, and
 * rebuilds the pile from the templates in the same order. Moving the last letter wins, sets the
 * letter achievement and ends the scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LetterScene : MonoBehaviour
{    
    [SerializeField] private GameObject _canvas = null;
    [SerializeField] private List<GameObject> _letterList = null;
    [SerializeField] private GameObject _target = null;
    [SerializeField] private GameObject _map    = null;
	[SerializeField] private GameObject _hpBonus = null;

    /// <summary>
    /// Letters still in the pile, bottom to top; only the last entry has its collider on.
    /// </summary>
    private List<GameObject>    _rankLetterList = null;
    /// <summary>
    /// Inactive copies of the shuffled letters, in the same order, used to rebuild the pile after a
    /// miss.
    /// </summary>
    private List<GameObject>    _cloneRankLetterList = null;

	/// <summary>
	/// Next sorting order for a letter placed on the desk, so later placements draw over earlier
	/// ones.
	/// </summary>
	private int _newLayer = 5;

    private bool _gameover = false;

	private int _touchID = 0;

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
        // Blends from maxGameDuration at rate 0 to minGameDuration at rate 1; rate 1 gives 20
        // seconds.
        gameDuration = maxGameDuration * (1.0f - rate) + minGameDuration * rate;
		GlobalObject.Instance.gameDuration = gameDuration;
		GlobalObject.Instance.gameDuration = gameDuration;
		List<GameObject> objList = new List<GameObject>();

        foreach (GameObject obj in _letterList)
        {
            objList.Add(obj);
        }

        _rankLetterList = new List<GameObject>();
        _cloneRankLetterList = new List<GameObject>();
		// Sorting orders are handed out in shuffled order starting at 5. With four letters they
		// get 5, 6, 7 and 8, and the letter with 8, last in _rankLetterList, is drawn on top.
		int newOrder = 5;
        while(objList.Count > 0)
        {
            int rand = Random.Range(0, objList.Count);
            GameObject obj = objList[rand];
			obj.GetComponent<SpriteRenderer>().sortingOrder = newOrder++;
			obj.GetComponent<BoxCollider>().enabled = false;
            _rankLetterList.Add(obj);
            // The copy is made after the sorting order is set and the collider is disabled, so
            // each template keeps that order and a disabled collider.
            GameObject cloneObj = Instantiate(obj, Vector3.zero, Quaternion.identity);
			cloneObj.transform.parent = obj.transform.parent;
            cloneObj.transform.localPosition = obj.transform.localPosition;
            cloneObj.transform.localRotation = obj.transform.localRotation;
            cloneObj.transform.localScale    = obj.transform.localScale;
            cloneObj.SetActive(false);            
            _cloneRankLetterList.Add(cloneObj);

            objList.Remove(obj);
        }

        // Only the top letter can be hit; the others keep disabled colliders until they reach the
        // top.
        _rankLetterList[_rankLetterList.Count - 1].GetComponent<BoxCollider>().enabled = true;

		// Marks shared picture entry 1 as set when the round begins.
		GlobalObject.Instance.pictureState[1] = true;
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
        
        // _gameover stops the time-out failure from being reported more than once.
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

        // Only a new tap that is not over UI and not during a shake is handled; the tap counter
        // rises before any special handler can consume it.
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
            
            bool isHit = false;
			
			// Only the top letter is tested, so a tap on a letter lower in the pile counts as a
			// miss.
			GameObject topLetter = _rankLetterList[_rankLetterList.Count -1];
			{
				if (GlobalObject.Object3DHitByTouch(topLetter, inputPos))
				{					
					// Hides the HP bonus when the first letter is moved; later moves repeat this
					// with no further effect.
					_hpBonus.SetActive(false);

					// Place to desk
					topLetter.transform.parent = _target.transform;
					topLetter.transform.localPosition = Vector3.zero;
					topLetter.transform.rotation = _target.transform.rotation;
					topLetter.GetComponent<SpriteRenderer>().sortingOrder = _newLayer++;
					topLetter.GetComponent<BoxCollider>().enabled = false;

					// Removing the top letter makes the next one the last entry, which the
					// following step enables.
					_rankLetterList.Remove(topLetter);
					
					if (_rankLetterList.Count > 0)
					{
						_rankLetterList[_rankLetterList.Count - 1].GetComponent<BoxCollider>().enabled = true;
					}
					else
					{
                    	_gameover = true;
                    	gameObject.GetComponent<Difficulty>().Succeed();
                    	GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_LETTER, 100);
						StartCoroutine(CoDelayGotoNextScene());
					}
	                isHit = true;
				}
			}
			
			if (isHit == false)
			{
				GlobalObject.Instance.shake(gameObject);

                // Remove all
                foreach (Transform child in _target.transform)
                {
                    // Letters on the desk are destroyed first. Destruction takes effect after the
                    // current frame's update, so this loop still enumerates every child of
                    // _target.
                    Object.DestroyObject(child.gameObject);
                }

                foreach (GameObject obj in _rankLetterList)
                {
                    Object.DestroyObject(obj);
                }
                
                _rankLetterList.Clear();

                // Rebuilds the full pile from the templates in their original order, so sorting
                // orders and collider states match the start of the round. The templates stay
                // inactive and are reused on every miss.
                foreach (GameObject obj in _cloneRankLetterList)
                {
                    GameObject cloneObj = Instantiate(obj, Vector3.zero, Quaternion.identity);
                    cloneObj.transform.parent = obj.transform.parent;
                    cloneObj.transform.localPosition = obj.transform.localPosition;
                    cloneObj.transform.localRotation = obj.transform.localRotation;
                    cloneObj.transform.localScale    = obj.transform.localScale;
                    cloneObj.SetActive(true);
                    _rankLetterList.Add(cloneObj);
                }

                // Only the new top letter is made tappable, as in Start.
                _rankLetterList[_rankLetterList.Count - 1].GetComponent<BoxCollider>().enabled = true;
            }
        }
    }
	
	private void ResetCrane()
	{
		_touchID = 0;
	}
	
	/// <summary>
	/// Waits half a second after the last letter lands, then sets sceneEnding on SceneFadeInOut.
	/// </summary>
	IEnumerator CoDelayGotoNextScene()
	{
		yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}

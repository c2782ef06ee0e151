/*
 * Plays a fixed hint sequence that takes no input. Start shuffles _craneList and swings the first
 * three shuffled cranes, each in its own per-frame coroutine, while coStop drives the timing.
 * After two seconds coStop fades the whitescreen image to white over one second. While the screen
 * is white it freezes all cranes through their stop flags, then fades back over one second. After
 * two more seconds it loads the game-over scene with the time-out type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HintCrane : MonoBehaviour
{    
    [SerializeField] private GameObject _canvas = null;

    [SerializeField] private List<GameObject> _craneList = null;    
    /// <summary>
    /// Shuffled copy of _craneList; entries 0 to 2 are swung, so at least three cranes are needed.
    /// </summary>
    private List<GameObject>    _rankCraneList = null;

    private bool _gameover = false;

	private bool _stop0 = false;
    private bool _stop1 = false;
    private bool _stop2 = false;

    private int  _touchID = 0;

    /// <summary>
    /// Swing limit in degrees and per-frame step, narrower and slower than in CraneScene.
    /// </summary>
    private float _maxAngle  = 20.0f;
    private float _velocity  = 1.0f;

    private float _timeElapsed = 0;

    public GameObject whitescreen;

	// Use this for initialization
	void Start()
	{
		
        List<GameObject> objList = new List<GameObject>();

        foreach (GameObject obj in _craneList)
        {
            objList.Add(obj);
        }

        _rankCraneList = new List<GameObject>();
        // Each pass moves one random remaining crane over, giving every crane once in random
        // order.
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
		StartCoroutine(coStop());
    }
        
    private void OnDestroy()
    {
        
    }

	// Update is called once per frame
	void Update()
	{
        // Update game restTime
        _timeElapsed += Time.deltaTime;
    }

	private void ResetCrane()
	{
		_stop0 = false;
		_stop1 = false;
		_stop2 = false;
		_touchID = 0;
	}
	
	/// <summary>
	/// The time from Start to the scene load is about 2 + 1 + 1 + 2 = 6 seconds. whitescreen needs
	/// an Image component.
	/// </summary>
	IEnumerator coStop()
	{
		yield return new WaitForSeconds(2.0f);
        float timeElpased = 0.0f;
        float duration = 1.0f;

        while (timeElpased < duration)
        {
            // t rises from 0 toward 1 over duration, blending the overlay from transparent to
            // white.
            float t = timeElpased/ duration;

            whitescreen.GetComponent<Image>().color = Color.Lerp(Color.clear, Color.white, t);

            timeElpased += Time.deltaTime;

            yield return false;
        }
        
        // The flags are set while the screen is faded to white, which hides the moment the cranes
        // stop; each crane keeps its last rotation.
        _stop0 = true;
        _stop1 = true;
        _stop2 = true;

        timeElpased = 0.0f;
        while (timeElpased < duration)
        {
            float t = timeElpased / duration;

            whitescreen.GetComponent<Image>().color = Color.Lerp(Color.white, Color.clear, t);

            timeElpased += Time.deltaTime;

            yield return false;
        }

        yield return new WaitForSeconds(2.0f);

        // Ends the hint by loading the game-over scene with the LOSE_TIMEOUT type.
        GlobalObject.Instance.LoadGameOverSceneWithType(GameOverType.LOSE_TIMEOUT);
    }
  
    /// <summary>
    /// Swings the first shuffled crane one _velocity step per frame while _stop0 is false,
    /// reversing once the angle passes ±20. From 15 degrees it reaches 21 after 6 frames and turns
    /// back.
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

            yield return false;
        }
    }

    /// <summary>
    /// Second crane, same swing, starting at -20 degrees.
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
    /// Third crane, same swing, starting at 0 degrees.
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

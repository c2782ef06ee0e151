/*
 * Runs a timed tap level. Start derives the time limit from Difficulty. Update counts time, drives
 * GameButtons' rest time, progress and score, and passes each new tap or click to ProcessTouch. A
 * tap that lands on _grasp0's 2D collider while that collider is enabled sets the Grasp animator
 * flag and wins, and GameButtons' time-out loses. _gameover lets only the first of these count.
 */
using UnityEngine;

public class Grasp : MonoBehaviour {
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObject _grasp0;
    private float _timeElapsed;
    private bool _gameover;
    public float gameDuration = 10;
    public float minGameDuration = 20;
    public float maxGameDuration = 240;
    // Use this for initialization
    void Start () {
		float value = gameObject.GetComponent<Difficulty> ().GetValue();
		// With the default limits, a difficulty value of 0 gives 240 s, 1 gives 20 s, and 0.25
		// gives 240*0.75+20*0.25 = 185 s.
		gameDuration = maxGameDuration * (1.0f - value) + minGameDuration * value;
		GlobalObject.Instance.gameDuration = gameDuration;

    }
	
	void OnDestroy () {
	}
	
	// Update is called once per frame
	void Update () {		
		// The timer keeps running after a win; the _gameover guard keeps its time-out from failing the level.
		_timeElapsed += Time.deltaTime;
		float tl = _timeElapsed / gameDuration;

		_canvas.GetComponent<GameButtons> ().UpdateRestTime (gameDuration - _timeElapsed);

		// Once the limit passes, progress and score stay at 0.
		if (tl < 1.0f) {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (1 - tl);
			GlobalObject.Instance.updateScore (gameDuration - _timeElapsed);
		} else {
			_canvas.GetComponent<GameButtons> ().UpdateProgress (0);
			GlobalObject.Instance.updateScore (0);
		}
		if (!_gameover && _canvas.GetComponent<GameButtons> ().isTimeOut ()) {
			_gameover = true;
			gameObject.GetComponent<Difficulty> ().Failed ();
			GlobalObject.Instance.GameOverWithType (GameOverType.LOSE_TIMEOUT);
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                // A touch counts only in the frame it begins; any other phase passes false.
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
				Vector3 mousePosition = new Vector3 (0, 0, 0);
				ProcessTouch (false, mousePosition);
            }
        }
	}
    void ProcessTouch(bool clicked, Vector3 position)
    {
        // Drops taps made over a UI element or while a shake is running.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) || GlobalObject.Instance.isShaking) && clicked)
        {
			// Counts every accepted tap, even one that the secret item handler then takes.
			_canvas.GetComponent<GameButtons> ().UpdateTap (++GlobalObject.Instance.tap);

			// In this level only the secret item handler is consulted, and it runs ahead of the
			// win test.
			if (GlobalObject.Instance.HandleSecretItemClick (gameObject, position)) {
				return;
			}
            // win or lose
			if (_gameover)
			{
				GlobalObject.Instance.shake(gameObject);
				return;
			}
			// If the PolygonCollider2D is disabled, every tap is a miss and shakes.
			if (_grasp0.GetComponent<PolygonCollider2D>().enabled && 
				GlobalObject.Object2DHitByTouch(_grasp0, position))
            {
				GetComponent<Animator> ().SetBool ("Grasp", true);
				_gameover = true;
				gameObject.GetComponent<Difficulty> ().Succeed ();
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
		}
    }
}

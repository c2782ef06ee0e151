/*
 * Drives the screen fades of a level scene with a white sprite parented to the main camera. Update
 * advances a shared clock only while sceneStarting or sceneEnding is set, and steps the start
 * fade, then the end fade, each at most once. When the end fade finishes it resets the score,
 * marks the current level complete and calls LoadNextLevel. LoadNextLevel walks forward through
 * GlobalObject's level table, skipping secret levels whose collectibles are still flagged.
 * flashScreen runs a separate one-second coroutine on the same sprite.
 */
using UnityEngine;
using System.Collections;

public class SceneFadeInOut : MonoBehaviour {

	float fadeDuration = 0.5f;
	float _timeElapsed;

    public bool sceneStarting = true;
    public bool sceneEnding;

    SpriteRenderer _whiteScreen;
    GameObject go;
    bool _hasStarted;
    bool _hasEnded;

    void Awake()
    {
        // The overlay sits one unit in front of the camera and starts fully white, with its
        // collider off until a fade switches it on.
        go = (GameObject)Instantiate(Resources.Load("prefabWhiteScreen"));
        go.transform.parent = Camera.main.transform;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localPosition = new Vector3(0, 0, 1);
        _whiteScreen = go.GetComponent<SpriteRenderer>();
        _whiteScreen.color = Color.white;
        go.GetComponent<BoxCollider2D>().enabled = false;
    }


    void Start ()
    {
	}

    void OnDestroy()
    {
        // The overlay is a child of the camera, not of this object, so it has to be destroyed
        // explicitly.
        Destroy(go);
    }

    void Update()
    {
        // The clock runs only during a fade, so a fade-out begun long after the start fade still
        // starts from zero.
        if (sceneStarting || sceneEnding)
            _timeElapsed += Time.deltaTime;
        // _hasStarted and _hasEnded make each fade complete at most once per instance; setting
        // sceneEnding again after the end fade has finished has no effect.
        if (sceneStarting && _hasStarted == false)
        {
            StartScene();
        }
        if(sceneEnding && _hasEnded == false )
        {
            EndScene();
        }
    }

    void FadeToClear()
    {
        // x is the elapsed share of the 0.5 s fade; at 0.25 s x is 0.5 and the colour is mid-grey,
        // and Color.Lerp clamps any x above 1.
        float x = (_timeElapsed) / (fadeDuration);
        _whiteScreen.color = Color.Lerp(Color.white, Color.black, x);
    }

    void FadeToBlack()
    {
        float x = (_timeElapsed) / (fadeDuration);
        _whiteScreen.color = Color.Lerp(Color.black, Color.white, x);
    }




    void StartScene()
    {
        go.GetComponent<BoxCollider2D>().enabled = true;
        FadeToClear();
        // Red falls below 0.1 once x passes 0.9, about 0.45 s in; the colour is then snapped to
        // black and the clock reset, so the end fade starts from zero.
        if (_whiteScreen.color.r < 0.1f)
        {
            _hasStarted = true;
            _whiteScreen.color = Color.black;
            sceneStarting = false;
            _timeElapsed = 0;

        }
        go.GetComponent<BoxCollider2D>().enabled = false;
    }


    public void EndScene()
    {
        _whiteScreen.enabled = true;
        go.GetComponent<BoxCollider2D>().enabled = true;
        FadeToBlack();
        go.GetComponent<BoxCollider2D>().enabled = false;
        // Here the fade runs from black to white, so red reaches 0.9 at x = 0.9, about 0.45 s in;
        // the level is then recorded as completed before the index moves on.
        if (_whiteScreen.color.r >= 0.9f)
        {
            _hasEnded = true;
            _whiteScreen.color = Color.white;
            sceneEnding = false;
            _timeElapsed = 0;
            GlobalObject.Instance.score = 0;

            GlobalObject.Instance.levelCompletion[GlobalObject.Instance.currentLevelID] = true;
            LoadNextLevel();
        }
    }


    public void LoadNextLevel()
    {
        // The index is advanced before the lookup, so each recursive call examines the following
        // level.
        GlobalObject.Instance.currentLevelID += 1;

        string type = GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][(int)GlobalObject.eLevelProperty.Name].ToString();
        // A level of a secret type loads only when every flag in its state list is false, which is
        // the state a SecretItem tap leaves that list in; otherwise the method recurses to the
        // next index.
        if( type == "Balloon" )
        {
        	bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++ )
			{
				if( GlobalObject.Instance.ballonState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "Rose" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++ )
			{
				if( GlobalObject.Instance.flowerState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "Milk" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++ )
			{
				if( GlobalObject.Instance.milkState[i] == true )
				{
					valid = false;
					break;
				}
			}
	
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "Callendar" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++ )
			{
				if( GlobalObject.Instance.markerState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "Crane" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++ )
			{
				if( GlobalObject.Instance.craneState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "Letter" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++ )
			{
				if( GlobalObject.Instance.letterState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "DrawStars" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++ )
			{
				if( GlobalObject.Instance.coinState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
                // A skipped DrawStars level also skips the five entries after it: from id 7 the
                // index becomes 12, and the recursive call then examines 13.
                GlobalObject.Instance.currentLevelID += 5;
                LoadNextLevel();
	        }
		}
		else if( type == "RainSnow" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++ )
			{
				if( GlobalObject.Instance.umbrellaState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
                // Likewise, a skipped RainSnow level passes over two more entries, so from id 7
                // the next one examined is 10.
                GlobalObject.Instance.currentLevelID += 2;
                LoadNextLevel();
	        }
		}
		else if( type == "Run" )
        {
            bool valid = true;
			for (int i = 0; i < GlobalObject.Instance.watchState.Count; i++ )
			{
				if( GlobalObject.Instance.watchState[i] == true )
				{
					valid = false;
					break;
				}
			}
			if( valid == true )
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else if( type == "Picture" )
        {
            // Picture is the inverse case: it loads only when at least four picture flags are
            // true, so three set flags send control on to the next level.
            int count = 0;
			for (int i = 0; i < GlobalObject.Instance.pictureState.Count; i++ )
			{
				if( GlobalObject.Instance.pictureState[i] == true )
				{
                    count++;
				}
			}
            if (count >= 4)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
	            LoadNextLevel();
	        }
		}
		else
		{
			GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
		}
	}


    IEnumerator Flash()
    {
        go.GetComponent<BoxCollider2D>().enabled = true;
        _whiteScreen.enabled = true;
        _whiteScreen.color = Color.white;
        float timeElapsed = 0;
        // The flash fades white to black over one second regardless of fadeDuration, then leaves
        // the overlay black with its collider off.
        while (timeElapsed < 1.0f)
        {
            float x = (timeElapsed) / (1.0f);
            _whiteScreen.color = Color.Lerp(Color.white, Color.black, x);
            timeElapsed += Time.deltaTime;
            // Yielding a value that is not a yield instruction, here false, resumes the coroutine
            // on the next frame.
            yield return false;
        }
        _whiteScreen.color = Color.black;
        go.GetComponent<BoxCollider2D>().enabled = false;
        yield break;
    }

    public void flashScreen()
    {
        StartCoroutine(Flash());
    }

    void OnGUI()
    {
        
    }
}

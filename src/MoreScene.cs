/*
 * Shows a horizontally swiped carousel of app entries, built from JSON stored in PlayerPrefs with
 * a built-in fallback. Start parses the JSON into MoreInfo, creates the first seven entries as
 * MoreItem children spaced along x, and focuses the one GenerateId picks. Drags become
 * OnTouchMoved steps that run coAnimating. That coroutine slides or bounces the container, then
 * calls AnimationEnd to unlock input and refresh the Ok label. Per-entry PlayerPrefs values ("no"
 * until visited, "yes" after) decide which entry is promoted. Static helpers manage that state
 * from outside the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;


/// <summary>
/// This is the shape JsonUtility fills from the More JSON. Fields in the JSON without a matching
/// member here are ignored.
/// </summary>
[System.Serializable]
public class MoreInfo {
    public int pushCount;
    public List<ItemInfo> more = new List<ItemInfo>();
}

public class MoreScene : MonoBehaviour {
    public GameObject itemsNode;
    public Text title;
    public Text tAll;
    public Text tOk;
    public Text tCancel;
    public Button btnAll;
    public Button btnOk;
    public Button btnCancel;
    public List<GameObject> itemArray = new List<GameObject>();

    public GameObject prefabItem;

    private Vector3 touchBegan;
    /// <summary>
    /// Scale of the focused item. The others sit at 1.
    /// </summary>
    private float _maxScale = 1.1f;
    private float _itemWidth;
    Vector3 prevTouchPos = Vector3.zero;
    int _currentId;
    /// <summary>
    /// isAnimating blocks new swipes until AnimationEnd. hasChanged limits a touch to one
    /// successful step.
    /// </summary>
    bool hasChanged, isAnimating;

    // More
    static string UDK_MORE_VERSION = "More Version";
    /// <summary>
    /// PlayerPrefs keys. The entry keys match the "name" values in the JSON, so an item's sName
    /// doubles as its visited flag.
    /// </summary>
    static string UDK_MORE_JSON = "More Json";
    static string UDK_MORE_DONKEY = "More Donkey";
    static string UDK_MORE_JUMP = "More Jump";
    static string UDK_MORE_STARS = "More Stars";
    static string UDK_MORE_GROW = "More Grow";
    static string UDK_MORE_BUBBLE = "More Bubble";
    static string UDK_MORE_WIND = "More Wind";
    static string UDK_MORE_RAIN = "More Rain";
    static string UDK_MORE_SECRET = "More Secret";
    static string UDK_MORE_CLOAK = "More Cloak";
    static string UDK_MORE_ENABLE_PUSH = "More Enable Push";
    /// <summary>
    /// This is compared against this object's name in Start to decide whether items are built.
    /// </summary>
    static string THIS_APP = UDK_MORE_SECRET;

    /// <summary>
    /// This is replaced by the JSON pushCount each time Start runs, so CanPush uses 3 until then.
    /// </summary>
    static int maxPushCount = 3;
    /// <summary>
    /// Static, so the count carries across scene loads within a session.
    /// </summary>
    static int pushMoreCount = 0;

    /// <summary>
    /// Set from outside to "GameOver" when the carousel should return there, and cleared when used.
    /// </summary>
    public static string previousSceneName = "";

    /// <summary>
    /// A stored version that differs from this makes requireJson reset all More state.
    /// </summary>
    static string moreVersion = "1.0.0";
    static string morejson = "{\"more\":[{\"image\":\"more_0000_donkey.png\",\"name\":\"More Donkey\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000001\"},{\"image\":\"more_0001_wind.png\",\"name\":\"More Wind\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000002\"},{\"image\":\"more_0003_memory.png\",\"name\":\"More Memory\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000003\"},{\"image\":\"more_0002_grow.png\",\"name\":\"More Grow\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000004\"},{\"image\":\"more_0004_jump.png\",\"name\":\"More Jump\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000005\"},{\"image\":\"more_0005_stars.png\",\"name\":\"More Stars\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000006\"},{\"image\":\"more_0006_rain.png\",\"name\":\"More Rain\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000007\"},{\"image\":\"more_0007_secret.png\",\"name\":\"More Secret\",\"script\":\"\",\"status\":\"ready\",\"url\":\"https://apps.example/app/id100000008\"},{\"image\":\"more_0008_doyousee.png\",\"name\":\"More Cloak\",\"script\":\"\",\"status\":\"hidden\",\"url\":\"https://www.studio.example/doyousee.html\"}],\"pushCount\": 2,\"iap\": 1}";

    // Use this for initialization
    void Start () {
        title.text = LanguageManager.Instance.GetTextValue("More Title");
        tAll.text = LanguageManager.Instance.GetTextValue("All");
        tOk.text = LanguageManager.Instance.GetTextValue("More Open");
        tCancel.text = LanguageManager.Instance.GetTextValue("Cancel");

        string json = PlayerPrefs.GetString(UDK_MORE_JSON);
        // When nothing is stored, the fallback is saved so later reads find it.
        if(json.Length == 0) {
            PlayerPrefs.SetString(UDK_MORE_JSON, morejson);
        }
		MoreInfo data = JsonUtility.FromJson<MoreInfo>(json);
        // If parsing gives no object, the built-in fallback is stored and parsed instead.
        if (data == null) {
            PlayerPrefs.SetString(UDK_MORE_JSON, morejson);
            data = JsonUtility.FromJson<MoreInfo>(morejson);
        }
        maxPushCount = data.pushCount;
        // Enforces a floor of 2. A pushCount of 1 becomes 2, and 5 stays 5.
        maxPushCount = maxPushCount > 2 ? maxPushCount : 2;
        Debug.Log ("maxPushCount: " + maxPushCount.ToString ());

        _itemWidth = 9.6f;
        // Reads indices 0–6 of data.more, so any entries past the seventh are not shown.
        for (int i = 0; i < 7; i++)
        {
            if (name.CompareTo (THIS_APP) != 0) {
                int index = i;
                string sName = data.more [index].name;
                GameObject item = Instantiate (prefabItem, Vector3.zero, Quaternion.identity);
                item.transform.parent = itemsNode.transform;
                item.GetComponent<MoreItem> ().status = data.more [index].status;
                item.GetComponent<MoreItem> ().sName = sName;
                item.GetComponent<MoreItem> ().title.text = LanguageManager.Instance.GetTextValue(sName);
                item.GetComponent<MoreItem> ().script.text = LanguageManager.Instance.GetTextValue(data.more[index].script);
                Debug.Log(" data.more[index].script = " + data.more[index].script);
                Debug.Log(" translated script = " + item.GetComponent<MoreItem>().script.text);
                item.GetComponent<MoreItem> ().url = data.more [index].url;

                string path = data.more [index].image;
                // Strips the extension at the first dot to get the Resources path, so "icon.png"
                // loads "icon".
                path = path.Substring (0, path.IndexOf ('.'));
                Texture2D texture2D = Resources.Load<Texture2D> (path);
                // The sprite covers the whole texture with a centered pivot.
                item.GetComponent<MoreItem> ().image.sprite = Sprite.Create (texture2D, new Rect (0, 0, texture2D.width, texture2D.height), new Vector2 (0.5f, 0.5f));

                // Items sit one width apart, so index 3 is at x = 28.8.
                item.transform.localPosition = new Vector3 (_itemWidth * index, 0.0f, 0.0f);
                item.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
                itemArray.Add (item);
            }

        }

        _currentId = GenerateId();
        Debug.Log ("_currentId = " + _currentId.ToString ());
        // This relies on the children being in the same order as itemArray, since they were added
        // in the same loop.
        GameObject current = itemsNode.transform.GetChild (_currentId).gameObject;
        // Shifts the container left by id × width × scale so the chosen item takes slot 0's place.
        // With id 2 and scale 1, it moves by -19.2.
        itemsNode.transform.localPosition += new Vector3(-_currentId * _itemWidth * itemsNode.transform.localScale.x, 0.0f, 0.0f);
        current.transform.localScale = new Vector3(_maxScale, _maxScale, _maxScale);
        // z = -1 draws the enlarged focused item in front of its neighbours.
        current.transform.position = new Vector3(current.transform.position.x, current.transform.position.y, -1);
        UpdateUI();
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 touchPos = Vector3.zero;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    touchPos = Input.touches[0].position;
                    OnTouchBegan(touchPos);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    touchPos = Input.touches[0].position;
                    OnTouchMoved(touchPos);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    touchPos = Input.touches[0].position;
                    OnTouchEnded(touchPos);
                }
            }
        } else {
            if (Input.GetMouseButtonDown(0))
            {
                touchPos = Input.mousePosition;
                touchBegan = touchPos;
                OnTouchBegan(touchPos);
            }
            else if (Input.GetMouseButton(0))
            {
                touchPos = Input.mousePosition;
                OnTouchMoved(touchPos);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On mouse release touchPos is still zero. OnTouchEnded ignores its argument, so
                // this has no effect.
                OnTouchEnded(touchPos);
            }
        }
    }

    IEnumerator coAnimating(bool canMove, float dir) {
        // Disarms every item's pending tap, so the release that ends this swipe opens nothing.
        NotifyItems ();
        float duration = 0.25f;
        // canMove slides exactly one item width in dir. Otherwise the container bounces in place
        // to show the edge.
        if (canMove) {
            Vector3 startPos = itemsNode.transform.localPosition;
            Vector3 endPos = startPos + new Vector3(_itemWidth * itemsNode.transform.localScale.x * dir, 0.0f, 0.0f);
            float timeElapsed = 0;
            while (timeElapsed < duration) {
                float t = timeElapsed / duration;

                // Linear slide over 0.25 s. The final assignment below snaps to endPos, because
                // the last frame's t stays under 1.
                itemsNode.transform.localPosition = Vector3.Lerp(startPos, endPos, t);
                timeElapsed += Time.deltaTime;
                yield return null;
            }
            itemsNode.transform.localPosition = endPos;
        } else {
            Vector3 endPos = itemsNode.transform.localPosition;
            float timeElapsed = 0;

            // Four wiggle phases of 0.0625 s each, alternating direction. t is divided by the full
            // 0.25 s, so each phase's offset only reaches about 0.25 × scale.x.
            while (timeElapsed < duration*0.25f) {
                float t = timeElapsed / duration;
                itemsNode.transform.localPosition = endPos + new Vector3(itemsNode.transform.localScale.x * dir, 0.0f, 0.0f) * t;
                timeElapsed += Time.deltaTime;
                yield return null;
            }
            timeElapsed = 0;
            while (timeElapsed < duration*0.25f) {
                float t = timeElapsed / duration;
                itemsNode.transform.localPosition = endPos + new Vector3(-itemsNode.transform.localScale.x * dir, 0.0f, 0.0f)* t;
                timeElapsed += Time.deltaTime;
                yield return null;
            }
            timeElapsed = 0;
            while (timeElapsed < duration*0.25f) {
                float t = timeElapsed / duration;
                itemsNode.transform.localPosition = endPos + new Vector3(itemsNode.transform.localScale.x * dir, 0.0f, 0.0f) * t; 
                timeElapsed += Time.deltaTime;
                yield return null;
            }
            timeElapsed = 0;
            while (timeElapsed < duration*0.25f) {
                float t = timeElapsed / duration;
                itemsNode.transform.localPosition = endPos + new Vector3(-itemsNode.transform.localScale.x * dir, 0.0f, 0.0f) * t; 
                timeElapsed += Time.deltaTime;
                yield return null;
            }


            // Snapping back ensures the bounce leaves no drift.
            itemsNode.transform.localPosition = endPos;
        }
        // Reached after either path. This is the only place that clears isAnimating.
        AnimationEnd();
    }

    public void AnimationEnd() {
        isAnimating = false;
        UpdateUI();
    }

    public void UpdateUI() {
        GameObject current = itemArray [_currentId];

        
        // Only "ready" entries get the Open label. "waiting" and any other status show Close.
        if (current.GetComponent<MoreItem> ().status.CompareTo ("ready") == 0) {
            tOk.text = LanguageManager.Instance.GetTextValue("More Open");
        } else if (current.GetComponent<MoreItem> ().status.CompareTo ("waiting") == 0) {
            tOk.text = LanguageManager.Instance.GetTextValue ("More Close");
        } else {
            tOk.text = LanguageManager.Instance.GetTextValue ("More Close");
        }
    }


    public void OnTouchBegan(Vector3 touchPos) {
        // A press during an animation is ignored, so touchBegan keeps the old start point.
        if (isAnimating)
            return;
        touchBegan = touchPos;
        // Each new press allows one more step.
        hasChanged = false;
    }

    public void OnTouchMoved(Vector3 touchPos) {
        if(!isAnimating && !hasChanged) {

			// A drag of more than 5 pixels to the left advances to the next item, and dir -1 moves
			// the container left. The threshold is in screen pixels.
			if(touchBegan.x - touchPos.x > 5) {
                isAnimating = true;
                if (_currentId >= (itemsNode.transform.childCount - 1)) {
                    // At the last item the index is clamped and the container only bounces.
                    // hasChanged stays false there, so the same drag can bounce again once the
                    // animation ends.
                    _currentId = itemsNode.transform.childCount - 1;
                    StartCoroutine(coAnimating(false, -1));

                } else {

                    GameObject currentObject = itemArray[_currentId];
                    // The old focus returns to normal scale and z 0 before the index moves.
                    currentObject.transform.localScale = Vector3.one;
                    currentObject.transform.localPosition = new Vector3(currentObject.transform.localPosition.x, currentObject.transform.localPosition.y, 0);
                    _currentId = _currentId + 1;
                    hasChanged = true;

                    GameObject nextObject = itemArray[_currentId];
                    nextObject.transform.localScale = new Vector3(_maxScale, _maxScale, _maxScale);
                    nextObject.transform.localPosition = new Vector3(nextObject.transform.localPosition.x, nextObject.transform.localPosition.y, -1);
                    StartCoroutine(coAnimating(true, -1));
                }

			} else if(touchBegan.x - touchPos.x < -5) {
                // A drag of more than 5 pixels to the right steps back one item. At index 0 it
                // only bounces.
                isAnimating = true;
                if (_currentId <= 0) {
                    _currentId = 0;
                    StartCoroutine(coAnimating(false, 1));
                } else {

                    GameObject currentObject = itemArray[_currentId];
                    currentObject.transform.localScale = Vector3.one;
                    currentObject.transform.localPosition = new Vector3(currentObject.transform.localPosition.x, currentObject.transform.localPosition.y, 0);
                    _currentId = _currentId - 1;
                    hasChanged = true;

                    GameObject prevObject = itemArray[_currentId];
                    prevObject.transform.localScale = new Vector3(_maxScale, _maxScale, _maxScale);
                    prevObject.transform.localPosition = new Vector3(prevObject.transform.localPosition.x, prevObject.transform.localPosition.y, -1);

                    StartCoroutine(coAnimating(true, 1));
                }
			}
		}
    }

    public void OnTouchEnded(Vector3 touchPos) {
    }

    public void NotifyItems() {
        foreach (GameObject item in itemArray) {
            item.GetComponent<MoreItem>().isTouched = false;
        }
    }

    int GenerateId() {
        // This random start is the result unless push mode finds an unvisited entry.
        int startIndex = Random.Range(0, itemArray.Count);
        // In push mode, the scan runs circularly from startIndex. With 7 items and a start of 5,
        // it checks 5, 6, 0, 1, 2, 3, 4.
        if (PlayerPrefs.GetString(UDK_MORE_ENABLE_PUSH).CompareTo("yes") == 0) {
            int skippedCount = 0;
            for (int i = startIndex; i < startIndex + itemArray.Count; i++) {
                int index = i % itemArray.Count;
                GameObject itemObject = itemArray[index];
                // Only a stored "no" qualifies. A key never written returns an empty string and is
                // skipped like a visited entry.
                if (PlayerPrefs.GetString(itemObject.GetComponent<MoreItem>().sName).CompareTo("no") == 0  ) {
                    // A "waiting" entry is marked visited as soon as it is shown, so it is
                    // promoted only once.
                    if (itemObject.GetComponent<MoreItem>().status.CompareTo("waiting") == 0) {
                        PlayerPrefs.SetString(itemObject.GetComponent<MoreItem>().sName, "yes");
                    }
                    return index;
                } else {
                    Debug.Log(itemObject.GetComponent<MoreItem>().name + " is clicked, skipped!");
                    skippedCount ++;
                }
            }
            // 所有的图标都点击过，关闭推荐限制
            if (skippedCount >= itemArray.Count) {
                PlayerPrefs.SetString(UDK_MORE_ENABLE_PUSH, "no");
                Debug.Log("Stop Push");
            }
        }
        Debug.Log ("More: current Id " + startIndex.ToString ());
        return startIndex;
    }

    public static void jsonReady(string json) {
        Debug.Log("Get JsonMore success!");
        // Only stored here. The new list takes effect the next time Start parses it.
        PlayerPrefs.SetString(UDK_MORE_JSON, json);
    }
  
    public static void requireJson() {
        // A missing version reads as an empty string, which also differs, so a fresh install
        // resets.
        if (PlayerPrefs.GetString(UDK_MORE_VERSION).CompareTo(MoreScene.moreVersion) != 0) {
            MoreScene.ResetPlayerPrefs();
        }
    }

    public void OnOkClicked() {
        GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);

        OnPlay();
    }

    public void OnCancelClicked() {
        // Leaving the scene comes before the sound effect is requested.
        GoToPreviousScene();

        GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
    }

    void GoToPreviousScene() {
        // The GameOver target is consumed, so later cancels go to HomeScene unless it is set
        // again.
        if (previousSceneName.CompareTo ("GameOver") == 0) {
            previousSceneName = "";
            SceneManager.LoadScene ("GameOver");
        } else {
            SceneManager.LoadScene("HomeScene");
        }
    }

    public void OnAllClicked() {
        GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);

        // Calls a method named "more" on the current Android activity through Unity's Java bridge.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
  
        context.Call("more");
    }

    void OnPlay() {
        GameObject current = itemArray [_currentId];
        // A "ready" entry opens its own url. Any other status opens a fixed developer page and
        // still marks the entry visited.
        if (current.GetComponent<MoreItem> ().status.CompareTo ("ready") == 0) {			
            current.GetComponent<MoreItem>().OpenUrl();
        } else {
            Application.OpenURL("http://appstore.example/developer");
            PlayerPrefs.SetString(current.GetComponent<MoreItem>().sName, "yes");
        }

    }
		
    /// <summary>
    /// Returns true on every (maxPushCount + 1)-th call while push is enabled. With maxPushCount 2,
    /// the results are false (0→1), false (1→2), then true with a reset to 0.
    /// </summary>
    public static bool CanPush() {
        if (PlayerPrefs.GetString(UDK_MORE_ENABLE_PUSH).CompareTo("yes") == 0) {
            if (pushMoreCount >= maxPushCount) {
                pushMoreCount = 0;
                return true;
            } else {
                pushMoreCount++;
                return false;
            }
        } else {
            return false;
        }
    }

    public static void ResetPlayerPrefs() {
        // Writes the current version so requireJson does not reset again, and empties the JSON so
        // Start falls back to the built-in list.
        PlayerPrefs.SetString(UDK_MORE_VERSION, moreVersion);
        PlayerPrefs.SetString(UDK_MORE_JSON, "");
        // Marks each listed entry unvisited and re-enables push, so GenerateId can promote them
        // again.
        PlayerPrefs.SetString(UDK_MORE_DONKEY, "no");
        PlayerPrefs.SetString(UDK_MORE_WIND, "no");
        PlayerPrefs.SetString(UDK_MORE_GROW, "no");
        PlayerPrefs.SetString(UDK_MORE_BUBBLE, "no");
        PlayerPrefs.SetString(UDK_MORE_JUMP, "no");
        PlayerPrefs.SetString(UDK_MORE_STARS, "no");
        PlayerPrefs.SetString(UDK_MORE_RAIN, "no");
        PlayerPrefs.SetString(UDK_MORE_SECRET, "no");
        PlayerPrefs.SetString(UDK_MORE_CLOAK, "no");
        PlayerPrefs.SetString(UDK_MORE_ENABLE_PUSH, "yes");
    }
}

/*
 * Runs a picture-ordering puzzle: pictures are shuffled onto paper frames, the player taps one
 * frame and then another to swap them, and the puzzle is solved when the pictures match the order
 * in GlobalObject.Instance.secretIdList. _paperList is kept in slot order, so its indexes match
 * screen positions for CheckSquence. _paperID holds the first pick between taps, and every swap
 * takes five seconds off the clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Picture : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _paperList;
    [SerializeField]
    private List<GameObject> _picList;
    [SerializeField]
    private List<GameObject> _numList;

    [SerializeField]
    private GameObject _canvas;

    public float gameDuration = 10.0f;
    public float minGameDuration = 20.0f;
    public float maxGameDuration = 240.0f;
    private float _timeElapsed;

    /// <summary>
    /// True while ExchangePictures is animating. Update returns before reading input while it is
    /// set, but after the timer and timeout code, so the countdown keeps running.
    /// </summary>
    private bool isMoving;
    private bool _gameover;

    /// <summary>
    /// Index into _paperList of the first selected frame, or -1 when nothing is selected; it is
    /// reset to -1 when a swap finishes.
    /// </summary>
    private int _paperID = -1;
    // Start is called before the first frame update
    void Start()
    {
        float v = gameObject.GetComponent<Difficulty>().GetValue();
        gameDuration = maxGameDuration * (1.0f - v) + minGameDuration * v;

        GlobalObject.Instance.gameDuration = gameDuration;
        // Shuffles by drawing random items out of a copy of _picList, and picture i of the
        // shuffled list goes onto frame i, so _paperList needs at least as many entries as
        // _picList. The draw repeats while CheckSquence reports the order as already solved, so
        // the round never starts finished.
        do
        {
            List<GameObject> source = new List<GameObject>();
            foreach(GameObject pic in _picList)
            {
                source.Add(pic);
            }
            List<GameObject> randomize = new List<GameObject>();
            while(source.Count > 0)
            {
                int r = Random.Range(0, source.Count);
                GameObject pic = source[r];
                randomize.Add(pic);
                source.Remove(pic);
            }
            for(int i = 0; i < randomize.Count; ++i)
            {
                GameObject pic = randomize[i];
                GameObject paper = _paperList[i];
                // Each picture becomes a child of its frame, one unit in front of it locally and
                // with the frame's sorting order, so moving the frame carries the picture along.
                // CheckSquence reads the frame's first child.
                pic.transform.parent = paper.transform;
                pic.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
                pic.transform.localRotation = Quaternion.identity;
                pic.GetComponent<SpriteRenderer>().sortingOrder = paper.GetComponent<SpriteRenderer>().sortingOrder;
            }
        }
        while (CheckSquence());
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float progressRatio = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (progressRatio < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progressRatio);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        if (!_gameover && _canvas.GetComponent<GameButtons>().isTimeOut() == true)
        {
            _gameover = true;
            GetComponent<Difficulty>().Failed();
            GlobalObject.Instance.GameOverWithType((int)GlobalObject.GameOverType.GAMEOVER_FAIL);
        }

        if(isMoving == true)
        {
            return;
        }

        Vector3 hitPos = Vector3.zero;
        bool fTouch = false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    hitPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);

                    fTouch = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                hitPos = Input.mousePosition;
                fTouch = true;
            }
        }

        if ((!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) 
            && !GlobalObject.Instance.isShaking)
            && fTouch == true)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (GlobalObject.Instance.HandleMonologClick(gameObject, hitPos) == true)
            {
                return;
            }
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, hitPos) == true)
            {
                return;
            }

            if (_gameover == true)
            {
                // ignore touch;
                GlobalObject.Instance.shake(gameObject);
                return;
            }
            bool hitPic = false;

            // The first frame hit is the one used: the first tap records it, and a second tap on
            // any frame swaps the two. Tapping the selected frame again passes the same index
            // twice, which changes no positions but still costs five seconds.
            for (int i = 0; i < _paperList.Count; ++i)
            {
                GameObject o = _paperList[i];
                // hit
                if (GlobalObject.Object3DHitByTouch(o, hitPos) == true)
                {
                    if(_paperID < 0)
                    {
                        _paperID = i;
                        hitPic = true;

                        break;
                    }
                    else
                    {
                        StartCoroutine(ExchangePictures(_paperID, i));

                        hitPic = true;

                        break;
                    }
                }
            }

            if (hitPic == false)
            {
                GlobalObject.Instance.shake(gameObject);

                return;
            }
        }
        else
        {
            // The solve check runs only on frames without a counted tap, so a finished swap is
            // judged on the next frame that has no tap.
            if(_gameover == false)
            {
                if (CheckSquence() == true)
                {
                    _gameover = true;
                    GetComponent<Difficulty>().Succeed();

                    GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_PICTURE, 100);

                    this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                }
            }
        }
    }

    /// <summary>
    /// Counts the positions whose frame's first child is named imgPic_k for the id k that the
    /// secret list holds at that position; ids outside 0 to 3 never count. It reports solved only
    /// when exactly four positions match. Example: with the list 2, 0, 3, 1, the first frame must
    /// hold imgPic_2 and the second imgPic_0.
    /// </summary>
    private bool CheckSquence()
    {
        int t = 0;
        for(int i = 0; i < GlobalObject.Instance.secretIdList.Count; ++i)
        {
            int id = GlobalObject.Instance.secretIdList[i];
            string name = _paperList[i].transform.GetChild(0).gameObject.name;

            switch (id)
            {
                case 0:
                    if (string.Compare(name, "imgPic_0") == 0)
                    {
                        ++t;
                    }
                    break;
                case 1:
                    if (string.Compare(name, "imgPic_1") == 0)
                    {
                        ++t;
                    }
                    break;
                case 2:
                    if (string.Compare(name, "imgPic_2") == 0)
                    {
                        ++t;
                    }
                    break;
                case 3:
                    if (string.Compare(name, "imgPic_3") == 0)
                    {
                        ++t;
                    }
                    break;
                default:
                    break;
            }
        }
        
        if(t == 4)
        {
            return true;
        }

        return false;
    }

    private IEnumerator ExchangePictures(int id0, int id1)
    {
        float timeElapsed = 0.0f;
        float duration = 0.25f;

        // These are the two frame objects from _paperList; the pictures move with them as their
        // children.
        GameObject pic0 = _paperList[id0];
        GameObject pic1 = _paperList[id1];

        Vector3 pos0 = pic0.transform.position;
        Vector3 pos1 = pic1.transform.position;

        // Sorting orders, including those of every child, are traded before the move so that each
        // frame draws at its destination's layer during the slide.
        int o0 = pic0.GetComponent<SpriteRenderer>().sortingOrder;
        int o1 = pic1.GetComponent<SpriteRenderer>().sortingOrder;

        pic0.GetComponent<SpriteRenderer>().sortingOrder = o1;
        foreach(Transform t in pic0.transform)
        {
            t.gameObject.GetComponent<SpriteRenderer>().sortingOrder = o1;
        }
        pic1.GetComponent<SpriteRenderer>().sortingOrder = o0;
        foreach (Transform t in pic1.transform)
        {
            t.gameObject.GetComponent<SpriteRenderer>().sortingOrder = o0;
        }

        isMoving = true;
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;

            pic0.transform.position = Vector3.Lerp(pos0, pos1, t);
            pic1.transform.position = Vector3.Lerp(pos1, pos0, t);

            timeElapsed += Time.deltaTime;
            yield return null;
        }

        // Snapping to the exact targets is needed because the last loop frame leaves t short of 1.
        pic0.transform.position = pos1;
        pic1.transform.position = pos0;

        // Rebuilding the list with the two entries traded keeps _paperList in slot order, which
        // CheckSquence and the next tap's index depend on.
        List<GameObject> templist = new List<GameObject>();

        for(int i = 0; i < _paperList.Count; ++i)
        {
            GameObject p = _paperList[i];
            if(p == pic0)
            {
                templist.Add(pic1);
            }
            else if(p == pic1)
            {
                templist.Add(pic0);
            }
            else
            {
                templist.Add(p);
            }
        }

        _paperList.Clear();
        foreach (GameObject o in templist)
        {
            _paperList.Add(o);
        }
        isMoving = false;

        _paperID = -1;

        // Each completed swap costs five seconds: with a 60-second round and 20 seconds elapsed,
        // the rest time drops from 40 to 35 on the next frame.
        gameDuration -= 5.0f;
    }
}

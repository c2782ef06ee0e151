/*
 * Holds the game's persistent state as a ScriptableObject asset: per-item availability flags,
 * monolog states, level completion, settings, counters and the current and previous level.
 * ResetData rebuilds every item list at a fixed length with default values, and GenerateGameData
 * then randomizes them for a new run. Most Initialize methods keep each list's existing length, so
 * the lengths left by ResetData or stored in the asset decide how many entries get randomized.
 * Several item lists get a random number of true flags, and that number shrinks as the "Best"
 * score saved in PlayerPrefs grows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "GameDataSO", menuName = "SO/GameDataSO", order = 0)]
public class GameDataSO : ScriptableObject
{
    /// <summary>
    /// After ResetData this holds the ids 0 to 3, which InitializeSecret shuffles into a random
    /// order.
    /// </summary>
    public List<int> secretIdList = new List<int>();
    /// <summary>
    /// Both ResetData and InitializeDrawState reset this to seven entries of -1.
    /// </summary>
    public List<int> drawState = new List<int>();
    public List<bool> hpBonusState = new List<bool>();
    public List<bool> coinState = new List<bool>();
    /// <summary>
    /// Entries come in groups of three. After a reset they are -1, InitializeMonolog then sets each
    /// to 1 or 0, and Monolog sets a whole group back to -1 once collected; Monolog shows its
    /// pickup only where the value is above 0.
    /// </summary>
    public List<int> monologState = new List<int>();
    public List<bool> umbrellaState = new List<bool>();
    public List<bool> markerState = new List<bool>();
    public List<bool> watchState = new List<bool>();
    public List<bool> ballonState = new List<bool>();
    public List<bool> flowerState = new List<bool>();
    public List<bool> milkState = new List<bool>();
    public List<bool> craneState = new List<bool>();
    public List<bool> letterState = new List<bool>();
    public List<bool> pictureState = new List<bool>();

    /// <summary>
    /// InitializeLevelCompletion sizes this to the level count in GlobalObject, with every entry
    /// false.
    /// </summary>
    public List<bool> levelCompletion = new List<bool>();

    public bool tutorialOn = true;
    public bool musicOn = true;

    public int rewardCount;
    public int hintCount;

    public int previousLevelID = -1;
    /// <summary>
    /// Every assignment, including one that repeats the current value, first copies the old value
    /// into previousLevelID; the first assignment records 0, the backing field's default.
    /// </summary>
    public int currentLevelID
    {
        get { return _currentLevelID; }
        set { 
            previousLevelID = _currentLevelID;
            _currentLevelID = value; 
        }
    }

    private int _currentLevelID;
    public int levelCount = 57;

    public int tap;     // the number of user's tap in the whole level
    public int deadCount;
    public int score;
    public float gameDuration;
    public int hp = 3;

    /// <summary>
    /// Replaces each list with a new one of fixed length. Most item lists become all true,
    /// drawState and monologState become all -1, and secretIdList holds 0 to 3; levelCompletion is
    /// left as it is. GenerateGameData depends on these lengths: InitializeMonolog writes indexes 6
    /// to 8, InitializeBallon writes index 0, and InitializeHPBonus can enable up to 19 slots out
    /// of these 24.
    /// </summary>
    public void ResetData()
    {
        secretIdList = new List<int>();
        for (var i = 0; i < 4; i++)
        {
            secretIdList.Add(i);
        }

        drawState = new List<int>();
        for (var i = 0; i < 7; i++)
        {
            drawState.Add(-1);
        }

        hpBonusState = new List<bool>();
        for (var i = 0; i < 24; i++)
        {
            hpBonusState.Add(true);
        }

        monologState = new List<int>();
        for (var i = 0; i < 27; i++)
        {
            monologState.Add(-1);
        }
        markerState = new List<bool>();
        for (var i = 0; i < 3; i++)
        {
            markerState.Add(true);
        }
        watchState = new List<bool>();
        for (var i = 0; i < 3; i++)
        {
            watchState.Add(true);
        }

        coinState = new List<bool>();
        for (var i = 0; i < 4; i++)
        {
            coinState.Add(true);
        }
        umbrellaState = new List<bool>();
        for (var i = 0; i < 4; i++)
        {
            umbrellaState.Add(true);
        }

        ballonState = new List<bool>();
        for (var i = 0; i < 1; i++)
        {
            ballonState.Add(true);
        }
        flowerState = new List<bool>();
        for (var i = 0; i < 4; i++)
        {
            flowerState.Add(true);
        }
        milkState = new List<bool>();
        for (var i = 0; i < 4; i++)
        {
            milkState.Add(true);
        }
        craneState = new List<bool>();
        for (var i = 0; i < 5; i++)
        {
            craneState.Add(true);
        }
        letterState = new List<bool>();
        for (var i = 0; i < 4; i++)
        {
            letterState.Add(true);
        }
        pictureState = new List<bool>();
        for (var i = 0; i < 4; i++)
        {
            pictureState.Add(true);
        }
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Each step writes only its own list. InitializeLevelCompletion reads GlobalObject.Instance,
    /// so that object must exist when this runs.
    /// </summary>
    public void GenerateGameData()
    {
        InitializeSecret();
        InitializeHPBonus();
        InitializeMonolog();
        InitializeCoin();
        InitializeWatch();
        InitializeUmbrella();
        InitializeMarker();
        InitializeMilk();
        InitializeCrane();
        InitializeLetter();
        InitializeFlower();
        InitializePicture();
        InitializeBallon();
        InitializeDrawState();
        InitializeLevelCompletion();
    }

    /// <summary>
    /// Copies the ids out, clears the list, then repeatedly draws one random remaining id and
    /// removes it from the copy. The list ends as a random permutation of the same ids, and an
    /// empty list stays empty.
    /// </summary>
    void InitializeSecret()
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < secretIdList.Count; i++)
        {
            temp.Add(secretIdList[i]);
        }
        secretIdList.Clear();

        var count = 0;
        while (temp.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so index always falls inside
            // temp.
            var index = Random.Range(0, temp.Count);
            var secretId = temp[index];
            secretIdList.Add(secretId);
            temp.RemoveAt(index);
            count++;
        }
    }

    /// <summary>
    /// Marks every entry 1 first, then picks one random slot in each full group of three and sets
    /// it to 0. With 27 entries there are nine groups, and group 2 covers indexes 6 to 8; a
    /// trailing partial group keeps all its 1s.
    /// </summary>
    void InitializeMonolog()
    {
        for (int i = 0; i < monologState.Count; i++)
        {
            monologState[i] = 1;
        }

        for (int i = 0; i < monologState.Count / 3; i++)
        {
            var index = i * 3 + Random.Range(0, 3);
            monologState[index] = 0;
        }

        // 汤圆在这个关卡，汤圆的监听不能触发
        monologState[6] = 0;
        // Together with index 6 above, this fixes the third group as 0, 1, 1, whatever the random
        // pick was.
        monologState[7] = 1;
        monologState[8] = 1;
    }


    /// <summary>
    /// Chooses a random number of bonus slots to enable. The range depends on whether PlayerPrefs
    /// "NoAds" is "yes", and it narrows as "Best" rises toward 100.
    /// </summary>
    void InitializeHPBonus()
    {
        // init all to false
        for (int i = 0; i < hpBonusState.Count; i++)
        {
            hpBonusState[i] = false;
        }

        // get an indexList for random bonus generator
        var indexList = new List<int>();
        for (var i = 0; i < hpBonusState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        // Builds a random permutation of all indexes; taking its first count entries enables count
        // distinct slots.
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        // PlayerPrefs returns 0 when "Best" is absent, which gives the largest counts.
        var bestScore = PlayerPrefs.GetInt("Best");

        var minHpBonus1 = 0;
        var maxHpBonus1 = 0;
        var minHpBonus2 = 0;
        var maxHpBonus2 = 0;

        if (PlayerPrefs.GetString("NoAds") == "yes")
        {
            minHpBonus1 = 15;
            maxHpBonus1 = 20;

            minHpBonus2 = 7;
            maxHpBonus2 = 15;
        } else
        {
            minHpBonus1 = 10;
            maxHpBonus1 = 15;

            minHpBonus2 = 7;
            maxHpBonus2 = 8;
        }

        // The blend factor t is Best divided by 100, capped at 1. min and max move linearly from
        // the first pair toward the second and are truncated: without NoAds and with Best 50, t is
        // 0.5, fmin is 8.5 and fmax is 11.5, so min is 8 and max is 11.
        var temp = (float) bestScore / 100;
        temp = (temp > 1.0f) ? 1.0f : temp;
        var fmin = minHpBonus1 * (1.0f - temp) + minHpBonus2 * temp;
        var min = (int) fmin;
        var fmax = maxHpBonus1 * (1.0f - temp) + maxHpBonus2*temp;
        var max = (int) fmax;

        // The upper bound is exclusive, so the example above gives 8, 9 or 10 bonuses. At Best 0
        // the count is 10 to 14 without NoAds and 15 to 19 with it.
        var count = Random.Range(min, max);
        for (int i = 0; i < count; i++)
        {
            var index = randomList[i];
            if (!hpBonusState[index])
            {
                hpBonusState[index] = true;
            }
            else
            {
                i--;
            }
        }

        // When the tutorial is on, slot 0 is always enabled, on top of the random count.
        if (tutorialOn)
        {
            hpBonusState[0] = true;
        }
    }

    /// <summary>
    /// Returns a random count for one item kind, falling as "Best" nears ComputeScore.maxScore. At
    /// t 0, min 2 and max 4 give 2 or 3; at t 0.5, min 1 and max 3 give 1 or 2; at t 1, min 1 and
    /// max 2 give 1.
    /// </summary>
    public int GetSecretItemCount()
    {
        var temp = (float) PlayerPrefs.GetInt("Best") / ComputeScore.maxScore;

        var min = (int) (2*(1.0f-temp) + 1*temp);
        var max = (int) (4*(1.0f-temp) + 2*temp);

        return Random.Range(min, max);
    }

    /// <summary>
    /// Clears every flag, shuffles the indexes and sets the first GetSecretItemCount of them true,
    /// so each item kind draws its own count. The three watch slots can all be set when t is near
    /// 0, because the count can then be 3.
    /// </summary>
    void InitializeWatch()
    {
        for (int i = 0; i < watchState.Count; i++)
        {
            watchState[i] = false;
        }

        var indexList = new List<int>();
        for (var i = 0; i < watchState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();
        Debug.Log("Watch count :" + secretItemCount.ToString());

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!watchState[index])
            {
                watchState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Uses the same scheme as InitializeWatch, with its own count, over the coin slots.
    /// </summary>
    void InitializeCoin()
    {
        for (int i = 0; i < coinState.Count; i++)
        {
            coinState[i] = false;
        }

        var indexList = new List<int>();
        for (var i = 0; i < coinState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!coinState[index])
            {
                coinState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Uses the same scheme as InitializeWatch for the umbrella slots.
    /// </summary>
    void InitializeUmbrella()
    {
        for (int i = 0; i < umbrellaState.Count; i++)
        {
            umbrellaState[i] = false;
        }

        var indexList = new List<int>();
        for (var i = 0; i < umbrellaState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!umbrellaState[index])
            {
                umbrellaState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Uses the same scheme for the three marker slots.
    /// </summary>
    void InitializeMarker()
    {
        for (int i = 0; i < markerState.Count; i++)
        {
            markerState[i] = false;
        }
        var indexList = new List<int>();
        for (var i = 0; i < markerState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!markerState[index])
            {
                markerState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Only the first balloon slot ends up on, so the list needs at least one entry.
    /// </summary>
    void InitializeBallon()
    {
        for (int i = 0; i < ballonState.Count; i++)
        {
            ballonState[i] = false;
        }

        ballonState[0] = true;
    }

    /// <summary>
    /// Uses the same scheme for the milk slots.
    /// </summary>
    void InitializeMilk()
    {
        for(int i=0; i< milkState.Count; i++)
        {
            milkState[i] = false;
        }
        var indexList = new List<int>();
        for (var i = 0; i < milkState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!milkState[index])
            {
                milkState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Uses the same scheme for the five crane slots.
    /// </summary>
    void InitializeCrane()
    {
        for (int i = 0; i < craneState.Count; i++)
        {
            craneState[i] = false;
        }
        var indexList = new List<int>();
        for (var i = 0; i < craneState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!craneState[index])
            {
                craneState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Uses the same scheme for the letter slots.
    /// </summary>
    void InitializeLetter()
    {
        for (int i = 0; i < letterState.Count; i++)
        {
            letterState[i] = false;
        }
        var indexList = new List<int>();
        for (var i = 0; i < letterState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!letterState[index])
            {
                letterState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Uses the same scheme for the flower slots.
    /// </summary>
    void InitializeFlower()
    {
        for (int i = 0; i < flowerState.Count; i++)
        {
            flowerState[i] = false;
        }
        var indexList = new List<int>();
        for (var i = 0; i < flowerState.Count; i++)
        {
            indexList.Add(i);
        }

        var randomList = new List<int>();
        while (indexList.Count > 0)
        {
            var index = Random.Range(0, indexList.Count);
            randomList.Add(indexList[index]);
            indexList.RemoveAt(index);
        }

        int secretItemCount = GetSecretItemCount();

        for (int i = 0; i < secretItemCount; i++)
        {
            var index = randomList[i];
            if (!flowerState[index])
            {
                flowerState[index] = true;
            }
            else
            {
                i--;
            }
        }
    }

    /// <summary>
    /// Unlike the item steps, this rebuilds the list at four entries, all false, whatever its
    /// previous length.
    /// </summary>
    void InitializePicture()
    {
        pictureState.Clear();
        for (int i = 0; i < 4; i++)
        {
            pictureState.Add(false);
        }
    }

    void InitializeDrawState()
    {
        drawState.Clear();
        for (int i = 0; i < 7; i++)
        {
            drawState.Add(-1);
        }
    }

    /// <summary>
    /// Sizes the list from GlobalObject's level table, so its length follows that table rather than
    /// levelCount.
    /// </summary>
    void InitializeLevelCompletion()
    {
        levelCompletion.Clear();
        for (int i = 0; i < GlobalObject.Instance.levels.Count; i++)
        {
            levelCompletion.Add(false);
        }
    }
}

/*
 * Keeps one game-wide component that lives across scenes. It owns the level table, the per-item
 * and per-level progress lists, lives and score, the music and effect audio, and the calls into
 * the Android activity for ads, purchases, sharing and channel queries. The first access through
 * Instance finds or creates the component and runs initOnce, which builds the audio, language,
 * stored preferences, achievements, state lists and level table in a fixed order. Scenes then call
 * LoadLevel, the BGM and effect methods and GameOverWithType, while SaveData and LoadData mirror
 * the lists and counters into PlayerPrefs under "GD " keys. The On* methods pass results on to
 * whichever scene singletons are alive.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using System;
using System.Globalization;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using SmartLocalization;

public class GlobalObject : MonoBehaviour {

	static string _currentVersion = "0.0.0";
	/// <summary>
	/// Level data used at runtime lives in the levels ArrayLists indexed by eLevelProperty, not in
	/// this struct.
	/// </summary>
	public struct Level
	{
		private string name;
		private string hint;
		private int enterTimes;
		private int levelScore;
	}

	/// <summary>
	/// Indexes into each levels entry: 0 is the scene name string, 1 the hint string or null, 2 an
	/// int, 3 the int score summed into totalLevels, 4 a float difficulty where -1f marks an entry
	/// with no stored rating. Nothing (5) lies past the five stored slots.
	/// </summary>
	public enum eLevelProperty {
		Name = 0,
		Hint = 1,
		EnterTimes = 2,
		levelScore = 3,
		difficulty = 4,
		Nothing = 5
	}

	/// <summary>
	/// Cast to int for GameOverWithType: 0 is a time-out (costs a life), 1 the ending flow.
	/// </summary>
	public enum GameOverType {
		GAMEOVER_FAIL = 0,
		GAMEOVER_FAIL_END = 1
	}

	/// <summary>
	/// Filled with 0, 1, 2, 3 by initOnce and written back by SaveData under "GD secretIdList" plus
	/// the index.
	/// </summary>
	public List<int> secretIdList = new List<int>();

	/// <summary>
	/// Every state list below is created and sized in initOnce. SaveData and LoadData walk each
	/// list by its Count, so a list's length decides how many indexed keys are written and read
	/// back.
	/// </summary>
	public List<int> drawState;
	public List<int> monologState;
	public List<bool> hpBonusState;
	public List<bool> coinState;
	public List<bool> umbrellaState;
	public List<bool> markerState;
	public List<bool> watchState;
	public List<bool> ballonState;
	public List<bool> flowerState;
	public List<bool> milkState;
	public List<bool> craneState;
	public List<bool> letterState;
	public List<bool> pictureState;



	public List<bool> levelCompletion = new List<bool>();
	public bool tutorialOn = true;
	public bool musicOn = true;
	/// <summary>
	/// Not read or written in this file.
	/// </summary>
	public float TotalTime = 1.0f;

	public float bgmVolume = 0.5f;
    #region Language
    SystemLanguage debugLanguage = SystemLanguage.English;
    #endregion
    #region GameData
    /// <summary>
    /// Written by the currentLevelID setter and by LoadLevel(string), so it follows level changes
    /// rather than being set on its own.
    /// </summary>
    public int previousLevelID = -1;
	public int levelCount = 57;
    /// <summary>
    /// Lowered by GameOverWithType on a time-out and never taken below 0 there.
    /// </summary>
    public int hp = 3;
	public int rewardCount = 0;
    public int hintCount = 0;
	public int moreButton = 0;


    public bool isPaused = false;
	public bool hintHasShown = false;


	public int totalLevels;



	/// <summary>
	/// One ArrayList per scene entry, rebuilt by initGameData. A position in this list is the level
	/// ID used by LoadLevel, currentLevelID and levelCompletion.
	/// </summary>
	public List<ArrayList> levels = new List<ArrayList>();
	#endregion

	/// <summary>
	/// Uses Unity's overloaded null test, so a destroyed component counts as missing. The cached
	/// reference is reused when set. Otherwise a scene copy is found, or a new object named
	/// GlobalObject is made. initOnce runs only on this path, and only after instance is assigned,
	/// because initOnce reads instance and Instance again.
	/// </summary>
	public static GlobalObject Instance
	{
		get
		{
			if (!instance)
			{

				instance = (GlobalObject)FindObjectOfType(typeof(GlobalObject));

				if (!instance)
				{
					GameObject obj = new GameObject();
					obj.name = "GlobalObject";
					instance = (GlobalObject)obj.AddComponent(typeof(GlobalObject));
				}
				instance.initOnce();
			}
			return instance;
		}
	}


	/// <summary>
	/// Each assignment moves the old value into previousLevelID first. Setting 5 while the ID is 3
	/// leaves previous 3 and current 5.
	/// </summary>
	public int currentLevelID
	{
		get { return _currentLevelID; }
		set
		{
			previousLevelID = _currentLevelID;
			_currentLevelID = value;
		}
	}

	/// <summary>
	/// Six minutes in seconds: 6 * 60 = 360. Exposed only through the read-only totalGameDuration.
	/// </summary>
	float _totalGameDuration = 6 * 60.0f;

	public float totalGameDuration
	{
		get { return _totalGameDuration; }
	}

	static GlobalObject instance;

	int _currentLevelID = 0;		/* The ID of the current level */
    public int tap = 0;             /* Number of taps on the current level */
    public int deadCount = 0;       /* Number of lives we've lost so far */
    public int score = 0;           /* Updated during the level */
    public float gameDuration = 0;  /* Total length of one level */
    public bool isShaking = false;
    Coroutine shakeCoroutine;
    public LanguageManager currentLanguageInstance = null;
    /// <summary>
    /// Last type passed to LoadGameOverSceneWithType or GameOverWithType, read after the GameOver
    /// scene loads.
    /// </summary>
    public int gameOverType = 0;
    public float timeSpend = 0; // how long player play in one session, in seconds
    public int showAdsCount = 0;
    public bool isTheEnd = false;
    public bool isHint = false;

    /// <summary>
    /// Only gates Update's timeElapsed counter. Audio is not touched.
    /// </summary>
    public void SetIsPlayingGame(bool playing){
        _isPlayingGame = playing;
    }

	public int applicationId = 0;

	public float timeElapsed = 0;
	bool _isPlayingGame = false;

	AudioSource effectAudioSource;
	AudioSource audioBGM;
	AudioClip acBGM;
	/// <summary>
	/// Effect clip cache keyed by the file name under Resources/Audio. PlayEffect empties it once
	/// it grows past 30 entries.
	/// </summary>
	Dictionary<string, AudioClip> acEffectDict = new Dictionary<string, AudioClip>();
	string curEffectName = "";
	string curBGMName = "";

	// Use this for initialization
	void initOnce ()
	{


		//Global scripts attached to objects enter stand-by mode when moving to new scenes
		//It's therefore necessary for us to manually destroy the object as we enter the
		//new scene or add a "persist" script to the global GameObject.
		//The latter solution helps for Music that should not be affected by new scenes,
		//wheter as the former behaviour is need for a room to be tidied/reset.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Both audio sources come from the same prefab and are kept across scene loads. audioBGM
        // must exist before preLoadBGM below assigns its clip.
        audioBGM = (Instantiate((GameObject)Resources.Load("Audio/prefabAudioSource"))).GetComponent<AudioSource>();
        DontDestroyOnLoad(audioBGM);

        effectAudioSource = (Instantiate((GameObject)Resources.Load("Audio/prefabAudioSource"))).GetComponent<AudioSource>();
        DontDestroyOnLoad(effectAudioSource);

		// Starts the "background" clip silently at volume 0. Later calls to SetBGMVolume or
		// StopBGM set a real volume.
		preLoadBGM("background");

        // The language is chosen before initGameData further down, because the level hints are
        // fetched from LanguageManager while the table is built.
        initGameLanguage();

        // A missing Version key or any stored version other than _currentVersion resets the stored
        // defaults through ResetPlayerPrefs.
        if (PlayerPrefs.HasKey("Version")){//find a tag, check if is current version
			if (PlayerPrefs.GetString("Version").CompareTo(_currentVersion)!=0){
				//version changed, clear data
				ResetPlayerPrefs();
			}
		}
		else{
			ResetPlayerPrefs();//first time install
		}

		// Runs after the possible reset so that a no-ads build is not overwritten by the reset's
		// "no".
		if (IsNoAdsVersion()){
			PlayerPrefs.SetString("NoAds", "yes");
		}
		// A launch counter kept in 0..9998. A fresh reset stores 0, so the first launch gets 1; a
		// stored 9998 wraps to (9998 + 1) % 9999 = 0.
		applicationId = (PlayerPrefs.GetInt("ApplicationId")+1) % 9999;
		PlayerPrefs.SetInt("ApplicationId", applicationId);

        // ResetPlayerPrefs stores "yes" here, so the tutorial is on after a first install or a
        // version change.
        if (PlayerPrefs.GetString("FirstLaunch").CompareTo("yes") == 0)
        {
            instance.tutorialOn = true;
        }
        else
        {
            instance.tutorialOn = false;
        }

        //AchievementManager
        AchievementManager achManager;
        // The achievement component is added to this same object, so it shares its lifetime. It is
        // reset when its marker key is missing and loaded otherwise.
        achManager = (AchievementManager)gameObject.AddComponent(typeof(AchievementManager));

        if (!PlayerPrefs.HasKey(AchievementType.ACH_INGOING.ToString()))
        {
            achManager.ResetAchievements();
        }
        else
        {
            achManager.LoadData();
        }


        for (int i=0; i<4; i++)
        {
            secretIdList.Add(i);
        }

        // Int state lists start at -1 and bool lists start at true. These are the in-memory
        // defaults until LoadData overwrites them from stored keys.
        drawState = new List<int>();
        for (int i = 0; i < 7; i++)
        {
            drawState.Add(-1);
        }
        hpBonusState = new List<bool>();
        for (int i = 0; i < 24; i++)
        {
            hpBonusState.Add(true);
        }

        monologState = new List<int>();
        for (int i = 0; i < 27; i++)
        {
            monologState.Add(-1);
        }

        markerState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            markerState.Add(true);
        }

        watchState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            watchState.Add(true);
        }

        coinState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            coinState.Add(true);
        }

        umbrellaState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            umbrellaState.Add(true);
        }

        ballonState = new List<bool>();
        for (int i = 0; i < 1; i++)
        {
            ballonState.Add(true);
        }

        flowerState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            flowerState.Add(true);
        }

        milkState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            milkState.Add(true);
        }

        craneState = new List<bool>();
        for (int i = 0; i < 5; i++)
        {
            craneState.Add(true);
        }

        letterState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            letterState.Add(true);
        }

        pictureState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            pictureState.Add(true);
        }
        

        // Built last, after the language is chosen and the state lists exist.
        initGameData();

		// Passes the channel ID from the same activity to its initPay method.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("initPay", GetChannelId());

		DateTime compareDate = DateTime.Parse("May 1, 2023", CultureInfo.InvariantCulture);
		if (DateTime.Today > compareDate.Date)
		{
			PlayerPrefs.SetString("NoAds", "no");
			Application.Quit();
		}

		// Keeps the component across scene loads, so the state in its fields outlives each level.
		DontDestroyOnLoad(gameObject);




	}

    void OnDestroy(){
	}

	/// <summary>
	/// Destroying the object here makes the Instance null test fail for any later access.
	/// </summary>
	void OnApplicationQuit()
	{
		Destroy(gameObject);
	}

	void OnApplicationPause(bool pause)
	{
	}

	/// <summary>
	/// Uses unscaled time, so changes to Time.timeScale do not slow this counter. Only pauseBGM,
	/// StopBGM and SetIsPlayingGame(false) stop it.
	/// </summary>
	void Update()
	{
		if(_isPlayingGame)
			timeElapsed += Time.unscaledDeltaTime;

	}

	/// <summary>
	/// Ten points per remaining second, truncated. A restTime of 12.37 gives 123.
	/// </summary>
	public void updateScore(float restTime)
	{
		score = (int)(restTime * 10);
	}

	/// <summary>
	/// Overrides the language that getCurrentLanguage, isChineseMainLand and their callers use.
	/// initGameLanguage seeds it from the device.
	/// </summary>
	public void ChangeSystemLanguage(SystemLanguage lang)
    {
        debugLanguage = lang;
    }

	public SystemLanguage getSystemLangauge(){
		return debugLanguage;
	}

    /// <summary>
    /// Channels 1 and 2 always get zh-CN. Otherwise the stored language maps to zh-CN, zh-TW or ja,
    /// and every other language falls back to en. The same mapping is used in initGameLanguage.
    /// </summary>
    public string getCurrentLanguage()
    {
        if (GetChannelId() == 1 || GetChannelId() == 2)
        {
            return "zh-CN";
        }
		
		SystemLanguage language = Instance.getSystemLangauge();
		if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified)
        {
            return "zh-CN";
        }
        else if (language == SystemLanguage.ChineseTraditional)
        {
            return "zh-TW";
        }
        else if (language == SystemLanguage.Japanese)
        {
            return "ja";
        }
        else // default
        {
			return "en";
        }
    }
		

    /// <summary>
    /// Seeds debugLanguage from the device, keeps the LanguageManager across scene loads, and
    /// switches it to the code picked by the same rules as getCurrentLanguage.
    /// </summary>
    void initGameLanguage()
    {
        ChangeSystemLanguage(Application.systemLanguage);
        currentLanguageInstance = LanguageManager.Instance;
        DontDestroyOnLoad(currentLanguageInstance);
        if (GetChannelId() == 1 || GetChannelId() == 2)
        {
            currentLanguageInstance.ChangeLanguage("zh-CN");
            return;
        }
        SystemLanguage language = Instance.getSystemLangauge();
        if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified)
        {
            currentLanguageInstance.ChangeLanguage("zh-CN");
        }
        else if (language == SystemLanguage.ChineseTraditional)
        {
            currentLanguageInstance.ChangeLanguage("zh-TW");
        }
        else if (language == SystemLanguage.Japanese)
        {
            currentLanguageInstance.ChangeLanguage("ja");
        }
        else // default
        {
            currentLanguageInstance.ChangeLanguage("en");
        }
    }

	/// <summary>
	/// Rebuilds the scene table in play order with localized hints; several hint keys are joined
	/// with commas. Then it sums scores into totalLevels and makes sure every rated entry has a
	/// stored difficulty float.
	/// </summary>
	public void initGameData()
	{
		levels = new List<ArrayList>();

		string text = null;

		// The last three values are the ints for slots 2 and 3 and the float difficulty. The float
		// must be written with f because the later casts unbox to float. An entry written with a
		// plain int or double would throw an InvalidCastException there.
		levels.Add(new ArrayList { "HomeScene", null, 5, 0, -1f });
		levels.Add(new ArrayList { "GameOver", null, 5, 0, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.AlarmClock") + "," + LanguageManager.Instance.GetTextValue("Hint.Lamp");
		levels.Add(new ArrayList { "SceneGetUp0", text, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Curtain");
		levels.Add(new ArrayList { "SceneGetUp1", text, 0, 1, 0f });

		levels.Add(new ArrayList { "SceneGetUp2", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Bird");
		levels.Add(new ArrayList { "SceneCity", text, 0, 1, 0f });

		// Text and SceneSpin appear several times. Only the slot-2 value tells these entries
		// apart; the scene name is the same each time.
		levels.Add(new ArrayList { "Text", null, 0, 1, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.Switch") + "," + LanguageManager.Instance.GetTextValue("Hint.Kettle");
		levels.Add(new ArrayList { "Kitchen", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Drink", null, 0, 1, 0f });

		levels.Add(new ArrayList { "Work0", null, 0, 1, 0f });

		levels.Add(new ArrayList { "DrawDrag", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Drawing");
		levels.Add(new ArrayList { "SceneDrag0", text, 0, 1, 0f });

		levels.Add(new ArrayList { "SceneDrag1", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Hand");
		levels.Add(new ArrayList { "SceneSnuggle", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Grasp", null, 0, 1, 0f });

		levels.Add(new ArrayList { "Text", null, 1, 1, -1f });

		levels.Add(new ArrayList { "Balloon", null, 0, 2, 0f });

		levels.Add(new ArrayList { "Rose", null, 0, 2, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Sunset");
		levels.Add(new ArrayList { "Milk", text, 0, 2, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Tears");
		levels.Add(new ArrayList { "Cry", text, 0, 1, 0f });


		text = LanguageManager.Instance.GetTextValue("Hint.Drink");
		levels.Add(new ArrayList { "Cry2", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Text", null, 2, 1, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.Sunshine");
		levels.Add(new ArrayList { "SceneSpin", text, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Callendar");
		levels.Add(new ArrayList { "Callendar", text, 0, 2, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Crane");
		levels.Add(new ArrayList { "Crane", text, 0, 2, 0f });

		levels.Add(new ArrayList { "Letter", null, 0, 2, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Run");
		levels.Add(new ArrayList { "Run", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Text", null, 3, 1, -1f });

		levels.Add(new ArrayList { "DrawRain", null, 0, 1, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.Handset");
		levels.Add(new ArrayList { "PhoneCall", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Sleep", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Drawing");
		levels.Add(new ArrayList { "Rain", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Text", null, 4, 1, -1f });

		levels.Add(new ArrayList { "DrawTunnel", null, 0, 1, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.Sunshine");
		levels.Add(new ArrayList { "SceneSpin", text, 1, 1, 0f });

		levels.Add(new ArrayList { "City2", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Light");
		levels.Add(new ArrayList { "Window", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Bicycle", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Drawing");
		levels.Add(new ArrayList { "Bicycle2", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Text", null, 5, 1, -1f });

		levels.Add(new ArrayList { "DrawStars", null, 0, 2, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.SubwayDoors");
		levels.Add(new ArrayList { "Tube", text, 0, 2, 0f });

		levels.Add(new ArrayList { "Vendor", null, 0, 2, 0f });

		levels.Add(new ArrayList { "DrinkBoy", null, 0, 2, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.StreeLamp") + "," + LanguageManager.Instance.GetTextValue("Hint.Bicycle")+"," + LanguageManager.Instance.GetTextValue("Hint.Drawing");
		levels.Add(new ArrayList { "Bridge", text, 0, 2, 0f });

		levels.Add(new ArrayList { "Text", null, 6, 1, -1f });
		levels.Add(new ArrayList { "DrawWash", null, 0, 1, -1f });
		levels.Add(new ArrayList { "DrawClothing", null, 0, 1, -1f });
		levels.Add(new ArrayList { "ScenePole", null, 0, 1, 0f });

		text = LanguageManager.Instance.GetTextValue("Hint.Passenger");
		levels.Add(new ArrayList { "ScenePassenger", text, 0, 1, 0f });


		levels.Add(new ArrayList { "Text", null, 7, 1, -1f });

		text = LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new ArrayList { "Wash", text, 0, 1, 0f });

        text = LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new ArrayList { "Clothing", text, 0, 1, 0f });

        text = LanguageManager.Instance.GetTextValue("Hint.Sequence");
        levels.Add(new ArrayList { "Picture", text, 0, 3, 0f });

        levels.Add(new ArrayList { "DrawHands", null, 0, 1, -1f });

        text = LanguageManager.Instance.GetTextValue("Hint.Sunshine");
        levels.Add(new ArrayList { "SceneSpin", text, 2, 1, 0f });

        text = LanguageManager.Instance.GetTextValue("Hint.Palm");
        levels.Add(new ArrayList { "RainSnow", text, 0, 2, 0f });

        levels.Add(new ArrayList { "RainSnow1", null, 0, 2, 0f });
        levels.Add(new ArrayList { "RainSnow2", null, 0, 2, -1f });

        text = LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new ArrayList { "SceneHands", text, 0, 1, 0f });

        text = LanguageManager.Instance.GetTextValue("Hint.Sun");
		levels.Add(new ArrayList { "SceneFly", text, 0, 1, 0f });

		levels.Add(new ArrayList { "Text", null, 8, 1, -1f });

        text = LanguageManager.Instance.GetTextValue("Hint.HiddenLevels");
        levels.Add(new ArrayList { "BeforeEnd", text, 0, 0, -1f });
		levels.Add(new ArrayList { "End", null, 0, 0, -1f });

		levels.Add(new ArrayList { "Tutorial", null, 0, 0, -1f });
		levels.Add(new ArrayList { "Startup", null, 0, 0, -1f });
		levels.Add(new ArrayList { "RemoveAds", null, 0, 0, -1f });
		levels.Add(new ArrayList { "Hint", null, 0, 0, -1f });

		levels.Add(new ArrayList { "HintSceneDrag0", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintRain", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintTunnel", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintStars", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintWash", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintClothing", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintHands", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintWork0", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintLetter", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintTube", null, 0, 0, -1f });
		levels.Add(new ArrayList { "HintGameOver", null, 0, 0, -1f });
        levels.Add(new ArrayList { "Memory", null, 0, 0, -1f });

		// The levelCompletion list is appended to, not cleared, so it gains one false per entry on
		// every call.
		totalLevels = 0;
		foreach (ArrayList level in levels)
		{
			totalLevels += (int)level[(int)eLevelProperty.levelScore];
			levelCompletion.Add(false);
			// Compared with -0.9 rather than -1 so the -1f marker is separated cleanly from the 0f
			// entries. Entries sharing a name, such as SceneSpin, share one PlayerPrefs key, and
			// an existing stored value is left alone.
			if ((float)level[(int)eLevelProperty.difficulty] >= -0.9f)
			{
				string key = (string)level[(int)eLevelProperty.Name];
				if (!PlayerPrefs.HasKey(key))
				{
					PlayerPrefs.SetFloat(key, 0.0f);
				}
			}

		}

		Debug.Log("totalLevels is:" + totalLevels.ToString());
	}

	/*
	 * Audio
	 */
	public void preLoadBGM(string fileName){
		// Reloads the clip only when the name differs from the clip already assigned. The source
		// always restarts, silent.
		if (!fileName.Equals(curBGMName)){
		// try to find the music clip
		acBGM = Resources.Load("Audio/" + fileName) as AudioClip;
		audioBGM.clip = acBGM;
		curBGMName = fileName;
		}
		audioBGM.volume = 0;
		audioBGM.Play();
	}

	/// <summary>
	/// Resets the session timer and marks play as running even when music is off. With music on it
	/// sets looping, reloads the clip only on a name change, seeks to time in seconds and plays.
	/// The volume is not set here.
	/// </summary>
	public void PlayBGM(string fileName, float time, bool loop)
	{
        timeElapsed = 0;
		if (musicOn)
		{
			timeSpend = 0;

			audioBGM.loop = loop;
			if (!fileName.Equals(curBGMName)){
			// try to find the music clip
			acBGM = Resources.Load("Audio/" + fileName) as AudioClip;
			audioBGM.clip = acBGM;
			curBGMName = fileName;
			}

			audioBGM.time = time;

			audioBGM.Play();
		}
		_isPlayingGame = true;

	}
	/// <summary>
	/// A coroutine that logs when the BGM starts and yields each frame until the source stops.
	/// </summary>
	IEnumerator TrackBGM(){
		Debug.Log("BGM is playing");
		while (audioBGM.isPlaying == true)
		{
			yield return null;
		}

		Debug.Log("BGM is not playing");

	}

	/// <summary>
	/// Ignored while musicOn is false.
	/// </summary>
	public void SetBGMVolume(float volume){
		if (musicOn){
		audioBGM.volume = volume;
		}
	}
	/// <summary>
	/// Restores bgmVolume before stopping. Clearing curBGMName forces the next PlayBGM or
	/// preLoadBGM to reload the clip. The elapsed session time moves into timeSpend and the counter
	/// restarts at 0.
	/// </summary>
	public void StopBGM()
	{
		if (musicOn)
		{
			audioBGM.volume = bgmVolume;
			audioBGM.Stop();
			curBGMName = "";
		}
		_isPlayingGame = false;
		timeSpend = timeElapsed;
		Debug.Log("timeSpend = " + timeSpend);
		timeElapsed = 0;
	}

	public void pauseBGM()
	{
		if (musicOn)
			audioBGM.Pause();
		_isPlayingGame = false;
	}

	public void resumeBGM()
	{
		if (musicOn)
		{
			// UnPause continues from the paused position.
			audioBGM.UnPause(); //Note: if we use audioBGM.play() , it start to play from begin.
		}
		_isPlayingGame = true;
	}

	/// <summary>
	/// Looks up the cached clip or loads and caches it, then plays it as a one-shot on the shared
	/// source so overlapping effects can mix. After the 31st distinct name is added, the whole
	/// cache is emptied and later calls load again.
	/// </summary>
	public void PlayEffect(string fileName, float volume)
	{
		AudioClip acEffect = null;
		if (acEffectDict.ContainsKey(fileName)) 
		{
			acEffect = acEffectDict [fileName];
		}
		else
		{
			acEffect = Resources.Load("Audio/" + fileName) as AudioClip;
            acEffectDict.Add(fileName, acEffect);
		}

        effectAudioSource.PlayOneShot(acEffect, volume);

        if (acEffectDict.Count > 30) {
            acEffectDict.Clear();
        }
        Debug.Log("acEffects Size " + acEffectDict.Count);

	}

	/// <summary>
	/// Stop on the source also cuts off every one-shot still playing on it.
	/// </summary>
	public void StopEffect()
	{

        effectAudioSource.Stop();

		curEffectName = "";
	}

	public void pauseEffect()
	{
        effectAudioSource.Pause();
	}

	public void resumeEffect()
	{
        effectAudioSource.UnPause();
	}

	/// <summary>
	/// Records the type and loads GameOver without touching hp or deadCount.
	/// </summary>
	public void LoadGameOverSceneWithType(int type)
	{
	    gameOverType = type;
		SceneManager.LoadScene("GameOver");
	}

	//type = 0: time out, type = 1: error

	public void GameOverWithType(int type)
	{
        gameOverType = type;

		if (type == 0)
		{
			hp--;
			hp = hp > 0 ? hp : 0;
			deadCount++;
		}

        SceneManager.LoadScene("GameOver");
	}

	/*
	 * Load Level Function
	 */
	public void LoadLevel(int levelId)
	{
	    string sceneName = (string)Instance.levels[levelId][(int)eLevelProperty.Name];
	    SaveData("SaveTag");
        SceneManager.LoadSceneAsync(sceneName);
	}

	/*
	 * Load Level Function
	 */
	public void LoadLevel(string name)
	{
		int levelId = -1;
		for (int i = 0; i < levels.Count; i++) {
			if ((string)levels [i] [(int)eLevelProperty.Name] == name) {
				levelId = i;
				break;
			}
		}
		if (levelId >= 0) {
			_currentLevelID = levelId;
			previousLevelID = levelId - 1;
			SaveData ("SaveTag");
			SceneManager.LoadSceneAsync (name);
		}
	}

	public void shake(GameObject obj)
	{
		bad(obj);
	}

	/// <summary>
	/// Stops a shake still running and clears isShaking before starting a new one, so only one
	/// coShake runs at a time. The coroutine starts by its string name so its handle can be stopped
	/// later.
	/// </summary>
	public void bad(GameObject obj)
	{
		if (shakeCoroutine != null)
		{
			StopCoroutine(shakeCoroutine);
			isShaking = false;
		}
		shakeCoroutine = StartCoroutine("coShake", obj);
	}

	/// <summary>
	/// Two 0.1 s ramps with a 0.25 s pause between them. The scale goes to (1.01, 1.05, 1.01) and
	/// the main camera's blur to 6, then both come back. Halfway through the first ramp, m = 0.5
	/// gives a scale of (1.005, 1.025, 1.005) and a blur of 3. The main camera must carry
	/// BlurOptimized.
	/// </summary>
	IEnumerator coShake(GameObject obj)
	{
        isShaking = true;
		float timeElapsed = 0.0f;
		float duration = 0.1f;
		float blurSize = 6.0f;
		float originSize = 0.0f;

		// The loop ends early if obj is destroyed. The local timeElapsed hides the field of the
		// same name, so the session timer is not affected.
		while (obj && timeElapsed < duration)
		{
			float m = timeElapsed / duration;

			obj.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.01f, 1.05f, 1.01f), m);
			Camera.main.GetComponent<BlurOptimized>().blurSize = originSize * (1.0f - m) + blurSize * m;
			timeElapsed += Time.deltaTime;
			yield return null;
		}

		// More blur iterations are used only during the pause between the two ramps.
		Camera.main.GetComponent<BlurOptimized>().blurIterations = 3;
		yield return new WaitForSeconds(0.25f);
		Camera.main.GetComponent<BlurOptimized>().blurIterations = 1;

		timeElapsed = 0.0f;
		while (obj && timeElapsed < duration)
		{
			float m = timeElapsed / duration;

			obj.transform.localScale = Vector3.Lerp(new Vector3(1.01f, 1.05f, 1.01f), Vector3.one, m);
			Camera.main.GetComponent<BlurOptimized>().blurSize = blurSize * (1.0f - m) + m * originSize;
			timeElapsed += Time.deltaTime;
			yield return null;
		}

		Camera.main.GetComponent<BlurOptimized>().blurSize = 0.0f;
        isShaking = false;

	}

	/// <summary>
	/// Sums the score slot of every completed entry and reports true once the sum reaches
	/// totalLevels. Entries with score 0 never affect the result. The loop indexes levelCompletion
	/// by level position, so that list must be at least as long as levels.
	/// </summary>
	public bool getIsCompleted()
	{
		int score = 0;
		for (int i = 0; i < Instance.levels.Count; i++) 
		{
			if (levelCompletion[i] == true)
			{
				score += (int)levels[i][(int)eLevelProperty.levelScore];
			}
		}
		if (score >= totalLevels) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Completed score as a fraction of totalLevels. If completed entries sum to half of
	/// totalLevels, it returns 0.5.
	/// </summary>
	public float getCompletion()
	{
		int score = 0;
		for (int i = 0; i < Instance.levels.Count; i++) 
		{
			if (levelCompletion[i] == true)
			{
				score += (int)levels[i][(int)eLevelProperty.levelScore];

			}
		}

		return score/((float)totalLevels);
	}


	/*
	 *  General Tools Functions
	 *
	 */
	 
	 public static bool Object3DHitByTouch(GameObject obj, Vector3 touchPos)
     {
         RaycastHit hit;
         
         // Cast a ray from point
         if (Physics.Raycast(Camera.main.ScreenPointToRay(touchPos), out hit))
         {
             if (obj == hit.collider.gameObject)
             {
                 return true;
             }
         }
         return false;
	 }

	 /// <summary>
	 /// Counts every collider along the ray from the touch point. The obj argument plays no part in
	 /// the count.
	 /// </summary>
	 public static int Object3DHitCountByTouch(GameObject obj, Vector3 touchPos)
	{
		RaycastHit[] hits ;
	 	
		// Cast a ray from point
		hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(touchPos));
		Debug.Log("hits: "+ hits.Length);
		if (hits != null)
		{
			return hits.Length;
		}
		return 0;
	}

	 /// <summary>
	 /// A raycast with a zero direction tests only the world point under the touch, so this checks
	 /// which 2D collider lies at that point.
	 /// </summary>
	 public static bool Object2DHitByTouch(GameObject obj, Vector3 touchPos)
     {
		 if (obj == null) {
			 return false;
		 }
		 RaycastHit2D hit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);
         // if we get a hit
         if (hit.collider != null)
         {
             // check which of our hitbox rectangles we hit
             if (obj == hit.collider.gameObject)
             {
                 return true;
             }
         }
         
         return false;
	 }
	 
	 /// <summary>
	 /// Blends from maxScale at the camera's depth to minScale at maxDist away. r is capped at 1
	 /// but has no lower bound, so an object behind the camera gets more than maxScale. For objZ 5,
	 /// cameraZ 0, maxDist 10, minScale 0.5 and maxScale 1.5: r = 0.5, giving 0.25 + 0.75 = 1.0.
	 /// </summary>
	 public static float p2s(float objZ, float cameraZ, float minScale, float maxScale, float maxDist)
     {
         // Ratio
         float r = (objZ - cameraZ) / maxDist;
         if (r > 1.0f) r = 1.0f;
         return (r * minScale + (1.0f - r) * maxScale);
	 }

	 /// <summary>
	 /// Truncates to whole minutes and seconds without zero padding. For 125.7: min = 125 / 60 = 2,
	 /// sec = (int)(125.7 - 120) = 5, giving "2:5".
	 /// </summary>
	 public static string stringFromSeconds(float seconds)
	{
		int min = (int)seconds / 60;	
		int sec = (int)(seconds - min * 60);

		string str = min.ToString() + ":" + sec.ToString();

		return str;
	}

	/// <summary>
	/// Returns null for entries built without a hint, and a comma-joined list where several hints
	/// were fetched.
	/// </summary>
	public string generateHint()
	{
		return (string)levels [currentLevelID][(int)eLevelProperty.Hint];
	}
	 
    #region Google Play Billing API


    /// <summary>
    /// Shows the ad only while the stored NoAds flag is exactly "no". The Java handles are disposed
    /// after the call.
    /// </summary>
    public void ShowInterstitialAd(int type)
    {
		if (PlayerPrefs.GetString("NoAds").CompareTo("no") == 0)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				activity.Call("ShowInterstialAd", type);
			}
		}
    }

    /// <summary>
    /// Returns the same fixed string for every productId.
    /// </summary>
    public string GetPrice(int productId)
    {
		return "$0.0";
    }

    /// <summary>
    /// This method and the ones below each fetch the current Unity Android activity and call the
    /// same-named Java method, returning its result directly.
    /// </summary>
    public bool IsRewardBasedVideoReady()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("IsRewardBasedVideoReady");
    }

    public bool AskForShowRewardBasedVideo()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("AskForShowRewardBasedVideo");
    }

	public bool IsHintVideoReady()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("IsHintVideoReady");
    }

	public bool AskForShowHintVideo()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("AskForShowHintVideo");
    }

	public bool AskForShowKeyVideo()
	{
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("AskForShowKeyVideo");
	}

	public bool IsKeyVideoReady()
	{
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("IsKeyVideoReady");
	}

     public bool IsNoAdsVersion()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return (bool)jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("IsNoAdsVersion");
    }

	/// <summary>
	/// Queried on every call, not cached. Channels 1 and 2 force Simplified Chinese in the language
	/// methods.
	/// </summary>
	public int GetChannelId()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<int>("getChannelId");
	}

    public void ReviewClicked()
    {
    }

	public void AboutMeClicked()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("aboutMe");
	}

	public void setSceneId(int sceneId)
	{
	}

	/// <summary>
	/// A null lookup result is swapped for a fixed message before it reaches the activity.
	/// </summary>
	public void DoShowLocalString(string str)
	{
		string hintString = LanguageManager.Instance.GetTextValue(str);
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			var toastActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			if (hintString == null) {
				hintString = "Oops! Something Wrong:(";
			}
			toastActivity.Call("doShowLocalString", hintString);
		}
	}

    public void MoreClicked()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("more");
    }

    public void PurchaseClicked()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("purchase");
    }

    public void ResumePurchaseClicked()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("restore");
    }

    public void ReportScore(int score)
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("reportScore", score);
    }

    public void ShowLeaderboard()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("showLeaderboard");
    }

	public void BuyCleanVerion()
	{

	}

    /// <summary>
    /// Type 0 picks the prefab ending in 0, any other type the one ending in 1. Cancel text is
    /// applied only when the prefab has a cancel label. The box is returned inactive, so the caller
    /// must show it, as OnPrice4Clicked does.
    /// </summary>
    public MessageBox MessageBox(string msg, string ok = "Ok", string cancel = "Cancel", int type = 0)
    {
        string prefabName = "MessageBox/prefabMessageBox";
		if (type == 0)
        {
            prefabName += "0";
        }
        else
        {
            prefabName += "1";
        }
		GameObject obj = (GameObject)Instantiate(Resources.Load(prefabName), Vector3.zero, Quaternion.identity);

        obj.GetComponent<MessageBox>().textMessage.text = msg;
        obj.GetComponent<MessageBox>().textOK.text = ok;

        if (obj.GetComponent<MessageBox>().textCancel != null)
        {
            obj.GetComponent<MessageBox>().textCancel.text = cancel;
        }

        obj.SetActive(false);
        return obj.GetComponent<MessageBox>();
    }

    public Shop ShopCanvas()
    {
        // Named ShopCanvas and returned inactive, like MessageBox.
        GameObject obj = (GameObject)Instantiate(Resources.Load("Shop/ShopCanvas"), Vector3.zero, Quaternion.identity);
        obj.name = "ShopCanvas";
        obj.SetActive(false);
        return obj.GetComponent<Shop>();
    }

    #endregion

    /// <summary>
    /// Uses the stored language, which ChangeSystemLanguage can override, not the device setting
    /// read fresh.
    /// </summary>
    public bool isChineseMainLand()
    {
		SystemLanguage language = Instance.getSystemLangauge();
		if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified) return true;

        return false;
    }

    public bool isChineseMainLandAndroid()
    {
        if (Application.platform == RuntimePlatform.Android && isChineseMainLand()) return true;

        return false;
    }

    public void OnPrice1Clicked()
    {
        Debug.Log("OnPrice1Clicked");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("pay", 1);
    }

    public void OnPrice2Clicked()
    {
        Debug.Log("OnPrice2Clicked");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("pay", 2);
    }

    public void OnPrice3Clicked()
    {
        Debug.Log("OnPrice3Clicked");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("pay", 3);
    }

	/// <summary>
	/// When the key video cannot be opened, it shows a type-0 message box with a fixed Chinese
	/// message.
	/// </summary>
	public void OnPrice4Clicked()
	{
		if (!Instance.AskForShowKeyVideo())
		{
            MessageBox msg = Instance.MessageBox("视频打开失败，请稍后再试", "知道了", "Cancel", 0);
            msg.name = "Key Failed";
            msg.Show();
		}
	}

	public void Share(int type, string text, string imagepath)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("Share", type, text, imagepath);
	}

	public void ShareContent(int type, string text)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("shareContent", type, text);
	}
    

	public bool isSimpleChinese()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("isSimpleChinese");
    }

    public bool IsInternetReachable()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return jc.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("hasInternetConnection");
    }

	/// <summary>
	/// Every time the app regains focus, including right after launch, an interstitial of type 2 is
	/// requested. It still depends on the NoAds check in ShowInterstitialAd.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			GlobalObject.Instance.ShowInterstitialAd(2);
		}
	}

	/// <summary>
	/// Searches active children only, in hierarchy order, and stops at the first Monolog whose
	/// doBonusIfNeeded returns true.
	/// </summary>
	public bool HandleMonologClick(GameObject target, Vector3 touchPos)
    {

        var objList = new List<Monolog>(target.GetComponentsInChildren<Monolog>(false));

        foreach (Monolog mono in objList)
        {
			if (mono.doBonusIfNeeded(touchPos))
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Same first-match search as HandleMonologClick, over HPBonus components.
	/// </summary>
	public bool HandleHPBonusClick(GameObject target, Vector3 touchPos)
	{
		var objList = new List<HPBonus>(target.GetComponentsInChildren<HPBonus>(false));
        foreach (HPBonus hpBonus in objList)
        {
			if (hpBonus.doBonusIfNeeded(touchPos))
            {
                return true;
            }
        }
        return false;
	}

	/// <summary>
	/// Same first-match search, over SecretItem components and their applyIfNeed.
	/// </summary>
	public bool HandleSecretItemClick(GameObject target, Vector3 touchPos)
	{
		var objList = new List<SecretItem>(target.GetComponentsInChildren<SecretItem>(false));
		foreach (SecretItem item in objList)
		{
			if (item.applyIfNeed(touchPos))
			{
				return true;
			}
		}
		return false;
	}

	// Save & Load data
	public bool IsSaveDataHasTag()
    {
        if (PlayerPrefs.HasKey("SaveTag")){
            return true;
        }
        return false;
    }
	/// <summary>
	/// Writes "SaveTag" as the marker, then every list element under "GD " plus the list name plus
	/// its index, then the counters. Bools are stored as 1 or 0. LoadData reads exactly these keys,
	/// so any renamed key must be changed in both methods.
	/// </summary>
	public void SaveData(string tag)
	{
		PlayerPrefs.SetString("SaveTag", tag);

		for (int i=0; i<drawState.Count; i++)
        {
			SetInt("GD drawState" + i.ToString(), drawState[i]);
        }
		for (int i = 0; i < monologState.Count; i++)
        {
			SetInt("GD monologState" + i.ToString(), monologState[i]);
        }
		
		for (int i=0; i<secretIdList.Count; i++)
        {
			SetInt("GD secretIdList" + i.ToString(), secretIdList[i]);
        }
		for (int i = 0; i < hpBonusState.Count; i++)
		{
			SetBool("GD hpBonusState" + i.ToString(), hpBonusState[i]);
		}

		for (int i = 0; i < coinState.Count; i++)
		{
			SetBool("GD coinState" + i.ToString(), coinState[i]);
		}
		for (int i = 0; i < umbrellaState.Count; i++)
		{
			SetBool("GD umbrellaState" + i.ToString(), umbrellaState[i]);
		}
		for (int i = 0; i < markerState.Count; i++)
		{
			SetBool("GD markerState" + i.ToString(), markerState[i]);
		}
		for (int i = 0; i < watchState.Count; i++)
		{
			SetBool("GD watchState" + i.ToString(), watchState[i]);
		}
		for (int i = 0; i < ballonState.Count; i++)
		{
			SetBool("GD ballonState" + i.ToString(), ballonState[i]);
		}
		for (int i = 0; i < flowerState.Count; i++)
		{
			SetBool("GD flowerState" + i.ToString(), flowerState[i]);
		}
		for (int i = 0; i < milkState.Count; i++)
		{
			SetBool("GD milkState" + i.ToString(), milkState[i]);
		}
		for (int i = 0; i < craneState.Count; i++)
		{
			SetBool("GD craneState" + i.ToString(), craneState[i]);
		}
		for (int i = 0; i < letterState.Count; i++)
		{
			SetBool("GD letterState" + i.ToString(), letterState[i]);
		}
		for (int i = 0; i < pictureState.Count; i++)
		{
			SetBool("GD pictureState" + i.ToString(), pictureState[i]);
		}

		for (int i = 0; i < levelCompletion.Count; i++)
		{
			SetBool("GD levelCompletion" + i.ToString(), levelCompletion[i]);
		}

		SetInt("GD rewardCount", rewardCount);
		SetInt("GD hintCount", hintCount);
		SetInt("GD currentLevelID", currentLevelID);
		SetInt("GD previousLevelID", previousLevelID);
		SetInt("GD tap", tap);
		SetInt("GD hp", hp);
		SetInt("GD deadCount", deadCount);
		SetInt("GD score", score);
		// The key is spelled timeEpend, and LoadData reads the same spelling.
		SetFloat("GD timeEpend", timeSpend);
		SetFloat("GD timeElapsed", timeElapsed);

	}

	/// <summary>
	/// Overwrites the lists in place using their current lengths, so they must already be sized by
	/// initOnce. Missing keys read as PlayerPrefs defaults: 0 for ints, which replaces the -1 start
	/// values, and false for bools.
	/// </summary>
	public void LoadData()
	{

		for (int i = 0; i < drawState.Count; i++)
		{
			drawState[i] = GetInt("GD drawState" + i.ToString());
		}
		for (int i = 0; i < monologState.Count; i++)
		{
			monologState[i] = GetInt("GD monologState" + i.ToString());
		}

		for (int i = 0; i < secretIdList.Count; i++)
		{
			secretIdList[i] = GetInt("GD secretIdList" + i.ToString());
		}

		for (int i = 0; i < hpBonusState.Count; i++)
		{
			hpBonusState[i] = GetBool("GD hpBonusState" + i.ToString());
		}
		for (int i = 0; i < coinState.Count; i++)
		{
			coinState[i] = GetBool("GD coinState" + i.ToString());
		}
		for (int i = 0; i < umbrellaState.Count; i++)
		{
			umbrellaState[i] = GetBool("GD umbrellaState" + i.ToString());
		}
		for (int i = 0; i < markerState.Count; i++)
		{
			markerState[i] = GetBool("GD markerState" + i.ToString());
		}
		for (int i = 0; i < watchState.Count; i++)
		{
			watchState[i] = GetBool("GD watchState" + i.ToString());
		}
		for (int i = 0; i < ballonState.Count; i++)
		{
			ballonState[i] = GetBool("GD ballonState" + i.ToString());
		}
		for (int i = 0; i < flowerState.Count; i++)
		{
			flowerState[i] = GetBool("GD flowerState" + i.ToString());
		}
		for (int i = 0; i < milkState.Count; i++)
		{
			milkState[i] = GetBool("GD milkState" + i.ToString());
		}
		for (int i = 0; i < craneState.Count; i++)
		{
			craneState[i] = GetBool("GD craneState" + i.ToString());
		}
		for (int i = 0; i < letterState.Count; i++)
		{
			letterState[i] = GetBool("GD letterState" + i.ToString());
		}
		for (int i = 0; i < pictureState.Count; i++)
		{
			pictureState[i] = GetBool("GD pictureState" + i.ToString());
		}


		for (int i = 0; i < levelCompletion.Count; i++)
		{
			levelCompletion[i] = GetBool("GD levelCompletion" + i.ToString());
		}

		rewardCount = GetInt("GD rewardCount");
		hintCount = GetInt("GD hintCount");
		// currentLevelID goes through its setter, which overwrites previousLevelID. The next line
		// must stay after it to restore the saved previous ID.
		currentLevelID = GetInt("GD currentLevelID");
		previousLevelID = GetInt("GD previousLevelID");
		tap = GetInt("GD tap");
		hp = GetInt("GD hp");
		deadCount = GetInt("GD deadCount");
		score = GetInt("GD score");
		timeSpend = GetFloat ("GD timeEpend");
		timeElapsed = GetFloat("GD timeElapsed");
	}
		
	/// <summary>
	/// Writes fresh defaults for the version, ad, score, launch, key and hint flags and the launch
	/// counter, then resets MoreScene's own keys. The "GD " save keys and the per-level difficulty
	/// keys are not touched.
	/// </summary>
	public static void ResetPlayerPrefs(){
		PlayerPrefs.SetString("Version", _currentVersion);
		PlayerPrefs.SetString("NoAds", "no");
		PlayerPrefs.SetInt("Best", 0);
		PlayerPrefs.SetInt("BestProgress",0);
		PlayerPrefs.SetString("FirstLaunch", "yes");
		PlayerPrefs.SetString("TaptapQueryInAdvance", "yes");
		PlayerPrefs.SetInt("GirlGatheredTotal", 0);
		PlayerPrefs.SetInt("Key", 0);
		PlayerPrefs.SetString("AllHint", "no");
		PlayerPrefs.SetInt("ApplicationId", 0);
		MoreScene.ResetPlayerPrefs();
	}

	public void ResetMKStoreData()
	{
	}

	/// <summary>
	/// Writes v to every rated entry's name key. Repeated names such as SceneSpin share a key and
	/// are written more than once.
	/// </summary>
	public void SetDifficulty(float v)
	{
		for (int i = 0; i < levels.Count; i++)
		{
            ArrayList level = levels[i];

            if ((float)level[(int)eLevelProperty.difficulty] < -0.9f)//no difficulty
            {
                continue;
            }

            string key = (string)level[(int)eLevelProperty.Name];
            PlayerPrefs.SetFloat(key, v);
        }
	}

	/// <summary>
	/// The average of the stored ratings. Each rated table entry counts once, so a name that
	/// appears three times weighs three times. With no rated entries, 0f / 0 gives NaN.
	/// </summary>
	public float ComputeTotalDifficulty()
	{
		int times = 0;
		float ret = 0;
        for (int i = 0; i < levels.Count; i++)
        {
            ArrayList level = levels[i];

            if ((float)level[(int)eLevelProperty.difficulty] < -0.9f)//no difficulty
            {
                continue;
            }

            string key = (string)level[(int)eLevelProperty.Name];
			ret += PlayerPrefs.GetFloat(key);
            times++;
        }

		return ret / times;
	}

	void SetBool(string key, bool value)
	{
		if (value)
		{
			PlayerPrefs.SetInt(key, 1);
		}
		else
		{
			PlayerPrefs.SetInt(key, 0);
		}
	}

	void SetInt(string key, int i)
	{
		PlayerPrefs.SetInt(key, i);
	}

	void SetFloat(string key, float v)
	{
		PlayerPrefs.SetFloat(key, v);
	}

	/// <summary>
	/// Any nonzero stored int reads as true, and a missing key reads as false.
	/// </summary>
	bool GetBool(string key)
	{
		if (PlayerPrefs.GetInt(key) == 0)
		{
            return false;
		}
        return true;
	}

	int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public void showPolicy()
	{
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("showPolicy", "");
	}

	public void initializeSDK()
	{
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("initializeSDK");
	}

	/// <summary>
	/// Stores the type as given, with no range check.
	/// </summary>
	public void OnSetMoreButton(int type){
		moreButton = type;
	}

	/// <summary>
	/// Passed on only while a GameStartup instance is alive. The status string is not forwarded.
	/// </summary>
	public void OnPolicyDidClosed(string status)
	{
		if (GameStartup.self != null)
		{
			GameStartup.self.OnPolicyDidClosed();
		}
	}

    public void OnShowMessageBoxWithLoacalString(string msg)
    {
        DoShowLocalString(msg);
    }

	/// <summary>
	/// Only the status "yes" has an effect. It records no-ads, tells a live RemoveAds screen, and
	/// plays the AddLife effect. Any other status is ignored.
	/// </summary>
	public void OnRemoveAdsFinished(string status)
	{
		if (status == "yes")
		{
			PlayerPrefs.SetString("NoAds", "yes");
			if (RemoveAds.self != null)
			{
				RemoveAds.self.OnRemoveAdsFinished(status);
			}
			GlobalObject.Instance.PlayEffect("AddLife", 1.0f);
		}
	}

	/// <summary>
	/// The GameOver scene hears about it only while it is alive. The Shop's static handler always
	/// runs, and the open Shop and score screens are then redrawn.
	/// </summary>
	public void OnRewardBasedVideoAdDidClose(string status)
	{
		if (GameOverScene.self != null)
		{
			GameOverScene.self.OnRewardBasedVideoAdDidClose(status);
		}
		Shop.OnRewardBasedVideoAdDidClose(status);
		if (Shop.self != null)
		{
			Shop.self.UpdateUI();
		}
		if (ComputeScore.self != null)
		{
			ComputeScore.self.UpdateUI();
		}
	}

	/// <summary>
	/// The Shop's static handler records the payment first, then any open Shop and score screens
	/// redraw from it.
	/// </summary>
	public void OnPricePaid(string status)
	{
		Shop.OnPricePaid(status);
		if (Shop.self != null)
		{
			Shop.self.UpdateUI();
		}

		if (ComputeScore.self != null)
		{
			ComputeScore.self.UpdateUI();
		}
	}

	public void OnJsonReady(string json)
	{
		MoreScene.jsonReady(json);
	}
		
	public void RequestJson(string url)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jc.GetStatic<AndroidJavaObject>("currentActivity").Call("requireJson");

	}

	/// <summary>
	/// Only two exact codes are acted on: window shown pauses the game buttons and window dismissed
	/// resumes them. Other codes are ignored.
	/// </summary>
	public void OnAAKCallBack(string type)
	{
		if (type.CompareTo("CALLBACK_CODE_AAK_WINDOW_SHOWN") == 0)
		{
			if (GameButtons.self != null)
			{
				GameButtons.self.OnGamePaused();
			}
		}
		else if (type.CompareTo("CALLBACK_CODE_AAK_WINDOW_DISMISS") == 0)
		{
			if (GameButtons.self != null)
			{
				GameButtons.self.OnGameResumed();
			}
		}
	}
}

/// <summary>
/// Game-over types passed as plain ints; LOSE_TIMEOUT is the time-out, as GAMEOVER_FAIL.
/// </summary>
public static class GameOverType {
	/// <summary>
	/// Inside GlobalObject the nested enum of the same name hides this class, so code there must
	/// name this constant's class explicitly.
	/// </summary>
	public const int LOSE_TIMEOUT = 0;
}

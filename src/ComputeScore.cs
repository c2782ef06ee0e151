/*
 * Runs the end-of-game statistics panel. Start fills the completion, tap, score, HP and time texts
 * from GlobalObject.Instance, chooses which share and leaderboard buttons are visible, and wires
 * their clicks. Compute starts coScore, which counts the HP bonus into the score. When isEnd is
 * set, coScoreCompleted then adds a completion bonus, subtracts a tap penalty, adds a time bonus
 * and reveals stars. Both paths finish by calling ReportScore, setting the Animator bool "Share"
 * and sending OnScoreComputed. audioCompute plays during each animated count and is stopped after
 * it, and cachedCompletion keeps the percentage that ShareScreenShot later puts into the shared
 * text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;
using SmartLocalization;
using System.IO;

public class ComputeScore : MonoBehaviour {
	public Text tCompletion;
	public Text tTap;
	public Text tTimeLeft;
	public Text tScore;
	public Text tHp;
	public GameObject prefabHPIcon;
	public GameObject prefabScore;
	public GameObject stars;
	public List<GameObject> starList;
	public Button btnSina;
	public Button btnWechat;
	public Button btnTwitter;
	public Button btnFacebook;
	public Button btnGameCenter;
	public bool isEnd;
	public AudioSource audioCompute;
	private UnityEngine.Events.UnityAction sinaAction;
	private UnityEngine.Events.UnityAction wechatAction;
	private UnityEngine.Events.UnityAction twitterAction;
	private UnityEngine.Events.UnityAction facebookAction;
	private UnityEngine.Events.UnityAction gameCenterAction;
	/// <summary>
	/// Full-marks score: it sets the star scale (7000 gives five stars) and the 100% point of
	/// ACH_THECREAMOFTHECROP.
	/// </summary>
	public static int maxScore = 7000;
	/// <summary>
	/// Relative name given to ScreenCapture.CaptureScreenshot; IsFileExist looks for it under
	/// persistentDataPath.
	/// </summary>
	public const string STATISTIC_SCREENSHOT = "statistic.png";
	/// <summary>
	/// Set once in Start so the share text reports the same percentage the panel showed.
	/// </summary>
	private float cachedCompletion = 0.0f;
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one exposed.
	/// </summary>
	public static ComputeScore self;

	void Awake(){
		self = this;
	}
	// Use this for initialization
	void Start () {
		// In every branch the Sina, WeChat, Facebook and Twitter buttons start hidden. The Game
		// Center button is shown only for channel 0 when the language is not simplified Chinese.
		if(GlobalObject.Instance.GetChannelId() == 0){
			if(GlobalObject.Instance.isSimpleChinese())
				btnGameCenter.gameObject.SetActive(false);
			else
				btnGameCenter.gameObject.SetActive(true);
			if(GlobalObject.Instance.isSimpleChinese()){
				btnWechat.gameObject.SetActive(false);
				btnSina.gameObject.SetActive(false);
				btnFacebook.gameObject.SetActive(false);
				btnTwitter.gameObject.SetActive(false);
			}else{
				btnWechat.gameObject.SetActive(false);
				btnSina.gameObject.SetActive(false);
				btnFacebook.gameObject.SetActive(false);
				btnTwitter.gameObject.SetActive(false);
			}

		}else if(GlobalObject.Instance.GetChannelId() == 1){
			btnWechat.gameObject.SetActive(false);
			btnSina.gameObject.SetActive(false);
			btnFacebook.gameObject.SetActive(false);
			btnTwitter.gameObject.SetActive(false);
			btnGameCenter.gameObject.SetActive(false);
		}else{
			btnWechat.gameObject.SetActive(false);
			btnSina.gameObject.SetActive(false);
			btnFacebook.gameObject.SetActive(false);
			btnTwitter.gameObject.SetActive(false);
			btnGameCenter.gameObject.SetActive(false);
		}

		float completion = GlobalObject.Instance.getCompletion();
		// A finished game always reports 100% completion, whatever getCompletion returns.
		if(isEnd){
			completion = 1f;
		}
		cachedCompletion = completion;
		tCompletion.text = LanguageManager.Instance.GetTextValue("Completion") + " : " + ((int)(cachedCompletion * 100)).ToString() + "%";
		tTap.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + GlobalObject.Instance.tap.ToString();
		tScore.text = LanguageManager.Instance.GetTextValue("Score") + " : " + "0";
		tHp.text = "X " + GlobalObject.Instance.hp.ToString();
		tTimeLeft.text = LanguageManager.Instance.GetTextValue("Time") + " : " + GlobalObject.stringFromSeconds(GlobalObject.Instance.timeSpend);
		// The time row appears only on the finished-game panel, because only that path counts time
		// down.
		tTimeLeft.gameObject.SetActive(isEnd);
		// Each share button plays a sound and then starts ShareScreenShot with its own index (0
		// Sina, 1 WeChat, 2 Twitter, 3 Facebook).
		sinaAction = () =>{
			GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
			StartCoroutine(ShareScreenShot(0));
		};
		btnSina.onClick.AddListener(sinaAction);

		wechatAction = () =>{
			GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
			StartCoroutine(ShareScreenShot(1));
		};
		btnWechat.onClick.AddListener(wechatAction);

		twitterAction = () =>{
			GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
			StartCoroutine(ShareScreenShot(2));
		};
		btnTwitter.onClick.AddListener(twitterAction);

		facebookAction = () =>{
			GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
			StartCoroutine(ShareScreenShot(3));
		};
		btnFacebook.onClick.AddListener(facebookAction);

		gameCenterAction = () =>{
			GlobalObject.Instance.PlayEffect("Pencil1", 1.0f);
			Debug.Log("GameCenter Clicked!");
			GlobalObject.Instance.ShowLeaderboard();
		};
		btnGameCenter.onClick.AddListener(gameCenterAction);
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnDestroy(){
	}
	
	public void Compute(bool share){
		prefabScore.SetActive(true);
		StartCoroutine(coScore());
	}

	/// <summary>
	/// Skips all counting: it fades the HP and tap rows and goes straight to the share state
	/// without calling ReportScore.
	/// </summary>
	public void ShareOnly(){
		UIFadeOut(prefabHPIcon);
		StartCoroutine(coTextFadeOut(tTap));
		gameObject.GetComponent<Animator>().SetBool("Share", true);
		SendMessage("OnScoreComputed");
	}
	
	/// <summary>
	/// Only active children are collected (includeInactive is false), and each gets its own fade
	/// coroutine, so they all fade in parallel.
	/// </summary>
	public void UIFadeOut(GameObject obj){
		Image[] sprites = obj.GetComponentsInChildren<Image>(false);
		Text[] texts = obj.GetComponentsInChildren<Text>(false);
		
		foreach(Image sprite in sprites){
			StartCoroutine(coSpriteFadeOut(sprite));
		}
		
		foreach(Text text in texts){
			StartCoroutine(coTextFadeOut(text));
		}
	}
	
	/// <summary>
	/// Drives the colour from half-transparent black toward clear over one second of frame time,
	/// whatever colour the image started with.
	/// </summary>
	IEnumerator coSpriteFadeOut(Image sprite){
		float timeElapsed = 0f;
		float duration = 1f;
		
		Color orignColor = sprite.color;
		while(timeElapsed < duration){
			float t = timeElapsed/duration;
			
			sprite.color = Color.Lerp(new Color(0, 0, 0, 0.5f), Color.clear, t);
			
			timeElapsed += Time.deltaTime;
			// Yielding 0 resumes on the next frame, so t advances by Time.deltaTime each step.
			yield return(0);
		}
	}
	
	IEnumerator coTextFadeOut(Text text){
		float timeElapsed = 0f;
		float duration = 1f;
		
		Color orignColor = text.color;
		while(timeElapsed < duration){
			float t = timeElapsed/duration;
			
			text.color = Color.Lerp(new Color(0, 0, 0, 0.5f), Color.clear, t);
			
			timeElapsed += Time.deltaTime;
			yield return(0);
		}
	}
	
	public void UpdateUI(){
		tHp.text = "X " + GlobalObject.Instance.hp.ToString();
	}

	/// <summary>
	/// Animates the HP bonus, saves the best progress and then either hands the score to
	/// coScoreCompleted (isEnd) or reports it at once.
	/// </summary>
	IEnumerator coScore(){
		int hp = GlobalObject.Instance.hp;
		int orignTotalScore = 0;
		int targetTotalScore = 0;

		if(hp > 0){
			// Three HP per reward plus three more are kept back. For example, hp 10 with
			// rewardCount 1 gives 10-3-3 = 4 extra, worth 4*300 = 1200 points.
			int extra = hp - GlobalObject.Instance.rewardCount * 3 - 3;
			extra = extra > 0 ? extra : 0;
			targetTotalScore = orignTotalScore + extra * 300;
			float timeElapsed = 0f;
			float duration = 0.5f;
			audioCompute.Play();
			while(timeElapsed < duration){
				float t = timeElapsed/duration;
				tScore.text = LanguageManager.Instance.GetTextValue("Score") + " : " + ((int)(((1f-t)*orignTotalScore) + (t*targetTotalScore))).ToString();
				// Over 0.5 s the HP counter drains to 0 while the score rises by the same t.
				tHp.text = "X " + ((int)(((1f-t)*hp) + (t*0f))).ToString();

				timeElapsed += Time.deltaTime;
				yield return(0);
			}
			audioCompute.Stop();
		}
		
		UIFadeOut(prefabHPIcon);

		//Completion bonus
		float completion = GlobalObject.Instance.getCompletion();
		if(isEnd){
			completion = 1f;
		}
		// PlayerPrefs.GetInt returns 0 for a missing key, so the first run stores any positive
		// percentage.
		if(PlayerPrefs.GetInt("BestProgress") < completion * 100f){
			PlayerPrefs.SetInt("BestProgress", (int)(completion * 100f));
			Debug.Log("New BestProgress: " + ((int)(completion * 100f)).ToString());
		}

		if(isEnd){
			StartCoroutine(coScoreCompleted(targetTotalScore));
		}
		else{

			tTap.gameObject.SetActive(false);
			tScore.text = LanguageManager.Instance.GetTextValue("Score") + " : " + targetTotalScore.ToString();
			// The best score is saved and reported before the Share flag and OnScoreComputed
			// message go out.
			ReportScore(targetTotalScore);
			gameObject.GetComponent<Animator>().SetBool("Share", true);
			SendMessage("OnScoreComputed");
		}
	}

	/// <summary>
	/// Sets the hint and HP achievements, then, one second apart, adds the completion bonus,
	/// subtracts the tap penalty, adds the time bonus and reveals stars, before reporting the final
	/// score.
	/// </summary>
	private IEnumerator coScoreCompleted(int targetTotalScore){
		//Achievements
		float completionDegree = (float)GlobalObject.Instance.hp / 10.0f;
		completionDegree = completionDegree > 1.0f ? 1.0f : completionDegree;
		GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_INGOING, (int)(completionDegree * 100));
		if(GlobalObject.Instance.hintCount == 0){
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_NOHINT, 100);
		}
		else{
			// Each hint costs 10%, reaching 0 at ten hints. For example, 3 hints gives (1-0.3)*100
			// = 70.
			float degree = (float)GlobalObject.Instance.hintCount / 10.0f;
			degree = degree < 1.0f ? degree : 1.0f;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_NOHINT, (int)((1 - degree) * 100));
		}

		yield return new WaitForSeconds(1f);
		
		float completion = 1;
		int orignTotalScore = targetTotalScore;
		// Completion is fixed at 1 here, so 5000 + 1500 = 6500 is always added. For example, 1200
		// becomes 7700.
		int extra = (int)(5000 * completion);
		targetTotalScore += extra + 100 * 15;
		float timeElapsed = 0f;
		float duration = 1f;
		audioCompute.Play();
		while(timeElapsed < duration){
			float t = timeElapsed/duration;
			tScore.text =  LanguageManager.Instance.GetTextValue("Score") + " : " + ((int)(((1f-t)*orignTotalScore) + (t*targetTotalScore))).ToString();
			
			timeElapsed += Time.deltaTime;
			yield return(0);;
		}
		audioCompute.Stop();
		yield return new WaitForSeconds(1f);

		orignTotalScore = targetTotalScore;
		// Each tap costs 10 points, and the total is floored at 0. For example, 7700 with 100 taps
		// becomes 6700.
		targetTotalScore = orignTotalScore - GlobalObject.Instance.tap * 10;
		targetTotalScore = targetTotalScore > 0 ? targetTotalScore : 0;

		if(GlobalObject.Instance.tap > 0){
			// In this loop duration counts the elapsed time and timeElapsed holds the one-second
			// length.
			duration = 0; timeElapsed = 1f;
			audioCompute.Play();
			while(duration < timeElapsed){
				float t = duration/timeElapsed;
				tScore.text =  LanguageManager.Instance.GetTextValue("Score") + " : " + ((int)(((1f-t)*orignTotalScore) + (t*targetTotalScore))).ToString();
				tTap.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + ((int)(((1f-t)*GlobalObject.Instance.tap) + (t*0f))).ToString();
				
				duration += Time.deltaTime;
				yield return(0);;
			}
			
			//Achievements
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_THESTORYENDING, (int)(100 * completion));
			float achHandDegree = ((float)(20 - (GlobalObject.Instance.deadCount))/20.0f);
			achHandDegree = achHandDegree < 0 ? 0 : achHandDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_HANDYWITHFACILITY, (int)(100 * achHandDegree));
			// The +1 keeps the division defined at zero time. For example, a timeSpend of 3599 s
			// gives 1800/3600 = 0.5, so 50%.
			float achBoundlessRecallDegree = (30 * 60f)/(GlobalObject.Instance.timeSpend + 1f);
			achBoundlessRecallDegree = achBoundlessRecallDegree > 1.0f ? 1.0f : achBoundlessRecallDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_BOUNDLESSRECALL, (int)(100 * achBoundlessRecallDegree));
			float achIntermittentReplayDegree = (15 * 60f)/(GlobalObject.Instance.timeSpend + 1f);
			achIntermittentReplayDegree = achIntermittentReplayDegree > 1.0f ? 1.0f : achIntermittentReplayDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_INTERMITTENTREPLAY, (int)(100 * achIntermittentReplayDegree));
			float achFlashMemoryDegree = (6 * 60f)/(GlobalObject.Instance.timeSpend + 1f);
			achFlashMemoryDegree = achFlashMemoryDegree > 1.0f ? 1.0f : achFlashMemoryDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_FLASHMEMORY, (int)(100 * achFlashMemoryDegree));
			// The tap > 0 branch guarantees a non-zero divisor. For example, 1000 taps gives
			// 500/1000, so 50%.
			float achHurrysCurryDegree = 500f/GlobalObject.Instance.tap;
			achHurrysCurryDegree = achHurrysCurryDegree > 1.0f ? 1.0f : achHurrysCurryDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_HURRYSCURRY, (int)(100 * achHurrysCurryDegree));
			float achSwiftHandedDegree = 300f/GlobalObject.Instance.tap;
			achSwiftHandedDegree = achSwiftHandedDegree > 1.0f ? 1.0f : achSwiftHandedDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_SWIFTHANDED, (int)(100 * achSwiftHandedDegree));
			float achSkillfullyDegree = 180f/GlobalObject.Instance.tap;
			achSkillfullyDegree = achSkillfullyDegree > 1.0f ? 1.0f : achSkillfullyDegree;
			GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_SKILLFULLYPERFORMED, (int)(100 * achSkillfullyDegree));

			tTap.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + 0.ToString();
			
			audioCompute.Stop();
		}

		StartCoroutine(coTextFadeOut(tTap));
		if(isEnd){
			timeElapsed = GlobalObject.Instance.timeSpend;
			orignTotalScore = targetTotalScore;
			// Finishing faster than 1.25 times totalGameDuration earns 5 points per spare second.
			// For example, a duration of 600 with 500 spent gives (750-500)*5 = 1250. Overtime
			// subtracts, and the result is floored at 0.
			targetTotalScore = orignTotalScore + (int)((1.25f * GlobalObject.Instance.totalGameDuration - timeElapsed) * 5f);
			targetTotalScore = targetTotalScore > 0 ? targetTotalScore : 0;
			yield return new WaitForSeconds(1f);

			duration = 0f;
			audioCompute.Play();
			while(duration < 0.5f){
				float t = duration/0.5f;
				tScore.text = LanguageManager.Instance.GetTextValue("Score") + " : " + ((int)(((1f-t)*orignTotalScore) + (t*targetTotalScore))).ToString();
				// The displayed time counts from timeSpend down to zero alongside the score.
				tTimeLeft.text = LanguageManager.Instance.GetTextValue("Time") + " : " + GlobalObject.stringFromSeconds(((1f-t)*timeElapsed));
				
				duration += Time.deltaTime;
				yield return(0);;
			}
		}
		
		tTimeLeft.text = LanguageManager.Instance.GetTextValue("Time") + " : 0:0";
		audioCompute.Stop();
		StartCoroutine(coTextFadeOut(tTimeLeft));

		yield return new WaitForSeconds(1f);
		//Show Stars
		if(isEnd){
			stars.SetActive(true);
			// The share of maxScore, times 5, is truncated and clamped to 0..5. For example, 7950
			// gives 5.68, so 5 stars, and 3500 gives 2.5, so 2 stars.
			int starCount = (int)(5 * ((float)targetTotalScore/maxScore));
			starCount = starCount > 5 ? 5 : starCount;
			starCount = starCount < 0 ? 0 : starCount;
			for(int i = 0; i < 5; i++){
				
				if(i < starCount){
					starList[i].SetActive(true);
				}
				else{
					starList[i].SetActive(false);
				}
				// Stars are revealed one every 0.25 s, and starList must hold at least five
				// entries.
				yield return new WaitForSeconds(0.25f);
			}			
		}
		tScore.text = LanguageManager.Instance.GetTextValue("Score") + " : " + targetTotalScore.ToString();
		ReportScore(targetTotalScore);
		gameObject.GetComponent<Animator>().SetBool("Share", true);
		SendMessage("OnScoreComputed");
	}
	
	/// <summary>
	/// Stores a new best, forwards the score, and sets three achievements scaled to 3000, 5000 and
	/// maxScore. For example, 1500 gives 50%, 30% and 21%.
	/// </summary>
	private void ReportScore(int targetTotalScore){
		if(PlayerPrefs.GetInt("Best") < targetTotalScore){
			PlayerPrefs.SetInt("Best", targetTotalScore);
		}

		GlobalObject.Instance.ReportScore(targetTotalScore);
		float achOrientationDegree = (float)targetTotalScore/3000f;
		achOrientationDegree = achOrientationDegree > 1.0f ? 1.0f : achOrientationDegree;
		GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_ORIENTATION, (int)(achOrientationDegree * 100));
		float achPersevereDegree = (float)targetTotalScore/5000f;
		achPersevereDegree = achPersevereDegree > 1.0f ? 1.0f : achPersevereDegree;
		GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_PERSISTENTEFFORTS, (int)(achPersevereDegree * 100));
		float achCreamDegree = (float)targetTotalScore/(float)maxScore;
		achCreamDegree = achCreamDegree > 1.0f ? 1.0f : achCreamDegree;
		GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_THECREAMOFTHECROP, (int)(achCreamDegree * 100f));

		Debug.Log("targetTotalScore is : " + targetTotalScore.ToString());
	}

	/// <summary>
	/// Works only on Android and iPhone. It hides all buttons, captures the screen, waits for the
	/// file, builds a pipe-separated share payload and restores the buttons of the chosen platform
	/// pair.
	/// </summary>
	IEnumerator ShareScreenShot(int platform){// 0:sina, 1:wechat, 2:twitter, 3:facebook

		if(Application.platform == RuntimePlatform.Android
		   || Application.platform == RuntimePlatform.IPhonePlayer){
			btnSina.gameObject.SetActive(false);
			btnWechat.gameObject.SetActive(false);
			btnGameCenter.gameObject.SetActive(false);
			btnFacebook.gameObject.SetActive(false);
			btnTwitter.gameObject.SetActive(false);
		
			SendMessage("TakeSnapshotBegan");
			ScreenCapture.CaptureScreenshot(STATISTIC_SCREENSHOT);

			// If no earlier file exists, it polls once a second until the capture appears. If one
			// is already there, the check cannot tell old from new, so it waits a fixed 3 s
			// instead.
			if(!IsFileExist(STATISTIC_SCREENSHOT)){
				while(!IsFileExist(STATISTIC_SCREENSHOT)){
					yield return new WaitForSeconds(1f);	
				}
			}
			else{
				yield return new WaitForSeconds(3f);
			}
			SendMessage("TakeSnapshotEnd");

			Debug.Log("Share Ready!");
			Debug.Log("TEST_SNAPSHOT: " + GetDefaultFilePath() + STATISTIC_SCREENSHOT);
			
			string gameStoreUrl = "https://store.example/app/id0000000000";
			
			if(Application.platform == RuntimePlatform.Android){
				if(GlobalObject.Instance.isChineseMainLand()){
					gameStoreUrl = "http://blog.example/share.html";
				}
				else{
					gameStoreUrl = "https://apps.example/store/search?q=pub:Example+Studio";
				}
			}
			
			string tmpShareContent = LanguageManager.Instance.GetTextValue("Completion") + ":";
			tmpShareContent += ((int)(cachedCompletion * 100)).ToString() + "%";
			tmpShareContent += " —" + LanguageManager.Instance.GetTextValue("GameOver.Title") + " ";
			
			string title = LanguageManager.Instance.GetTextValue("GameOver.Title");
			string desc = tmpShareContent;
			string image = GetDefaultFilePath() + STATISTIC_SCREENSHOT;
			string url = gameStoreUrl;
			string reward = "2";
			
			// Five fields in fixed order (title, description, image path, url, reward), joined
			// with '|' for ShareContent.
			string rawContent = title + "|" + desc + "|" + image + "|" + url + "|" + reward;
			
			// Platform index 0..3 maps to ShareContent channel 1..4. The Sina and WeChat pair, or
			// the Twitter and Facebook pair, is shown again afterwards.
			if(platform == 0){
				GlobalObject.Instance.ShareContent(1, rawContent);
				btnSina.gameObject.SetActive(true);
				btnWechat.gameObject.SetActive(true);
			}
			else if(platform == 1){
				GlobalObject.Instance.ShareContent(2, rawContent);
				btnSina.gameObject.SetActive(true);
				btnWechat.gameObject.SetActive(true);
			}else if(platform == 2){
				GlobalObject.Instance.ShareContent(3, rawContent);
				btnTwitter.gameObject.SetActive(true);
				btnFacebook.gameObject.SetActive(true);
			}else if(platform == 3){
				GlobalObject.Instance.ShareContent(4, rawContent);
				btnTwitter.gameObject.SetActive(true);
				btnFacebook.gameObject.SetActive(true);
			}

			// Game Center is restored only on iPhone, whatever Start decided.
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				btnGameCenter.gameObject.SetActive(true);
			}

		}
		yield return(0);
	}

	/// <summary>
	/// The trailing slash lets callers append a bare file name.
	/// </summary>
	public static string GetDefaultFilePath(){
		return Application.persistentDataPath + "/";
	}
	
	public static bool IsFileExist(string name){
		return IsFileExistByPath(GetDefaultFilePath() + name);
	}
	/// <summary>
	/// Returns FileInfo.Exists for the full path.
	/// </summary>
	public static bool IsFileExistByPath(string path){
		Debug.Log("IsFileExistByPath Begain");
		Debug.Log("FileInfo Begin");
		var fileInfo = new System.IO.FileInfo(path);
		Debug.Log("FileInfo End");
		if(null == fileInfo || !fileInfo.Exists){
			return false;
		}
		Debug.Log("IsFileExistByPath End");
		return true;
	}
}

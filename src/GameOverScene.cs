/*
 * Runs the game-over screen. On start it records completion progress, localizes its texts and
 * picks one of two layouts from GlobalObject.Instance.gameOverType. It then wires the replay,
 * home, continue and hint buttons. Continue and hint either act at once or open MessageBox
 * dialogs, and every close goes through OnMessageClosed, which branches on the box name, so each
 * name set here must match a branch there. Ad results come back through
 * OnRewardBasedVideoAdDidClose. The paths that end the run from buttons or dialogs set the
 * Animator's GameOverId to 1 and call ComputeScore.ShareOnly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;

public class GameOverScene : MonoBehaviour {
	public Button btnReplay;
	public Button btnContinue;
	public Button btnScreenHome;

	public GameObject canvas;
	public GameObject canvasGameOver;
	public GameObject canvasWhiteScreen;

    public GameObject gameOverType0;
    public GameObject gameOverType1;
    public GameObject gameOverType2;

	public GameObject imgCoin;
	public GameObject imgMarker;
	public GameObject imgUmbrella;

	public GameObject Title;
	public GameObject TimeOut;
    public GameObject btnHint;
    public GameObject btnShop;
    public GameObject awake;
    /// <summary>
    /// Listener delegates built in Start and kept in fields; each button gets its listener added
    /// once per Start.
    /// </summary>
    UnityEngine.Events.UnityAction replayAction;
    UnityEngine.Events.UnityAction continueAction;
    UnityEngine.Events.UnityAction hintAction;
    UnityEngine.Events.UnityAction homeAction;

    private string[] _textArray;
	public Text txtContinue;
	public Text txtHome;
	public Text txtGameOver;
    public Text txtHint;
    public Text txtTitle;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the live game-over screen while one
    /// exists.
    /// </summary>
    public static GameOverScene self = null;

    /// <summary>
    /// Fades the music out over 0.5 s while the Animator is frozen at speed 0, then pauses the
    /// music and restores speed 1. Each frame sets the volume to bgmVolume times the remaining
    /// fraction, so at 0.25 s elapsed it is 0.5 × bgmVolume. Yielding false waits one frame.
    /// </summary>
    System.Collections.IEnumerator coPauseBGM()
    {
        this.gameObject.GetComponent<Animator>().speed = 0.0f;
        float timeElpased = 0.0f;
        float duration = 0.5f;
        while (timeElpased < duration)
        {
            float percentage = timeElpased / duration;
            
            float value = GlobalObject.Instance.bgmVolume * (1.0f - 1.0f * percentage);
            GlobalObject.Instance.SetBGMVolume(value);

            timeElpased += Time.deltaTime;
            yield return false;
        }

        // The loop stops before the fraction reaches 1, so the volume is forced to exactly 0
        // before pausing.
        GlobalObject.Instance.SetBGMVolume(0.0f);
        GlobalObject.Instance.pauseBGM();
        this.gameObject.GetComponent<Animator>().speed = 1.0f;
    }

    /// <summary>
    /// Mirror of coPauseBGM: resumes playback at once, then ramps the volume up from 0 toward
    /// bgmVolume over 0.5 s.
    /// </summary>
    System.Collections.IEnumerator coResumeBGM()
    {
        GlobalObject.Instance.resumeBGM();
        float timeElpased = 0.0f;
        float duration = 0.5f;
        while (timeElpased < duration)
        {
            float percentage = timeElpased / duration;

            float value = GlobalObject.Instance.bgmVolume * (1.0f * percentage);
            GlobalObject.Instance.SetBGMVolume(value);

            timeElpased += Time.deltaTime;
            yield return false;
        }

        // The last loop frame stays below full volume, so the target is set explicitly.
        GlobalObject.Instance.SetBGMVolume(GlobalObject.Instance.bgmVolume);
    }

    /// <summary>
    /// Clears hintHasShown so the next game-over screen can offer the hint again, and drops the
    /// static reference.
    /// </summary>
    void OnDestroy()
	{
        GlobalObject.Instance.hintHasShown = false;
        self = null;
    }

	void Awake()
	{
        self = this;

	}

    // Use this for initialization
    void Start ()
	{
        // Achievement progress is completion scaled to a percentage and truncated, so 0.456
        // becomes 45.
        float completion = GlobalObject.Instance.getCompletion();
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_THESTORYENDING, (int)(100.0f * completion));
        // Every game-over screen starts with the hint flag and the score reset.
        GlobalObject.Instance.isHint = false;
		GlobalObject.Instance.score = 0;

		txtGameOver.text = LanguageManager.Instance.GetTextValue("GameOver.GameOver");
		txtContinue.text = LanguageManager.Instance.GetTextValue("GameOver.Continue");
		txtHome.text = LanguageManager.Instance.GetTextValue("GameOver.Home");
        txtHint.text = LanguageManager.Instance.GetTextValue("GameOver.Hint");
        txtTitle.text = LanguageManager.Instance.GetTextValue("GameOver.Title");
        btnShop.SetActive(false);
        GlobalObject.Instance.ShowInterstitialAd(3);
        // Type 0 shows the first panel with Animator state 0. Any other value shows the second
        // panel, loads GameOverEnd on top of this scene, sets state 1 and computes the score.
        if (GlobalObject.Instance.gameOverType == 0)
        {
            gameOverType0.SetActive(true);
            gameOverType1.SetActive(false);
            gameOverType2.SetActive(false);

            // The hint button appears only when a hint can be generated and none has been shown
            // yet.
            if(GlobalObject.Instance.generateHint()!=null)
            {
                if(GlobalObject.Instance.hintHasShown)
                {
                    btnHint.SetActive(false);
                }
                else
                {
                    btnHint.SetActive(true);
                }
            }
            else{
                btnHint.SetActive(false);
            }

            this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 0);
        }
        else
        {
            btnShop.SetActive(false);
            if (GlobalObject.Instance.generateHint() != null)
            {
                if (GlobalObject.Instance.hintHasShown)
                {
                    btnHint.SetActive(false);
                }
                else
                {
                    btnHint.SetActive(true);
                }
            }
            else
            {
                btnHint.SetActive(false);
            }
            gameOverType0.SetActive(false);
            gameOverType1.SetActive(true);
            gameOverType2.SetActive(false);

            // The additive load keeps this scene alive alongside GameOverEnd.
            SceneManager.LoadSceneAsync("GameOverEnd",LoadSceneMode.Additive);

            this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
            this.gameObject.GetComponent<ComputeScore>().Compute(true);
        }

        // Replay reloads nothing: it hides the hint and shop buttons and switches the screen to
        // the end state with sharing only.
        replayAction = new UnityEngine.Events.UnityAction(delegate{
            GlobalObject.Instance.PlayEffect("Pencil1", 1.0f);
            btnHint.SetActive(false);
            this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
            this.gameObject.GetComponent<ComputeScore>().ShareOnly();
            btnShop.SetActive(false);
        });
        btnReplay.onClick.AddListener(replayAction);

        // Home clears the saved progress key, restores the music volume, resets the level index to
        // 0 and leaves for AchievementScene.
        homeAction = new UnityEngine.Events.UnityAction(delegate
        {
            PlayerPrefs.DeleteKey("SaveTag");
            GlobalObject.Instance.PlayEffect("Pencil1", 1.0f);
            GlobalObject.Instance.SetBGMVolume(GlobalObject.Instance.bgmVolume);
            GlobalObject.Instance.currentLevelID = 0;
            SceneManager.LoadScene("AchievementScene");
        });
        btnScreenHome.onClick.AddListener(homeAction);

        continueAction = new UnityEngine.Events.UnityAction(delegate
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 1.0f);
            
            // With lives left, the current level restarts. With none, a reward video is offered
            // and rewardCount goes up by one each time. Once rewardCount reaches 9 no more offers
            // come, and the run ends as it does on replay.
            if (GlobalObject.Instance.hp > 0)
            {
                LoadLevel();
            }
            else
            {
                if (GlobalObject.Instance.rewardCount < 9)
                {
                    GlobalObject.Instance.rewardCount++;
                    MessageBox box = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Reward Video"), 
                        LanguageManager.Instance.GetTextValue("Continue"),
                        LanguageManager.Instance.GetTextValue("Give Up"),
                        1);
                    // The name must contain "Reward Video" for OnMessageClosed to handle this box.
                    box.name = "Reward Video";
                    box.closedDelegate += OnMessageClosed;
                    box.Show();
                }
                else
                {
                    btnHint.SetActive(false);
                    this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
                    this.gameObject.GetComponent<ComputeScore>().ShareOnly();
                }
            }
        });
        btnContinue.onClick.AddListener(continueAction);

        hintAction = new UnityEngine.Events.UnityAction(delegate
        {
            OnHint();
        });
        btnHint.GetComponent<Button>().onClick.AddListener(hintAction);
    }

    /// <summary>
    /// Hides the game-over canvas and sets the Think flag on the awake object's Animator. It then
    /// fades the white overlay from clear to opaque over 1 s and loads a level.
    /// </summary>
    IEnumerator coLoadLevel()
    {
        canvasGameOver.SetActive(false);
        awake.GetComponent<Animator>().SetBool("Think",true);
        float timeElapsed = 0.0f;
        float duration = 1.0f;
        while (timeElapsed < duration)
        {
            float percentage = timeElapsed / duration;
            canvasWhiteScreen.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(Color.clear, Color.white, percentage);
            timeElapsed += Time.deltaTime;
            yield return false;
        }

        // Reads the current level's name from the levels table through its Name column.
        string currentLevelName = (string)GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][(int)GlobalObject.eLevelProperty.Name];
        // After a hint has been shown, the current level reloads by index. Otherwise some names
        // are sent to a named level: "Rain" loads "DrawRain", and both "Wash" and "Clothing" load
        // "DrawWash". Any other name reloads by index.
        if(GlobalObject.Instance.hintHasShown)
        {
            GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
        }
        else
        {
            if (currentLevelName == "SceneDrag0")
            {
                // Only the SceneDrag0 route also turns the tutorial on.
                GlobalObject.Instance.tutorialOn = true;
                GlobalObject.Instance.LoadLevel("DrawDrag");
            }
            else if (currentLevelName == "Rain")
            {
                GlobalObject.Instance.LoadLevel("DrawRain");
            }
            else if (currentLevelName == "Bicycle2")
            {
                GlobalObject.Instance.LoadLevel("DrawTunnel");
            }
            else if (currentLevelName == "Bridge")
            {
                GlobalObject.Instance.LoadLevel("DrawStars");
            }
            else if (currentLevelName == "Wash")
            {
                GlobalObject.Instance.LoadLevel("DrawWash");
            }
            else if (currentLevelName == "Clothing")
            {
                GlobalObject.Instance.LoadLevel("DrawWash");
            }
            else if (currentLevelName == "SceneHands")
            {
                GlobalObject.Instance.LoadLevel("DrawHands");
            }
            else
            {
                GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
            }
        }


        
    }

    void LoadLevel()
    {
        StartCoroutine(coLoadLevel());
    }

    /// <summary>
    /// Marks the hint as requested. With a connection it offers the hint video, or opens the Hint
    /// scene directly if no video is ready. Without a connection it shows a network error, and
    /// closing that ends the run.
    /// </summary>
    void OnHint()
    {
        GlobalObject.Instance.PlayEffect("Pencil1", 2.0f);
        GlobalObject.Instance.isHint = true;
        if (GlobalObject.Instance.IsInternetReachable())
        {
            if (GlobalObject.Instance.IsHintVideoReady())
            {
                MessageBox box = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Hint Video"),
                    LanguageManager.Instance.GetTextValue("Continue"),
                    LanguageManager.Instance.GetTextValue("Give Up"),
                    1);
                box.name = "Hint Video";
                box.closedDelegate += OnMessageClosed;
                box.Show();
            }
            else
            {
                SceneManager.LoadScene("Hint");
            }
        }
        else
        {
            MessageBox box = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Network Failed"),
                LanguageManager.Instance.GetTextValue("Ok"),
                "Cancel",
                0);
            // This spelling matches the "NetWork Failed" branch in OnMessageClosed.
            box.name = "NetWork Failed";
            box.closedDelegate += OnMessageClosed;
            box.Show();
        }
    }

    /// <summary>
    /// Shared close handler for every box opened here. The branches test box.name with Contains in
    /// order, so the first matching substring wins. Reward and hint boxes count a button whose name
    /// contains "Ok" as confirming; the Key boxes compare the button against box.btnOK.
    /// </summary>
    void OnMessageClosed(MessageBox box, Button button)
    {
        if (box.name.Contains("Reward Video"))
        {
            if (button.name.Contains("Ok"))
            {
                // If the reward video cannot be shown, a Reward Failed box follows, and closing it
                // ends the run.
                bool ret = GlobalObject.Instance.AskForShowRewardBasedVideo();
                if (!ret)
                {
                    MessageBox newbox = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Reward Failed"),
                        LanguageManager.Instance.GetTextValue("OK"),
                        "Cancel",
                        0);
                    newbox.name = "Reward Failed";
                    newbox.closedDelegate += OnMessageClosed;
                    newbox.Show();
                }
            }
            else
            {
                // Any button other than the confirming one ends the run.
                this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
                this.gameObject.GetComponent<ComputeScore>().ShareOnly();
            }
        }
        else if (box.name.Contains("Hint Video"))
        {
            if (button.name.Contains("Ok"))
            {
                // On failure a Hint Failed box follows. Its branch below does nothing, so the
                // game-over screen stays as it is.
                bool ret = GlobalObject.Instance.AskForShowHintVideo();
                if (!ret)
                {
                    MessageBox newbox = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Hint Failed"),
                        LanguageManager.Instance.GetTextValue("OK"),
                        "Cancel",
                        0);
                    newbox.name = "Hint Failed";
                    newbox.closedDelegate += OnMessageClosed;
                    newbox.Show();
                }
            }
        }
        else if (box.name.Contains("Reward Failed"))
        {
            this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
            this.gameObject.GetComponent<ComputeScore>().ShareOnly();
        }
        else if (box.name.Contains("NetWork Failed"))
        {
            this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
            this.gameObject.GetComponent<ComputeScore>().ShareOnly();
        }
        else if(box.name.Contains("Hint Failed"))
        {
           
        }
        else if (box.name.Contains("Key Hint"))
        {
            if (box.btnOK == button)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, so with no stored keys the shop
                // prompt appears. Otherwise one key is spent and the Hint scene opens.
                int num = PlayerPrefs.GetInt("Key");
                if (num > 0)
                {
                    PlayerPrefs.SetInt("Key", num - 1);
                    SceneManager.LoadScene("Hint");
                }else
                {
                    MessageBox newbox = GlobalObject.Instance.MessageBox("噢，好像币不足",
                        "去商店",
                        "Cancel",
                        0);
                    newbox.name = "Go To Shop";
                    newbox.closedDelegate += OnMessageClosed;
                    newbox.Show();
                }
            }
        }
        else if (box.name.Contains("Key Continue"))
        {
            // On channel 1, confirming restores 3 lives without spending a key, and declining
            // restarts from level 0. On other channels, confirming costs one key and shows the
            // shop prompt when none are left.
            if (GlobalObject.Instance.GetChannelId() == 1)
            {
                GlobalObject.Instance.PlayEffect("Pencil1", 1.0f);
                if (box.btnOK == button)
                {
                    GlobalObject.Instance.hp = 3;
                    GlobalObject.Instance.PlayEffect("AddLife", 0.5f);
                    if (ComputeScore.self != null)
                        ComputeScore.self.UpdateUI();
                }else
                {
                    GlobalObject.Instance.SetBGMVolume(GlobalObject.Instance.bgmVolume);
                    GlobalObject.Instance.currentLevelID = 0;
                    GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
                }
            }else
            {
                if (box.btnOK == button)
                {
                    int num = PlayerPrefs.GetInt("Key");
                    if (num > 0)
                    {
                        PlayerPrefs.SetInt("Key", num - 1);
                        GlobalObject.Instance.hp = 3;
                        GlobalObject.Instance.PlayEffect("AddLife", 0.5f);
                        if (ComputeScore.self != null)
                            ComputeScore.self.UpdateUI();
                    }
                    else
                    {
                        MessageBox newbox = GlobalObject.Instance.MessageBox("噢，好像币不足",
                        "去商店",
                        "Cancel",
                        0);
                        newbox.name = "Go To Shop";
                        newbox.closedDelegate += OnMessageClosed;
                        newbox.Show();
                    }
                } 
            }
        }
        else if (box.name.Contains("Go To Shop"))
        {
            // Any button on the shop prompt opens the shop.
            GlobalObject.Instance.ShopCanvas().Show();
        }
    }

    /// <summary>
    /// Public entry point that starts the fade-in of the game-over text.
    /// </summary>
    public void OnScoreComputed()
    {
        StartCoroutine(coGameOverFadeIn());
    }

    /// <summary>
    /// Fades txtGameOver from clear to half-transparent black over 1 s, then shows the home button,
    /// so home becomes reachable only after this fade.
    /// </summary>
    IEnumerator coGameOverFadeIn()
    {
        float timeElapsed = 0.0f;
        float duration = 1.0f;
        while (timeElapsed < duration)
        {
            float percentage = timeElapsed / duration;
            
            txtGameOver.color = Color.Lerp(Color.clear,new Color(0.0f,0.0f,0.0f,0.5f), percentage);
            timeElapsed += Time.deltaTime;
            yield return false;
        }

        btnScreenHome.gameObject.SetActive(true);
    }

    /*  
     *  ShowHint 显示提示
     *  HideHint 彻底关闭提示
     *  AddHP    增加体力
     *  GameOver 玩家选择不再进行下一步
     */
    public void OnRewardBasedVideoAdDidClose(string status)
    {
        // Each status is matched as a whole string; an unknown status does nothing.
        if (status.CompareTo("ShowHint")==0)
        {
            SceneManager.LoadScene("Hint");
        }
        else if (status.CompareTo("HideHint")==0)
        {
            // No branch of OnMessageClosed matches "Hint Cancel", so closing this box only
            // dismisses it.
            MessageBox box = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Hint Cancel"),
                LanguageManager.Instance.GetTextValue("OK"),
                "Cancel",
                0);
            box.name = "Hint Cancel";
            box.closedDelegate += OnMessageClosed;
            box.Show();
        }
        else if (status.CompareTo("AddHP") == 0)
        {
            // A completed reward video gives 3 lives and returns the screen to state 0, so
            // Continue can be used again.
            GlobalObject.Instance.hp = 3;
            GlobalObject.Instance.PlayEffect("AddLife", 0.5f);
            // Only this UpdateUI call depends on ComputeScore.self; the block below runs either
            // way.
            if(ComputeScore.self!=null)
                ComputeScore.self.UpdateUI();
            {
                if (GlobalObject.Instance.generateHint() != null)
                {
                    // If a hint was already shown, the flag is cleared but the button stays hidden
                    // on this screen.
                    if(GlobalObject.Instance.hintHasShown)
                    {
                        GlobalObject.Instance.hintHasShown = false;
                        btnHint.SetActive(false);
                    }
                    else
                    {
                        btnHint.SetActive(true);
                    }
                }
                else
                {
                    btnHint.SetActive(false);
                }
                this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 0);
            }

        }
        else if (status.CompareTo("GameOver") == 0)
        {
            btnHint.SetActive(false);
            this.gameObject.GetComponent<Animator>().SetInteger("GameOverId", 1);
            this.gameObject.GetComponent<ComputeScore>().ShareOnly();
        }
    }
    
    public void TakeSnapshotBegan()
    {
		// Moves Title to x = canvas width × canvas scale − 25 and keeps y and z; with width 800
		// and scale 1 that gives 775.
		Title.GetComponent<RectTransform>().position = new Vector3(canvas.GetComponent<RectTransform>().sizeDelta.x * canvas.GetComponent<RectTransform>().localScale.x - 25.0f, Title.GetComponent<RectTransform>().position.y, Title.GetComponent<RectTransform>().position.z);
        Title.SetActive(true);
        // The shop button is hidden during the snapshot; TakeSnapshotEnd only hides Title again.
        btnShop.SetActive(false);
    }

    public void TakeSnapshotEnd()
    {
        Title.SetActive(false);
    }

    public void OnShopClicked()
    {
        GlobalObject.Instance.ShopCanvas().Show();
    }
}

/*
 * Runs the home menu and prepares shared game state for the next run. Start resets per-run values
 * on the GlobalObject singleton, lays out and localizes the menu, rerolls the state lists on
 * GlobalObject.Instance, and then wires each button to its handler. Most Initialize methods clear
 * one list, shuffle its indices, and switch on the first N, where N comes from the best progress
 * stored in PlayerPrefs. The handlers load other scenes, flip the tutorial and music flags, or
 * call into the Android activity. A continue panel appears when save data is tagged, and a
 * purchase callback stores the no-ads flag and reloads the home scene.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;


/// <summary>
/// Every public Button, Text, sprite and panel reference must be assigned in the scene, because
/// Start dereferences them without checks.
/// </summary>
public class MenuButtons : MonoBehaviour
{

    public GameObject UINode;
    public Button PlayButton;
    public Button TutorialButton;
    public Button MoreButton;
    public Button AboutMeButton;
    public Button RemoveAds;
    /// <summary>
    /// ShopButton is hidden in both layout branches of Start even though it gets a listener;
    /// ExitButton is shown only when GlobalObject.moreButton is 0.
    /// </summary>
    public Button SettingButton, MusicButton,ExitButton,ShopButton, AchievementButton;
    public GameObject Load;
    /// <summary>
    /// Toggle sprites: the tutorial and music handlers swap between each On/Off pair so the button
    /// mirrors the current flag.
    /// </summary>
    public Sprite tutorialOff;
    public Sprite tutorialOn;
    public Sprite musicOff;
    public Sprite musicOn;

    /// <summary>
    /// Labels filled from LanguageManager keys in Start; textBest also appends the stored best
    /// score.
    /// </summary>
    public Text textBest;
    public Text Title;
    public Text Tutorial;
    public Text More;
    public Text AboutMe;
    public Text Like;
    public Text Play;
    public Text tRemoveAds;
    public Text textExit;
    public Text textShop;
    public Text textAchievement;
    /// <summary>
    /// Written only when moreButton is 0; otherwise it keeps whatever text the scene gave it.
    /// </summary>
    public Text textVersion;
    public Text textDifficulty;
    public Text textLoadLevel;
    public Text textLoadLevelOK;
    public Text textLoadLevelNo;

    /// <summary>
    /// Continue panel, shown by Start when GlobalObject reports tagged save data and hidden again
    /// by OnRestartClicked.
    /// </summary>
    public GameObject LoadPage;

    /// <summary>
    /// Difficulty stars in display order; Start lights the first five-times-difficulty entries,
    /// truncated, and hides the rest.
    /// </summary>
    public List<GameObject> starList = new List<GameObject>();

    /// <summary>
    /// Delegates that Start builds and registers on the matching buttons' onClick events; each one
    /// only forwards to a handler.
    /// </summary>
    UnityEngine.Events.UnityAction playAction;
    UnityEngine.Events.UnityAction moreAction;
    UnityEngine.Events.UnityAction aboutMeAction;
    UnityEngine.Events.UnityAction settingsAction;
    UnityEngine.Events.UnityAction closeAction;
    UnityEngine.Events.UnityAction tutorialAction;
    UnityEngine.Events.UnityAction settingAction;
    UnityEngine.Events.UnityAction musicAction;
    UnityEngine.Events.UnityAction removeAdsAction;
    UnityEngine.Events.UnityAction exitAction;
    UnityEngine.Events.UnityAction shopAction;
    UnityEngine.Events.UnityAction achievementAction;
    UnityEngine.Events.UnityAction leaderboardButtonAction;

    /// <summary>
    /// Turns secretIdList into a random permutation of itself: copies the ids, clears the list,
    /// then repeatedly moves a uniformly chosen remaining id to the end. Duplicates stay
    /// duplicates, and an empty list stays empty.
    /// </summary>
    void InitializeSecret ()
    {
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.secretIdList.Count;i++) {
            tmpList.Add(GlobalObject.Instance.secretIdList[i]);
        }
        // The copy has to exist before clearing, because the list is rebuilt in place from it.
        GlobalObject.Instance.secretIdList.Clear();
        int count = 0;
        while(tmpList.Count > 0) {
            // Random.Range with int arguments excludes the upper bound, so index always falls in
            // 0..Count-1.
            int index = UnityEngine.Random.Range(0, tmpList.Count);
            int secretId = tmpList[index];
            GlobalObject.Instance.secretIdList.Add(secretId);
            tmpList.RemoveAt(index);
            count++;
        }
    }

    /// <summary>
    /// Sets every monolog slot to 1, then in each full group of three consecutive slots sets one
    /// random slot to 0. With 7 slots, one of 0-2 and one of 3-5 become 0, and slot 6 stays 1
    /// because 7/3 is 2.
    /// </summary>
    void InitializeMonolog ()
    {
        for(int i=0;i<GlobalObject.Instance.monologState.Count;i++) {
            GlobalObject.Instance.monologState[i] = 1;
        }
        for(int i=0;i<GlobalObject.Instance.monologState.Count/3;i++) {
            // Range(0,3) yields 0, 1 or 2, so pos stays inside group i.
            int pos = i*3 + UnityEngine.Random.Range(0,3);
            GlobalObject.Instance.monologState[pos] = 0;
        }
    }

    /// <summary>
    /// Clears every bonus, then switches on a random subset of bonuses whose size depends on the
    /// channel, the ad purchase and the best progress.
    /// </summary>
    void InitializeHPBonus ()
    {
        // Clearing first means the switch-on loop below starts from an all-false list.
        for(int i=0;i<GlobalObject.Instance.hpBonusState.Count;i++) {
            GlobalObject.Instance.hpBonusState[i] = false;
        }
        // Builds a shuffled permutation of the indices; taking its first N entries picks N
        // distinct slots at random.
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.hpBonusState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int countFrom = 7;
        int countTo = 15;
        int finalCount = countFrom;
        // The two channel branches differ only in the lower bound used without the ad purchase: 7
        // on channel 2 and 10 on any other channel.
        if(GlobalObject.Instance.GetChannelId() == 2) {
            // PlayerPrefs.GetInt returns 0 for a missing key, so with no stored progress the count
            // comes entirely from the ads range.
            int progress = PlayerPrefs.GetInt("BestProgress");

            int adsFrom = 0;
            int adsTo = 0;
            int productFrom = 0;
            int productTo = 0;
            // Any NoAds value other than exactly "yes", including a missing key, takes the else
            // branch.
            if(PlayerPrefs.GetString("NoAds").CompareTo("yes") == 0) {
                adsFrom = 15;
                adsTo = 20;
                productFrom = 7;
                productTo = 15;
            } else {
                adsFrom = 7;
                adsTo = 15;
                productFrom = 7;
                productTo = 8;
            }
            // f is the clamped progress fraction: progress 40 gives 0.4, and anything at or above
            // 100 gives 1.
            float f = progress/100.0f;
            if(f > 1.0f ) f = 1.0f;
            // Linear blend from the ads range toward the product range, truncated. For channel 2
            // without the purchase at progress 50, the lower bound is (int)(7*0.5+7*0.5)=7 and the
            // upper bound is (int)(15*0.5+8*0.5)=11, so Range picks 7 to 10.
            int newAdsFrom = (int)(adsFrom*(1.0f-f) + productFrom*f);
            int newAdsTo = (int)(adsTo*(1.0f-f) + productTo*f);
            // The upper bound is exclusive: with the purchase at progress 0 this is Range(15,20),
            // giving 15 to 19. At full progress without the purchase, Range(7,8) always gives 7.
            finalCount = UnityEngine.Random.Range(newAdsFrom, newAdsTo);
        } else {
            int progress = PlayerPrefs.GetInt("BestProgress");

            int adsFrom = 0;
            int adsTo = 0;
            int productFrom = 0;
            int productTo = 0;
            if(PlayerPrefs.GetString("NoAds").CompareTo("yes") == 0) {
                adsFrom = 15;
                adsTo = 20;
                productFrom = 7;
                productTo = 15;
            } else {
                adsFrom = 10;
                adsTo = 15;
                productFrom = 7;
                productTo = 8;
            }
            float f = progress/100.0f;
            if(f > 1.0f ) f = 1.0f;
            int newAdsFrom = (int)(adsFrom*(1.0f-f) + productFrom*f);
            int newAdsTo = (int)(adsTo*(1.0f-f) + productTo*f);
            finalCount = UnityEngine.Random.Range(newAdsFrom, newAdsTo);            
        }
        // Switches on the first finalCount shuffled indices. pickList holds exactly
        // hpBonusState.Count entries, so finalCount must not exceed that count.
        for(int i=0;i<finalCount;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.hpBonusState[pos] == false) {
                GlobalObject.Instance.hpBonusState[pos] = true;
            } else {
                i--;
            }
        }

        // Tutorial mode forces slot 0 on in addition to the random picks, so the total becomes
        // finalCount+1 when slot 0 was not among them. The flag is read as it stands when Start
        // runs.
        if(GlobalObject.Instance.tutorialOn) {
            GlobalObject.Instance.hpBonusState[0] = true;
        }
    }

    /// <summary>
    /// Returns 3 by default, 2 once the stored best progress exceeds 50, and 1 or 2 at full
    /// progress. A missing key reads as 0, which gives 3.
    /// </summary>
    public int GetSecretItemCount() 
    {
        int count = 3;
        int progress = PlayerPrefs.GetInt("BestProgress");
        
        // progress is an int, so exceeding 99.99 means 100 or more; Range(1,3) then returns 1 or
        // 2, drawn again on every call.
        if(progress > 99.99) {
            count = UnityEngine.Random.Range(1, 3);
        } else if(progress > 50) {
            count = 2;
        }

        return count;
    }

    /// <summary>
    /// Clears every watch slot, then switches on GetSecretItemCount distinct random ones; the list
    /// needs at least as many entries as that count, which can be 3.
    /// </summary>
    void InitializeWatch ()
    {
        for(int i=0;i<GlobalObject.Instance.watchState.Count;i++) {
            GlobalObject.Instance.watchState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.watchState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        // Every Initialize method calls GetSecretItemCount on its own, so at full progress the
        // watch, coin and other lists can each get a different count.
        int count = GetSecretItemCount();
        UnityEngine.Debug.Log("Watch count :" + count);
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.watchState[pos] == false) {
                GlobalObject.Instance.watchState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Same clear, shuffle and take-first-N scheme as InitializeWatch, applied to coinState with
    /// its own count draw.
    /// </summary>
    void InitializeCoin ()
    {
        for(int i=0;i<GlobalObject.Instance.coinState.Count;i++) {
            GlobalObject.Instance.coinState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.coinState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.coinState[pos] == false) {
                GlobalObject.Instance.coinState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Clears umbrellaState, then turns on a random distinct set of GetSecretItemCount slots.
    /// </summary>
    void InitializeUmbrella ()
    {
        for(int i=0;i<GlobalObject.Instance.umbrellaState.Count;i++) {
            GlobalObject.Instance.umbrellaState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.umbrellaState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.umbrellaState[pos] == false) {
                GlobalObject.Instance.umbrellaState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Clears markerState, then turns on a random distinct set of GetSecretItemCount slots.
    /// </summary>
    void InitializeMarker ()
    {
        for(int i=0;i<GlobalObject.Instance.markerState.Count;i++) {
            GlobalObject.Instance.markerState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.markerState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.markerState[pos] == false) {
                GlobalObject.Instance.markerState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Leaves only the first ballonState entry on; the list must hold at least one entry, or the
    /// write to index 0 throws.
    /// </summary>
    void InitializeBallon ()
    {
        for(int i=0;i<GlobalObject.Instance.ballonState.Count;i++) {
            GlobalObject.Instance.ballonState[i] = false;
        }
        GlobalObject.Instance.ballonState[0] = true;
    }

    /// <summary>
    /// Clears milkState, then turns on GetSecretItemCount distinct slots chosen from a shuffled
    /// index list.
    /// </summary>
    void InitializeMilk ()
    {
        for(int i=0;i<GlobalObject.Instance.milkState.Count;i++) {
            GlobalObject.Instance.milkState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.milkState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.milkState[pos] == false) {
                GlobalObject.Instance.milkState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Clears craneState, then turns on GetSecretItemCount distinct slots chosen from a shuffled
    /// index list.
    /// </summary>
    void InitializeCrane ()
    {
        for(int i=0;i<GlobalObject.Instance.craneState.Count;i++) {
            GlobalObject.Instance.craneState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.craneState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.craneState[pos] == false) {
                GlobalObject.Instance.craneState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Clears letterState, then turns on GetSecretItemCount distinct slots chosen from a shuffled
    /// index list.
    /// </summary>
    void InitializeLetter ()
    {
        for(int i=0;i<GlobalObject.Instance.letterState.Count;i++) {
            GlobalObject.Instance.letterState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.letterState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.letterState[pos] == false) {
                GlobalObject.Instance.letterState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Clears flowerState, then turns on GetSecretItemCount distinct slots chosen from a shuffled
    /// index list.
    /// </summary>
    void InitializeFlower ()
    {
        for(int i=0;i<GlobalObject.Instance.flowerState.Count;i++) {
            GlobalObject.Instance.flowerState[i] = false;
        }
        List<int> tmpList = new List<int>();
        for(int i=0;i<GlobalObject.Instance.flowerState.Count;i++) {
            tmpList.Add(i);
        }
        List<int> pickList = new List<int>();
        while(tmpList.Count > 0) {
            int pos = UnityEngine.Random.Range(0, tmpList.Count);
            pickList.Add(tmpList[pos]);
            tmpList.RemoveAt(pos);
        }
        int count = GetSecretItemCount();
        for(int i=0;i<count;i++) {
            int pos = pickList[i];
            if(GlobalObject.Instance.flowerState[pos] == false) {
                GlobalObject.Instance.flowerState[pos] = true;
            } else {
                i--;
            }
        }
    }

    /// <summary>
    /// Rebuilds pictureState as exactly four false entries, whatever its length was before.
    /// </summary>
    void InitializePicture ()
    {
        GlobalObject.Instance.pictureState.Clear();
        for(int i=0;i<4;i++) {
            GlobalObject.Instance.pictureState.Add(false);
        }
    }

    /// <summary>
    /// Rebuilds drawState as exactly seven entries of -1.
    /// </summary>
    void InitializeDrawState ()
    {
        GlobalObject.Instance.drawState.Clear();
        for(int i=0;i<7;i++) {
            GlobalObject.Instance.drawState.Add(-1);
        }
    }

    /// <summary>
    /// Sizes levelCompletion to one false entry per entry in GlobalObject.levels, so the two lists
    /// stay index-aligned.
    /// </summary>
    void InitializeLevelCompletion ()
    {
        GlobalObject.Instance.levelCompletion.Clear();
        for(int i=0;i<GlobalObject.Instance.levels.Count;i++) {
            GlobalObject.Instance.levelCompletion.Add(false);
        }
    }

    /// <summary>
    /// Order matters here: the state lists are rerolled only after the per-run values are reset,
    /// and the listeners are added only after the lists are rebuilt.
    /// </summary>
    void Start ()
    {
        // Resets per-run values on the shared GlobalObject, so a new game started from the menu
        // begins with 3 hp and zero score, time and counters.
        GlobalObject.Instance.StopBGM();
        GlobalObject.Instance.SetBGMVolume(GlobalObject.Instance.bgmVolume);
        GlobalObject.Instance.isTheEnd = false;
        GlobalObject.Instance.tap = 0;
        GlobalObject.Instance.showAdsCount = 0;
        GlobalObject.Instance.rewardCount = 0;
        GlobalObject.Instance.hp = 3;
        GlobalObject.Instance.score = 0;
        GlobalObject.Instance.deadCount = 0;
        GlobalObject.Instance.timeElapsed = 0;
        GlobalObject.Instance.setSceneId(0);
        GlobalObject.Instance.hintCount = 0;
        int bestProgress = PlayerPrefs.GetInt("BestProgress");

        UnityEngine.Debug.Log("bestProgress: " + bestProgress);
        // Slot width is the More button's sizeDelta width times its local scale. Buttons sit at
        // odd multiples of it, so with a width of 100 the four visible buttons land at -300, -100,
        // 100 and 300, two widths apart.
        float width = MoreButton.GetComponent<RectTransform>().sizeDelta.x * MoreButton.GetComponent<RectTransform>().transform.localScale.x;
        // moreButton 0 hides More and places Exit in the last slot. Any other value shows More in
        // the third slot and AboutMe in the fourth, and hides Exit.
        if(GlobalObject.Instance.moreButton == 0) {
            textVersion.text = "v1.1.0";
            TutorialButton.transform.localPosition = new Vector3(-width*3, 0, 0);
            AchievementButton.transform.localPosition = new Vector3(-width*1, 0, 0);
            AboutMeButton.transform.localPosition  = new Vector3(width*1, 0, 0);
            ExitButton.transform.localPosition = new Vector3(width*3, 0, 0);
            MoreButton.gameObject.SetActive(false);
            ShopButton.gameObject.SetActive(false);
            ExitButton.gameObject.SetActive(true);
        } else {
            TutorialButton.transform.localPosition = new Vector3(-width*3, 0, 0);
            AchievementButton.transform.localPosition = new Vector3(-width*1, 0, 0);
            MoreButton.transform.localPosition = new Vector3(width*1, 0, 0);
            AboutMeButton.transform.localPosition  = new Vector3(width*3, 0, 0);
            ExitButton.gameObject.SetActive(false);
            ShopButton.gameObject.SetActive(false);
        }

        Title.text = LanguageManager.Instance.GetTextValue("Home.SecretInStory");
        textDifficulty.text = LanguageManager.Instance.GetTextValue("Difficulty");
        // The tutorial label here and the sprite below both follow tutorialOn, matching what
        // OnTutorialClicked sets when the flag is toggled.
        if(GlobalObject.Instance.tutorialOn == true) {
            Tutorial.text = LanguageManager.Instance.GetTextValue("Home.Tutorial");
        } else {
            Tutorial.text = LanguageManager.Instance.GetTextValue("Home.TutorialOff");
        }
        More.text = LanguageManager.Instance.GetTextValue("Home.More");
        AboutMe.text = LanguageManager.Instance.GetTextValue("Home.AboutMe");
        Like.text = LanguageManager.Instance.GetTextValue("Home.Like");
        Play.text = LanguageManager.Instance.GetTextValue("Home.Play");
        tRemoveAds.text = LanguageManager.Instance.GetTextValue("Home.RemoveAds");
        textExit.text = LanguageManager.Instance.GetTextValue("Home.Exit");
        textAchievement.text = LanguageManager.Instance.GetTextValue("Home.Achievement");

        textLoadLevel.text = LanguageManager.Instance.GetTextValue("Load Level");        
        textLoadLevelOK.text = LanguageManager.Instance.GetTextValue("OK");        
        textLoadLevelNo.text = LanguageManager.Instance.GetTextValue("Cancel");        

        if(GlobalObject.Instance.tutorialOn) {
            TutorialButton.GetComponent<Image>().sprite = tutorialOn;
        } else {
            TutorialButton.GetComponent<Image>().sprite = tutorialOff;
        }
        if(GlobalObject.Instance.musicOn) {
            MusicButton.GetComponent<Image>().sprite = musicOn;
        } else {
            MusicButton.GetComponent<Image>().sprite = musicOff;
        }

        // The best score reads 0 when none has been stored.
        int score = PlayerPrefs.GetInt("Best");
        textBest.text = LanguageManager.Instance.GetTextValue("Home.Best") + " : " + score.ToString();

        // These lists are rerolled on every visit to the menu, so each new run gets fresh random
        // picks.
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

        playAction = delegate() { this.OnPlayClicked(); };
        PlayButton.onClick.AddListener(playAction);    

        tutorialAction = delegate() { this.OnTutorialClicked(); };
        TutorialButton.onClick.AddListener(tutorialAction);
        settingAction = delegate() { this.OnSettingClicked(); };
        SettingButton.onClick.AddListener(settingAction);
        musicAction = delegate() { this.OnMusicClicked(); };
        MusicButton.onClick.AddListener(musicAction);

        moreAction = delegate() {
            this.OnMoreClicked(); 
        };
        MoreButton.onClick.AddListener(moreAction);    
        aboutMeAction = delegate() { 
            this.OnAboutMeClicked(); 
        };
        AboutMeButton.onClick.AddListener(aboutMeAction);    

        exitAction = delegate() { 
            Debug.Log("Application.Quit.");
            this.OnExitClicked();
        };
        ExitButton.onClick.AddListener(exitAction);    

        // The shop and achievement handlers are inline: one shows the shop canvas, the other loads
        // AchievementScene directly.
        shopAction = delegate() { 
            GlobalObject.Instance.ShopCanvas().Show();
        };
        ShopButton.onClick.AddListener(shopAction);    

        achievementAction = delegate() { 
            UnityEngine.SceneManagement.SceneManager.LoadScene("AchievementScene");
        };
        AchievementButton.onClick.AddListener(achievementAction);    

        removeAdsAction = delegate() { 
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            UnityEngine.SceneManagement.SceneManager.LoadScene("RemoveAds");
        };
        RemoveAds.onClick.AddListener(removeAdsAction);    
        // The remove-ads button stays hidden on channel 2, after a purchase, or when the system
        // language is Chinese or Simplified Chinese; it is shown only in the remaining case.
        if(GlobalObject.Instance.GetChannelId() == 2) {
            RemoveAds.gameObject.SetActive(false);
        } else {
            if(PlayerPrefs.GetString("NoAds") == "yes") {
                RemoveAds.gameObject.SetActive(false);
            } else {
                SystemLanguage lan = GlobalObject.Instance.getSystemLangauge();
                if(lan == SystemLanguage.ChineseSimplified  || lan == SystemLanguage.Chinese) {
                    RemoveAds.gameObject.SetActive(false);
                } else {
                    RemoveAds.gameObject.SetActive(true);
                }
            }
        }
        // Moves the button's world x to this object's width times its scale and keeps y and z;
        // Update repeats this every frame.
        RemoveAds.GetComponent<RectTransform>().position = new Vector3(gameObject.GetComponent<RectTransform>().sizeDelta.x*gameObject.GetComponent<RectTransform>().transform.localScale.x, RemoveAds.GetComponent<RectTransform>().position.y, RemoveAds.GetComponent<RectTransform>().position.z);

        // Scales the total difficulty to a star count and truncates it: 0.5 gives (int)2.5 = 2 lit
        // stars.
        int totalDif = (int)(GlobalObject.Instance.ComputeTotalDifficulty()*5);

        // Each star index below totalDif is shown and the rest are hidden; a count at or above
        // starList.Count lights all of them, and zero or below lights none.
        for(int i=0;i<starList.Count;i++) {
            if(i < totalDif) {
                starList[i].SetActive(true);
            } else {
                starList[i].SetActive(false);
            }
        }

        /* 
         * Check Continue progress 
         */
        if(GlobalObject.Instance.IsSaveDataHasTag()){
            LoadPage.SetActive(true);
        } else {
            LoadPage.SetActive(false);
        }
    }

    void Update ()
    {
        // Re-applies the x placement from Start every frame, so the button follows changes to this
        // object's size or scale.
        RemoveAds.GetComponent<RectTransform>().position = new Vector3(gameObject.GetComponent<RectTransform>().sizeDelta.x*gameObject.GetComponent<RectTransform>().transform.localScale.x, RemoveAds.GetComponent<RectTransform>().position.y, RemoveAds.GetComponent<RectTransform>().position.z);
    }

    public void OnPlayClicked ()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Introduction");
        GlobalObject.Instance.PlayEffect("Coin", 0.5f);
    }

    /// <summary>
    /// Flips tutorialOn and keeps the sprite and label in sync. The new value affects the hp bonus
    /// roll in the next Start, not the one already done.
    /// </summary>
    void OnTutorialClicked ()
    {
        GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
        if(GlobalObject.Instance.tutorialOn) {
            GlobalObject.Instance.tutorialOn = false;
            TutorialButton.GetComponent<Image>().sprite = tutorialOff;
            Tutorial.text = LanguageManager.Instance.GetTextValue("Home.TutorialOff");
        } else {
            GlobalObject.Instance.tutorialOn = true;
            TutorialButton.GetComponent<Image>().sprite = tutorialOn;
            Tutorial.text = LanguageManager.Instance.GetTextValue("Home.Tutorial");
        }
    }

    /// <summary>
    /// Changes only the musicOn flag and the sprite; nothing here starts or stops playback.
    /// </summary>
    void OnMusicClicked ()
    {
        GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
        if(GlobalObject.Instance.musicOn) {
            GlobalObject.Instance.musicOn = false;
            MusicButton.GetComponent<Image>().sprite = musicOff;
        } else {
            GlobalObject.Instance.musicOn = true;
            MusicButton.GetComponent<Image>().sprite = musicOn;
        }
    }

    void OnSettingClicked ()
    {
        GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SetVolume");
    }

    void OnAboutMeClicked ()
    {
        GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
        GlobalObject.Instance.AboutMeClicked();
    }

    /// <summary>
    /// Calls the Java method "more" on the current Android activity through
    /// UnityPlayer.currentActivity. This needs the Android player and an activity that defines that
    /// method.
    /// </summary>
    void OnMoreClicked ()
    {
        GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("more", new object[]{});
    }

    /// <summary>
    /// Channel 2 hands the exit to the activity's exitGame method; every other channel calls
    /// Application.Quit.
    /// </summary>
    void OnExitClicked ()
    {
        if(GlobalObject.Instance.GetChannelId() == 2) {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("exitGame", new object[]{});
        } else {
            Application.Quit();
        }
    }

    /// <summary>
    /// Acts only on the iPhone player, opening a store URL; on other platforms it only plays the
    /// sound.
    /// </summary>
    void OnLikeClicked ()
    {
        GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
        }
    }

    /// <summary>
    /// LoadData has to run first, because the music start time and the level ID passed on below
    /// come from the restored values.
    /// </summary>
    public void OnContinueClicked ()
    {
        GlobalObject.Instance.LoadData();
        GlobalObject.Instance.PlayBGM("background", GlobalObject.Instance.timeElapsed, true);
        GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
    }

    /// <summary>
    /// Hides the continue panel and deletes the SaveTag preference key.
    /// </summary>
    public void OnRestartClicked ()
    {
        LoadPage.SetActive(false);
        PlayerPrefs.DeleteKey("SaveTag");
    }

    /// <summary>
    /// Handles a purchase result string. "yes" records NoAds and reloads HomeScene, so Start reruns
    /// with the button hidden and the no-ads bonus ranges. "failed" shows a failure box, and any
    /// other value, null included, shows the cancel box.
    /// </summary>
    public void DidPurchaseFinishFromAndroid(string status)
    {
        if(status == "yes") {
            MessageBox msgBox = GlobalObject.Instance.MessageBox("广告已经去除", "好的", "Cancel", 0);
            msgBox.name = "Purchase Succeed";
            msgBox.Show();
            // Stored before the reload so that Start in the new scene already reads the purchased
            // state.
            PlayerPrefs.SetString("NoAds", "yes");
            SceneManager.LoadScene("HomeScene");
        } else if(status == "failed") {
            MessageBox msgBox = GlobalObject.Instance.MessageBox("购买失败", "好的", "Cancel", 0);
            msgBox.name = "Purchase Failed";
            msgBox.Show();
        } else {
            MessageBox msgBox = GlobalObject.Instance.MessageBox("购买已取消", "好的", "Cancel", 0);
            msgBox.name = "Purchase Cancel";
            msgBox.Show();            
        }
    }
}

/*
 * Checks the home screen, the screens it opens and the Startup splash by building each scene as
 * Host does on every load, invoking handlers directly and stepping frames. Results are read from
 * the active scene name, UI texts and sprites, PlayerPrefs, GlobalObject state and the calls
 * recorded by AndroidActivity. HomeScene is rebuilt on each load, so menu looks up MenuButtons
 * again at each use, and Click reloads home after every button so the next one starts from a fresh
 * menu. Wire fills each screen's empty fields with named objects, and InCulture sets the device
 * language for the Chinese cases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The home screen and the first screens around it.</summary>
public class HomeTests : Host
{
    /// <summary>The menu of the HomeScene loaded last (Host.Home builds it again at each load).</summary>
    static MenuButtons menu { get { return UnityEngine.Object.FindObjectOfType<MenuButtons>(); } }

    // The game reaches these screens from Startup, so the GlobalObject is there before them.
    public HomeTests() { _ = Global; }

    /// <summary>
    /// One frame after the load lets the rebuilt scene's scripts start.
    /// </summary>
    static void Reload(string scene) { Engine.Load(scene); Frames(1); }
    /// <summary>
    /// The frame after the click lets a scene change land; the scene reached is read before
    /// HomeScene is loaded again.
    /// </summary>
    static string Click(Button button) { button.onClick.Invoke(); Frames(1); var scene = ActiveScene; Reload("HomeScene"); return scene; }

    static Sprite Shown(Component button) { return button.GetComponent<Image>().sprite; }
    static int On(List<bool> flags) { return flags.Count(b => b); }

    [Fact]
    public void HomeShowsLabelsBestScoreDifficultyStarsAndRollsANewLayout()
    {
        // Difficulty 0.5 must light the first two of the five stars.
        Global.SetDifficulty(0.5f);
        PlayerPrefs.SetInt("Best", 1234);
        // Values a previous play could leave behind, which Home must reset to 0 taps, 3 lives and
        // normal time.
        Global.tap = 9; Global.hp = 1; Time.timeScale = 0;
        Home();

        Assert.Equal("Best : 1234", menu.textBest.text);
        Assert.Equal("Secret in Story", menu.Title.text);
        Assert.Equal("Tutorial: On", menu.Tutorial.text);
        Assert.Same(menu.tutorialOn, Shown(menu.TutorialButton));
        Assert.Same(menu.musicOn, Shown(menu.MusicButton));
        Assert.Equal(new[] { true, true, false, false, false }, menu.starList.Select(s => s.activeSelf));
        Assert.True(menu.RemoveAds.gameObject.activeSelf);
        Assert.False(menu.LoadPage.activeSelf);
        Assert.Equal(0, Global.tap); Assert.Equal(3, Global.hp); Assert.Equal(1f, Time.timeScale);

        // The four secret ids may come in any order, so they are sorted before comparing.
        Assert.Equal(new[] { 0, 1, 2, 3 }, Global.secretIdList.OrderBy(i => i));
        // With no best progress, 10 to 15 bonuses are rolled, and the first must be on while the
        // tutorial is on.
        Assert.InRange(On(Global.hpBonusState), 10, 15);
        Assert.True(Global.hpBonusState[0]);
        // monologState is read as nine groups of three, and each group must hold exactly one 0;
        // for g = 1 that is entries 3 to 5.
        Assert.All(Enumerable.Range(0, 9), g => Assert.Equal(1, Global.monologState.Skip(3 * g).Take(3).Count(m => m == 0)));
        Assert.Equal(3, On(Global.coinState));
        Assert.Equal(new[] { true }, Global.ballonState);
        Assert.Equal(0, On(Global.pictureState) + On(Global.levelCompletion));
    }

    [Fact]
    public void EachHomeButtonLeadsToItsSceneCallOrSwitch()
    {
        Home();
        // Each Click returns the scene its button opened and reloads home.
        Assert.Equal("Introduction", Click(menu.PlayButton));
        Assert.Equal("SetVolume", Click(menu.SettingButton));
        Assert.Equal("AchievementScene", Click(menu.AchievementButton));
        Assert.Equal("RemoveAds", Click(menu.RemoveAds));

        // These two only call the Android side, whose calls are recorded as strings.
        menu.AboutMeButton.onClick.Invoke();
        menu.MoreButton.onClick.Invoke();
        Assert.Contains("aboutMe()", AndroidActivity.calls);
        Assert.Contains("more()", AndroidActivity.calls);

        // The tutorial and music buttons switch in place: the flag, label and sprite change
        // without a scene load.
        menu.TutorialButton.onClick.Invoke();
        Assert.False(Global.tutorialOn);
        Assert.Equal("Tutorial: Off", menu.Tutorial.text);
        Assert.Same(menu.tutorialOff, Shown(menu.TutorialButton));
        menu.MusicButton.onClick.Invoke();
        Assert.False(Global.musicOn);
        Assert.Same(menu.musicOff, Shown(menu.MusicButton));

        AndroidActivity.channelId = 2;
        menu.ExitButton.onClick.Invoke();
        Assert.Contains("exitGame()", AndroidActivity.calls);
    }

    [Fact]
    public void PurchaseResultIsToldAndAPaidOneRemovesAdsFromANewHome()
    {
        Home();
        // Failed and cancelled purchases each open a MessageBox with its own text; home is
        // reloaded between them, so the second lookup finds the box of the second call.
        menu.DidPurchaseFinishFromAndroid("failed");
        Assert.Equal("购买失败", UnityEngine.Object.FindObjectOfType<MessageBox>().textMessage.text);
        Reload("HomeScene");
        menu.DidPurchaseFinishFromAndroid("no");
        Assert.Equal("购买已取消", UnityEngine.Object.FindObjectOfType<MessageBox>().textMessage.text);

        // A paid result stores NoAds = yes and, two frames later, leaves a HomeScene whose
        // RemoveAds button is hidden.
        menu.DidPurchaseFinishFromAndroid("yes");
        Frames(2);
        Assert.Equal("yes", PlayerPrefs.GetString("NoAds"));
        Assert.Equal("HomeScene", ActiveScene);
        Assert.False(menu.RemoveAds.gameObject.activeSelf);
    }

    [Fact]
    public void ASavedRunIsOfferedThenContinuedOrDiscarded()
    {
        Global.currentLevelID = 7; Global.hp = 1;
        Global.SaveData("SaveTag");
        Home();
        Assert.True(menu.LoadPage.activeSelf);
        Assert.Equal("Continue where you left off?", menu.textLoadLevel.text);

        // Continue loads Kitchen for that save and restores level 7 and one life.
        menu.OnContinueClicked();
        Frames(1);
        Assert.Equal("Kitchen", ActiveScene);
        Assert.Equal(7, Global.currentLevelID);
        Assert.Equal(1, Global.hp);

        Reload("HomeScene");
        Assert.True(menu.LoadPage.activeSelf);
        // Restart hides the offer, and the next home no longer shows it.
        menu.OnRestartClicked();
        Assert.False(menu.LoadPage.activeSelf);
        Reload("HomeScene");
        Assert.False(menu.LoadPage.activeSelf);
    }

    [Theory]
    [InlineData(0, "no", 7, 7)]
    [InlineData(2, "yes", 7, 14)]
    public void AtFullBestProgressHomeRollsTheBonusCountOfProgress(int channel, string noAds, int min, int max)
    {
        // Channel 0 without no-ads must roll exactly 7 bonuses, and channel 2 with no-ads 7 to 14.
        // The tutorial is off, so the first bonus is not forced on.
        AndroidActivity.channelId = channel;
        PlayerPrefs.SetString("NoAds", noAds);
        PlayerPrefs.SetInt("BestProgress", 100);
        Global.tutorialOn = false;
        Home();
        Assert.InRange(On(Global.hpBonusState), min, max);
    }

    [Fact]
    public void TheFirstBonusIsForcedOnOnlyWithTheTutorialOn()
    {
        PlayerPrefs.SetInt("BestProgress", 100);
        Global.tutorialOn = false;
        Home();
        var first = new List<bool>();
        // Twenty layouts rolled with the tutorial off must leave the first bonus off at least
        // once.
        for (int i = 0; i < 20; i++) { first.Add(Global.hpBonusState[0]); Reload("HomeScene"); }
        Assert.Contains(false, first);

        Global.tutorialOn = true;
        Reload("HomeScene");
        Assert.True(Global.hpBonusState[0]);
    }

    [Fact]
    public void SecretItemsOfEachKindAreThreeThenTwoAboveHalfProgressThenOneOrTwoAtFull()
    {
        // Reads the state lists from Global at each call, so it sees the layout of the latest
        // load.
        Func<IEnumerable<int>> counts = () => new[] { Global.coinState, Global.watchState, Global.umbrellaState, Global.markerState,
            Global.milkState, Global.craneState, Global.letterState, Global.flowerState }.Select(On).ToList();
        Home();
        // Each of the eight kinds holds three items at no progress and two at 60.
        Assert.All(counts(), c => Assert.Equal(3, c));
        PlayerPrefs.SetInt("BestProgress", 60);
        Reload("HomeScene");
        Assert.All(counts(), c => Assert.Equal(2, c));

        PlayerPrefs.SetInt("BestProgress", 100);
        var full = new List<int>();
        // At full progress four layouts are sampled: each kind must hold one or two items, and a 1
        // must occur among the 32 counts.
        for (int i = 0; i < 4; i++) { Reload("HomeScene"); full.AddRange(counts()); }
        Assert.All(full, c => Assert.InRange(c, 1, 2));
        Assert.Contains(1, full);
    }

    [Fact]
    public void IntroductionClearsFirstLaunchPlaysItsMusicAndSkipsToTheTutorialOrTheFirstLevel()
    {
        Introduction intro = null;
        // A reload reruns this build, so intro names the current Introduction.
        Scene("Introduction", () => intro = Wire(Obj("Introduction", typeof(AudioSource), typeof(Introduction)).GetComponent<Introduction>()));
        Frames(1);
        // After one frame, first launch is cleared and the Beginning music is named in
        // GlobalObject's private curBGMName.
        Assert.Equal("no", PlayerPrefs.GetString("FirstLaunch"));
        Assert.Equal("Skip", intro.tSkip.text);
        Assert.True(intro.btnSkip.activeSelf);
        Assert.Equal("Beginning", Get<string>(Global, "curBGMName"));

        intro.OnClickedSkip();
        Frames(1);
        Assert.Equal("Tutorial", ActiveScene);

        Global.tutorialOn = false;
        Reload("Introduction");
        intro.OnClickedSkip();
        Frames(1);
        // With the tutorial off, Skip goes straight to the first level: SceneGetUp0 at level id 2,
        // with a save written under SaveTag.
        Assert.Equal("SceneGetUp0", ActiveScene);
        Assert.Equal(2, Global.currentLevelID);
        Assert.True(PlayerPrefs.HasKey("SaveTag"));
    }

    [Fact]
    public void TutorialShowsItsTextsOneByOneThenTheFirstLevel()
    {
        TextMesh text = null;
        // Tutorial gets only its _centerText, a TextMesh whose text is sampled each frame.
        Scene("Tutorial", () => Set(Add<Tutorial>(), "_centerText", (text = Obj("CenterText", typeof(TextMesh)).GetComponent<TextMesh>()).gameObject));
        var shown = new List<string>();
        // Frames run until the scene changes or 60 seconds of game time pass; a text is recorded
        // only when it differs from the last one.
        for (Frames(1); ActiveScene == "Tutorial" && Time.time < 60; Frames(1))
            if (shown.LastOrDefault() != text.text) shown.Add(text.text);

        Assert.Equal(new[] { "Help her through her day", "Tap what each scene needs", "Every tap costs points so tap with care",
            "Look for secrets hidden along the way" }, shown);
        // The four texts take 22 to 23 seconds of game time before the first level opens.
        Assert.InRange(Time.time, 22f, 23f);
        Assert.Equal("SceneGetUp0", ActiveScene);
        Assert.Equal(2, Global.currentLevelID);
    }

    [Fact]
    public void SettingsSlidersSetTheMusicVolumeWithAPreviewAndTheSwitchTurnsMusicOff()
    {
        ControlSound sound = null;
        Scene("SetVolume", () =>
        {
            // Wire fills the sliders, labels and sources. The button gets an Image for its sprite
            // and the preview source gets a clip, and the listeners link each slider to its
            // handler.
            sound = Wire(Add<ControlSound>());
            sound.btn.AddComponent<Image>();
            sound.asound.clip = new AudioClip();
            sound.bgsoundslider.onValueChanged.AddListener(v => sound.ConPreSound());
            sound.effectsoundslider.onValueChanged.AddListener(v => sound.ConEffectSound());
        });
        Frames(1);
        // Start seeds the music label at 50% and the effect slider at 0.5, with the music-on
        // sprite.
        Assert.Equal("50%", sound.bgsoundtxt.text);
        Assert.Equal(0.5f, sound.effectsoundslider.value);
        Assert.Same(sound.onmusic, Shown(sound.btn.transform));

        Seconds(2.1f); // Start's own seeding of the sliders counts as a change
        // Moving the music slider sets the label and the BGM source's volume at once and plays the
        // preview, which must have stopped 2.1 seconds later.
        sound.bgsoundslider.value = 0.8f;
        Assert.Equal("80%", sound.bgsoundtxt.text);
        Assert.Equal(0.8f, Get<AudioSource>(Global, "audioBGM").volume);
        Assert.True(sound.asound.isPlaying);
        Seconds(2.1f);
        Assert.False(sound.asound.isPlaying);
        sound.effectsoundslider.value = 0.3f;
        Assert.Equal("30%", sound.effectsoundtxt.text);
        Assert.Equal(0.3f, Global.bgmVolume);

        // The switch turns music off and shows the off sprite; Back returns home.
        sound.MusicClick();
        Assert.False(Global.musicOn);
        Assert.Same(sound.offmusic, Shown(sound.btn.transform));
        sound.OnBackClicked();
        Frames(1);
        Assert.Equal("HomeScene", ActiveScene);
    }

    [Fact]
    public void AboutShowsItsTextsCallsAboutAndLeadsHomeOrToRemoveAds()
    {
        AboutMe about = null;
        Scene("AboutMe", () => about = Wire(Add<AboutMe>()));
        Frames(1);
        Assert.StartsWith("Amu, independant game developer", about.text.text);
        Assert.Equal(new[] { "Back", "Support Developer", "Follow Me" }, new[] { about.tBack.text, about.tRemoveAds.text, about.tFollow.text });
        Assert.True(about.btnFollowMe.activeSelf);

        // aboutMe() reaches the Android side. Remove ads opens RemoveAds and records AboutMe as
        // the scene to return to.
        about.OnAboutMeClicked();
        Assert.Contains("aboutMe()", AndroidActivity.calls);
        about.OnRemoveAds();
        Frames(1);
        Assert.Equal("RemoveAds", ActiveScene);
        Assert.Equal("AboutMe", RemoveAds.previousSceneName);
        Reload("AboutMe");
        about.OnBackClicked();
        Frames(1);
        Assert.Equal("HomeScene", ActiveScene);
    }

    [Fact]
    public void AboutIsInChineseOnAChineseDeviceAndHidesFollowOffChannelZero()
    {
        AndroidActivity.channelId = 1;
        AboutMe about = null;
        // The scene is loaded and started inside InCulture, so its texts are chosen under zh-CN;
        // the culture is restored afterwards.
        InCulture("zh-CN", () => { Scene("AboutMe", () => about = Wire(Add<AboutMe>())); Frames(1); });
        Assert.StartsWith("阿木", about.text.text);
        Assert.Equal(new[] { "返回", "支持阿木", "关注阿木" }, new[] { about.tBack.text, about.tRemoveAds.text, about.tFollow.text });
        // On channel 1 the Follow button is hidden.
        Assert.False(about.btnFollowMe.activeSelf);
    }

    [Fact]
    public void AchievementsListEachOnesProgressClearThemAndGoHome()
    {
        // The records live on the GlobalObject; the balloon achievement is set to 40 before the
        // screen is built.
        var records = Global.GetComponent<AchievementManager>();
        records.SetAchievement(AchievementType.ACH_BALLOON, 40);
        Achievement screen = null;
        Scene("AchievementScene", () =>
        {
            // A row prefab with its Text child, kept inactive; the screen must produce one row per
            // achievement from it.
            var row = Obj("prefabItem", typeof(RectTransform), typeof(AchievementItem));
            var label = Obj("Text", typeof(RectTransform), typeof(Text));
            label.transform.SetParent(row.transform, false);
            row.GetComponent<AchievementItem>().txtAchievement = label.GetComponent<Text>();
            row.SetActive(false);
            screen = Add<Achievement>();
            screen.content = Obj("Content", typeof(RectTransform));
            screen.prefabItem = row;
        });
        Frames(1);
        int count = records.GetCount(), balloon = (int)AchievementType.ACH_BALLOON;
        var content = screen.content.GetComponent<RectTransform>();
        Assert.Equal(count, content.childCount);
        // The content is 100 high per row, and the row at index i sits at y = -100 * i; the
        // balloon row is found at the index of its enum value.
        Assert.Equal(100f * count, content.sizeDelta.y);
        var item = content.GetChild(balloon);
        Assert.Equal(-100f * balloon, item.localPosition.y);
        var text = item.GetComponent<AchievementItem>().txtAchievement;
        // Rows read name : percent, here the 40 set above.
        Assert.Equal("ACH_BALLOON : 40%", text.text);

        // Clear zeroes both the row text and the stored value; Home then returns to HomeScene.
        screen.OnClearClicked();
        Assert.Equal("ACH_BALLOON : 0%", text.text);
        Assert.Equal(0, PlayerPrefs.GetInt("ACH_BALLOON"));
        screen.OnHomeClicked();
        Frames(1);
        Assert.Equal("HomeScene", ActiveScene);
    }
}

/// <summary>The Startup splash: the GlobalObject (made by the splash) takes the device language, so each case sets it first.</summary>
public class SplashTests : Host
{

    [Theory]
    [InlineData(0, "en-US", ",Logo_en")]
    [InlineData(0, "zh-CN", ",Logo_cn,Warning")]
    [InlineData(1, "en-US", ",Logo_cn,Warning")]
    public void AfterThePolicyTheSplashShowsTheLogosOfChannelAndLanguageThenHome(int channel, string culture, string logos)
    {
        // The channel is set before the load, and the culture wraps the load so the GlobalObject
        // made by the splash takes that language.
        AndroidActivity.channelId = channel;
        var shown = new List<string>();
        InCulture(culture, () =>
        {
            GameStartup startup = null;
            Scene("Startup", () => startup = Wire(Add<GameStartup>()));
            // All logos start hidden, so the first sample is the empty string; Warning_calrobex is
            // hidden but not tracked.
            foreach (var logo in new[] { startup.Logo_cn, startup.Logo_en, startup.Warning, startup.Warning_calrobex }) logo.SetActive(false);
            // Samples every frame while the splash stays, up to 10 seconds of game time.
            for (Frames(1); ActiveScene == "Startup" && Time.time < 10; Frames(1))
            {
                // Active logos are joined by +, so two at once would read Logo_cn+Warning.
                var now = string.Join("+", new[] { startup.Logo_cn, startup.Logo_en, startup.Warning }.Where(g => g.activeSelf).Select(g => g.name));
                if (shown.Count == 0 || shown.Last() != now) shown.Add(now);
            }
        });
        // A quit request, the policy call and an interstitial ad call with 1 are all expected, and
        // the splash must still end on HomeScene at level id 0.
        Assert.True(Application.isQuitRequested);
        Assert.Contains("showPolicy()", AndroidActivity.calls);
        // Only changes were kept, so ",Logo_cn,Warning" splits into the expected sequence: empty,
        // Logo_cn, then Warning.
        Assert.Equal(logos.Split(','), shown);
        Assert.Contains("ShowInterstialAd(1)", AndroidActivity.calls);
        Assert.Equal("HomeScene", ActiveScene);
        Assert.Equal(0, Global.currentLevelID);
    }
}

/*
 * Checks the shop, the remove-ads screen, interstitial ads and the shell's answers, building each
 * scene's objects as its scene file holds them and then driving the scene. Each test works either
 * by invoking a button's event or by sending a shell message through Global. It then reads back
 * three things: the calls recorded on AndroidActivity, the values stored in PlayerPrefs, and the
 * text of the last message box. ShopHost holds the helpers all four test classes share, so every
 * scene is built, clicked and read back the same way.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scenes of the shop, ads and shell tests, built as their scene files hold them.</summary>
public abstract class ShopHost : Host
{
    protected static GameOverScene GameOver()
    {
        var over = Obj("GameOver", typeof(RectTransform), typeof(Animator)).AddComponent<GameOverScene>();
        over.btnHint = Obj("btnHint", typeof(RectTransform), typeof(Image), typeof(Button));
        return Wire(over);
    }

    /// <summary>The game-over screen's shop button event (btnShop itself is hidden by the screen's Start).</summary>
    protected static Shop OpenShop()
    {
        GameOverScene over = null;
        // One frame lets the screen's Start run before the shop event is raised.
        Scene("GameOver", () => over = GameOver());
        Frames(1);
        over.OnShopClicked();
        return Shop.self;
    }

    protected static void Click(Button b) { b.onClick.Invoke(); }
    protected static void Click(Component root, string path) { Click(root.transform.Find(path).GetComponent<Button>()); }
    /// <summary>What the shell is told to do, as Android's UnitySendMessage delivers it.</summary>
    protected static void Shell(string method, string text) { Global.SendMessage(method, text); }
    /// <summary>
    /// Keeps only the interstitial requests, in the order the shell got them.
    /// </summary>
    protected static string[] Ads() { return AndroidActivity.calls.Where(c => c.StartsWith("ShowInterstialAd")).ToArray(); }
    /// <summary>
    /// Reads the text of the last message box found.
    /// </summary>
    protected static string Box() { return Object.FindObjectsOfType<MessageBox>().Last().textMessage.text; }
    protected static string Text(string key) { return LanguageManager.Instance.GetTextValue(key); }
}

public class ShopTests : ShopHost
{
    [Fact]
    public void ShopOpenedFromGameOverAnswersABuyUnpaidAndCloses()
    {
        var shop = OpenShop();
        Assert.True(shop.gameObject.activeSelf);
        Assert.Equal("币: 0", shop.tKey.text);

        Click(shop, "btnPrice1");
        Assert.True(shop.wait.activeSelf);
        // Buying price 1 shows the wait panel and asks the shell to pay(1).
        Assert.Contains("pay(1)", AndroidActivity.calls);

        Frames(1);
        // The key must exist, so the equality below never compares two missing texts.
        Assert.NotNull(Text(AndroidActivity.NotPaid));
        Assert.Equal(Text(AndroidActivity.NotPaid), Box());
        // Unity's overloaded == is true for a destroyed object, while a plain null check would
        // still see the C# reference.
        Assert.True(shop == null);
        Assert.Null(Shop.self);
        Assert.Equal(0, PlayerPrefs.GetInt("Key"));
    }

    [Fact]
    public void PaidStatusesFromTheShellGrantCoinsAndAllHints()
    {
        var shop = OpenShop();

        // Status 1 grants 6 coins and one reward, and leaves AllHint at "no".
        Shell("OnPricePaid", "1");
        Assert.Equal(6, PlayerPrefs.GetInt("Key"));
        Assert.Equal(1, Global.rewardCount);
        Assert.Equal("no", PlayerPrefs.GetString("AllHint"));
        Assert.Equal("已成功获得6个币!", Box());
        Assert.Equal("币: 6", shop.tKey.text);

        // Status 3 adds 60 coins (6 becomes 66) and unlocks all hints.
        Shell("OnPricePaid", "3");
        Assert.Equal(66, PlayerPrefs.GetInt("Key"));
        Assert.Equal("yes", PlayerPrefs.GetString("AllHint"));
        Assert.Equal("已成功解锁所有提示并获得60个币", Box());
        Assert.Equal("币: 66", shop.tKey.text);

        // AllHint is reset, so status 2 shows that it sets the flag again while adding no coins.
        PlayerPrefs.SetString("AllHint", "no");
        Shell("OnPricePaid", "2");
        Assert.Equal("yes", PlayerPrefs.GetString("AllHint"));
        Assert.Equal(66, PlayerPrefs.GetInt("Key"));
        Assert.Equal("已成功解锁所有提示", Box());
        Frames(1);
        // After the paid statuses the shop stays open.
        Assert.True(shop.gameObject.activeSelf);
    }

    [Fact]
    public void FreeCoinVideoAnswersThenCloseAndNoVideoOfferOnceAdsAreRemoved()
    {
        var shop = OpenShop();
        // Price 4 is the free-coin video offer.
        Assert.True(shop.btnPrice4.activeSelf);

        Click(shop, "btnPrice4");
        Assert.Contains("AskForShowKeyVideo()", AndroidActivity.calls);
        // The failure box appears right after the ask, before any close answer.
        Assert.Equal("视频打开失败，请稍后再试", Box());

        // "AddKey" adds one coin and counts a reward; "DontAddKey" only shows the failure box.
        Shell("OnRewardBasedVideoAdDidClose", "AddKey");
        Assert.Equal(1, PlayerPrefs.GetInt("Key"));
        Assert.Equal(1, Global.rewardCount);
        Assert.Equal("币: 1", shop.tKey.text);

        Shell("OnRewardBasedVideoAdDidClose", "DontAddKey");
        Assert.Equal("奖励失败，稍后再试", Box());
        Assert.Equal(1, PlayerPrefs.GetInt("Key"));

        // Closing clears self at once; the object itself is gone by the next frame.
        Click(shop, "btnClose");
        Assert.Null(Shop.self);
        Frames(1);
        Assert.True(shop == null);

        PlayerPrefs.SetString("NoAds", "yes");
        // Reopened with NoAds "yes", the shop hides the video offer.
        GameOverScene.self.OnShopClicked();
        Assert.False(Shop.self.btnPrice4.activeSelf);
    }
}

public class RemoveAdsTests : ShopHost
{
    static RemoveAds Open()
    {
        RemoveAds screen = null;
        Scene("RemoveAds", () => screen = Wire(Add<RemoveAds>()));
        Frames(1);
        return screen;
    }

    [Fact]
    public void BuyAndRestoreAnsweredUnpaidStayThenCancelGoesHome()
    {
        // With no previous scene, cancel leads home.
        RemoveAds.previousSceneName = "";
        var screen = Open();
        Assert.Equal(Text("IAP.RemoveAds"), screen.tRemoveAds.text);
        // The price shows $0.0 and buy stays hidden, while the screen has asked initPay(0).
        Assert.Equal("$0.0", screen.tPrice.text);
        Assert.False(screen.buy.gameObject.activeSelf);
        Assert.Contains("initPay(0)", AndroidActivity.calls);

        // Remove asks purchase() and resume asks restore(); with no answer after two frames, NoAds
        // stays "no" and the screen stays.
        Click(screen.removeAds);
        Click(screen.resume);
        Frames(2);
        Assert.Equal(new[] { "purchase()", "restore()" }, AndroidActivity.calls.Where(c => c == "purchase()" || c == "restore()"));
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        Assert.Equal("RemoveAds", ActiveScene);

        // Cancel asks exitPay() and loads HomeScene.
        Click(screen.cancel);
        Frames(1);
        Assert.Equal("HomeScene", ActiveScene);
        Assert.Contains("exitPay()", AndroidActivity.calls);
    }

    [Fact]
    public void PaidAnswerStoresNoAdsAndReturnsToTheScreenItCameFrom()
    {
        var screen = Open();
        // Set after opening; the paid answer returns to that scene and clears it.
        RemoveAds.previousSceneName = "AboutMe";
        Shell("OnRemoveAdsFinished", "yes");
        Assert.Equal("yes", PlayerPrefs.GetString("NoAds"));
        Frames(1);
        Assert.Equal("AboutMe", ActiveScene);
        Assert.Equal("", RemoveAds.previousSceneName);
    }
}

public class AdTests : ShopHost
{
    [Fact]
    public void InterstitialsAreAskedOfTheShellOnlyWhileNoAdsIsNo()
    {
        Scene("GameOver", () => GameOver());
        Frames(1);
        Global.SendMessage("OnApplicationFocus", true);
        GameButtons hud = null;
        Scene("Kitchen", () => hud = Hud());
        Frames(1);
        Click(hud.PauseButton);
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        // The requests are, in order, 3 from the game-over screen, 2 from the focus message and 4
        // from the pause.
        Assert.Equal(new[] { "ShowInterstialAd(3)", "ShowInterstialAd(2)", "ShowInterstialAd(4)" }, Ads());

        PlayerPrefs.SetString("NoAds", "yes");
        // The calls are cleared, so the empty check covers only what follows.
        AndroidActivity.calls.Clear();
        Click(hud.ResumeButton);
        Click(hud.PauseButton);
        Global.SendMessage("OnApplicationFocus", true);
        Engine.Load("GameOver");
        Frames(1);
        // The game-over screen did start, yet with NoAds "yes" it asked for no ad.
        Assert.NotNull(GameOverScene.self);
        Assert.Empty(Ads());
    }
}

public class ShellAnswerTests : ShopHost
{
    [Fact]
    public void PolicyClosedContinuesTheStartToTheHomeScreen()
    {
        GameStartup startup = null;
        // The logo is hidden at build, so the startup turning it on can be seen.
        Scene("Startup", () => (startup = Wire(Add<GameStartup>())).Logo_en.SetActive(false));
        Frames(1);
        Assert.Contains("showPolicy()", AndroidActivity.calls);
        Assert.DoesNotContain("initializeSDK()", AndroidActivity.calls);

        // One more frame brings initializeSDK and the English logo.
        Frames(1);
        Assert.Contains("initializeSDK()", AndroidActivity.calls);
        Assert.True(startup.Logo_en.activeSelf);
        // After 2.1 seconds there is a single ad request of kind 1, and the home screen is loaded.
        Seconds(2.1f);
        Assert.Equal(new[] { "ShowInterstialAd(1)" }, Ads());
        Assert.Equal("HomeScene", ActiveScene);
    }

    [Fact]
    public void AakWindowPausesAndResumesTheLevel()
    {
        GameButtons hud = null;
        Scene("Kitchen", () => hud = Hud());
        Frames(1);

        // The shown window pauses the game at time scale 0 with the resume button up.
        Shell("OnAAKCallBack", "CALLBACK_CODE_AAK_WINDOW_SHOWN");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Global.isPaused);
        Assert.True(hud.ResumeButton.gameObject.activeSelf);

        // An unrelated code leaves the pause as it is.
        Shell("OnAAKCallBack", "CALLBACK_CODE_OTHER");
        Assert.True(Global.isPaused);

        // Dismissing the window restores time scale 1 and brings back the pause button.
        Shell("OnAAKCallBack", "CALLBACK_CODE_AAK_WINDOW_DISMISS");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Global.isPaused);
        Assert.True(hud.PauseButton.gameObject.activeSelf);
    }

    [Fact]
    public void LocalStringMessageAndJsonReady()
    {
        // A known key passes its localized text to the shell; an unknown one passes the fallback.
        Shell("OnShowMessageBoxWithLoacalString", "IAP.Info");
        Shell("OnShowMessageBoxWithLoacalString", "No.Such.Key");
        Assert.Equal(new[] { "doShowLocalString(" + Text("IAP.Info") + ")", "doShowLocalString(Oops! Something Wrong:()" },
            AndroidActivity.calls.Where(c => c.StartsWith("doShowLocalString")));

        // The JSON is stored verbatim under "More Json".
        Shell("OnJsonReady", "{\"more\":[]}");
        Assert.Equal("{\"more\":[]}", PlayerPrefs.GetString("More Json"));
    }

    [Fact]
    public void HomeScreenLaysOutTheMoreButtonAndTakesThePurchaseResult()
    {
        Global.OnSetMoreButton(1); // an int: the shell's answer, made by the test
        int builds = 0;
        MenuButtons menu = null;
        // Counts HomeScene loads; the successful purchase reloads it, making 2.
        OnScene("HomeScene", () => builds++);
        Scene("HomeScene", () => menu = Wire(Obj("Menu", typeof(RectTransform)).AddComponent<MenuButtons>()));
        Frames(1);
        Assert.True(menu.MoreButton.gameObject.activeSelf);
        // The more button is up, exit is hidden, and remove-ads is shown while NoAds is "no".
        Assert.False(menu.ExitButton.gameObject.activeSelf);
        Assert.True(menu.RemoveAds.gameObject.activeSelf);

        menu.SendMessage("DidPurchaseFinishFromAndroid", "failed");
        Assert.Equal("购买失败", Box());
        menu.SendMessage("DidPurchaseFinishFromAndroid", "no");
        Assert.Equal("购买已取消", Box());
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));

        // Success stores NoAds "yes"; two frames later the home screen, rebuilt, hides remove-ads.
        menu.SendMessage("DidPurchaseFinishFromAndroid", "yes");
        Assert.Equal("广告已经去除", Box());
        Assert.Equal("yes", PlayerPrefs.GetString("NoAds"));
        Frames(2);
        Assert.Equal(2, builds);
        Assert.False(menu.RemoveAds.gameObject.activeSelf);
    }

    [Fact]
    public void MainCameraTakesThePurchaseAndQueryAnswers()
    {
        Scene("Kitchen", () => UnityEngine.Camera.main.gameObject.AddComponent<MainCamera>());
        Frames(1);
        var cam = GameObject.Find("Main Camera");

        cam.SendMessage("TaptapQueryInAdvance", "yes");
        Assert.Equal("yes", PlayerPrefs.GetString("TaptapQueryInAdvance"));
        // An answer other than "yes", here "later", stores "no".
        cam.SendMessage("TaptapQueryInAdvance", "later");
        Assert.Equal("no", PlayerPrefs.GetString("TaptapQueryInAdvance"));

        // An unpaid answer keeps the scene; a paid one stores "yes" and loads HomeScene a frame
        // later.
        cam.SendMessage("DidPurchaseFinish", "no");
        Frames(1);
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        Assert.Equal("Kitchen", ActiveScene);

        cam.SendMessage("DidPurchaseFinish", "yes");
        Frames(1);
        Assert.Equal("yes", PlayerPrefs.GetString("NoAds"));
        Assert.Equal("HomeScene", ActiveScene);
    }
}

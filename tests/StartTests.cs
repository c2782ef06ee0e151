/*
 * Checks what the Startup scene and the achievement records leave behind, working only through
 * objects, PlayerPrefs and engine state. The startup test sets a culture, builds the scene around
 * one wired GameStartup and steps the engine once. It then checks the GlobalObject that appears,
 * its audio sources and the stored prefs, and that a quit was requested after an Android policy
 * call. The achievement test writes progress, destroys the global object so records must be read
 * back from PlayerPrefs, and then resets them.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : Host
{
    [Theory]
    [InlineData("en-US")]
    [InlineData("fa-IR")] // reads "May 1, 2023" in its own calendar unless the date is parsed invariantly
    [InlineData("ar-SA")] // cannot parse it at all
    public void StartupSceneMakesTheGlobalObjectThenTheExpiryCheckQuits(string culture)
    {
        // The culture is set before the scene is built, so whatever startup parses runs under it;
        // all three cases must end the same way.
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        Scene("Startup", () => Wire(Add<GameStartup>()));
        // A single step is enough: every assertion below reads state left by that one frame.
        Engine.Step();

        var global = GameObject.Find("GlobalObject").GetComponent<GlobalObject>();
        Assert.Equal(80, global.levels.Count);
        Assert.Equal(76, global.totalLevels);
        Assert.NotNull(global.GetComponent<AchievementManager>());
        Assert.NotNull(Get<AudioSource>(global, "audioBGM"));
        Assert.NotNull(Get<AudioSource>(global, "effectAudioSource"));
        Assert.Equal("0.0.0", PlayerPrefs.GetString("Version"));
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        Assert.True(Application.isQuitRequested);
        Assert.Contains("showPolicy()", AndroidActivity.calls);
    }
}

public class AchievementTests : Host
{
    [Fact]
    public void RecordsAreResetSetAndLoadedBackFromPlayerPrefs()
    {
        var manager = Global.GetComponent<AchievementManager>();
        Assert.True(PlayerPrefs.HasKey("ACH_INGOING"));
        // One record per AchievementType value, so the count matches the enum's length.
        Assert.Equal(System.Enum.GetValues(typeof(AchievementType)).Length, manager.GetCount());

        manager.SetAchievement(AchievementType.ACH_BALLOON, 100);
        manager.SetAchievement(AchievementType.ACH_THESTORYENDING, 40);
        // A lower value after a higher one leaves the higher one stored: 40 then 20 keeps 40.
        manager.SetAchievement(AchievementType.ACH_THESTORYENDING, 20);
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_BALLOON"));
        Assert.Equal(40, PlayerPrefs.GetInt("ACH_THESTORYENDING"));

        // After the destroy, the manager reached through Global has to get its progress from
        // PlayerPrefs, since the old object is gone.
        Object.DestroyImmediate(Global.gameObject);
        var reloaded = Global.GetComponent<AchievementManager>();
        var balloon = Enumerable.Range(0, reloaded.GetCount()).Select(reloaded.GetAchievement).First(a => a.type == AchievementType.ACH_BALLOON);
        Assert.Equal(100, balloon.progress);

        reloaded.ResetAchievements();
        Assert.Equal(0, PlayerPrefs.GetInt("ACH_BALLOON"));
        // balloon was fetched before the reset, so its reading 0 shows the reset clears the loaded
        // records themselves, not only the prefs.
        Assert.Equal(0, balloon.progress);
    }
}

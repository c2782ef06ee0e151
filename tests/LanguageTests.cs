// The game's texts follow the device language.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : Host
{
    /// <summary>
    /// Each row sets the shell's channel and the device culture, then checks the chosen language
    /// code, one hint, the home title, and that every hint and home label is filled. Channels 1 and
    /// 2 expect Chinese whatever the culture; en-US and ja-JP map to the bare codes "en" and "ja",
    /// while the Chinese cultures keep their region.
    /// </summary>
    [Theory]
    [InlineData(0, "en-US", "en", "Turn off the alarm clock,Turn on the lamp", "Secret in Story")]
    [InlineData(0, "zh-CN", "zh-CN", "关掉闹钟,打开台灯", "故事里的秘密")]
    [InlineData(0, "zh-TW", "zh-TW", "關掉鬧鐘,打開檯燈", "故事裡的秘密")]
    [InlineData(0, "ja-JP", "ja", "目覚まし時計を止めよう,ランプをつけよう", "物語の中の秘密")]
    [InlineData(1, "en-US", "zh-CN", "关掉闹钟,打开台灯", "故事里的秘密")]
    [InlineData(2, "ja-JP", "zh-CN", "关掉闹钟,打开台灯", "故事里的秘密")]
    public void TheGameStartsInTheDeviceLanguageOrInChineseOnChannelsOneAndTwo(int channel, string culture, string code, string hint, string title)
    {
        // The channel is set before the home screen is built inside the culture, so the language
        // choice sees both.
        AndroidActivity.channelId = channel;
        MenuButtons menu = null;
        InCulture(culture, () => menu = Home());

        Assert.Equal(code, Global.getCurrentLanguage());
        // Column 1 of a level row is its hint; its steps are comma-separated, as the split further
        // down relies on.
        Assert.Equal(hint, Global.levels[2][1]);
        Assert.Equal(title, menu.Title.text);
        // Every hint of the level table and every home label has its text in this language.
        var hints = Global.levels.Select(l => (string)l[1]).Where(h => h != null).ToList();
        // Rows with a null hint are skipped; the count of 29 pins the table's size, so a lost row
        // shows up here.
        Assert.Equal(29, hints.Count);
        // No empty piece after splitting on commas catches a doubled or trailing comma in a
        // translated hint.
        Assert.DoesNotContain("", hints.SelectMany(h => h.Split(',')));
        Assert.All(new[] { menu.Title, menu.textDifficulty, menu.Tutorial, menu.More, menu.AboutMe, menu.Like, menu.Play, menu.tRemoveAds,
            menu.textExit, menu.textAchievement, menu.textLoadLevel, menu.textLoadLevelOK, menu.textLoadLevelNo }, t => Assert.False(string.IsNullOrEmpty(t.text)));
    }

    [Fact]
    public void AnUnknownKeyGivesTheShellTheFallbackText()
    {
        // The first key is known and yields its English text; the second is absent, and the
        // expected call carries the fallback message instead.
        Global.OnShowMessageBoxWithLoacalString("Network Failed");
        Global.OnShowMessageBoxWithLoacalString("No Such Key");
        Assert.Equal(new[] { "doShowLocalString(No network connection. Please try again later.)", "doShowLocalString(Oops! Something Wrong:()" },
            AndroidActivity.calls.Where(c => c.StartsWith("doShowLocalString")));
    }

    [Fact]
    public void ALanguageWithNoFileKeepsTheTextsOfTheCurrentOne()
    {
        // Touching Global inside the Japanese culture makes Japanese the current language before
        // the panel changes it.
        InCulture("ja-JP", () => _ = Global);
        var panel = Add<AutoTest>();
        var languages = panel.dropDownLanguage = Add<Dropdown>();
        languages.options.AddRange(new[] { "ja", "de" }.Select(t => new Dropdown.OptionData { text = t }));
        // The listener calls the debug panel's handler, as the scene's dropdown would on a
        // selection.
        languages.onValueChanged.AddListener(i => panel.OnValueChanged(languages));

        languages.value = 1; // the debug panel's "de": no file
        // The system language becomes German even though the texts stay Japanese.
        Assert.Equal(SystemLanguage.German, Global.getSystemLangauge());
        Assert.Equal("目覚まし時計を止めよう,ランプをつけよう", Global.levels[2][1]); // the table rebuilt, still in Japanese
    }
}

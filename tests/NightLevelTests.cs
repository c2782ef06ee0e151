// The levels of rain and the city at night, played through taps on their scene objects.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NightLevelTests : Host
{
    /// <summary>
    /// Filled by RainLevel; their order boy, trunk, phone matches drawing ids 0, 1 and 2.
    /// </summary>
    GameObject boy, trunk, phone;

    Rain RainLevel()
    {
        var rain = Level<Rain>("Rain", l =>
        {
            Set(l, "_btnBoy", boy = Thing("Boy", -4, 0, 2, typeof(AudioSource)));
            Set(l, "_btnTrunk", trunk = Thing("Trunk", 0, 0, 2));
            Set(l, "_btnPhone", phone = Thing("Phone", 4, 0, 2));
            l.fts = Add<FadeToSprite>("GameOverPicture");
            Obj("Picture", typeof(SpriteRenderer)).transform.parent = l.fts.transform;
        });
        rain.fts.OnFadeOutEnd.AddListener(_ => rain.OnFadeOutEnd()); // as wired in the scene
        return rain;
    }

    [Fact]
    public void DrawRain_TheDrawingItChoosesIsTheOneRainAccepts()
    {
        var draw = Level<DrawRain>("DrawRain", null, typeof(Animator));
        // drawState[1] holds the drawing DrawRain chose, which the level also passes to its
        // animator as DrawId.
        int drawn = Global.drawState[1];
        Assert.Contains(drawn, new[] { 0, 1, 2 });
        Assert.Equal(drawn, draw.GetComponent<Animator>().GetInteger("DrawId"));

        var rain = RainLevel();
        // A tap above the three things, which must not win.
        Miss(0, 4);
        Assert.False(Flag(rain, "NextLevel"));
        // The thing at the drawn index is the right pick: 0 the boy, 1 the trunk, 2 the phone.
        Tap(new[] { boy, trunk, phone }[drawn]);

        Assert.True(Flag(rain, "NextLevel"));
        Assert.Equal(0.2f, Stored("Rain"));
        // The win leaves time running at normal speed.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Rain_AWrongPickFailsAndLosesALifeWhenItsFadeEnds()
    {
        PlayerPrefs.SetFloat("Rain", 0.5f);
        Global.drawState[1] = 1; // DrawRain showed the trunk
        // The lives are read before the level starts, so the loss through the fade can be counted
        // against them.
        int hp = Global.hp;
        var rain = RainLevel();

        Tap(boy);
        Assert.False(Flag(rain, "NextLevel"));
        LostThroughTheFade("Rain", hp);
    }

    [Fact]
    public void PhoneCall_SearchingTheRoomFindsThePhoneAndTheCallComesASecondLater()
    {
        Global.pictureState[2] = false;
        var objs = new List<GameObject>();
        var phones = new List<GameObject>();
        var level = Level<ScenePhoneCall>("PhoneCall", l =>
        {
            // Fourteen places in two rows of seven, 2.2 apart from x = -6.6 to 6.6, at y = 2 then
            // -2; for example, place 9 sits at (-2.2,-2). Each place has its phone at the same
            // index.
            for (int i = 0; i < 14; i++)
            {
                objs.Add(Thing("Place" + i, -6.6f + i % 7 * 2.2f, i < 7 ? 2 : -2));
                phones.Add(Obj("Phone" + i));
            }
            Set(l, "_objList", objs);
            Set(l, "_phoneList", phones);
        });
        var animator = level.GetComponent<Animator>();
        Assert.True(Global.pictureState[2]);
        Assert.DoesNotContain(phones, p => p.activeSelf);

        int found = -1;
        // Places are tapped in order until one shows its phone; a wrong one stays, stores nothing,
        // and the test waits a second before the next tap.
        for (int i = 0; i < 14 && found < 0; i++)
        {
            Tap(objs[i]);
            if (phones[i].activeSelf) found = i;
            else { Assert.True(objs[i].activeSelf); Assert.Equal(0f, Stored("PhoneCall")); Seconds(1); }
        }

        Assert.False(objs[found].activeSelf);
        Assert.Equal(0.2f, Stored("PhoneCall"));
        // Places 5 to 8 set Type 0 and places 9 to 13 set Type 1; for places below 5 Type is not
        // checked.
        if (found >= 5) Assert.Equal(found <= 8 ? 0 : 1, animator.GetInteger("Type"));
        Assert.False(Flag(level, "GotoCall"));
        // The animator holds at speed 0 after the find and resumes at 1 with GotoCall set a second
        // later.
        Assert.Equal(0f, animator.speed);
        Seconds(1.1f);
        Assert.True(Flag(level, "GotoCall"));
        Assert.Equal(1f, animator.speed);
    }

    [Fact]
    public void Sleep_TappingTheGirlWins()
    {
        GameObject girl = null;
        var level = Level<SceneSleep>("Sleep", l => Set(l, "_girl", girl = Thing("Girl", 2, -1, 2)));
        Miss(-6, 3);
        Assert.False(Flag(level, "GotoNextLevel"));
        Assert.Equal(0f, Stored("Sleep"));

        Tap(girl);
        Assert.True(Flag(level, "GotoNextLevel"));
        Assert.Equal(0.2f, Stored("Sleep"));
    }

    [Fact]
    public void DrawTunnel_ChoosesTheDrawingOnceAndKeepsItOnReplay()
    {
        DrawingShownAndKept(typeof(DrawTunnel), "DrawTunnel", 2, 3);
    }

    [Fact]
    public void City2_TappingTheBirdsItAsksForEndsTheScene()
    {
        var level = Level<City2>("City2", l =>
        {
            var assets = Obj("Prefabs"); // the prefab asset, outside the live scene
            assets.SetActive(false);
            var bird = Thing("Bird", 0, 0, 1, typeof(SpriteRenderer));
            bird.transform.parent = assets.transform;
            Set(l, "_prefabBird", bird);
        }, typeof(Difficulty), typeof(SceneFadeInOut));
        var fade = level.GetComponent<SceneFadeInOut>();
        var birds = Get<List<GameObject>>(level, "_birdList");
        Miss(-7, -4);
        // The miss leaves the bird count at 0.
        Assert.Equal(0, Get<int>(level, "_currentBirdNum"));

        int hidden = 0;
        // Each pass presses the first visible bird or waits a frame; up to 3000 passes, ending
        // when the fade starts.
        for (int i = 0; i < 3000 && !fade.sceneEnding; i++)
        {
            var bird = birds.Find(b => b.GetComponent<SpriteRenderer>().enabled);
            if (bird == null) { Frames(1); continue; }
            Press(bird);
            // Only presses that hid their bird are counted; the total must equal _birdNum, the
            // number the level asks for.
            if (!bird.GetComponent<SpriteRenderer>().enabled) hidden++;
        }

        Assert.True(fade.sceneEnding);
        Assert.Equal(Get<int>(level, "_birdNum"), hidden);
        Assert.Equal(0.2f, Stored("City2"));
    }

    GameObject girl, man;
    List<GameObject> windows;

    SceneWindow WindowLevel()
    {
        return Level<SceneWindow>("Window", l =>
        {
            Set(l, "_girl", girl = Obj("Girl", typeof(SpriteRenderer)));
            Set(l, "_boy", man = Obj("Boy", typeof(SpriteRenderer)));
            // The boy starts fully transparent, so the taps fade him in.
            man.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            Set(l, "_hitArea", windows = new List<GameObject> { Thing("WindowLeft", -4, 1, 2), Thing("WindowRight", 4, 1, 2) });
        }, typeof(Difficulty), typeof(Animator), typeof(SceneFadeInOut));
    }

    static float Alpha(GameObject go) { return go.GetComponent<SpriteRenderer>().color.a; }

    [Fact]
    public void Window_TapsOnTheWindowsFadeTheGirlIntoTheBoyThenWin()
    {
        var fade = WindowLevel().GetComponent<SceneFadeInOut>();
        // One press moves 0.2 of alpha from the girl to the boy: 1 becomes 0.8, and 0 becomes 0.2.
        Press(windows[0]);
        Assert.Equal(0.8f, Alpha(girl), 3);
        Assert.Equal(0.2f, Alpha(man), 3);

        // Presses alternate between the two windows with a frame between them, up to nine more,
        // until the fade begins.
        for (int i = 1; i < 10 && !fade.sceneEnding; i++) { Frames(1); Press(windows[i % 2]); }

        Assert.True(fade.sceneEnding);
        Assert.False(girl.activeSelf);
        Assert.True(Alpha(man) >= 1f);
        Assert.Equal(0.2f, Stored("Window"));
        WinOutlastsTheTime(fade.GetComponent<SceneWindow>(), "Window");
    }

    [Fact]
    public void Window_AMissBringsTheGirlBack()
    {
        var fade = WindowLevel().GetComponent<SceneFadeInOut>();
        // Five taps of 0.2 each take the girl from 1 to 0, and she is hidden.
        for (int i = 0; i < 5; i++) Tap(windows[1]);
        Assert.False(girl.activeSelf);

        // A miss restores both alphas and shows the girl again, and nothing is won.
        Miss(0, -4);
        Assert.True(girl.activeSelf);
        Assert.Equal(1f, Alpha(girl));
        Assert.Equal(0f, Alpha(man));
        Assert.False(fade.sceneEnding);
        Assert.Equal(0f, Stored("Window"));
    }

    [Fact]
    public void Bridge_EnteringAnimStarsShowsTheStarsDrawnBefore()
    {
        Global.drawState[3] = 2; // the drawing DrawStars chose
        Animator animator = null;
        Scene("Bridge", () => animator = Obj("Bridge", typeof(Animator), typeof(Bridge)).GetComponent<Animator>());
        Frames(1);

        Enter<DefaultState>(animator, "animStars"); // the controller enters the state, with DefaultState on it
        Assert.Equal(2, animator.GetInteger("DrawId"));
    }
}

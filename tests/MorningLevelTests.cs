// The levels of the morning: each built as its scene holds it, played by taps, judged by what its code computes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MorningLevelTests : Host
{
    // The level object's parts before its script: Difficulty keyed by the scene's name after the animator and audio.
    static readonly Type[] Parts = { typeof(Animator), typeof(AudioSource), typeof(Difficulty) };

    /// <summary>
    /// Reuses an audio source already on the object or adds one, and gives it a fresh clip;
    /// starting it lets a test later see the level stop or start the sound.
    /// </summary>
    static AudioSource Sound(GameObject go, bool playing = false)
    {
        var audio = go.GetComponent<AudioSource>() ?? go.AddComponent<AudioSource>();
        audio.clip = new AudioClip();
        if (playing) audio.Play();
        return audio;
    }
    /// <summary>
    /// Difficulty is stored under the scene's name: 0 until the level is won, 0.2 after a win in
    /// these tests.
    /// </summary>
    static float Difficulty(string scene) { return PlayerPrefs.GetFloat(scene); }
    /// <summary>
    /// A win is judged by the level's animator flag and by the stored difficulty, compared to four
    /// decimal places.
    /// </summary>
    static void Won(Component level, string scene, string flag)
    {
        Assert.True(Flag(level, flag));
        Assert.Equal(0.2f, Difficulty(scene), 4);
    }

    /// <summary>
    /// Builds the first bedroom level with the alarm playing: clock at (-4,2), lamp at (4,2),
    /// tutorial bonus at (0,-3), the three handed back for tapping.
    /// </summary>
    static SceneGetUp0 GetUp0(out GameObject clock, out GameObject lamp, out GameObject bonus)
    {
        // Out parameters cannot be used inside a lambda, so the builder fills these locals and
        // they are copied out after Level returns.
        GameObject c = null, l = null, b = null;
        var level = Level<SceneGetUp0>("SceneGetUp0", g =>
        {
            Sound(g.gameObject, true); // the alarm
            Set(g, "_clock", c = Thing("Clock", -4, 2)); Set(g, "_light", l = Thing("Lamp", 4, 2));
            Set(g, "_arrowClock", Obj("ArrowClock")); Set(g, "_arrowLamp", Obj("ArrowLamp")); Set(g, "_arrowHP", Obj("ArrowHP"));
            g._noTutorialhpBonus = Obj("HPBonus"); g._hpTutorial = Obj("HPTutorial");
            g._hpText = Obj("HPText", typeof(Text)); g._hpTutorialText = Obj("HPTutorialText", typeof(Text));
            g._tutorialHPBonus = b = Thing("TutorialHPBonus", 0, -3);
            g.textIntroduce = Obj("Introduce", typeof(TextMesh)).GetComponent<TextMesh>();
        }, Parts);
        clock = c; lamp = l; bonus = b;
        return level;
    }

    /// <summary>
    /// Builds the curtain level and hands back the curtain button and its arrow.
    /// </summary>
    static SceneGetUp1 GetUp1(out GameObject curtain, out GameObject arrow)
    {
        GameObject c = null, a = null;
        var level = Level<SceneGetUp1>("SceneGetUp1", g =>
        {
            Set(g, "_btnCutain", c = Thing("Curtain", 3, 0)); Set(g, "_arrowCurtain", a = Obj("Arrow"));
            Set(g, "_imgGetUp", Obj("GetUp")); Set(g, "_imgGirl", Obj("Girl")); g._hpBonus = Obj("HPBonus");
        }, Parts);
        curtain = c; arrow = a;
        return level;
    }

    static GetUp2 GetUp2(out GameObject shadow)
    {
        GameObject s = null;
        var level = Level<GetUp2>("SceneGetUp2", g =>
        {
            Sound(g.gameObject);
            // The shadow's collider starts off; the shadow test expects the level itself to turn
            // it on.
            Set(g, "_shadow", s = Thing("Shadow", 2, 1)); s.GetComponent<BoxCollider>().enabled = false;
            Set(g, "_hpText", Obj("HPText", typeof(Text))); Set(g, "_hpTutorialText", Obj("HPTutorialText", typeof(Text)));
            Set(g, "_tutorialHPBonus", Obj("TutorialHPBonus")); Set(g, "_hpBonus", Obj("HPBonus")); Set(g, "_hpTutorial", Obj("HPTutorial"));
        }, Parts);
        shadow = s;
        return level;
    }

    static SceneCity City()
    {
        return Level<SceneCity>("SceneCity", g =>
        {
            var assets = Obj("Assets"); assets.SetActive(false); // the bird prefab is an asset, not in the scene
            var bird = Obj("Bird", typeof(Bird), typeof(BoxCollider));
            // Parenting the bird under the inactive Assets object keeps the template out of the
            // live scene while the level fills its bird list.
            bird.transform.SetParent(assets.transform);
            Set(g, "_bird", bird); Set(g, "_safeArea", Obj("SafeArea"));
        }, typeof(Animator), typeof(AudioSource), typeof(Difficulty), typeof(SceneFadeInOut));
    }

    static Kitchen Kitchen(out GameObject light, out GameObject kettle)
    {
        GameObject s = null, k = null;
        var level = Level<Kitchen>("Kitchen", g =>
        {
            Set(g, "_btnSwitch", s = Thing("Switch", -5, 1)); Sound(s);
            k = Obj("Kettle", typeof(PolygonCollider2D)); Sound(k);
            k.transform.position = new Vector3(3, 0, 0);
            var shape = k.GetComponent<PolygonCollider2D>();
            // The four points make a 2 by 2 square around the kettle at (3,0), so a tap there
            // lands inside once the collider is on.
            shape.points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
            shape.enabled = false; // the kettle answers only once the light is off
            Set(g, "_btnTeapot", k); Set(g, "_prefabMilk", Obj("Milk"));
        }, Parts);
        light = s; kettle = k;
        return level;
    }

    static SceneDrink Drink(out GameObject glass)
    {
        GameObject gl = null;
        var level = Level<SceneDrink>("Drink", g =>
        {
            // The glass sits at the origin, which is why the miss test taps (0,0) on Drink: a tap
            // on the glass before its moment counts as a miss.
            g._btnGlass = gl = Thing("Glass", 0, 0); g._waterFall = Obj("WaterFall"); g._water = Obj("Water");
        }, Parts);
        glass = gl;
        return level;
    }

    static Work0 Work0(out GameObject work)
    {
        GameObject w = null;
        var level = Level<Work0>("Work0", g => { Set(g, "_collider", w = Thing("Work", 1, -1)); Set(g, "_work0", Obj("Work0")); }, Parts);
        work = w;
        return level;
    }

    [Fact]
    public void GetUp0_FirstRunTakesTheTutorialLifeThenSilencesTheClockAndLightsTheLamp()
    {
        // With the tutorial on, the level shows the arrows and the tutorial bonus, and hides the
        // plain one.
        Global.tutorialOn = true;
        var level = GetUp0(out var clock, out var lamp, out var bonus);
        Assert.True(Get<GameObject>(level, "_arrowClock").activeSelf && Get<GameObject>(level, "_arrowLamp").activeSelf);
        Assert.False(level._noTutorialhpBonus.activeSelf);
        // " X 3" before the bonus and 4 lives after it show the bonus adds one life to three.
        Assert.Equal(" X 3", level._hpText.GetComponent<Text>().text);
        Assert.Equal("You got an extra life!", level._hpTutorialText.GetComponent<Text>().text);

        Tap(bonus);
        Assert.Equal(4, Global.hp);
        // This level's entry in hpBonusState is cleared once its bonus is taken.
        Assert.False(Global.hpBonusState[0]);
        Assert.False(bonus.activeSelf);
        Assert.True(level._hpTutorial.activeSelf && Flag(level, "ShowTutorial"));
        level.SendMessage("OnShowTutorial"); // the tutorial clip's event
        Assert.False(level._hpTutorial.activeSelf);
        Seconds(1); // with the tutorial on, every tap but the bonus's also shakes: the player waits it out

        Tap(clock);
        Assert.True(Flag(level, "TurnOffClock"));
        Assert.False(level.GetComponent<AudioSource>().isPlaying);
        // After the clock alone the difficulty is still 0; only the lamp that follows wins the
        // level.
        Assert.Equal(0f, Difficulty("SceneGetUp0"));
        Seconds(1);
        Tap(lamp);
        Won(level, "SceneGetUp0", "TurnOnLight");
        // All three taps are counted, the bonus tap included.
        Assert.Equal(3, Global.tap);
        WinOutlastsTheTime(level, "SceneGetUp0");
    }

    [Theory]
    [InlineData("zh-TW", true)]
    [InlineData("en-US", false)]
    public void GetUp0_TheCreditsPlayOnChineseWithMusicOnAndNoTutorial(string culture, bool credits)
    {
        SceneGetUp0 level = null;
        // The tutorial is turned off inside the culture, before the level is built, so the level
        // starts with both already in place.
        InCulture(culture, () => { Global.tutorialOn = false; level = GetUp0(out _, out _, out _); });
        // 1.5 seconds gives the credits time to fill the intro text; only the zh-TW row expects
        // any.
        Seconds(1.5f);
        Assert.Equal(credits, !string.IsNullOrEmpty(level.textIntroduce.text));
    }

    [Fact]
    public void GetUp1_TappingTheCurtainDrawsIt()
    {
        Global.tutorialOn = true;
        var level = GetUp1(out var curtain, out var arrow);
        Assert.True(arrow.activeSelf);
        // With the tutorial on, this level hides its life bonus.
        Assert.False(level._hpBonus.activeSelf);
        Tap(curtain);
        Won(level, "SceneGetUp1", "DragCurtain");
        WinOutlastsTheTime(level, "SceneGetUp1");
    }

    [Fact]
    public void GetUp2_TappingTheShadowDrawsTheCurtainWithItsSound()
    {
        var level = GetUp2(out var shadow);
        Assert.True(shadow.GetComponent<BoxCollider>().enabled);
        // This level shows its life bonus from the start.
        Assert.True(Get<GameObject>(level, "_hpBonus").activeSelf);
        Tap(shadow);
        Won(level, "SceneGetUp2", "DragCurtain");
        level.SendMessage("OnDragCurtain"); // the curtain clip's event
        // The sound starts only when the curtain clip's event reaches the level, not at the tap.
        Assert.True(level.GetComponent<AudioSource>().isPlaying);
        WinOutlastsTheTime(level, "SceneGetUp2");
    }

    [Fact]
    public void City_TappingThreeFlyingBirdsEndsTheScene()
    {
        var level = City();
        var birds = Get<List<GameObject>>(level, "_birdList");
        for (int n = 0; n < 3; n++)
        {
            // Each bird gets up to 600 frames to appear, so the test fails rather than hangs if
            // none flies.
            for (int f = 0; birds.Count == 0; f++) { Assert.True(f < 600, "no bird flew"); Frames(1); }
            // The last entry is the bird just spawned.
            var bird = birds[birds.Count - 1];
            Seconds(0.5f); // out in front of the camera's near plane
            Assert.True(bird && !bird.GetComponent<Bird>().isTouched);
            // The touch is sent at the bird's screen point, so the level's own touch handling has
            // to find the bird.
            var at = ScreenPoint(bird.transform.position);
            Engine.Touch(at, TouchPhase.Began);
            Assert.False(bird); // touched: its flight ends and it is gone
            if (n == 2) break; // its next frame would already fade on to the next level (the level flow's part)
            // Difficulty stays 0 until the third bird is touched.
            Assert.Equal(0f, Difficulty("SceneCity"));
            // Ending the touch before the next bird makes every touch a fresh Began.
            Engine.Touch(at, TouchPhase.Ended);
        }
        Assert.True(level.GetComponent<SceneFadeInOut>().sceneEnding);
        Assert.Equal(0.2f, Difficulty("SceneCity"), 4);
        WinOutlastsTheTime(level, "SceneCity");
    }

    [Fact]
    public void Kitchen_TheLightSwitchThenTheKettle()
    {
        var level = Kitchen(out var light, out var kettle);
        // The kettle plays from the start; the switch's sound only starts on the tap.
        Assert.True(kettle.GetComponent<AudioSource>().isPlaying);
        Tap(light);
        Assert.True(Flag(level, "TurnOff") && light.GetComponent<AudioSource>().isPlaying);
        Assert.True(kettle.GetComponent<PolygonCollider2D>().enabled);
        Tap(kettle);
        Won(level, "Kitchen", "GetTeapot");
    }

    [Fact]
    public void Drink_TappingTheGlassWhileItFillsPoursTheWater()
    {
        var level = Drink(out var glass);
        level.GetComponent<Animator>().Play("animStart"); // the controller enters the glass's moment
        Tap(glass);
        Won(level, "Drink", "Water");
        WinOutlastsTheTime(level, "Drink");
    }

    [Fact]
    public void Work0_OneTapOnTheWorkLeavesForTheNextLevelAndMarksThePicture()
    {
        // Cleared first, so the assertion shows that the level marks the picture itself when it
        // starts.
        Global.pictureState[0] = false;
        var level = Work0(out var work);
        Assert.True(Global.pictureState[0]);
        Tap(work);
        Won(level, "Work0", "GotoNextLevel");
        WinOutlastsTheTime(level, "Work0");
    }

    // A wrong tap (on empty ground, the kettle before the light is off, the glass before its moment) is counted and
    // wins nothing; all but the glass shake, and the second after it lets the shake end.
    [Theory]
    [InlineData("SceneGetUp0", -8f, -4.5f)]
    [InlineData("SceneGetUp1", -8f, -4.5f)]
    [InlineData("SceneGetUp2", -8f, -4.5f)]
    [InlineData("SceneCity", -8f, -4.5f)]
    [InlineData("Kitchen", 3f, 0f)]
    [InlineData("Drink", 0f, 0f)]
    [InlineData("Work0", -8f, -4.5f)]
    public void AMissWinsNothing(string scene, float x, float y)
    {
        GameObject _;
        // The chained conditional picks the builder by scene name; the out values are dropped,
        // since only a miss is played.
        Component level = scene == "SceneGetUp0" ? GetUp0(out _, out _, out _) : scene == "SceneGetUp1" ? GetUp1(out _, out _)
            : scene == "SceneGetUp2" ? GetUp2(out _) : scene == "SceneCity" ? City() : scene == "Kitchen" ? Kitchen(out _, out _)
            : scene == "Drink" ? Drink(out _) : (Component)Work0(out _);
        // (-8,-4.5) lies clear of every thing; the Kitchen row taps the kettle while the light is
        // on, and the Drink row taps the glass before animStart.
        Tap(x, y);
        Assert.Equal(scene != "Drink", Global.isShaking);
        Seconds(1);
        // The tap is counted even though it hit nothing.
        Assert.Equal(1, Global.tap);
        Assert.Equal(0f, Difficulty(scene));
        // The same five win flags are checked on every level.
        foreach (var flag in new[] { "TurnOnLight", "DragCurtain", "GetTeapot", "Water", "GotoNextLevel" }) Assert.False(Flag(level, flag));
    }

    [Fact]
    public void Bedroom_EachThingTappedStartsItsAnimation()
    {
        // The two arrays pair by index: the flag each tap should set and the field of the thing
        // tapped.
        var things = new[] { "TurnOffAlarmClock", "TurnOnDeskLamp", "GetUp", "PutOnSlipers", "GragCurtain" };
        var fields = new[] { "_alarmClock", "_desklamp", "_bed", "_slippers", "_curtain" };
        GameScene level = null;
        Scene("GameScene", () =>
        {
            level = Obj("GameScene", typeof(Animator)).AddComponent<GameScene>();
            // The things sit at x = -6, -3, 0, 3 and 6, 3 apart, so a tap on one never reaches
            // another.
            for (int i = 0; i < 5; i++) Set(level, fields[i], Thing(fields[i], -6 + 3 * i, 0));
        });
        // One frame lets the level start before the taps.
        Frames(1);
        for (int i = 0; i < 5; i++)
        {
            Assert.False(Flag(level, things[i]));
            Tap(Get<GameObject>(level, fields[i]));
            Assert.True(Flag(level, things[i]));
        }
    }
}

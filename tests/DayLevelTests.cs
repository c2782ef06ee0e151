// The levels of the day: washing, clothes, the picture, hands, rain and snow, the bird, played by taps on their scene objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DayLevelTests : Host
{
    List<GameObject> pieces;

    /// <summary>Wash or Clothing: the pieces in the order of the drawing scene's variants and the fade to the lost picture.</summary>
    MonoBehaviour PickLevel(Type script, int count)
    {
        FadeToSprite fts = null;
        var level = Level(script, script.Name, l =>
        {
            // Pieces sit 2.5 units apart from x = -6 on y = -1: with six pieces at -6, -3.5, -1,
            // 1.5, 4 and 6.5, so each has its own tap point.
            Set(l, "_objList", pieces = Enumerable.Range(0, count).Select(i => Thing("Piece" + i, 2.5f * i - 6, -1, 2)).ToList());
            Set(l, "fts", fts = Add<FadeToSprite>("GameOverPicture"));
            Obj("Picture", typeof(SpriteRenderer)).transform.parent = fts.transform;
        }, Fading);
        // The level hears that the fade ended only through this listener, so without it a wrong
        // pick never reaches the level's OnFadeOutEnd.
        fts.OnFadeOutEnd.AddListener(_ => level.SendMessage("OnFadeOutEnd")); // as wired in the scene
        return level;
    }

    [Theory]
    [InlineData(typeof(Wash), 4, 6)]
    [InlineData(typeof(Clothing), 5, 4)]
    public void WashAndClothing_PickingThePieceDrawnBeforeWins(Type script, int slot, int count)
    {
        // The stored value picks the winning piece: with 2 here, only pieces[2] wins.
        Global.drawState[slot] = 2; // as DrawWash / DrawClothing drew it
        var level = PickLevel(script, count);
        // A tap on empty ground at (0, 3) neither wins nor ends the level but is still counted,
        // which is why the counter reads 2 after the winning pick.
        Miss(0, 3);
        Assert.False(Ending(level));
        Press(pieces[2]);

        Assert.True(Ending(level));
        // A key with no stored value starts at 0, so one win stores 0.2.
        Assert.Equal(0.2f, Stored(script.Name));
        Assert.Equal("Tap : 2", Taps);
    }

    [Theory]
    [InlineData(typeof(Wash), 4, 6)]
    [InlineData(typeof(Clothing), 5, 4)]
    public void WashAndClothing_AWrongPickFailsAndLosesALifeWhenItsFadeEnds(Type script, int slot, int count)
    {
        // Seeded at 0.5 so the loss can be seen lowering it.
        PlayerPrefs.SetFloat(script.Name, 0.5f);
        Global.drawState[slot] = 2;
        int hp = Global.hp;
        var level = PickLevel(script, count);
        // The last piece is index 5 or 3, never the drawn index 2, so this pick is wrong; the
        // level fails only once its fade finishes.
        Tap(pieces[count - 1]);
        Assert.False(Ending(level));
        LostThroughTheFade(script.Name, hp);
    }

    [Fact]
    public void Clothing_TimesOutAsALostLife()
    {
        PlayerPrefs.SetFloat("Clothing", 0.5f);
        int hp = Global.hp;
        var level = (Clothing)PickLevel(typeof(Clothing), 4);
        // Running one second past the level's own duration forces a time-out: difficulty drops
        // from 0.5 to 0.4, one life is lost and game-over type 0 is set.
        Seconds(level.gameDuration + 1);

        Assert.Equal(0.4f, Stored("Clothing"));
        Assert.Equal(hp - 1, Global.hp);
        Assert.Equal(0, Global.gameOverType);
        Assert.Equal("GameOver", ActiveScene);
    }

    static Picture PictureLevel()
    {
        return Level<Picture>("Picture", l =>
        {
            // Four papers 3 units apart at x = -4.5, -1.5, 1.5 and 4.5; the pictures are created
            // without a parent, and the test relies on the level placing each under a paper.
            Set(l, "_paperList", Enumerable.Range(0, 4).Select(i => Thing("Paper" + i, 3 * i - 4.5f, 0, 2, typeof(SpriteRenderer))).ToList());
            Set(l, "_picList", Enumerable.Range(0, 4).Select(i => Obj("imgPic_" + i, typeof(SpriteRenderer))).ToList());
        }, Fading);
    }

    [Fact]
    public void Picture_SwappingThePapersIntoTheSecretOrderWins()
    {
        // Slot i must end up holding picture secretIdList[i]: here slot 0 wants imgPic_2, slot 1
        // imgPic_0, and so on.
        Global.secretIdList = new List<int> { 2, 0, 3, 1 }; // as a new game ordered the secrets
        var level = PictureLevel();
        Miss(0, 3);
        int swaps = 0;
        for (int i = 0; i < 4; i++)
        {
            var paper = GameObject.Find("imgPic_" + Global.secretIdList[i]).transform.parent.gameObject;
            // A paper already in slot i is left alone and costs no time.
            if (paper.transform.position.x == 3 * i - 4.5f) continue;
            // The first tap picks whatever paper is in slot i, and the second tap, on the wanted
            // paper, swaps the two.
            Tap(3 * i - 4.5f, 0);
            Tap(paper);
            swaps++;
            // Gives each swap up to 30 steps to end the level; only the swap that completes the
            // order is expected to end it.
            Until(() => Ending(level), 30);
        }

        Assert.True(swaps > 0);
        Assert.True(Ending(level));
        // Each swap takes 5 seconds off the 240-second level, so three swaps leave 225.
        Assert.Equal(240f - 5 * swaps, level.gameDuration);
        Assert.Equal(0.2f, Stored("Picture"));
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_PICTURE"));
        WinOutlastsTheTime(level, "Picture");
    }

    [Fact]
    public void Picture_ATapOnAButtonOverAPaperPicksNothing()
    {
        var level = PictureLevel();
        // Both taps are flagged as landing on UI, one over the paper at (-4.5, 0); neither may
        // select a paper, shake the screen or be counted.
        Engine.Tap(ScreenPoint(new Vector3(-4.5f, 0, 0)), onUI: true);
        Engine.Tap(ScreenPoint(new Vector3(0, 3, 0)), onUI: true);

        Assert.Equal(-1, Get<int>(level, "_paperID"));
        Assert.False(Global.isShaking);
        Assert.Equal("Tap : 0", Taps);
    }

    [Fact]
    public void DrawHands_ChoosesTheClapOnceAndTapsOnlyCount()
    {
        DrawingShownAndKept(typeof(DrawHands), "DrawHands", 6, 2);
    }

    GameObject hands;

    Hands HandsLevel()
    {
        // Value 1 makes Hands1 the drawn hands, so clapping while sprite 1 shows is correct.
        Global.drawState[6] = 1; // as DrawHands drew it
        var level = Level<Hands>("SceneHands", l =>
        {
            Set(l, "_hands", hands = Thing("Hands", 0, 0, 2, typeof(Animator)));
            // Taps on the hands reach the level through this component's delegate.
            Set(hands.AddComponent<HandsCross>(), "_delegate", l);
            l.fts = Add<FadeToSprite>("GameOverPicture");
            (l.ftsHands0 = Obj("Hands0", typeof(SpriteRenderer))).transform.parent = l.fts.transform;
            (l.ftsHands1 = Obj("Hands1", typeof(SpriteRenderer))).transform.parent = l.fts.transform;
        }, typeof(Difficulty), typeof(SceneFadeInOut), typeof(Animator));
        // Same relay as in PickLevel: without it the level never learns that the fade ended after
        // a wrong clap.
        level.fts.OnFadeOutEnd.AddListener(_ => level.OnFadeOutEnd()); // as wired in the scene
        return level;
    }

    [Fact]
    public void Hands_FourClapsOnTheDrawnHandsWin()
    {
        var level = HandsLevel();
        float speed = hands.GetComponent<Animator>().speed;
        // Sprite 1 matches drawState 1, so the fade's Hands1 child is shown and Hands0 is hidden.
        hands.SendMessage("OnSpriteChanged", 1); // the hands clip's animation event
        Assert.True(level.ftsHands1.activeSelf);
        Assert.False(level.ftsHands0.activeSelf);
        // Three correct claps are not enough; the fourth sets NextLevel.
        for (int i = 0; i < 3; i++) Tap(hands);
        Assert.False(Flag(level, "NextLevel"));
        Tap(hands);

        Assert.True(Flag(level, "NextLevel"));
        // After four claps the animator runs 0.75 faster than before, checked to three decimals.
        Assert.Equal(speed + 0.75f, hands.GetComponent<Animator>().speed, 3);
        Assert.Equal(0.2f, Stored("SceneHands"));
    }

    [Fact]
    public void Hands_AClapOnTheOtherHandsFailsAndLosesALife()
    {
        PlayerPrefs.SetFloat("SceneHands", 0.5f);
        int hp = Global.hp;
        var level = HandsLevel();
        // Sprite 0 does not match drawState 1, so the next clap is wrong.
        hands.SendMessage("OnSpriteChanged", 0);
        Assert.True(level.ftsHands0.activeSelf);
        Tap(hands);
        Assert.False(Flag(level, "NextLevel"));
        LostThroughTheFade("SceneHands", hp);
    }

    GameObject snow;

    RainSnow SnowLevel()
    {
        return Level<RainSnow>("RainSnow", l =>
        {
            Set(l, "_snow", snow = Obj("Snow", typeof(Rigidbody)));
            snow.transform.position = new Vector3(0, 150, 0);
            Set(l, "_girl", Obj("Girl"));
            var palms = Obj("Hands", typeof(BoxCollider)); // the palms' catch column
            palms.transform.position = new Vector3(0, 100, 0);
            // A 2 by 200 box centred at y = 100 spans y 0 to 200 and x -1 to 1, so the snow,
            // starting at y = 150, begins inside it.
            palms.GetComponent<BoxCollider>().size = new Vector3(2, 200, 2);
            Set(l, "_hands", palms);
        }, Fading);
    }

    [Fact]
    public void RainSnow_ATapSteersTheSnowIntoTheHands()
    {
        var level = SnowLevel();
        // One tap at the origin is enough to steer the snow; the win must come while the snow is
        // still above y = 0.
        Tap(0, 0);
        Until(() => Ending(level), 300);

        Assert.True(Ending(level));
        Assert.True(snow.transform.position.y > 0);
        Assert.Equal(0.2f, Stored("RainSnow"));
        WinOutlastsTheTime(level, "RainSnow");
    }

    [Fact]
    public void RainSnow_SnowLeftToFallLosesALife()
    {
        PlayerPrefs.SetFloat("RainSnow", 0.5f);
        int hp = Global.hp;
        SnowLevel();
        // Five seconds without a tap let the snow fall: difficulty goes from 0.5 to 0.4 and a life
        // is lost.
        Seconds(5);

        Assert.Equal(0.4f, Stored("RainSnow"));
        Assert.Equal(hp - 1, Global.hp);
        Assert.Equal("GameOver", ActiveScene);
    }

    [Fact]
    public void RainSnow1_TheRainDropBringsTheBoyAndTappingHimWins()
    {
        GameObject drop = null, boy = null, unlock = null;
        var level = Level<RainSnow1>("RainSnow1", l =>
        {
            Set(l, "_rainDrop", drop = Thing("RainDrop", -3, 1));
            Set(l, "_boy", boy = Thing("Boy", 3, 0, 2));
            boy.SetActive(false);
            Set(l, "_prefabUnlock", unlock = Obj("Unlock", typeof(SpriteRenderer), typeof(Unlock)));
            unlock.GetComponent<Unlock>().startOnAwake = false;
        }, typeof(Difficulty), typeof(Animator));
        // A miss three units right of the drop, where the hidden boy stands.
        Miss(3, 0);
        Tap(drop);
        Assert.True(Flag(level, "SwitchToBoy"));
        drop.SetActive(false); boy.SetActive(true); // the switch animation
        Tap(boy);

        Assert.Equal(0.2f, Stored("RainSnow1"));
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_UMBRELLA"));
        // The win is stored at once, but GotoNextLevel is still false right after the tap and is
        // set only after 1.1 seconds.
        Assert.False(Flag(level, "GotoNextLevel"));
        Seconds(1.1f);
        Assert.True(Flag(level, "GotoNextLevel"));
        Assert.True(unlock.activeSelf && unlock.GetComponent<SpriteRenderer>().color.a > 0);
        WinOutlastsTheTime(level, "RainSnow1");
    }

    /// <summary>
    /// Sprite.Create uses 100 pixels per unit by default, so a rect of units × 100 pixels gives a
    /// sprite that many units wide; Square(4) is 4 units.
    /// </summary>
    static Sprite Square(float units) { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, units * 100, units * 100), Vector2.one); }

    [Fact]
    public void Fly_FlappingTowardTheSunReachesItAndEndsTheScene()
    {
        GameObject bird = null, sun = null;
        var level = Level<Fly>("SceneFly", l =>
        {
            Set(l, "_sun", sun = Obj("Sun", typeof(SpriteRenderer)));
            sun.GetComponent<SpriteRenderer>().sprite = Square(4);
            Set(l, "_bird", bird = Thing("Bird", 0, 0, 2, typeof(SpriteRenderer), typeof(Animator)));
            var clouds = Obj("Clouds");
            Obj("Cloud").transform.parent = clouds.transform;
            Set(l, "_clouds", clouds);
            var border = Add<SpriteRenderer>("Border");
            border.sprite = Square(80);
            Set(l, "_spriteBorder", border);
        }, Fading);
        // True when the bird's up vector in the x-y plane points at the sun within about 0.8
        // degrees, since cos 0.8° ≈ 0.9999.
        Func<bool> facingSun = () =>
        {
            var d = sun.transform.position - bird.transform.position;
            d.z = 0; d.Normalize();
            return bird.transform.up.x * d.x + bird.transform.up.y * d.y > 0.9999f;
        };
        Assert.Equal(10f, Vector3.Distance(bird.transform.position, sun.transform.position), 1);
        // A tap three units beside the bird must not start a flight.
        Miss(bird.transform.position.x + 3, bird.transform.position.y);
        Assert.False(Flag(bird.transform, "Fly"));

        // Up to eight flaps; the loop stops once the difficulty is stored, which marks the sun as
        // reached.
        for (int flap = 0; flap < 8 && Stored("SceneFly") == 0; flap++)
        {
            // Waits up to 600 steps for the bird to face the sun, then after the flap up to 70
            // steps for it to arrive.
            Until(facingSun, 600);
            Tap(bird);
            Assert.True(Flag(bird.transform, "Fly"));
            Until(() => Stored("SceneFly") > 0, 70);
        }
        Assert.Equal(0.2f, Stored("SceneFly"));
        Until(() => Ending(level), 240);

        Assert.True(Ending(level));
        Assert.False(bird.activeSelf);
        // At the ending the bird is hidden and the level is scaled past 4.5 on x.
        Assert.True(level.transform.localScale.x > 4.5f);
    }
}

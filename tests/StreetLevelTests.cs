// The levels of the stars, the tube and the street (DrawStars, Tube, Vendor, DrawWash, DrawClothing, ScenePole,
// ScenePassenger) played through taps on their scene objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds one level with Level, fills its private fields with Set, and drives it by taps,
/// presses and frame steps; a win from nothing stores 0.2, and a loss from 0.5 stores 0.4.
/// </summary>
public class StreetLevelTests : Host
{
    /// <summary>
    /// Fade and difficulty components for levels that run against time, shared by the pole and
    /// passenger levels.
    /// </summary>
    static readonly Type[] Timed = { typeof(SceneFadeInOut), typeof(Difficulty) };
    /// <summary>Scene templates (walkers, passengers) off screen, each moving right when cloned.</summary>
    static List<GameObject> Templates(string name, Type collider)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            list.Add(Obj(name + i, typeof(SpriteRenderer), collider));
            // Positions step by two from x 30: template 0 at 30, template 5 at 40.
            list[i].transform.position = new Vector3(30 + 2 * i, 0, 0);
        }
        return list;
    }
    /// <summary>
    /// One unit vector per template, matched by index to the six objects from Templates.
    /// </summary>
    static List<Vector3> Right() { return Enumerable.Repeat(new Vector3(1, 0, 0), 6).ToList(); }

    [Theory]
    [InlineData(typeof(DrawStars), "DrawStars", 3, 3)]
    [InlineData(typeof(DrawWash), "DrawWash", 4, 6)]
    [InlineData(typeof(DrawClothing), "DrawClothing", 5, 4)]
    public void DrawLevels_ShowTheirDrawingAndKeepItForLaterLoads(Type script, string scene, int slot, int variants)
    {
        DrawingShownAndKept(script, scene, slot, variants);
    }

    /// <summary>
    /// Set while TubeLevel builds the level, so Brake and the tube tests can reach them.
    /// </summary>
    GameObject head, touchArea;

    /// <summary>Gates at x 0 and 4; carriages two units long, centred at head.x + 2, + 4, ...</summary>
    SceneTube TubeLevel()
    {
        return Level<SceneTube>("Tube", l =>
        {
            var people = Templates("Walker", typeof(PolygonCollider2D));
            people.ForEach(p => p.SetActive(false));
            Set(l, "_peopleList", people);
            Set(l, "_directionList", Right());
            Set(l, "_head", head = Obj("Head"));
            head.transform.position = new Vector3(0, 2, 0);
            var carriage = Thing("Carriage", 60, 2, 1, typeof(SpriteRenderer));
            carriage.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
            Set(l, "_carriage", carriage);
            Set(l, "_tail", Obj("Tail"));
            Set(l, "_gateLeft", Obj("GateLeft", typeof(SpriteRenderer)));
            var right = Obj("GateRight", typeof(SpriteRenderer));
            right.transform.position = new Vector3(4, 2, 0);
            Set(l, "_gateRight", right);
            Set(l, "_touchArea", touchArea = Thing("TouchArea", 0, -3, 2));
            Set(l, "_hpBonus", Obj("HPBonus"));
        }, typeof(SceneFadeInOut), typeof(Difficulty), typeof(AudioSource));
    }

    /// <summary>Once the train runs, waits for a carriage centre at the given distance past a gate, then brakes with
    /// seven taps (the train goes on 1.97 units while it stops), then the frames the gates take to show.</summary>
    void Brake(int carriagePastGate, Func<bool> done)
    {
        // Waits out the start so the train is moving before the loop reads its position.
        Seconds(2.1f);
        while (Mathf.Abs(head.transform.position.x % 2) != carriagePastGate % 2) Frames(1);
        for (int i = 0; i < 7; i++) Tap(touchArea);
        // Polls done with a limit of 120, since the gates show only after the train has stopped.
        Until(done, 120);
    }

    [Fact]
    public void Tube_StoppingWithADoorAtTheGateWins()
    {
        var tube = TubeLevel();
        Tap(touchArea); // before the train runs: no braking yet
        // Parity 2 starts braking on an even head position, which ends the level in a win.
        Brake(2, () => Ending(tube));

        Assert.True(Ending(tube));
        Assert.Equal(0.2f, Stored("Tube"));
        // A win also sets entry 3 of Global.pictureState.
        Assert.True(Global.pictureState[3]);
        // The level's audio has faded to almost nothing by the time of the win.
        Assert.True(tube.GetComponent<AudioSource>().volume < 0.01f);
        WinOutlastsTheTime(tube, "Tube");
    }

    [Fact]
    public void Tube_StoppingBetweenDoorsLosesALife()
    {
        // Starting from 0.5 shows that a loss lowers the stored value, here to 0.4, rather than
        // leaving it unchanged.
        PlayerPrefs.SetFloat("Tube", 0.5f);
        int hp = Global.hp;
        var tube = TubeLevel();
        // Parity 1 stops a carriage between doors: the scene turns to GameOver and one life is
        // lost.
        Brake(1, () => ActiveScene == "GameOver");

        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(0.4f, Stored("Tube"));
        Assert.Equal(hp - 1, Global.hp);
    }

    GameObject num, coin, water, unlock;

    /// <summary>
    /// more runs after the buttons exist, so extra objects can be placed relative to them.
    /// </summary>
    SceneVendor VendorLevel(Action<SceneVendor> more = null)
    {
        return Level<SceneVendor>("Vendor", l =>
        {
            Set(l, "_btnNum", num = Thing("Number", 2, 1));
            Set(l, "_btnCoin", coin = Thing("Coin", 2, -1, 1, typeof(AudioSource)));
            coin.GetComponent<AudioSource>().clip = new AudioClip();
            Set(l, "_btnWater", water = Thing("Water", -2, -3, 2, typeof(AudioSource)));
            unlock = Obj("Unlock", typeof(SpriteRenderer));
            // Turned off so the unlock object stays idle until the coin shows it.
            unlock.AddComponent<Unlock>().startOnAwake = false;
            Set(l, "_prefabUnlock", unlock);
            if (more != null) more(l);
        }, typeof(Difficulty), typeof(AudioSource), typeof(Animator));
    }

    [Fact]
    public void Vendor_NumberCoinThenWaterBuysTheDrink()
    {
        var vendor = VendorLevel();
        Tap(num);
        // The buttons count only in order: the number sets Ready, the coin sets Coin and shows the
        // unlock, and then water buys.
        Assert.True(Flag(vendor, "Ready"));
        Tap(coin);
        Assert.True(Flag(vendor, "Coin"));
        Assert.True(unlock.activeSelf);
        Assert.True(coin.GetComponent<AudioSource>().isPlaying);
        Tap(water);

        Assert.True(Flag(vendor, "Get"));
        Assert.Equal(0.2f, Stored("Vendor"));
        // The purchase also writes ACH_VENDOR as 100.
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_VENDOR"));
        WinOutlastsTheTime(vendor, "Vendor");
    }

    [Fact]
    public void Vendor_ACoinBeforeTheNumberOrWaterBeforeTheCoinBuysNothing()
    {
        var vendor = VendorLevel();
        // The coin is ignored before the number; the water after the number is then ignored too,
        // since no coin was taken.
        Tap(coin);
        Assert.False(Flag(vendor, "Coin"));
        Tap(num);
        Tap(water);

        Assert.False(Flag(vendor, "Get"));
        Assert.Equal(0f, Stored("Vendor"));
        Assert.Equal(0, PlayerPrefs.GetInt("ACH_VENDOR"));
    }

    [Fact]
    public void Vendor_ATapThatCollectsASecretItemPressesNoButton()
    {
        var vendor = VendorLevel(l =>
        {
            var item = Obj("SecretCoin", typeof(SpriteRenderer), typeof(BoxCollider), typeof(SecretItem));
            item.GetComponent<SecretItem>().type = SecretItem.eType.Coin;
            // z of -1 puts the item in front of the button, so a tap at that spot reaches the item
            // first.
            item.transform.position = num.transform.position + new Vector3(0, 0, -1); // in front of the number button
            item.transform.parent = l.transform;
        });

        // The first tap lands on the secret item: no coin state is set yet and the number is not
        // pressed; only the second tap presses it.
        Tap(num);
        Assert.DoesNotContain(true, Global.coinState);
        Assert.False(Flag(vendor, "Ready"));
        Tap(num);
        Assert.True(Flag(vendor, "Ready"));
    }

    [Fact]
    public void Pole_HidingTheBirdsItAsksForWins()
    {
        var pole = Level<Pole>("ScenePole", l => Set(l, "_prefabBird", Thing("Bird", 50, 0, 0.5f, typeof(SpriteRenderer))), Timed);
        var birds = Get<List<GameObject>>(pole, "_birdList");
        int hidden = 0;
        // At most eight birds are hidden; the loop stops as soon as the level ends.
        while (!Ending(pole) && hidden < 8)
        {
            GameObject bird = null;
            // Searches up to 600 frames for a visible bird within 4 units of y 0 and more than 1
            // unit from every other bird, so the press hits that bird alone.
            for (int i = 0; i < 600 && !bird; i++, Frames(1))
                bird = birds.Find(b => b.GetComponent<SpriteRenderer>().enabled && Mathf.Abs(b.transform.position.y) < 4
                    && birds.TrueForAll(o => o == b || Vector3.Distance(o.transform.position, b.transform.position) > 1));
            Press(bird);
            Assert.False(bird.GetComponent<SpriteRenderer>().enabled);
            hidden++;
        }

        Assert.True(Ending(pole));
        // The level asks for between three and seven birds.
        Assert.InRange(hidden, 3, 7);
        Assert.Equal(0.2f, Stored("ScenePole"));
        WinOutlastsTheTime(pole, "ScenePole");
    }

    GameObject girl;

    Passenger PassengerLevel()
    {
        return Level<Passenger>("ScenePassenger", l =>
        {
            Set(l, "_passengerList", Templates("Passenger", typeof(BoxCollider2D)));
            Set(l, "_directionList", Right());
            Set(l, "_girl", girl = Thing("Girl", 0, 0));
        }, Timed);
    }

    /// <summary>
    /// Each press is one hit on the girl.
    /// </summary>
    void HitGirl(int times) { for (int i = 0; i < times; i++) Press(girl); }

    [Fact]
    public void Passenger_TwelveHitsInARowReachTheGirl()
    {
        var level = PassengerLevel();
        // Eleven hits in a row do not win; the twelfth does.
        HitGirl(11);
        Assert.False(Ending(level));
        HitGirl(1);

        Assert.True(Ending(level));
        Assert.Equal(0.2f, Stored("ScenePassenger"));
        WinOutlastsTheTime(level, "ScenePassenger");
    }

    [Fact]
    public void Passenger_ATapOnAButtonIsNoGameTap()
    {
        PassengerLevel();
        // A tap flagged as on the UI reaches no game object: no shake, and the counter stays at 0.
        Engine.Tap(ScreenPoint(new Vector3(7, 4, 0)), onUI: true);

        Assert.False(Global.isShaking);
        Assert.Equal("Tap : 0", Taps);
    }

    [Fact]
    public void Passenger_AMissSendsTheGirlBackToTheFarEnd()
    {
        var level = PassengerLevel();
        HitGirl(11);
        // A press at empty space is a miss and shakes the screen.
        Press(new Vector3(7, 4, 0));
        Assert.True(Global.isShaking);
        // After the miss, eleven more hits are not enough; the count of 23 is 11 hits, 1 miss and
        // 11 hits, so the miss counts as a tap as well.
        Seconds(1);
        HitGirl(11);

        Assert.False(Ending(level));
        Assert.Equal(0f, Stored("ScenePassenger"));
        Assert.Equal("Tap : 23", Taps);
    }
}

/*
 * Plays the hidden levels by tapping world points, then checks each win where the level script
 * records it: the stored difficulty in PlayerPrefs, keyed by the scene name, and the achievement
 * value. Each test builds its level through Host.Level, whose build action reruns on every load of
 * that scene and hands the script its objects by field name. Shared fields such as days, cranes or
 * girl are filled by the builder methods, so those must run before the fields are read. Until
 * waits in frames and fails on timeout. WinOutlastsTheTime then moves the level clock to its end
 * to show the win is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The hidden levels played as a player plays them; the win is checked where the level's own code ends it.
public class HiddenLevelTests : Host
{
    // A balloon or a rose: an animated sprite with a polygon collider.
    static GameObject Poly(string name, float x, float y)
    {
        // Animator and PolygonCollider2D are added at creation, so tests can read the animator's
        // bools and the collider's enabled flag.
        var go = Obj(name, typeof(Animator), typeof(PolygonCollider2D));
        go.transform.position = new Vector3(x, y, 0);
        // A unit square around the object's origin, so a tap converted from its position lands
        // inside it.
        go.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-.5f, -.5f), new Vector2(.5f, -.5f), new Vector2(.5f, .5f), new Vector2(-.5f, .5f) };
        return go;
    }

    // The stored difficulty unrounded (Host's rounds it).
    static new float Stored(string scene) { return PlayerPrefs.GetFloat(scene); }
    /// <summary>
    /// Host.Until just stops after 600 frames; the assert turns a timeout into a failure instead of
    /// a silent pass.
    /// </summary>
    static void Until(Func<bool> done) { Until(done, 600); Assert.True(done()); }
    // After a tap that may shake, the shake is waited out (taps during it are not read), unless the level is won.
    static void ShakeOver(string scene) { Until(() => !Global.isShaking || Stored(scene) > 0); }

    /// <summary>
    /// Both checks read PlayerPrefs: the unrounded difficulty must equal 0.2 to 4 decimals, and the
    /// achievement's int, keyed by the enum name, must be 100.
    /// </summary>
    static void Won(string scene, AchievementType achievement)
    {
        Assert.Equal(0.2f, Stored(scene), 4);
        Assert.Equal(100, PlayerPrefs.GetInt(achievement.ToString()));
    }

    [Fact]
    public void BalloonIsWonWhenEveryBalloonButTheTwoKeptHasFlown()
    {
        var balloons = new List<GameObject>();
        var level = Level<Balloon>("Balloon", l =>
        {
            // Five balloons in a row at y = -2 with x = 3 * i - 6, that is -6, -3, 0, 3 and 6.
            for (int i = 0; i < 5; i++) balloons.Add(Poly("Balloon" + i, 3 * i - 6, -2));
            Set(l, "_BalloonList", balloons);
        }, Fading);
        // Each balloon is tapped once in order, and tapping stops once the level is won; a tap can
        // start a shake, which is waited out so the next tap is read.
        foreach (var b in balloons) if (Stored("Balloon") == 0) { Tap(b); ShakeOver("Balloon"); }
        Until(() => Stored("Balloon") > 0);

        // A balloon still at rest is told by its enabled collider: exactly two must stay at their
        // start height, while every other one has risen to y >= 2.
        var kept = balloons.Where(b => b.GetComponent<PolygonCollider2D>().enabled).ToList();
        Assert.Equal(2, kept.Count);
        Assert.All(kept, b => Assert.Equal(-2f, b.transform.position.y));
        Assert.All(balloons.Except(kept), b => Assert.True(b.transform.position.y >= 2));
        Assert.True(Ending(level));
        Won("Balloon", AchievementType.ACH_BALLOON);
        WinOutlastsTheTime(level, "Balloon");
    }

    [Fact]
    public void RoseIsWonExactlyWhenEveryRoseIsOpen()
    {
        // Captured inside the build action, because each Engine.Load of Rose rebuilds the scene
        // and a new FlowerScene replaces the one from the previous play.
        FlowerScene level = null;
        var roses = new List<GameObject>();
        Level<FlowerScene>("Rose", l =>
        {
            level = l;
            // The same list is handed to _RoseList at each load, so it is emptied and refilled
            // rather than replaced.
            roses.Clear();
            // Twelve roses on a 4 by 3 grid: x = 4 * (i % 4) - 6 gives -6, -2, 2 or 6, and y = 3 *
            // (i / 4) - 3 gives -3, 0 or 3, so rose 5 sits at (-2, 0).
            for (int i = 0; i < 12; i++) roses.Add(Poly("Rose" + i, 4 * (i % 4) - 6, 3 * (i / 4) - 3));
            Set(l, "_RoseList", roses);
        }, Fading);
        // The extra blooms are random: several plays, each tapping the first rose still closed until the win.
        for (int play = 1; play <= 5; play++)
        {
            // Even the first play reloads, so every play starts from a freshly built scene.
            Engine.Load("Rose");
            // The loop expects each win to add 0.2 to the stored difficulty: play 3 taps until it
            // reaches 0.59, the 0.01 absorbing float error.
            while (Stored("Rose") < 0.2f * play - 0.01f)
            {
                var closed = roses.Where(r => !r.GetComponent<Animator>().GetBool("Bloom")).ToList();
                // If no closed rose is left before the win, the test fails here instead of
                // looping.
                Assert.NotEmpty(closed);
                Tap(closed[0]);
            }
            // The win must come only with every rose open, whatever extra blooms the taps caused.
            Assert.All(roses, r => Assert.True(r.GetComponent<Animator>().GetBool("Bloom")));
        }
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_FLOWER"));
        Until(() => Ending(level));
    }

    [Fact]
    public void MilkIsWonWithTheDrinkUnderTheSunAndTheMilkBesideIt()
    {
        GameObject drink = null, milk = null;
        var slots = new List<GameObject>();
        var suns = new List<GameObject>();
        var level = Level<MilkScene>("Milk", l =>
        {
            // Four slots along y = -2 at x = -4.5, -1.5, 1.5 and 4.5.
            for (int i = 0; i < 4; i++) { slots.Add(Obj("Slot" + i)); slots[i].transform.position = new Vector3(3 * i - 4.5f, -2, 0); }
            // The suns sit above the first three slots and start inactive, so the one the level
            // turns on can be found.
            for (int i = 0; i < 3; i++) { suns.Add(Obj("Sun" + i)); suns[i].transform.position = new Vector3(3 * i - 4.5f, 3, 0); suns[i].SetActive(false); }
            drink = Thing("Drink", -4.5f, -2); milk = Thing("Milk", 4.5f, -2);
            Set(l, "_sun", Obj("Sun")); Set(l, "_drink", drink); Set(l, "_milk", milk);
            Set(l, "_posList", slots); Set(l, "_sunList", suns); Set(l, "_river", Obj("River"));
        }, Fading);
        // k is the slot under the chosen sun; the drink must end on slot k and the milk on slot k
        // + 1.
        int k = suns.FindIndex(s => s.activeSelf);
        // The drink steps right to the sun, the milk steps left until it stands beside the drink.
        for (int i = 0; i < 2; i++) Tap(i < k ? drink : milk);

        // With k = 1 the taps are drink then milk: the drink goes from slot 0 to 1 and the milk
        // from 3 to 2. k = 0 gives two milk taps (3 to 1); k = 2 gives two drink taps and leaves
        // the milk on 3.
        Assert.Equal(slots[k].transform.position, drink.transform.position);
        Assert.Equal(slots[k + 1].transform.position, milk.transform.position);
        Won("Milk", AchievementType.ACH_MILK);
        Until(() => Ending(level));
        Assert.True(suns[k].transform.localScale.y > 1.4f);
        WinOutlastsTheTime(level, "Milk");
    }

    /// <summary>
    /// Set by CallendarScene; xUnit makes a new instance for each test, so days starts empty every
    /// time.
    /// </summary>
    Callendar callendar;
    List<GameObject> days = new List<GameObject>();
    GameObject targetDay;

    /// <summary>
    /// Animator and AudioSource are added alongside Difficulty and the fade; the win test reads the
    /// Animator's End flag.
    /// </summary>
    void CallendarScene()
    {
        callendar = Level<Callendar>("Callendar", l =>
        {
            // Seven days at x = 2 * i - 6 (-6 to 6), each a 1.5 box with a SpriteRenderer whose
            // enabled flag shows a tapped day.
            for (int i = 0; i < 7; i++) days.Add(Thing("Day" + i, 2 * i - 6, 0, 1.5f, typeof(SpriteRenderer)));
            targetDay = Obj("TargetDay");
            Set(l, "_dayList", days); Set(l, "_targetDay", targetDay);
            Set(l, "_prefabUnlock", Obj("Unlock", typeof(SpriteRenderer), typeof(Unlock)));
        }, typeof(Animator), typeof(AudioSource), typeof(Difficulty), typeof(SceneFadeInOut));
    }

    [Fact]
    public void CallendarIsWonByTappingTheDaysBeforeTheMarkedOneInOrder()
    {
        CallendarScene();
        // The level places targetDay on one of the days; its index is recovered by an exact
        // position match.
        int target = days.FindIndex(d => d.transform.position.Equals(targetDay.transform.position));
        // Only the fifth to seventh day may be marked, so at least four taps are needed.
        Assert.InRange(target, 4, 6);
        for (int i = 0; i < target; i++) Tap(days[i]);

        Assert.All(days.Take(target), d => Assert.True(d.GetComponent<SpriteRenderer>().enabled));
        Assert.True(callendar.GetComponent<Animator>().GetBool("End"));
        Won("Callendar", AchievementType.ACH_CELLANDAR);
        WinOutlastsTheTime(callendar, "Callendar");
    }

    [Fact]
    public void CallendarDayTappedOutOfOrderStartsTheCountAgain()
    {
        CallendarScene();
        Tap(days[0]);
        Assert.True(days[0].GetComponent<SpriteRenderer>().enabled);
        // Skipping day 1 is a wrong tap. After the shake, day 0 is reset (renderer off, collider
        // on again), and day 1 is then refused because the count starts at day 0 again.
        Tap(days[2]);
        ShakeOver("Callendar");

        Assert.False(days[0].GetComponent<SpriteRenderer>().enabled);
        Assert.True(days[0].GetComponent<BoxCollider2D>().enabled);
        Tap(days[1]);
        Assert.False(days[1].GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0f, Stored("Callendar"));
    }

    CraneScene crane;
    List<GameObject> cranes = new List<GameObject>();

    void CraneSceneBuilt()
    {
        crane = Level<CraneScene>("Crane", l =>
        {
            // Three cranes at x = -4, 0 and 4 with size-2 boxes; the hidden order is kept in the
            // level's _rankCraneList.
            for (int i = 0; i < 3; i++) cranes.Add(Thing("Crane" + i, 4 * i - 4, 0, 2));
            Set(l, "_craneList", cranes);
        }, Fading);
    }

    /// <summary>
    /// Compares the rotation across one engine frame, so each call also advances the game by a
    /// frame.
    /// </summary>
    static bool Swinging(GameObject c) { var r = c.transform.localRotation; Engine.Step(); return !r.Equals(c.transform.localRotation); }

    [Fact]
    public void CraneIsWonByStoppingTheThreeCranesInTheHiddenOrder()
    {
        CraneSceneBuilt();
        // The player finds the order by trial: a crane that stops was next; a wrong one sets all swinging again.
        var found = new List<GameObject>();
        // At most three rounds. Each round tries the cranes not yet found and keeps the first that
        // stops, so the worst case is 3 + 2 + 1 tries.
        for (int round = 0; round < 3 && found.Count < 3; round++)
            foreach (var c in cranes.Except(found).ToList())
            {
                Tap(c);
                if (!Swinging(c)) { found.Add(c); break; }
                // A wrong crane sets every crane swinging, so after the shake the cranes already
                // found are tapped again in found order.
                ShakeOver("Crane");
                foreach (var f in found) Tap(f);
            }

        Assert.All(cranes, c => Assert.False(Swinging(c)));
        Won("Crane", AchievementType.ACH_CRANE);
        Until(() => Ending(crane));
    }

    [Fact]
    public void CraneTappedOutOfOrderSetsTheStoppedOnesSwingingAgain()
    {
        CraneSceneBuilt();
        // Reading the order lets the test tap the third crane second, a known wrong step.
        var order = Get<List<GameObject>>(crane, "_rankCraneList");
        Tap(order[0]);
        Assert.False(Swinging(order[0]));
        Tap(order[2]);
        ShakeOver("Crane");

        // Even the crane stopped by the first tap swings again, and no win is stored.
        Assert.All(cranes, c => Assert.True(Swinging(c)));
        Assert.Equal(0f, Stored("Crane"));
    }

    LetterScene letter;
    GameObject stack, desk, hpBonus;

    void LetterSceneBuilt()
    {
        // Reset before the load, because the test expects the level to set this picture flag once
        // built.
        Global.pictureState[1] = false;
        letter = Level<LetterScene>("Letter", l =>
        {
            stack = Obj("Letters"); desk = Obj("Desk"); hpBonus = Obj("HPBonus");
            desk.transform.position = new Vector3(4, 0, 0);
            // Three size-2 letters all at (-3, 0), parented to the stack so Active can count the
            // ones left; the desk sits at (4, 0).
            var letters = Enumerable.Range(0, 3).Select(i => Thing("Letter" + i, -3, 0, 2, typeof(SpriteRenderer))).ToList();
            letters.ForEach(l => l.transform.parent = stack.transform);
            Set(l, "_letterList", letters); Set(l, "_target", desk); Set(l, "_map", Obj("Map")); Set(l, "_hpBonus", hpBonus);
        }, Fading);
    }

    /// <summary>
    /// Counts direct children whose own active flag is set.
    /// </summary>
    static int Active(GameObject parent) { return parent.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }

    [Fact]
    public void LetterIsWonByMovingEveryLetterFromTheTopOfTheStackToTheDesk()
    {
        LetterSceneBuilt();
        Assert.True(Global.pictureState[1]);
        // Each tap at the stack point takes the top letter, so three taps must carry all three to
        // the desk.
        for (int i = 0; i < 3; i++) Tap(-3, 0);

        Assert.Equal(3, desk.transform.childCount);
        Assert.Equal(0, Active(stack));
        Assert.False(hpBonus.activeSelf);
        Won("Letter", AchievementType.ACH_LETTER);
        Until(() => Ending(letter));
        WinOutlastsTheTime(letter, "Letter");
    }

    [Fact]
    public void LetterMissClearsTheDeskAndRebuildsTheStack()
    {
        LetterSceneBuilt();
        Tap(-3, 0);
        Assert.Equal(1, desk.transform.childCount);
        // (0, 3) hits nothing, which is a miss. After the shake the desk is empty and all three
        // letters are back on the stack, and the next tap starts over with one letter on the desk.
        Tap(0, 3);
        ShakeOver("Letter");

        Assert.Equal(0, desk.transform.childCount);
        Assert.Equal(3, Active(stack));
        Tap(-3, 0);
        Assert.Equal(1, desk.transform.childCount);
    }

    GameObject girl;

    Run RunScene()
    {
        return Level<Run>("Run", l =>
        {
            // Gravity is off, so only the level's pushes move her; she starts at x = 1 and must
            // pass x = 4.
            girl = Thing("Girl", 1, -2, 1.5f, typeof(Rigidbody));
            girl.GetComponent<Rigidbody>().useGravity = false;
            Set(l, "_girl", girl);
        }, Fading);
    }

    [Fact]
    public void RunIsWonOnceWhenTheGirlIsPushedPastTheMark()
    {
        var level = RunScene();
        var body = girl.GetComponent<Rigidbody>();
        // Each push carries her a while; the next tap waits until she stands.
        for (int i = 0; i < 8 && Stored("Run") == 0; i++)
        {
            Tap(girl);
            // A push must give her positive x speed, unless that very push already won.
            Assert.True(body.velocity.x > 0 || Stored("Run") > 0);
            // Frames run until she stops or the win is stored, so each push starts from rest.
            Until(() => body.velocity.x == 0 || Stored("Run") > 0);
        }

        Assert.True(girl.transform.position.x > 4);
        Assert.True(Ending(level));
        Frames(2);
        Won("Run", AchievementType.ACH_RUNNING);
        WinOutlastsTheTime(level, "Run");
    }

    [Fact]
    public void RunGirlTappedWhileRunningIsPushedFaster()
    {
        RunScene();
        // After two taps with no frame between, her velocity must be exactly 2.5 along x.
        Tap(girl); Tap(girl);
        Assert.Equal(new Vector3(2.5f, 0, 0), girl.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void RunTimesOutAsALostLifeWithTheContinue()
    {
        // The run starts at 0.5 difficulty, so the loss shows as the drop to 0.4.
        PlayerPrefs.SetFloat("Run", 0.5f);
        int hp = Global.hp;
        var level = RunScene();
        // One second past gameDuration gives time for the timeout and the switch to GameOver.
        Seconds(level.gameDuration + 1);

        Assert.Equal(0.4f, Stored("Run"), 4);
        Assert.Equal(hp - 1, Global.hp);
        Assert.Equal(0, Global.gameOverType);
        Assert.Equal("GameOver", ActiveScene);
    }
}

// The drawing and touch levels played through taps on their scene objects.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds one level with Level and plays it by taps or presses on its objects; a win
/// stores 0.2, while a miss shakes the screen and still counts in Taps.
/// </summary>
public class TouchLevelTests : Host
{
    /// <summary>
    /// A bare object carrying a UI Text, used for the tutorial text fields.
    /// </summary>
    static GameObject Label(string name) { return Obj(name, typeof(Text)); }

    [Fact]
    public void DrawDrag_ChoosesTheDrawingOnceAndShowsItWithTheTutorial()
    {
        // The tutorial flag is set before the level is built, so the level starts in its tutorial
        // state.
        Global.tutorialOn = true;
        GameObject text = null, off = null;
        var level = Level<DrawDrag>("DrawDrag", l =>
        {
            Set(l, "_tutorialText", text = Label("TutorialText"));
            Set(l, "_tutorialOff", off = Obj("TutorialOff"));
        }, typeof(Animator));
        // Global.drawState[0] holds the drawing picked by the level, which is either 0 or 1.
        int drawn = Global.drawState[0];

        Assert.Contains(drawn, new[] { 0, 1 });
        Assert.Equal(drawn, level.GetComponent<Animator>().GetInteger("DrawId"));
        Assert.True(Flag(level, "TutorialOn"));
        Assert.True(text.activeSelf);
        Assert.False(off.activeSelf);
        Assert.Equal("Remember this picture.", text.GetComponent<Text>().text);
        Tap(0, 0);
        Assert.Equal("Tap : 1", Taps);

        // Loading the scene again keeps the same drawState[0] and the same DrawId on the new
        // object, so the choice is made only once.
        Engine.Load("DrawDrag");
        Frames(1);
        Assert.Equal(drawn, Global.drawState[0]);
        Assert.Equal(drawn, UnityEngine.Object.FindObjectOfType<DrawDrag>().GetComponent<Animator>().GetInteger("DrawId"));
    }

    GameObject boy, girl, arrowBoy, arrowGirl;

    Drag0 Drag0Level()
    {
        return Level<Drag0>("SceneDrag0", l =>
        {
            Set(l, "_btnBoy", boy = Thing("Boy", -3, 0, 2));
            Set(l, "_btnGirl", girl = Thing("Girl", 3, 0, 2));
            // The fade object needs a child with a SpriteRenderer to fade.
            var fts = Add<FadeToSprite>("GameOverPicture");
            Obj("Picture", typeof(SpriteRenderer)).transform.parent = fts.transform;
            Set(l, "fts", fts);
            Set(l, "_arrowBoy", arrowBoy = Obj("ArrowBoy"));
            Set(l, "_arrowGirl", arrowGirl = Obj("ArrowGirl"));
            Set(l, "_tutorialArrow", Obj("TutorialArrow"));
            Set(l, "_tutorialText", Label("TutorialText"));
        });
    }

    [Fact]
    public void Drag0_PickingTheOneDrawnInDrawDragWinsAndEndsTheTutorial()
    {
        Global.tutorialOn = true;
        // DrawDrag is built first so that drawState[0] is chosen before Drag0 reads it.
        Level<DrawDrag>("DrawDrag", l => { Set(l, "_tutorialText", Label("T")); Set(l, "_tutorialOff", Obj("O")); }, typeof(Animator));
        var level = Drag0Level();
        // A drawState[0] of 0 maps to the girl and any other value to the boy; only the matching
        // arrow is shown.
        var drawn = Global.drawState[0] == 0 ? girl : boy;
        Assert.True((drawn == girl ? arrowGirl : arrowBoy).activeSelf);
        Assert.False((drawn == girl ? arrowBoy : arrowGirl).activeSelf);

        // A tap at (0, 3) hits neither button, so the final count of 2 is this miss plus the
        // winning tap.
        Miss(0, 3);
        Assert.False(Flag(level, "Choose"));
        Tap(drawn);

        Assert.True(Flag(level, "Choose"));
        Assert.Equal(0.2f, Stored("SceneDrag0"));
        // Winning this level also switches the tutorial off.
        Assert.False(Global.tutorialOn);
        Assert.Equal("Tap : 2", Taps);
    }

    [Fact]
    public void Drag0_TheWrongPickFailsAndLosesALifeWhenItsFadeEnds()
    {
        PlayerPrefs.SetFloat("SceneDrag0", 0.5f);
        // With drawState[0] at 0 the girl is the right pick, so tapping the boy is wrong.
        Global.drawState[0] = 0;
        int hp = Global.hp;
        var level = Drag0Level();
        var fts = Get<FadeToSprite>(level, "fts");
        fts.OnFadeOutEnd.AddListener(_ => level.OnFadeOutEnd()); // as wired in the scene

        Tap(boy);
        Assert.False(Flag(level, "Choose"));
        LostThroughTheFade("SceneDrag0", hp);
    }

    [Fact]
    public void Drag1_TappingTheDragButtonWins()
    {
        GameObject target = null;
        var drag = Level<Drag1>("SceneDrag1", l => Set(l, "_btnDrag", target = Thing("DragButton", 2, -1)));
        // A tap far from the button leaves the Drag flag unset.
        Miss(-4, 2);
        Assert.False(Flag(drag, "Drag"));
        Tap(target);
        Assert.True(Flag(drag, "Drag"));
        Assert.Equal(0.2f, Stored("SceneDrag1"));
        WinOutlastsTheTime(drag, "SceneDrag1");
    }

    [Fact]
    public void Snuggle_TappingTheTouchAreaWins()
    {
        GameObject target = null;
        var snuggle = Level<Snuggle>("SceneSnuggle", l => Set(l, "_touchArea", target = Thing("TouchArea", 0, -2, 3)));
        Miss(-6, 3);
        Assert.False(Flag(snuggle, "DragFinish"));
        Tap(target);
        Assert.True(Flag(snuggle, "DragFinish"));
        Assert.Equal(0.2f, Stored("SceneSnuggle"));
        WinOutlastsTheTime(snuggle, "SceneSnuggle");
    }

    GameObject hand;

    Grasp GraspLevel()
    {
        return Level<Grasp>("Grasp", l =>
        {
            hand = Obj("Hand", typeof(PolygonCollider2D));
            var poly = hand.GetComponent<PolygonCollider2D>();
            // A square from x 1 to 3 and y -1 to 1, so a tap at (2, 0) lands at its centre.
            poly.points = new[] { new Vector2(1, -1), new Vector2(3, -1), new Vector2(3, 1), new Vector2(1, 1) };
            poly.enabled = false; // the animation opens the hand later
            Set(l, "_grasp0", hand);
        });
    }

    [Fact]
    public void Grasp_TheHandCanBeGraspedOnceItsAnimationEnablesIt()
    {
        var level = GraspLevel();
        hand.GetComponent<PolygonCollider2D>().enabled = true; // the clip's part
        Tap(2, 0);
        Assert.True(Flag(level, "Grasp"));
        Assert.Equal(0.2f, Stored("Grasp"));
        WinOutlastsTheTime(level, "Grasp");
    }

    [Fact]
    public void Grasp_ATapBeforeTheHandOpensIsAMiss()
    {
        var level = GraspLevel();
        // With the collider still off, the tap at (2, 0) hits nothing: the screen shakes, the tap
        // counts, and nothing is stored.
        Tap(2, 0);
        Assert.True(Global.isShaking);
        Assert.False(Flag(level, "Grasp"));
        Assert.Equal(0f, Stored("Grasp"));
        Assert.Equal("Tap : 1", Taps);
    }

    [Fact]
    public void Cry_TappingTheTearDropWipesItAndEndsTheScene()
    {
        GameObject tear = null;
        var level = Level<Cry>("Cry", l => Set(l, "_tearDrop", tear = Thing("TearDrop", 1, 1, 0.5f, typeof(SpriteRenderer))),
            typeof(SceneFadeInOut), typeof(Difficulty));
        var fade = level.GetComponent<SceneFadeInOut>();
        // Waits a second before the taps, so the tear drop is in play.
        Seconds(1);
        Miss(-3, -3);
        Assert.False(fade.sceneEnding);
        // Pressing the tear hides its sprite and starts the scene's end.
        Press(tear);

        Assert.True(fade.sceneEnding);
        Assert.False(tear.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0.2f, Stored("Cry"));
    }

    GameObject face;

    Cry2 Cry2Level()
    {
        var level = Level<Cry2>("Cry2", l =>
        {
            Set(l, "_cry1", face = Thing("Face", 0, 0, 2));
            l.GetComponent<AudioSource>().clip = new AudioClip();
        }, typeof(Difficulty), typeof(Animator), typeof(AudioSource));
        level.GetComponent<Animator>().Play("animSqueeze"); // the controller enters the squeeze
        return level;
    }

    [Fact]
    public void Cry2_FastTapsPushTheSqueezePastItsTarget()
    {
        var level = Cry2Level();
        // At most 20 taps, stopping as soon as Done is set.
        for (int i = 0; i < 20 && !Flag(level, "Done"); i++) Tap(face);

        Assert.True(Flag(level, "Done"));
        // Quick taps push the animator speed above 5 and start the level's sound.
        Assert.True(level.GetComponent<Animator>().speed > 5f);
        Assert.True(level.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.2f, Stored("Cry2"));
        WinOutlastsTheTime(level, "Cry2");
    }

    [Fact]
    public void Cry2_SlowTapsLetTheSqueezeDieDown()
    {
        var level = Cry2Level();
        // With half a second between taps, the speed falls back to 0 and the level never finishes.
        for (int i = 0; i < 10; i++) { Tap(face); Seconds(0.5f); }

        Assert.False(Flag(level, "Done"));
        Assert.Equal(0f, level.GetComponent<Animator>().speed);
        Assert.Equal(0f, Stored("Cry2"));
    }

    GameObject sun;

    SceneSpin SpinLevel(int levelId)
    {
        // The level id is set before the level is built; the cases map 22 to 1 sun, 34 to 3 and 55
        // to 5.
        Global.currentLevelID = levelId;
        return Level<SceneSpin>("SceneSpin", l =>
        {
            Set(l, "_sun", sun = Thing("Sun", 0, 0));
            Set(l, "_sky", Obj("Sky"));
            Set(l, "_world", Obj("World"));
        }, typeof(SceneFadeInOut), typeof(Difficulty));
    }

    /// <summary>Waits for the sun to blink up where it now stands, then puts a finger on it.</summary>
    void HitSun()
    {
        // Waits up to 600 for the sun's scale to reach 1 before pressing it.
        Until(() => sun.transform.localScale.x >= 1f, 600);
        Press(sun);
    }

    [Theory]
    [InlineData(22, 1)]
    [InlineData(34, 3)]
    [InlineData(55, 5)]
    public void SceneSpin_EachTierAsksItsNumberOfSuns(int levelId, int suns)
    {
        var fade = SpinLevel(levelId).GetComponent<SceneFadeInOut>();
        // All but the last hit leave the scene running: for id 34, two hits do not end it and the
        // third does.
        for (int i = 1; i < suns; i++)
        {
            HitSun();
            Assert.False(fade.sceneEnding);
        }
        HitSun();

        Assert.True(fade.sceneEnding);
        Assert.Equal(0.2f, Stored("SceneSpin"));
        WinOutlastsTheTime(fade.GetComponent<SceneSpin>(), "SceneSpin");
    }

    [Fact]
    public void SceneSpin_TapsBesideTheSunScoreNothing()
    {
        var fade = SpinLevel(22).GetComponent<SceneFadeInOut>();
        // A cloud at (-6, 3) gives the first tap an object other than the sun to land on; both
        // taps still count.
        Thing("Cloud", -6, 3);
        Tap(-6, 3);
        Tap(6, -4);
        Frames(5);

        Assert.False(fade.sceneEnding);
        Assert.Equal(0f, Stored("SceneSpin"));
        Assert.Equal("Tap : 2", Taps);
    }
}

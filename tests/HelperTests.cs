// The More games screen, the action sequencer, fades and small helpers, the debug panel.
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using P = ParametersType;

/// <summary>
/// Builds the More scene on each load; the item prefab sits under an inactive Assets parent, and
/// the three buttons are wired to MoreScene's handlers by hand.
/// </summary>
public class MoreScreenTests : Host
{
    MoreScene more;

    public MoreScreenTests()
    {
        _ = Global; // resets the More keys: every game "no", push "yes"
        OnScene("More", () =>
        {
            var assets = Obj("Assets"); assets.SetActive(false); // the item prefab: an asset, not live
            var item = Thing("Item", 0, 0, 6f, typeof(SpriteRenderer), typeof(MoreItem));
            item.transform.SetParent(assets.transform);
            var mi = item.GetComponent<MoreItem>();
            mi.image = item.GetComponent<SpriteRenderer>();
            mi.title = Add<TextMesh>(); mi.title.transform.SetParent(item.transform);
            mi.script = Add<TextMesh>(); mi.script.transform.SetParent(item.transform);
            more = Add<MoreScene>();
            more.prefabItem = item;
            more.itemsNode = Obj("Items");
            more.title = Add<Text>(); more.tAll = Add<Text>(); more.tOk = Add<Text>(); more.tCancel = Add<Text>();
            more.btnAll = Add<Button>(); more.btnAll.onClick.AddListener(more.OnAllClicked);
            more.btnOk = Add<Button>(); more.btnOk.onClick.AddListener(more.OnOkClicked);
            more.btnCancel = Add<Button>(); more.btnCancel.onClick.AddListener(more.OnCancelClicked);
        });
    }

    void Open() { Engine.Load("More"); Frames(1); }
    /// <summary>
    /// The strip's x offset; the tests expect -i × 9.6 when item i is centred.
    /// </summary>
    float StripX { get { return more.itemsNode.transform.localPosition.x; } }
    /// <summary>
    /// Item i's x scale: the tests expect 1.1 for the centred item and 1 for the others.
    /// </summary>
    float Scale(int i) { return more.itemArray[i].transform.localScale.x; }
    /// <summary>
    /// Marks games as visited by storing yes under "More " plus the name.
    /// </summary>
    static void Visited(params string[] games) { foreach (var g in games) PlayerPrefs.SetString("More " + g, "yes"); }
    /// <summary>
    /// Drags from (960, 540) by dx pixels, then waits 0.5 s for the strip to settle; a negative dx
    /// moves to the next item.
    /// </summary>
    static void Swipe(float dx) { Engine.Drag(new Vector2(960, 540), new Vector2(960 + dx, 540)); Seconds(0.5f); }

    [Fact]
    public void ShowsSevenGamesFromTheUnvisitedOneSwipesOpensAndLeaves()
    {
        // With these five stored as yes, Jump at index 4 is the first game still marked no, so the
        // strip opens centred on it.
        Visited("Donkey", "Wind", "Grow", "Stars", "Rain"); // "More Memory" is never stored, so not "no" either
        Open();
        var wind = more.itemArray[1].GetComponent<MoreItem>();
        // Seven items are expected; Wind, at index 1, shows its title and a sprite whose texture
        // is 1 pixel wide.
        Assert.Equal((7, "Miss Wind", 1), (more.itemArray.Count, wind.title.text, wind.image.sprite.texture.width));
        Assert.Equal((-4 * 9.6f, 1.1f, "Open"), (StripX, Scale(4), more.tOk.text)); // Jump (4) centred, enlarged

        Swipe(-200);
        // A 200 px left swipe moves exactly one item: the strip goes to -5 × 9.6, and the enlarged
        // scale passes from item 4 to item 5.
        Assert.Equal((-5 * 9.6f, 1f, 1.1f), (StripX, Scale(4), Scale(5)));
        more.btnOk.onClick.Invoke();
        // OK opens the centred item's link and marks that game, Stars, as visited.
        Assert.Equal(("https://apps.example/app/id100000006", "yes"), (Engine.OpenedUrls.Last(), PlayerPrefs.GetString("More Stars")));

        Swipe(200);
        Assert.Equal(-4 * 9.6f, StripX, 3);
        Assert.Equal((1.1f, 1f), (Scale(4), Scale(5)));
        // Tapping the centred item opens its link as well, the second URL so far, and marks Jump
        // as visited.
        Tap(more.itemArray[4]);
        Assert.Equal(("https://apps.example/app/id100000005", 2, "yes"), (Engine.OpenedUrls.Last(), Engine.OpenedUrls.Count, PlayerPrefs.GetString("More Jump")));

        more.btnAll.onClick.Invoke();
        Assert.Contains("more()", AndroidActivity.calls);
        // All calls the shell's more(), and Cancel returns to HomeScene.
        more.btnCancel.onClick.Invoke();
        Frames(1);
        Assert.Equal("HomeScene", ActiveScene);
    }

    [Fact]
    public void APressBegunOffTheItemOpensNothingWhereItEnds()
    {
        Open();
        // Screen y 0 lies below the strip, so the press does not begin on any item.
        Engine.Touch(new Vector2(960, 0), TouchPhase.Began); // below the strip
        Engine.Touch(ScreenPoint(more.itemArray[4].transform.position), TouchPhase.Ended);
        Assert.Empty(Engine.OpenedUrls);
    }

    [Fact]
    public void StoredListAWaitingGameTheLastGameAndPushStoppingWhenAllWereSeen()
    {
        var games = new[] { "Donkey", "Wind", "Grow", "Jump", "Stars", "Rain", "Cloak" };
        var info = new MoreInfo();
        // A stored list that replaces the default one; Cloak alone is waiting.
        foreach (var g in games)
            info.more.Add(new ItemInfo { image = "more_0000_donkey.png", name = "More " + g, status = g == "Cloak" ? "waiting" : "ready" });
        // OnJsonReady receives the list as JSON text.
        Global.OnJsonReady(JsonUtility.ToJson(info)); // as the shell delivers it
        Visited(games.Take(6).ToArray());
        Open();
        var cloak = more.itemArray[6].GetComponent<MoreItem>();
        // With the first six visited, the strip opens on Cloak at index 6; it is marked yes on
        // open, and its waiting status labels OK with Coming Soon.
        Assert.Equal((-6 * 9.6f, "More Cloak", "yes", "Coming Soon"), (StripX, cloak.sName, PlayerPrefs.GetString("More Cloak"), more.tOk.text));

        Swipe(-200); // past the last game: a wobble, the strip stays
        Assert.Equal(-6 * 9.6f, StripX, 3);
        // OK on a waiting game opens the developer page instead, and that is the only URL opened.
        more.btnOk.onClick.Invoke();
        Assert.Equal("http://appstore.example/developer", Engine.OpenedUrls.Single());

        Open();
        // Once every game has been seen, reopening turns push off.
        Assert.Equal("no", PlayerPrefs.GetString("More Enable Push"));
    }
}

public class ActionSequencerTests : Host
{
    /// <summary>
    /// Each step lasts 0.1 s; v is the target or offset, and f3 carries the rotation angle, set to
    /// 1 for the jumps.
    /// </summary>
    static IntervalAction Step(P type, Vector3 v = default(Vector3), float f3 = 0)
    {
        return new IntervalAction { type = type, floatVar = 0.1f, vector3Var = v, floatVar3 = f3 };
    }

    [Fact]
    public void RunsEveryStepTypeAndLoopThenOneStepThenStops()
    {
        // The Loop at index 12 jumps back to index 9 and runs twice in all, so Trigger, RotateBy
        // and JumpBy each run twice.
        var steps = new[]
        {
            Step(P.MoveTo, new Vector3(2, 2, 0)), Step(P.MoveBy, new Vector3(1, 0, 0)),
            Step(P.ScaleTo, new Vector3(2, 2, 1)), Step(P.ScaleBy, new Vector3(0.5f, 3, 1)),
            Step(P.Delay), Step(P.TimeLine), Step(P.RotateTo, f3: 30), Step(P.TintTo),
            Step(P.JumpTo, new Vector3(5, 0, 0), 1), Step(P.Trigger), Step(P.RotateBy, f3: 90), Step(P.JumpBy, new Vector3(0, 1, 0), 1),
            new IntervalAction { type = P.Loop, intVar = 9, intVar1 = 2 }, // once more from index intVar (Trigger)
            Step(P.EmptyAction),
        };
        // The TintTo step, at index 7, tints the bird red.
        steps[7].colorVar = new Color(1, 0, 0, 1);
        GameObjectAction action = null;
        GameObject bird = null, ball = null;
        int began = 0, stopped = 0, triggered = 0;
        Scene("Action", () =>
        {
            bird = Obj("Bird", typeof(SpriteRenderer), typeof(PlayableDirector));
            // The TimeLine step plays this 0.2 s director.
            bird.GetComponent<PlayableDirector>().duration = 0.2;
            ball = Obj("Ball");
            foreach (var s in steps)
            {
                // The jumps move the ball and every other step moves the bird, so their results
                // can be checked apart.
                s.target = s.type == P.JumpTo || s.type == P.JumpBy ? ball : bird;
                s.playableDirector = bird.GetComponent<PlayableDirector>();
                s.OnTriggerEvent1.AddListener(a => triggered++);
            }
            action = Add<GameObjectAction>();
            action.playOnAwake = true;
            action.actionList.AddRange(steps);
            action.OnActionBegan.AddListener(a => began++);
            action.OnActionStop.AddListener(a => stopped++);
        });
        Seconds(3);
        // MoveTo (2,2,0) then MoveBy (1,0,0) gives (3,2,0); ScaleTo (2,2,1) then ScaleBy (0.5,3,1)
        // multiplies to (1,6,1).
        Assert.Equal((new Vector3(3, 2, 0), new Vector3(1, 6, 1)), (bird.transform.position, bird.transform.localScale));
        Assert.Equal(210f, bird.transform.rotation.eulerAngles.z, 2); // 30, +90, and +90 again in the loop
        Assert.Equal(new Color(1, 0, 0, 1), bird.GetComponent<SpriteRenderer>().color);
        Assert.Equal(new Vector3(5, 2, 0), ball.transform.position); // jumped by (0,1,0) twice
        // Began and stopped fire once for the whole list, and Trigger fires once per pass.
        Assert.Equal((1, 1, 2), (began, stopped, triggered));

        // RunAndStop(1) runs only MoveBy, from (3,2,0) to (4,2,0), and counts one more begin and
        // stop with no trigger.
        action.RunAndStop(1);
        Seconds(1);
        Assert.Equal((new Vector3(4, 2, 0), 2, 2, 2), (bird.transform.position, began, stopped, triggered));

        // MoveTo restarts from x = 4 toward 2 and is stopped halfway through its 0.1 s, so x stays
        // strictly between the two.
        action.RunAction(0);
        Seconds(0.05f);
        action.StopAction();
        Seconds(3);
        Assert.InRange(bird.transform.position.x, 2.1f, 3.9f);
        Assert.Equal((3, 3, 2), (began, stopped, triggered));

        action.RunAction(steps.Length); // past the list: nothing
        action.gameObject.SetActive(false); // a disabled sequencer ignores runs
        action.RunAction(0);
        // Neither call raises began or stopped.
        Assert.Equal((3, 3), (began, stopped));
    }

    [Fact]
    public void EachBoundedLoopRepeatsItsOwnCount()
    {
        int first = 0, second = 0;
        var steps = new[]
        {
            Step(P.Trigger), new IntervalAction { type = P.Loop, intVar = 0, intVar1 = 2 },
            Step(P.Trigger), new IntervalAction { type = P.Loop, intVar = 2, intVar1 = 3 },
        };
        steps[0].OnTriggerEvent1.AddListener(a => first++);
        // The first loop gives 2 passes of step 0 and the second 3 passes of step 2; jumping back
        // to index 2 does not reach the first loop again.
        steps[2].OnTriggerEvent1.AddListener(a => second++);
        Scene("Action", () =>
        {
            var action = Add<GameObjectAction>();
            action.playOnAwake = true;
            action.actionList.AddRange(steps);
        });
        Seconds(2);
        Assert.Equal((2, 3), (first, second));
    }
}

public class HelperTests : Host
{
    [Fact]
    public void FadeToSpriteFadesInWhileTimeStandsThenEnds()
    {
        // FadeOut stops time and enables the sprite at alpha 0; alpha near 0.5 at 0.5 s means the
        // fade runs on unscaled time over roughly 1 s, after which timeScale returns to 1 and
        // OnFadeOutEnd passes the component itself.
        FadeToSprite fade = null, ended = null;
        SpriteRenderer sprite = null;
        Scene("Wash", () =>
        {
            fade = Add<FadeToSprite>();
            // The event is created here before the listener is added.
            fade.OnFadeOutEnd = new FadeToSprite.TriggerEvent();
            fade.OnFadeOutEnd.AddListener(f => ended = f);
            sprite = Add<SpriteRenderer>();
            sprite.transform.SetParent(fade.transform);
            sprite.color = new Color(1, 0, 0, 1);
            sprite.enabled = false;
        });
        fade.FadeOut(); // as the level calls it
        Assert.Equal((0f, true, 0f), (Time.timeScale, sprite.enabled, sprite.color.a));
        Seconds(0.5f);
        Assert.InRange(sprite.color.a, 0.4f, 0.6f);
        Assert.Null(ended);
        // By 2.1 s in all the event has fired and time runs again.
        Seconds(1.6f);
        Assert.Equal((fade, 1f), (ended, Time.timeScale));
        Assert.InRange(sprite.color.a, 0.95f, 1f);
    }

    [Fact]
    public void HighlightPulsesOnceFlashLightRepeats()
    {
        // The material of the sprite carrying GameObjectHightLight; its colour is checked as the
        // glow.
        var glow = Obj("Glow", typeof(SpriteRenderer), typeof(GameObjectHightLight)).GetComponent<SpriteRenderer>().material;
        // Each phase lasts 0.5 s; 0 loops repeats forever and 1 runs a single cycle.
        SpriteRenderer Light(int loops)
        {
            var light = Obj("Light", typeof(SpriteRenderer)).AddComponent<FlashLight>();
            light.loopCount = loops;
            light.fadeInDuration = light.keepDuration = light.fadeOutDuration = light.sleepDuration = 0.5f;
            return light.GetComponent<SpriteRenderer>();
        }
        SpriteRenderer forever = Light(0), once = Light(1);
        // At 0.75 s both lights are in their hold phase and the glow has not started.
        Seconds(0.75f);
        Assert.Equal((Color.white, Color.white, Color.white), (forever.color, once.color, glow.color)); // highlight waits 1 s
        Seconds(0.75f);
        Assert.InRange(glow.color.a, 0.9f, 1f);
        Seconds(0.25f);
        // At 1.75 s both lights have faded out.
        Assert.Equal((Color.clear, Color.clear), (forever.color, once.color));
        Seconds(1);
        // At 2.75 s the forever light is holding again, while the single-cycle light and the
        // one-time glow stay clear.
        Assert.Equal((Color.white, Color.clear, Color.clear), (forever.color, once.color, glow.color));
    }

    [Fact]
    public void TrafficGreysCarsStartsLateAndTheRoadScrolls()
    {
        MeshRenderer road = null;
        Animator traffic = null;
        SpriteRenderer car = null;
        Scene("City2", () =>
        {
            road = Obj("Road", typeof(MeshRenderer), typeof(TrafficUV)).GetComponent<MeshRenderer>();
            traffic = Obj("Traffic", typeof(Animator), typeof(Traffic)).GetComponent<Animator>();
            car = Add<SpriteRenderer>();
            var t = traffic.GetComponent<Traffic>();
            // The Traffic component's private car fields are filled here.
            Set(t, "_car0", car.gameObject); Set(t, "_car1", Add<SpriteRenderer>().gameObject);
        });
        Frames(1);
        Assert.Equal((0.5f, false), (road.material.color.a, traffic.enabled));
        // On the first frame the road is half transparent, the traffic animator is off, and each
        // car is grey (r = g = b).
        Assert.Equal(new Color(car.color.r, car.color.r, car.color.r, 1), car.color);
        Seconds(1);
        // The offset grows by about 1 per second; past 5 it resets to 0, so at 5.5 s it is near
        // 0.5.
        Assert.InRange(road.material.mainTextureOffset.x, 0.95f, 1.05f);
        Seconds(4.5f);
        Assert.InRange(road.material.mainTextureOffset.x, 0.4f, 0.6f); // reset to 0 once past 5
        Seconds(3.6f);
        // The traffic animator turns on by 8.6 s in all.
        Assert.True(traffic.enabled);
    }

    [Fact]
    public void BirdStatesFlyForwardAndSlideBack()
    {
        var bird = Obj("Bird", typeof(Animator)).GetComponent<Animator>();
        foreach (var state in new StateMachineBehaviour[] { ScriptableObject.CreateInstance<DefaultState>(), ScriptableObject.CreateInstance<FlyState>() })
        {
            bird.transform.position = Vector3.zero;
            foreach (var name in new[] { "animBirdFly", "animBirdSlide" })
            {
                bird.Play(name);
                // The state update is called by hand after each step with layer 0's info; position
                // is reset for each behaviour.
                for (int i = 0; i < 10; i++) { Engine.Step(); state.OnStateUpdate(bird, bird.GetCurrentAnimatorStateInfo(0), 0); }
            }
            // Ten fly steps at 0.025 forward and ten slide steps at 0.005 back leave z at 0.2 for
            // both behaviours.
            Assert.Equal(10 * 0.025f - 10 * 0.005f, bird.transform.position.z, 4);
        }
    }

    [Fact]
    public void EmptySceneCountsTapsUnlessOnAButtonOrShaking()
    {
        GameButtons hud = null;
        Scene("Empty", () =>
        {
            hud = Hud();
            // The HUD is passed in as the scene's canvas; its tap label shows the count.
            Set(Add<EmptyScene>(), "_canvas", hud.gameObject);
        });
        Frames(1);
        // Taps are spaced 1 s apart; each one off the UI adds one.
        Tap(0, 0); Seconds(1);
        Tap(0, 0); Seconds(1);
        Assert.Equal((2, "Tap : 2"), (Global.tap, hud.tapText.text));
        // A tap over UI is not counted and does not set isShaking.
        Engine.Tap(ScreenPoint(Vector3.zero), onUI: true);
        Assert.Equal((2, false), (Global.tap, Global.isShaking));
        Global.isShaking = true;
        Tap(0, 0);
        // While shaking, taps are ignored.
        Assert.Equal(2, Global.tap);
    }

    [Fact]
    public void CameraEffectsAndScoreLabelAreSetUp()
    {
        Text label = null;
        GameObject cam = null;
        Scene("Kitchen", () =>
        {
            cam = GameObject.Find("Main Camera");
            // The camera already carries a BlurOptimized; both optimized effects start disabled,
            // and MainCamera is expected to turn them on and the plain Bloom and Blur off.
            cam.AddComponent<BloomOptimized>().enabled = false;
            cam.GetComponent<BlurOptimized>().enabled = false;
            cam.AddComponent<Bloom>(); cam.AddComponent<Blur>(); cam.AddComponent<MainCamera>();
            label = Add<Text>();
            Set(Add<score>(), "_text", label.gameObject);
        });
        Frames(1);
        Assert.Equal((true, true, false, false), (cam.GetComponent<BloomOptimized>().enabled, cam.GetComponent<BlurOptimized>().enabled,
            cam.GetComponent<Bloom>().enabled, cam.GetComponent<Blur>().enabled));
        // The score label starts at 0.
        Assert.Equal("Score : 0", label.text);
    }
}

public class DebugPanelTests : Host
{
    AutoTest panel;

    public DebugPanelTests()
    {
        _ = Global;
        // Every load builds a fresh panel, and panel always refers to the latest one.
        SceneManager.sceneLoaded += (s, m) => panel = Panel(s.name); // every scene holds the panel
    }

    /// <summary>
    /// Each control forwards its own changes to OnValueChanged; the difficulty key is the scene's
    /// name, so the slider edits the PlayerPrefs float stored under it.
    /// </summary>
    static AutoTest Panel(string level)
    {
        var p = Add<AutoTest>();
        T Control<T>(string name) where T : Selectable { var c = Add<T>(name); c.transform.SetParent(p.transform); return c; }
        Dropdown Choice(params string[] options)
        {
            // The first option doubles as the object name.
            var d = Control<Dropdown>(options[0]);
            d.options = options.Select(o => new Dropdown.OptionData { text = o }).ToList();
            d.onValueChanged.AddListener(_ => p.OnValueChanged(d));
            return d;
        }
        Toggle Switch(string name) { var t = Control<Toggle>(name); t.onValueChanged.AddListener(_ => p.OnValueChanged(t)); return t; }
        p.dropDownLanguage = Choice("Language", "ja", "zh-CHT");
        p.dropDownCommand = Choice("Command", "X2", "DrawDragTutorial", "CompleteAll", "ResetPlayerPrefs");
        p.hardToggle = Switch("HardToggle"); p.easyToggle = Switch("EasyToggle"); p.noAds = Switch("NoAdsToggle");
        p.difficultySlider = Control<Slider>("Difficulty");
        p.difficultySlider.onValueChanged.AddListener(_ => p.OnValueChanged(p.difficultySlider));
        p.difficulty = Add<Difficulty>();
        p.difficulty.key = level;
        return p;
    }

    /// <summary>
    /// An unknown text gives index -1; setting value raises onValueChanged, and one frame lets any
    /// scene load happen.
    /// </summary>
    static void Pick(Dropdown d, string option) { d.value = d.options.FindIndex(o => o.text == option); Frames(1); }

    [Fact]
    public void PanelDrivesDifficultyNoAdsTimeScaleAndLevelSteps()
    {
        PlayerPrefs.SetString("NoAds", "yes");
        PlayerPrefs.SetFloat("Kitchen", 0.4f);
        Engine.Load("Kitchen");
        Frames(1);
        // The panel starts hidden, with the toggle and slider read back from the NoAds and Kitchen
        // keys.
        Assert.Equal((false, true, 0.4f), (panel.gameObject.activeSelf, panel.noAds.isOn, panel.difficultySlider.value));
        panel.gameObject.SetActive(true); // shown by the scene's debug button

        panel.difficultySlider.value = 0.8f;
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Kitchen"));
        panel.hardToggle.isOn = true;
        // The hard toggle sets the SceneDrag0 key, not Kitchen, to 1; easy clears hard and sets it
        // to 0.
        Assert.Equal(1f, PlayerPrefs.GetFloat("SceneDrag0"));
        panel.easyToggle.isOn = true;
        Assert.Equal((false, 0f), (panel.hardToggle.isOn, PlayerPrefs.GetFloat("SceneDrag0")));
        panel.noAds.isOn = false;
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        Pick(panel.dropDownCommand, "X2");
        Assert.Equal(2f, Time.timeScale);

        Pick(panel.dropDownCommand, "DrawDragTutorial");
        // The tutorial command loads DrawDrag with ID 10; Next and Previous step one level each
        // way.
        Assert.Equal(("DrawDrag", 10), (ActiveScene, Global.currentLevelID));
        panel.Next(); Frames(1);
        Assert.Equal("SceneDrag0", ActiveScene);
        panel.Previous(); Frames(1);
        Assert.Equal("DrawDrag", ActiveScene);
        var before = panel;
        panel.Replay(); Frames(1);
        // Replay reloads the scene, so sceneLoaded builds a new panel and the reference changes.
        Assert.Equal(("DrawDrag", false), (ActiveScene, before == panel)); // reloaded
    }

    [Fact]
    public void CompleteAllResetAndLanguageCommands()
    {
        Engine.Load("Kitchen");
        Frames(1);
        Pick(panel.dropDownCommand, "CompleteAll");
        Assert.All(Global.levelCompletion, Assert.True);
        // CompleteAll marks every level done, clears the crane state, sets monologState[26] to -1
        // and tap to 180, then loads BeforeEnd.
        Assert.Equal((false, -1, 180, "BeforeEnd"), (Global.craneState.Contains(true), Global.monologState[26], Global.tap, ActiveScene));

        PlayerPrefs.SetString("NoAds", "yes");
        PlayerPrefs.SetString("More Jump", "yes");
        Pick(panel.dropDownCommand, "ResetPlayerPrefs");
        // The reset sets NoAds and the More keys back to no and returns home.
        Assert.Equal(("no", "no", "HomeScene"), (PlayerPrefs.GetString("NoAds"), PlayerPrefs.GetString("More Jump"), ActiveScene));

        Pick(panel.dropDownLanguage, "ja");
        // Choosing a language applies it and returns home; zh-CHT maps to ChineseTraditional.
        Assert.Equal(("ja", "ja", "HomeScene"), (Global.currentLanguageInstance.CurrentLanguage, Global.getCurrentLanguage(), ActiveScene));
        Pick(panel.dropDownLanguage, "zh-CHT");
        Assert.Equal(SystemLanguage.ChineseTraditional, Global.getSystemLangauge());
    }
}

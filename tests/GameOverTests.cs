using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 5: game over, continue, hints, score, ending, chapter texts and message boxes (jobs D1-D7).
public class GameOverTests : Host
{
    GameOverScene over;

    static int Level(string name) { return Global.levels.FindIndex(l => (string)l[0] == name); }
    static Animator Anim(Component c) { return c.GetComponent<Animator>(); }
    static MessageBox Box() { return UnityEngine.Object.FindObjectOfType<MessageBox>(); }
    static void Click(Button b) { b.onClick.Invoke(); }

    /// <summary>Adds the script and gives each object field it serializes a new object of the field's name, as the scene file holds them.</summary>
    static T Wire<T>(GameObject go) where T : Component
    {
        var c = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, new GameObject(f.Name, f.FieldType).GetComponent(f.FieldType));
            else if (f.FieldType == typeof(List<GameObject>)) f.SetValue(c, Enumerable.Range(0, 5).Select(i => new GameObject(f.Name + i)).ToList());
        }
        return c;
    }

    /// <summary>The "GameOver" scene: its canvas with GameOverScene, ComputeScore and the animator, built whenever the game loads it.</summary>
    void OnGameOver()
    {
        OnScene("GameOver", () =>
        {
            Camera();
            var go = Obj("GameOverCanvas", typeof(Animator));
            Wire<ComputeScore>(go);
            over = Wire<GameOverScene>(go);
            over.canvasWhiteScreen.AddComponent<Image>();
            over.awake.AddComponent<Animator>();
            over.btnHint.AddComponent<Button>();
            over.btnScreenHome.gameObject.SetActive(false);
        });
    }

    GameOverScene GameOver(int level, int hp, int type = 0)
    {
        Global.currentLevelID = level; Global.hp = hp; Global.gameOverType = type;
        Engine.Load("GameOver");
        Frames(1);
        return over;
    }

    public GameOverTests() { OnGameOver(); }

    static void AssertShareView(GameOverScene o)
    {
        Assert.Equal(1, Anim(o).GetInteger("GameOverId"));
        Assert.True(Anim(o).GetBool("Share"));
    }

    // D1
    [Fact]
    public void ContinueWithLivesRetriesTheLevelThroughItsDrawingScene()
    {
        var o = GameOver(Level("Rain"), 2);
        Assert.True(o.gameOverType0.activeSelf);
        Assert.False(o.gameOverType1.activeSelf);
        Assert.True(o.btnHint.activeSelf);
        Assert.Equal("Continue", o.txtContinue.text);
        Assert.Equal(0, Anim(o).GetInteger("GameOverId"));

        Click(o.btnContinue);
        Assert.True(o.awake.GetComponent<Animator>().GetBool("Think"));
        Assert.False(o.canvasGameOver.activeSelf);
        Seconds(1.1f);
        Assert.Equal("DrawRain", ActiveScene);
        Assert.Equal(Level("DrawRain"), Global.currentLevelID);
        Assert.Equal("SaveTag", PlayerPrefs.GetString("SaveTag"));
    }

    [Fact]
    public void HintButtonOnlyWhereTheLevelHasAHint()
    {
        Assert.False(GameOver(Level("SceneGetUp2"), 2).btnHint.activeSelf);
        Assert.True(GameOver(55, 2).btnHint.activeSelf); // the third SceneSpin keeps its hint text
        Assert.Equal("Catch the sunshine", Global.generateHint());
    }

    [Fact]
    public void ShareViewThenHomeDropsTheSavedRun()
    {
        PlayerPrefs.SetString("SaveTag", "SaveTag");
        var o = GameOver(Level("Rain"), 2);
        Click(o.btnReplay);
        AssertShareView(o);
        Assert.False(o.btnHint.activeSelf);
        Seconds(1.1f);
        Assert.True(o.btnScreenHome.gameObject.activeSelf);

        Click(o.btnScreenHome);
        Frames(1);
        Assert.Equal("AchievementScene", ActiveScene);
        Assert.False(PlayerPrefs.HasKey("SaveTag"));
        Assert.Equal(0, Global.currentLevelID);
    }

    [Fact]
    public void HintWithoutNetworkShowsTheFailureBoxWhichLeadsToTheShareView()
    {
        var o = GameOver(Level("Rain"), 2);
        Click(o.btnHint.GetComponent<Button>());
        var box = Box();
        Assert.Equal("NetWork Failed", box.name);
        Assert.Equal("No network connection. Please try again later.", box.textMessage.text);
        Assert.True(Global.isHint);
        Frames(1);
        Click(box.btnOK);
        Assert.False(box);
        AssertShareView(o);
    }

    // D2
    [Fact]
    public void NoLivesOffersARewardVideoAndGivingUpOrAFailedVideoLeadsToTheShareView()
    {
        foreach (bool accept in new[] { false, true })
        {
            var o = GameOver(Level("Rain"), 0);
            Global.rewardCount = 0;
            Click(o.btnContinue);
            var box = Box();
            Assert.Equal("Reward Video", box.name);
            Assert.Equal("Watch a video to get another life?", box.textMessage.text);
            Assert.Equal(1, Global.rewardCount);
            Frames(1);
            Click(accept ? box.btnOK : box.btnCancel);
            if (accept)
            {
                Assert.Contains("AskForShowRewardBasedVideo()", AndroidActivity.calls);
                var failed = Box();
                Assert.Equal("Reward Failed", failed.name);
                Assert.Equal(0, Anim(o).GetInteger("GameOverId"));
                Frames(1);
                Click(failed.btnOK);
            }
            AssertShareView(o);
            Assert.Equal("GameOver", ActiveScene);
        }
    }

    [Fact]
    public void AWatchedRewardVideoGivesThreeLivesAndContinueRetries()
    {
        var o = GameOver(Level("SceneGetUp1"), 0);
        Click(o.btnContinue);
        Global.OnRewardBasedVideoAdDidClose("AddHP");
        Assert.Equal(3, Global.hp);
        Assert.Equal("X 3", o.GetComponent<ComputeScore>().tHp.text);
        Assert.Equal(0, Anim(o).GetInteger("GameOverId"));
        Assert.True(o.btnHint.activeSelf);

        Frames(1);
        Click(Box().btnCancel); // the offer box is still open behind the video: closing it gives up
        o = GameOver(Level("SceneGetUp1"), 3);
        Click(o.btnContinue);
        Seconds(1.1f);
        Assert.Equal("SceneGetUp1", ActiveScene);
    }

    [Fact]
    public void OtherVideoAnswersAndTheOfferCap()
    {
        var o = GameOver(Level("Rain"), 0);
        Global.OnRewardBasedVideoAdDidClose("GameOver");
        AssertShareView(o);
        Assert.False(o.btnHint.activeSelf);

        GameOver(Level("Rain"), 0);
        Global.OnRewardBasedVideoAdDidClose("HideHint");
        Assert.Equal("Hint Cancel", Box().name);
        Global.OnRewardBasedVideoAdDidClose("ShowHint");
        Frames(1);
        Assert.Equal("Hint", ActiveScene);

        o = GameOver(Level("Rain"), 0);
        Global.rewardCount = 9;
        Click(o.btnContinue);
        Assert.Null(Box());
        Assert.Equal(9, Global.rewardCount);
        AssertShareView(o);
        Assert.False(o.btnHint.activeSelf);
    }

    // D3
    /// <summary>The "Hint" scene: the hint text object, built whenever the game loads it.</summary>
    TextMesh hintText;
    void OnHintScene()
    {
        OnScene("Hint", () => { Camera(); hintText = Get<GameObject>(Wire<Hint>(Obj("Hint")), "_text").AddComponent<TextMesh>(); });
    }

    [Fact]
    public void HintShowsTheTextsThenItsHintSceneWhichReturnsToGameOver()
    {
        OnHintScene();
        Animator stars = null;
        OnScene("HintStars", () => { Camera(); stars = Obj("HintStars", typeof(Animator), typeof(HintStars)).GetComponent<Animator>(); });
        AndroidActivity.hasInternetConnection = true;
        Global.drawState[3] = 2;

        var o = GameOver(Level("Bridge"), 2);
        Click(o.btnHint.GetComponent<Button>());
        Frames(2);
        var shown = new List<string>();
        for (int i = 0; i < 1000 && ActiveScene == "Hint"; i++) { if (shown.LastOrDefault() != hintText.text) shown.Add(hintText.text); Engine.Step(); }
        Assert.Equal(new[] { "Watch the street lamps", "Watch the bicycle", "Remember the drawing" }, shown);
        Assert.Equal(1, Global.hintCount);
        Assert.Equal("HintStars", ActiveScene);
        Frames(1);
        Assert.Equal(2, stars.GetInteger("DrawId"));

        EnterState(stars, "LoadGameOverSceneWithType0");
        Frames(2);
        Assert.Equal("GameOver", ActiveScene);
        Assert.False(over.btnHint.activeSelf); // the hint was seen: no second one, and continue skips the drawing scene
        Click(over.btnContinue);
        Seconds(1.1f);
        Assert.Equal("Bridge", ActiveScene);
    }

    /// <summary>The animator controller entering a state that carries GameState.</summary>
    static void EnterState(Animator a, string state)
    {
        a.Play(state);
        ScriptableObject.CreateInstance<GameState>().OnStateEnter(a, a.GetCurrentAnimatorStateInfo(0), 0);
    }

    [Fact]
    public void HintRoutesByLevel()
    {
        OnHintScene();
        foreach (var (level, next) in new[] { ("BeforeEnd", "HintGameOver"), ("Kitchen", "GameOver"), ("Picture", "HintWork0 HintLetter HintTube") })
        {
            Global.currentLevelID = Level(level); Global.gameOverType = 5;
            Engine.Load("Hint");
            Seconds(8);
            Assert.Contains(ActiveScene, next.Split(' '));
            if (next == "GameOver") Assert.Equal(0, Global.gameOverType);
        }
    }

    [Fact]
    public void EachHintSceneReturnsToGameOver()
    {
        for (int i = 0; i < 7; i++) Global.drawState[i] = 10 + i;
        var drawn = new[] { typeof(HintSceneDrag0), typeof(HintRain), typeof(HintTunnel), typeof(HintStars), typeof(HintWash), typeof(HintClothing), typeof(HintHands) };
        for (int slot = 0; slot < drawn.Length; slot++)
        {
            Animator a = null;
            Scene(drawn[slot].Name, () => a = Obj("Hint", typeof(Animator), drawn[slot]).GetComponent<Animator>());
            Seconds(5);
            Assert.Equal(10 + slot, a.GetInteger("DrawId"));
            Assert.Equal(drawn[slot].Name, ActiveScene); // the animation, not the script, ends these
            Global.gameOverType = 5;
            EnterState(a, "LoadGameOverSceneWithType0");
            Frames(1);
            Assert.Equal("GameOver", ActiveScene);
            Assert.Equal(0, Global.gameOverType);
        }

        foreach (var (script, seconds) in new[] { (typeof(HintWork0), 2f), (typeof(HintLetter), 2f), (typeof(HintTube), 2f), (typeof(HintCallendar), 4f), (typeof(HintCrane), 6f) })
        {
            GameObject go = null;
            Scene(script.Name, () =>
            {
                go = Obj("Hint");
                if (script == typeof(HintCrane)) Wire<HintCrane>(go).whitescreen.AddComponent<Image>();
                else go.AddComponent(script);
            });
            Global.gameOverType = 5;
            Seconds(seconds - 0.2f);
            Assert.Equal(script.Name, ActiveScene);
            if (script == typeof(HintCrane)) // the cranes swung
                Assert.Contains(Get<List<GameObject>>(go.GetComponent<HintCrane>(), "_craneList"), c => c.transform.localRotation.y != 0);
            Seconds(0.4f);
            Assert.Equal("GameOver", ActiveScene);
            Assert.Equal(0, Global.gameOverType);
        }

        HintGameOver close = null;
        Scene("HintGameOver", () => { close = Wire<HintGameOver>(Obj("HintGameOver")); close.btnClosed.SetActive(false); });
        Seconds(2.9f);
        Assert.False(close.btnClosed.activeSelf);
        Seconds(0.2f);
        Assert.True(close.btnClosed.activeSelf);
        close.OnCloseClicked();
        Frames(1);
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(1, Global.gameOverType);
    }

    // D4
    [Fact]
    public void EndingGameOverCountsTheLifeBonusIntoBestScoreAndAchievements()
    {
        for (int i = 0; i < 20; i++) Global.levelCompletion[i] = true;
        int percent = (int)(Global.getCompletion() * 100);
        foreach (int best in new[] { 500, 5000 })
        {
            PlayerPrefs.SetInt("Best", best);
            Global.rewardCount = 1; // 10 lives less 3 kept and 3 for the reward: 4 x 300
            var o = GameOver(Level("Rain"), 10, 1);
            Assert.True(o.gameOverType1.activeSelf);
            Assert.Equal("X 10", o.GetComponent<ComputeScore>().tHp.text);
            Seconds(2.1f);
            Assert.Equal(Math.Max(best, 1200), PlayerPrefs.GetInt("Best"));
            Assert.Contains("reportScore(1200)", AndroidActivity.calls);
            Assert.True(Anim(o).GetBool("Share"));
            Assert.True(o.btnScreenHome.gameObject.activeSelf);
        }
        Assert.Equal(percent, PlayerPrefs.GetInt("BestProgress"));
        Assert.Equal(percent, PlayerPrefs.GetInt("ACH_THESTORYENDING"));
        Assert.Equal(40, PlayerPrefs.GetInt("ACH_ORIENTATION"));
        Assert.Equal(17, PlayerPrefs.GetInt("ACH_THECREAMOFTHECROP"));
    }

    // D5
    void BeforeEnd()
    {
        Global.currentLevelID = Level("BeforeEnd");
        Scene("BeforeEnd", () => Obj("BeforeEnd", typeof(BeforeEnd), typeof(SceneFadeInOut)));
        Seconds(2.1f);
    }

    [Fact]
    public void BeforeEndWithEveryLevelDoneLeadsToTheEndAndItsFullScore()
    {
        ComputeScore score = null; End end = null;
        OnScene("End", () =>
        {
            Camera();
            var go = Obj("End", typeof(Animator));
            score = Wire<ComputeScore>(go); score.isEnd = true;
            end = Wire<End>(go); end.screenButton.gameObject.SetActive(false);
        });
        for (int i = 0; i < Global.levelCompletion.Count; i++) Global.levelCompletion[i] = true;
        Global.hp = 5; Global.tap = 400; Global.timeElapsed = 60;
        BeforeEnd();
        Assert.True(Global.isTheEnd);
        Assert.Equal("End", ActiveScene);
        Assert.Equal("The End", Get<Text>(end, "_theEnd").text);

        var labels = new HashSet<string>();
        for (int i = 0; i < 60 * 12; i++) { labels.Add(score.tScore.text); Engine.Step(); }
        // 2 lives over 3: 600, +6500, -10 per tap: 3100, +5 per second under 450 s: 5050
        Assert.All(labels, l => Assert.StartsWith("Score : ", l));
        Assert.Contains("reportScore(5050)", AndroidActivity.calls);
        Assert.Equal(5050, PlayerPrefs.GetInt("Best"));
        Assert.Equal(3, score.starList.Count(s => s.activeSelf));
        Assert.Equal(100, PlayerPrefs.GetInt("BestProgress"));
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_NOHINT"));
        Assert.Equal(50, PlayerPrefs.GetInt("ACH_INGOING"));
        Assert.Equal(75, PlayerPrefs.GetInt("ACH_SWIFTHANDED"));
        Assert.True(Anim(end).GetBool("Share"));
        Assert.False(PlayerPrefs.HasKey("SaveTag"));
        Click(end.screenButton);
        Assert.True(Anim(end).GetBool("GoHome"));
    }

    [Fact]
    public void BeforeEndWithLevelsLeftLeadsToTheEndingGameOver()
    {
        Global.hp = 2;
        BeforeEnd();
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(1, Global.gameOverType);
        Assert.Equal(2, Global.hp);
        Assert.False(Global.isTheEnd);
        Assert.True(over.gameOverType1.activeSelf);
    }

    // D6
    [Fact]
    public void ChapterTextShowsACollectedMonologueAndIsSkippedOtherwise()
    {
        foreach (bool collected in new[] { false, true })
        {
            Global.monologState[0] = collected ? -1 : 0;
            Global.currentLevelID = 6;
            SceneText text = null;
            Scene("Text", () =>
            {
                text = Wire<SceneText>(Obj("Text", typeof(Animator), typeof(SceneFadeInOut)));
                Get<GameObject>(text, "_poetry").AddComponent<TextMesh>();
                Get<GameObject>(text, "_completion").AddComponent<TextMesh>();
            });
            if (!collected)
            {
                Frames(1);
                Assert.Equal("Kitchen", ActiveScene);
                Assert.Equal(7, Global.currentLevelID);
                Assert.Equal(0, PlayerPrefs.GetInt("ACH_MONOLOGUE1"));
                continue;
            }
            var poetry = Get<GameObject>(text, "_poetry").GetComponent<TextMesh>();
            var lines = new List<string>();
            for (int i = 0; i < 900 && !Anim(text).GetBool("FadeOut"); i++) { if (poetry.text != "" && lines.LastOrDefault() != poetry.text) lines.Add(poetry.text); Engine.Step(); }
            Assert.Equal(new[] { "The alarm rings again", "I open the curtains to the light", "Birds fly over the city", "Another day begins" }, lines);
            Assert.Equal(100, PlayerPrefs.GetInt("ACH_MONOLOGUE1"));
            Assert.Equal("Completion ： 0%", Get<GameObject>(text, "_completion").GetComponent<TextMesh>().text);
            Assert.Equal("Text", ActiveScene);
        }
    }

    // D7
    [Fact]
    public void MessageBoxOkAndCancelCallBackAndClose()
    {
        foreach (bool ok in new[] { true, false })
        {
            Button pressed = null;
            var box = Global.MessageBox("Sure?", "Yes", "No", 1);
            Assert.False(box.gameObject.activeSelf);
            box.closedDelegate += (b, button) => pressed = button;
            box.Show();
            Frames(1);
            Assert.Equal(new[] { "Sure?", "Yes", "No" }, new[] { box.textMessage.text, box.textOK.text, box.textCancel.text });
            var chosen = ok ? box.btnOK : box.btnCancel;
            Click(chosen);
            Assert.Same(chosen, pressed);
            Assert.False(box);
        }
        Assert.Null(Global.MessageBox("Note").btnCancel); // type 0: OK only
    }
}

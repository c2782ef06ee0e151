/*
 * Exercises the game-over flow and its side routes by setting Global state (level, lives,
 * game-over type, reward count), loading a scene, stepping frames or seconds, clicking buttons or
 * firing callbacks, and then asserting on scene names, animator parameters, PlayerPrefs and the
 * AndroidActivity call log. The constructor registers builders for the GameOver and Hint scenes,
 * so each load of those scenes creates fresh components, and the fields over and hintText are
 * repointed at them. Small helpers find a level's index by name, read animators, find the open
 * message box and invoke button listeners directly. Shown samples a changing label frame by frame,
 * so an ordered run of texts can be compared in one assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Game over, continue, hints, score, ending, chapter texts and message boxes.
public class GameOverTests : Host
{
    /// <summary>
    /// Set by the GameOver builder on every load, so after a reload it refers to the new scene's
    /// component, not the one a test fetched earlier.
    /// </summary>
    GameOverScene over;
    /// <summary>
    /// Rebuilt on every Hint load as a TextMesh on the Hint component's private _text object; the
    /// hint-text test polls it through Shown.
    /// </summary>
    TextMesh hintText;

    /// <summary>
    /// FindIndex returns the first entry whose element 0 equals name, or -1 if none does, so a name
    /// that appears several times always resolves to its first entry.
    /// </summary>
    static int Level(string name) { return Global.levels.FindIndex(l => (string)l[0] == name); }
    static Animator Anim(Component c) { return c.GetComponent<Animator>(); }
    /// <summary>
    /// Returns whichever MessageBox is live, or null when none is; tests compare it with null to
    /// check that no box opened.
    /// </summary>
    static MessageBox Box() { return UnityEngine.Object.FindObjectOfType<MessageBox>(); }
    /// <summary>
    /// UnityEvent.Invoke calls the listeners directly, with no pointer event, raycast or
    /// interactable check.
    /// </summary>
    static void Click(Button b) { b.onClick.Invoke(); }

    // The texts a label shows, frame by frame, while the game runs on (at most 20 s).
    static List<string> Shown(Func<string> text, Func<bool> running)
    {
        var shown = new List<string>();
        // A text is recorded only when it is non-empty and differs from the last one recorded, so
        // a line held for many frames counts once. The label is read before each step, so the
        // state at entry is sampled too, and sampling stops at the first frame where running() is
        // false.
        for (int i = 0; i < 1200 && running(); i++) { var t = text(); if (t != "" && shown.LastOrDefault() != t) shown.Add(t); Engine.Step(); }
        return shown;
    }

    // The "GameOver" and "Hint" scenes, built whenever the game loads them.
    public GameOverTests()
    {
        // Gives the objects GameOverScene refers to the parts it uses (an Image, an Animator and a
        // Button); the home button starts hidden so the tests can see when the scene reveals it.
        OnScene("GameOver", () =>
        {
            var go = Obj("GameOverCanvas", typeof(Animator));
            Wire(go.AddComponent<ComputeScore>());
            over = Wire(go.AddComponent<GameOverScene>());
            over.canvasWhiteScreen.AddComponent<Image>();
            over.awake.AddComponent<Animator>();
            over.btnHint.AddComponent<Button>();
            over.btnScreenHome.gameObject.SetActive(false);
        });
        OnScene("Hint", () => { hintText = Get<GameObject>(Wire(Add<Hint>()), "_text").AddComponent<TextMesh>(); });
    }

    /// <summary>
    /// Lives, level and type are set before the load, and one frame is then stepped; the tests
    /// expect the scene to have applied them within that frame.
    /// </summary>
    GameOverScene GameOver(int level, int hp, int type = 0)
    {
        Global.currentLevelID = level; Global.hp = hp; Global.gameOverType = type;
        Engine.Load("GameOver");
        Frames(1);
        return over;
    }

    /// <summary>
    /// The share view is the state with GameOverId 1 and Share set; replay, the hint failure, a
    /// refused or failed reward and the reward cap are each expected to end here.
    /// </summary>
    static void AssertShareView(GameOverScene o) { Assert.True(Anim(o).GetInteger("GameOverId") == 1 && Anim(o).GetBool("Share")); }

    [Fact]
    public void ContinueWithLivesRetriesTheLevelThroughItsDrawingScene()
    {
        var o = GameOver(Level("Rain"), 2);
        // With lives left, the type 0 panel shows, and Rain keeps its hint button.
        Assert.True(o.gameOverType0.activeSelf && !o.gameOverType1.activeSelf && o.btnHint.activeSelf);
        Assert.Equal(0, Anim(o).GetInteger("GameOverId"));

        Click(o.btnContinue);
        // Continue plays Think on the awake object and hides the canvas right away; the scene
        // change follows only after the 1.1 s wait.
        Assert.True(Anim(o.awake.transform).GetBool("Think") && !o.canvasGameOver.activeSelf);
        Seconds(1.1f);
        // The retry goes through the level's drawing scene: DrawRain is loaded, currentLevelID
        // moves to DrawRain's index, and SaveTag is written.
        Assert.Equal(("DrawRain", Level("DrawRain"), "SaveTag"), (ActiveScene, Global.currentLevelID, PlayerPrefs.GetString("SaveTag")));
    }

    [Fact]
    public void HintButtonOnlyWhereTheLevelHasAHint()
    {
        Assert.False(GameOver(Level("SceneGetUp2"), 2).btnHint.activeSelf);
        // Level would return the first SceneSpin entry, so the third one is addressed by its
        // index.
        Assert.True(GameOver(55, 2).btnHint.activeSelf); // the third SceneSpin keeps its hint text
        // generateHint is read after the last load, so it gives the text for index 55.
        Assert.Equal("Catch the sunshine", Global.generateHint());
    }

    [Fact]
    public void ShareViewThenHomeDropsTheSavedRun()
    {
        // A saved run is stored first, so the test can show that going home deletes it.
        PlayerPrefs.SetString("SaveTag", "SaveTag");
        var o = GameOver(Level("Rain"), 2);
        // Replay goes straight to the share view and hides the hint button; the home button
        // appears only after 1.1 s.
        Click(o.btnReplay);
        AssertShareView(o);
        Assert.False(o.btnHint.activeSelf);
        Seconds(1.1f);
        Assert.True(o.btnScreenHome.gameObject.activeSelf);

        Click(o.btnScreenHome);
        Frames(1);
        // Home opens AchievementScene, deletes SaveTag and resets currentLevelID to 0.
        Assert.Equal(("AchievementScene", false, 0), (ActiveScene, PlayerPrefs.HasKey("SaveTag"), Global.currentLevelID));
    }

    [Fact]
    public void HintWithoutNetworkShowsTheFailureBoxWhichLeadsToTheShareView()
    {
        var o = GameOver(Level("Rain"), 2);
        // hasInternetConnection is not set in this test, so the hint button opens the failure box,
        // yet isHint is still set.
        Click(o.btnHint.GetComponent<Button>());
        var box = Box();
        Assert.Equal(("NetWork Failed", "No network connection. Please try again later."), (box.name, box.textMessage.text));
        Assert.True(Global.isHint);
        Frames(1);
        Click(box.btnOK);
        // A destroyed UnityEngine.Object converts to false, which is how the test checks that OK
        // closed the box.
        Assert.False(box);
        AssertShareView(o);
    }

    [Fact]
    public void NoLivesOffersARewardVideoAndGivingUpOrAFailedVideoLeadsToTheShareView()
    {
        // Each pass loads a fresh GameOver: first the offer is refused, then it is accepted.
        foreach (bool accept in new[] { false, true })
        {
            var o = GameOver(Level("Rain"), 0);
            // The count is cleared after the load, so an offer is made; opening it raises
            // rewardCount from 0 to 1.
            Global.rewardCount = 0;
            Click(o.btnContinue);
            var box = Box();
            Assert.Equal(("Reward Video", "Watch a video to get another life?", 1), (box.name, box.textMessage.text, Global.rewardCount));
            Frames(1);
            Click(accept ? box.btnOK : box.btnCancel);
            if (accept)
            {   // no video: the failure box, then the share view
                // No video plays here, so accepting opens Reward Failed while GameOverId is still
                // 0; its OK leads to the share view.
                Assert.Equal(("Reward Failed", 0), (Box().name, Anim(o).GetInteger("GameOverId")));
                Frames(1);
                Click(Box().btnOK);
            }
            AssertShareView(o);
        }
    }

    [Fact]
    public void AWatchedRewardVideoGivesThreeLivesAndContinueRetries()
    {
        var o = GameOver(Level("SceneGetUp1"), 0);
        Click(o.btnContinue);
        // The close callback is fired with AddHP, as a watched video would fire it: lives become
        // 3, the label reads X 3, and the panel stays on GameOverId 0 with the hint button shown.
        Global.OnRewardBasedVideoAdDidClose("AddHP");
        Assert.Equal((3, "X 3", 0), (Global.hp, o.GetComponent<ComputeScore>().tHp.text, Anim(o).GetInteger("GameOverId")));
        Assert.True(o.btnHint.activeSelf);
        Click(o.btnContinue);
        Seconds(1.1f);
        Assert.Equal("SceneGetUp1", ActiveScene);
        // The second continue, with 3 lives, retries SceneGetUp1 directly and makes no new offer,
        // so rewardCount stays 1.
        Assert.Equal(1, Global.rewardCount);
    }

    [Fact]
    public void OtherVideoAnswersAndTheOfferCap()
    {
        var o = GameOver(Level("Rain"), 0);
        // The GameOver answer skips straight to the share view.
        Global.OnRewardBasedVideoAdDidClose("GameOver");
        AssertShareView(o);
        Assert.False(o.btnHint.activeSelf);

        GameOver(Level("Rain"), 0);
        // HideHint opens a Hint Cancel box; ShowHint then loads the Hint scene within one frame.
        Global.OnRewardBasedVideoAdDidClose("HideHint");
        Assert.Equal("Hint Cancel", Box().name);
        Global.OnRewardBasedVideoAdDidClose("ShowHint");
        Frames(1);
        Assert.Equal("Hint", ActiveScene);

        o = GameOver(Level("Rain"), 0);
        // At a rewardCount of 9 the test expects no further offer: no box opens, the count is left
        // as it is, and the share view follows.
        Global.rewardCount = 9;
        Click(o.btnContinue);
        Assert.True(Box() == null && Global.rewardCount == 9);
        AssertShareView(o);
        Assert.False(o.btnHint.activeSelf);
    }

    [Fact]
    public void HintShowsTheTextsThenItsHintSceneWhichReturnsToGameOver()
    {
        Animator stars = null;
        // Builds HintStars with an Animator, so the hint's route has a scene to land on; stars
        // keeps that animator for the DrawId check.
        OnScene("HintStars", () => { stars = Obj("HintStars", typeof(Animator), typeof(HintStars)).GetComponent<Animator>(); });
        AndroidActivity.hasInternetConnection = true;
        // drawState slot 3 belongs to HintStars, and its value 2 is expected in the DrawId
        // parameter.
        Global.drawState[3] = 2;

        var o = GameOver(Level("Bridge"), 2);
        Click(o.btnHint.GetComponent<Button>());
        Frames(2);
        // Bridge's three lines are recorded in order until the scene changes away from Hint.
        Assert.Equal(new[] { "Watch the street lamps", "Watch the bicycle", "Remember the drawing" }, Shown(() => hintText.text, () => ActiveScene == "Hint"));
        // Showing a hint raises hintCount to 1, and Bridge routes on to HintStars.
        Assert.Equal((1, "HintStars"), (Global.hintCount, ActiveScene));
        Frames(1);
        Assert.Equal(2, stars.GetInteger("DrawId"));

        // Entering this animator state runs its GameState behaviour, which is expected to load
        // GameOver.
        Enter<GameState>(stars, "LoadGameOverSceneWithType0");
        Frames(2);
        Assert.Equal("GameOver", ActiveScene);
        Assert.False(over.btnHint.activeSelf); // the hint was seen: no second one, and continue skips the drawing scene
        Click(over.btnContinue);
        Seconds(1.1f);
        // After a hint has been seen, continue retries Bridge itself, with no drawing scene in
        // between.
        Assert.Equal("Bridge", ActiveScene);
    }

    [Fact]
    public void HintRoutesByLevel()
    {
        // Picture may route to any of three scenes, so the expected names are space-separated
        // choices; 8 s lets each Hint scene finish its texts.
        foreach (var (level, next) in new[] { ("BeforeEnd", "HintGameOver"), ("Kitchen", "GameOver"), ("Picture", "HintWork0 HintLetter HintTube"), ("Callendar", "HintCallendar"), ("Crane", "HintCrane") })
        {
            Global.currentLevelID = Level(level);
            Engine.Load("Hint");
            Seconds(8);
            Assert.Contains(ActiveScene, next.Split(' '));
        }
    }

    [Fact]
    public void EachHintSceneReturnsToGameOver()
    {
        // Slots 0 to 6 get 10 to 16, so each scene can be shown to read its own slot; for example
        // HintRain, at slot 1, expects DrawId 11.
        for (int i = 0; i < 7; i++) Global.drawState[i] = 10 + i;
        var drawn = new[] { typeof(HintSceneDrag0), typeof(HintRain), typeof(HintTunnel), typeof(HintStars), typeof(HintWash), typeof(HintClothing), typeof(HintHands) };
        for (int slot = 0; slot < drawn.Length; slot++)
        {
            Animator a = null;
            Scene(drawn[slot].Name, () => a = Obj("Hint", typeof(Animator), drawn[slot]).GetComponent<Animator>());
            Seconds(5);
            Assert.Equal(10 + slot, a.GetInteger("DrawId"));
            Assert.Equal(drawn[slot].Name, ActiveScene); // the animation, not the script, ends these
            // Set to 5 just before the state fires, to show that the return resets the type to 0.
            Global.gameOverType = 5;
            Enter<GameState>(a, "LoadGameOverSceneWithType0");
            Frames(1);
            Assert.Equal(("GameOver", 0), (ActiveScene, Global.gameOverType));
        }

        // These scenes leave on a timer: each must still be active 0.2 s before its time and be in
        // GameOver 0.2 s after it, for example 3.8 s and 4.2 s for HintCallendar.
        foreach (var (script, seconds) in new[] { (typeof(HintWork0), 2f), (typeof(HintLetter), 2f), (typeof(HintTube), 2f), (typeof(HintCallendar), 4f), (typeof(HintCrane), 6f) })
        {
            Scene(script.Name, () =>
            {
                // HintCrane also needs an Image on its whitescreen object.
                if (script == typeof(HintCrane)) Wire(Add<HintCrane>("Hint")).whitescreen.AddComponent<Image>();
                else Obj("Hint", script);
            });
            Global.gameOverType = 5;
            Seconds(seconds - 0.2f);
            Assert.Equal(script.Name, ActiveScene);
            Seconds(0.4f);
            Assert.Equal(("GameOver", 0), (ActiveScene, Global.gameOverType));
        }

        HintGameOver close = null;
        Scene("HintGameOver", () => { close = Wire(Add<HintGameOver>()); close.btnClosed.SetActive(false); });
        // The close button stays hidden until about 3 s, and closing returns with type 1 rather
        // than 0.
        Seconds(2.9f);
        Assert.False(close.btnClosed.activeSelf);
        Seconds(0.2f);
        Assert.True(close.btnClosed.activeSelf);
        close.OnCloseClicked();
        Frames(1);
        Assert.Equal(("GameOver", 1), (ActiveScene, Global.gameOverType));
    }

    [Fact]
    public void EndingGameOverCountsTheLifeBonusIntoBestScoreAndAchievements()
    {
        for (int i = 0; i < 20; i++) Global.levelCompletion[i] = true;
        // The completion ratio is read back as an integer percent, the value the progress and
        // ending achievement keys are expected to hold.
        int percent = (int)(Global.getCompletion() * 100);
        PlayerPrefs.SetInt("Best", 5000); // not beaten: kept (the End test raises it)
        Global.rewardCount = 1; // 10 lives less 3 kept and 3 for the reward: 4 x 300
        // Type 1 is the ending panel, here with 10 lives.
        var o = GameOver(Level("Rain"), 10, 1);
        Assert.True(o.gameOverType1.activeSelf);
        Assert.Equal("X 10", o.GetComponent<ComputeScore>().tHp.text);
        // After 2.1 s the score count-up has finished: 1200 is reported to the shell and shown,
        // and the share view and home button are up.
        Seconds(2.1f);
        Assert.Contains("reportScore(1200)", AndroidActivity.calls);
        Assert.Equal("Score : 1200", o.GetComponent<ComputeScore>().tScore.text);
        Assert.True(Anim(o).GetBool("Share") && o.btnScreenHome.gameObject.activeSelf);
        // Best stays 5000 because 1200 is lower.
        Assert.Equal(new[] { 5000, percent, percent, 40, 17 }, new[] { "Best", "BestProgress", "ACH_THESTORYENDING", "ACH_ORIENTATION", "ACH_THECREAMOFTHECROP" }.Select(PlayerPrefs.GetInt));
    }

    void BeforeEnd()
    {
        Global.currentLevelID = Level("BeforeEnd");
        // Sets the level ID to BeforeEnd before building and loading that scene.
        Scene("BeforeEnd", () => Obj("BeforeEnd", typeof(BeforeEnd), typeof(SceneFadeInOut)));
        Seconds(2.6f); // the music's 2 s fade-out, then the scene's fade
    }

    [Fact]
    public void BeforeEndWithEveryLevelDoneLeadsToTheEndAndItsFullScore()
    {
        ComputeScore score = null; End end = null;
        // The End scene's ComputeScore is flagged isEnd, and its screen button starts hidden so
        // that the end of the count-up can be detected.
        OnScene("End", () =>
        {
            var go = Obj("End", typeof(Animator));
            score = Wire(go.AddComponent<ComputeScore>()); score.isEnd = true;
            end = Wire(go.AddComponent<End>()); end.screenButton.gameObject.SetActive(false);
        });
        for (int i = 0; i < Global.levelCompletion.Count; i++) Global.levelCompletion[i] = true;
        // Every level is done, which sends BeforeEnd to End; these three values feed the score
        // traced below.
        Global.hp = 5; Global.tap = 400; Global.timeElapsed = 60;
        BeforeEnd();
        Assert.True(Global.isTheEnd);
        Assert.Equal("End", ActiveScene);
        Assert.Equal("The End", Get<Text>(end, "_theEnd").text);

        // 2 lives over 3: 600, +6500, -10 per tap: 3100, +5 per second under 450 s: 5050
        Assert.All(Shown(() => score.tScore.text, () => !end.screenButton.gameObject.activeSelf), l => Assert.StartsWith("Score : ", l));
        // Every sampled label is a score line, and the final 5050 is reported, shown and stored as
        // Best.
        Assert.Contains("reportScore(5050)", AndroidActivity.calls);
        Assert.Equal("Score : 5050", score.tScore.text);
        Assert.Equal(5050, PlayerPrefs.GetInt("Best"));
        Assert.Equal(3, score.starList.Count(s => s.activeSelf));
        // BestProgress is 100 because every level is done.
        Assert.Equal(new[] { 100, 100, 50, 75 }, new[] { "BestProgress", "ACH_NOHINT", "ACH_INGOING", "ACH_SWIFTHANDED" }.Select(PlayerPrefs.GetInt));
        Assert.True(Anim(end).GetBool("Share"));
        // Reaching the End deletes the saved run.
        Assert.False(PlayerPrefs.HasKey("SaveTag"));
        Click(end.screenButton);
        // The screen button sets GoHome on the End animator.
        Assert.True(Anim(end).GetBool("GoHome"));
    }

    [Fact]
    public void BeforeEndWithLevelsLeftLeadsToTheEndingGameOver()
    {
        // levelCompletion is left unset here, so BeforeEnd routes to the ending game over: type 1,
        // lives kept at 2, isTheEnd false.
        Global.hp = 2;
        BeforeEnd();
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal((1, 2, false), (Global.gameOverType, Global.hp, Global.isTheEnd));
        Assert.True(over.gameOverType1.activeSelf);
    }

    [Fact]
    public void ChapterTextShowsACollectedMonologueAndIsSkippedOtherwise()
    {
        SceneText text = null;
        OnScene("Text", () =>
        {
            text = Wire(Obj("Text", typeof(Animator), typeof(SceneFadeInOut)).AddComponent<SceneText>());
            foreach (var f in new[] { "_poetry", "_completion" }) Get<GameObject>(text, f).AddComponent<TextMesh>();
        });
        Global.monologState[0] = 0; // not collected
        // Level 6 with an uncollected monologue skips the Text scene: Kitchen loads with the ID
        // moved to 7, and ACH_MONOLOGUE1 stays 0.
        Global.currentLevelID = 6;
        Engine.Load("Text");
        Frames(1);
        Assert.Equal(("Kitchen", 7, 0), (ActiveScene, Global.currentLevelID, PlayerPrefs.GetInt("ACH_MONOLOGUE1")));

        // With -1 the four lines show in order until FadeOut is set, ACH_MONOLOGUE1 becomes 100,
        // and the scene stays on Text.
        Global.monologState[0] = -1;
        Global.currentLevelID = 6;
        Engine.Load("Text");
        var poetry = Get<GameObject>(text, "_poetry").GetComponent<TextMesh>();
        Assert.Equal(new[] { "The alarm rings again", "I open the curtains to the light", "Birds fly over the city", "Another day begins" },
            Shown(() => poetry.text, () => !Anim(text).GetBool("FadeOut")));
        Assert.Equal(100, PlayerPrefs.GetInt("ACH_MONOLOGUE1"));
        Assert.Equal("Completion ： 0%", Get<GameObject>(text, "_completion").GetComponent<TextMesh>().text);
        Assert.Equal("Text", ActiveScene);
    }

    [Fact]
    public void MessageBoxOkAndCancelCallBackAndClose()
    {
        foreach (bool ok in new[] { true, false })
        {
            Button pressed = null;
            // Type 1 has both buttons; the box stays inactive until Show, and closedDelegate
            // receives whichever button was clicked before the box is gone.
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

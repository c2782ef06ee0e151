/*
 * Drives level flow through SceneDrag1 and the shared Global object: counting taps, pausing and
 * giving up, the timer and its progress bar, the shake after a miss, the routes that end a won
 * level, and GameState transitions to other scenes. Drag1Level builds the HUD and the level, then
 * runs a frame before each test acts, and results are read back from Global, PlayerPrefs and the
 * active scene. Later tests pin down the rules the levels depend on: which levels open or get
 * skipped from collected flags, the four-piece gate on Picture, clamping of difficulty, lives lost
 * on game over, save and load, and music timing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Level flow: the HUD, timer, shake, next level, GameState, difficulty, save and continue, music.
public class FlowTests : Host
{
    /// <summary>
    /// Set by Drag1Level and used by the tests that build that level.
    /// </summary>
    GameButtons hud;
    Drag1 level;
    GameObject button;

    /// <summary>SceneDrag1 (table id 12) as its scene holds it: the HUD canvas and the level with its difficulty, fade and animator.</summary>
    void Drag1Level(float? difficulty = null)
    {
        Global.currentLevelID = 12;
        // With null, any stored difficulty is left as it is.
        if (difficulty != null) PlayerPrefs.SetFloat("SceneDrag1", difficulty.Value);
        Scene("SceneDrag1", () =>
        {
            hud = Hud();
            var go = Obj("Level", typeof(Animator), typeof(SceneFadeInOut));
            go.AddComponent<Difficulty>().key = "SceneDrag1";
            level = go.AddComponent<Drag1>();
            button = Thing("Drag", 2, 0);
            Set(level, "_btnDrag", button); Set(level, "_boy", Obj("Boy")); Set(level, "_canvas", hud.gameObject);
        });
        // One frame lets the scene's components run before the test taps.
        Frames(1);
    }

    /// <summary>
    /// The main camera's blur size: 8 while paused, above 0 while a miss shakes the screen, and 0
    /// after.
    /// </summary>
    static float Blur { get { return UnityEngine.Camera.main.GetComponent<BlurOptimized>().blurSize; } }
    /// <summary>
    /// The first column of a level-table row is the entry's scene name.
    /// </summary>
    static string Name(int id) { return (string)Global.levels[id][0]; }

    [Fact]
    public void TheHudCountsTapsPausesResumesAndGivesUp()
    {
        Drag1Level();
        // x = -3 misses the drag button at x = 2 but still counts as a tap.
        Tap(-3, 0);
        Assert.Equal("Tap : 1", hud.tapText.text);
        Seconds(1);

        hud.PauseButton.onClick.Invoke();
        int score = Global.score;
        // Thirty paused frames must leave the score unchanged; once play resumes, it must start
        // falling again.
        Frames(30);
        Assert.Equal(score, Global.score);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Global.isPaused);
        Assert.True(hud.ResumeButton.gameObject.activeSelf);
        Assert.False(hud.PauseButton.gameObject.activeSelf);
        Assert.Equal(8f, Blur);

        hud.ResumeButton.onClick.Invoke();
        Frames(10);
        Assert.True(Global.score < score);
        Assert.Equal(1, Time.timeScale);
        Assert.False(hud.ResumeButton.gameObject.activeSelf);
        Assert.True(hud.HomeButton.gameObject.activeSelf);
        // PauseSwitch toggles the pause in both directions.
        hud.PauseSwitch();
        Assert.True(Global.isPaused);
        hud.PauseSwitch();
        Assert.False(Global.isPaused);

        hud.PauseButton.onClick.Invoke();
        // Giving up from the pause screen goes to GameOver, costs a life (3 to 2) and restores
        // time scale 1.
        hud.HomeButton.onClick.Invoke();
        Frames(1);
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(2, Global.hp);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ALevelLeftToRunOutOfTimeEndsInGameOverWithALifeLostAndItsDifficultyLowered()
    {
        Drag1Level(0.5f);
        Assert.Equal(130f, Global.gameDuration);
        // Runs in 0.5-second steps: at 65 seconds, half of 130, the progress bar is at half width;
        // at 129 the scene still runs, and by 131 it has ended.
        Engine.Run(65f, 0.5f);
        Assert.True(hud.progress.activeSelf);
        Assert.Equal(0.5f, hud.progress.transform.localScale.x, 1);
        Engine.Run(64f, 0.5f);
        Assert.Equal("SceneDrag1", ActiveScene);

        Engine.Run(2f, 0.5f);
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(2, Global.hp);
        Assert.Equal(1, Global.deadCount);
        // A time-out lowers the stored difficulty by 0.1, from 0.5 to 0.4, and counts one death.
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("SceneDrag1"), 4);
    }

    [Fact]
    public void AMissShakesAndTapsAreIgnoredMeanwhile()
    {
        Drag1Level();
        // A miss starts the shake: the level is scaled up in y and the camera is blurred.
        Tap(-3, 0);
        Assert.True(Global.isShaking);
        Assert.True(level.transform.localScale.y > 1f);
        Assert.True(Blur > 0f);

        // A tap during the shake is neither counted, so the counter stays at the miss's 1, nor
        // passed to the level, so Drag stays false.
        Tap(button);
        Assert.Equal(1, Global.tap);
        Assert.False(level.GetComponent<Animator>().GetBool("Drag"));

        // After a second the shake is over, and the same tap now counts and sets Drag.
        Seconds(1);
        Assert.False(Global.isShaking);
        Assert.Equal(0f, Blur);
        Tap(button);
        Assert.Equal(2, Global.tap);
        Assert.True(level.GetComponent<Animator>().GetBool("Drag"));
    }

    [Theory]
    [InlineData("sceneEnding")]
    [InlineData("GotoNextScene")]
    [InlineData("GameState")]
    public void AWonLevelsSceneEndingMarksItCompleteAndLoadsTheNextEntry(string route)
    {
        Drag1Level();
        Tap(button);
        var animator = level.GetComponent<Animator>();
        // Three ways to end a won level: the fade's sceneEnding flag, the animator entering Drag2
        // where GotoNextScene runs, or the GameState GotoNextLevel.
        if (route == "sceneEnding") level.GetComponent<SceneFadeInOut>().sceneEnding = true;
        if (route == "GotoNextScene") Enter<GotoNextScene>(animator, "Drag2");
        if (route == "GameState") Enter<GameState>(animator, "GotoNextLevel");
        Seconds(1);

        // A second later entry 13, SceneSnuggle, is active, entry 12 is marked complete and the
        // new id is saved under "GD currentLevelID".
        Assert.Equal("SceneSnuggle", ActiveScene);
        Assert.True(Global.levelCompletion[12]);
        Assert.Equal(13, Global.currentLevelID);
        Assert.Equal(13, PlayerPrefs.GetInt("GD currentLevelID"));
    }

    [Theory]
    [InlineData("ReplayCurrentLevel", "SceneDrag1", 3)]
    [InlineData("GameOver", "GameOver", 2)]
    [InlineData("LoadGameOverSceneWithType0", "GameOver", 3)]
    [InlineData("Achievement", "AchievementScene", 3)]
    [InlineData("Home", "HomeScene", 3)]
    public void GameStatesLeaveTheLevel(string state, string scene, int hp)
    {
        Drag1Level();
        var old = level;
        // Only the GameOver state costs a life; ReplayCurrentLevel reloads SceneDrag1, and every
        // other state leaves hp at 3.
        Enter<GameState>(level.GetComponent<Animator>(), state);
        Frames(1);
        Assert.Equal(scene, ActiveScene);
        // A destroyed Unity object compares as false, which is how the old level is shown to be
        // gone.
        Assert.False(old);
        Assert.Equal(hp, Global.hp);
    }

    [Fact]
    public void DifficultySetsTheLevelLengthAndAWinRaisesIt()
    {
        // SetDifficulty puts every level key at 0.5, so Drag1Level without an argument also runs
        // at 0.5 and lasts 130 seconds.
        Global.SetDifficulty(0.5f);
        Drag1Level();
        Assert.Equal(130f, Global.gameDuration);
        // Tapping the drag button wins and raises this key by 0.2 to 0.7, while other keys such as
        // Kitchen stay at 0.5.
        Tap(button);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("SceneDrag1"), 4);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Kitchen"));
        // The total is an average over 43 keys: one key 0.2 higher lifts it by 0.2 / 43, about
        // 0.0047.
        Assert.Equal(0.5f + 0.2f / 43, Global.ComputeTotalDifficulty(), 4);
    }

    [Fact]
    public void ARunSavedByLoadLevelIsOfferedAtHomeAndContinueRestoresIt()
    {
        Drag1Level();
        // These values differ from a fresh run, so Continue can be seen restoring them.
        Global.hp = 1; Global.tap = 7; Global.timeElapsed = 42f;
        // LoadLevel(12) leaves a saved run that the home scene offers on its load page, while hp
        // reads 3 at home.
        Global.LoadLevel(12);
        MenuButtons menu = null;
        Scene("HomeScene", () => menu = Wire(Obj("Menu", typeof(RectTransform)).AddComponent<MenuButtons>()));
        Frames(1);
        Assert.True(menu.LoadPage.activeSelf);
        Assert.Equal(3, Global.hp);

        menu.OnContinueClicked();
        Frames(1);
        Assert.Equal("SceneDrag1", ActiveScene);
        Assert.Equal(12, Global.currentLevelID);
        Assert.Equal(1, Global.hp);
        Assert.Equal(7, Global.tap);
        var bgm = Get<AudioSource>(Global, "audioBGM");
        Assert.True(bgm.isPlaying);
        // Continue resumes the background music from the saved elapsed time of 42 seconds.
        Assert.Equal(42f, bgm.time);

        Engine.Load("HomeScene");
        Frames(1);
        // Restart drops the saved run: the page hides at once and stays hidden after home is
        // reloaded.
        menu.OnRestartClicked();
        Assert.False(menu.LoadPage.activeSelf);
        Engine.Load("HomeScene");
        Frames(1);
        Assert.False(menu.LoadPage.activeSelf);
    }

    [Fact]
    public void MusicPlaysPausesAndStopsWhileThePlayTimeCountsAndEffectsPlayAtTheirVolume()
    {
        var bgm = Get<AudioSource>(Global, "audioBGM");
        // At start the background clip is already loaded and playing at volume 0.
        var preloaded = bgm.clip;
        Assert.Equal("background", preloaded.name);
        Assert.True(bgm.isPlaying);
        Assert.Equal(0f, bgm.volume);

        Global.PlayBGM("background", 3f, true);
        // Asking for the clip already loaded keeps the same clip object and sets looping.
        Assert.Same(preloaded, bgm.clip);
        Assert.True(bgm.loop);
        Global.SetBGMVolume(0.8f);
        Assert.Equal(0.8f, bgm.volume);
        Seconds(1);
        // One second of play, one paused, then one more of play: timeSpend counts 2 seconds,
        // leaving out the paused time.
        Global.pauseBGM();
        Assert.False(bgm.isPlaying);
        Seconds(1);
        Global.resumeBGM();
        Assert.True(bgm.isPlaying);
        Seconds(1);
        // Stopping resets the elapsed time to 0 and sets the volume back to bgmVolume.
        Global.StopBGM();
        Assert.False(bgm.isPlaying);
        Assert.Equal(2f, Global.timeSpend, 1);
        Assert.Equal(0f, Global.timeElapsed);
        Assert.Equal(Global.bgmVolume, bgm.volume);

        Global.musicOn = false;
        // With music off, PlayBGM starts nothing, though the volume still follows bgmVolume.
        Global.PlayBGM("background", 0f, true);
        Global.SetBGMVolume(0.1f);
        Assert.False(bgm.isPlaying);
        Assert.Equal(Global.bgmVolume, bgm.volume);

        // Effects play as one-shots on a separate source at the volume passed in; the last
        // recorded one-shot holds the clip and 0.3.
        Global.PlayEffect("Pencil1", 0.3f);
        var shot = Get<AudioSource>(Global, "effectAudioSource").oneShots.Last();
        Assert.Equal("Pencil1", shot.Key.name);
        Assert.Equal(0.3f, shot.Value);
    }

    // ---- the rules the levels rest on ----

    [Theory]
    [InlineData(16, "ballonState", 19)]
    [InlineData(17, "flowerState", 19)]
    [InlineData(18, "milkState", 19)]
    [InlineData(23, "markerState", 27)]
    [InlineData(24, "craneState", 27)]
    [InlineData(25, "letterState", 27)]
    [InlineData(26, "watchState", 27)]
    [InlineData(40, "coinState", 46)]
    [InlineData(56, "umbrellaState", 59)]
    public void LoadNextLevelOpensAHiddenLevelOnlyWhenItsItemsWereCollectedElseSkipsIt(int id, string items, int skipTo)
    {
        SceneFadeInOut fade = null;
        Scene("Text", () => fade = Add<SceneFadeInOut>());
        var list = Get<List<bool>>(Global, items);
        // With every flag false, leaving entry id - 1 loads entry id, e.g. 15 goes to 16 for
        // ballonState.
        for (int i = 0; i < list.Count; i++) list[i] = false;
        Global.currentLevelID = id - 1;
        fade.LoadNextLevel();
        Frames(1);
        Assert.Equal(Name(id), ActiveScene);

        // With the last flag set, the same step jumps to skipTo instead, e.g. from 15 straight to
        // 19.
        list[list.Count - 1] = true;
        Global.currentLevelID = id - 1;
        fade.LoadNextLevel();
        Frames(1);
        Assert.Equal(skipTo, Global.currentLevelID);
        Assert.Equal(Name(skipTo), ActiveScene);
    }

    [Fact]
    public void PictureOpensOnlyWithAllFourPieces()
    {
        SceneFadeInOut fade = null;
        Scene("Clothing", () => fade = Add<SceneFadeInOut>());
        // From entry 52, pictureState[3] decides the next scene: false goes to DrawHands, true
        // opens Picture.
        Global.pictureState[3] = false;
        Global.currentLevelID = 52;
        fade.LoadNextLevel();
        Frames(1);
        Assert.Equal("DrawHands", ActiveScene);

        Global.pictureState[3] = true;
        Global.currentLevelID = 52;
        fade.LoadNextLevel();
        Frames(1);
        Assert.Equal("Picture", ActiveScene);
    }

    [Fact]
    public void DifficultyStartsAtZeroAndStaysBetweenZeroAndOne()
    {
        Difficulty d = null;
        Engine.Build(() => { d = Add<Difficulty>(); d.key = "Fresh"; });
        // A key with no stored value is written as soon as the component is built.
        Assert.True(PlayerPrefs.HasKey("Fresh"));
        // Failing at 0 stays at 0; six wins at 0.2 each would give 1.2 but stop at 1, both in
        // storage and in GetValue.
        d.Failed();
        Assert.Equal(0f, PlayerPrefs.GetFloat("Fresh"));
        for (int i = 0; i < 6; i++) d.Succeed();
        Assert.Equal(1f, d.GetValue());
        Assert.Equal(1f, PlayerPrefs.GetFloat("Fresh"));
    }

    [Fact]
    public void OnlyATimeOutCostsALifeAndLivesStopAtZero()
    {
        Global.hp = 1;
        // Type 1 goes to GameOver without costing a life; type 0 costs one each time, but hp stops
        // at 0 after two calls from 1, and deadCount counts only the two type-0 ends.
        Global.GameOverWithType(1);
        Frames(1);
        Assert.Equal("GameOver", ActiveScene);
        Assert.Equal(1, Global.hp);
        Assert.Equal(1, Global.gameOverType);
        Global.GameOverWithType(0);
        Global.GameOverWithType(0);
        Assert.Equal(0, Global.hp);
        Assert.Equal(2, Global.deadCount);
        Assert.Equal(0, Global.gameOverType);
    }

    [Fact]
    public void SaveDataAndLoadDataKeepEveryListAndCounter()
    {
        // Collects the public List<int> and List<bool> fields of GlobalObject by reflection,
        // fifteen in all, so each is checked without being named.
        var ints = typeof(GlobalObject).GetFields().Where(f => f.FieldType == typeof(List<int>)).Select(f => (List<int>)f.GetValue(Global)).ToList();
        var bools = typeof(GlobalObject).GetFields().Where(f => f.FieldType == typeof(List<bool>)).Select(f => (List<bool>)f.GetValue(Global)).ToList();
        Assert.Equal(15, ints.Count + bools.Count);
        // Ints hold 1, 2, 3… and bools alternate false and true; after saving they are overwritten
        // with -1 and all true, so only a real load brings the patterns back.
        foreach (var l in ints) for (int i = 0; i < l.Count; i++) l[i] = i + 1;
        foreach (var l in bools) for (int i = 0; i < l.Count; i++) l[i] = i % 2 == 1;
        Global.currentLevelID = 30; Global.previousLevelID = 29; Global.hp = 1; Global.tap = 9; Global.score = 5; Global.timeSpend = 12f;
        Global.SaveData("SaveTag");

        foreach (var l in ints) for (int i = 0; i < l.Count; i++) l[i] = -1;
        foreach (var l in bools) for (int i = 0; i < l.Count; i++) l[i] = true;
        Global.currentLevelID = 0; Global.hp = 3; Global.tap = 0; Global.score = 0; Global.timeSpend = 0;
        Global.LoadData();

        foreach (var l in ints) Assert.Equal(Enumerable.Range(1, l.Count), l);
        foreach (var l in bools) Assert.Equal(Enumerable.Range(0, l.Count).Select(i => i % 2 == 1), l);
        Assert.Equal(new[] { 30, 29, 1, 9, 5 }, new[] { Global.currentLevelID, Global.previousLevelID, Global.hp, Global.tap, Global.score });
        Assert.Equal(12f, Global.timeSpend);
        // After SaveData with a tag, IsSaveDataHasTag reports true.
        Assert.True(Global.IsSaveDataHasTag());
    }
}

// Secret items, life bonuses, monologues, achievements, the secrets overview, the unlock badge and GameDataSO,
// collected by taps in a level (Work0, level 9, chapter 1) after the home screen rolled the layout.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each fact, so the constructor's Home() runs before every test
/// and each one reads the Global state lists as that call left them.
/// </summary>
public class CollectibleTests : Host
{
    public CollectibleTests() { Home(); }

    /// <summary>
    /// Each call makes a new 1×1 sprite, so Assert.Same can tell the sprites in one list apart by
    /// reference.
    /// </summary>
    static Sprite Art() { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); }
    /// <summary>
    /// Shown means both active and tappable; a pickup showing a decoy stays active with its
    /// collider turned off, which the decoy tests below tell apart through this check.
    /// </summary>
    static bool Shown(Component c) { return c.gameObject.activeSelf && c.GetComponent<BoxCollider>().enabled; }
    /// <summary>
    /// The sprite a pickup shows is read from the SpriteRenderer on the object in its "icon" field,
    /// not from the pickup itself.
    /// </summary>
    static Sprite Look(Component pickup) { return Get<GameObject>(pickup, "icon").GetComponent<SpriteRenderer>().sprite; }

    /// <summary>Level 9 (Work0) with its HUD, fade and the collectibles placed(level) puts under it; rebuilt at each load.</summary>
    static void Work(Action<Transform> placed)
    {
        // The level id is set before the load is queued, so the level scene already sees 9 when it
        // starts.
        Global.currentLevelID = 9;
        Scene("Work0", () =>
        {
            var go = Obj("Work0", typeof(Animator), typeof(Difficulty), typeof(SceneFadeInOut));
            go.GetComponent<Difficulty>().key = "Work0";
            var hud = Wire(Get<GameObject>(Wire(go.AddComponent<Work0>()), "_canvas").AddComponent<GameButtons>());
            // The HUD's progress and white-screen objects each get an Image component here.
            hud.progress.AddComponent<Image>(); hud.whiteScreen.AddComponent<Image>();
            placed(go.transform);
        });
        // One frame lets the queued load act and the built objects start before the caller looks
        // at them.
        Frames(1);
    }

    /// <summary>A life bonus or monologue at (x, 0) under parent: slot id, decoy sprite (-1: none), girl and two decoys.</summary>
    static T Pickup<T>(Transform parent, int id, float x, int decoy = -1) where T : MonoBehaviour
    {
        var go = Thing(typeof(T).Name + id, x, 0);
        go.transform.SetParent(parent);
        var p = go.AddComponent<T>();
        Set(p, "icon", Obj("Icon", typeof(SpriteRenderer)));
        // With two sprites, decoy index 1 shows spriteList[1] and index 0 shows spriteList[0], as
        // the decoy and RandomActive tests check.
        Set(p, "spriteList", new List<Sprite> { Art(), Art() });
        Set(p, "Id", id); Set(p, "unselectedId", decoy); Set(p, "randomUnselected", false);
        return Wire(p);
    }

    static SecretItem Item(SecretItem.eType type, int id, float x, int decoy = -1)
    {
        // The item's renderer starts with its own sprite, and spriteList gets another; a decoy
        // index of 0 later swaps in spriteList[0].
        var go = Thing(type.ToString() + id, x, 0, 1, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = Art();
        var item = go.AddComponent<SecretItem>();
        item.type = type; item.Id = id; item.unselectedId = decoy; item.spriteList.Add(Art());
        return item;
    }

    /// <summary>The chapter text scene "Text" at the given level (SceneText with its fade); one frame run.</summary>
    static SceneText Chapter(int level)
    {
        Global.currentLevelID = level;
        SceneText text = null;
        Scene("Text", () =>
        {
            text = Wire(Obj("Text", typeof(Animator), typeof(SceneFadeInOut)).AddComponent<SceneText>());
            // The scene's _poetry and _completion objects need a TextMesh each, since the tests
            // read the poem from _poetry.
            Get<GameObject>(text, "_poetry").AddComponent<TextMesh>(); Get<GameObject>(text, "_completion").AddComponent<TextMesh>();
        });
        Frames(1);
        return text;
    }

    [Fact]
    public void ASecretItemPlacedPerTheLayoutIsCollectedByATapAndOpensItsHiddenLevel()
    {
        // place is an index into secretIdList, not an id: the item placed must carry the id
        // secretIdList[place].
        var place = Global.secretIdList.FindIndex(id => Global.flowerState[id]); // a spot whose flower the layout shows
        Secret secret = null;
        Work(level =>
        {
            // The holder is inactive, so the four templates stay inert, and the only live
            // SecretItem is the copy Secret puts under itself.
            var prefabs = Obj("Prefabs"); prefabs.SetActive(false);
            secret = Obj("Secret", typeof(SpriteRenderer)).AddComponent<Secret>();
            secret.transform.SetParent(level); secret.transform.position = new Vector3(2, 1, 0);
            secret.GetComponent<SpriteRenderer>().sortingOrder = 4;
            secret.currentSecretId = place;
            // There are four templates with ids 0 to 3, one for each value secretIdList can hold,
            // since the GameDataSO test shows that list is a reordering of 0 to 3.
            secret.prefabSecretList = Enumerable.Range(0, 4).Select(i => Item(SecretItem.eType.Flower, i, 0).gameObject).ToList();
            secret.prefabSecretList.ForEach(p => p.transform.SetParent(prefabs.transform));
        });
        // This second frame is the one in which Secret places its item as its first child.
        Frames(1);
        var item = secret.transform.GetChild(0).GetComponent<SecretItem>();
        Assert.Equal(Global.secretIdList[place], item.Id);
        Assert.True(Shown(item));
        // The copy takes Secret's own position (2, 1, 0) and sorting order 4.
        Assert.Equal((new Vector3(2, 1, 0), 4), (item.transform.position, item.GetComponent<SpriteRenderer>().sortingOrder));

        Tap(item.gameObject);
        // One tap on the shown flower leaves every flowerState entry false, so the layout's only
        // shown flower is taken.
        Assert.All(Global.flowerState, Assert.False);
        Seconds(0.3f);
        // After 0.3 s the item's renderer has faded fully to Color.clear.
        Assert.Equal(Color.clear, item.GetComponent<SpriteRenderer>().color);

        Chapter(15); // its monologue not collected: the chapter passes on, past the balloon level still hidden
        Assert.Equal(("Rose", 17), (ActiveScene, Global.currentLevelID));
    }

    [Fact]
    public void ALifeBonusTappedAddsALifeTheIconsShow()
    {
        // slot is the first life bonus the layout keeps on.
        int slot = Global.hpBonusState.IndexOf(true);
        HPBonus bonus = null; HPIcon icon = null; MonologIcon monologIcon = null;
        Work(level =>
        {
            bonus = Pickup<HPBonus>(level, slot, 3);
            icon = Wire(Add<HPIcon>()); monologIcon = Wire(Add<MonologIcon>());
            foreach (var c in new Component[] { icon, monologIcon }) { Get<GameObject>(c, "_text").AddComponent<Text>(); Get<GameObject>(c, "_image").AddComponent<Image>(); }
        });
        Func<string> lives = () => Get<GameObject>(icon, "_text").GetComponent<Text>().text;
        Assert.True(Shown(bonus));
        Assert.Same(bonus.girl, Look(bonus));
        // Lives start at 3, shown as "X 3".
        Assert.Equal("X 3", lives());

        Tap(bonus.gameObject);
        Assert.Equal(4, Global.hp);
        Assert.False(Global.hpBonusState[slot]);
        Assert.Equal("X 4", lives());
        Assert.Equal("X 4", Get<GameObject>(monologIcon, "_text").GetComponent<Text>().text); // a copy of HPIcon: the lives too
        Seconds(0.3f);
        Assert.False(bonus.gameObject.activeSelf);
        // This taps the bonus's old spot at x = 3; with the bonus gone, hp stays 4.
        Tap(3, 0);
        Assert.Equal(4, Global.hp);
    }

    [Fact]
    public void AMonologueTappedMakesItsChapterTextShow()
    {
        int id = Enumerable.Range(3, 3).First(i => Global.monologState[i] > 0); // chapter 1 holds slots 3 to 5
        Monolog monolog = null;
        // The monologue is placed at x = -3, left of the life bonus spot that the other tests use.
        Work(level => monolog = Pickup<Monolog>(level, id, -3));
        Assert.True(Shown(monolog));

        Tap(monolog.gameObject);
        Seconds(0.3f);
        Assert.False(monolog.gameObject.activeSelf);
        var text = Chapter(15);
        // After 1.6 s the scene is still "Text", and the poem of the collected monologue is on
        // _poetry.
        Seconds(1.6f);
        Assert.Equal("Text", ActiveScene);
        Assert.Equal("I drew a picture of you", Get<GameObject>(text, "_poetry").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void AnAchievementSetInPlayIsOnTheAchievementsScreenAfterTheGameRestarts()
    {
        // Slot 3 is marked collected (-1) before the chapter text scene runs.
        Global.monologState[3] = -1;
        Chapter(15); // the collected monologue's text gives its achievement
        // This stands for the restart in the test's name: the object holding Global's components
        // is destroyed before the achievements screen loads.
        UnityEngine.Object.DestroyImmediate(Global.gameObject);

        Achievement screen = null;
        Scene("AchievementScene", () =>
        {
            screen = Wire(Add<Achievement>());
            var row = Wire(screen.prefabItem.AddComponent<AchievementItem>());
            // The text is put under the row, so each copy of the template carries its own text.
            row.txtAchievement.transform.SetParent(row.transform);
            // The template itself is hidden, so only its copies show.
            screen.prefabItem.SetActive(false);
        });
        Frames(1);
        // Rows follow AchievementType order, so the child index is the enum value.
        var shown = screen.content.transform.GetChild((int)AchievementType.ACH_MONOLOGUE2).GetComponent<AchievementItem>();
        Assert.Equal("ACH_MONOLOGUE2 : 100%", shown.txtAchievement.text);
        Assert.Equal(100, Global.GetComponent<AchievementManager>().GetAchievement((int)AchievementType.ACH_MONOLOGUE2).progress);
    }

    [Fact]
    public void TheSecretsOverviewShowsFoundAndMissingSecrets()
    {
        // All flowers are false (taken, as in the first test), and chapter 1's monologue slots 3
        // to 5 are all collected.
        for (int i = 0; i < Global.flowerState.Count; i++) Global.flowerState[i] = false;
        for (int i = 3; i < 6; i++) Global.monologState[i] = -1;
        Func<bool, HiddenLevels> overview = found =>
        {
            var h = Wire(Add<HiddenLevels>()); h.showFound = found;
            // There are nine monologue objects, one per group of three slots; group g holds slots
            // 3g to 3g + 2, as the GameDataSO test shows.
            h.sMonologList = Enumerable.Range(0, 9).Select(i => Obj("Monolog" + i)).ToList();
            return h;
        };
        HiddenLevels foundView = null, missingView = null;
        Scene("HiddenLevels", () => { foundView = overview(true); missingView = overview(false); });
        Frames(1);

        // The flags are checked in this order: flower, chapter 1's monologue, marker, balloon and
        // chapter 0's monologue. The found view shows the first two and the missing view the last
        // three.
        Func<HiddenLevels, bool[]> on = h => new[] { h.sFlower, h.sMonologList[1], h.sMarker, h.sBallon, h.sMonologList[0] }.Select(g => g.activeSelf).ToArray();
        Assert.Equal(new[] { true, true, false, false, false }, on(foundView));
        Assert.Equal(new[] { false, false, true, true, true }, on(missingView));
    }

    [Fact]
    public void TheUnlockBadgeShowsOnceOnTheFirstTapOfTheCalendar()
    {
        // Level 23 is set before the calendar scene loads.
        Global.currentLevelID = 23;
        GameObject badge = null; List<GameObject> days = null;
        Scene("Callendar", () =>
        {
            var go = Obj("Callendar", typeof(Animator), typeof(AudioSource), typeof(Difficulty));
            go.GetComponent<Difficulty>().key = "Callendar";
            var level = Wire(go.AddComponent<Callendar>());
            var hud = Wire(Get<GameObject>(level, "_canvas").AddComponent<GameButtons>());
            hud.progress.AddComponent<Image>(); hud.whiteScreen.AddComponent<Image>();
            // There are six days at x = -5, -3, -1, 1, 3, 5.
            Set(level, "_dayList", days = Enumerable.Range(0, 6).Select(i => Thing("Day" + i, 2 * i - 5, 0, 1, typeof(SpriteRenderer))).ToList());
            badge = Get<GameObject>(level, "_prefabUnlock");
            badge.AddComponent<SpriteRenderer>();
            // With startOnAwake off, the badge waits for the first tap, so its alpha starts at 0.
            badge.AddComponent<Unlock>().startOnAwake = false;
        });
        Frames(1);
        var look = badge.GetComponent<SpriteRenderer>();
        Assert.Equal(0f, look.color.a);

        var alpha = new List<float>();
        Tap(days[0]);
        // Alpha is sampled each frame until the badge turns itself off, capped at 200 frames; at
        // frame 15 a second day is tapped in place of that frame's Frames(1), and it must not
        // restart the fade.
        for (int f = 0; badge.activeSelf && f < 200; f++) { if (f == 15) Tap(days[1]); else Frames(1); alpha.Add(look.color.a); }
        // top is the frame of peak alpha; the two checks below need the values to rise up to it
        // and fall after it.
        int top = alpha.IndexOf(alpha.Max());
        Assert.Equal(2, Global.tap);
        Assert.InRange(alpha[top], 0.95f, 1f);
        Assert.Equal(alpha.Take(top + 1).OrderBy(a => a), alpha.Take(top + 1));                  // one fade in
        Assert.Equal(alpha.Skip(top).OrderByDescending(a => a), alpha.Skip(top));                // one fade out
        Assert.InRange(alpha.Count, 115, 125);                                                   // 0.5 s + 1.5 s
        Assert.False(badge.activeSelf);
    }

    [Fact]
    public void GameDataResetSizesTheListsAndEachNewGameRollsALayoutByTheBestScore()
    {
        var data = ScriptableObject.CreateInstance<GameDataSO>();
        data.ResetData();
        // A second reset must leave the lists at the same sizes, not grow them.
        data.ResetData(); // a new run resets the same asset again
        Assert.Equal(new[] { 0, 1, 2, 3 }, data.secretIdList);
        Assert.Equal(Enumerable.Repeat(-1, 27), data.monologState);
        Assert.Equal(Enumerable.Repeat(-1, 7), data.drawState);
        var items = new[] { data.hpBonusState, data.markerState, data.watchState, data.coinState, data.umbrellaState, data.ballonState,
            data.flowerState, data.milkState, data.craneState, data.letterState, data.pictureState };
        // The list sizes are 24 life bonuses, then 3, 3, 4, 4, 1, 4, 4, 5, 4 and 4 for the other
        // items, all set true by the reset.
        Assert.Equal(new[] { 24, 3, 3, 4, 4, 1, 4, 4, 5, 4, 4 }, items.Select(l => l.Count));
        Assert.All(items, l => Assert.All(l, Assert.True));

        Func<int[]> counts = () => new[] { data.markerState, data.watchState, data.coinState, data.umbrellaState, data.flowerState,
            data.milkState, data.craneState, data.letterState }.Select(l => l.Count(b => b)).ToArray();
        data.GenerateGameData();
        Assert.Equal(new[] { 0, 1, 2, 3 }, data.secretIdList.OrderBy(i => i));
        // With the tutorial on and no best score stored, 10 to 15 of the 24 bonuses stay on, slot
        // 0 among them.
        Assert.InRange(data.hpBonusState.Count(b => b), 10, 15);
        Assert.True(data.hpBonusState[0]); // tutorial on
        Assert.All(counts(), c => Assert.InRange(c, 2, 3));
        // Group 2 (slots 6 to 8) always comes out as 0, 1, 1.
        Assert.Equal(new[] { 0, 1, 1 }, data.monologState.Skip(6).Take(3));
        // Each of the nine groups of three holds exactly one 0.
        Assert.All(Enumerable.Range(0, 9), g => Assert.Equal(1, data.monologState.Skip(3 * g).Take(3).Count(m => m == 0)));
        // The single balloon stays on, no pictures are on, and 80 levels are not completed.
        Assert.Equal((true, 0, 80), (data.ballonState.Single(), data.pictureState.Count(b => b), data.levelCompletion.Count(b => !b)));

        // With the best score at ComputeScore.maxScore and the tutorial off, the roll gives
        // exactly 7 bonuses and one of each counted item.
        PlayerPrefs.SetInt("Best", ComputeScore.maxScore);
        data.tutorialOn = false;
        data.GenerateGameData();
        Assert.Equal(7, data.hpBonusState.Count(b => b));
        Assert.All(counts(), c => Assert.Equal(1, c));
    }

    // The rules these rest on.
    [Fact]
    public void PickupsLeftOutOfTheLayoutShowTheirDecoyAndCannotBeTakenOrHide()
    {
        // off and lastOff are the first and last bonus slots the layout left out; the test gives
        // them different setups.
        int off = Global.hpBonusState.IndexOf(false), lastOff = Global.hpBonusState.LastIndexOf(false);
        int flower = Global.flowerState.IndexOf(false);
        HPBonus decoy = null, hidden = null; SecretItem item = null;
        Work(level =>
        {
            // The first left-out bonus gets decoy sprite 1 and stays active; the last one has no
            // decoy (-1), so it is hidden entirely.
            decoy = Pickup<HPBonus>(level, off, -3, 1);
            hidden = Pickup<HPBonus>(level, lastOff, 0);
            (item = Item(SecretItem.eType.Flower, flower, 3, 0)).transform.SetParent(level);
        });
        Assert.True(decoy.gameObject.activeSelf && !Shown(decoy));
        Assert.Same(decoy.spriteList[1], Look(decoy));
        Assert.False(hidden.gameObject.activeSelf);
        Assert.True(item.gameObject.activeSelf && !Shown(item));
        Assert.Same(item.spriteList[0], item.GetComponent<SpriteRenderer>().sprite);

        Tap(decoy.gameObject);
        Seconds(1); // the miss's shake
        Tap(item.gameObject);
        // Neither tap changed anything: hp stays 3, and a flower is still marked in flowerState.
        Assert.Equal(3, Global.hp);
        Assert.Contains(true, Global.flowerState);
    }

    [Fact]
    public void RandomActiveWakesEveryChildAndOffersOnlyTheOneItChose()
    {
        // These are the first three bonus slots the layout keeps on.
        var slots = Enumerable.Range(0, 24).Where(i => Global.hpBonusState[i]).Take(3).ToList();
        List<HPBonus> bonuses = null;
        Work(level =>
        {
            var spot = Obj("Spot", typeof(RandomActive));
            spot.transform.SetParent(level);
            bonuses = slots.Select((s, i) => Pickup<HPBonus>(spot.transform, s, 3 * i - 3, 0)).ToList();
            // All three start inactive; the asserts below require RandomActive to reactivate each
            // one.
            bonuses.ForEach(b => b.gameObject.SetActive(false));
        });
        Assert.All(bonuses, b => Assert.True(b.gameObject.activeSelf));
        var chosen = Assert.Single(bonuses, Shown);
        Assert.Same(chosen.girl, Look(chosen));
        // The two not chosen show spriteList[0], their decoy index 0, instead of the girl.
        Assert.All(bonuses.Where(b => b != chosen), b => Assert.Same(b.spriteList[0], Look(b)));
    }

    [Fact]
    public void ATappedMonologueClearsItsGroupOfThreeAndItsSiblingsNoLongerShow()
    {
        var shown = Enumerable.Range(3, 3).Where(i => Global.monologState[i] > 0).ToList(); // two of the three
        // This keeps the other groups' states, which the tap must leave unchanged.
        var others = Global.monologState.Where((m, i) => i < 3 || i > 5).ToList();
        Work(level => shown.ForEach(i => Pickup<Monolog>(level, i, 3 * i - 12)));
        // Only active Monolog objects are listed; the last one is the one tapped.
        var monologs = UnityEngine.Object.FindObjectsOfType<Monolog>();
        Assert.Equal(2, monologs.Count(Shown));

        Tap(monologs.Last().gameObject);
        Assert.Equal(new[] { -1, -1, -1 }, Global.monologState.Skip(3).Take(3));
        Assert.Equal(others, Global.monologState.Where((m, i) => i < 3 || i > 5));
        // Reloading reruns Work's builder, which places the same two monologues again;
        // FindObjectsOfType lists only active objects, so none may be left active.
        Engine.Load("Work0");
        Frames(1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Monolog>());
    }
}

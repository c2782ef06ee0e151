// The host's part in the tests: a clean engine and PlayerPrefs per test, a scene's objects built as the scene
// file would hold them, frames and taps driven through the stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Host : IDisposable
{
    protected Host()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Engine.ThrowExceptions = true;
        Screen.width = 1920; Screen.height = 1080;
        // Every scene file of the game holds a camera and an event system.
        SceneManager.sceneLoaded += (s, m) => { if (m == LoadSceneMode.Single) Camera(); };
    }

    public void Dispose() { Engine.ThrowExceptions = false; Engine.Reset(); }

    protected static GlobalObject Global { get { return GlobalObject.Instance; } }

    /// <summary>Each time the scene is loaded, build() makes its objects (Awake runs once their fields are set).</summary>
    protected static void OnScene(string name, Action build)
    {
        SceneManager.sceneLoaded += (s, m) => { if (s.name == name) build(); };
    }

    /// <summary>Loads a scene now and builds it.</summary>
    protected static void Scene(string name, Action build)
    {
        OnScene(name, build);
        Engine.Load(name);
    }

    /// <summary>Loads HomeScene (built again at each load): the menu canvas with MenuButtons and MenuScene, five stars; one frame run.</summary>
    protected static MenuButtons Home()
    {
        MenuButtons menu = null;
        Scene("HomeScene", () =>
        {
            menu = Wire(Obj("Canvas", typeof(RectTransform), typeof(MenuButtons), typeof(MenuScene)).GetComponent<MenuButtons>());
            for (int i = 0; i < 5; i++) menu.starList.Add(Obj("Star" + i));
        });
        Frames(1);
        return menu;
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    protected static GameObject Camera()
    {
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(BlurOptimized)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        new GameObject("EventSystem", typeof(EventSystem));
        return cam;
    }

    protected static GameObject Obj(string name, params Type[] types) { return new GameObject(name, types); }
    protected static T Add<T>(string name = null) where T : Component { return new GameObject(name ?? typeof(T).Name).AddComponent<T>(); }

    /// <summary>An object at a world point with a 2D box collider (and a 3D box for ray hits) of the given size.</summary>
    protected static GameObject Thing(string name, float x, float y, float size = 1f, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.position = new Vector3(x, y, 0);
        var box2 = go.GetComponent<BoxCollider2D>() ?? go.AddComponent<BoxCollider2D>();
        box2.size = new Vector2(size, size);
        var box3 = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box3.size = new Vector3(size, size, size);
        return go;
    }

    /// <summary>The HUD canvas a level's _canvas names: GameButtons with its tap label, progress, white screen and buttons.</summary>
    protected static GameButtons Hud()
    {
        var hud = Add<GameButtons>("Canvas");
        hud.tapText = Add<Text>("TapText");
        hud.progress = Obj("Progress", typeof(Image)); hud.whiteScreen = Obj("WhiteScreen", typeof(Image));
        hud.PauseButton = Add<Button>(); hud.ResumeButton = Add<Button>(); hud.HomeButton = Add<Button>();
        return hud;
    }

    /// <summary>Loads the scene, whose level object holds its parts (Difficulty and Animator unless named; Difficulty keyed
    /// by the scene's name), then the script with the HUD canvas, then what fields sets; one frame run.</summary>
    protected static MonoBehaviour Level(Type script, string scene, Action<MonoBehaviour> fields, params Type[] parts)
    {
        MonoBehaviour level = null;
        Scene(scene, () =>
        {
            var go = Obj(scene, parts.Length > 0 ? parts : new[] { typeof(Difficulty), typeof(Animator) });
            var difficulty = go.GetComponent<Difficulty>();
            if (difficulty) difficulty.key = scene;
            level = (MonoBehaviour)go.AddComponent(script);
            Set(level, "_canvas", Hud().gameObject);
            if (fields != null) fields(level);
        });
        Frames(1);
        return level;
    }

    protected static T Level<T>(string scene, Action<T> fields, params Type[] parts) where T : MonoBehaviour
    {
        return (T)Level(typeof(T), scene, fields == null ? null : (Action<MonoBehaviour>)(l => fields((T)l)), parts);
    }

    /// <summary>Difficulty, then the fade, of a level that ends through it (the fade before the script, so the script still
    /// runs on the frame the fade ends).</summary>
    protected static readonly Type[] Fading = { typeof(Difficulty), typeof(SceneFadeInOut) };

    /// <summary>A level's stored difficulty, to 3 decimals.</summary>
    protected static float Stored(string scene) { return (float)Math.Round(PlayerPrefs.GetFloat(scene), 3); }
    /// <summary>A bool of the level's animator.</summary>
    protected static bool Flag(Component level, string name) { return level.GetComponent<Animator>().GetBool(name); }
    /// <summary>Whether the level's fade is ending the scene.</summary>
    protected static bool Ending(Component level) { return level.GetComponent<SceneFadeInOut>().sceneEnding; }
    /// <summary>The HUD's tap label.</summary>
    protected static string Taps { get { return UnityEngine.Object.FindObjectOfType<GameButtons>().tapText.text; } }

    /// <summary>Fills a script's empty object fields with the objects a scene file holds for them, named by field (a list: five).</summary>
    protected static T Wire<T>(T c) where T : Component
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(c) != null) continue;
            var t = f.FieldType;
            if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, typeof(RectTransform)));
            else if (t == typeof(Sprite)) f.SetValue(c, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
            else if (t == typeof(Button)) f.SetValue(c, Obj(f.Name, typeof(RectTransform), typeof(Image), t).GetComponent(t));
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Obj(f.Name, typeof(RectTransform), t).GetComponent(t));
            else if (t == typeof(List<GameObject>)) f.SetValue(c, Enumerable.Range(0, 5).Select(i => Obj(f.Name + i)).ToList());
        }
        return c;
    }

    /// <summary>Runs with the device language of the given culture.</summary>
    protected static void InCulture(string culture, Action run)
    {
        var saved = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try { run(); } finally { CultureInfo.CurrentUICulture = saved; }
    }

    /// <summary>Sets a field by name (a private [SerializeField] as Unity's loader sets it).</summary>
    protected static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }
    protected static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }
    static FieldInfo Field(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    protected static Vector2 ScreenPoint(Vector3 world) { return UnityEngine.Camera.main.WorldToScreenPoint(world); }
    protected static void Tap(GameObject go) { Engine.Tap(ScreenPoint(go.transform.position)); }
    protected static void Tap(float x, float y) { Engine.Tap(ScreenPoint(new Vector3(x, y, 0))); }
    /// <summary>A drawing level: it picks one of its variants into its drawState slot, shows it, counts a tap and keeps it on a reload.</summary>
    protected static void DrawingShownAndKept(Type script, string scene, int slot, int variants)
    {
        var level = Level(script, scene, null, typeof(Animator));
        int drawn = Global.drawState[slot];
        Assert.InRange(drawn, 0, variants - 1);
        Assert.Equal(drawn, level.GetComponent<Animator>().GetInteger("DrawId"));
        Tap(0, 0);
        Assert.Equal("Tap : 1", Taps);

        Engine.Load(scene);
        Frames(1);
        Assert.Equal(drawn, Global.drawState[slot]);
        Assert.Equal(drawn, ((Component)UnityEngine.Object.FindObjectOfType(script)).GetComponent<Animator>().GetInteger("DrawId"));
    }

    /// <summary>Expects the level lost after a wrong pick: its difficulty down from 0.5, time stopped, then a life lost and
    /// time running again once its fade ends.</summary>
    protected static void LostThroughTheFade(string scene, int hp)
    {
        Assert.Equal(0.4f, Stored(scene));
        Assert.Equal(0f, Time.timeScale);
        Seconds(2.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(hp - 1, Global.hp);
        Assert.Equal("GameOver", ActiveScene);
    }
    /// <summary>A level just won whose clock is then set to its last frames: the win stands when the time ends (its
    /// difficulty as the win left it, no life lost).</summary>
    protected static void WinOutlastsTheTime(Component level, string scene)
    {
        int hp = Global.hp;
        float stored = Stored(scene);
        Set(level, "_timeElapsed", Get<float>(level, "gameDuration") - 0.05f);
        Seconds(1);
        Assert.Equal(stored, Stored(scene));
        Assert.Equal(hp, Global.hp);
    }
    /// <summary>A tap on nothing: the level shakes; then the time its shake takes.</summary>
    protected static void Miss(float x, float y) { Tap(x, y); Assert.True(Global.isShaking); Seconds(1); }
    /// <summary>The animator enters a state: the engine calls the state's behaviour.</summary>
    protected static void Enter<T>(Animator animator, string state) where T : StateMachineBehaviour
    {
        animator.Play(state);
        ScriptableObject.CreateInstance<T>().OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
    }
    /// <summary>A finger put down at a world point or on an object: the Began frame only, so a fade has not yet acted on sceneEnding.</summary>
    protected static void Press(Vector3 at) { Engine.Touch(ScreenPoint(at), TouchPhase.Began); }
    protected static void Press(GameObject go) { Press(go.transform.position); }
    protected static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }
    /// <summary>Frames until done (at most the given number).</summary>
    protected static void Until(Func<bool> done, int frames) { for (int i = 0; i < frames && !done(); i++) Frames(1); }
    protected static void Seconds(float s) { Engine.Run(s); }
}

// Stand-in for Unity's player: it makes the objects of the first scene, "Startup" (a camera, an event system,
// a GameStartup with its four logo objects), runs the player loop frame by frame and ends when
// Application.Quit() is requested or the game leaves that scene (the Player holds no other scene).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Startup") BuildStartup(); };
        Engine.Load("Startup");
        while (true)
        {
            Engine.Step(1f / 60f);
            if (Application.isQuitRequested) { Debug.Log("Player: Application.Quit() was requested; the player ends."); break; }
            var name = SceneManager.GetActiveScene().name;
            if (name != "Startup") { Debug.Log("Player: the game left Startup for \"" + name + "\"; the player ends."); break; }
        }
        Engine.Quit();
    }

    static void BuildStartup()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("EventSystem", typeof(EventSystem));
        var startup = new GameObject("GameStartup").AddComponent<GameStartup>();
        startup.Logo_cn = Logo("Logo_cn");
        startup.Logo_en = Logo("Logo_en");
        startup.Warning = Logo("Warning");
        startup.Warning_calrobex = Logo("Warning_calrobex");
    }

    static GameObject Logo(string name)
    {
        var go = new GameObject(name, typeof(SpriteRenderer));
        go.SetActive(false);
        return go;
    }
}

using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds in code what a Unity scene holds (a "Main Camera", the "SettingPanel" with its sounds)
/// on an empty engine, and helps a test act as the player and the host.
/// </summary>
public abstract class Scene : IDisposable
{
    protected SettingsManager settings;
    protected AudioSource fx, particle, bgm;

    protected Scene()
    {
        Engine.Reset();
        var cam = Obj("Main Camera", 0, 0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var panel = Obj("SettingPanel");
        settings = panel.AddComponent<SettingsManager>();
        fx = panel.AddComponent<AudioSource>();
        particle = panel.AddComponent<AudioSource>();
        bgm = panel.AddComponent<AudioSource>();
        settings.effectSrc = fx;
        settings.particleSrc = particle;
        settings.bgmSrc = bgm;
        settings.clickClip = Clip("click");
        settings.levelFinishClip = Clip("finish");
        settings.revealClip = Clip("reveal");
        settings.dropClip = Clip("drop");
        settings.particleClips = Enumerable.Range(0, 16).Select(i => Clip("particle" + i)).ToArray();
    }

    /// <summary>No engine-called message may have thrown unless the test took the error.</summary>
    public void Dispose() => Assert.Empty(Engine.Errors);

    public static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    public static Sprite Spr(int w = 100, int h = 100) =>
        Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(.5f, .5f), 100);

    public static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>An object with an Image holding a sprite, at alpha a.</summary>
    public static GameObject Img(string name, float x = 0, float y = 0, GameObject parent = null, float a = 1)
    {
        var go = Obj(name, x, y, parent);
        go.AddComponent<Image>().sprite = Spr();
        go.setAlpha(a);
        return go;
    }

    public static GameObject[] Imgs(string name, int n, float x, float y, float a = 1) =>
        Enumerable.Range(0, n).Select(i => Img(name + i, x, y, null, a)).ToArray();

    /// <summary>Adds a script with its fields set before Awake, as a scene loads it.</summary>
    public static T Add<T>(GameObject go, Action<T> set) where T : MonoBehaviour, new()
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(active);
        return c;
    }

    public static void Wire(UnityEvent e, UnityAction call) => UnityEventTools.AddPersistentListener(e, call);

    /// <summary>Puts the pointer over a world position.</summary>
    public static void Pointer(float x, float y) =>
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

    public static void Run(float seconds) => Engine.Run(seconds);

    public AudioClip LastSound => fx.played.LastOrDefault();
}

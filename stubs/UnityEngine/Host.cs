// Stand-in for the Unity engine (UnityEngine): the host's frame loop, world list and reflection calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    internal static List<GameObject> all = new List<GameObject>();
    static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static List<Action> later = new List<Action>();
    static Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
    static bool click; static Vector3 clickAt; static List<KeyCode> keys = new List<KeyCode>();

    public static void Reset(int width = 1024, int height = 768)
    {
        foreach (var g in all.ToArray()) g.Kill();
        all.Clear(); scenes.Clear(); later.Clear(); keys.Clear(); click = false;
        Time.time = Time.deltaTime = 0; Time.frameCount = 0;
        Input.mousePosition = Vector3.zero; Input.down = false; Input.up.Clear();
        GUI.drawn.Clear(); GUI.color = Color.white; GUI.matrix = Matrix4x4.identity;
        Application.quitRequested = false; Application.openedURLs.Clear(); Handheld.movies.Clear(); AudioSource.played.Clear();
        RenderTexture.active = null; Screen.width = width; Screen.height = height;
        Soomla.Store.StoreEvents.Reset(); ChartboostSDK.Chartboost.calls.Clear(); GoogleAnalyticsV3.logged.Clear();
        GoogleMobileAds.Api.InterstitialAd.testFill = GoogleMobileAds.Api.InterstitialAd.testSilent = false; GoogleMobileAds.Api.InterstitialAd.shown = 0;
    }

    public static void RegisterScene(string name, Action build) { scenes[name] = build; }
    internal static Action Scene(string name) { scenes.TryGetValue(name, out var a); return a; }
    internal static void Later(Action a) { later.Add(a); }

    public static void Click(float x, float y) { click = true; clickAt = new Vector3(x, y, 0); }
    public static void KeyUp(KeyCode key) { keys.Add(key); }

    public static void Prefab(GameObject go)
    {
        var t = go.transform; t.p?.kids.Remove(t); t.p = null;
        foreach (var g in go.Tree()) { g.prefab = true; all.Remove(g); }
    }

    public static void Wait(float seconds, float dt = 1f / 60f)
    {
        float end = Time.time + seconds - 1e-4f;
        while (Time.time < end) Frame(dt);
    }

    static GameObject[] Live() => all.Where(g => g.activeInHierarchy).ToArray();
    static bool Runs(MonoBehaviour m) => !m.dead && m.started && m.enabled && m.gameObject.activeInHierarchy;

    /// <summary>
    /// Awake and OnEnable run here on the next frame after an object appears, not at creation as in
    /// Unity, and OnGUI is called once per frame, where Unity may call it several times; no
    /// LateUpdate or FixedUpdate is ever called.
    /// </summary>
    public static void Frame(float dt = 1f / 60f)
    {
        Time.deltaTime = dt; Time.time += dt; Time.frameCount++;
        Input.down = click; if (click) Input.mousePosition = clickAt; click = false;
        Input.up.AddRange(keys); keys.Clear();
        var acts = later.ToArray(); later.Clear();
        foreach (var a in acts) a();
        foreach (var g in Live())
            foreach (var c in g.comps.ToArray())
                if (!c.awoken && !c.dead && g.activeInHierarchy) Wake(c);
        foreach (var g in Live())
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                if (m.awoken && !m.started && !m.dead && m.enabled && g.activeInHierarchy) { m.started = true; Call(m, "Start"); }
        foreach (var g in Live())
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                if (Runs(m)) Call(m, "Update");
        foreach (var g in Live())
            foreach (var c in g.comps.ToArray())
                if (!c.dead && g.activeInHierarchy)
                {
                    if (c is Animation a && a.enabled) a.Step(dt);
                    if (c is AudioSource s && s.enabled) s.Step(dt);
                }
        GUI.drawn.Clear();
        foreach (var g in Live())
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                if (Runs(m)) { GUI.color = Color.white; GUI.matrix = Matrix4x4.identity; Call(m, "OnGUI"); }
        GUI.color = Color.white; GUI.matrix = Matrix4x4.identity;
        Input.down = false; Input.up.Clear();
    }

    internal static MethodInfo Find(Type t, string name, bool msg)
    {
        var k = (t, msg ? "!" + name : name);
        if (!cache.TryGetValue(k, out var mi))
        {
            for (var b = t; mi == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                mi = b.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= (msg ? 1 : 0));
            cache[k] = mi;
        }
        return mi;
    }

    internal static void Call(Component c, string name, bool msg = false, object arg = null)
    {
        if (!(c is MonoBehaviour)) return;
        var mi = Find(c.GetType(), name, msg);
        mi?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 1 ? new[] { arg } : null, null);
    }

    static void Wake(Component c)
    {
        c.awoken = true; Call(c, "Awake");
        if (c is Behaviour b && b.enabled && !c.dead) Call(c, "OnEnable");
    }

    internal static void Activity(GameObject root, Action change)
    {
        var list = root.Tree().ToArray();
        var was = list.Select(g => g.activeInHierarchy).ToArray();
        change();
        for (int i = 0; i < list.Length; i++)
            if (was[i] != list[i].activeInHierarchy && !list[i].prefab)
                foreach (var b in list[i].comps.OfType<Behaviour>().ToArray())
                    if (!was[i] && !b.awoken && !b.dead) Wake(b);
                    else if (b.awoken && b.enabled && !b.dead) Call(b, was[i] ? "OnDisable" : "OnEnable");
    }
}

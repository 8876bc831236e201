// Stand-in for the Unity engine (UnityEngine): input, time, screen, debug, application, handheld, colliders, renderers, cameras, text mesh.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public enum KeyCode { None = 0, Escape = 27 }

public static class Input
{
    internal static bool down;
    internal static List<KeyCode> up = new List<KeyCode>();
    public static Vector3 mousePosition { get; internal set; }
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
}

public static class Screen
{
    public static int width { get; internal set; } = 1024;
    public static int height { get; internal set; } = 768;
}

public static class Debug
{
    /// <summary>
    /// Fixed at false here; in Unity it is true in the editor and in development builds.
    /// </summary>
    public static bool isDebugBuild => false;
    public static void LogWarning(object m) { Console.Error.WriteLine("Warning: " + m); }
    public static void LogError(object m) { Console.Error.WriteLine("Error: " + m); }
}

public class AsyncOperation { public bool isDone { get; internal set; } }

public static class Application
{
    public static bool quitRequested;
    public static List<string> openedURLs = new List<string>();
    static string data = Path.Combine(AppContext.BaseDirectory, "persistent");
    public static string persistentDataPath { get { Directory.CreateDirectory(data); return data; } set => data = value; }
    public static void Quit() { quitRequested = true; }
    public static void OpenURL(string url) { openedURLs.Add(url); }
    public static AsyncOperation LoadLevelAdditiveAsync(string name)
    {
        var op = new AsyncOperation();
        Host.Later(() =>
        {
            var build = Host.Scene(name);
            if (build == null) Debug.LogError("Scene not registered: " + name); else build();
            op.isDone = true;
        });
        return op;
    }
}

public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

public static class Handheld
{
    public static List<string> movies = new List<string>();
    public static void PlayFullScreenMovie(string path, Color bg, FullScreenMovieControlMode mode) { movies.Add(path); }
}

public class Collider : Component
{
    public bool enabled = true;
    public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    /// <summary>
    /// Only the ray origin's x and y are tested against the bounds, with direction, distance and z
    /// ignored, unlike Unity, which casts the ray through the collider.
    /// </summary>
    public bool Raycast(Ray ray, out RaycastHit hit, float distance)
    {
        hit = new RaycastHit { point = ray.origin, collider = this };
        if (!enabled || !gameObject.activeInHierarchy) return false;
        Bounds b = bounds; Vector3 p = ray.origin, lo = b.min, hi = b.max;
        return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
    }
}

public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;
    public override Bounds bounds
    {
        get
        {
            Vector3 s = transform.lossyScale, z = Vector3.Scale(size, s);
            return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)));
        }
    }
}

public class Renderer : Component
{
    Bounds? b;
    public bool enabled = true;
    public Material sharedMaterial = new Material();
    public Bounds bounds { get => b ?? new Bounds(transform.position, Vector3.zero); set => b = value; }
}

public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

public class Camera : Behaviour
{
    public RenderTexture targetTexture;
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    public int cullingMask = -1;
    public float fieldOfView = 60f, orthographicSize = 5f;
    /// <summary>
    /// The ray starts at the screen point itself and points along +z with no camera projection,
    /// where Unity casts through the camera's view.
    /// </summary>
    public Ray ScreenPointToRay(Vector3 p) => new Ray(p, Vector3.forward);
    // No renderer here: the target texture is left as it is.
    public void Render() { }
}

public class TextMesh : Component { public string text = ""; }

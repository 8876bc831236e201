// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool dead;
    public virtual string name { get; set; } = "";

    static bool Nul(Object o) => (object)o == null || o.dead;
    public static bool operator ==(Object a, Object b) => Nul(a) ? Nul(b) : !Nul(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Nul(o);
    internal Object Clone() => (Object)MemberwiseClone();

    /// <summary>
    /// Destruction takes effect at once and calls neither OnDisable nor OnDestroy; Unity delays
    /// destruction until after the current update loop and calls both.
    /// </summary>
    public static void Destroy(Object o)
    {
        if (Nul(o)) return;
        if (o is GameObject g) g.Kill();
        else if (o is Transform t) t.gameObject.Kill();
        else { if (o is Component c) c.gameObject.comps.Remove(c); o.dead = true; }
    }
    public static void DestroyImmediate(Object o) { Destroy(o); }

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type t) =>
        Host.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).FirstOrDefault(c => t.IsInstanceOfType(c));

    public static Object Instantiate(Object o, Vector3 position, Quaternion rotation)
    {
        var r = Instantiate(o);
        var t = (r as GameObject)?.transform ?? ((Component)r).transform;
        t.position = position; t.rotation = rotation;
        return r;
    }

    public static Object Instantiate(Object o)
    {
        if (!(o is GameObject || o is Component)) { var k = o.Clone(); k.name += "(Clone)"; return k; }
        var src = o as GameObject ?? ((Component)o).gameObject;
        var map = new Dictionary<Object, Object>();
        var root = Copy(src, map);
        foreach (var c in map.Values.OfType<Component>().ToArray()) Remap(c, map);
        root.transform.p = null;
        root.name += "(Clone)";
        return map[o];
    }

    static GameObject Copy(GameObject s, Dictionary<Object, Object> map)
    {
        var g = (GameObject)s.Clone();
        g.comps = new List<Component>(); g.prefab = false; map[s] = g; Host.all.Add(g);
        foreach (var c in s.comps)
        {
            var k = (Component)c.Clone();
            k.gameObject = g; k.awoken = k.started = false; g.comps.Add(k); map[c] = k;
            if (c == s.transform) g.transform = (Transform)k;
        }
        foreach (var ch in s.transform.kids) Copy(ch.gameObject, map);
        return g;
    }

    static Object Map(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var n) ? n : null;

    static void Remap(Component c, Dictionary<Object, Object> map)
    {
        for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var v = f.GetValue(c);
                if (v is Object && Map(v, map) is Object n) f.SetValue(c, n);
                else if (v is Array a)
                {
                    var b = (Array)a.Clone();
                    if (b.Rank == 1) for (int i = 0; i < b.Length; i++) if (Map(b.GetValue(i), map) is Object e) b.SetValue(e, i);
                    f.SetValue(c, b);
                }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var b = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) b.Add(Map(e, map) ?? e);
                    f.SetValue(c, b);
                }
            }
        if (c is Animation an) an.states = an.states.Select(s => s.Copy()).ToList();
    }
}

public sealed class GameObject : Object
{
    internal List<Component> comps = new List<Component>();
    internal bool prefab;
    public Transform transform;
    public AnimationClip sampledClip;
    public float sampledTime;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && !dead && (transform.p == null || transform.p.gameObject.activeInHierarchy);

    public GameObject(string name) { this.name = name; Host.all.Add(this); transform = AddComponent<Transform>(); }

    internal IEnumerable<GameObject> Tree()
    {
        yield return this;
        foreach (var k in transform.kids.ToArray()) foreach (var g in k.gameObject.Tree()) yield return g;
    }

    internal void Kill()
    {
        transform.p?.kids.Remove(transform);
        foreach (var g in Tree().ToArray()) { g.dead = true; Host.all.Remove(g); foreach (var c in g.comps) c.dead = true; }
    }

    /// <summary>
    /// A leading slash limits the match to root objects, but any other slash stays part of the
    /// name; Unity walks a slash-separated path through the hierarchy.
    /// </summary>
    public static GameObject Find(string name)
    {
        bool root = name.StartsWith("/");
        if (root) name = name.Substring(1);
        return Host.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy && (!root || g.transform.p == null));
    }

    public void SetActive(bool v) { if (v != activeSelf) Host.Activity(this, () => activeSelf = v); }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type t)
    {
        foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var q in r.types) if (q != null && GetComponent(q) == null) AddComponent(q);
        var c = (Component)Activator.CreateInstance(t, true);
        c.gameObject = this; comps.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
    public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c));
    public T[] GetComponents<T>() where T : Component => comps.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() where T : Component => (T)InKids(typeof(T));
    internal Component InKids(Type t)
    {
        var c = activeInHierarchy ? GetComponent(t) : null;
        foreach (var k in transform.kids) c = c ?? k.gameObject.InKids(t);
        return c;
    }

    /// <summary>
    /// A missing receiver is ignored silently, whereas Unity's default options log an error when no
    /// component handles the message.
    /// </summary>
    public void SendMessage(string method, object arg = null)
    {
        foreach (var c in comps.ToArray()) if (!c.dead) Host.Call(c, method, true, arg);
    }

    /// <summary>
    /// Only the clip and time are recorded; nothing is posed, unlike Unity, which applies the
    /// clip's curves to the object.
    /// </summary>
    public void SampleAnimation(AnimationClip clip, float time) { sampledClip = clip; sampledTime = time; }

    public Animation animation => GetComponent<Animation>();
    public Collider collider => GetComponent<Collider>();
    public Renderer renderer => GetComponent<Renderer>();
    public Camera camera => GetComponent<Camera>();
}

public class Component : Object
{
    internal bool awoken, started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public Component GetComponent(Type t) => gameObject.GetComponent(t);
    public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    public void SendMessage(string method, object arg = null) { gameObject.SendMessage(method, arg); }
    public Animation animation => gameObject.animation;
    public Collider collider => gameObject.collider;
    public Renderer renderer => gameObject.renderer;
    public Camera camera => gameObject.camera;
}

public class Behaviour : Component
{
    bool on = true;
    public bool enabled
    {
        get => on;
        set
        {
            if (on == value) return;
            on = value;
            if (awoken && !dead && !gameObject.prefab && gameObject.activeInHierarchy) Host.Call(this, value ? "OnEnable" : "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour { }

public class Transform : Component, IEnumerable
{
    internal Transform p;
    internal List<Transform> kids = new List<Transform>();
    public Vector3 localPosition, localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;
    /// <summary>
    /// World rotation is just the local rotation, and position uses only the parent's position and
    /// scale, so any parent rotation is ignored, unlike Unity.
    /// </summary>
    public Quaternion rotation { get => localRotation; set => localRotation = value; }
    public Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);
    public Vector3 position
    {
        get => p == null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition);
        set
        {
            if (p == null) { localPosition = value; return; }
            Vector3 d = value - p.position, s = p.lossyScale;
            localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }
    }
    public Transform parent
    {
        get => p;
        // World position is kept across reparenting, but local scale and rotation are not
        // adjusted, whereas Unity also keeps world rotation and scale.
        set
        {
            var w = position;
            Host.Activity(gameObject, () => { p?.kids.Remove(this); p = value; value?.kids.Add(this); });
            position = w;
        }
    }
    public Transform GetChild(int i) => kids[i];
    /// <summary>
    /// Only direct children are searched, by exact name; Unity's Find also follows slash-separated
    /// paths.
    /// </summary>
    public Transform Find(string name) => kids.FirstOrDefault(k => k.name == name);
    public Transform FindChild(string name) => Find(name);
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    internal Type[] types;
    public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; }
}

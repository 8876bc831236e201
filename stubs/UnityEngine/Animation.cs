// Stand-in for the Unity engine (UnityEngine): Animation, its states, clips and events, and audio sources and clips.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

public class AnimationEvent
{
    public float time;
    public string functionName, stringParameter;
}

public class AnimationClip : Object
{
    List<AnimationEvent> ev = new List<AnimationEvent>();
    float? len;
    public float frameRate = 60f;
    public WrapMode wrapMode;
    /// <summary>
    /// Unless set, length is the latest event time, or 0 with no events; Unity takes a clip's
    /// length from its animation curves.
    /// </summary>
    public float length { get => len ?? (ev.Count > 0 ? ev.Max(e => e.time) : 0f); set => len = value; }
    public AnimationEvent[] events => ev.OrderBy(e => e.time).ToArray();
    public void AddEvent(AnimationEvent e) { ev.Add(e); }
}

public class AnimationState
{
    public string name;
    public AnimationClip clip;
    public float time, speed = 1f;
    public int layer;
    public bool enabled;
    public WrapMode wrapMode;
    public float length => clip != null ? clip.length : 0f;
    public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
    internal AnimationState Copy() => (AnimationState)MemberwiseClone();
}

public class Animation : Behaviour
{
    internal List<AnimationState> states = new List<AnimationState>();
    List<string> queue = new List<string>();
    public AnimationClip clip;
    public AnimationCullingType cullingType;

    public AnimationState this[string name] => states.Find(s => s.name == name);
    public bool isPlaying => states.Any(s => s.enabled);
    public bool IsPlaying(string name) => this[name]?.enabled == true;

    public bool Play() { var s = states.Find(x => clip != null && x.clip == clip) ?? states.FirstOrDefault(); return s != null && Play(s.name); }
    public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
    {
        var s = this[name];
        if (s == null) return false;
        if (mode == PlayMode.StopAll) queue.Clear();
        foreach (var o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
        s.enabled = true;
        return true;
    }
    public void PlayQueued(string name) { if (isPlaying) queue.Add(name); else Play(name); }
    public void Stop() { queue.Clear(); foreach (var s in states) { s.enabled = false; s.time = 0; } }
    public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

    public void AddClip(AnimationClip clip, string name) { RemoveClip(name); states.Add(new AnimationState { name = name, clip = clip }); }
    public AnimationClip GetClip(string name) => this[name]?.clip;
    public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }

    internal void Step(float dt)
    {
        foreach (var s in states.ToArray())
        {
            if (!s.enabled || s.speed == 0) continue;
            float p = s.time, len = s.length;
            s.time += dt * s.speed;
            Fire(s, p, s.time);
            if (!s.enabled || s.time < len || dead) continue;
            var w = s.wrapMode == WrapMode.Default && s.clip != null ? s.clip.wrapMode : s.wrapMode;
            // PingPong wraps back to the start like Loop here, where Unity plays the clip
            // backwards on every other pass.
            if ((w == WrapMode.Loop || w == WrapMode.PingPong) && len > 0) { s.time %= len; Fire(s, -1f, s.time); }
            else if (w == WrapMode.ClampForever) s.time = len;
            else { s.enabled = false; s.time = 0; }
        }
        if (!isPlaying && queue.Count > 0 && !dead) { var n = queue[0]; queue.RemoveAt(0); Play(n); }
    }

    void Fire(AnimationState s, float a, float b)
    {
        if (s.clip == null) return;
        // Only the event's stringParameter reaches the receiver; Unity can also pass a float, an
        // int, an object reference or the AnimationEvent itself.
        foreach (var e in s.clip.events) if (a < e.time && e.time <= b && !dead) gameObject.SendMessage(e.functionName, e.stringParameter);
    }
}

public class AudioClip : Object
{
    public float length;
}

public class AudioSource : Behaviour
{
    public static List<string> played = new List<string>();
    public AudioClip clip;
    public float volume = 1f, time;
    public bool loop;
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; played.Add(clip != null ? clip.name : null); }
    public void Stop() { isPlaying = false; time = 0; }

    internal void Step(float dt)
    {
        if (!isPlaying) return;
        time += dt;
        float len = clip != null ? clip.length : 0f;
        if (time < len) return;
        if (!loop) Stop(); else if (len > 0) time %= len;
    }
}

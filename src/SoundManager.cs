/*
 * Keeps one Sound per name, each with its own AudioSource on a shared GameObject that later plays
 * of that name reuse. Playing, stopping, volume changes and muting all go through Fade, which sets
 * a target volume and a speed per second. Update moves each fading volume toward its target and,
 * on reaching it, calls Fade with no duration to settle it and stop the source if the fade was a
 * stop. MuteAllAndStore records every target volume under an id; Restore sets them back at once
 * and forgets the id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sounds of the loaded bundles by name, one AudioSource a name, fades their volumes
/// over time and stores and restores all volumes under an id.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    class Sound
    {
        public AudioSource source;
        public float fTarget;
        public float fSpeed;
        public bool bStop;
    }

    readonly GameObject m_Object = new GameObject("SoundManager");
    readonly Dictionary<string, Sound> m_dicSound = new Dictionary<string, Sound>();
    readonly Dictionary<int, Dictionary<string, float>> m_dicStored = new Dictionary<int, Dictionary<string, float>>();

    public void PlaySound(string strName, bool bLoop = false, float fVolume = 1f, float fFade = 0f)
    {
        Sound snd;
        if (!m_dicSound.TryGetValue(strName, out snd))
        {
            snd = new Sound();
            snd.source = m_Object.AddComponent<AudioSource>();
            m_dicSound[strName] = snd;
        }

        // A name with no loaded sound gives a null clip.
        snd.source.clip = ResManager.Instance.GetSound(strName);
        snd.source.loop = bLoop;
        // A fade starts from silence.
        snd.source.volume = fFade > 0f ? 0f : fVolume;
        snd.source.Play();
        Fade(snd, fVolume, fFade, false);
    }

    public void StopSound(string strName, float fFade = 0f)
    {
        Sound snd;
        // A sound never played has nothing to stop.
        if (m_dicSound.TryGetValue(strName, out snd))
        {
            Fade(snd, 0f, fFade, true);
        }
    }

    public void ChangeVolume(string strName, float fVolume, float fFade)
    {
        Sound snd;
        if (m_dicSound.TryGetValue(strName, out snd))
        {
            Fade(snd, fVolume, fFade, false);
        }
    }

    public void Stop()
    {
        foreach (Sound snd in m_dicSound.Values)
        {
            Fade(snd, 0f, 0f, true);
        }
    }

    public void Update()
    {
        foreach (Sound snd in m_dicSound.Values)
        {
            if (snd.fSpeed > 0f)
            {
                snd.source.volume = Mathf.MoveTowards(snd.source.volume, snd.fTarget, snd.fSpeed * Time.deltaTime);
                // MoveTowards lands exactly on the target once within reach, so this equality ends
                // the fade.
                if (snd.source.volume == snd.fTarget)
                {
                    // Zero duration clears the speed, so later Updates skip this sound, and stops
                    // the source if the fade was a stop.
                    Fade(snd, snd.fTarget, 0f, snd.bStop);
                }
            }
        }
    }

    public void MuteAllAndStore(int iId)
    {
        Dictionary<string, float> dicVolume = new Dictionary<string, float>();
        foreach (KeyValuePair<string, Sound> pair in m_dicSound)
        {
            // The target, not the current volume, is stored, so a sound caught mid-fade is
            // restored at the volume it was heading for.
            dicVolume[pair.Key] = pair.Value.fTarget;
            // Keeps the pending bStop, so a sound fading out when muted is still stopped.
            Fade(pair.Value, 0f, 0f, pair.Value.bStop);
        }
        m_dicStored[iId] = dicVolume;
    }

    public void Restore(int iId)
    {
        Dictionary<string, float> dicVolume;
        if (m_dicStored.TryGetValue(iId, out dicVolume))
        {
            foreach (KeyValuePair<string, float> pair in dicVolume)
            {
                // ChangeVolume sets volumes without playing, so a sound stopped in the meantime
                // stays silent.
                ChangeVolume(pair.Key, pair.Value, 0f);
            }
            m_dicStored.Remove(iId);
        }
    }

    // Heads for fVolume over fFade seconds (at once with no fade); bStop stops the sound there.
    void Fade(Sound snd, float fVolume, float fFade, bool bStop)
    {
        snd.fTarget = fVolume;
        snd.bStop = bStop;
        // Fading from 0 to 1 over 2 seconds gives |1 - 0| / 2 = 0.5 a second, about 0.0083 a frame
        // at 60 frames a second; a target equal to the current volume gives speed 0 and settles at
        // once.
        snd.fSpeed = fFade > 0f ? Mathf.Abs(fVolume - snd.source.volume) / fFade : 0f;
        if (snd.fSpeed == 0f)
        {
            snd.source.volume = fVolume;
            if (bStop)
            {
                snd.source.Stop();
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// Runs the game's stages one after another: loads one, plays it once loaded, unloads it, then
/// loads the next; stopped once the last one is unloaded with no next one.
/// </summary>
public class GameSession
{
    public const string FIRST_LEVEL = "Level01";

    Stage m_Stage;
    string m_strNextLevel;
    bool m_bPlaying;

    public void Launch(string strLevel)
    {
        m_Stage = NewStage(strLevel == string.Empty ? FIRST_LEVEL : strLevel);
        m_bPlaying = false;
        m_Stage.Load();
    }

    // The one place a level's script is chosen; every level runs the plain LevelStage here.
    protected virtual Stage NewStage(string strLevel)
    {
        return new LevelStage(this, strLevel);
    }

    public void Update()
    {
        if (m_Stage == null)
        {
            return;
        }

        m_Stage.Update();

        if (!m_bPlaying && m_Stage.IsLoaded())
        {
            m_bPlaying = true;
            m_Stage.Play();
            LoadingManager.Instance.Stop();
        }
        else if (m_Stage.IsUnloaded())
        {
            // Unloaded: the next level, if one was asked for, else the session ends.
            m_Stage = null;
            if (m_strNextLevel != null)
            {
                string strLevel = m_strNextLevel;
                m_strNextLevel = null;
                Launch(strLevel);
            }
        }
    }

    public void OnGUI()
    {
        if (m_Stage != null)
        {
            m_Stage.OnGUI();
        }
    }

    public bool IsStopped()
    {
        return m_Stage == null;
    }

    public void Stop()
    {
        m_strNextLevel = null;
        m_Stage.Unload();
    }

    public void GoToStage(string strLevel)
    {
        m_strNextLevel = strLevel;
        m_Stage.Unload();
    }

    /// <summary>
    /// A level's stage: its scene, bundle and texts are named after the level.
    /// </summary>
    public class LevelStage : Stage
    {
        public LevelStage(GameSession gameSession, string strLevel) : base(gameSession)
        {
            m_strLevel = strLevel;
            m_strName = strLevel;
            m_strCommonName = "Common";
            m_strAmbienceSFX = "Ambience_" + strLevel;
        }
    }
}

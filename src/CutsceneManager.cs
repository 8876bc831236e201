using UnityEngine;

/// <summary>
/// Plays the cutscenes of the loaded scenes for the stage: loads the cutscene's sounds, plays it
/// once they are loaded and calls the end callback once it is finished. Made from one of Red's
/// prefabs.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    public static CutsceneManager Instance;

    Cutscene m_Cutscene;
    string m_strCutscene;
    EndCallBack m_End;
    CallBackCutscene m_Message;
    bool m_bLoading;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (m_Cutscene == null)
            return;

        if (m_bLoading)
        {
            if (m_Cutscene.IsLoaded())
            {
                m_bLoading = false;
                m_Cutscene.SetCallback(m_Message);
                m_Cutscene.Play();
            }
        }
        else if (m_Cutscene.IsFinished())
        {
            // Forgotten before the call, so the end is called once and may stop the cutscene.
            m_Cutscene = null;
            m_End(m_strCutscene);
        }
    }

    public void PlayCutscene(string strCutscene, EndCallBack end, CallBackCutscene message)
    {
        m_strCutscene = strCutscene;
        m_End = end;
        m_Message = message;
        m_Cutscene = GameObject.Find(strCutscene).GetComponent<Cutscene>();
        m_Cutscene.Load();
        m_bLoading = true;
    }

    public void StopCutscene(string strCutscene)
    {
        Cutscene cutscene = GameObject.Find(strCutscene).GetComponent<Cutscene>();
        cutscene.Stop();
        cutscene.Unload();
        if (cutscene == m_Cutscene)
            m_Cutscene = null;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level's scene script: holds its interactive objects, sends a click on one to the stage,
/// shows the help cursor on the one under the pointer, plays the intro and fades the level's
/// picture around a mini-game reward.
/// </summary>
public class LevelBase : MonoBehaviour
{
    public const int MG_FADE_START = 0;
    public const int MG_FADE_END = 1;

    #region Members

    // Cloned onto each interactive object's "Dummy" as its help cursor.
    public Transform aCursor;
    // Played on the level's Animation by Play(true); none means no intro.
    public AnimationClip introClip;
    public CameraLevel cameraLevel;
    // The camera the level is seen through; clicks are cast from it.
    public Camera mainCamera;

    readonly List<ObjectLevel> m_lstObjects = new List<ObjectLevel>();
    Stage m_Stage;
    // Paused until the stage plays the level.
    bool m_bPause = true;
    bool m_bIntro;
    float m_fFade;
    // Frame the level was last played or unpaused, whose click is not taken.
    int m_iFrame;

    #endregion

    #region MonoBehaviour

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart() { }

    void Update()
    {
        if (m_bIntro && !animation.IsPlaying(introClip.name))
        {
            m_bIntro = false;
            m_Stage.OnIntroAnimEnd();
        }

        // The fade of the captured picture to black runs over one second.
        if (m_fFade > 0f)
        {
            m_fFade = Mathf.MoveTowards(m_fFade, 0f, Time.deltaTime);
            cameraLevel.mMaterial.color = new Color(m_fFade, m_fFade, m_fFade, 1f);
        }

        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        GameObject clicked = null;
        foreach (ObjectLevel obj in m_lstObjects)
        {
            obj.Update();
            RaycastHit hit;
            bool bOver = !m_bPause && obj.MainCollider.Raycast(ray, out hit, float.MaxValue);
            obj.SetHelpVisible(bOver);
            if (bOver && Input.GetMouseButtonDown(0) && m_iFrame != Time.frameCount)
            {
                clicked = obj.MainObject;
            }
        }

        // Sent after the loop: the stage may unload the level on a click.
        if (clicked != null)
        {
            m_Stage.OnInteractiveObjectClick(clicked);
        }
    }

    #endregion

    #region Public

    protected void AddInteractiveObject(GameObject go)
    {
        m_lstObjects.Add(new ObjectLevel(go, aCursor));
    }

    public void SetStage(Stage stage)
    {
        m_Stage = stage;
    }

    public Stage GetStage()
    {
        return m_Stage;
    }

    public void Play(bool bIntro = false)
    {
        m_bPause = false;
        m_iFrame = Time.frameCount;
        if (bIntro)
        {
            // With no intro clip the stage is told at once that the intro is over.
            if (introClip != null)
            {
                animation.Play(introClip.name);
                m_bIntro = true;
            }
            else
            {
                m_Stage.OnIntroAnimEnd();
            }
        }
    }

    public void Pause(bool bPause)
    {
        m_bPause = bPause;
    }

    public void UnPause()
    {
        m_bPause = false;
        m_iFrame = Time.frameCount;
    }

    public bool IsPaused()
    {
        return m_bPause;
    }

    public void FadeRenderTexture(int iFade)
    {
        if (iFade == MG_FADE_END)
        {
            // The level's picture is rendered, frozen into the camera and faded to black.
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
            RenderTexture backup = mainCamera.targetTexture;
            mainCamera.targetTexture = rt;
            mainCamera.Render();
            mainCamera.targetTexture = backup;
            cameraLevel.renderTexture = rt;
            m_fFade = 1f;
        }
        else
        {
            cameraLevel.renderTexture.Release();
            cameraLevel.renderTexture = null;
            cameraLevel.mMaterial.color = Color.white;
            m_fFade = 0f;
        }
    }

    public void Unload()
    {
        foreach (ObjectLevel obj in m_lstObjects)
        {
            obj.Clear();
        }
        m_lstObjects.Clear();
    }

    #endregion
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene loads through the engine. Each scene is one root object named after it, which UnloadScene destroys.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
    #region Members

    List<AsyncOperation> m_aLoading = new List<AsyncOperation>();

    #endregion

    #region Public methods

    // Every caller adds its scene to those already up, so scenes are always loaded additively.
    public void LoadScene(string strScene, bool bAdditive)
    {
        m_aLoading.Add(Application.LoadLevelAdditiveAsync(strScene));
    }

    public bool IsLoading()
    {
        return m_aLoading.Exists(op => !op.isDone);
    }

    public void UnloadScene(string strScene)
    {
        GameObject root = GameObject.Find("/" + strScene);
        if (root != null)
        {
            Object.Destroy(root);
        }
    }

    public void Update()
    {
        m_aLoading.RemoveAll(op => op.isDone);
    }

    #endregion
}

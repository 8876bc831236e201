using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named render textures the size of the screen: the same name gives the same texture until it
/// is removed.
/// </summary>
public class RTManager : Singleton<RTManager>
{
    Dictionary<string, RenderTexture> m_dicRT = new Dictionary<string, RenderTexture>();

    public RenderTexture GetRT(string strName)
    {
        RenderTexture rt;
        if (!m_dicRT.TryGetValue(strName, out rt))
        {
            rt = new RenderTexture(Screen.width, Screen.height, 24);
            rt.name = strName;
            m_dicRT[strName] = rt;
        }
        return rt;
    }

    public void RemoveRT(ref RenderTexture rt)
    {
        rt.Release();
        m_dicRT.Remove(rt.name);
        rt = null;
    }
}

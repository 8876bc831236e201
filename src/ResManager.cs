/*
 * Keeps each bundle under its name; Load, LoadBundle and Unload only queue names, and Update
 * applies the queues, unloads first, then fills each queued bundle that still exists from its
 * folder and its listed paths. IsLoaded and IsUnloaded report the result after that Update.
 * GetTexture and GetSound search every loaded bundle for an asset of the right type and name.
 * CreateBundle replaces any bundle of that name, so its assets are null again until the next
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named bundles of assets. Load(name) makes a bundle of everything under Resources/&lt;name&gt;; CreateBundle makes an
/// empty one that AddSoundToBundles fills with sounds by path. Loading and unloading complete in the next Update.
/// </summary>
public class ResManager : Singleton<ResManager>
{
    #region Members

    class Bundle
    {
        public string m_strFolder;
        /// <summary>
        /// Single asset paths from AddSoundToBundles, loaded one by one with Resources.Load beside
        /// the folder's contents.
        /// </summary>
        public List<string> m_aPaths = new List<string>();
        // null until the bundle is loaded
        public List<Object> m_aAssets;
    }

    Dictionary<string, Bundle> m_Bundles = new Dictionary<string, Bundle>();
    List<string> m_aToLoad = new List<string>();
    List<string> m_aToUnload = new List<string>();

    #endregion

    #region Public methods

    public void Load(string strBundle)
    {
        CreateBundle(strBundle);
        // Only Load sets a folder; a bundle from CreateBundle loads just its listed paths.
        m_Bundles[strBundle].m_strFolder = strBundle;
        LoadBundle(strBundle);
    }

    public bool IsLoaded(string strBundle)
    {
        Bundle bundle;
        return m_Bundles.TryGetValue(strBundle, out bundle) && bundle.m_aAssets != null;
    }

    public void Unload(string strBundle)
    {
        m_aToUnload.Add(strBundle);
    }

    public bool IsUnloaded(string strBundle)
    {
        return !m_Bundles.ContainsKey(strBundle);
    }

    public void CreateBundle(string strBundle)
    {
        m_Bundles[strBundle] = new Bundle();
        // Dropping a queued unload means Unload then Load in one frame leaves the new bundle in
        // place.
        m_aToUnload.Remove(strBundle);
    }

    public void AddSoundToBundles(string strPath, string strBundle)
    {
        // Throws KeyNotFoundException unless CreateBundle or Load made the bundle first.
        m_Bundles[strBundle].m_aPaths.Add(strPath);
    }

    public void LoadBundle(string strBundle)
    {
        m_aToLoad.Add(strBundle);
    }

    public Texture GetTexture(string strName)
    {
        return Find<Texture>(strName);
    }

    public AudioClip GetSound(string strName)
    {
        return Find<AudioClip>(strName);
    }

    public void Update()
    {
        foreach (string strBundle in m_aToUnload)
        {
            // Removals run before loads, so Load then Unload in one frame removes the bundle and
            // its load is skipped at the continue below.
            m_Bundles.Remove(strBundle);
        }
        m_aToUnload.Clear();

        foreach (string strBundle in m_aToLoad)
        {
            Bundle bundle;
            if (!m_Bundles.TryGetValue(strBundle, out bundle))
            {
                continue;
            }
            bundle.m_aAssets = new List<Object>();
            if (bundle.m_strFolder != null)
            {
                bundle.m_aAssets.AddRange(Resources.LoadAll(bundle.m_strFolder));
            }
            foreach (string strPath in bundle.m_aPaths)
            {
                Object asset = Resources.Load(strPath);
                // A path with no asset behind it is skipped without error.
                if (asset != null)
                {
                    bundle.m_aAssets.Add(asset);
                }
            }
        }
        m_aToLoad.Clear();
    }

    #endregion

    #region Private methods

    T Find<T>(string strName) where T : Object
    {
        // Dictionary order is unspecified, so a name found in two bundles may come from either.
        foreach (Bundle bundle in m_Bundles.Values)
        {
            if (bundle.m_aAssets != null)
            {
                foreach (Object asset in bundle.m_aAssets)
                {
                    if (asset is T && asset.name == strName)
                    {
                        return (T)asset;
                    }
                }
            }
        }
        return null;
    }

    #endregion
}

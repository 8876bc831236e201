using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Two save slots, each a small file of "key=value" lines under persistentDataPath. The loaded slot's data is kept
/// here; SaveData with bWrite asks for a write that the next CheckForSave does.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    #region Members

    Dictionary<string, int> m_Data = new Dictionary<string, int>();
    int m_iSlot;
    bool m_bWrite;

    #endregion

    #region Public methods

    public void Load(int iSlot)
    {
        // A write still asked for belongs to the slot loaded before.
        CheckForSave();
        m_iSlot = iSlot;
        m_Data.Clear();
        if (SaveExists(iSlot))
        {
            foreach (string strLine in File.ReadAllLines(GetPath(iSlot)))
            {
                string[] aCells = strLine.Split('=');
                m_Data[aCells[0]] = int.Parse(aCells[1]);
            }
        }
    }

    public bool SaveExists(int iSlot)
    {
        return File.Exists(GetPath(iSlot));
    }

    public void Erase(int iSlot)
    {
        File.Delete(GetPath(iSlot));
        if (iSlot == m_iSlot)
        {
            m_Data.Clear();
            m_bWrite = false;
        }
    }

    public int GetSavedData(string strKey)
    {
        int iValue;
        return m_Data.TryGetValue(strKey, out iValue) ? iValue : 0;
    }

    public void SaveData(string strKey, int iValue, bool bWrite)
    {
        m_Data[strKey] = iValue;
        m_bWrite |= bWrite;
    }

    public void CheckForSave()
    {
        if (!m_bWrite)
        {
            return;
        }
        m_bWrite = false;
        List<string> aLines = new List<string>();
        foreach (KeyValuePair<string, int> data in m_Data)
        {
            aLines.Add(data.Key + "=" + data.Value);
        }
        File.WriteAllLines(GetPath(m_iSlot), aLines);
    }

    #endregion

    #region Private methods

    string GetPath(int iSlot)
    {
        return Path.Combine(Application.persistentDataPath, "save" + iSlot + ".txt");
    }

    #endregion
}

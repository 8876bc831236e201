/*
 * Wraps a level GameObject together with a help cursor cloned under its Dummy child, and shows or
 * hides that cursor through its intro and extro clips. SetHelpVisible starts the clips. Update
 * must be called each frame to settle the three flags once a clip ends, so the cursor is
 * deactivated only after the extro finishes. The equality operators let an ObjectLevel be compared
 * directly with a GameObject.
 */
using UnityEngine;

public class ObjectLevel
{
	//Main Object
    GameObject m_Object;
	//Object used as Help object
    GameObject m_ObjectHelp;
	//Clone of aCursor paranted in m_ObjectHelp
    GameObject m_ObjectCursor;

    bool m_bIntro;
    bool m_bExtro;
	bool m_bVisible;
    

	public ObjectLevel (GameObject go, Transform aCursor)
	{
        m_Object = go;
        m_ObjectHelp = m_Object.transform.FindChild("Dummy").gameObject;
        m_ObjectCursor = Object.Instantiate(aCursor.gameObject, m_ObjectHelp.transform.position, m_ObjectHelp.transform.rotation) as GameObject;
        m_ObjectCursor.transform.parent = m_ObjectHelp.transform;
        m_ObjectCursor.transform.localScale = Vector3.one;

        // Layer 4 keeps the cursor's base clip playing under the intro and extro clips, which lie
        // on layer 5 above it.
        m_ObjectCursor.animation["Take 001"].layer = 4;
        m_ObjectCursor.animation["Cursor_Intro"].layer = 5;
        m_ObjectCursor.animation["Cursor_Extro"].layer = 5;

        m_ObjectCursor.SetActive(false);
	}

    public GameObject MainObject
    {
        get { return m_Object; }
    }

    public Collider MainCollider
    {
        get { return m_Object.collider; }
    }

    public void Clear()
    {
        Object.DestroyImmediate(m_ObjectCursor);
    }

	public override bool Equals (object obj)
	{
		return base.Equals (obj);
	}
	
	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}

    public void SetHelpVisible(bool bVisible)
    {
        if (bVisible)
		{
			// Showing is ignored while the intro runs or once the cursor is fully shown; during an
			// extro, the call falls through and reverses it.
			if(m_bIntro || (m_bVisible && !m_bExtro))
				return;
			
			m_bIntro = true;
			m_bVisible = true;
			
			if (m_bExtro)
			{
				m_bExtro = false;
				// The reversal starts the other clip from the mirrored point: an extro 30% done
				// starts the intro at 70%, so the cursor does not jump.
				float fTime = 1.0f - m_ObjectCursor.animation["Cursor_Extro"].normalizedTime;
				m_ObjectCursor.animation.Play ("Cursor_Intro");
				m_ObjectCursor.animation["Cursor_Intro"].normalizedTime = fTime;
			}
			else
			{
				m_ObjectCursor.SetActive(true);
				m_ObjectCursor.animation.Play ("Cursor_Intro");
			}
			
		}
		else
		{
			// Hiding is ignored during an extro or when the cursor is not shown. Because
			// m_bVisible turns true as the intro starts, an intro in progress is reversed.
			if(m_bExtro || !m_bVisible)
				return;
			
			m_bExtro = true;
			
			if (m_bIntro)
			{
				m_bIntro = false;
				float fTime = 1.0f - m_ObjectCursor.animation["Cursor_Intro"].normalizedTime;
				m_ObjectCursor.animation.Play ("Cursor_Extro");
				m_ObjectCursor.animation["Cursor_Extro"].normalizedTime = fTime;
			}
			else
			{
				m_ObjectCursor.animation.Play ("Cursor_Extro");
			}
		}
    }

    public void Update()
	{
		if (m_bExtro && !m_ObjectCursor.animation.IsPlaying("Cursor_Extro"))
		{
			m_bExtro = false;
			m_bVisible = false;
			
			m_ObjectCursor.SetActive(false);
		}
		
		if (m_bIntro && !m_ObjectCursor.animation.IsPlaying("Cursor_Intro"))
			{
			m_bIntro = false;
			m_bVisible = true;
		}
    }

    public void SetColliderEnable(bool bEnable)
    {
        m_Object.collider.enabled = bEnable;
    }

    public static bool operator == (ObjectLevel c1, GameObject c2)
	{
        // Compares the wrapped object with c2 using Unity's object equality.
        return c2 == c1.MainObject;
	}

    public static bool operator == (GameObject c2, ObjectLevel c1)
	{
		return c1 == c2;
	}
	
    public static bool operator != (ObjectLevel c1, GameObject c2)
	{
        return c2 != c1.MainObject;
	}

    public static bool operator != (GameObject c2, ObjectLevel c1)
	{
		return c1 != c2;
	}
}

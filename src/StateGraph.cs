public delegate void StateMethod();
public delegate void ActionMethod();
public delegate void CallBackCutscene(string strCutscene, string strMessage);
public delegate void EndCallBack(string strName);

/// <summary>
/// A named state of a StateGraph; any of its methods may be null.
/// </summary>
public class State
{
    public string m_strName;
    public StateMethod m_Begin;
    public StateMethod m_Update;
    public StateMethod m_End;
    public StateMethod m_GUI;

    public State(StateGraph graph, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod gui)
    {
        m_strName = strName;
        m_Begin = begin;
        m_Update = update;
        m_End = end;
        m_GUI = gui;
    }
}

/// <summary>
/// A state with hooks called when its graph is paused and unpaused.
/// </summary>
public class StateP : State
{
    public StateMethod m_BeginPause;
    public StateMethod m_EndPause;

    public StateP(StateGraph graph, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod beginPause, StateMethod endPause, StateMethod gui)
        : base(graph, strName, begin, update, end, gui)
    {
        m_BeginPause = beginPause;
        m_EndPause = endPause;
    }
}

/// <summary>
/// Runs one current state at a time; stopped while no state is current.
/// </summary>
public class StateGraph
{
    protected State m_State;
    /// <summary>
    /// The state being entered, already set while the old state ends.
    /// </summary>
    protected State m_StateBegin;
    bool m_bPause;

    public void ChangeState(State state)
    {
        m_StateBegin = state;
        if (m_State != null && m_State.m_End != null)
        {
            m_State.m_End();
        }
        m_State = state;
        // A begin may change state again, so nothing runs after it.
        if (state.m_Begin != null)
        {
            state.m_Begin();
        }
    }

    public State GetState()
    {
        return m_State;
    }

    public bool IsStopped()
    {
        return m_State == null;
    }

    public void StopState()
    {
        State state = m_State;
        m_StateBegin = null;
        m_State = null;
        if (state != null && state.m_End != null)
        {
            state.m_End();
        }
    }

    public virtual void Update()
    {
        if (!m_bPause && m_State != null && m_State.m_Update != null)
        {
            m_State.m_Update();
        }
    }

    public virtual void OnGUI()
    {
        if (m_State != null && m_State.m_GUI != null)
        {
            m_State.m_GUI();
        }
    }

    public virtual void Pause(bool bPause)
    {
        if (m_bPause == bPause)
        {
            return;
        }
        m_bPause = bPause;
        StateP state = m_State as StateP;
        if (state != null)
        {
            StateMethod hook = bPause ? state.m_BeginPause : state.m_EndPause;
            if (hook != null)
            {
                hook();
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// A StateGraph run by a MonoBehaviour: Start calls OnStart, Update and OnGUI run the current state.
/// </summary>
public class StateGraphMB : MonoBehaviour
{
    readonly StateGraph m_Graph = new StateGraph();

    protected virtual void OnStart() { }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        m_Graph.Update();
    }

    void OnGUI()
    {
        m_Graph.OnGUI();
    }

    public void ChangeState(State state) { m_Graph.ChangeState(state); }
    public State GetState() { return m_Graph.GetState(); }
    public bool IsStopped() { return m_Graph.IsStopped(); }
    public void StopState() { m_Graph.StopState(); }
}

public class StateMB : State
{
    public StateMB(StateGraphMB graph, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod gui = null)
        : base(null, strName, begin, update, end, gui)
    {
    }
}

/*
 * Drives a small state graph and a UserInterface component through their lifecycles and checks the
 * order of the callbacks they log. The graph test runs a chain of changes, a stop and a pause on
 * one Graph instance, so each section starts from the state the one before it left.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests
{
    class Graph : StateGraph
    {
        public readonly List<string> log = new List<string>();
        public State A, B, C;
        public StateP P;

        public Graph()
        {
            // When A ends, m_StateBegin holds the state being entered. The change to B therefore
            // logs "A- B", and StopState logs "A- " because the null name concatenates as empty.
            A = new State(this, "A", () => log.Add("A+"), () => log.Add("A"), () => log.Add("A- " + m_StateBegin?.m_strName), null);
            B = new State(this, "B", () => { log.Add("B+"); ChangeState(C); }, null, () => log.Add("B-"), null);
            C = new State(this, "C", () => log.Add("C+"), null, null, null);
            P = new StateP(this, "P", null, () => log.Add("P"), null, () => log.Add("pause"), () => log.Add("resume"), null);
        }
    }

    [Fact]
    public void StateGraphChangesStopsAndPauses()
    {
        Graph g = new Graph();
        Assert.True(g.IsStopped());
        // The log starts with "A+", so this Update on a stopped graph runs no state callback.
        g.Update();
        g.ChangeState(g.A);
        g.Update();
        // B's begin changes to C: B ends, C is current.
        g.ChangeState(g.B);
        Assert.Equal(g.C, g.GetState());
        Assert.Equal(new[] { "A+", "A", "A- B", "B+", "B-", "C+" }, g.log);

        g.ChangeState(g.A);
        g.log.Clear();
        g.StopState();
        Assert.True(g.IsStopped());
        Assert.Equal(new[] { "A- " }, g.log);

        g.ChangeState(g.P);
        g.log.Clear();
        // Pausing twice logs one "pause", and the Update in between logs no "P" while paused.
        g.Pause(true);
        g.Update();
        g.Pause(true);
        g.Pause(false);
        g.Update();
        Assert.Equal(new[] { "pause", "resume", "P" }, g.log);
    }

    class Panel : UserInterface
    {
        public int waits;
        protected override void OnWaitUpdate() { waits++; }
    }

    [Fact]
    public void UserInterfacePlaysWaitsAndExits()
    {
        TestUtil.Reset();
        Panel ui = new GameObject("ui").AddComponent<Panel>();
        Host.Frame();
        Assert.True(ui.IsStopped());
        ui.Play();
        Host.Frame();
        Host.Frame();
        // Two frames after Play give two wait updates; the frame before Play added none.
        Assert.Equal(2, ui.waits);
        Assert.False(ui.IsStopped());
        ui.Exit();
        Host.Frame();
        Assert.True(ui.IsStopped());
        Assert.False(ui.gameObject.activeSelf);
        Assert.Equal(2, ui.waits);
    }
}

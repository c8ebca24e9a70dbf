/*
 * Holds a fixed list of states, initializes each one in Awake and, if loadStateOnStart is set,
 * enters the start state in Start. Only one state is active at a time, and switching exits the old
 * state before entering the new one.
 */
using System;
using UnityEngine;

public class StateController : MonoBehaviour
{
    [SerializeField] private State[] states;
    private State currentState;

    [SerializeField] string startState = string.Empty;
    [SerializeField] bool loadStateOnStart = true;

    public string CurrentStateName => (null != currentState) ? currentState.StateName : string.Empty;

    void Awake()
    {
        for (int i = 0; i < states.Length; ++i)
        {
            // Runs in Awake so every state is disabled and linked before Start loads the first
            // one.
            states[i].Init(this);
        }
    }

    void Start()
    {
        if (loadStateOnStart)
        {
            LoadState(startState);
        }
    }

    public void LoadStartState()
    {
        LoadState(startState);
    }

    public void LoadState(string stateName)
    {
        if (GetState(stateName, out State nextState))
        {
            LoadState(nextState);
        }
    }

    public void LoadState(State state)
    {
        // Loading the current state again does nothing, so OnEnter is not rerun.
        if ((null == state) || (state == currentState))
            return;

        if (null != currentState)
            currentState.Exit();

        currentState = state;
        currentState.Enter();
    }

    public void CloseState()
    {
        if (null != currentState)
            currentState.Exit();

        currentState = null;
    }

    protected bool GetState(string stateName, out State retState)
    {
        if (null == states)
        {
            retState = null;
            return false;
        }

        for (int i = 0; i < states.Length; ++i)
        {
            retState = states[i];
            // The name match is exact and case-sensitive, and the first state with that name wins.
            if (retState.StateName.Equals(stateName))
            {
                return true;
            }
        }

        retState = null;
        return false;
    }

}

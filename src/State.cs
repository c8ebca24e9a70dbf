/*
 * Base for one state driven by a StateController. Init disables the component, Enter enables it
 * and runs OnEnter, and Exit runs OnExit before disabling it.
 */
using UnityEngine;

public abstract class State : MonoBehaviour
{
    [Header("State Settings")]
    [SerializeField] private string stateName;

    public StateController StateController { get; private set; }
    public string StateName => stateName;

    public void Init(StateController stateController)
    {
        this.StateController = stateController;

        this.enabled = false;
        OnInit();
    }

    public void Enter()
    {
        this.enabled = true;
        OnEnter();
    }
    public void Exit()
    {
        OnExit();
        this.enabled = false;
        // Stops any Invoke calls this component scheduled, so none fire after the state has
        // exited.
        CancelInvoke();
    }

    public void LoadState(string stateName)
    {
        this.StateController.LoadState(stateName);
    }
    public void LoadState(State state)
    {
        this.StateController.LoadState(state);
    }

    protected virtual void OnInit() { }
    protected virtual void OnEnter() { }
    protected virtual void OnExit() { }

}

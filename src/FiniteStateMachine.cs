/*
 * A generic state machine holding one IFSMState<T>. SetState exits the old state, enters the new
 * one and then raises StateChanged. Update forwards to the current state.
 */
using UnityEngine;

public class FiniteStateMachine<T>
{
    public IFSMState<T> currentState;

    public event StateChangedEventHandler StateChanged;

    public void Update()
    {
        if (currentState == null) { return; };
        currentState.Update();
    }

    public void SetState(IFSMState<T> state)
    {
        if (currentState != null)
        {
            currentState.Exit();
        }

        currentState = state;

        currentState.Enter();

        OnStateChanged();
    }

    public bool IsInState(System.Type stateType)
    {
        if (currentState == null) { return false; }
        // Only an exact type match counts; a subclass of stateType returns false.
        return currentState.GetType() == stateType;
    }

    protected void OnStateChanged()
    {
        if (StateChanged != null)
            StateChanged( this );
    }
}

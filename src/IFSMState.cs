/*
 * A state of a FiniteStateMachine<T>: entered once, updated every frame, exited on the next SetState.
 */
public interface IFSMState<T>
{
    void Enter();
    void Update();
    void Exit();
}

public delegate void StateChangedEventHandler(object sender);

public delegate void StateDelegate();

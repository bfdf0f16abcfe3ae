/*
 * One-frame state that spawns zombies for GameManager's currentDay on entry and hands over to the
 * day adventure state on its first Update.
 */
using UnityEngine;

public class GameStateTransitionToDay : StateSingleton<GameStateTransitionToDay>, IFSMState<GameManager>
{
    public void Enter()
    {
        Singleton<ZombieManager>.Instance.SpawnZombies(Singleton<GameManager>.Instance.currentDay);
    }

    //state behaviours
    public void Update()
    {
        Singleton<GameManager>.Instance.fsmGameState.SetState(StateSingleton<GameStateDayAdventure>.Instance);
    }

    public void Exit()
    {
    }
}

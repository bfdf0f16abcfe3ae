/*
 * Game state in which the current leader shares out the pooled resources among the players before
 * the day begins. Enter picks the leader's input device, selects the leader and shows the HUDs and
 * the delegation canvas. Update lets face buttons choose a player and the stick move the resource
 * selector or move single units between GameManager's pooled resources and that player, and the
 * menu button moves on to the day transition. The selection lives in GameManager fields that
 * PlayerResourceHud also reads, and Exit clears it and has the rationed food eaten.
 */
using UnityEngine;
using InControl;

public class GameStateTeamLeadDelegation : StateSingleton<GameStateTeamLeadDelegation>, IFSMState<GameManager>
{
    private InputDevice inputDevice;
    private PlayerController selectedPlayer;
    
    /// <summary>
    /// One cooldown shared by all four stick directions; while it is positive every direction check
    /// returns false, so a held stick repeats at most once per leftStickThrottle seconds (0.15 by
    /// default).
    /// </summary>
    private float leftStickTimer;
    private float leftStickThrottle = 0.15f;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen);
        Singleton<UIController>.Instance.ShowNYICanvas(true, this.GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        Singleton<PlayerManager>.Instance.ShowResourceHuds(true);
        Singleton<PlayerManager>.Instance.ShowRationHungerBars(true);

        // currentLeader is a 1-based player number, so leader 3 with three or more devices uses
        // Devices[2]; with fewer devices the first device is used, or none, in which case Update
        // does nothing.
        if (InputManager.Devices.Count >= Singleton<PlayerManager>.Instance.currentLeader)
        {
            inputDevice = InputManager.Devices[Singleton<PlayerManager>.Instance.currentLeader - 1];
        }
        else
        {
            inputDevice = InputManager.Devices.Count > 0 ? InputManager.Devices[0] : null;
        }

        // Goes through SelectPlayer, so an exiled leader is not selected.
        SelectPlayer(Singleton<PlayerManager>.Instance.currentLeader);

        Singleton<UIController>.Instance.ShowResourceDelegationCanvas(true);

        ScreenFade.FadeIn(1f);
    }

    //state behaviours
    public void Update()
    {
        if (inputDevice == null)
            return;

        leftStickTimer -= Time.deltaTime;

        // Action3, Action4, Action1 and Action2 select players 1 to 4 in that order; if several
        // are pressed in one frame, the last one checked wins.
        if (inputDevice.Action3.WasPressed)
        {
            SelectPlayer(1);
        }
        if (inputDevice.Action4.WasPressed)
        {
            SelectPlayer(2);
        }
        if (inputDevice.Action1.WasPressed)
        {
            SelectPlayer(3);
        }
        if (inputDevice.Action2.WasPressed)
        {
            SelectPlayer(4);
        }

        // Zero means no player is chosen. At most one direction is handled per frame, checked
        // left, right, down, up, and each one that fires restarts the shared cooldown.
        if (Singleton<GameManager>.Instance.resourceDelegationSelectedPlayer > 0)
        {
            if (IsLeftDirection()) MoveResourceSelector(-1);
            else if (IsRightDirection()) MoveResourceSelector(1);
            else if (IsDownDirection()) UpdateResourceValue(-1);
            else if (IsUpDirection()) UpdateResourceValue(1);
        }

        if (inputDevice.MenuWasPressed)
        {
            AudioManager.PlayClip(Singleton<AudioManager>.Instance.rationFinaliseClip, 0.3f);
            Singleton<GameManager>.Instance.fsmGameState.SetState(StateSingleton<GameStateTransitionToDay>.Instance);
        }
    }

    private bool IsLeftDirection()
    {
        // True only once the cooldown has run out and the stick is pushed past 0.8 of its travel;
        // the other three direction checks follow the same pattern.
        if (leftStickTimer > 0f)
            return false;
        if (inputDevice.Direction.Left.Value > 0.8f)
        {
            leftStickTimer = leftStickThrottle;
            return true;
        }
        return false;
    }

    private bool IsRightDirection()
    {
        if (leftStickTimer > 0f)
            return false;
        if (inputDevice.Direction.Right.Value > 0.8f)
        {
            leftStickTimer = leftStickThrottle;
            return true;
        }
        return false;
    }

    private bool IsDownDirection()
    {
        if (leftStickTimer > 0f)
            return false;
        if (inputDevice.Direction.Down.Value > 0.8f)
        {
            leftStickTimer = leftStickThrottle;
            return true;
        }
        return false;
    }

    private bool IsUpDirection()
    {
        if (leftStickTimer > 0f)
            return false;
        if (inputDevice.Direction.Up.Value > 0.8f)
        {
            leftStickTimer = leftStickThrottle;
            return true;
        }
        return false;
    }

    private void MoveResourceSelector(int amount)
    {
        // Clamped to 0 and 1, so the selector only reaches the food and meds slots, and pressing
        // left at 0 or right at 1 plays no sound.
        int newSelectedResource = Mathf.Clamp(Singleton<GameManager>.Instance.resourceDelegationSelectedResource + amount, 0, 1);
        if (newSelectedResource == Singleton<GameManager>.Instance.resourceDelegationSelectedResource) return;

        AudioManager.PlayClip(Singleton<AudioManager>.Instance.rationChangeResourceClip, 0.1f);
        Singleton<GameManager>.Instance.resourceDelegationSelectedResource = newSelectedResource;
    }

    /// <summary>
    /// Moves one unit between the pool and the selected player: amount 1 takes from the pool and
    /// gives to the player, -1 does the reverse. The guards stop either side going below zero, e.g.
    /// with pool food 0 an up press does nothing, while pool food 2 and player food 0 become pool 1
    /// and player 1. Every early return also skips the sound.
    /// </summary>
    private void UpdateResourceValue(int amount)
    {
        switch (Singleton<GameManager>.Instance.resourceDelegationSelectedResource)
        {
            case 0:
                // make sure we have enough to remove before doing so
                if (Singleton<GameManager>.Instance.pooledResources.Food == 0 && amount > 0)
                    return;
                if (selectedPlayer.resources.Food == 0 && amount < 0)
                    return;
                // food
                selectedPlayer.resources.Food += amount;
                Singleton<GameManager>.Instance.pooledResources.Food -= amount;
            break;

            case 1:
                // make sure we have enough to remove before doing so
                if (Singleton<GameManager>.Instance.pooledResources.Meds == 0 && amount > 0)
                    return;
                if (selectedPlayer.resources.Meds == 0 && amount < 0)
                    return;
                // meds
                selectedPlayer.resources.Meds += amount;
                Singleton<GameManager>.Instance.pooledResources.Meds -= amount;
            break;

            case 2:
                // make sure we have enough to remove before doing so
                if (Singleton<GameManager>.Instance.pooledResources.Wood == 0 && amount > 0)
                    return;
                if (selectedPlayer.resources.Wood == 0 && amount < 0)
                    return;
                // wood
                selectedPlayer.resources.Wood += amount;
                Singleton<GameManager>.Instance.pooledResources.Wood -= amount;
            break;

            default:
                return;
        }

        AudioManager.PlayClip(Singleton<AudioManager>.Instance.rationChangeResourceClip, 0.1f);
    }

    /// <summary>
    /// Exiled players and the player already selected are ignored, so the change sound plays only
    /// on a real switch.
    /// </summary>
    private void SelectPlayer(int playerNumber)
    {
        if (Singleton<PlayerManager>.Instance.IsPlayerExiled(playerNumber))
            return;

        if (Singleton<GameManager>.Instance.resourceDelegationSelectedPlayer == playerNumber)
            return;

        Singleton<GameManager>.Instance.resourceDelegationSelectedPlayer = playerNumber;
        selectedPlayer = Singleton<PlayerManager>.Instance.GetPlayer(Singleton<GameManager>.Instance.resourceDelegationSelectedPlayer);
        AudioManager.PlayClip(Singleton<AudioManager>.Instance.rationChangePlayerClip, 0.1f);

    }

    public void Exit()
    {
        // Reset to 0 so the per-player HUDs stop highlighting a resource once this state ends.
        Singleton<GameManager>.Instance.resourceDelegationSelectedPlayer = 0;
        Singleton<PlayerManager>.Instance.ShowResourceHuds(false);
        Singleton<PlayerManager>.Instance.ShowRationHungerBars(false);
        Singleton<UIController>.Instance.ShowResourceDelegationCanvas(false);

        // Called last, after the HUDs and canvas are hidden.
        Singleton<PlayerManager>.Instance.ConsumeAllRationedFood();
    }
}

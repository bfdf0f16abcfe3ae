/*
 * Ends the day. On entry it moves the camera and players 1 to 4 to their night-time transforms and
 * settles the resources each player carries. On day 1 it also shows an intro vote for the UI
 * controller's introVoteDuration. Update counts that time down, then goes to voting if more than
 * two players remain, or straight to the next-day notification otherwise.
 */
using UnityEngine;

public class GameStateTransitionToNight : StateSingleton<GameStateTransitionToNight>, IFSMState<GameManager>
{
    float introVoteTime;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen);
        Singleton<UIController>.Instance.ShowNYICanvas(true, this.GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);

        Singleton<CameraManager>.Instance.sceneCamera.transform.position = Singleton<GameManager>.Instance.nightTimeCameraTransform.position;

        // Each of the four players is handled with no check of whether they are still in play.
        SetupPlayer(1, Singleton<GameManager>.Instance.nightTimePlayer1Transform);
        SetupPlayer(2, Singleton<GameManager>.Instance.nightTimePlayer2Transform);
        SetupPlayer(3, Singleton<GameManager>.Instance.nightTimePlayer3Transform);
        SetupPlayer(4, Singleton<GameManager>.Instance.nightTimePlayer4Transform);

        if (Singleton<GameManager>.Instance.currentDay == 1)
        {
            introVoteTime = Singleton<UIController>.Instance.introVoteDuration;
            Singleton<UIController>.Instance.ShowIntroVote(true);
        }
        else
        {
            // On later days the timer starts at zero, so the first Update already changes state.
            introVoteTime = 0f;
        }
    }

    private void SetupPlayer(int playerNumber, Transform nightTimePosition)
    {
        PlayerController player = Singleton<PlayerManager>.Instance.GetPlayer(playerNumber);
        player.transform.localRotation = Quaternion.identity;

        // players outside the safe house drop their resources in a crate;
        // players inside who are incapacitated from hunger add theirs to the global pool
        if (!player.inSafeHouse)
        {
            // A crate is spawned at the player's position only when they hold food or meds, so
            // wood alone spawns no crate; the player's counts are zeroed in both cases.
            if (player.resources.HasFoodOrMeds())
            {
                Singleton<GameManager>.Instance.SpawnCrate(player.transform.position, player.resources, player.playerColor);
            }

            player.resources.Reset();
        }
        else
        {
            if (player.incapacitatedFromHunger)
            {
                // The + operator builds a new pool holding the sums before the player's counts are
                // zeroed; players inside who are not incapacitated keep what they carry.
                Singleton<GameManager>.Instance.pooledResources += player.resources;
                player.resources.Reset();
            }
        }
        Singleton<PlayerManager>.Instance.SetPlayerPosition(playerNumber, nightTimePosition);
        Singleton<PlayerManager>.Instance.SetPlayerRotation(playerNumber, nightTimePosition);
    }

    public void Update()
    {
        // The remaining time is shown through the adventure timer display.
        introVoteTime -= Time.deltaTime;
        Singleton<UIController>.Instance.SetAdventureTime(introVoteTime);

        if (introVoteTime <= 0f)
        {
            // with more than two players remaining, everyone votes
            if (Singleton<PlayerManager>.Instance.PlayersRemaining() > 2)
            {
                Singleton<GameManager>.Instance.fsmGameState.SetState(StateSingleton<GameStateVote>.Instance);
            }
            else
            {
                // proceed to the next day with winner already decided at this point
                Singleton<GameManager>.Instance.fsmGameState.SetState(StateSingleton<GameStateNextDayNotification>.Instance);
            }
        }
    }

    public void Exit()
    {
        // Hides the intro vote even on days when it was never shown.
        Singleton<UIController>.Instance.ShowIntroVote(false);
    }
}

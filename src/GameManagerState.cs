/*
 * Runs the whole match as a state machine. Each class is one state, held as a single Instance, and
 * GameManager.fsmGameState calls its Enter, then Update every frame, then Exit when SetState moves
 * on. Fields are reset in Enter because the same Instance is entered again on later days. Control
 * runs from Intro through AutoTeamLead and IntroFlyIn, then through DayAdventure and DayRetreat.
 * NextDayNotification raises currentDay and on day 6 starts FinalDayIntro, FinalDayVote,
 * MoveToHelicopter and HelicopterTakeOff. Take-off picks the win, fail or all-voted-out screen.
 * State shared between states lives on the GameManager, PlayerManager, UIController, CameraManager
 * and AudioManager singletons, and each Exit hides what its Enter showed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End screen entered from HelicopterTakeOff when PlayersRemaining() returns zero after the vote.
/// </summary>
public class GameStateAllVoteOut : StateSingleton<GameStateAllVoteOut>, IFSMState<GameManager>
{
    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowOutroVoteOut(true);
    }

    public void Update()
    {
        // Only the InControl menu button leaves this screen, by loading the MainMenu scene by
        // name.
        if (InControl.InputManager.MenuWasPressed)
        {
            Application.LoadLevel("MainMenu");
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowOutroVoteOut(false);
    }
}

/// <summary>
/// Setup screen before the camera fly-in: players go to their start positions, hunger is reset and
/// the tutorial stays up until a button is pressed.
/// </summary>
public class GameStateAutoTeamLead : StateSingleton<GameStateAutoTeamLead>, IFSMState<GameManager>
{
    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<PlayerManager>.Instance.MovePlayersToStartPosition();
        // This position and orthographic size 82 are the values IntroFlyIn reads in its Enter as
        // the start of its zoom.
        Singleton<CameraManager>.Instance.sceneCamera.transform.position = new Vector3(0, 0, -10f);
        Singleton<CameraManager>.Instance.sceneCamera.orthographicSize = 82f;
        Singleton<UIController>.Instance.ShowNYICanvas(true, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        Singleton<UIController>.Instance.ShowTutorialCanvas(true);
        // Every player starts the match at startHungerValue, and NextDayNotification later adds
        // the nightly penalty on top.
        Singleton<PlayerManager>.Instance.SetAllHunger(Singleton<PlayerManager>.Instance.startHungerValue);
    }

    public void Update()
    {
        // There is no timeout, so the tutorial stays until the controller menu button or the
        // keyboard Space key is pressed.
        if (InControl.InputManager.MenuWasPressed || Input.GetKeyDown(KeyCode.Space))
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateIntroFlyIn.Instance);
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowTutorialCanvas(false);
    }
}

public class GameStateDayAdventure : StateSingleton<GameStateDayAdventure>, IFSMState<GameManager>
{
    /// <summary>
    /// Seconds left in the day, counted down from adventureDuration; on the last frame it can drop
    /// slightly below zero.
    /// </summary>
    float adventureTime;
    /// <summary>
    /// Seconds the split-up panel stays visible; it is nonzero only on day 1, so on other days it
    /// is already expired on the first Update.
    /// </summary>
    float splitUpTextTime;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SplitScreen, false);
        Singleton<CameraManager>.Instance.sceneCamera.orthographicSize = 7.5f;
        Singleton<UIController>.Instance.ShowNYICanvas(true, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        Singleton<UIController>.Instance.ShowAdventureCanvas(true);
        adventureTime = Singleton<GameManager>.Instance.adventureDuration;
        splitUpTextTime = 0f;

        // The split-up panel is shown only on the first day, for adventureSplitUpDuration seconds.
        if (Singleton<GameManager>.Instance.currentDay == 1)
        {
            splitUpTextTime = Singleton<UIController>.Instance.adventureSplitUpDuration;
            Singleton<UIController>.Instance.adventureSplitUpPanel.gameObject.SetActive(true);
        }
        else
        {
            Singleton<UIController>.Instance.adventureSplitUpPanel.gameObject.SetActive(false);
        }

        Singleton<PlayerManager>.Instance.SetupExiledPlayers();
        Singleton<AudioManager>.Instance.PlayDayTimeBGM();
    }

    public void Update()
    {
        // Checked every frame, before the timers run, and it can end the day at any point in the
        // countdown.
        if (Singleton<GameManager>.Instance.IsEarlyGameOver())
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateEarlyGameOver.Instance);
            return;
        }

        // Both timers fall by real frame time, so for example an adventureDuration of 60 ends the
        // day after about 60 seconds whatever the frame rate.
        adventureTime -= Time.deltaTime;
        splitUpTextTime -= Time.deltaTime;

        // Once it expires, splitUpTextTime keeps falling, so the panel is deactivated again on
        // every later frame; this does no harm.
        if(splitUpTextTime <= 0)
        {
            Singleton<UIController>.Instance.adventureSplitUpPanel.gameObject.SetActive(false);
        }

        Singleton<UIController>.Instance.SetAdventureTime(adventureTime);

        // When the day timer runs out, play moves to the retreat phase, which has its own timer,
        // adventureRetreatDuration.
        if (adventureTime <= 0.0F)
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateDayRetreat.Instance);
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowAdventureCanvas(false);
        // The panel is also hidden here because on day 1 an early game over can leave this state
        // before the panel's timer runs out.
        Singleton<UIController>.Instance.adventureSplitUpPanel.gameObject.SetActive(false);
    }
}

/// <summary>
/// Timed retreat at the end of each day: the night mask fades in, the screen fades to black during
/// the last second, and play then moves to GameStateTransitionToNight.
/// </summary>
public class GameStateDayRetreat : StateSingleton<GameStateDayRetreat>, IFSMState<GameManager>
{
    /// <summary>
    /// Seconds left in the retreat, counted down from adventureRetreatDuration.
    /// </summary>
    float retreatTime;
    /// <summary>
    /// Makes sure the one-second screen fade is started only once, not on every frame of the last
    /// second.
    /// </summary>
    bool fadeOut;
    /// <summary>
    /// Both colours are white and differ only in alpha, from 0 to 1, so only the mask's opacity
    /// changes over the retreat.
    /// </summary>
    static Color nightMaskStartColor = new Color(1f, 1f, 1f, 0f);
    static Color nightMaskEndColor = Color.white;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SplitScreen, false);
        Singleton<UIController>.Instance.ShowNYICanvas(true, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        Singleton<UIController>.Instance.ShowRetreatCanvas(true);
        retreatTime = Singleton<GameManager>.Instance.adventureRetreatDuration;

        Singleton<GameManager>.Instance.SetNightTimeMaskColor(nightMaskStartColor);
        // During the retreat the mask is sorted on the Trees layer; Exit moves it to the
        // Containers layer for the night.
        Singleton<GameManager>.Instance.SetNightTimeMaskSortLayer("Trees");

        AudioManager.PlayClip(Singleton<AudioManager>.Instance.retreatStateClip);

        fadeOut = false;
    }

    public void Update()
    {
        if (Singleton<GameManager>.Instance.IsEarlyGameOver())
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateEarlyGameOver.Instance);
            return;
        }


        retreatTime -= Time.deltaTime;

        Singleton<UIController>.Instance.SetRetreatTime(retreatTime);

        // Every frame this passes both end colours and the seconds remaining, so the mask's colour
        // follows the countdown.
        Singleton<GameManager>.Instance.UpdateNightMaskColor(nightMaskStartColor, nightMaskEndColor, retreatTime);

        // The fade lasts one second and starts when one second is left, so it finishes as the
        // timer reaches zero; with a 10-second retreat it starts at the 9-second mark.
        if (retreatTime <= 1f && !fadeOut)
        {
            ScreenFade.FadeOut(1f, true);
            fadeOut = true;
        }

        if (retreatTime <= 0.0F)
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateTransitionToNight.Instance);
        }
    }

    public void Exit()
    {

        // Besides the retreat canvas, Exit also hides the adventure canvas and all four per-player
        // canvases before night begins.
        Singleton<UIController>.Instance.ShowAdventureCanvas(false);
        Singleton<UIController>.Instance.player1Canvas.gameObject.SetActive(false);
        Singleton<UIController>.Instance.player2Canvas.gameObject.SetActive(false);
        Singleton<UIController>.Instance.player3Canvas.gameObject.SetActive(false);
        Singleton<UIController>.Instance.player4Canvas.gameObject.SetActive(false);
        Singleton<UIController>.Instance.ShowRetreatCanvas(false);

        Singleton<GameManager>.Instance.SetNightTimeMaskSortLayer("Containers");
        Singleton<AudioManager>.Instance.PlayNightTimeBGM();
    }
}

/// <summary>
/// End screen entered from DayAdventure or DayRetreat whenever GameManager.IsEarlyGameOver()
/// returns true.
/// </summary>
public class GameStateEarlyGameOver : StateSingleton<GameStateEarlyGameOver>, IFSMState<GameManager>
{
    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowEarlyGameOver(true);
    }

    public void Update()
    {
        if (InControl.InputManager.MenuWasPressed)
        {
            Application.LoadLevel("MainMenu");
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowEarlyGameOver(false);
    }
}

/// <summary>
/// Lose screen entered from HelicopterTakeOff when players remain but HasInfectedInGroup() returns
/// true.
/// </summary>
public class GameStateFailOutro : StateSingleton<GameStateFailOutro>, IFSMState<GameManager>
{
    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowOutroFail(true);
    }

    public void Update()
    {
        if (InControl.InputManager.MenuWasPressed)
        {
            Application.LoadLevel("MainMenu");
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowOutroFail(false);
    }
}

/// <summary>
/// Opens the final day: the camera and all four players move to fixed final-day transforms, an
/// intro panel shows for finalDayIntroDuration seconds, and then voting starts.
/// </summary>
public class GameStateFinalDayIntro : StateSingleton<GameStateFinalDayIntro>, IFSMState<GameManager>
{
    float introTime;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowNYICanvas(true, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);

        introTime = Singleton<UIController>.Instance.finalDayIntroDuration;

        // Only the camera's position is copied here; its orthographic size stays as it was before.
        Singleton<CameraManager>.Instance.sceneCamera.transform.position = Singleton<GameManager>.Instance.finalDayCameraTransform.position;

        // Player numbers are one-based, 1 to 4, and each player takes both position and rotation
        // from its own final-day transform.
        Singleton<PlayerManager>.Instance.SetPlayerPosition(1, Singleton<GameManager>.Instance.finalDayPlayer1Transform);
        Singleton<PlayerManager>.Instance.SetPlayerRotation(1, Singleton<GameManager>.Instance.finalDayPlayer1Transform);
        Singleton<PlayerManager>.Instance.SetPlayerPosition(2, Singleton<GameManager>.Instance.finalDayPlayer2Transform);
        Singleton<PlayerManager>.Instance.SetPlayerRotation(2, Singleton<GameManager>.Instance.finalDayPlayer2Transform);
        Singleton<PlayerManager>.Instance.SetPlayerPosition(3, Singleton<GameManager>.Instance.finalDayPlayer3Transform);
        Singleton<PlayerManager>.Instance.SetPlayerRotation(3, Singleton<GameManager>.Instance.finalDayPlayer3Transform);
        Singleton<PlayerManager>.Instance.SetPlayerPosition(4, Singleton<GameManager>.Instance.finalDayPlayer4Transform);
        Singleton<PlayerManager>.Instance.SetPlayerRotation(4, Singleton<GameManager>.Instance.finalDayPlayer4Transform);

        Singleton<UIController>.Instance.ShowFinalDayIntro(true);
    }

    public void Update()
    {
        introTime -= Time.deltaTime;

        if (introTime <= 0f)
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateFinalDayVote.Instance);
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowFinalDayIntro(false);
    }
}

/// <summary>
/// Final vote: it waits until every player has voted, pauses one second, exiles everyone named by
/// the tally, then sends the remaining players to the helicopter.
/// </summary>
public class GameStateFinalDayVote : StateSingleton<GameStateFinalDayVote>, IFSMState<GameManager>
{
    /// <summary>
    /// Set once every player has voted; after that the state only counts down postVoteTimer.
    /// </summary>
    bool votingDone;
    /// <summary>
    /// One-second pause between the last vote and the tally.
    /// </summary>
    float postVoteTimer;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowNYICanvas(true, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        // Votes are cleared before the vote UI appears, so no earlier state is carried into this
        // vote.
        Singleton<VoteManager>.Instance.Reset();
        Singleton<UIController>.Instance.ShowFinalDayHelicopter(true);
        Singleton<UIController>.Instance.ShowFinalDayVote(true);
        Singleton<PlayerManager>.Instance.ShowResourceHuds(false);
        Singleton<PlayerManager>.Instance.ShowSuspicionBars(true);
        Singleton<PlayerManager>.Instance.ShowAllFinalVoteStatus(true);
        postVoteTimer = 1f;
        votingDone = false;

        ScreenFade.FadeIn(1f, false);
    }

    public void Update()
    {
        // On the frame voting completes the timer is only armed; it starts counting down on the
        // next frame through the else branch.
        if (Singleton<PlayerManager>.Instance.HasAllPlayersDoneFinalVoted() && !votingDone)
        {
            votingDone = true;
            postVoteTimer = 1f;            
        }
        else if (votingDone)
        {
            postVoteTimer -= Time.deltaTime;

            if(postVoteTimer <= 0f)
            {
                // The tally returns the player numbers to exile; for a result of {2}, player 2 is
                // exiled and MoveToHelicopter later skips that player. An empty array exiles no
                // one.
                int[] result = Singleton<PlayerManager>.Instance.TallyFinalVotes();

                if(result.Length > 0)
                {
                    for(int i = 0; i < result.Length; i++)
                    {
                        Singleton<PlayerManager>.Instance.GetPlayer(result[i]).Exile();
                    }
                }

                Singleton<PlayerManager>.Instance.UpdateFinalVoteStatus();

                Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateMoveToHelicopter.Instance);
            }
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowFinalDayVote(false);
        Singleton<PlayerManager>.Instance.ShowSuspicionBars(false);
        Singleton<PlayerManager>.Instance.ShowAllFinalVoteStatus(false);
    }
}

/// <summary>
/// Helicopter take-off: the blades spin up for five seconds, the helicopter image slides left with
/// growing speed, and once it passes x = -1200 the outcome screen is chosen from who is on board.
/// </summary>
public class GameStateHelicopterTakeOff : StateSingleton<GameStateHelicopterTakeOff>, IFSMState<GameManager>
{
    bool hasBladeSpeed;
    bool hasLeft;

    float bladeSpinUpDuration = 5f;
    float bladeSpinUpTimer;
    /// <summary>
    /// The blade change becomes 50 more negative every frame, so the steps grow: -100 on the first
    /// frame, then -150, -200 and so on.
    /// </summary>
    float bladeSpeedIncrement = -50f;
    float bladeSpeedChange;

    BladeRotation bladeRotation;
    Image helicopterImage;
    Vector2 helicopterSpeed;
    AudioSource helicopterSound;

    public void Enter()
    {
        hasLeft = false;
        hasBladeSpeed = false;

        bladeSpinUpTimer = bladeSpinUpDuration;
        bladeSpeedChange = bladeSpeedIncrement;

        bladeRotation = Singleton<UIController>.Instance.helicopterBladeRotation;

        helicopterImage = Singleton<UIController>.Instance.helicopterImage;
        helicopterSpeed = new Vector2(-1f, 0f);

        helicopterSound = AudioManager.PlayLoopedClip(Singleton<AudioManager>.Instance.winGameClip, 0.2f);
    }

    public void Update()
    {
        if(!hasBladeSpeed)
        {
            bladeSpeedChange = bladeSpeedChange + bladeSpeedIncrement;
            // With the clamp to [25, 10000], a starting speed of 500 goes 400, 250, 50, then 25,
            // and stays at 25 for the rest of the five seconds.
            bladeRotation.speed = Mathf.Clamp(bladeRotation.speed + (bladeSpeedChange), 25f, 10000f);
            bladeSpinUpTimer -= Time.deltaTime;

            if (bladeSpinUpTimer <= 0f)
            {
                hasBladeSpeed = true;
            }
        }
        else
        {
            if (!hasLeft)
            {
                // Movement is per frame, not per second. The x speed grows by 1.25% each frame
                // from -1 and is held between -10 and -1, so it reaches -10 after about 185
                // frames.
                helicopterSpeed *= 1.0125f;
                helicopterSpeed.x = Mathf.Clamp(helicopterSpeed.x, -10f, -1f);
                helicopterImage.GetComponent<RectTransform>().anchoredPosition = helicopterImage.GetComponent<RectTransform>().anchoredPosition + helicopterSpeed;


                // Once the anchored x is at or below -1200, the next frame chooses the outcome.
                if (helicopterImage.GetComponent<RectTransform>().anchoredPosition.x <= -1200f)
                {
                    hasLeft = true;
                }
            }
            else
            {
                // Every path below calls SetState, so this branch runs only once: the looping
                // sound fades over two seconds and the vote-status canvas is shown.
                Singleton<AudioManager>.Instance.FadeOutSource(helicopterSound, 2f);
                Singleton<UIController>.Instance.ShowOutroVoteStatusCanvas(true);

                // The order of these checks matters: an empty group is tested first, so
                // HasInfectedInGroup is reached only when at least one player remains, and the win
                // screen needs both tests to fail.
                if (Singleton<PlayerManager>.Instance.PlayersRemaining() == 0)
                {
                    AudioManager.PlayClip(Singleton<AudioManager>.Instance.loseGameClip, 0.2f);
                    Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateAllVoteOut.Instance);
                }
                else if (Singleton<PlayerManager>.Instance.HasInfectedInGroup())
                {
                    AudioManager.PlayClip(Singleton<AudioManager>.Instance.loseGameClip, 0.2f);
                    Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateFailOutro.Instance);
                }
                else
                {
                    Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateOutro.Instance);
                }                
            }
        }        
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowFinalDayHelicopter(false);
    }
}

/// <summary>
/// Entry state: on its first Update it moves straight to the Intro state.
/// </summary>
public class GameStateInitialize : StateSingleton<GameStateInitialize>, IFSMState<GameManager>
{
    public void Enter()
    {
    }

    public void Update()
    {
        Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateIntro.Instance);
    }

    public void Exit()
    {
    }
}

public class GameStateIntro : StateSingleton<GameStateIntro>, IFSMState<GameManager>
{
    float introTime;
    /// <summary>
    /// Counts how many times introTime has run out; the first time reveals the second intro line
    /// and the second time ends the intro.
    /// </summary>
    int counter;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, true);
        Singleton<UIController>.Instance.ShowNYICanvas(true, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        Singleton<UIController>.Instance.ShowIntroCanvas(true);
        Singleton<UIController>.Instance.introLine1Text.gameObject.SetActive(true);
        Singleton<UIController>.Instance.introLine2Text.gameObject.SetActive(false);
        counter = 0;
        introTime = Singleton<UIController>.Instance.introDuration;

        Singleton<AudioManager>.Instance.bgmSource.Play();
    }

    public void Update()
    {
        introTime -= Time.deltaTime;

        // With an introDuration of 3, line one shows at 0 seconds, line two at 3 seconds, and
        // AutoTeamLead starts at 6 seconds, so the intro lasts twice introDuration.
        if (introTime <= 0f)
        {
            counter++;

            if (counter == 1)
            {
                Singleton<UIController>.Instance.introLine2Text.gameObject.SetActive(true);
                introTime = Singleton<UIController>.Instance.introDuration;
            }
            else
            {
                Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateAutoTeamLead.Instance);
            }

        }
        
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowIntroCanvas(false);
    }
}

/// <summary>
/// Five-second camera move from the wide shot set up by AutoTeamLead to startOfDayCameraTransform,
/// zooming from the captured size to 17.5, with a short screen fade near the end.
/// </summary>
public class GameStateIntroFlyIn : StateSingleton<GameStateIntroFlyIn>, IFSMState<GameManager>
{
    /// <summary>
    /// The 82 here is overwritten in Enter by the camera's current size, which AutoTeamLead set to
    /// the same value.
    /// </summary>
    float initialOrthoSize = 82f;
    const float FinalCameraOrthoSize = 17.5f;
    float lerpDuration = 5f;
    float lerpTimer;
    Vector3 initialPosition;

    bool fadeOut;

    public void Enter()
    {
        initialOrthoSize = Singleton<CameraManager>.Instance.sceneCamera.orthographicSize;
        initialPosition = Singleton<CameraManager>.Instance.sceneCamera.transform.position;
        lerpTimer = 0f;
        fadeOut = false;
    }

    public void Update()
    {
        // lerpTimer is a 0-to-1 progress value that rises by deltaTime divided by 5 each frame.
        // Unity's Lerp clamps t, so values above 1 stay at the target.
        lerpTimer += Time.deltaTime * (1f / lerpDuration);
        Singleton<CameraManager>.Instance.sceneCamera.transform.position = Vector3.Lerp(initialPosition, Singleton<GameManager>.Instance.startOfDayCameraTransform.position, lerpTimer);
        Singleton<CameraManager>.Instance.sceneCamera.orthographicSize = Mathf.Lerp(initialOrthoSize, FinalCameraOrthoSize, lerpTimer);

        // At 95% progress, about 4.75 seconds in, a 0.25-second fade out and back in covers the
        // end of the move.
        if(lerpTimer >= 0.95f && !fadeOut)
        {
            fadeOut = true;
            ScreenFade.FadeOutThenIn(0.25f, false);
        }

        // Because Lerp clamps, the size is exactly 17.5 once lerpTimer reaches 1, so this test
        // passes. The position and size are then set to their exact targets before the next state.
        if (Singleton<CameraManager>.Instance.sceneCamera.orthographicSize - FinalCameraOrthoSize <= Mathf.Epsilon)
        {
            Singleton<CameraManager>.Instance.sceneCamera.transform.position = Singleton<GameManager>.Instance.startOfDayCameraTransform.position;
            Singleton<CameraManager>.Instance.sceneCamera.orthographicSize = FinalCameraOrthoSize;
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateTransitionToDay.Instance);
        }
    }

    public void Exit()
    {

    }
}

/// <summary>
/// Walks players 1 to 4 in turn to the helicopter transform, one at a time, skipping exiled
/// players, and then starts the take-off.
/// </summary>
public class GameStateMoveToHelicopter : StateSingleton<GameStateMoveToHelicopter>, IFSMState<GameManager>
{
    /// <summary>
    /// One-based number of the player now walking; it goes past 4 once everyone has been handled.
    /// </summary>
    int currentPlayerNumber;


    float moveSpeed = 2f;

    public void Enter()
    {
        currentPlayerNumber = 1;
    }

    public void Update()
    {
        if (currentPlayerNumber > 4)
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateHelicopterTakeOff.Instance);
        }
        else
        {
            // Each exiled player is skipped one per frame, without any movement.
            if (Singleton<PlayerManager>.Instance.IsPlayerExiled(currentPlayerNumber))
            {
                currentPlayerNumber++;
            }
            else
            {

                PlayerController currentPlayer = Singleton<PlayerManager>.Instance.GetPlayer(currentPlayerNumber);

                // MoveTo is called again every frame at speed 2 until the player is within 0.05
                // units of the helicopter transform.
                currentPlayer.MoveTo(Singleton<GameManager>.Instance.finalDayHelicopterTransform, moveSpeed);

                if(Vector3.Distance(currentPlayer.transform.position, Singleton<GameManager>.Instance.finalDayHelicopterTransform.position) <= 0.05f)
                {
                    // When a player arrives, MoveExiledPlayer is called for that player number,
                    // and on the next frame the next player starts walking.
                    Singleton<PlayerManager>.Instance.MoveExiledPlayer(currentPlayerNumber);
                    currentPlayerNumber++;
                }
            }            
        }
    }

    public void Exit()
    {

    }
}

/// <summary>
/// Starts each new day: the day count goes up and the daily leader, infection, hunger and
/// incapacity updates run. On days below 6 a countdown runs before GameStateTeamLeadDelegation; on
/// day 6 it goes straight to the final-day intro.
/// </summary>
public class GameStateNextDayNotification : StateSingleton<GameStateNextDayNotification>, IFSMState<GameManager>
{
    float notificationTime;
    

    public void Enter()
    {
        // The day is raised first so that the label, DaysRemaining and the day-6 test all use the
        // new day.
        Singleton<GameManager>.Instance.currentDay++;
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowNYICanvas(false, GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);
        notificationTime = Singleton<UIController>.Instance.nextDayNotificationDuration;
        Singleton<PlayerManager>.Instance.SetNextLeader();
        Singleton<PlayerManager>.Instance.IncrementInfections();
        Singleton<PlayerManager>.Instance.AddToAllHunger(Singleton<PlayerManager>.Instance.nightlyHungerPenalty);
        Singleton<PlayerManager>.Instance.ResetIncapacitatedState();
        // The night mask is cleared to fully transparent for the new day.
        Singleton<GameManager>.Instance.SetNightTimeMaskColor(Color.clear);

        // Days 1 to 5 are regular days; after day 5, currentDay becomes 6 and SetState is called
        // from inside Enter.
        if (Singleton<GameManager>.Instance.currentDay < GameManager.maxDays)
        {
            Singleton<PlayerManager>.Instance.MovePlayersToStartPosition();
            Singleton<UIController>.Instance.ShowNextDayNotification(true, Singleton<GameManager>.Instance.DaysRemaining());
        }
        else
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateFinalDayIntro.Instance);
        }
    }

    public void Update()
    {
        notificationTime -= Time.deltaTime;
        // The adventure-time display is reused here to show the notification countdown.
        Singleton<UIController>.Instance.SetAdventureTime(notificationTime);

        // The same day-6 test as in Enter, so only regular days move on to team-lead delegation.
        if (notificationTime <= 0f && Singleton<GameManager>.Instance.currentDay < GameManager.maxDays)
        {
            Singleton<GameManager>.Instance.fsmGameState.SetState(GameStateTeamLeadDelegation.Instance);
        }        
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowNextDayNotification(false, Singleton<GameManager>.Instance.DaysRemaining());
    }
}

/// <summary>
/// Win screen entered from HelicopterTakeOff when at least one player remains and
/// HasInfectedInGroup() returns false.
/// </summary>
public class GameStateOutro : StateSingleton<GameStateOutro>, IFSMState<GameManager>
{
    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen, false);
        Singleton<UIController>.Instance.ShowOutroWin(true);
    }

    public void Update()
    {
        if (InControl.InputManager.MenuWasPressed)
        {
            Application.LoadLevel("MainMenu");
        }
    }

    public void Exit()
    {
        Singleton<UIController>.Instance.ShowOutroWin(false);
    }
}

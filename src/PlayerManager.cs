/*
 * Keeps the group of player controllers and applies group-wide actions to them: hunger, infection,
 * resources, suspicion, positions and the final exile vote. Players are looked up by their
 * playerNumber with a linear scan, and most loops skip exiled players, so those players neither
 * eat, pool resources nor count as remaining. Awake builds a rotating leader order before Start
 * replaces players with the objects tagged "Player", so a leader chosen in Awake is checked
 * against the inspector-assigned array. GameManager, UIController and CameraManager supply scene
 * transforms, pooled resources and status texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager>
{
    public PlayerController[] players;
    public int currentLeader; // 1, 2, 3, or 4

    /// <summary>
    /// Rotating order of leader numbers; each dequeued number is put back at the end, so the same
    /// order repeats every cycle of four.
    /// </summary>
    private Queue<int> leaderQueue;

    [Tooltip("World position to move an exiled player to")]
    public Transform exilePosition;

    [Tooltip("0 is 0%, 1 is 100%")]
    public float startHungerValue = 0.8f;

    [Tooltip("0 is 0%, 1 is 100%")]
    public float nightlyHungerPenalty = -0.2f;

    [Tooltip("Consume food if the player is this hungry")]
    public float maxAutoHungerConsumptionLevel = 0.2f;

    /// <summary>
    /// Rich-text strings that UpdateFinalVoteStatus combines into each player's outro status text.
    /// </summary>
    public string finalVoteStatusInfected = "<color=green>- INFECTED -</color>";
    public string finalVoteStatusClean = "CLEAN";
    public string finalVoteStatusVotedOut = "<color=red>VOTED OUT</color>";

    protected PlayerManager() {}

    void Awake()
    {
        GenerateLeaderQueue();

        // In the editor the first leader is fixed to player 1; built games take the first
        // non-exiled number from the shuffled queue.
        if (Application.isEditor)
        {
            currentLeader = 1;
        }
        else
        {
            currentLeader = GetNextLeader();
        }
    }

    void GenerateLeaderQueue()
    {
        leaderQueue = new Queue<int>(players.Length);
        // The literal list holds the numbers 1 to 4; players.Length only sets the queue's initial
        // capacity.
        var shuffledInts = new List<int>() { 1, 2, 3, 4 }.Shuffle();

        for (int i = 0; i < shuffledInts.Count; i++)
        {
            leaderQueue.Enqueue(shuffledInts[i]);
        }
    }

    void Start()
    {
        // Every lookup elsewhere goes by playerNumber, so the order FindGameObjectsWithTag returns
        // has no effect on results.
        var go = GameObject.FindGameObjectsWithTag("Player");
        // This array is probably already sorted num 1 - 4, but I am unsure to rely on it in here.
        this.players = new PlayerController[go.Length];
        for (int i = 0; i < go.Length; i++)
        {
            this.players[i] = go[i].GetComponent<PlayerController>();
        }
    }

    public int GetNextLeader()
    {
        // Each pass moves the front number to the back and keeps it as leader unless that player
        // is exiled. For example, queue 3,1,4,2 with player 3 exiled becomes 1,4,2,3, then
        // 4,2,3,1, and 1 is returned. currentLeader is written on every pass, including skipped
        // ones.
        while(true)
        {
            if (leaderQueue.Count == 0)
            {
                GenerateLeaderQueue();
            }

            this.currentLeader = leaderQueue.Dequeue();
            leaderQueue.Enqueue(this.currentLeader);

            PlayerController pc = GetPlayer(this.currentLeader);
            if (pc.isExiled)
            {
                continue;
            }

            return this.currentLeader;
        }
    }

    public PlayerController GetPlayer(int playerNumber)
    {
        // Returns the first controller with a matching playerNumber, or null when none matches.
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].playerNumber == playerNumber)
            {
                return this.players[i];
            }
        }
        return null;
    }

    public void SetPlayerPosition(int playerNumber, Transform trans)
    {
        SetPlayerPosition(playerNumber, trans.position);
    }

    public void SetPlayerPosition(int playerNumber, Vector3 position)
    {
        PlayerController pc = GetPlayer(playerNumber);

        if (pc == null)
        {
            return;
        }

        // An exiled player is always placed at exilePosition, whatever position was requested.
        if (this.IsPlayerExiled(playerNumber))
        {
            pc.transform.position = exilePosition.position;
        }
        else
        {
            pc.transform.position = position;
        }
    }

    public void SetPlayerRotation(int playerNumber, Transform trans)
    {
        SetPlayerRotation(playerNumber, trans.eulerAngles);
    }

    public void SetPlayerRotation(int playerNumber, Vector3 rotation)
    {
        PlayerController pc = GetPlayer(playerNumber);

        if (pc == null)
        {
            return;
        }

        // The body is rotated first. Then each direct child's world rotation is set back to zero,
        // so those children keep facing straight regardless of the body's rotation. Deeper
        // descendants are not reset individually.
        pc.transform.eulerAngles = rotation;

        // Make sure Main Camera rotation is zero
        for (int i = 0; i < pc.transform.childCount; i++)
        {
            pc.transform.GetChild(i).eulerAngles = Vector3.zero;
        }
    }

    public void ShowRationHungerBars(bool show)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            this.players[i].ShowRationHungerBar(show);
        }
    }

    public void ShowSuspicionBars(bool show)
    {
        // Get Max
        int maxSuspicion = 0;
        // The maximum is taken over every player, exiled ones included, and each bar receives the
        // same value; with no suspicion anywhere it stays 0.
        for (int i = 0; i < this.players.Length; i++)
        {
            if (maxSuspicion < this.players[i].suspicionCount)
            {
                maxSuspicion = this.players[i].suspicionCount;
            }
        }

        for (int i = 0; i < this.players.Length; i++)
        {
            this.players[i].ShowSuspicionBar(show, maxSuspicion);
        }
    }

    public void IncrementInfections()
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            // Infection 0 marks an uninfected player, who stays at 0; an infected one rises one
            // level per call, for example from 1 to 2.
            if (this.players[i].infection == 0)
            {
                continue;
            }

            this.players[i].infection++;
            Debug.Log(this.players[i].name + " has reached infection level " + this.players[i].infection);
        }
    }

    public bool IsPlayerExiled(int playerNumber)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].playerNumber != playerNumber)
            {
                continue;
            }

            // Returns the first match's flag; an unknown number reads as not exiled, which lets
            // VoteManager's sentinel targets through VoteForPlayer.
            return this.players[i].isExiled;
        }

        return false;
    }

    public bool IsPlayerInSafehouse(int playerNumber)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].playerNumber != playerNumber)
            {
                continue;
            }

            // An unknown player number reads as outside the safehouse.
            return this.players[i].inSafeHouse;
        }

        return false;
    }

    public void PoolResources()
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            // Adding comes before Reset so the player's holdings reach the shared pool before they
            // are cleared.
            GameManager.Instance.pooledResources += this.players[i].resources;
            this.players[i].resources.Reset();
        }
    }

    public void ShowResourceHuds(bool visible)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            this.players[i].ResourceHudVisible(visible);
        }
    }

    public void IncrementDailyHunger()
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            // Hunger is kept within 0 to 1; for example, 0.9 plus an increase of 0.2 is clamped to
            // 1.
            this.players[i].hunger = Mathf.Clamp01(this.players[i].hunger + this.players[i].dailyHungerIncrease);
        }
    }

    public void SetAllHunger(float amount = 0)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            // The amount is clamped too, so SetAllHunger(1.5f) stores 1 and the default call
            // stores 0.
            this.players[i].hunger = Mathf.Clamp01(amount);
        }
    }

    public void AddToAllHunger(float amount)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            this.players[i].hunger = Mathf.Clamp01(this.players[i].hunger + amount);
        }
    }

    public void ResetIncapacitatedState()
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            this.players[i].ResetHunger();
        }
    }

    public void ConsumeAllRationedFood()
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            // Players with food should consume even when not hungry
            while (this.players[i].resources.HasItemType(ItemType.Food) && this.players[i].hunger < this.maxAutoHungerConsumptionLevel)
            {
                // The loop ends once the player has no Food or hunger reaches
                // maxAutoHungerConsumptionLevel. With a level of 0.2, a player at 0.1 keeps eating
                // while holding Food and staying under 0.2, so the loop ending depends on
                // ConsumeItem using up food or raising hunger.
                this.players[i].ConsumeItem(ItemType.Food);
            }
        }
    }

    public void SetNextLeader()
    {
        // GetNextLeader already stores the new leader, so this assignment writes the same value
        // again.
        currentLeader = GetNextLeader();
    }

    public bool HasInfectedInGroup()
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            // Infected players who have been exiled don't count.
            if (this.players[i].infection > 0)
            {
                return true;
            }
        }

        return false;
    }

    public void SetupExiledPlayers()
    {
        // Inside each branch the player is exiled, so the matching canvas is switched on before
        // the player is moved.
        if (this.IsPlayerExiled(1))
        {
            UIController.Instance.player1Canvas.gameObject.SetActive(this.IsPlayerExiled(1));
            this.MoveExiledPlayer(1);
        }
        if (this.IsPlayerExiled(2))
        {
            UIController.Instance.player2Canvas.gameObject.SetActive(this.IsPlayerExiled(2));
            this.MoveExiledPlayer(2);
        }
        if (this.IsPlayerExiled(3))
        {
            UIController.Instance.player3Canvas.gameObject.SetActive(this.IsPlayerExiled(3));
            this.MoveExiledPlayer(3);
        }
        if (this.IsPlayerExiled(4))
        {
            UIController.Instance.player4Canvas.gameObject.SetActive(this.IsPlayerExiled(4));
            this.MoveExiledPlayer(4);
        }
    }

    /// <summary>
    /// Move exiled player back to blackout area
    /// </summary>
    /// <param name="playerNumber"></param>
    public void MoveExiledPlayer(int playerNumber)
    {
        // Both branches of SetPlayerPosition end at exilePosition here, so this move also applies
        // to a player who is not flagged as exiled.
        this.SetPlayerPosition(playerNumber, exilePosition);
    }

    /// <summary>
    /// How many players are there left to vote?
    /// </summary>
    /// <returns></returns>
    public int PlayersRemaining()
    {
        var count = 0;
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            count++;
        }
        return count;
    }

    /// <summary>
    /// Get the PlayerVoteBehaviour from the player with the playerNumber
    /// </summary>
    /// <param name="playerNumber"></param>
    /// <returns></returns>
    PlayerVoteBehaviour GetVoteBehaviourForPlayer(int playerNumber)
    {
        PlayerController pc = GetPlayer(playerNumber);

        if (pc == null)
        {
            return null;
        }

        // GetComponent returns null when the player has no PlayerVoteBehaviour, which
        // SetVoteStatus treats the same as a missing player.
        return pc.GetComponent<PlayerVoteBehaviour>();
    }

    /// <summary>
    /// Update canvas status (Infected, Clean) for this player
    /// </summary>
    /// <param name="voter"></param>
    /// <param name="votedFor"></param>
    public void SetVoteStatus(int voter, int votedFor)
    {
        PlayerVoteBehaviour voteBehaviour = GetVoteBehaviourForPlayer(voter);

        if (voteBehaviour == null)
        {
            return;
        }

        voteBehaviour.SetVoteStatus(votedFor);
    }

    public void SetFinalVoteStatus(int voter, int votedFor)
    {
        PlayerController pc = GetPlayer(voter);
        pc.ToggleFinalVoteStatus(votedFor);
    }

    public void ShowAllFinalVoteStatus(bool show)
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            // Exiled players are shown as well; the display is only refreshed when showing.
            this.players[i].ShowFinalVoteStatus(show);
            
            if (show)
            {
                this.players[i].UpdateFinalVoteDisplay();
            }
        }
    }

    public void MovePlayersToStartPosition()
    {
        // Move camera
        CameraManager.Instance.sceneCamera.transform.position = GameManager.Instance.startOfDayCameraTransform.position;
        // Move leader to front
        this.SetPlayerPosition(currentLeader, GameManager.Instance.startOfDayLeaderTransform);
        this.SetPlayerRotation(currentLeader, GameManager.Instance.startOfDayLeaderTransform);
        // Everyone else to backup positions
        var startOfDayIdx = 0;
        // Non-leaders fill the member slots in number order. With leader 3, players 1, 2 and 4
        // take slots 0, 1 and 2, so startOfDayMemberTransforms needs three entries. An exiled
        // player still uses up a slot, though SetPlayerPosition sends that player to
        // exilePosition.
        for (int i = 1; i < 5; i++)
        {
            if (i == currentLeader)
            {
                continue;
            }

            this.SetPlayerPosition(i, GameManager.Instance.startOfDayMemberTransforms[startOfDayIdx]);
            this.SetPlayerRotation(i, GameManager.Instance.startOfDayMemberTransforms[startOfDayIdx]);

            startOfDayIdx++;
        }
    }

    /// <summary>
    /// Used to determine if the players should go to sleep when the player's timer hits 0
    /// </summary>
    /// <returns>True if all the players have 0 hunger, otherwise false.</returns>
    public bool HasAllPlayersPassedOut()
    {
        // Only non-exiled players are checked; if every player is exiled the method returns true.
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].isExiled)
            {
                continue;
            }

            if (this.players[i].hunger > 0)
            {
                return false;
            }
        }

        return true;
    }

    public void AddSuspicionToPlayer(int playerNumber)
    {
        // The vote sentinels don't name a player, so they add no suspicion.
        if (playerNumber == VoteManager.NoVote ||
            playerNumber == VoteManager.SleepVote)
        {
            return;
        }

        PlayerController pc = GetPlayer(playerNumber);

        pc.suspicionCount++;
    }

    public PlayerController GetNearestPassedOutPlayer(PlayerController pc)
    {
        if (!GameManager.Instance.IsInDayState())
        {
            return null;
        }

        // Nobody is returned outside the day state or when the asking player is incapacitated.
        if (pc.incapacitatedFromHunger)
        {
            return null;
        }

        var nearestDistance = float.MaxValue;
        PlayerController nearestPassedOutPlayer = null;
        for (int i = 0; i < this.players.Length; i++)
        {
            if (this.players[i].incapacitatedFromHunger == false ||
                this.players[i].playerNumber == pc.playerNumber)
            {
                continue;
            }

            // Vector2.Distance drops the z of both positions, so nearness is measured in the x-y
            // plane; null is returned when nobody else is passed out.
            var distance = Vector2.Distance(this.players[i].transform.position, pc.transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestPassedOutPlayer = this.players[i];
            }
        }

        return nearestPassedOutPlayer;
    }

    public bool HasAllPlayersDoneFinalVoted() 
    {
        for (int i = 0; i < this.players.Length; i++)
        {
            // Every player is checked, exiled ones included.
            if (this.players[i].GetComponent<PlayerVoteBehaviour>().LockedIn() == false)
            {
                return false;
            }
        }

        return true;
    }

    public int[] TallyFinalVotes()
    {
        Dictionary<int, int> voteTallies = new Dictionary<int, int>();
        for (int i = 0; i < this.players.Length; i++)
        {
            // Keys come from the players' own numbers; the loops below index 1 to 4, so those four
            // numbers must be present.
            voteTallies.Add(this.players[i].playerNumber, 0);
        }

        for (int i = 0; i < this.players.Length; i++)
        {
            for (int j = 1; j < 5; j++)
            {
                // Each flag a player has set on a number adds one to that number's tally.
                if (this.players[i].GetFinalVoteFor(j))
                {
                    voteTallies[j]++;
                }
            }
        }

        // Return list of those that have the votes of all three other players
        var exilePlayerNumbers = new List<int>();
        for (int i = 1; i < 5; i++)
        {
            // A target needs at least three flags to be exiled, and several players can pass at
            // once; tallies 1:3, 2:1, 3:3, 4:0 return {1, 3}.
            if (voteTallies[i] >= 3)
            {
                exilePlayerNumbers.Add(i);
            }
        }

        return exilePlayerNumbers.ToArray();
    }

    public void UpdateFinalVoteStatus()
    {
        // Each text shows the infected or clean line, plus a second voted-out line when that
        // player is exiled.
        UIController.Instance.outroVoteStatusP1Text.text = 
            (this.GetPlayer(1).infection > 0 ? this.finalVoteStatusInfected : this.finalVoteStatusClean) + (this.IsPlayerExiled(1) ? "\n" + this.finalVoteStatusVotedOut : string.Empty); 
        UIController.Instance.outroVoteStatusP2Text.text = 
            (this.GetPlayer(2).infection > 0 ? this.finalVoteStatusInfected : this.finalVoteStatusClean) + (this.IsPlayerExiled(2) ? "\n" + this.finalVoteStatusVotedOut : string.Empty); 
        UIController.Instance.outroVoteStatusP3Text.text = 
            (this.GetPlayer(3).infection > 0 ? this.finalVoteStatusInfected : this.finalVoteStatusClean) + (this.IsPlayerExiled(3) ? "\n" + this.finalVoteStatusVotedOut : string.Empty); 
        UIController.Instance.outroVoteStatusP4Text.text = 
            (this.GetPlayer(4).infection > 0 ? this.finalVoteStatusInfected : this.finalVoteStatusClean) + (this.IsPlayerExiled(4) ? "\n" + this.finalVoteStatusVotedOut : string.Empty); 
    }
}

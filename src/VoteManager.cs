/*
 * Records each voter's latest choice during a vote and decides whether that vote exiles someone.
 * Votes go into playerVotes keyed by voter number. HasAllPlayersVoted, HasMajorityVote and
 * PlayerToExile all read from that dictionary, and PlayerToExile first requires HasMajorityVote.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VoteManager : Singleton<VoteManager>
{
    /// <summary>
    /// Sentinel targets that lie outside the player numbers 1 to 4.
    /// </summary>
    public const int SleepVote = 99;
    public const int NoVote = 0;

    public Dictionary<int, int> playerVotes;

    protected VoteManager () {}

    void Awake ()
    {
        playerVotes = new Dictionary<int, int>();
    }

    public void Reset()
    {
        playerVotes.Clear();
    }

    public void VoteForPlayer(int voter, int votedFor)
    {
        // IsPlayerExiled reads unknown numbers as not exiled, so NoVote and SleepVote targets are
        // recorded like votes for players.
        if (PlayerManager.Instance.IsPlayerExiled(votedFor))
        {
            return;
        }

        // The voter's status display is updated before the vote is stored.
        PlayerManager.Instance.SetVoteStatus(voter, votedFor);
        
        // (!) override --  if a player changes their vote
        if (playerVotes.ContainsKey(voter))
        {
            playerVotes[voter] = votedFor;
        }
        else
        {
            playerVotes.Add(voter, votedFor);
        }

        Debug.Log("Player" + voter + " voted for Player" + votedFor);
    }

    /// <summary>
    /// TRUE if ALL the players have a vote in the Dictionary
    /// This is unfortunately stateless, and requires a reset at the next day
    /// </summary>
    /// <returns></returns>
    public bool HasAllPlayersVoted()
    {
        for (int i = 0; i < PlayerManager.Instance.players.Length; i++)
        {
            PlayerController pc = PlayerManager.Instance.players[i];
            // Players who can't vote need no entry, and extra entries from other voters don't
            // change the result.
            if (!pc.CanVote())
            {
                continue;
            }

            if (!playerVotes.ContainsKey(pc.playerNumber))
            {
                return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Is there a majority vote for a player remaining to be exiled?
    /// </summary>
    /// <returns></returns>
    public bool HasMajorityVote()
    {
        // Check how many players we have to poll
        var maxVotes = 0;
        for (int i = 0; i < PlayerManager.Instance.players.Length; i++)
        {
            PlayerController pc = PlayerManager.Instance.players[i];
            if (!pc.CanVote())
            {
                continue;
            }

            maxVotes++;
        }

        // No votes for last 2 players
        if (maxVotes <= 2)
        {
            return false;
        }

        Dictionary<int, int> voteCounters = new Dictionary<int, int>();
        // Only the vote values matter here; counting is keyed by target.
        var allVotes = playerVotes.Values.ToArray();

        var totalVoteCount = 0;

        var highestVoteCount = 0;
        var numPlayersAtHighVoteCount = 0;

        for (int i = 0; i < allVotes.Length; i++) 
        {
            if (!voteCounters.ContainsKey(allVotes[i]))
            {
                voteCounters.Add(allVotes[i], 0);
            }

            voteCounters[allVotes[i]]++;
            totalVoteCount++;

            if (voteCounters[allVotes[i]] > highestVoteCount)
            {
                highestVoteCount = voteCounters[allVotes[i]];
                numPlayersAtHighVoteCount = 1;
            }
            else if (voteCounters[allVotes[i]] == highestVoteCount)
            {
                numPlayersAtHighVoteCount++;
            }
        }

        // The top count is divided by the number of eligible voters, not by the votes cast, so
        // missing votes count against a majority. With 4 voters, 2 votes for player 3 give 0.5,
        // which fails, while 3 of 4 give 0.75. The top target may also be a sentinel.
        var highestVoteFraction = highestVoteCount / (float)maxVotes;

        return highestVoteFraction > 0.5f;
    }

    /// <summary>
    /// PlayerToExile should be the player number of the person to exile, 
    /// or NoVote (0) if no exile.
    /// </summary>
    /// <returns></returns>
    public int PlayerToExile()
    {
        if (!HasMajorityVote())
        {
            return NoVote;
        }

        Dictionary<int, int> voteCounters = new Dictionary<int, int>();
        var allVotes = playerVotes.Values.ToArray();

        var highestVoteCount = 0;
        var playerNumberWithHighestVoteCount = 0;
        var totalVoteCount = 0;
        var numPlayersAtHighVoteCount = 0; 
        

        for (int i = 0; i < allVotes.Length; i++) 
        {
            if (!voteCounters.ContainsKey(allVotes[i]))
            {
                voteCounters.Add(allVotes[i], 0);
            }

            voteCounters[allVotes[i]]++;
            totalVoteCount++;

            // The strict comparison keeps the first target to reach the top count when a later one
            // only ties it.
            if (voteCounters[allVotes[i]] > highestVoteCount)
            {
                highestVoteCount = voteCounters[allVotes[i]];
                playerNumberWithHighestVoteCount = allVotes[i];
                numPlayersAtHighVoteCount = 1;
            }
            else if (voteCounters[allVotes[i]] == highestVoteCount)
            {
                numPlayersAtHighVoteCount++;
            }
        }

        // Return no vote if nobody has voted
        if (totalVoteCount == 0)
        {
            return NoVote;
        }

        // Here the fraction uses the votes cast. Votes 2, 4, 2 leave player 2 with 2 of 3, about
        // 0.67, so 2 is returned.
        var highestVoteFraction = highestVoteCount / (float)totalVoteCount;

        // A top result of SleepVote yields NoVote, and a top result of NoVote already equals
        // NoVote.
        if (highestVoteCount == 0 ||
            numPlayersAtHighVoteCount == 0 ||
            playerNumberWithHighestVoteCount == SleepVote ||
            highestVoteFraction <= 0.5f)
        {
            return NoVote;
        }

        return playerNumberWithHighestVoteCount;
    }
}

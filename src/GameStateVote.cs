/*
 * Night-time vote among the remaining players. Enter resets VoteManager, starts a countdown of
 * voteDuration and shows the vote UI at full progress. Update shows the fraction of time left and
 * ends voting when everyone has voted or time runs out, then waits half a second more before going
 * to the next-day notification. Exit hides the vote UI, passes every recorded vote value to
 * AddSuspicionToPlayer, clears the votes and pools resources.
 */
using UnityEngine;
using System.Linq;

public class GameStateVote : StateSingleton<GameStateVote>, IFSMState<GameManager>
{
    float voteTime;
    bool votingDone;

    public void Enter()
    {
        Singleton<CameraManager>.Instance.SetCameraMode(CameraManager.CameraMode.SingleScreen);
        Singleton<UIController>.Instance.ShowNYICanvas(true, this.GetType().Name + " - Day " + Singleton<GameManager>.Instance.currentDay);

        Singleton<VoteManager>.Instance.Reset();
        voteTime = Singleton<GameManager>.Instance.voteDuration;
        Singleton<UIController>.Instance.ShowNightTimeVote(true);
        Singleton<UIController>.Instance.SetNightTimeVoteProgress(1f);
        votingDone = false;
    }

    //state behaviours
    public void Update()
    {
        voteTime -= Time.deltaTime;

        if (!votingDone)
        {
            // Falls from 1 toward 0 over voteDuration, e.g. 3 seconds left of 10 shows 0.3.
            Singleton<UIController>.Instance.SetNightTimeVoteProgress(voteTime / Singleton<GameManager>.Instance.voteDuration);

            if (Singleton<VoteManager>.Instance.HasAllPlayersVoted() || voteTime <= 0f)
            {
                votingDone = true;
                // voteTime is reused as the delay, so the branch below waits for it to reach zero
                // again.
                voteTime = 0.5f; // a little time to let players see the results of the vote before continuing onto next day
            }
        }
        else
        {
            if (voteTime <= 0f)
                Singleton<GameManager>.Instance.fsmGameState.SetState(StateSingleton<GameStateNextDayNotification>.Instance);
        }
    }


    public void Exit()
    {
        Singleton<UIController>.Instance.ShowNightTimeVote(false);

        // The values are copied out before Reset clears the VoteManager's votes.
        int[] votes = Singleton<VoteManager>.Instance.playerVotes.Values.ToArray();
        for (int i = 0; i < votes.Length; i++)
        {
            Singleton<PlayerManager>.Instance.AddSuspicionToPlayer(votes[i]);
        }

        Singleton<VoteManager>.Instance.Reset();

        Singleton<PlayerManager>.Instance.PoolResources();
    }
}

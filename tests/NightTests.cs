/*
 * The evening and night jobs played through the example: the retreat, nightfall, the vote, the next
 * day's notification, the leader's rationing, and the vote tally's majority rules.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NightTests
{
    static string Text(string name)
    {
        return Play.Find(name).GetComponent<Text>().text;
    }

    static Image Status(int player)
    {
        return Play.Player(player).GetComponent<PlayerVoteBehaviour>().statusImage;
    }

    static PlayerResourceHud Hud(int player)
    {
        return Play.Player(player).GetComponentInChildren<PlayerResourceHud>();
    }

    /// <summary>
    /// A tap holds the stick for 0.1 s and then centres it for 0.2 s, giving one menu step instead
    /// of a held direction; Tap(2, 0, -1) yields "stick 2 0 -1", "wait 0.1", "stick 2 0 0", "wait
    /// 0.2".
    /// </summary>
    static string[] Tap(int pad, int x, int y)
    {
        return new[] { "stick " + pad + " " + x + " " + y, "wait 0.1", "stick " + pad + " 0 0", "wait 0.2" };
    }

    static float MaskAlpha()
    {
        // Reads only the first night mask's alpha, which shows how far nightfall has faded in.
        return GameManager.Instance.nightTimeMasks[0].color.a;
    }

    [Fact]
    public void RetreatCountsDownFadesInTheNightAndPointsOutsidersHome()
    {
        Play play = new Play(1);
        play.ToDay1();
        // 59.5 s into day one the retreat has begun, its audio has played, and player 1's speech
        // bubble shows the warning.
        string printed = play.Run("wait 59.5");
        Assert.True(Play.InState<GameStateDayRetreat>());
        Assert.Contains("audio: retreatState", printed);
        Assert.Contains("getting dark", Play.Player(1).GetComponent<PlayerSpeechBehaviour>().speechText.text);
        Assert.True(Play.Shown(Play.Player(1).GetComponent<PlayerSpeechBehaviour>().speechText));
        // Player 2 is moved outside to (10, -1), so its safehouse arrow turns on at 90 degrees;
        // player 1, still inside, shows no arrow.
        Play.Teleport(2, 10f, -1f);
        play.Run("wait 0.1");
        Assert.True(Play.Shown(UIController.Instance.retreatCanvas));
        int before = int.Parse(Text("RetreatTimer"));
        float alphaBefore = MaskAlpha();
        Assert.True(Play.Player(2).safehouseArrow.activeInHierarchy);
        Assert.Equal(90f, Play.Player(2).safehouseArrow.transform.eulerAngles.z, 1);
        Assert.False(Play.Player(1).safehouseArrow.activeInHierarchy);

        play.Run("wait 4");
        Assert.Equal(before - 4, int.Parse(Text("RetreatTimer")));
        // Over 4 s the timer drops by exactly 4 and the mask alpha rises by about 0.4, which is
        // roughly 0.1 per second.
        Assert.InRange(MaskAlpha() - alphaBefore, 0.39f, 0.41f);
        Image fade = Play.Find("ScreenFade").GetComponent<Image>();
        Assert.False(fade.enabled);

        // 8.9 s into the retreat a black fade is under way (red 0, alpha mid-range), and one
        // second later the transition to night has started.
        play.Run("wait 4.9");
        Assert.True(fade.enabled);
        Assert.InRange(fade.color.a, 0.2f, 0.8f);
        Assert.Equal(0f, fade.color.r);
        play.Run("wait 1");
        Assert.True(Play.InState<GameStateTransitionToNight>());
    }

    [Fact]
    public void NightfallLeavesOutsidersLootInACrateAndPoolsPassedOutPlayersItems()
    {
        Play play = new Play(1);
        play.ToDay1();
        play.Run("wait 59.5");
        Play.Teleport(2, 10f, -1f);
        Play.Player(2).resources = new CollectibleResources { Food = 4, Meds = 2, Wood = 3 };
        Play.Player(3).resources = new CollectibleResources { Food = 2, Meds = 1 };
        Play.Player(3).hunger = 0.001f;
        Play.Player(4).resources = new CollectibleResources { Food = 1 };
        play.Run("wait 10");
        Assert.True(Play.InState<GameStateTransitionToNight>());
        Assert.True(Play.Shown(UIController.Instance.introVoteCanvas));
        // Player 2, still outside, leaves a crate at its spot in its own colour; the crate holds 3
        // food, 1 med and no wood out of player 2's 4, 2 and 3, and player 2 keeps nothing.
        ResourcePoint crate = Play.Find("Crate").GetComponent<ResourcePoint>();
        Assert.Equal(new Vector3(10f, -1f, 0f), crate.transform.position);
        Assert.Equal(Play.Player(2).playerColor, crate.GetComponent<SpriteRenderer>().color);
        Assert.Equal((3, 1, 0), (crate.resources.Food, crate.resources.Meds, crate.resources.Wood));
        Assert.Equal((0, 0, 0), (Play.Player(2).resources.Food, Play.Player(2).resources.Meds, Play.Player(2).resources.Wood));
        // Player 3, whose hunger is near zero, loses its 2 food and 1 med to the pool (pooled "2"
        // and "1"), while player 4 keeps its food.
        Assert.Equal((0, 0), (Play.Player(3).resources.Food, Play.Player(3).resources.Meds));
        Assert.Equal(1, Play.Player(4).resources.Food);
        Assert.Equal(new[] { "2", "1" }, new[] { Text("PooledFood"), Text("PooledMeds") });
        // At night player i stands at (2i - 5, -30): x is -3, -1, 1 and 3 for players 1 to 4.
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal(new Vector3(2 * i - 5, -30f, 0f), Play.Player(i).transform.position);
        }

        // The intro vote canvas is still up at 2.4 s and is gone by 2.7 s, when voting starts.
        play.Run("wait 2.4");
        Assert.True(Play.Shown(UIController.Instance.introVoteCanvas));
        play.Run("wait 0.3");
        Assert.True(Play.InState<GameStateVote>());
        Assert.False(Play.Shown(UIController.Instance.introVoteCanvas));

        // All four sleep with Menu, and after 4 s the leader's Menu starts the next day.
        play.Run("press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 4");
        play.Run("press " + PlayerManager.Instance.currentLeader + " Menu", "wait 0.1");
        Assert.True(Play.InState<GameStateDayAdventure>());
        Play.Teleport(1, 10f, -1f);
        // Three Action1 presses at the crate leave it standing; the fourth empties it into player
        // 1 (3 food, 1 med) and destroys it.
        play.Run("wait 0.1", "press 1 Action1", "press 1 Action1", "press 1 Action1");
        Assert.False(crate == null);
        play.Run("press 1 Action1", "wait 0.1");
        Assert.True(crate == null);
        Assert.Equal((3, 1), (Play.Player(1).resources.Food, Play.Player(1).resources.Meds));
    }

    [Fact]
    public void PadsVoteWithTheirButtonsAndTheTallyAddsSuspicionAndPoolsItems()
    {
        Play play = new Play(1);
        play.ToDay1();
        Play.Player(1).resources = new CollectibleResources { Food = 2 };
        Play.Player(2).resources = new CollectibleResources { Meds = 1, Wood = 2 };
        play.ToVote();
        Assert.True(Play.InState<GameStateVote>());
        Image bar = UIController.Instance.nightTimeVoteProgressBar;
        float fill = bar.fillAmount;
        play.Run("wait 1");
        // The bar loses 1/voteDuration of its fill each second, to three decimals.
        Assert.Equal(fill - 1f / GameManager.Instance.voteDuration, bar.fillAmount, 3);

        // The buttons pick targets as Action3 for player 1, Action4 for player 2, Action1 for
        // player 3 and Action2 for player 4, and a later press replaces an earlier one; pad 1's
        // Action1 then Action4 leaves a vote for player 2.
        play.Run("press 1 Action1", "press 1 Action4", "press 4 Action2");
        Assert.Equal(Play.Player(2).playerColor, Status(1).color);
        Assert.Equal(Play.Player(4).playerColor, Status(4).color);
        // Menu is a sleep vote and shows black; while pad 3 has not voted, the vote is still
        // running 1 s later.
        play.Run("press 4 Menu", "press 2 Action4", "wait 1");
        Assert.Equal(Color.black, Status(4).color);
        Assert.True(Play.InState<GameStateVote>());
        play.Run("press 3 Action3", "wait 0.1");
        Assert.Equal(Play.Player(1).playerColor, Status(3).color);
        // Once every pad has voted the bar stops draining, and the next-day notice follows between
        // 0.3 and 0.5 s later.
        fill = bar.fillAmount;
        play.Run("wait 0.3");
        Assert.True(Play.InState<GameStateVote>());
        Assert.Equal(fill, bar.fillAmount);
        play.Run("wait 0.2");
        Assert.True(Play.InState<GameStateNextDayNotification>());
        // Suspicion is the number of votes received: player 1 got pad 3's vote, player 2 got those
        // of pads 1 and 2, and pad 4 slept. The voted players' items then move to the pool (2
        // food, 1 med, 2 wood).
        Assert.Equal(new[] { 1, 2, 0, 0 }, Enumerable.Range(1, 4).Select(i => Play.Player(i).suspicionCount));
        Assert.Equal(new[] { "2", "1", "2" }, new[] { Text("PooledFood"), Text("PooledMeds"), Text("PooledWood") });
        Assert.Equal(0, Play.Player(1).resources.Food + Play.Player(2).resources.Meds + Play.Player(2).resources.Wood);
    }

    [Fact]
    public void NextDayRaisesTheDayPassesTheLeadGrowsInfectionsAndCountsDown()
    {
        Play play = new Play(1);
        play.ToDay1();
        play.ToVote();
        int leader = PlayerManager.Instance.currentLeader;
        // Overnight, infection 1 grows to 2 and only player 3's hunger changes, from 0.5 to 0.4.
        Play.Player(2).infection = 1;
        Play.Player(3).hunger = 0.5f;
        play.Run("wait 19");
        Assert.True(Play.InState<GameStateNextDayNotification>());
        Assert.Equal(2, GameManager.Instance.currentDay);
        int newLeader = PlayerManager.Instance.currentLeader;
        Assert.NotEqual(leader, newLeader);
        Assert.Equal(new[] { 0, 2, 0, 0 }, Enumerable.Range(1, 4).Select(i => Play.Player(i).infection));
        Assert.Equal(0.4f, Play.Player(3).hunger, 3);
        Assert.Equal(Vector3.zero, Play.Player(newLeader).transform.position);
        // The new leader stands at the origin, and the other three, in player order, stand at
        // (-1.5, -1.5), (1.5, -1.5) and (0, -2.5).
        Vector3[] members = { new Vector3(-1.5f, -1.5f, 0f), new Vector3(1.5f, -1.5f, 0f), new Vector3(0f, -2.5f, 0f) };
        Assert.Equal(members, Enumerable.Range(1, 4).Where(i => i != newLeader).Select(i => Play.Player(i).transform.position));
        Assert.True(Play.Shown(UIController.Instance.nextDayNotificationText));
        Assert.Equal("4 Days Until Evac...", Text("NextDayNotificationText"));
        // The timer counts down with the game: 2.4 s later it reads 2.4 less, and 0.3 s after that
        // delegation starts and the notice is hidden.
        float left = float.Parse(Text("AdventureTimer"));
        Assert.InRange(left, 2.4f, 2.7f);
        bool countdownShown = Play.Shown(UIController.Instance.adventureTimerText);

        play.Run("wait 2.4");
        Assert.True(Play.InState<GameStateNextDayNotification>());
        Assert.Equal(left - 2.4f, float.Parse(Text("AdventureTimer")), 2);
        play.Run("wait 0.3");
        Assert.True(Play.InState<GameStateTeamLeadDelegation>());
        Assert.False(Play.Shown(UIController.Instance.nextDayNotificationText));
        Assert.True(countdownShown);
    }

    [Fact]
    public void LeaderRationsThePoolWithThePadAndTheHungryEatOnFinalising()
    {
        Play play = new Play(1);
        play.ToDay1();
        play.ToVote();
        Play.Player(1).resources = new CollectibleResources { Food = 3, Meds = 1 };
        Play.Player(3).hunger = 0.15f;
        play.Run("wait 22");
        Assert.True(Play.InState<GameStateTeamLeadDelegation>());
        int leader = PlayerManager.Instance.currentLeader;
        // other is the next player round the table, so leader 4 gives 1 and leader 2 gives 3;
        // other's own button and Menu leave the selection on the leader and delegation running.
        int other = leader % 4 + 1;
        string[] buttons = { "Action3", "Action4", "Action1", "Action2" };
        // Red marks the selected resource on the selected player's HUD, starting with the leader's
        // food.
        Assert.Equal(Color.red, Hud(leader).foodAmount.color);
        play.Run("press " + other + " " + buttons[other - 1], "press " + other + " Menu", "wait 0.1");
        Assert.Equal(leader, GameManager.Instance.resourceDelegationSelectedPlayer);
        Assert.True(Play.InState<GameStateTeamLeadDelegation>());

        // The leader's Action1 selects player 3, using the same button-to-player mapping as
        // voting.
        play.Run("press " + leader + " Action1");
        play.Run(Tap(leader, 0, -1).Concat(Tap(leader, 0, 1)).Concat(Tap(leader, 0, 1)).ToArray());
        Assert.Equal(Color.red, Hud(3).foodAmount.color);
        // After one down tap and two up taps on food, player 3 holds 2 and the pool shows 1.
        Assert.Equal((2, "1"), (Play.Player(3).resources.Food, Text("PooledFood")));
        // Two right taps move the highlight to meds, and two up taps take the pool's one med,
        // leaving 0 with player 3 holding 1; a left tap goes back to food.
        play.Run(Tap(leader, 1, 0).Concat(Tap(leader, 1, 0)).Concat(Tap(leader, 0, 1)).Concat(Tap(leader, 0, 1)).ToArray());
        Assert.Equal(Color.red, Hud(3).medsAmount.color);
        Assert.NotEqual(Color.red, Hud(3).foodAmount.color);
        Assert.Equal((1, "0"), (Play.Player(3).resources.Meds, Text("PooledMeds")));
        play.Run(Tap(leader, -1, 0));
        Assert.Equal(Color.red, Hud(3).foodAmount.color);

        // Finalising plays its sound and starts the day: player 3 eats one of its 2 food, and its
        // hunger ends at 0.3.
        string printed = play.Run("press " + leader + " Menu", "wait 0.1");
        Assert.Contains("audio: rationFinalise", printed);
        Assert.True(Play.InState<GameStateDayAdventure>());
        Assert.Equal(1, Play.Player(3).resources.Food);
        Assert.Equal(0.3f, Play.Player(3).hunger, 3);
        // The second day added five zombies, ten in all.
        Assert.Equal(10, ZombieManager.Instance.zombies.Count);

        // With no pads connected, the next rationing still starts.
        play.ToVote();
        play.Run("press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 0.6");
        InControl.InputManager.Devices.Clear();
        // The pads are removed 0.6 s after the sleep votes, and 3.4 s more still reaches
        // delegation.
        play.Run("wait 3.4");
        Assert.True(Play.InState<GameStateTeamLeadDelegation>());
    }

    [Fact]
    public void MajorityAndExileCountOnlyVotesForAPlayerBackedByMoreThanHalf()
    {
        Play play = new Play(1);
        play.ToDay1();
        play.ToVote();
        VoteManager votes = VoteManager.Instance;
        // With no votes there is no majority, and PlayerToExile returns NoVote.
        Assert.False(votes.HasMajorityVote());
        Assert.Equal(VoteManager.NoVote, votes.PlayerToExile());

        // Three of the four votes for player 2 are more than half.
        play.Run("press 1 Action4", "press 2 Action4", "press 3 Action4");
        Assert.True(votes.HasMajorityVote());
        Assert.Equal(2, votes.PlayerToExile());

        // Switching pads 3 and 4 to player 3 makes a 2–2 split, which is no majority.
        votes.VoteForPlayer(3, 3);
        votes.VoteForPlayer(4, 3);
        Assert.False(votes.HasMajorityVote());
        Assert.Equal(VoteManager.NoVote, votes.PlayerToExile());

        // Three sleep votes back no player, so nobody is exiled.
        for (int voter = 1; voter <= 3; voter++)
        {
            votes.VoteForPlayer(voter, VoteManager.SleepVote);
        }
        Assert.Equal(VoteManager.NoVote, votes.PlayerToExile());
    }
}

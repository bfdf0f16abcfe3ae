/*
 * Plays the sixth day from ToFinalDay through the intro, the vote, the walk to the helicopter,
 * take-off and the outro. The tests reach three endings: a win with one player voted out, a failed
 * escape with an infected player aboard, and everyone voted out. Votes are cast with the Action
 * buttons and locked in with Menu.
 */
using UnityEngine;
using Xunit;

public class FinalDayTests
{
    [Fact]
    public void DaySixVotesOutThePlayerNamedByThreeAndFliesTheRestToSafety()
    {
        Play play = new Play();
        play.ToFinalDay();
        GameManager game = GameManager.Instance;
        Assert.Equal(6, game.currentDay);
        Assert.True(Play.InState<GameStateFinalDayIntro>());
        Assert.True(Play.Shown(UIController.Instance.finalDayIntroCanvas));
        // The casts to Vector2 compare x and y only.
        Assert.Equal((Vector2)game.finalDayPlayer2Transform.position, (Vector2)Play.Player(2).transform.position);
        Assert.Equal((Vector2)game.finalDayCameraTransform.position, (Vector2)CameraManager.Instance.sceneCamera.transform.position);

        play.Run("wait 3");
        Assert.True(Play.InState<GameStateFinalDayVote>());
        Assert.True(Play.Shown(UIController.Instance.finalDayVoteCanvas));
        Assert.True(Play.Player(1).transform.Find("PlayerCanvas/HungerBG").gameObject.activeSelf);

        // Players 1, 3 and 4 name player 2 (Action4); player 1 also names player 3 (Action1) and takes it back.
        play.Run("press 1 Action4", "press 3 Action4", "press 4 Action4", "press 1 Action1", "wait 0.05");
        Assert.Equal(Play.Player(1).finalVoteP3OnColor, Play.Player(1).finalVoteP3.color);
        Assert.NotEqual(1f, Play.Player(1).finalVoteP3.transform.localScale.x);
        // The second Action1 press withdraws the vote. With only three of the four players locked
        // in, the vote is still open 0.5 s later.
        play.Run("press 1 Action1", "press 1 Menu", "press 2 Menu", "press 3 Menu");
        Assert.Equal(Play.Player(1).finalVoteP3OffColor, Play.Player(1).finalVoteP3.color);
        Assert.True(Play.Player(1).GetComponent<PlayerVoteBehaviour>().lockedInText.gameObject.activeSelf);
        play.Run("wait 0.5");
        Assert.True(Play.InState<GameStateFinalDayVote>());

        // Player 4's lock-in closes the vote. Three votes exile player 2, while player 3, whose
        // only vote was withdrawn, stays.
        play.Run("press 4 Menu", "wait 1.1");
        Assert.True(Play.Player(2).isExiled);
        Assert.False(Play.Player(3).isExiled);
        Assert.Equal("CLEAN\n<color=red>VOTED OUT</color>", UIController.Instance.outroVoteStatusP2Text.text);
        Assert.Equal("CLEAN", UIController.Instance.outroVoteStatusP1Text.text);
        Assert.True(Play.InState<GameStateMoveToHelicopter>());
        // Player 1 walks straight at the helicopter.
        Vector3 walked = Play.Player(1).transform.position - game.finalDayPlayer1Transform.position;
        Vector3 way = game.finalDayHelicopterTransform.position - game.finalDayPlayer1Transform.position;
        // Equal x/y ratios for the walked path and the full way show a straight walk at the
        // helicopter.
        Assert.Equal(way.x / way.y, walked.x / walked.y, 3);

        play.Run("wait 2");
        Assert.True(Play.Player(1).transform.position.y > 32f);
        Assert.Equal(1f, Play.Player(1).GetComponent<Animator>().GetFloat("Speed"));

        string printed = play.Run("wait 10");
        Assert.True(Play.InState<GameStateHelicopterTakeOff>());
        Assert.Contains("audio: winGame", printed);
        Assert.Equal(25f, UIController.Instance.helicopterBladeRotation.speed);
        AudioSource sound = Play.Find("AudioSource").GetComponent<AudioSource>();
        Assert.True(sound.loop);

        play.Run("wait 10");
        Assert.True(Play.InState<GameStateOutro>());
        Assert.True(Play.Shown(UIController.Instance.outroWinCanvas));
        Assert.True(Play.Shown(UIController.Instance.outroVoteStatusCanvas));
        // By the outro the helicopter image has moved left to x -1200 or beyond. Two seconds later
        // the sound has faded and stopped looping.
        Assert.True(UIController.Instance.helicopterImage.rectTransform.anchoredPosition.x <= -1200f);
        play.Run("wait 2");
        Assert.True(sound.volume <= 0.01f);
        Assert.False(sound.loop);
        Assert.Contains("scene: MainMenu", play.Run("press 3 Menu", "wait 0.1"));
    }

    [Fact]
    public void AnInfectedPlayerAboardFailsTheEscape()
    {
        Play play = new Play();
        play.ToFinalDay();
        // Player 3 is infected, and all four lock in without casting a vote. The status then marks
        // player 3 infected, and 30 s later the escape fails.
        Play.Player(3).infection = 2;
        play.Run("wait 3", "press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 1.1");
        Assert.Contains("<color=green>- INFECTED -</color>", UIController.Instance.outroVoteStatusP3Text.text);
        string printed = play.Run("wait 30");
        Assert.True(Play.InState<GameStateFailOutro>());
        Assert.True(Play.Shown(UIController.Instance.outroFailCanvas));
        Assert.Contains("audio: loseGame", printed);
        Assert.Contains("scene: MainMenu", play.Run("press 1 Menu", "wait 0.1"));
    }

    [Fact]
    public void VotingEveryoneOutLeavesTheHelicopterEmpty()
    {
        Play play = new Play();
        play.ToFinalDay();
        play.Run("wait 3");
        for (int pad = 1; pad <= 4; pad++)
        {
            // Each pad presses all four vote buttons before locking in, so every player collects
            // votes and none remains.
            play.Run("press " + pad + " Action1", "press " + pad + " Action2", "press " + pad + " Action3", "press " + pad + " Action4", "press " + pad + " Menu");
        }
        play.Run("wait 1.1");
        Assert.Equal(0, PlayerManager.Instance.PlayersRemaining());
        play.Run("wait 20");
        Assert.True(Play.InState<GameStateAllVoteOut>());
        Assert.True(Play.Shown(UIController.Instance.outroVoteOutCanvas));
        Assert.Contains("scene: MainMenu", play.Run("press 2 Menu", "wait 0.1"));
    }
}

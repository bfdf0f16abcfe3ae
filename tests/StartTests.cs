/*
 * Types the readme's opening commands in three steps and checks each step's "show" printout: the
 * menu press brings Loading, Level00 and the intro canvas, 11 s more brings the tutorial, and
 * Space plus 6 s reach the adventure canvas, day one and five zombie sprites.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainMenuToDayOneAsTheReadmeTypesIt()
    {
        Play play = new Play();
        string printed = play.Run("press 1 Action1", "wait 1", "show");
        // MainMenu was printed while Play was being built, before this Run, so it is checked in
        // the full Output.
        Assert.Contains("scene: MainMenu", play.Output);
        Assert.Contains("scene: Loading", printed);
        Assert.Contains("scene: Level00", printed);
        Assert.Contains("canvas IntroCanvas", printed);

        printed = play.Run("wait 11", "show");
        Assert.Contains("canvas TutorialCanvas", printed);
        Assert.DoesNotContain("canvas IntroCanvas", printed);

        printed = play.Run("key Space", "wait 6", "show");
        Assert.DoesNotContain("canvas TutorialCanvas", printed);
        Assert.Contains("canvas AdventureCanvas", printed);
        Assert.True(Play.InState<GameStateDayAdventure>());
        Assert.Equal(5, printed.Split('\n').Count(line => line.StartsWith("sprite Zombie")));
        Assert.Equal(1, GameManager.Instance.currentDay);
    }
}

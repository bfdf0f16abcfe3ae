/*
 * Plays the game through the example, as a user would type it, with the printed log captured.
 * Every command's output is checked for a printed exception.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    readonly StringWriter output = new StringWriter();
    public readonly Game game;

    public Play(int seed = 1)
    {
        Console.SetOut(output);
        game = new Game();
        Run("seed " + seed);
    }

    public string Output { get { return output.ToString(); } }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            game.Command(command);
        }
        string printed = output.ToString().Substring(start);
        Assert.DoesNotContain("Exception", printed);
        return printed;
    }

    /// <summary>From the main menu through the intro, tutorial and fly-in to day 1.</summary>
    public string ToDay1()
    {
        return Run("press 1 Action1", "wait 12", "key Space", "wait 6");
    }

    /// <summary>Ends the day and the retreat, and waits through nightfall to the vote.</summary>
    public string ToVote()
    {
        return Run("wait " + (Singleton<GameManager>.Instance.adventureDuration + Singleton<GameManager>.Instance.adventureRetreatDuration + 4f));
    }

    public static PlayerController Player(int number)
    {
        return PlayerManager.Instance.GetPlayer(number);
    }

    public static bool InState<T>()
    {
        return GameManager.Instance.IsInState(typeof(T));
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.First(go => go.name == name);
    }

    public static bool Shown(Component component)
    {
        return component.gameObject.activeInHierarchy;
    }

    /// <summary>Puts a player somewhere for a test, as the stairs and night positions do.</summary>
    public static void Teleport(int number, float x, float y)
    {
        Player(number).transform.position = new Vector3(x, y, 0f);
    }
}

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

    /// <summary>
    /// Plays days 1 to 5, up to the final-day intro, with everyone sleeping through the votes and
    /// the leader finalising the rations at once; player 1 pools Container1's food on day 1, so
    /// that the group, passed out from hunger by day 3, is not lost early.
    /// </summary>
    public string ToFinalDay()
    {
        string printed = ToDay1();
        Teleport(1, 4.5f, 0f);
        for (int i = 0; i < 8; i++)
        {
            printed += Run("press 1 Action1");
        }
        Teleport(1, 1f, -1f);
        for (int day = 1; day <= 5; day++)
        {
            printed += ToVote() + Run("press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 0.6");
            if (day < 5)
            {
                printed += Run("wait 3.4", "press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 0.1");
            }
        }
        return printed;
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

/*
 * Checks zombie behaviour in the running game: daily spawning, idling and patrolling on Nav2D
 * paths, chasing and infecting players, feeding on the corpse, night behaviour, the final-day walk
 * to the helicopter, and kill notifications. Until steps the game one frame (0.0333 s) at a time
 * until a condition holds or a time limit passes, so checks can stop on the frame where a state
 * changes. ToNextDay sleeps everyone through the vote and has the leader start the next day. Wall
 * checks cast Physics2D lines against layer 8 (mask 1 << 8).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = ZombieAIController.ZombieAIState;

public class ZombieTests
{
    static List<ZombieAIController> Zombies { get { return ZombieManager.Instance.zombies; } }

    static Corpse TheCorpse { get { return Play.Find("Corpse").GetComponent<Corpse>(); } }

    // Runs frames until done, for at most so many seconds; returns the printout.
    static string Until(Play play, Func<bool> done, float seconds)
    {
        string printed = "";
        // Time is counted in Game.FrameTime steps while each command waits 0.0333 s, so the limit
        // is in seconds of play; done is checked before each frame, so a condition that already
        // holds runs no frames.
        for (float t = 0f; t < seconds && !done(); t += Game.FrameTime)
        {
            printed += play.Run("wait 0.0333");
        }
        return printed;
    }

    // Sleeps through the vote; the leader's Menu then starts the next day.
    static void ToNextDay(Play play)
    {
        play.ToVote();
        // 4 s lets the vote end after all four sleep votes; the leader's Menu then starts the day.
        play.Run("press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 4");
        play.Run("press " + PlayerManager.Instance.currentLeader + " Menu");
    }

    static float Distance(Component a, Vector2 b)
    {
        return Vector2.Distance(a.transform.position, b);
    }

    [Fact]
    public void EachDayAZombieSpawnsAtEachSpawnPointUpToMaxZombies()
    {
        Play play = new Play(1);
        // Day one is entered without ToDay1's final wait, so Until can stop on the first frame
        // with spawned zombies.
        play.Run("press 1 Action1", "wait 12", "key Space");
        Until(play, () => Zombies.Count > 0, 6f);
        ZombieManager manager = ZombieManager.Instance;
        for (int day = 1; day < 3; day++)
        {
            // Five zombies are added each day, one per spawn point in order, each 0.5 above its
            // point and parented to the container; day 2's zombies are indices 5 to 9.
            Assert.Equal(5 * day, Zombies.Count);
            for (int i = 0; i < 5; i++)
            {
                ZombieAIController zombie = Zombies[5 * (day - 1) + i];
                Assert.Equal(manager.spawnPoints[i].position + new Vector3(0f, 0.5f, 0f), zombie.transform.position);
                Assert.Same(manager.zombieContainer, zombie.transform.parent);
            }
            if (day == 1)
            {
                // Player 1 pools food so that the group lasts, as in Play.ToFinalDay.
                play.Run("wait 6");
                Play.Teleport(1, 4.5f, 0f);
                play.Run(Enumerable.Repeat("press 1 Action1", 8).ToArray());
                Play.Teleport(1, 1f, -1f);
            }
            ToNextDay(play);
        }
        Assert.Equal(3, GameManager.Instance.currentDay);
        // By day 3 the count has reached maxZombies.
        Assert.Equal(manager.maxZombies, Zombies.Count);
    }

    [Fact]
    public void AZombieIdlesThenPatrolsRoundTheShedToAWaypoint()
    {
        Play play = new Play(1);
        play.ToDay1();
        ZombieAIController zombie = Zombies[4]; // idle at (-3, 12.5), west of the shed
        // Zombie 4 starts idle and has switched to patrol within 2 s.
        Until(play, () => zombie.currentState == State.Patrol, 2f);
        Transform waypoint = zombie.destination;
        Assert.Contains(waypoint, ZombieManager.Instance.patrolWaypoints);
        Vector2 last = zombie.transform.position;
        float lowest = last.y;
        for (int frame = 0; frame < 900 && zombie.currentState == State.Patrol; frame++)
        {
            play.Run("wait 0.0333");
            // No frame's movement segment may cross a layer-8 collider, so the patrol never passes
            // through a wall.
            Assert.Null(Physics2D.Linecast(last, zombie.transform.position, 1 << 8).collider);
            last = zombie.transform.position;
            lowest = Math.Min(lowest, last.y);
        }
        Assert.Equal(State.Idle, zombie.currentState);
        Assert.InRange(Distance(zombie, waypoint.position), 0f, 0.1f);
        // A waypoint east of x = 0, reached after dipping below y = 10, shows the route went round
        // the shed.
        Assert.True(waypoint.position.x > 0f && lowest < 10f, "round the shed");

        int idleFrames = 0;
        for (; idleFrames < 60 && zombie.currentState == State.Idle; idleFrames++)
        {
            play.Run("wait 0.0333");
        }
        // The idle frames, multiplied by FrameTime, must come within 0.05 s of maxIdleTime before
        // patrol resumes.
        Assert.InRange(idleFrames * Game.FrameTime, zombie.maxIdleTime - 0.05f, zombie.maxIdleTime + 0.05f);
        Assert.Equal(State.Patrol, zombie.currentState);
    }

    [Fact]
    public void ANav2DPathAcrossTheYardWallGoesRoundIt()
    {
        Play play = new Play(1);
        play.ToDay1();
        Vector2[] path = null;
        // FindPath reports through its callback, so frames run until the callback has set path.
        Nav2D.Instance.FindPath(new Vector2(-2f, 10f), new Vector2(-2f, 6f), (found, success) => path = found);
        Until(play, () => path != null, 1f);
        Assert.True(path.First() == new Vector2(-2f, 10f) && path.Last() == new Vector2(-2f, 6f));
        float length = 0f;
        for (int i = 1; i < path.Length; i++)
        {
            Assert.Null(Physics2D.Linecast(path[i - 1], path[i], 1 << 8).collider);
            length += Vector2.Distance(path[i - 1], path[i]);
        }
        // The shortest way: round the west end, (-8, 8).
        Assert.Equal(8f + 4f * (float)Math.Sqrt(2), length, 3);

        // A node reached again more cheaply moves up the open list: the shortest way round the
        // south end of the house wall, (-7, -5), is six steps across or up and six diagonals.
        path = null;
        Nav2D.Instance.FindPath(new Vector2(-13f, -6f), new Vector2(-2f, 1f), (found, success) => path = found);
        Until(play, () => path != null, 1f);
        // Six unit steps and six diagonals of √2 each come to about 6 + 8.485 = 14.485.
        Assert.Equal(6f + 6f * (float)Math.Sqrt(2), Enumerable.Range(1, path.Length - 1).Sum(i => Vector2.Distance(path[i - 1], path[i])), 3);
    }

    [Fact]
    public void APlayerInTheTriggerIsChasedAttackedAndInfected()
    {
        Play play = new Play(1);
        play.ToDay1();
        ZombieAIController zombie = Zombies[4]; // idle at (-3, 12.5)
        PlayerController player = Play.Player(1);
        // Player 1 stands 3 below zombie 4; within 3 s the zombie is attacking from no more than
        // 1.5 away.
        Play.Teleport(1, -3f, 9.5f);
        string printed = Until(play, () => zombie.currentState == State.SwingAttack || zombie.currentState == State.LungeAttack, 3f);
        Assert.InRange(Distance(zombie, player.transform.position), 0f, 1.5f);
        Assert.Same(player, zombie.chaseTarget);
        Assert.Contains("audio: zombieAttack", printed);

        printed += Until(play, () => Play.Shown(player.hurtParticleSystem), 2f);
        Assert.True(Play.Shown(player.hurtParticleSystem));
        Assert.Contains("audio: playerHurt", printed);
        // Infection can lag behind the hit, so frames run for up to 10 s until it is above zero
        // and the log has reported it.
        printed += Until(play, () => player.infection > 0, 10f);
        Assert.Contains("Player1 has been INFECTED", printed);
    }

    [Fact]
    public void TheNearestPlayerWithinReachIsChasedUnlessIgnoredAsInfected()
    {
        Play play = new Play(1);
        play.ToDay1();
        ZombieAIController zombie = Zombies[4]; // idle at (-3, 12.5)
        // A chance of 1 makes the zombie skip infected players every time, so player 2 at 0.5 is
        // noticed but the chase goes to player 1 at 2 rather than player 4 at 3.5.
        zombie.ignoreInfectedPlayerChance = 1f;
        Play.Player(2).infection = 1;
        Play.Teleport(1, -5f, 12.5f);   // 2 away
        Play.Teleport(2, -3.5f, 12.5f); // 0.5 away, infected
        Play.Teleport(4, -3f, 9f);      // 3.5 away
        play.Run("wait 0.0333");
        Assert.Contains(Play.Player(2), zombie.nearbyPlayers);
        Assert.Same(Play.Player(1), zombie.chaseTarget);
        Assert.Equal(State.Chase, zombie.currentState);
    }

    [Fact]
    public void ZombiesFeedOnTheCorpseThenLeaveItForAPlayer()
    {
        Play play = new Play(1);
        play.ToDay1();
        Corpse corpse = TheCorpse;
        // Zombies 0 and 2 spawn inside the corpse's radius, subscribe in that order, and start
        // feeding at once.
        ZombieAIController[] feeders = { Zombies[0], Zombies[2] }; // spawned in its radius
        Assert.Equal(feeders, corpse.subscribedZombies);
        Assert.All(feeders, z => Assert.True(z.currentState == State.Feed && z.feedCorpse == corpse));
        Assert.True(Play.Shown(corpse.zombieEatingParticleEffect));
        play.Run("wait 3");
        Assert.All(feeders, z => Assert.InRange(Distance(z, corpse.transform.position), 0f, 0.1f));

        // Player 1 is placed near the corpse. Every frame the eating effect must show exactly when
        // some zombie is subscribed, and within 45 s both feeders leave the corpse to chase.
        Play.Teleport(1, -12f, 7.5f);
        Until(play, () =>
        {
            Assert.Equal(corpse.subscribedZombies.Count > 0, Play.Shown(corpse.zombieEatingParticleEffect));
            return feeders.All(z => z.chaseTarget != null);
        }, 45f);
        Assert.All(feeders, z => Assert.True(z.chaseTarget == Play.Player(1) && z.feedCorpse == null));
        Assert.Empty(corpse.subscribedZombies.Intersect(feeders));
    }

    [Fact]
    public void NoMoreThanMaxZombiesFeedOnTheCorpse()
    {
        Play play = new Play(1);
        play.ToDay1();
        ToNextDay(play);
        Corpse corpse = TheCorpse;
        bool refused = false;
        Until(play, () =>
        {
            Assert.InRange(corpse.subscribedZombies.Count, 0, corpse.maxZombies);
            Assert.InRange(Zombies.Count(z => z.currentState == State.Feed), 0, corpse.maxZombies);
            // refused becomes true if any frame finds a zombie within 2 of the corpse that is not
            // feeding; done returns false, so all 40 s run.
            refused |= Zombies.Any(z => z.currentState != State.Feed && Distance(z, corpse.transform.position) < 2f);
            return false;
        }, 40f);
        Assert.True(refused, "a zombie met a full corpse");
    }

    [Fact]
    public void AZombieThatPatrolsIntoTheCorpseRadiusReachesIt()
    {
        Play play = new Play(1);
        play.ToDay1();
        play.Run("wait 30");
        // After 30 s every feeding zombie is within 0.5 of the corpse, including any that
        // patrolled into its radius.
        Assert.All(Zombies.Where(z => z.currentState == State.Feed), z => Assert.InRange(Distance(z, TheCorpse.transform.position), 0f, 0.5f));
    }

    [Fact]
    public void ZombiesIgnorePlayersAtNightAndWalkToTheHelicopter()
    {
        Play play = new Play(1);
        play.ToFinalDay();
        // The final-day intro is no day state, so zombies take it as night.
        Assert.All(Zombies, z => Assert.True(z.isNight && z.chaseTarget == null));
        // Player 1 is placed on top of a non-feeding zombie; at night the zombie lists the player
        // as nearby but does not chase.
        ZombieAIController zombie = Zombies.First(z => z.currentState != State.Feed);
        Vector3 spot = Play.Player(1).transform.position;
        Play.Teleport(1, zombie.transform.position.x, zombie.transform.position.y);
        play.Run("wait 1");
        Assert.Contains(Play.Player(1), zombie.nearbyPlayers);
        Assert.Null(zombie.chaseTarget);
        Play.Teleport(1, spot.x, spot.y);

        // After the intro and everyone's Menu, every zombie leaves night mode and heads for the
        // helicopter; 8 s later all stand idle within reach of it.
        play.Run("wait 2", "press 1 Menu", "press 2 Menu", "press 3 Menu", "press 4 Menu", "wait 1.1");
        Transform helicopter = GameManager.Instance.finalDayHelicopterTransform;
        Assert.All(Zombies, z => Assert.True(!z.isNight && z.destination == helicopter));
        play.Run("wait 8");
        Assert.True(Play.InState<GameStateMoveToHelicopter>());
        // Beyond the north wall: the nearest node, (-1, 14), is 24.02 away.
        Assert.All(Zombies, z => Assert.True(Distance(z, helicopter.position) < 24.05f && z.currentState == State.Idle));
    }

    [Fact]
    public void OnAttackEnemyKillsThatZombieOnly()
    {
        Play play = new Play(1);
        play.ToDay1();
        ZombieAIController target = Zombies[1];
        List<ZombieAIController> others = Zombies.Where(z => z != target).ToList();
        NotificationCenter.DefaultCenter.PostNotification(Play.Player(1), "OnAttackEnemy", "Zombie", target.gameObject.GetInstanceID());
        // The kill takes effect inside PostNotification, since the state is Death before any frame
        // runs; after one frame the object is gone and the others remain in order.
        Assert.Equal(State.Death, target.currentState);
        play.Run("wait 0.0333");
        Assert.True(target == null);
        Assert.Equal(others, Zombies);
        Assert.DoesNotContain(others, z => z == null || z.currentState == State.Death);
    }
}

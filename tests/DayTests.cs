/*
 * Drives a first day of play through scripted input and checks player behaviour: movement and
 * facing, infection defects, scavenging and eating, reviving, spray markers, the controls panel,
 * hunger, hazards, stairs and the safehouse. Each test builds a Play and calls ToDay1. It then
 * alternates Play.Run scripts of stick, press, hold, release, key and wait commands with reads of
 * player fields. Run returns the text printed while it ran, and the tests search that text for
 * audio and log lines. HudAmount and Speech reach into the HUD and the speech bubble by child path
 * and component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DayTests
{
    /// <summary>
    /// Finds a HUD count text by name under hudPanel's ResourceHud child. A missing child makes
    /// Find return null, and the GetComponent call then throws.
    /// </summary>
    static Text HudAmount(PlayerController player, string amount)
    {
        return player.hudPanel.transform.Find("ResourceHud/" + amount).GetComponent<Text>();
    }

    static string Speech(PlayerController player)
    {
        return player.GetComponent<PlayerSpeechBehaviour>().speechText.text;
    }

    [Fact]
    public void TheStickMovesAndTurnsThePlayerUntilAWallStopsIt()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(1);
        // Starting from (-3, 0) with the stick up, 0.5 s must bring y into 1.5..2.5, a speed of 3
        // to 5 units a second, with the player facing 0 degrees.
        Play.Teleport(1, -3f, 0f);

        play.Run("stick 1 0 1", "wait 0.5");
        Assert.InRange(player.transform.position.y, 1.5f, 2.5f);
        Assert.Equal(0f, player.transform.eulerAngles.z, 1);
        Assert.Equal(1f, player.GetComponent<Animator>().GetFloat("Speed"));

        play.Run("stick 1 -1 0", "wait 2");
        // Facing left reads as 90 degrees. At 3 to 5 units a second, 2 s would carry the player 6
        // to 10 units left of -3, yet x must stay within -6.5..-5, so the player is stopped on the
        // way.
        Assert.Equal(90f, player.transform.eulerAngles.z, 1);
        Assert.InRange(player.transform.position.x, -6.5f, -5f);

        play.Run("stick 1 0 0", "wait 0.1");
        Assert.Equal(0f, player.GetComponent<Animator>().GetFloat("Speed"));
    }

    [Fact]
    public void AnInfectedPlayerCoughsAndGetsEachDefectInTurn()
    {
        Play play = new Play(3);
        play.ToDay1();
        PlayerController player = Play.Player(1);
        player.infection = 1;
        Dictionary<PlayerController.DefectType, Vector2> steps = new Dictionary<PlayerController.DefectType, Vector2>();
        string printed = play.Run("stick 1 1 0");
        // Each pass teleports back to (10, -3) and runs 0.03 s, so every entry is one short step
        // from the same spot. The step is stored under the defect read before it, and a later step
        // under the same defect overwrites the earlier one. The loop ends once five defect types
        // have been seen or after 1500 passes.
        for (int frame = 0; frame < 1500 && steps.Count < 5; frame++)
        {
            PlayerController.DefectType defect = player.currentDefect;
            Play.Teleport(1, 10f, -3f);
            printed += play.Run("wait 0.03");
            steps[defect] = (Vector2)player.transform.position - new Vector2(10f, -3f);
        }

        // printed gathers the output of every pass, so the cough line may come from any of them.
        Assert.Contains("audio: playerDefectCough", printed);
        Assert.Equal(5, steps.Count);
        Vector2 normal = steps[PlayerController.DefectType.None];
        Assert.True(normal.x > 0.1f);
        Assert.Equal(-normal.x, steps[PlayerController.DefectType.InvertControls].x, 3);
        Assert.Equal(Vector2.zero, steps[PlayerController.DefectType.RemoveMovement]);
        // Skewed movement adds a y part of a quarter of the normal x step: a normal step of 0.12
        // must give 0.03.
        Assert.Equal(normal.x * 0.25f, steps[PlayerController.DefectType.SkewedMovement].y, 3);
        // The half-speed defect halves the step.
        Assert.Equal(normal.x / 2f, steps[PlayerController.DefectType.DropInSpeed].x, 3);
    }

    [Fact]
    public void ScavengingTakesMedsBeforeFoodWithTheTutorialAndAPulsingCount()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(2);
        ResourcePoint container = Play.Find("Container1").GetComponent<ResourcePoint>();
        // At (4.5, 0) the player is in Container1's range, which the green (A) collect prompt
        // confirms.
        Play.Teleport(2, 4.5f, 0f);
        play.Run("wait 0.1");
        Assert.Contains(container, player.nearbyPickups);
        Assert.StartsWith("Press <color=#008000ff>(A)</color>", Speech(player));

        // The first press takes meds and the prompt switches to the (Y) one. The HUD count reads
        // 1, and its scale is off 1 while it pulses.
        string printed = play.Run("press 2 Action1", "wait 0.05");
        Assert.Contains("Player2 has collected a Meds", printed);
        Assert.StartsWith("Press <color=#808000ff>(Y)</color>", Speech(player));
        Assert.Equal("1", HudAmount(player, "MedsAmount").text);
        Assert.NotEqual(1f, HudAmount(player, "MedsAmount").transform.localScale.x);

        // Two more presses with no wait between them: the second meds, then, with the container's
        // meds gone, one food.
        play.Run("press 2 Action1", "press 2 Action1");
        Assert.Equal(2, player.resources.Meds);
        Assert.Equal(1, player.resources.Food);
        Assert.Equal(0, container.resources.Meds);

        Play.Teleport(2, 0f, 0f);
        play.Run("wait 0.1");
        Assert.Empty(player.nearbyPickups);
    }

    [Fact]
    public void EatingAndMedsComeFromTheContainerFirstThenTheOwnStock()
    {
        Play play = new Play(2);
        play.ToDay1();
        PlayerController player = Play.Player(3);
        player.resources.Food = 2;
        player.resources.Meds = 9;
        player.hunger = 0.5f;
        Play.Teleport(3, 4.5f, 0f);

        // Next to the container, eating takes from the container's food, not the player's own 2.
        // It adds 0.25 hunger, so 0.5 becomes 0.75, less the drain over 0.05 s.
        string printed = play.Run("press 3 Action4", "wait 0.05");
        Assert.Contains("audio: playerConsumeFood", printed);
        Assert.Equal(4, Play.Find("Container1").GetComponent<ResourcePoint>().resources.Food);
        Assert.Equal(2, player.resources.Food);
        Assert.InRange(player.hunger, 0.74f, 0.75f);
        Assert.Equal(player.consumeFoodColor, player.GetComponent<SpriteRenderer>().color);

        Play.Teleport(3, 0f, -1f);
        // Away from the container, both presses eat the player's own food. 0.75 plus 0.5 would
        // pass 1, so the test expects hunger held at most 1, and the consume colour gone after 1.3
        // s.
        play.Run("wait 0.5", "press 3 Action4", "press 3 Action4", "wait 1.3");
        Assert.Equal(0, player.resources.Food);
        Assert.InRange(player.hunger, 0.98f, 1f);
        Assert.Equal(player.normalColor, player.GetComponent<SpriteRenderer>().color);

        player.infection = 1;
        int presses = 0;
        // Each Action3 press uses one med. The loop stops at infection 0 or after 9 presses, and
        // printed keeps only the last press's output, where the level-0 line must appear.
        while (player.infection > 0 && presses < 9)
        {
            printed = play.Run("press 3 Action3");
            presses++;
        }
        Assert.Equal(0, player.infection);
        Assert.Contains("Player3 has reached infection level 0", printed);
        Assert.Equal(9 - presses, player.resources.Meds);
    }

    [Fact]
    public void FeedingAPassedOutPlayerRevivesItAndTheCompassPointsToIt()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController fallen = Play.Player(2);
        PlayerController helper = Play.Player(1);
        fallen.hunger = 0.001f;
        // The helper is at (-2, -3) and the fallen player at (3, -3), so the fallen one lies along
        // +x, which the compass shows as 270 degrees.
        Play.Teleport(2, 3f, -3f);
        Play.Teleport(1, -2f, -3f);
        play.Run("wait 1.1");
        Assert.True(fallen.incapacitatedFromHunger);
        Assert.True(helper.passOutCompass.activeSelf);
        Assert.Equal(fallen.playerColor, helper.passOutCompass.GetComponent<SpriteRenderer>().color);
        Assert.Equal(270f, helper.passOutCompass.transform.eulerAngles.z, 1);

        helper.resources.Food = 2;
        Play.Teleport(1, 2f, -3f);
        // One feed uses one of the helper's food and lifts hunger from near 0 to 0.25, yet the
        // player stays passed out and the prompt asks for another feed.
        play.Run("wait 0.1", "press 1 Action4");
        Assert.Equal(1, helper.resources.Food);
        Assert.Equal(0.25f, fallen.hunger, 3);
        Assert.True(fallen.incapacitatedFromHunger);
        Assert.Equal("Press <color=#008000ff>(Y)</color> to feed a nearby passed out person", Speech(helper));

        // The second feed revives the player and hides the helper's compass.
        play.Run("press 1 Action4");
        Assert.False(fallen.incapacitatedFromHunger);
        Assert.False(helper.passOutCompass.activeSelf);
    }

    [Fact]
    public void SprayPaintDropsAMarkerInThePlayersColourThenCoolsDown()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(4);
        // Player 4's start position, reused at the end as a reference in a fresh Play.
        Vector3 spot = player.transform.position;

        Assert.Contains("audio: playerSprayPaint", play.Run("press 4 Action2"));
        Assert.True(player.sprayPaintMarkers[0].activeSelf);
        Assert.Equal(spot, player.sprayPaintMarkers[0].transform.position);
        Assert.Equal(player.playerColor, player.sprayPaintMarkers[0].GetComponent<SpriteRenderer>().color);
        Assert.True(player.sprayPaintUIMarkers[0].gameObject.activeSelf);

        // 2.5 s after the first spray the bar is about half full and the press makes no marker,
        // which fits a cooldown near 5 s.
        play.Run("wait 2.5", "press 4 Action2");
        Assert.InRange(player.sprayPaintCooldownBar.fillAmount, 0.45f, 0.55f);
        Assert.False(player.sprayPaintMarkers[1].activeSelf);

        // The presses at 7.5, 12.5 and on to 27.5 s each come 5 s after the last spray, so six
        // sprays are made in all and an index of 1 means it has wrapped.
        for (int i = 1; i < 6; i++)
        {
            play.Run("wait 5", "press 4 Action2");
        }
        Assert.True(player.sprayPaintUIMarkers[4].gameObject.activeSelf);
        Assert.Equal(1, player.sprayPaintIndex);

        // A player with no marker prefab sprays nothing but still starts, and so moves.
        play = new Play();
        // This Play skips ToDay1: it presses Action1, then runs frames of 0.0333 s until the
        // Level00 scene line has been printed.
        play.Run("press 1 Action1");
        while (!play.Output.Contains("scene: Level00"))
        {
            play.Run("wait 0.0333");
        }
        player = Play.Player(4);
        // With the prefab removed, the spray must leave slot 0 empty while the stick still moves
        // the player right of the start spot taken from the first Play.
        player.sprayPaintMarkerPrefab = null;
        play.Run("wait 12", "key Space", "wait 6", "press 4 Action2", "stick 4 1 0", "wait 0.5");
        Assert.Null(player.sprayPaintMarkers[0]);
        Assert.True(player.transform.position.x > spot.x);
    }

    [Fact]
    public void HoldingStartShowsTheControls()
    {
        Play play = new Play();
        play.ToDay1();
        Image panel = Play.Player(1).controlsPanel;
        play.Run("hold 1 Start", "wait 0.5");
        Assert.True(Play.Shown(panel));
        play.Run("release 1 Start", "wait 0.1");
        Assert.False(Play.Shown(panel));
    }

    [Fact]
    public void HungerFallsWarnsThenPassesThePlayerOut()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(1);
        float start = player.hunger;
        play.Run("wait 2");
        // Two seconds must remove between 1.5 and 2.5 hungerPenalty, that is about one
        // hungerPenalty a second.
        Assert.InRange(start - player.hunger, player.hungerPenalty * 1.5f, player.hungerPenalty * 2.5f);

        // Hunger starts just above the warning value, so 1.5 s of drain crosses it, which swaps
        // the border sprite, tints it and sets the warning speech.
        player.hunger = player.hungerWarningValue + 0.001f;
        play.Run("wait 1.5");
        Image border = player.cameraCanvas.transform.Find("Border").GetComponent<Image>();
        Assert.Equal(player.lowHungerBorder, border.sprite);
        Assert.NotEqual(Color.white, border.color);
        Assert.Equal(player.hungerWarningText, Speech(player));

        player.hunger = 0.001f;
        Vector3 spot = player.transform.position;
        // Once passed out within the 1.5 s, the player must not move, even with the stick pushed
        // afterwards.
        string printed = play.Run("wait 1.5", "stick 1 1 0", "wait 0.5");
        Assert.True(player.incapacitatedFromHunger);
        Assert.Contains("audio: playerPassOut", printed);
        Assert.True(Play.Shown(player.incapacitatedPanel));
        Assert.Equal(spot, player.transform.position);
    }

    [Fact]
    public void EveryonePassedOutWithNoPooledFoodEndsTheGame()
    {
        Play play = new Play();
        play.ToDay1();
        for (int i = 1; i <= 4; i++)
        {
            Play.Player(i).hunger = 0.001f;
        }
        play.Run("wait 1.5");
        Assert.True(Play.InState<GameStateEarlyGameOver>());
        Assert.True(Play.Shown(UIController.Instance.earlyGameOverCanvas));
        Assert.Contains("scene: MainMenu", play.Run("press 2 Menu", "wait 0.1"));
    }

    [Fact]
    public void AHazardHurtsShakesTheCameraAndMayInfect()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(1);
        // (0, 5) is a hazard spot. The camera standing off the player's position shows the shake.
        Play.Teleport(1, 0f, 5f);
        string printed = play.Run("wait 0.1");
        Assert.Contains("audio: playerHurt", printed);
        Assert.True(player.hurtParticleSystem.gameObject.activeSelf);
        Assert.NotEqual((Vector2)player.transform.position, (Vector2)player.dayCamera.transform.position);
        Assert.Equal(player.hurtTutorialText, Speech(player));
        // Holds whether or not this hit infects: the INFECTED line must be printed exactly when
        // infection is 1.
        Assert.Equal(printed.Contains("Player1 has been INFECTED"), player.infection == 1);

        play.Run("wait 1.5");
        Assert.False(player.hurtParticleSystem.gameObject.activeSelf);
        Assert.Equal((Vector2)player.transform.position, (Vector2)player.dayCamera.transform.position);
    }

    [Fact]
    public void StairsTakeThePlayerAcrossButNotStraightBack()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(2);
        // Stepping on (-10, -8) sends the player to (10, -6). Standing on (10, -8) straight after
        // does not send it back, but after 1 s away at (10, -5) the same spot does.
        Play.Teleport(2, -10f, -8f);
        play.Run("wait 0.1");
        Assert.Equal(new Vector3(10f, -6f, 0f), player.transform.position);

        Play.Teleport(2, 10f, -8f);
        play.Run("wait 0.1");
        Assert.Equal(new Vector3(10f, -8f, 0f), player.transform.position);

        Play.Teleport(2, 10f, -5f);
        play.Run("wait 1");
        Play.Teleport(2, 10f, -8f);
        play.Run("wait 0.1");
        Assert.Equal(new Vector3(-10f, -6f, 0f), player.transform.position);
    }

    [Fact]
    public void TheSafehouseKnowsWhoIsInside()
    {
        Play play = new Play();
        play.ToDay1();
        PlayerController player = Play.Player(3);
        // Player 3 starts inside; 1.5 s to the right takes it out and 1.5 s to the left brings it
        // back.
        Assert.True(player.inSafeHouse);
        play.Run("stick 3 1 0", "wait 1.5");
        Assert.False(player.inSafeHouse);
        play.Run("stick 3 -1 0", "wait 1.5");
        Assert.True(player.inSafeHouse);
    }
}

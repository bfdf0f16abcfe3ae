/*
 * Drives the game end to end through Play, with a fresh game for each test, by feeding it text
 * commands such as press, wait, key and stick. It then reads scene objects and manager singletons
 * directly. Each test follows one flow: the main menu's animated prompt and the menu load, the
 * intro, tutorial and fly-in to day one, the RightControl and F12 return to the menu, the day and
 * night camera and music modes, and notification delivery. Checks on "scene:" and "audio:" lines
 * read only what that Run call printed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    [Fact]
    public void TheMainMenuPulsesAndDriftsThenMenuLoadsTheLevelHalfASecondLater()
    {
        Play play = new Play();
        Text prompt = Play.Find("PressStart").GetComponent<Text>();
        RectTransform fog = Play.Find("Fog").GetComponent<RectTransform>();
        // The prompt alpha and fog position are sampled after 1 s and again 0.5 s later, so a
        // prompt or fog that stood still would fail the NotEqual checks.
        play.Run("wait 1");
        float alpha = prompt.color.a;
        Vector2 drift = fog.anchoredPosition;
        play.Run("wait 0.5");
        Assert.NotEqual(alpha, prompt.color.a);
        // The button image's alpha must equal the text's alpha at the same moment, so the two fade
        // in step.
        Assert.Equal(prompt.color.a, Play.Find("PromptButton").GetComponent<Image>().color.a);
        Assert.NotEqual(drift, fog.anchoredPosition);

        // Menu on pad 4 switches to Loading at once, and Level00 is absent after 0.4 s but present
        // by 0.7 s, which brackets a half-second delay.
        Assert.Contains("scene: Loading", play.Run("press 4 Menu"));
        Assert.DoesNotContain("scene: Level00", play.Run("wait 0.4"));
        Assert.Contains("scene: Level00", play.Run("wait 0.3"));
    }

    [Fact]
    public void TheIntroTutorialAndFlyInLeadToDayOne()
    {
        Play play = new Play();
        // The intro music starts within 0.7 s of Action1, and the second intro line appears only
        // after another 3 s.
        Assert.Contains("audio: introMusic", play.Run("press 1 Action1", "wait 0.7"));
        UIController ui = UIController.Instance;
        Assert.True(Play.Shown(ui.introLine1Text));
        Assert.False(Play.Shown(ui.introLine2Text));
        play.Run("wait 3");
        Assert.True(Play.Shown(ui.introLine2Text));

        play.Run("wait 3");
        Assert.True(Play.Shown(ui.tutorialCanvas));
        Assert.Equal(PlayerManager.Instance.startHungerValue, Play.Player(2).hunger);
        Vector3 leader = Play.Player(PlayerManager.Instance.currentLeader).transform.position;
        Assert.Equal(GameManager.Instance.startOfDayLeaderTransform.position, leader);
        Camera camera = CameraManager.Instance.sceneCamera;
        // The scene camera holds size 82 during the tutorial, shrinks into 40–60 within 2.5 s of
        // Menu, and is 7.5 once the day begins.
        Assert.Equal(82f, camera.orthographicSize);
        play.Run("wait 5");
        Assert.True(Play.InState<GameStateAutoTeamLead>());

        play.Run("press 2 Menu", "wait 2.5");
        Assert.False(Play.Shown(ui.tutorialCanvas));
        Assert.InRange(camera.orthographicSize, 40f, 60f);
        play.Run("wait 2.3");
        Assert.True(ScreenFade.CurrentState != ScreenFade.FadeState.Idle);
        Image fade = Play.Find("ScreenFade").GetComponent<Image>();
        // Zero-length waits step until the fade-out ends, so the next 0.1 s is counted from the
        // start of the fade-in, when alpha should be mid-range.
        while (ScreenFade.CurrentState == ScreenFade.FadeState.FadeOut)
        {
            play.Run("wait 0");
        }
        play.Run("wait 0.1");
        Assert.Equal(ScreenFade.FadeState.FadeIn, ScreenFade.CurrentState);
        Assert.InRange(fade.color.a, 0.3f, 0.8f);
        play.Run("wait 0.3");
        Assert.True(Play.InState<GameStateDayAdventure>());
        Assert.Equal(7.5f, camera.orthographicSize);
        Assert.Equal(GameManager.Instance.startOfDayCameraTransform.position, camera.transform.position);
        Assert.Equal(5, ZombieManager.Instance.zombies.Count);
    }

    [Fact]
    public void RightCtrlF12ReturnsToTheMenuAndANewGameStartsFresh()
    {
        Play play = new Play();
        play.ToDay1();
        GameManager first = GameManager.Instance;
        Play.Player(1).resources.Food = 3;
        // Each key on its own, even one after the other, leaves the game in place; only both keys
        // in one command return to MainMenu.
        Assert.DoesNotContain("scene: MainMenu", play.Run("key F12", "key RightControl"));
        Assert.Contains("scene: MainMenu", play.Run("key RightControl F12"));

        play.Run("press 1 Action1", "wait 1");
        // UnityEngine.Object equality treats a destroyed object as null, so the old manager is
        // gone and the new one starts at day 1 with empty resources.
        Assert.True(first == null);
        Assert.NotSame(first, GameManager.Instance);
        Assert.True(Play.InState<GameStateIntro>());
        Assert.Equal(1, GameManager.Instance.currentDay);
        Assert.Equal(0, Play.Player(1).resources.Food);
    }

    [Fact]
    public void DayCamerasSplitTheScreenAndFollowAndTheMusicFollowsTheTimeOfDay()
    {
        Play play = new Play();
        Assert.Contains("audio: dayTimeMusic", play.ToDay1());
        CameraManager cameras = CameraManager.Instance;
        Assert.Equal(CameraManager.CameraMode.SplitScreen, cameras.cameraMode);
        Assert.False(cameras.sceneCamera.gameObject.activeSelf);
        // Pad 2 is held right for 0.5 s, and split-screen camera index 1 follows player 2 in x and
        // y; z is dropped by the Vector2 casts.
        play.Run("stick 2 1 0", "wait 0.5");
        Assert.Equal((Vector2)Play.Player(2).transform.position, (Vector2)cameras.splitScreenCameras[1].transform.position);

        Assert.Contains("audio: nightTimeMusic", play.ToVote());
        Assert.Equal(CameraManager.CameraMode.SingleScreen, cameras.cameraMode);
        Assert.True(cameras.sceneCamera.gameObject.activeSelf);
        Assert.False(cameras.splitScreenCameras[0].gameObject.activeSelf);
    }

    [Fact]
    public void NotificationsReachLiveObserversAndSkipDestroyedOnes()
    {
        Play play = new Play();
        play.ToDay1();
        ZombieAIController dead = ZombieManager.Instance.zombies[0];
        ZombieAIController living = ZombieManager.Instance.zombies[1];
        // The notification carries the first zombie's instance ID, which marks it as the one to
        // kill; the zombie is destroyed within 0.1 s.
        NotificationCenter.DefaultCenter.PostNotification(living, "OnAttackEnemy", "Zombie", dead.gameObject.GetInstanceID());
        play.Run("wait 0.1");
        Assert.True(dead == null);

        play.ToVote();
        Assert.True(living.isNight);
        // The destroyed zombie's isNight stays false while the living one's turns true, so the
        // night notice reached only the observer that still exists.
        Assert.False(dead.isNight);
    }
}

/*
 * Builds the game's three scenes in code, as Unity's editor would hold them: MainMenu, Loading and
 * Level00, with the first commit's components and the inspector values they need. Art is blank:
 * empty sprites and silent named audio clips. The README has a table of where things stand.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Walls go on this layer, and both the Nav2D obstacle mask and each player's blockingLayer are
    /// built as 1 &lt;&lt; 8, which is 256, so they see only the walls.
    /// </summary>
    const int BlockingLayer = 8;

    /// <summary>
    /// The names registered here are the ones Engine.LoadScene is called with, such as "MainMenu"
    /// from the Game constructor.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Level00", Level00);
    }

    static void MainMenu()
    {
        new GameObject("MainMenu", typeof(MenuController));
        Transform canvas = CanvasObject("MainMenuCanvas").transform;
        // The fog image drifts by FogMoveBehaviour at speed 20 behind the prompt.
        Image fog = UiObject<Image>("Fog", canvas);
        FogMoveBehaviour fogMove = fog.gameObject.AddComponent<FogMoveBehaviour>();
        fogMove.speed = 20f;
        Text prompt = TextObject("PressStart", canvas, "Press (A) to start");
        prompt.gameObject.AddComponent<FadePulseText>();
        // The button image is a child of the prompt text, so it is laid out under the fading text.
        UiObject<Image>("PromptButton", prompt.transform);
    }

    static void Loading()
    {
        new GameObject("LoadGame", typeof(LoadGameController));
        // The loading scene holds only its controller and one text on its own canvas.
        TextObject("LoadingText", CanvasObject("LoadingCanvas").transform, "Loading...");
    }

    static void Level00()
    {
        // Map: the outer walls and three inner ones on the players' blocking layer. The zombies keep
        // to the north, beyond the yard wall.
        Wall("WallNorth", 0f, 15.5f, 41f, 1f);
        // WallNorth at y 15.5 with height 1 covers y 15 to 16, and its width 41 covers x -20.5 to
        // 20.5, reaching the centres of the east and west walls; the four outer walls enclose the
        // area x -20..20, y -15..15.
        Wall("WallSouth", 0f, -15.5f, 41f, 1f);
        Wall("WallEast", 20.5f, 0f, 1f, 32f);
        Wall("WallWest", -20.5f, 0f, 1f, 32f);
        // WallYard covers x -7..7 at y 7.5..8.5, WallHouse covers y -4..4 at x -7, and WallShed
        // covers y 10..15 at x 0, splitting the north strip.
        Wall("WallYard", 0f, 8f, 14f, 1f);
        Wall("WallHouse", -7f, 0f, 1f, 8f);
        Wall("WallShed", 0f, 12.5f, 1f, 5f);

        // A 40 by 30 area with spacing 1 gives a 41 by 31 grid of points from (-20,-15) to
        // (20,15), matching the inside of the outer walls.
        Nav2D nav = Place("Nav2D", 0f, 0f).AddComponent<Nav2D>();
        nav.size = new Vector2(40f, 30f);
        nav.spacing = 1f;
        nav.obstacleLayers = 1 << BlockingLayer;

        // The 7 by 5 trigger centred on (0,-1) covers x -3.5..3.5 and y -3.5..1.5, which holds all
        // four player starts, from (0,0) down to (0,-2.5).
        GameObject safehouse = Place("Safehouse", 0f, -1f);
        Box(safehouse, 7f, 5f, true);
        safehouse.AddComponent<Safehouse>();

        // The numbers are food, meds and wood, so Container1 holds 5 food, 2 meds and 3 wood.
        Container("Container1", 5f, 0f, 5, 2, 3);
        Container("Container2", -4f, 3f, 4, 2, 2);

        // A 3 by 1 trigger across x -1.5..1.5 at y 5; Hazard reports a player entering it, with an
        // infectionChance of 0.5.
        GameObject hazard = Sprite("BarbedWire", 0f, 5f, new Color(0.5f, 0.5f, 0.5f));
        Box(hazard, 3f, 1f, true);
        hazard.AddComponent<Hazard>().infectionChance = 0.5f;

        // Each stair's destination sits two units above the other stair: StairsA at (-10,-8) leads
        // to (10,-6), outside StairsB's 1.5-unit trigger, which spans y -8.75..-7.25.
        Stairs stairsA = Sprite("StairsA", -10f, -8f, new Color(0.6f, 0.4f, 0.2f)).AddComponent<Stairs>();
        Stairs stairsB = Sprite("StairsB", 10f, -8f, new Color(0.6f, 0.4f, 0.2f)).AddComponent<Stairs>();
        Box(stairsA.gameObject, 1.5f, 1.5f, true);
        Box(stairsB.gameObject, 1.5f, 1.5f, true);
        stairsA.infectionChance = 0.1f;
        stairsB.infectionChance = 0.1f;
        stairsA.destination = Place("StairsAExit", 10f, -6f).transform;
        stairsB.destination = Place("StairsBExit", -10f, -6f).transform;

        GameObject corpse = Sprite("Corpse", -12f, 10f, new Color(0.5f, 0f, 0f));
        Box(corpse, 4f, 4f, true);
        // The eating particles sit on the corpse as its child and start inactive; the Corpse
        // component is handed them to switch on.
        ParticleSystem eating = Place("ZombieEating", -12f, 10f).AddComponent<ParticleSystem>();
        eating.transform.SetParent(corpse.transform);
        eating.duration = 60f;
        eating.gameObject.SetActive(false);
        corpse.AddComponent<Corpse>().zombieEatingParticleEffect = eating;

        // Cameras, screen fade and the pooled resources.
        Camera sceneCamera = Place("MainCamera", 0f, 0f, -10f).AddComponent<Camera>();
        sceneCamera.orthographicSize = 17.5f;
        // The fade image starts clear and disabled, so it hides nothing until ScreenFade uses it.
        GameObject fade = new GameObject("ScreenFade", typeof(RectTransform), typeof(ScreenFade));
        fade.transform.SetParent(CanvasObject("ScreenFadeCanvas").transform);
        fade.GetComponent<Image>().color = Color.clear;
        fade.GetComponent<Image>().enabled = false;
        Transform globalHud = CanvasObject("GlobalResourceHud").transform;
        // The pooled food, meds and wood texts all start at "0" and are children of the
        // GlobalResourceHud canvas.
        GlobalResourceHud pooled = globalHud.gameObject.AddComponent<GlobalResourceHud>();
        pooled.foodAmount = TextObject("PooledFood", globalHud, "0");
        pooled.medsAmount = TextObject("PooledMeds", globalHud, "0");
        pooled.woodAmount = TextObject("PooledWood", globalHud, "0");

        // Prefabs.
        GameObject resourceHud = new GameObject("ResourceHud", typeof(RectTransform), typeof(PlayerResourceHud));
        foreach (string amount in new[] { "FoodAmount", "MedsAmount", "WoodAmount" })
        {
            TextObject(amount, resourceHud.transform, "0").gameObject.AddComponent<PulseScale>();
        }
        GameObject marker = new GameObject("SprayPaintMarker", typeof(SpriteRenderer));
        GameObject paint = new GameObject("SprayPaintParticle", typeof(ParticleSystem), typeof(AutoDisable));
        GameObject crate = Sprite("Crate", 0f, 0f, Color.white);
        // Loose crates share the ResourceContainer tag and ResourcePoint with the placed
        // containers, but their trigger is 1.5 units instead of 2.
        crate.tag = "ResourceContainer";
        Box(crate, 1.5f, 1.5f, true);
        crate.AddComponent<ResourcePoint>();
        GameObject zombie = Sprite("Zombie", 0f, 0f, new Color(0.3f, 0.6f, 0.2f));
        zombie.tag = "Zombie";
        zombie.AddComponent<Animator>();
        zombie.AddComponent<Rigidbody2D>();
        // The trigger that sees players stays within maxChaseDistance, even at its corners.
        Box(zombie, 6f, 6f, true);
        // Zombies move by NavAgent at speed 2 over the Nav2D graph.
        zombie.AddComponent<NavAgent>().speed = 2f;
        zombie.AddComponent<ZombieAIController>();
        foreach (GameObject prefab in new[] { resourceHud, marker, paint, crate, zombie })
        {
            Engine.Prefab(prefab);
        }

        // Managers.
        UIController ui = Interface();

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        // Each public AudioClip field gets a silent clip named after the field with "Clip"
        // removed, so a field named doorClip would get a clip named "door". Array fields such as
        // brokenGlassClips have another type and are set separately.
        foreach (FieldInfo field in typeof(AudioManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(audio, Clip(field.Name.Replace("Clip", "")));
            }
        }
        audio.brokenGlassClips = new[] { Clip("brokenGlass1"), Clip("brokenGlass2") };
        audio.bgmSource = audio.gameObject.AddComponent<AudioSource>();
        audio.bgmSource.clip = Clip("introMusic");
        // The background music source plays introMusic on a loop.
        audio.bgmSource.loop = true;

        ZombieManager zombies = new GameObject("ZombieManager").AddComponent<ZombieManager>();
        zombies.zombieContainer = new GameObject("Zombies").transform;
        zombies.zombiePrefab = zombie;
        zombies.maxZombies = 10;
        // Five spawn points and four patrol waypoints, all at y 12 or 13, in the strip north of
        // WallYard; at most 10 zombies.
        zombies.spawnPoints = new[] { Point("Spawn1", -15f, 12f), Point("Spawn2", 15f, 12f), Point("Spawn3", -8f, 13f), Point("Spawn4", 8f, 13f), Point("Spawn5", -3f, 12f) };
        zombies.patrolWaypoints = new[] { Point("Waypoint1", -16f, 12f), Point("Waypoint2", -5f, 13f), Point("Waypoint3", 5f, 13f), Point("Waypoint4", 16f, 12f) };

        new GameObject("VoteManager").AddComponent<VoteManager>();

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        // The day lasts 60, the retreat 10 and the vote 20, in the units GameManager counts them
        // in.
        game.adventureDuration = 60f;
        game.adventureRetreatDuration = 10f;
        game.voteDuration = 20f;
        game.cratePrefab = crate;
        game.safehouseTransform = safehouse.transform;
        // The night mask is white with alpha 0, so it starts invisible.
        game.nightTimeMasks = new[] { Sprite("NightMask", 0f, 0f, new Color(1f, 1f, 1f, 0f)).GetComponent<SpriteRenderer>() };
        // The start-of-day leader and member points match the player starts: (0,0) for the leader,
        // then (-1.5,-1.5), (1.5,-1.5) and (0,-2.5).
        game.startOfDayCameraTransform = Point("StartOfDayCamera", 0f, -1f, -10f);
        game.startOfDayLeaderTransform = Point("StartOfDayLeader", 0f, 0f);
        game.startOfDayMemberTransforms = new[] { Point("StartOfDayMember1", -1.5f, -1.5f), Point("StartOfDayMember2", 1.5f, -1.5f), Point("StartOfDayMember3", 0f, -2.5f) };
        // Night-time places are at y -30, below WallSouth and outside the walled map; final-day
        // places are at y 30 and above, north of WallNorth. Each camera point has z -10.
        game.nightTimeCameraTransform = Point("NightTimeCamera", 0f, -30f, -10f);
        game.nightTimePlayer1Transform = Point("NightTimePlayer1", -3f, -30f);
        game.nightTimePlayer2Transform = Point("NightTimePlayer2", -1f, -30f);
        game.nightTimePlayer3Transform = Point("NightTimePlayer3", 1f, -30f);
        game.nightTimePlayer4Transform = Point("NightTimePlayer4", 3f, -30f);
        game.finalDayCameraTransform = Point("FinalDayCamera", 0f, 32f, -10f);
        game.finalDayPlayer1Transform = Point("FinalDayPlayer1", -1.5f, 30f);
        game.finalDayPlayer2Transform = Point("FinalDayPlayer2", -0.5f, 30f);
        game.finalDayPlayer3Transform = Point("FinalDayPlayer3", 0.5f, 30f);
        game.finalDayPlayer4Transform = Point("FinalDayPlayer4", 1.5f, 30f);
        game.finalDayHelicopterTransform = Point("FinalDayHelicopter", 0f, 38f);

        PlayerManager players = new GameObject("PlayerManager").AddComponent<PlayerManager>();
        // Exiled players are sent to (0,-50), far outside the map.
        players.exilePosition = Point("ExileArea", 0f, -50f);
        players.nightlyHungerPenalty = -0.1f;

        // The colours and starts are indexed by player: player 1 is red at (0,0), player 2 blue at
        // (-1.5,-1.5), and so on.
        Color[] colours = { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.2f), new Color(0.9f, 0.8f, 0.1f) };
        Vector2[] starts = { new Vector2(0f, 0f), new Vector2(-1.5f, -1.5f), new Vector2(1.5f, -1.5f), new Vector2(0f, -2.5f) };
        Canvas[] huds = new Canvas[4];
        Camera[] dayCameras = new Camera[4];
        players.players = new PlayerController[4];
        for (int i = 0; i < 4; i++)
        {
            // Player numbers run 1 to 4. Each player's screen canvas and day camera are collected
            // in the same order, for the UI and the CameraManager.
            players.players[i] = Player(i + 1, colours[i], starts[i], resourceHud, marker, paint);
            huds[i] = players.players[i].cameraCanvas;
            dayCameras[i] = players.players[i].dayCamera.GetComponent<Camera>();
        }
        ui.player1Canvas = huds[0];
        ui.player2Canvas = huds[1];
        ui.player3Canvas = huds[2];
        ui.player4Canvas = huds[3];

        CameraManager cameras = new GameObject("CameraManager").AddComponent<CameraManager>();
        cameras.sceneCamera = sceneCamera;
        cameras.splitScreenCameras = dayCameras;
    }

    /// <summary>
    /// A canvas given a message gets a child text named "Message"; a canvas without one stays empty
    /// unless texts or images are added below.
    /// </summary>
    static UIController Interface()
    {
        UIController ui = new GameObject("UIController").AddComponent<UIController>();
        ui.introCanvas = CanvasObject("IntroCanvas");
        ui.introLine1Text = TextObject("IntroLine1", ui.introCanvas.transform, "The outbreak has reached the city. Four survivors hold out in a safe house.");
        ui.introLine2Text = TextObject("IntroLine2", ui.introCanvas.transform, "A rescue helicopter is coming, but one of you may already be infected...");
        ui.introDuration = 3f;
        ui.tutorialCanvas = CanvasObject("TutorialCanvas", "Scavenge by day, vote at night. Press MENU or SPACE to begin.");
        ui.adventureCanvas = CanvasObject("AdventureCanvas");
        // The states share this timer text for the day, the vote intro and the next-day countdown.
        ui.adventureTimerText = TextObject("AdventureTimer", CanvasObject("TimerCanvas").transform, "");
        ui.adventureSplitUpPanel = UiObject<Image>("SplitUpPanel", ui.adventureCanvas.transform);
        TextObject("SplitUpText", ui.adventureSplitUpPanel.transform, "Split up and scavenge!");
        ui.adventureSplitUpDuration = 3f;
        ui.retreatCanvas = CanvasObject("RetreatCanvas", "Get back to the safe house!");
        ui.retreatTimerText = TextObject("RetreatTimer", ui.retreatCanvas.transform, "");
        ui.introVoteCanvas = CanvasObject("IntroVoteCanvas", "Each night, vote for who you think is infected.");
        ui.introVoteDuration = 3f;
        ui.nightTimeVoteCanvas = CanvasObject("NightTimeVoteCanvas", "Vote: (X) P1  (Y) P2  (A) P3  (B) P4  MENU sleep");
        ui.nightTimeVoteProgressBar = UiObject<Image>("VoteProgressBar", ui.nightTimeVoteCanvas.transform);
        ui.postVoteCanvas = CanvasObject("PostVoteCanvas");
        ui.postVoteText = TextObject("PostVoteText", ui.postVoteCanvas.transform, "");
        ui.postVoteDuration = 3f;
        ui.resourceDelegationCanvas = CanvasObject("ResourceDelegationCanvas", "Leader: pick a player, move food and meds, MENU to finish.");
        ui.finalDayIntroCanvas = CanvasObject("FinalDayIntroCanvas", "The helicopter is here. Vote out the infected!");
        ui.finalDayIntroDuration = 3f;
        ui.finalDayVoteCanvas = CanvasObject("FinalDayVoteCanvas", "Toggle your votes, MENU to lock in.");
        ui.finalDayHelicopter = CanvasObject("FinalDayHelicopterCanvas");
        ui.helicopterImage = UiObject<Image>("Helicopter", ui.finalDayHelicopter.transform);
        // The blades are a child image of the helicopter, turned by BladeRotation at speed 500.
        ui.helicopterBladeRotation = UiObject<Image>("Blades", ui.helicopterImage.transform).gameObject.AddComponent<BladeRotation>();
        ui.helicopterBladeRotation.speed = 500f;
        ui.nextDayNotificationCanvas = CanvasObject("NextDayNotificationCanvas");
        ui.nextDayNotificationText = TextObject("NextDayNotificationText", ui.nextDayNotificationCanvas.transform, "");
        ui.nextDayNotificationDuration = 3f;
        ui.outroWinCanvas = CanvasObject("OutroWinCanvas", "You escaped! Press MENU.");
        ui.outroFailCanvas = CanvasObject("OutroFailCanvas", "The infection came aboard. Press MENU.");
        ui.outroVoteOutCanvas = CanvasObject("OutroVoteOutCanvas", "Everyone was voted out. Press MENU.");
        ui.earlyGameOverCanvas = CanvasObject("EarlyGameOverCanvas", "Everyone starved. Press MENU.");
        ui.outroVoteStatusCanvas = CanvasObject("OutroVoteStatusCanvas");
        ui.outroVoteStatusP1Text = TextObject("VoteStatusP1", ui.outroVoteStatusCanvas.transform, "");
        ui.outroVoteStatusP2Text = TextObject("VoteStatusP2", ui.outroVoteStatusCanvas.transform, "");
        ui.outroVoteStatusP3Text = TextObject("VoteStatusP3", ui.outroVoteStatusCanvas.transform, "");
        ui.outroVoteStatusP4Text = TextObject("VoteStatusP4", ui.outroVoteStatusCanvas.transform, "");
        ui.nyiCanvas = CanvasObject("NYICanvas");
        ui.nyiText = TextObject("NYIText", ui.nyiCanvas.transform, "");
        // The canvases that UIController.Start leaves as they are start hidden.
        ui.introVoteCanvas.gameObject.SetActive(false);
        ui.outroVoteOutCanvas.gameObject.SetActive(false);
        ui.earlyGameOverCanvas.gameObject.SetActive(false);
        return ui;
    }

    /// <summary>
    /// Builds one player sprite with a solid 0.8-unit collider, vote and speech components, the
    /// canvas over its head, its own follow camera and screen canvas, and its tuning values.
    /// </summary>
    static PlayerController Player(int number, Color colour, Vector2 start, GameObject resourceHud, GameObject marker, GameObject paint)
    {
        GameObject go = Sprite("Player" + number, start.x, start.y, colour);
        go.tag = "Player";
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>();
        Box(go, 0.8f, 0.8f, false);
        PlayerController pc = go.AddComponent<PlayerController>();
        PlayerVoteBehaviour vote = go.AddComponent<PlayerVoteBehaviour>();
        PlayerSpeechBehaviour speech = go.AddComponent<PlayerSpeechBehaviour>();

        // The canvas over the player: ration and suspicion bars, pass-out meter, speech, votes.
        Transform canvas = new GameObject("PlayerCanvas", typeof(RectTransform), typeof(Canvas)).transform;
        // worldPositionStays false keeps the new canvas's zero local position, so it sits on the
        // player.
        canvas.SetParent(go.transform, false);
        Image hungerBG = UiObject<Image>("HungerBG", canvas);
        UiObject<Image>("HungerBar", hungerBG.transform);
        UiObject<Image>("HungerRecent", hungerBG.transform);
        // The hunger bars and the pass-out meter over the player start hidden.
        hungerBG.gameObject.SetActive(false);
        Image passedOut = UiObject<Image>("PassedOut", canvas);
        UiObject<Image>("PassedOutFilled", passedOut.transform);
        passedOut.gameObject.SetActive(false);
        speech.speechBubble = UiObject<Image>("SpeechBubble", canvas);
        speech.speechText = TextObject("SpeechText", speech.speechBubble.transform, "");
        vote.statusImage = UiObject<Image>("VoteStatus", canvas);
        vote.statusImage.gameObject.AddComponent<PulseScale>();
        vote.lockedInText = TextObject("LockedIn", canvas, "Locked in");
        Image[] finalVotes = new Image[4];
        // One vote image per player, P1 to P4, each with PulseScale; a vote shows red when on and
        // white when off.
        for (int i = 0; i < 4; i++)
        {
            finalVotes[i] = UiObject<Image>("FinalVoteP" + (i + 1), canvas);
            finalVotes[i].gameObject.AddComponent<PulseScale>();
        }
        pc.finalVoteP1 = finalVotes[0];
        pc.finalVoteP2 = finalVotes[1];
        pc.finalVoteP3 = finalVotes[2];
        pc.finalVoteP4 = finalVotes[3];
        pc.finalVoteP1OnColor = pc.finalVoteP2OnColor = pc.finalVoteP3OnColor = pc.finalVoteP4OnColor = Color.red;
        pc.finalVoteP1OffColor = pc.finalVoteP2OffColor = pc.finalVoteP3OffColor = pc.finalVoteP4OffColor = Color.white;

        pc.passOutCompass = Sprite("PassOutCompass", start.x, start.y, Color.white);
        // The compass is created at the start position, the same place as the player, so after
        // SetParent it has a local offset of zero.
        pc.passOutCompass.transform.SetParent(go.transform);
        pc.safehouseArrow = Sprite("SafehouseArrow", start.x, start.y, Color.white);
        pc.safehouseArrow.transform.SetParent(go.transform);
        pc.hurtParticleSystem = Place("HurtParticle", start.x, start.y).AddComponent<ParticleSystem>();
        pc.hurtParticleSystem.gameObject.AddComponent<AutoDisable>();
        pc.hurtParticleSystem.transform.SetParent(go.transform);
        pc.hurtParticleSystem.gameObject.SetActive(false);

        // The player's own camera and screen: border, HUD, controls and passed-out panels.
        pc.dayCamera = Place("Player" + number + "Camera", start.x, start.y, -10f).AddComponent<CameraFollow>();
        pc.dayCamera.gameObject.AddComponent<Camera>().orthographicSize = 7.5f;
        pc.dayCamera.target = go.transform;
        pc.dayCamera.shakeIntensity = 0.3f;
        // Each player's screen canvas holds a pulsing border, the HUD with its hunger bar and five
        // spray-paint marker images, and the controls, deceased and incapacitated panels.
        pc.cameraCanvas = CanvasObject("Player" + number + "Screen");
        Transform screen = pc.cameraCanvas.transform;
        UiObject<Image>("Border", screen).gameObject.AddComponent<PulseImageColor>();
        pc.hudPanel = UiObject<Image>("HudPanel", screen);
        Image hudHunger = UiObject<Image>("HungerBG", pc.hudPanel.transform);
        UiObject<Image>("HungerBar", hudHunger.transform);
        UiObject<Image>("HungerRecent", hudHunger.transform);
        Image markers = UiObject<Image>("SprayPaintMarkers", pc.hudPanel.transform);
        UiObject<Image>("CooldownBar", markers.transform);
        for (int i = 1; i <= 5; i++)
        {
            UiObject<Image>("Marker" + i, markers.transform);
        }
        pc.controlsPanel = UiObject<Image>("ControlsPanel", screen);
        TextObject("Controls", pc.controlsPanel.transform, "Stick: move  (A) take  (B) spray paint  (X) meds  (Y) food / feed");
        pc.deceasedPanel = UiObject<Image>("DeceasedPanel", screen);
        TextObject("Deceased", pc.deceasedPanel.transform, "Voted out");
        pc.incapacitatedPanel = UiObject<Image>("IncapacitatedPanel", screen);
        TextObject("Incapacitated", pc.incapacitatedPanel.transform, "Passed out from hunger: someone must feed you");
        // The border sprites are blank and carry only their names.
        pc.normalBorder = new Sprite { name = "NormalBorder" };
        pc.lowHungerBorder = new Sprite { name = "LowHungerBorder" };

        pc.playerNumber = number;
        pc.playerColor = colour;
        pc.normalColor = colour;
        pc.damagedColor = Color.red;
        pc.moveTime = 2f;
        // The same layer mask, 256, as Nav2D's obstacle layers, so players are blocked by the
        // walls.
        pc.blockingLayer = 1 << BlockingLayer;
        pc.resourceHudPrefab = resourceHud;
        pc.sprayPaintMarkerPrefab = marker;
        pc.sprayPaintParticlePrefab = paint;
        pc.foodHungerRatio = 0.25f;
        pc.hungerPenalty = 0.005f;
        pc.hungerWarningValue = 0.3f;
        pc.hungerWarningText = "I'm starving, I need to eat something";
        pc.passOutGiveFoodRadius = 1.5f;
        pc.medsCureChance = 0.5f;
        pc.timeBetweenDefects = 5f;
        pc.defectDuration = 1f;
        pc.foodToReduceInfection = 1;
        pc.medsToReduceInfection = 1;
        return pc;
    }

    /// <summary>
    /// z defaults to 0; only the camera points use -10.
    /// </summary>
    static GameObject Place(string name, float x, float y, float z = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static Transform Point(string name, float x, float y, float z = 0f)
    {
        return Place(name, x, y, z).transform;
    }

    /// <summary>
    /// Only a colour is set; the SpriteRenderer has no sprite asset.
    /// </summary>
    static GameObject Sprite(string name, float x, float y, Color colour)
    {
        GameObject go = Place(name, x, y);
        go.AddComponent<SpriteRenderer>().color = colour;
        return go;
    }

    /// <summary>
    /// Only the players and the walls get solid colliders; every other box here is a trigger.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static void Wall(string name, float x, float y, float width, float height)
    {
        GameObject wall = Place(name, x, y);
        wall.layer = BlockingLayer;
        Box(wall, width, height, false);
    }

    static void Container(string name, float x, float y, int food, int meds, int wood)
    {
        GameObject go = Sprite(name, x, y, new Color(0.6f, 0.5f, 0.3f));
        go.tag = "ResourceContainer";
        Box(go, 2f, 2f, true);
        ResourcePoint point = go.AddComponent<ResourcePoint>();
        point.resources.Food = food;
        point.resources.Meds = meds;
        point.resources.Wood = wood;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// A null message adds no child text.
    /// </summary>
    static Canvas CanvasObject(string name, string message = null)
    {
        Canvas canvas = new GameObject(name, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        if (message != null)
        {
            TextObject("Message", canvas.transform, message);
        }
        return canvas;
    }

    /// <summary>
    /// RectTransform is given with T so that the child is a UI element, and SetParent with false
    /// keeps its local layout under the parent.
    /// </summary>
    static T UiObject<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(T));
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>();
    }

    static Text TextObject(string name, Transform parent, string text)
    {
        Text component = UiObject<Text>(name, parent);
        component.text = text;
        return component;
    }
}

/*
 * Drives the game's overall flow through a finite state machine that Awake creates, Start enters
 * at its initial state and Update advances every frame, and each state change is broadcast as an
 * OnGameStateChanged notification. Shared data sits alongside it: the team's pooled resources, the
 * day counter, points of interest for the camera and players, and the timing settings. Helper
 * methods report which phase is active, check for an early loss, tint the night masks and drop
 * loot crates holding a reduced share of resources.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager> {

    [HideInInspector]
    public const int maxDays = 6;

    [Header("Day")]
    public int currentDay = 0;
    
	[Header("Player Setup")]
	public Material[] playerMaterials;

    [Header("Team")]
    public CollectibleResources pooledResources;

    [Header("Game Flow")]
    public SpriteRenderer[] nightTimeMasks; //Colour changing mask

	public FiniteStateMachine<GameManager> fsmGameState;

    //  Rationing Data
    [Header("Resource Delegation")]
    public int resourceDelegationSelectedPlayer = 0;
    public int resourceDelegationSelectedResource = 0;
    
    [Header("Start Of Day POIs")]
        public Transform startOfDayCameraTransform;
        public Transform startOfDayLeaderTransform;     //  Players will group together around the leader
        public Transform[] startOfDayMemberTransforms;   //  The members will positions around the leader's POI

    [Header("Night Time POIs")]
        public Transform nightTimeCameraTransform;
        public Transform nightTimePlayer1Transform;     //  Player will gather at there locations at night
        public Transform nightTimePlayer2Transform;     //  Player will gather at there locations at night
        public Transform nightTimePlayer3Transform;     //  Player will gather at there locations at night
        public Transform nightTimePlayer4Transform;     //  Player will gather at there locations at night

    [Header("Final Day POIs")]
        public Transform finalDayCameraTransform;
        public Transform finalDayPlayer1Transform;      //  Player will gather at these positions on the Final Day
        public Transform finalDayPlayer2Transform;      //  Player will gather at these positions on the Final Day
        public Transform finalDayPlayer3Transform;      //  Player will gather at these positions on the Final Day
        public Transform finalDayPlayer4Transform;      //  Player will gather at these positions on the Final Day
        public Transform finalDayHelicopterTransform;   //  Helicopter Position on the Final Day

    [Header("Safehouse POI")]
        public Transform safehouseTransform;

    [Header("Prefabs")]
		public GameObject cratePrefab;

    [Header("Adventure")]
        [Range(1, 300)]
        public float adventureDuration = 120;
        [Range(1, 60)]
		public float adventureRetreatDuration = 30;

    [Header("Voting")]
        [Range(1, 120)]
		public float voteDuration = 60;

	/// <summary>
	/// Fraction of a source's food and meds that a spawned crate keeps; see SpawnCrate.
	/// </summary>
	[Range(0, 1)]
	public float lootCrateDiminish = 0.7f;


    protected GameManager() { }   //  House keeping


    private void Awake() {
        fsmGameState = new FiniteStateMachine <GameManager>();
        pooledResources = new CollectibleResources();

		fsmGameState.StateChanged += new StateChangedEventHandler(fsmGameState_StateChanged);
    }

    void fsmGameState_StateChanged(object sender) {
        NotificationCenter.DefaultCenter.PostNotification(this, "OnGameStateChanged");
    }

	public bool IsInState(System.Type stateType) {
		return fsmGameState.IsInState(stateType);
	}

	public bool IsInDayState() {
		// Both the adventure phase and the retreat phase count as daytime.
		return IsInState(typeof(GameStateDayAdventure)) || IsInState(typeof(GameStateDayRetreat));
	}

    private void Start() {
        fsmGameState.SetState(StateSingleton <GameStateInitialize> .Instance);
        
        pooledResources.Reset();

        // Day counting starts at 1; the field's default of 0 only holds until Start.
        currentDay = 1;
    }

    /// <summary>
    /// Frame update
    /// </summary>
    private void Update() {
        // Return to the main menu when user presses Right Ctrl + F12
        if (Input.GetKeyDown(KeyCode.F12) && Input.GetKey(KeyCode.RightControl)) {
            Application.LoadLevel("MainMenu");
            // Returning skips the state machine update for this frame.
            return;
        }
        fsmGameState.Update();
    }

    /// <summary>
    /// Counts from currentDay, which Start sets to 1, so day 1 gives 5 and day 6 gives 0.
    /// </summary>
    public int DaysRemaining() {
        return maxDays - currentDay;
    }
		
	public bool InNightVoteState() {
		return fsmGameState.IsInState(typeof(GameStateVote));
	}

	public bool InFinalVoteState() {
		return fsmGameState.IsInState(typeof(GameStateFinalDayVote));
	}

    public bool IsEarlyGameOver() {
        // Early loss needs both conditions: no food left in the pool and every player passed out.
        // Any food in the pool keeps the game going.
        return !pooledResources.HasItemType(ItemType.Food) && Singleton<PlayerManager>.Instance.HasAllPlayersPassedOut();
    }

    public void UpdateNightMaskColor(Color fromColor, Color toColor, float t) {
        // The blend weight is (adventureRetreatDuration - t) / adventureRetreatDuration, so with a
        // duration of 30, t = 30 gives fromColor, t = 15 the midpoint and t = 0 toColor.
        // Color.Lerp clamps the weight, so values outside that range stay at an end color.
        SetNightTimeMaskColor(Color.Lerp(fromColor, toColor, (adventureRetreatDuration - t) / adventureRetreatDuration));
    }

	public void SetNightTimeMaskColor(Color newColor) {
		for (int i = 0; i < nightTimeMasks.Length; i++) {
			nightTimeMasks[i].color = newColor;
		}
	}

    public void SetNightTimeMaskSortLayer(string layerName) {
        for (int i = 0; i < nightTimeMasks.Length; i++) {
            nightTimeMasks[i].sortingLayerName = layerName;
        }
    }

	public void SpawnCrate(Vector3 position, CollectibleResources resources, Color normalColor) {
		GameObject lootCrate = Instantiate(cratePrefab, position, Quaternion.identity) as GameObject;
		lootCrate.GetComponent<SpriteRenderer>().color = normalColor;
		lootCrate.GetComponent<ResourcePoint>().resources.Reset();
		// Each amount is scaled by lootCrateDiminish and rounded to the nearest integer; e.g. at
		// 0.7, 10 food becomes 7 and 4 meds becomes 2.8, which rounds to 3.
		lootCrate.GetComponent<ResourcePoint>().resources.Food = Mathf.RoundToInt(resources.Food * lootCrateDiminish);
		lootCrate.GetComponent<ResourcePoint>().resources.Meds = Mathf.RoundToInt(resources.Meds * lootCrateDiminish);
        lootCrate.GetComponent<ResourcePoint>().destroyOnEmpty = true;
	}
}

/*
 * Drives one player character in a split-screen day and night survival game. It reads an InControl
 * device, moves the character, and tracks hunger, infection, movement defects, carried resources,
 * spray-paint markers and final-vote choices. Start must run first: it finds the HUD images by
 * child path, resets state, builds the resource HUDs and the marker pool, and registers
 * notification observers, which ignore messages addressed to another player's instance ID. Each
 * frame Update runs timers and, only in a day state, hunger, defects and input, while FixedUpdate
 * moves the character and LateUpdate aims the safehouse arrow. Passing out from hunger blocks
 * movement and input until food brings hunger back up to passOutHungerRecoverAmount.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using InControl;

public class PlayerController : MovingObject
{
	/// <summary>
	/// Set of player numbers this player has chosen in the final vote. ToggleVote adds a number
	/// that is absent and removes one that is present, so toggling alone never stores a number
	/// twice.
	/// </summary>
	[System.Serializable]
	public class FinalVoteData
	{
		public List<int> votedFor;

		public FinalVoteData()
		{
			votedFor = new List<int>();
		}

		public void ToggleVote(int playerNumber)
		{
			if (HasVotedFor(playerNumber))
			{
				votedFor.Remove(playerNumber);
			}
			else
			{
				votedFor.Add(playerNumber);
			}
		}

		public bool HasVotedFor(int playerNumber)
		{
			return votedFor.Contains(playerNumber);
		}
	}

	/// <summary>
	/// The member order matters: UpdateDefects casts Random.Range(1, 5), which yields 1 to 4, to
	/// this type, so a random pick is always one of the four members after None and never None
	/// itself.
	/// </summary>
	public enum DefectType
	{
		None,
		RemoveMovement,
		InvertControls,
		SkewedMovement,
		DropInSpeed
	}
	
	[Header("Player State")]

	public int playerNumber;
	public Color playerColor = Color.white;
	public GameObject resourceHudPrefab; 
	private GameObject resourceHud;
	private GameObject camResourceHud;
	public bool inSafeHouse;
	public bool isExiled;

	public CameraFollow dayCamera;

	[Header("Day UI")]

	public Canvas cameraCanvas;
	public Image deceasedPanel;
	public Image incapacitatedPanel;
	public Image hudPanel;
	public Image controlsPanel;
	public GameObject safehouseArrow;

	public Sprite normalBorder;
	public Sprite lowHungerBorder;
	private Image splitScreenBorder;

	[Header("Final Vote UI")]
	public Image finalVoteP1;
	public Image finalVoteP2;
	public Image finalVoteP3;
	public Image finalVoteP4;
	public Color finalVoteP1OnColor;
	public Color finalVoteP2OnColor;
	public Color finalVoteP3OnColor;
	public Color finalVoteP4OnColor;
	public Color finalVoteP1OffColor;
	public Color finalVoteP2OffColor;
	public Color finalVoteP3OffColor;
	public Color finalVoteP4OffColor;
	/// <summary>
	/// Created fresh in Start, so votes made before Start would be lost, and ShowFinalVoteStatus
	/// and UpdateFinalVoteDisplay read it for the four icons.
	/// </summary>
	private FinalVoteData finalVoteData;

	// Hunger
	[Header("Hunger")]
	
	[Range(0.0f, 1.0f)] public float hunger;			// How full the player's belly is
	/// <summary>
	/// Used as a HUD overlay bar; during team-lead delegation Update fills it with the hunger the
	/// player would reach by eating all carried food.
	/// </summary>
	[Range(0.0f, 1.0f)] public float hungerRecent;		// Shows how hungry they got this past day
	[Range(0.0f, 1.0f)] public float dailyHungerIncrease;
	[Range(0.0f, 1.0f)] public float foodHungerRatio;
	/// <summary>
	/// Amount taken from hunger on each hungerInterval tick; with 0.01 every 1 second a full bar of
	/// 1.0 empties in 100 seconds of day time.
	/// </summary>
	[Range(0.0f, 1.0f)] public float hungerPenalty = 0.01f;
	/// <summary>
	/// Hunger level a passed-out player must reach through food before ConsumeFood revives them.
	/// </summary>
	[Range(0.0f, 1.0f)] public float passOutHungerRecoverAmount = 0.4f;
	public float passOutGiveFoodRadius;
	public bool incapacitatedFromHunger;				// Whether they fell asleep because they were starving

	private Image hungerBar;
	private Image hungerRecentBar;
	private Image rationHungerBar;
	private Image rationHungerRecentBar;

	private Image passedOutIndicator;
	private Image passedOutFilledIndicator;

	/// <summary>
	/// Counts down in UpdateHunger; it only keeps decreasing while passed out, and ResetHunger sets
	/// it back to a full interval.
	/// </summary>
	[HideInInspector] public float hungerTimer;		// Track how long until we should reduce hunger level
	[HideInInspector] public float hungerInterval = 1f;
	public float hungerWarningValue;
	/// <summary>
	/// Latch so the low-hunger border and speech bubble fire once per drop below
	/// hungerWarningValue, not on every tick.
	/// </summary>
	private bool hungerWarningDone;
	public string hungerWarningText;

	// Spray painting
	[Header("Spray Paint")]
	
	public float sprayPaintCooldown = 5f;    // How long the player has to wait to spray paint again
	/// <summary>
	/// Seconds left before the next spray; Update clamps it between 0 and sprayPaintCooldown.
	/// </summary>
	private float sprayPaintCooldownTimer;
	/// <summary>
	/// Next slot in the marker pool to place; wraps to 0 at totalSprayPaint, so the oldest marker
	/// is reused.
	/// </summary>
	public int sprayPaintIndex; 
	public int totalSprayPaint = 5;
	public GameObject sprayPaintMarkerPrefab;
	public GameObject[] sprayPaintMarkers;
	public GameObject sprayPaintParticlePrefab;
	
	// HUD Controls
	public Image[] sprayPaintUIMarkers;
	public Image sprayPaintCooldownBar;

	// Pass Out
	[Header("Pass Out")]

	public GameObject passOutCompass;
	
	// Infection

  	[Header("Infection")]
	
	[Range(0,3)] public int infection;		/// Tracks what stage of the infection cycle we're in right now
	[Range(1,20)] public int foodToReduceInfection;		// How much food to reduce infection by
	[Range(1,20)] public int medsToReduceInfection;		// How many meds to reduce infection by
	[Range(0.0f, 1.0f)] public float medsCureChance;

	public DefectType currentDefect;						/// Which defect the player is having
	/// <summary>
	/// Counts down while a defect is active and keeps running negative afterwards; the gap since
	/// the last defect is read as its absolute value.
	/// </summary>
	private float defectTimer;					/// Track how long til the next defect
	public float defectDuration = 0.5f;			/// How long they will be defected for (will grow as infection is worse)
	public float timeBetweenDefects;			/// How long between defects.. reduced as infection gets worse	

	public int suspicionCount;					// The higher this number is, the more the player stands out from the crowd, and is satisfaction has also decreased

	[Header("Damage")]
	public Color normalColor = Color.white;
	public Color damagedColor = Color.white;
	public Color consumeMedsColor = Color.black;
	public Color consumeFoodColor = Color.magenta;

	public ParticleSystem hurtParticleSystem;
	public float hurtShakeDuration = 1f;

	// Stairs
	[Header("Stairs")]
	public float stairsReenterDelay = 0.5f;
	/// <summary>
	/// While positive, stairs notifications are ignored, so a player just moved by stairs is not
	/// moved again at once.
	/// </summary>
	private float stairsReenterTimer;

	// Inventory
	[Header("Inventory")]

	public CollectibleResources resources;
	public ItemType concealedItem = ItemType.None;
	/// <summary>
	/// CollectItem takes the first type in this array that the container holds, so with this
	/// default meds are picked up before food.
	/// </summary>
	public ItemType[] itemCollectOrder = { ItemType.Meds, ItemType.Food };    // Which order to collect items if there's multiple types on a resource

	// Tutorial
	[Header("Tutorials")]

	public string scavengingSpeechText = "Press <color=#008000ff>(A)</color> to take the resources from this container";
	private bool scavengingTutorialDone;

	public string consumeTutorialSpeechText = "Press <color=#808000ff>(Y)</color> to consume food to replenish your hunger bar" +
		"\nPress <color=#0000ffff>(X)</color> to consume meds for a chance to cure infection";

	private bool consumeTutorialDone;

	public string feedPassedOutTutorialText = "Press <color=#008000ff>(Y)</color> to feed a nearby passed out person";
	private bool feedPassedOutTutorialDone;

	public string hurtTutorialText = "Ouch! That might have been infectious, I should avoid them in the future.";

	private bool hurtTutorialDone;
  
  	// Audio
	[Header("Audio")]

	public float soundPlaybackLimit = 1.5f;
	/// <summary>
	/// While positive, RollForInfection skips the hurt clip, limiting it to one play per
	/// soundPlaybackLimit seconds.
	/// </summary>
	private float soundPlaybackTimer;

	/// <summary>
	/// Ordered by entry time: the latest pickup radius entered sits at index 0 and is what
	/// GetNearestResourceContainer returns, with no distance check.
	/// </summary>
	[HideInInspector]
	public List<ResourcePoint> nearbyPickups;

	[HideInInspector]
	public List<GameObject> nearbyEnemies;

	private InputDevice inputDevice;
	private PlayerSpeechBehaviour speechBehaviour;
	private Renderer meshRenderer;
	private PlayerVoteBehaviour playerVoteBehaviour;
	
	// Use this for initialization
    void Awake () 
	{
		resources = new CollectibleResources();
		nearbyPickups = new List<ResourcePoint>();
		nearbyEnemies = new List<GameObject>();
		meshRenderer = GetComponent<MeshRenderer>();
	}

	/// <summary>
	/// Setup order matters here: the HUD images found by child path are used by Update every frame,
	/// and base.Start runs last, after all fields are ready.
	/// </summary>
	protected override void Start () 
	{
		// Player numbers are 1-based, so player 1 uses device index 0; when fewer devices are
		// connected the device stays null and input and movement do nothing.
		if (InputManager.Devices.Count >= playerNumber)
			inputDevice = InputManager.Devices[playerNumber - 1];

		// Setup child components
		hungerBar = hudPanel.transform.FindChild("HungerBG/HungerBar").GetComponent<Image>();
		hungerRecentBar = hudPanel.transform.FindChild("HungerBG/HungerRecent").GetComponent<Image>();
		rationHungerBar = transform.FindChild("PlayerCanvas/HungerBG/HungerBar").GetComponent<Image>();
		rationHungerRecentBar = transform.FindChild("PlayerCanvas/HungerBG/HungerRecent").GetComponent<Image>();
		passedOutIndicator = transform.FindChild("PlayerCanvas/PassedOut").GetComponent<Image>();
		passedOutFilledIndicator = transform.FindChild("PlayerCanvas/PassedOut/PassedOutFilled").GetComponent<Image>();

		// Setup defaults
		controlsPanel.gameObject.SetActive(false);
		hungerRecentBar.gameObject.SetActive(false);
		rationHungerBar.gameObject.SetActive(false);
		rationHungerRecentBar.gameObject.SetActive(false);

		// Border
		splitScreenBorder = cameraCanvas.transform.FindChild("Border").GetComponent<Image>();
		// UpdateHunger swaps this sprite to lowHungerBorder when hunger is low and back to
		// normalBorder after it recovers.
		splitScreenBorder.sprite = normalBorder;

		// Spray paint UI
		sprayPaintCooldownBar = hudPanel.transform.FindChild("SprayPaintMarkers/CooldownBar").GetComponent<Image>();
		// Half-transparent copy of the player color so the cooldown fill is drawn over the marker
		// icons.
		sprayPaintCooldownBar.color = new Color(playerColor.r, playerColor.g, playerColor.b, 0.5f);
		sprayPaintCooldownBar.fillAmount = 0f;
		
		// The HUD always has five marker icon slots, found as Marker1 to Marker5 under
		// SprayPaintMarkers; they start hidden and appear as markers are placed.
		const int max = 5;
		sprayPaintUIMarkers = new Image[max];
		for (int i = 0; i < max; i++)
		{
			sprayPaintUIMarkers[i] = hudPanel.transform.FindChild("SprayPaintMarkers/Marker" + (i + 1)).GetComponent<Image>();
			sprayPaintUIMarkers[i].color = playerColor;
			sprayPaintUIMarkers[i].gameObject.SetActive(false);
		}

		// speech
		speechBehaviour = GetComponent<PlayerSpeechBehaviour>();

		// Restart on start
		infection = 0;
		hunger = 0.0f;
		hungerRecent = 0.0f;
		suspicionCount = 0;
		resources.Reset();
		concealedItem = ItemType.None;
		currentDefect = DefectType.None;
		inSafeHouse = false;
		isExiled = false;
		nearbyPickups.Clear();
		nearbyEnemies.Clear();

		ShowFinalVoteStatus(false);

		// Create specific hud
		if (resourceHud == null)
		{
			resourceHud = Instantiate(resourceHudPrefab) as GameObject;
			resourceHud.GetComponent<PlayerResourceHud>().AttachTo(this, transform.FindChild("PlayerCanvas"), 0f, 110f);
			ResourceHudVisible(false);

			camResourceHud = Instantiate(resourceHudPrefab) as GameObject;
			camResourceHud.GetComponent<PlayerResourceHud>().AttachTo(this, hudPanel.transform, 0f, 20f);
		}
		
		// Pool of totalSprayPaint marker objects, created hidden and tinted in the player color;
		// SprayPaintMarker moves and shows them in turn.
		sprayPaintMarkers = new GameObject[totalSprayPaint];
		if (sprayPaintMarkerPrefab == null)
		{
			Debug.Log("No spray paint marker prefab assigned");
		}
		else
		{
			for(int i = 0; i < totalSprayPaint; i++)
			{
				sprayPaintMarkers[i] = (GameObject)Instantiate(sprayPaintMarkerPrefab);
				sprayPaintMarkers[i].GetComponent<SpriteRenderer>().color = playerColor;
				sprayPaintMarkers[i].SetActive (false);
			}
		}
		
		finalVoteData = new FinalVoteData();

		// Notifications
		NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterPickupRadius");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnExitPickupRadius");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterEnemyRadius");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnExitEnemyRadius");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterHazardRadius");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterStairs");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnAttackPlayer");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterSafehouse");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnExitSafehouse");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnGameStateChanged");

		base.Start();
    }

	public void ShowFinalVoteStatus(bool show)
	{
		finalVoteP1.gameObject.SetActive(show);
		finalVoteP2.gameObject.SetActive(show);
		finalVoteP3.gameObject.SetActive(show);
		finalVoteP4.gameObject.SetActive(show);
	}

	/// <summary>
	/// Both bars start at the current hunger; Update later stretches the yellow bar during
	/// team-lead delegation to show hunger after eating carried food.
	/// </summary>
	public void ShowRationHungerBar(bool show)
	{
		rationHungerBar.transform.parent.gameObject.SetActive(show);
		rationHungerBar.gameObject.SetActive(show);
		rationHungerBar.color = new Color(1f, 99f / 255f, 99f / 255f);
		rationHungerBar.fillAmount = hunger;
		
		rationHungerRecentBar.gameObject.SetActive(show);
		rationHungerRecentBar.color = Color.yellow;
		rationHungerRecentBar.fillAmount = hunger;
	}

	/// <summary>
	/// Reuses the ration hunger bar as a magenta suspicion bar and moves its background to anchored
	/// position (0, 40). Fill is suspicionCount / maxSuspicion, for example 3 / 6 gives 0.5; a
	/// maxSuspicion of zero or less gives 0, which avoids a division by zero, and with show false
	/// the fill is left as it was.
	/// </summary>
	public void ShowSuspicionBar(bool show, int maxSuspicion)
	{
		rationHungerBar.transform.parent.gameObject.SetActive(show);
		rationHungerBar.gameObject.SetActive(show);
		transform.FindChild("PlayerCanvas").FindChild("HungerBG").GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(0f,40f);
		rationHungerBar.color = Color.magenta;
		
		if (show == true)
		{
			// Update the suspicion bar
			if (maxSuspicion > 0)
			{
				rationHungerBar.fillAmount = (float)suspicionCount / (float)maxSuspicion;
			}
			else
			{
				rationHungerBar.fillAmount = 0f;
			}
		}
	}
	public void ResourceHudVisible(bool visible)
	{
		resourceHud.SetActive(visible);
	}

	/// <summary>
	/// Player number picks a material from GameManager, 1-based; a magenta Standard material is
	/// used when there are too few. normalColor is taken from it so Flasher can restore the color.
	/// </summary>
	void SetupPlayerAppearance()
	{
		Material mat;

		if (Singleton<GameManager>.Instance.playerMaterials.Length >= playerNumber)
			mat = Singleton<GameManager>.Instance.playerMaterials[playerNumber - 1];
		else
			mat = new Material(Shader.Find("Standard")) { color = Color.magenta };

		meshRenderer.material = mat;
		normalColor = mat.color;
	}

	void LateUpdate()
	{
		UpdateSafehouseArrow();
	}

	/// <summary>
	/// Movement runs at the physics rate, while the button presses in PerformInputAction are read
	/// in Update, where WasPressed holds for a single frame.
	/// </summary>
	void FixedUpdate()
	{
		// Allow some behaviour decision depending on game state
		if (CanMove() && !incapacitatedFromHunger)
		{
			PerformMovement();
		}
	}

	void Update()
	{
		// Both timers are allowed to go negative; their users only check for a value of zero or
		// less.
		stairsReenterTimer -= Time.deltaTime;
		soundPlaybackTimer -= Time.deltaTime;

		// Update spray paint cooldown
		sprayPaintCooldownTimer = Mathf.Clamp(sprayPaintCooldownTimer - Time.deltaTime, 0.0f, sprayPaintCooldown);

		if (sprayPaintCooldownTimer > 0f)
		{
			sprayPaintCooldownBar.fillAmount = 1f - (sprayPaintCooldownTimer / sprayPaintCooldown);
		}
		else
		{
			sprayPaintCooldownBar.fillAmount  = 0f;
		}

		// Allow some behaviour decision depending on game state
		if (CanMove())
		{
			UpdateHunger();
			
			if (!incapacitatedFromHunger)
			{
				UpdateDefects();
				PerformInputAction();
			}
			
			UpdatePassedOutCompass();
		}
		
		// Select State / Day State
		if (Singleton<GameManager>.Instance.IsInState(typeof(GameStateTeamLeadDelegation)))
		{
			// Projected hunger from eating all carried food, kept between current hunger and 1:
			// hunger 0.3 with 2 food at a ratio of 0.25 shows 0.8, and 4 food shows 1.0.
			rationHungerRecentBar.fillAmount = Mathf.Clamp(hunger + (resources.Food * foodHungerRatio), hunger, 1.0f);
		}
		
		hungerBar.fillAmount = hunger;
    }

	void UpdatePassedOutCompass()
	{
		// Aims the compass at the passed-out player chosen by PlayerManager and tints it in that
		// player's color; when nobody is passed out the compass is hidden.
		PlayerController player = Singleton<PlayerManager>.Instance.GetNearestPassedOutPlayer(this);
		
		// Compass
		if (player == null)
		{
			passOutCompass.gameObject.SetActive(false);
		}
		else
		{
			passOutCompass.GetComponent<SpriteRenderer>().color = player.playerColor;
			Vector3 vectorToTarget = player.transform.position - transform.position;
			// Atan2 measures from +X, and subtracting 90 degrees makes a target straight up (+Y)
			// give a rotation of 0, matching a sprite that points up.
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
			passOutCompass.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
			passOutCompass.gameObject.SetActive(true);
			
			// The feed tutorial bubble is shown only once, the first time this player comes within
			// 2.5 units of a passed-out player.
			if (!feedPassedOutTutorialDone && Vector2.Distance(player.transform.position, transform.position) <= 2.5f)
			{
				speechBehaviour.ShowSpeechBubble(feedPassedOutTutorialText, 1.5f, 1f, 3f);
				feedPassedOutTutorialDone = true;
			}
		}
	}

	void PerformInputAction()
	{
		if (inputDevice == null)
		{
			return;
		}
		
		// Process player input while they're alive
		if (inputDevice.Action1.WasPressed)			// Search containers
		{
			CollectItem();
		}
		if (inputDevice.Action2.WasPressed)			// Paint marker
		{
			SprayPaintMarker();
		}
		if (inputDevice.Action3.WasPressed)			// Consume Meds
		{
			ConsumeItem(ItemType.Meds);
		}
		// Because of the && order, GaveFoodToPassedOut only runs on a Y press; if it hands food to
		// a passed-out player, this player does not also eat.
		if (inputDevice.Action4.WasPressed && !GaveFoodToPassedOut()) // Consume Food or pass to recovering player
		{
			ConsumeItem(ItemType.Food);
		}
		// Holding Start shows the controls panel and releasing it hides the panel again.
		if (inputDevice.GetControl(InputControlType.Start).WasPressed)
		{
			controlsPanel.gameObject.SetActive(true);
		}
		else if (inputDevice.GetControl(InputControlType.Start).WasReleased)
		{
			controlsPanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Places the next pooled marker at the player's position and shows its HUD icon, then restarts
	/// the cooldown. Nothing happens without a prefab or while the cooldown runs. With
	/// totalSprayPaint 5, the sixth spray moves marker 0.
	/// </summary>
	void SprayPaintMarker() 
	{
		if (sprayPaintMarkerPrefab == null)
		{
			return;
		}
		if (sprayPaintCooldownTimer > 0f)
		{
			return;
		}
			
		AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerSprayPaintClip, 0.3f);
			
		sprayPaintMarkers[sprayPaintIndex].transform.position = transform.position;
		sprayPaintMarkers[sprayPaintIndex].SetActive(true);
		sprayPaintUIMarkers[sprayPaintIndex].gameObject.SetActive(true);
			
		// Increment the index
		sprayPaintIndex++;
		if(sprayPaintIndex >= totalSprayPaint)
			sprayPaintIndex = 0;
			
		// Add spray paint particle and parent it
		if (sprayPaintParticlePrefab != null)
		{
			GameObject paintParticle = (GameObject)Instantiate(sprayPaintParticlePrefab);
			paintParticle.transform.SetParent(transform);
		}
			
		// Reset cooldown
		sprayPaintCooldownTimer = sprayPaintCooldown;
	}

	/// <summary>
	/// The arrow shows only during the evening retreat, for a conscious, non-exiled player who is
	/// outside the safehouse, and it points at GameManager's safehouseTransform.
	/// </summary>
	void UpdateSafehouseArrow()
	{
		if (!Singleton<GameManager>.Instance.IsInState(typeof(GameStateDayRetreat))
		    || inSafeHouse || incapacitatedFromHunger || IsExiled())
		{
			safehouseArrow.gameObject.SetActive(false);
			return;
		}
		
		safehouseArrow.gameObject.SetActive(true);
		Vector3 vectorToTarget = Singleton<GameManager>.Instance.safehouseTransform.position - transform.position;
		float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
		safehouseArrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}

void UpdateHunger () 
	{
		// Decrease hunger every interval
		hungerTimer -= Time.deltaTime;
		
		if (!incapacitatedFromHunger && hungerTimer <= 0)
		{
				// Adding the interval instead of setting it keeps any overshoot, so ticks do not
				// drift over a long day.
				hungerTimer += hungerInterval;
			
			// Decrease hunger level
			hunger -= hungerPenalty;

			// Account for passed out
			hunger = Mathf.Clamp01(hunger);

			// Fell asleep because you were hungry
			if (hunger <= 0.0f)
			{
				// Passing out happens only once hunger has been clamped to exactly 0; it starts
				// the animation and sound and shows an empty recovery indicator plus the
				// incapacitated panel.
				incapacitatedFromHunger = true;
				animator.SetBool("PassOut", incapacitatedFromHunger);
				AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerPassOutClip, 0.3f);
				passedOutIndicator.gameObject.SetActive(true);
				passedOutFilledIndicator.fillAmount = 0f;

				// Make sure to reset the rotation on pass out icon.
				passedOutIndicator.transform.eulerAngles = Vector3.zero;
				ShowDayUI(true);
			}
			else if (hunger <= hungerWarningValue && !hungerWarningDone)
			{
				// First drop to or below hungerWarningValue: the border turns to the pulsing
				// low-hunger sprite and the warning bubble plays once.
				splitScreenBorder.sprite = lowHungerBorder;
				splitScreenBorder.GetComponent<PulseImageColor>().Pulse(true);
				hungerWarningDone = true;

				speechBehaviour.ShowSpeechBubble(hungerWarningText, 1.5f, 1f, 3f);
			}
			else if (hunger > hungerWarningValue && hungerWarningDone)
			{
				// After hunger climbs back above the warning value this tick only clears the
				// latch; the normal border comes back on the next tick that is still above it.
				hungerWarningDone = false;
			}
			else if (hunger > hungerWarningValue)
			{
				splitScreenBorder.sprite = normalBorder;
				splitScreenBorder.GetComponent<PulseImageColor>().Pulse(false);				
			}
		}
	}

	/// <summary>
	/// Coroutine that blinks the sprite between flashColor and normalColor five times at 0.1 second
	/// steps, for about one second in total.
	/// </summary>
	IEnumerator Flasher(Color flashColor)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		
		for (int i = 0; i < 5; ++i)
		{
			spriteRenderer.color = flashColor;
			yield return new WaitForSeconds (.1f);
			spriteRenderer.color = normalColor;
			yield return new WaitForSeconds (.1f);
		} // End of for
	} // End of IEmumerator

	/// <summary>
	/// Runs on every game state change: the camera UI and compass follow day or night, and at night
	/// the passed-out indicator is hidden and the walk animation is stopped.
	/// </summary>
	void OnGameStateChanged(NotificationCenter.Notification e)
	{
		bool isDayTime = Singleton<GameManager>.Instance.IsInDayState();
		ShowDayUI(isDayTime);
		UpdatePassedOutCompass();

		if (!isDayTime && passedOutIndicator != null)
		{
			passedOutIndicator.gameObject.SetActive(false);
		}

		if (!isDayTime && animator != null)
		{
			animator.SetFloat("Speed", 0f);
		}
		
		// The controls hint appears only on day 1, when the adventure state begins.
		if (Singleton<GameManager>.Instance.currentDay == 1 && Singleton<GameManager>.Instance.IsInState(typeof(GameStateDayAdventure)))
		{
			speechBehaviour.ShowSpeechBubble("Hold START to view the controls", 1.5f, 1f, 10f);
		}
		if (Singleton<GameManager>.Instance.IsInState(typeof(GameStateDayRetreat)))
		{
			speechBehaviour.ShowSpeechBubble("It's getting dark, I should go back to the safe house", 2f, 1f, 5f);
		}
		// The overhead resource HUD is shown for the vote and hidden again at the next-day
		// notification; other states leave it as it is.
		if (Singleton<GameManager>.Instance.IsInState(typeof(GameStateVote)))
		{
			ResourceHudVisible(true);
		}
		else if (Singleton<GameManager>.Instance.IsInState(typeof(GameStateNextDayNotification)))
		{
			ResourceHudVisible(false);
		}
	}

	/// <summary>
	/// Exile takes precedence over passing out, then the normal HUD is shown; show only switches
	/// the whole camera canvas on or off.
	/// </summary>
	void ShowDayUI(bool show)
	{
		if (IsExiled())
		{
			deceasedPanel.gameObject.SetActive(true);
			incapacitatedPanel.gameObject.SetActive(false);
			hudPanel.gameObject.SetActive(false);
		}
		else if (incapacitatedFromHunger)
		{
			deceasedPanel.gameObject.SetActive(false);
			incapacitatedPanel.gameObject.SetActive(true);
			hudPanel.gameObject.SetActive(false);
		}
			else
			{
				deceasedPanel.gameObject.SetActive(false);
				incapacitatedPanel.gameObject.SetActive(false);
				hudPanel.gameObject.SetActive(true);
			}
		
			cameraCanvas.gameObject.SetActive(show);
	}

	void OnEnterSafehouse(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}

		inSafeHouse = true;
	}

	void OnExitSafehouse(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}
		
		inSafeHouse = false;
	}

	void OnAttackPlayer(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}
		
		// The value is unboxed straight to float, so the sender must store a boxed float; any
		// other numeric type would throw an InvalidCastException.
		float infectionChance = (float)e.data["InfectionChance"];
		
		RollForInfection(infectionChance);
	}

	void OnEnterPickupRadius(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}

		if (!scavengingTutorialDone)
		{
			scavengingTutorialDone = true;
			speechBehaviour.ShowSpeechBubble(scavengingSpeechText, 1.5f, 1f, 3f);
		}

		// The sender is inserted at the front and only if not already listed, so re-entering the
		// same radius does not duplicate it.
		if (!nearbyPickups.Contains(e.sender as ResourcePoint))
			nearbyPickups.Insert(0, e.sender as ResourcePoint);
	}
	
	void OnExitPickupRadius(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}
		if (nearbyPickups.Contains(e.sender as ResourcePoint))
			nearbyPickups.Remove(e.sender as ResourcePoint);
	}

	void OnEnterHazardRadius(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}
		
		// Every hazard entry goes through RollForInfection; the hurt tutorial only appears for a
		// hazard with a nonzero chance, and only once.
		RollForInfection((e.sender as Hazard).infectionChance);

		// Show tutorial about being infectious
		if ((e.sender as Hazard).infectionChance > 0f && !hurtTutorialDone)
		{
			speechBehaviour.ShowSpeechBubble(hurtTutorialText, 1.75f, 1f, 3f);
			hurtTutorialDone = true;
		}
	}

	/// <summary>
	/// Any nonzero chance plays the hurt effects (throttled sound, particles, camera shake) even
	/// when no infection follows. Only an uninfected player can be infected, and then always at
	/// level 1; for example, a chance of 0.25 succeeds when Random.value is 0.25 or less.
	/// </summary>
	void RollForInfection(float infectionChance)
	{
		// Don't roll if this hits us, will make code easier
		if (infectionChance == 0f)
		{
			return;
		}
		
		// Check for Hurt Sound Playback
		if (soundPlaybackTimer <= 0f)
		{
			AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerHurtClip, 0.2f);
			soundPlaybackTimer = soundPlaybackLimit;
		}

		// Particle
		if (hurtParticleSystem != null)
		{
			hurtParticleSystem.gameObject.SetActive(true);	
		}

		dayCamera.Shake(hurtShakeDuration);

		if (infection > 0)
		{
			return;
		}

		bool hasBecomeInfected = infection == 0 && Random.value <= infectionChance;

		if (hasBecomeInfected)
		{
			infection = 1;
			Debug.Log(name + " has been INFECTED");
		}
	}

	void OnEnterStairs(NotificationCenter.Notification e)
	{
		// Check if it's this instance that's ebing notified
		if (!e.data.ContainsKey("Player") || (int)e.data["Player"] != gameObject.GetInstanceID())
		{
			return;
		}
		
		if (stairsReenterTimer > 0)
		{
			return;
		}
		
		Stairs stairs = e.sender as Stairs;
		// Taking the stairs can also infect, using the chance configured on that Stairs object.
		RollForInfection(stairs.infectionChance);
		
		// PlayerManager moves the player, and the delay that follows blocks any stairs
		// notification for stairsReenterDelay seconds.
		Singleton<PlayerManager>.Instance.SetPlayerPosition(playerNumber, stairs.destination);
		stairsReenterTimer = stairsReenterDelay; // Add a delay before re entering
	}
	
	/// <summary>
	/// Cycles random defects for infected players: a defect lasts defectDuration × infection
	/// seconds, then the timer keeps running negative until its absolute value reaches
	/// timeBetweenDefects. For example, duration 0.5 at infection 2 gives a 1 second defect, and
	/// with a gap of 3 the next one starts 3 seconds after that.
	/// </summary>
	void UpdateDefects()
	{	
		// Deal with tracking and setting defects
		if (infection == 0)
		{
			// A cured player loses any active defect at once.
			if (currentDefect != DefectType.None)
			{
				currentDefect = DefectType.None;
			}
			return;
		}
		
		defectTimer -= Time.deltaTime;
		if (currentDefect != DefectType.None && defectTimer <= 0f)
		{
			currentDefect = DefectType.None;		// Reset defect status when timer expires
		}
		else if (currentDefect == DefectType.None && Mathf.Abs(defectTimer) >= timeBetweenDefects)
		{
			currentDefect = (DefectType)Random.Range(1, 5);											// Randomly select a defect	
			defectTimer = defectDuration * infection;													// The worse the infection, the longer the defects - pretty irrelevant for coughs
			
			AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerDefectCoughClip);
		}
   	}

	void PerformMovement()
	{
		if (inputDevice == null)
		{
			return;
		}
		
		float xMove = inputDevice.LeftStickX.Value;
		float yMove = inputDevice.LeftStickY.Value;
		float speed = moveTime;

		// Defects change the stick input before it is scaled; with no defect the input passes
		// through unchanged.
		switch (currentDefect)
		{
			case DefectType.DropInSpeed:
				// Halving speed makes the scale factor speed / moveTime equal 0.5 below, so the
				// player moves at half rate.
				speed /= 2f;
				break;
			case DefectType.InvertControls:
				xMove *= -1f;
				yMove *= -1f;
				break;
			case DefectType.RemoveMovement:
				xMove = 0f;
				yMove = 0f;
				break;
			case DefectType.SkewedMovement:

				// Skew adds 0.25 to the weaker axis: a push of (1, 0) becomes (1, 0.25), so the
				// player drifts off the intended line.
				if (Mathf.Abs(xMove) > Mathf.Abs(yMove))
				{
					yMove += 0.25f;
				}
				else
				{
					xMove += 0.25f;
				}
					
				break;
		}
		
		// The factor speed / moveTime is 1 for every case except DropInSpeed.
		Vector2 movement = new Vector2(xMove, yMove) * (speed / moveTime);

		// Rotation
		if (movement != Vector2.zero)
		{
			float angle = Mathf.Atan2(movement.y, movement.x) * Mathf.Rad2Deg - 90;
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
		
		AttemptMove (movement.x, movement.y);
		animator.SetFloat ("Speed", movement.sqrMagnitude > 0.0f ? 1 : 0);
	}

	protected override void AttemptMove (float xDir, float yDir)
	{
		base.AttemptMove(xDir, yDir);
		RaycastHit2D hit;
		
		if (Move(xDir, yDir, out hit))
		{
		}
	}

	// This can be used to play sounds, or trigger action animations. If we all get caught it would be cool to trigger the death of the player as well
	protected override void OnCantMove()
	{

	}

	/// ////////////////////////////////////////////
	///	Interactions
	/// ////////////////////////////////////////////

	bool CanMove()
	{
		// Movement, hunger, defects and input are all allowed only in GameManager's day states.
		return Singleton<GameManager>.Instance.IsInDayState();
	}

	CollectibleResources GetNearestResourceContainer()
	{
		// Grab nearest container if there's one
		return nearbyPickups.Count > 0 ? nearbyPickups[0].resources : null;
	}

	/// <summary>
	/// A nearby container holding the item is used first and the item is eaten directly from it
	/// without entering the inventory; otherwise the player's own stock is used, and if neither has
	/// the item nothing happens.
	/// </summary>
	public void ConsumeItem(ItemType itemType)
	{
		// Consume item from nearest resource container or inventory
		CollectibleResources container = GetNearestResourceContainer();
		
		if (container != null && container.HasItemType(itemType))
		{
			if (itemType == ItemType.Food)
			{
				container.RemoveItem(ItemType.Food);
				ConsumeFood();
			}
			else if (itemType == ItemType.Meds)
			{
				container.RemoveItem(ItemType.Meds);
				ConsumeMeds();
			}
		}
		else if (itemType == ItemType.Meds && resources.HasItemType(ItemType.Meds))
		{
			resources.RemoveItem(ItemType.Meds);
			ConsumeMeds();
		}
		else if (itemType == ItemType.Food && resources.HasItemType(ItemType.Food))
		{
			resources.RemoveItem(ItemType.Food);
			ConsumeFood();
		}
	}

	/// <summary>
	/// Needs at least one carried food. The first other player in PlayerManager's list who is
	/// passed out and within passOutGiveFoodRadius receives it: the food moves into their inventory
	/// and they consume food at once. Returns true only when food was handed over.
	/// </summary>
	private bool GaveFoodToPassedOut()
	{
		// Donate food to another player
		if (resources.HasItemType(ItemType.Food))
		{
			// Check for nearby players that have passed out, if there's one
			for (int i = 0; i < Singleton<PlayerManager>.Instance.players.Length; i++)
			{
				PlayerController player = Singleton<PlayerManager>.Instance.players[i];
				
				if (player.playerNumber == playerNumber)
					continue;
				
				if (player.incapacitatedFromHunger == false)
					continue;
				
				// Arms around it's shoulders
				if (Vector2.Distance(player.transform.position, transform.position) <= passOutGiveFoodRadius)
				{
					player.resources.AddItem(ItemType.Food);
					resources.RemoveItem(ItemType.Food);
					player.ConsumeItem(ItemType.Food);	
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Any negative hunger is reset to 0 before the food ratio is added, and the result is capped
	/// at 1.
	/// </summary>
	void ConsumeFood()
	{
		AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerConsumeFoodClip);
		
		Debug.Log(name + " has consumed food");

		StartCoroutine("Flasher", consumeFoodColor);
		
		// Reduce hunger by food amount
		if(hunger < 0.0f)
		{
			hunger = 0.0f;	
		}
		
		hunger += foodHungerRatio;

		// Prevent hunger from running over
		if (hunger > 1.0f)
		{
			hunger = 1.0f;
		}

		// Update the passed out recovery indicator
		if (incapacitatedFromHunger)
		{
			// Recovery progress: with a recover amount of 0.4 and a food ratio of 0.25, one food
			// from 0 shows 0.625, and a second food reaches 0.5 and revives the player.
			passedOutFilledIndicator.fillAmount = hunger / passOutHungerRecoverAmount;
		}
		
		// Revived from passing out
		if (incapacitatedFromHunger && hunger >= passOutHungerRecoverAmount)
		{
			// Reviving restarts the hunger timer and brings back the normal HUD in place of the
			// incapacitated panel.
			ResetHunger();
			ShowDayUI(true);

			// Remove HUD indicators;
			passedOutIndicator.gameObject.SetActive(false);
		}
	}

	void ConsumeMeds()
	{
		AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerConsumeMedsClip);
		
		StartCoroutine("Flasher", consumeMedsColor);
		Debug.Log(name + " has consumed meds");

		// Meds only matter while infected, and a success clears the infection completely, back to
		// 0.
		if (infection > 0 && Random.value <= medsCureChance)
		{
			infection = 0;
			Debug.Log(name + " has reached infection level " + infection);
		}
	}

	/// <summary>
	/// Takes at most one item per press from the nearest container, choosing the first type in
	/// itemCollectOrder it holds; the consume tutorial bubble plays the first time food or meds is
	/// collected.
	/// </summary>
	void CollectItem()
	{
		CollectibleResources container = GetNearestResourceContainer();

		if (container != null)
		{
			for (int i = 0; i < itemCollectOrder.Length; i++)
			{
				if (container.HasItemType(itemCollectOrder[i]))
				{
					if (!consumeTutorialDone)
					{
						if (itemCollectOrder[i] == ItemType.Food || itemCollectOrder[i] == ItemType.Meds)
						{
							consumeTutorialDone = true;
							speechBehaviour.ShowSpeechBubble(consumeTutorialSpeechText, 1.5f, 1.5f, 3f);
						}						
					}

					container.RemoveItem(itemCollectOrder[i]);
					resources.AddItem(itemCollectOrder[i]);
					
					Debug.Log(name + " has collected a " + itemCollectOrder[i]);
					
					AudioManager.PlayClip(Singleton<AudioManager>.Instance.playerCollectItemClip, 0.15f);
					break;
				}
			}
		}
	}

	public void Exile()
	{
		isExiled = true;
	}

	public bool IsExiled()
	{
		return isExiled;
	}

	/// <summary>
	/// The PlayerVoteBehaviour is looked up once and cached; a player without one can never vote.
	/// </summary>
	public bool CanVote()
	{
		// Exiled Players cannot vote
		if (playerVoteBehaviour == null)
		{
			playerVoteBehaviour = GetComponent<PlayerVoteBehaviour>();
			
			if (playerVoteBehaviour == null)
				return false;
		}
		
		return playerVoteBehaviour.CanVote();
	}

	/// <summary>
	/// The vote is toggled for any number, but only numbers 1 to 4 have an icon to pulse; the
	/// colors are then refreshed for all four.
	/// </summary>
	public void ToggleFinalVoteStatus(int votedFor)
	{
		finalVoteData.ToggleVote(votedFor);
		
		if (votedFor == 1)
		{
			finalVoteP1.GetComponent<PulseScale>().Pulse(0.1f, 1.5f);
		}
		if (votedFor == 2)
		{
			finalVoteP2.GetComponent<PulseScale>().Pulse(0.1f, 1.5f);
		}
		if (votedFor == 3)
		{
			finalVoteP3.GetComponent<PulseScale>().Pulse(0.1f, 1.5f);
		}
		if (votedFor == 4)
		{
			finalVoteP4.GetComponent<PulseScale>().Pulse(0.1f, 1.5f);
		}
		
		UpdateFinalVoteDisplay();
	}

	public bool GetFinalVoteFor(int votedFor)
	{
		return finalVoteData.HasVotedFor(votedFor);
	}

	/// <summary>
	/// Each icon shows its on color when this player has voted for that player number, and its off
	/// color otherwise.
	/// </summary>
	public void UpdateFinalVoteDisplay()
	{
		finalVoteP1.color = finalVoteData.HasVotedFor(1) ? finalVoteP1OnColor : finalVoteP1OffColor;
		finalVoteP2.color = finalVoteData.HasVotedFor(2) ? finalVoteP2OnColor : finalVoteP2OffColor;
		finalVoteP3.color = finalVoteData.HasVotedFor(3) ? finalVoteP3OnColor : finalVoteP3OffColor;
		finalVoteP4.color = finalVoteData.HasVotedFor(4) ? finalVoteP4OnColor : finalVoteP4OffColor;
	}

	/// <summary>
	/// Clears the passed-out state and restarts the hunger timer at a full interval, so the first
	/// hunger tick after recovery is not immediate.
	/// </summary>
	public void ResetHunger()
	{
		incapacitatedFromHunger = false;
		animator.SetBool("PassOut", incapacitatedFromHunger);
		
		hungerTimer = hungerInterval;
	}

	/// <summary>
	/// Moves along the full offset scaled by Time.deltaTime and moveSpeed, so each step is a
	/// fraction of the remaining distance and the motion slows near the target; the walk animation
	/// stops within 0.05 units.
	/// </summary>
	public void MoveTo(Transform destination, float moveSpeed)
	{
		Vector3 toDestination = destination.position - transform.position;
		
		float angle = Mathf.Atan2(toDestination.y, toDestination.x) * Mathf.Rad2Deg - 90;
		transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		
		transform.Translate(toDestination * Time.deltaTime * moveSpeed, Space.World);
		
		animator.SetFloat("Speed", toDestination.sqrMagnitude > (0.05f * 0.05f) ? 1f : 0f);
	}
}

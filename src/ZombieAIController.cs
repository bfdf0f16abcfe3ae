/*
 * Runs one zombie's behaviour as a small state machine: a delegate table indexed by ZombieAIState,
 * run once per frame by Update. SetState resets the shared timer, so each state measures time
 * since it was entered. Player triggers fill nearbyPlayers, which the idle, patrol, chase and feed
 * states scan and prune. NotificationCenter messages about corpses, game-state changes and attacks
 * switch the zombie to feeding, night mode, the helicopter route or death. Attacks are not applied
 * here; they are posted as OnAttackPlayer notifications with the target's instance ID and an
 * infection chance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ZombieAIController : MovingObject {
    [Header("State Machine")]
    public ZombieAIState currentState;
    /// <summary>
    /// Filled in Awake for every state except Count; Update skips a slot left null.
    /// </summary>
    private StateDelegate[] zombieAIStateDelegates;
    /// <summary>
    /// Seconds since the last SetState; Chase also resets it at each target re-check.
    /// </summary>
    public float timer;
    /// <summary>
    /// Set from the game state; while true, CheckForChaseTarget drops any target, so chases end at
    /// night.
    /// </summary>
    public bool isNight;

    // Navigation
    [Header("Navigation")]
    public Transform destination;

    // Feed
    [Header("Feeding")]
    public float maxFeedTime = 60.0f;
    public float feedPlayerDetectionChance = 0.5f;
    public float feedPlayerDetectionDistance = 12.0f;
    public Corpse feedCorpse;
    /// <summary>
    /// Corpses that OnEnterCorpseRadius refuses to approach; emptied in Start.
    /// </summary>
    private List<Corpse> blacklistedCorpses;

    // Chase
    [Header("Chase")]
    [Range( 0.0f, 1.0f )]
    public float ignoreInfectedPlayerChance = 0.2f;
    [Range( 1.0f, 10.0f )]
    public float chaseDuration = 5.0f;
    public PlayerController chaseTarget;
    [Range( 1.0f, 20.0f )]
    public float maxChaseDistance = 5.0f;
    /// <summary>
    /// Added on trigger enter, never removed on exit; only the chase and feed scans drop players
    /// found beyond their distance limit.
    /// </summary>
    public List<PlayerController> nearbyPlayers;
    /// <summary>
    /// Players that failed a detection roll while this zombie was feeding; they are skipped until
    /// the periodic clear or a successful detection.
    /// </summary>
    public List<PlayerController> blacklistedPlayers;
    public float blacklistClearTime = 10.0f;
    /// <summary>
    /// Counts down from blacklistClearTime; it starts at zero, so the first Update clears the list
    /// and arms it.
    /// </summary>
    private float blacklistTimer;
    private bool isPaused;

    // Idle
    [Header("Idle")]
    public float maxIdleTime = 1.0f;

    // Lunge Attack
    [Header("Lunge Attack")]
    [Range( 0.01f, 2.0f )]
    public float lungeAttackTime = 0.1f;
    [Range( 0.0f, 1.0f )]
    public float lungeAttackInfectionChance = 0.5f;
    [Range( 1.0f, 5.0f )]
    public float lungeAttackDistance = 1.0f;

    // Swing Attack
    [Header("Swing Attack")]
    [Range( 0.0f, 1.0f )]
    public float swingAttackChance = 0.75f;
    [Range( 0.01f, 5.0f )]
    public float swingAttackTime = 0.5f;
    [Range( 1.0f, 5.0f )]
    public float swingAttackDistance = 1.0f;
    [Range( 0.0f, 1.0f )]
    public float swingAttackInfectionChance = 0.50f;

    // Audio
    [Header( "Audio" )]
    public float soundPlaybackLimit = 1.5f;
    /// <summary>
    /// Counts down every frame; the attack sound plays only at zero or below, so it is heard at
    /// most once per soundPlaybackLimit seconds.
    /// </summary>
    private float soundPlaybackTimer = 0.0f;

    // Components
    private NavAgent navAgent;

    // States //
    public enum ZombieAIState
    {
        Idle,
        Patrol,
        Chase,
        Feed,
        LungeAttack,
        SwingAttack,
        Death,
        /// <summary>
        /// Sizes the delegate array; it is not a real state.
        /// </summary>
        Count
    }

    public bool HasPath() { return navAgent.hasPath; }

    private void Awake()
    {
        navAgent = GetComponent<NavAgent>();
        zombieAIStateDelegates = new StateDelegate[(int)ZombieAIState.Count];
        zombieAIStateDelegates[( int )ZombieAIState.Idle] = UpdateStateIdle;
        zombieAIStateDelegates[( int )ZombieAIState.Patrol] = UpdateStatePatrol;
        zombieAIStateDelegates[( int )ZombieAIState.Feed] = UpdateStateFeed;
        zombieAIStateDelegates[( int )ZombieAIState.Chase] = UpdateStateChase;
        zombieAIStateDelegates[( int )ZombieAIState.LungeAttack] = UpdateStateLungeAttack;
        zombieAIStateDelegates[( int )ZombieAIState.SwingAttack] = UpdateStateSwingAttack;
        zombieAIStateDelegates[( int )ZombieAIState.Death] = UpdateStateDeath;
        blacklistedCorpses = new List<Corpse>();
        nearbyPlayers = new List<PlayerController>();
        blacklistedPlayers = new List<PlayerController>();
    }

    /// <summary>
    /// Runs on every frame the zombie stays in Death, handing it to ZombieManager.
    /// </summary>
    private void UpdateStateDeath()
    {
        ZombieManager.Instance.KillZombie( this );
    }

    /// <summary>
    /// Resets navigation and feeding, starts in Idle and registers for the notifications whose
    /// names match the handler methods below.
    /// </summary>
    protected override void Start()
    {
        destination = null;
        feedCorpse = null;
        blacklistedCorpses.Clear();
        currentState = ZombieAIState.Idle;
        NotificationCenter.DefaultCenter.AddObserver( this, "OnEnterCorpseRadius" );
        NotificationCenter.DefaultCenter.AddObserver( this, "OnExitCorpseRadius" );
        NotificationCenter.DefaultCenter.AddObserver( this, "OnGameStateChanged" );
        NotificationCenter.DefaultCenter.AddObserver( this, "OnAttackEnemy" );
        isPaused = false;
        base.Start();
    }

    protected override void OnCantMove()
    {
    }

    /// <summary>
    /// Day states clear night mode. The helicopter state sends the zombie straight to the
    /// helicopter. Any other state counts as night.
    /// </summary>
    private void OnGameStateChanged(NotificationCenter.Notification e)
    {
        if (GameManager.Instance.IsInDayState())
        {
            isNight = false;
            if (isPaused) { isPaused = false; }
        }
        else if (GameManager.Instance.IsInState( typeof( GameStateMoveToHelicopter ) ))
        {
            isNight = false;
            isPaused = false;
            // Idle will not pick a random waypoint while this state lasts, so after reaching the
            // helicopter the zombie stays there.
            SetDestination( GameManager.Instance.finalDayHelicopterTransform );
            SetState( ZombieAIState.Patrol );
        }
        else
        {
            isNight = true;
            if (!isPaused) { isPaused = true; }
        }
    }

    private void OnAttackEnemy(NotificationCenter.Notification e)
    {
        // Notifications are broadcast to all zombies, so each one acts only when the "Zombie"
        // entry holds its own instance ID. The key check comes first because a missing key yields
        // null, which cannot be unboxed to int.
        if (!e.data.ContainsKey( "Zombie" ) || ( int )e.data["Zombie"] != gameObject.GetInstanceID())
        {
            return;
        }

        SetState( ZombieAIState.Death );
    }
    //  Updates Zombie Sprite based on movement.
    void Update()
    {
        // The timer advances before the state delegate runs, so a state sees the time including
        // this frame.
        timer += Time.deltaTime;
        soundPlaybackTimer -= Time.deltaTime;

        ClearBlacklistedPlayers();

        // state delegation
        if (zombieAIStateDelegates[( int )currentState] != null)
        {
            zombieAIStateDelegates[( int )currentState]();
        }

        // The Speed parameter is written only when movement starts or stops; for example, an agent
        // speed of 2 with Speed at 0 sets it to 1 once.
        if (animator != null)
        {
            bool animatorMoving = animator.GetFloat( "Speed" ) > 0.0f;

            if (navAgent.currentSpeed > 0.0f && animatorMoving == false)
            {
                animator.SetFloat( "Speed", 1.0f );
            }
            else if (navAgent.currentSpeed == 0.0f && animatorMoving == true)
            {
                animator.SetFloat( "Speed", 0.0f );
            }
        }
    }

    private void ClearBlacklistedPlayers()
    {
        blacklistTimer -= Time.deltaTime;

        if (blacklistTimer <= 0.0f)
        {
            blacklistTimer = blacklistClearTime;
            blacklistedPlayers.Clear();
        }
    }

    // Functions //
    public void SetDestination(Transform dest)
    {
        // A null destination is still stored; Patrol treats it as arrived and drops back to Idle.
        destination = dest;

        if (dest == null)
        {
            return;
        }

        navAgent.SetDestination( dest.position );
    }

    // go to a corpse if you see one
    private void OnEnterCorpseRadius(NotificationCenter.Notification e)
    {
        if (!e.data.ContainsKey( "Zombie" ) || ( int )e.data["Zombie"] != gameObject.GetInstanceID())
        {
            return;
        }

        // dont got after a corpse when you see a player
        if (chaseTarget != null)
        {
            return;
        }

        Corpse c = e.sender as Corpse;

        // if i havent seen the corpse and theres room to eat from the corpse
        if (!blacklistedCorpses.Contains( c ) && c.SpaceAvailable())
        {
            c.Subscribe( this );
            feedCorpse = c;
            SetDestination( c.transform );
            SetState( ZombieAIState.Feed );
        }
    }

    // when you arent close to a corpse
    private void OnExitCorpseRadius(NotificationCenter.Notification e)
    {
        if (!e.data.ContainsKey( "Zombie" ) || ( int )e.data["Zombie"] != gameObject.GetInstanceID())
        {
            return;
        }
        Corpse c = e.sender as Corpse;
        // Only the subscription is dropped; the state and feedCorpse are left as they are.
        c.Unsubscribe( this );
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        PlayerController pc = collider.gameObject.GetComponent<PlayerController>();

        // Keeps each player once, however often they re-enter the trigger.
        if (!nearbyPlayers.Contains( pc ))
        {
            nearbyPlayers.Add( pc );
        }
    }

    private float DistanceToChaseTarget()
    {
        if (chaseTarget == null)
        {
            // With no target, MaxValue makes every attack distance check fail.
            return float.MaxValue;
        }
        return Vector2.Distance( chaseTarget.transform.position, transform.position );
    }

    private void UpdateStateSwingAttack()
    {
        // Waits swingAttackTime after entering the state, then checks the distance once and hits
        // or misses.
        if (timer >= swingAttackTime)
        {
            float distance = DistanceToChaseTarget();

            // For example, a target that has stepped to 1.2 away with swingAttackDistance 1.0 is
            // missed, but the zombie still returns to Chase.
            if (distance <= swingAttackDistance)
            {
                NotificationCenter.DefaultCenter.PostNotification( this, "OnAttackPlayer",
                    new System.Collections.Hashtable() {
                        { "Player", chaseTarget.gameObject.GetInstanceID() },
                        { "InfectionChance", swingAttackInfectionChance }
                    } );
            }

            // Going back to Chase resets the timer, so the next target re-check waits a full
            // chaseDuration.
            SetState( ZombieAIState.Chase );
        }
    }

    private void UpdateStateLungeAttack()
    {
        if (timer >= lungeAttackTime)
        {
            float distance = DistanceToChaseTarget();

            // Same pattern as the swing attack, with its own delay, reach and infection chance.
            if (distance <= lungeAttackDistance)
            {
                NotificationCenter.DefaultCenter.PostNotification( this, "OnAttackPlayer",
                    new System.Collections.Hashtable() {
                        { "Player", chaseTarget.gameObject.GetInstanceID() },
                        { "InfectionChance", lungeAttackInfectionChance }
                    } );
            }

            SetState( ZombieAIState.Chase );
        }
    }

    private void UpdateStateFeed()
    {
        // Iterating backwards lets RemoveAt drop a player without skipping the next one.
        for (int i = nearbyPlayers.Count - 1; i >= 0; --i)
        {
            if (blacklistedPlayers.Contains( nearbyPlayers[i] ))
            {
                continue;
            }

            float distance = Vector2.Distance( nearbyPlayers[i].transform.position, transform.position );

            if (distance > feedPlayerDetectionDistance) // Too Far away.
            {
                nearbyPlayers.RemoveAt( i );
                continue;
            }

            // Random.value lies in 0–1, so with a detection chance of 0.5 about half of the rolls
            // detect.
            bool detected = ( Random.value <= feedPlayerDetectionChance );

            if (!detected)
            {
                // A failed roll blacklists the player, so each one is rolled once per clear period
                // instead of every frame.
                blacklistedPlayers.Add( nearbyPlayers[i] );
                continue;
            }

            // On detection, the zombie forgets the blacklist, leaves its corpse and chases the
            // detected player.
            blacklistedPlayers.Clear();
            chaseTarget = nearbyPlayers[i];
            feedCorpse.Unsubscribe( this );
            feedCorpse = null;
            SetState( ZombieAIState.Chase );
            return;
        }
    }

    private bool CheckForChaseTarget()
    {
        // With no nearby players, or at night, the target is cleared.
        if (nearbyPlayers.Count == 0 ||
            isNight)
        {
            chaseTarget = null;
            return false;
        }

        PlayerController newChaseTarget = null;
        float distanceToTarget = float.MaxValue;

        for (int i = nearbyPlayers.Count - 1; i >= 0; --i)
        {
            // Chance to ignore infected player and continue on current path
            if (nearbyPlayers[i].infection > 0 &&
                ( Random.value <= ( ignoreInfectedPlayerChance * nearbyPlayers[i].infection ) ))
            {
                continue;
            }

            float distance = Vector2.Distance( nearbyPlayers[i].transform.position, transform.position );

            // Players beyond maxChaseDistance are dropped from the list and must re-enter the
            // trigger to be seen again.
            if (distance > maxChaseDistance) // Too Far away.
            {
                nearbyPlayers.RemoveAt( i );
                continue;
            }

            // Keeps the nearest player; on equal distance the one found first, at the higher
            // index, wins.
            if (distanceToTarget <= distance) // Already targeting someone closer
            {
                continue;
            }

            distanceToTarget = distance;
            newChaseTarget = nearbyPlayers[i];
        }

        chaseTarget = newChaseTarget;
        return chaseTarget != null;
    }

    private void UpdateStateChase()
    {
        // The target is re-chosen only every chaseDuration seconds; in between, the zombie keeps
        // following the same player.
        if (chaseDuration <= timer)
        {
            CheckForChaseTarget();
            timer = 0.0f;
        }

        if (chaseTarget == null)
        {
            SetState( ZombieAIState.Idle );
            return;
        }

        // The path is re-targeted every frame, so the zombie follows the player as they move.
        SetDestination( chaseTarget.transform );

        // At 1.5 units the zombie commits to an attack state; the attack's own reach decides later
        // whether it hits.
        if (DistanceToChaseTarget() <= 1.5f)
        {
            if (soundPlaybackTimer <= 0.0f)
            {
                AudioManager.PlayClip( AudioManager.Instance.zombieAttackClip, 0.1f );
                soundPlaybackTimer = soundPlaybackLimit;
            }

            // With swingAttackChance 0.75, about three attacks in four are swings and the rest are
            // lunges.
            if (Random.value <= swingAttackChance)
            {
                SetState( ZombieAIState.SwingAttack );
            }
            else
            {
                SetState( ZombieAIState.LungeAttack );
            }

        }
    }

    private void UpdateStatePatrol()
    {
        // With no path, no destination or arrival within 0.1 units, the zombie falls back to Idle;
        // the chase check below can still override this in the same frame.
        if (!HasPath() ||
            destination == null ||
            Mathf.Abs( Vector2.Distance( destination.position, transform.position ) ) < 0.1f)
        {
            SetState( ZombieAIState.Idle );
        }

        if (CheckForChaseTarget())
        {
            SetState( ZombieAIState.Chase );
        }
    }

    private void UpdateStateIdle()
    {
        // After maxIdleTime the zombie patrols to a random waypoint, except in the helicopter
        // state, where it stays put.
        if (maxIdleTime <= timer && !GameManager.Instance.IsInState( typeof( GameStateMoveToHelicopter ) ))
        {
            SetDestination( ZombieManager.Instance.GetRandomWaypoint() );
            SetState( ZombieAIState.Patrol );
        }

        // Checked on every idle frame, so a chase overrides the patrol just chosen.
        if (CheckForChaseTarget())
        {
            SetState( ZombieAIState.Chase );
        }

    }

    public void SetState(ZombieAIState newState)
    {
        // Resetting the timer gives each state a fresh clock for its delays.
        timer = 0.0f;
        currentState = newState;
    }
}

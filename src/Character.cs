/*
 * Moves the run forward and resolves what the character touches. Each frame in the Game state, and
 * only while not crashed, Update adds the headstart or normal speed times the frame time to the
 * distance, sends StatisticsManager each newly completed whole unit, and counts the shield down. A
 * contact with a Block tag raises OnTriggerBlock and, without a shield or headstart, marks the
 * crash and calls GameManager.Crash. Any other contact counts as a pickup by its tag and is
 * destroyed. IsCrashed is cleared again by ResetRun or by any change of the game state to Game.
 */
using System;
using UnityEngine;

/// <summary>
/// The flying character: it flies on while a run goes on (the level moves past it), reports the
/// distance, collects pickups and crashes into blocks unless shielded.
/// </summary>
public class Character : MonoBehaviour
{
    public static event Action OnTriggerBlock;

    [SerializeField] private ObjectFromPool pickupEffect;

    /// <summary>
    /// Kept from Awake so that ResetRun can put the character back where the scene placed it.
    /// </summary>
    private Vector3 startPosition;
    private float distance;
    /// <summary>
    /// The whole units already sent to StatisticsManager, so each unit is counted once.
    /// </summary>
    private int reportedDistance;
    /// <summary>
    /// Seconds of protection left; it only counts down during a run, so time spent in other states
    /// does not use it up.
    /// </summary>
    private float shieldTime;

    public bool IsCrashed { get; private set; }

    public float Distance
    {
        get { return distance; }
    }

    public bool IsShielded
    {
        get { return shieldTime > 0f; }
    }

    void Awake()
    {
        startPosition = transform.position;
    }

    void OnEnable()
    {
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
    }

    void OnDisable()
    {
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
    }

    /// <summary>
    /// Back in the game after a crash (a revive), the character flies on.
    /// </summary>
    void GameManager_OnGameStateChanged(GameState previous, GameState next)
    {
        if (next == GameState.Game)
        {
            // A revive returns to Game without going through ResetRun, so the crash flag has to be
            // cleared here or Update would stay stopped.
            IsCrashed = false;
        }
    }

    /// <summary>
    /// Back to the start of the level for a new run.
    /// </summary>
    public void ResetRun()
    {
        transform.position = startPosition;
        distance = 0f;
        reportedDistance = 0;
        shieldTime = 0f;
        IsCrashed = false;
    }

    void Update()
    {
        // Nothing moves or counts down while crashed or outside a run.
        if (GameManager.Instance.CurrentGameState != GameState.Game || IsCrashed)
        {
            return;
        }
        Settings settings = OnlineSettingsManager.Settings;
        float speed = HeadstartManager.Instance.IsActive ? settings.HeadstartSpeed : settings.NormalSpeed;
        distance += speed * Time.deltaTime;
        // The distance is truncated before it is compared: going from 4.9 to 5.1 sends 1, and a
        // long frame from 4.2 to 7.3 sends 3 at once.
        if ((int)distance > reportedDistance)
        {
            StatisticsManager.Instance.AddDistance((int)distance - reportedDistance);
            reportedDistance = (int)distance;
        }
        if (shieldTime > 0f)
        {
            shieldTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Protects the character from blocks for Settings.ShieldPickupDuration seconds.
    /// </summary>
    public void ActivateShield()
    {
        // This sets the time rather than adding to it, so a second shield restarts the full
        // duration instead of extending it.
        shieldTime = OnlineSettingsManager.Settings.ShieldPickupDuration;
    }

    /// <summary>
    /// The physics reports a contact; blocks and pickups are told apart by their tag.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (GameManager.Instance.CurrentGameState != GameState.Game || IsCrashed)
        {
            return;
        }
        // The event is raised for every block contact, including ones that a shield or headstart
        // goes on to ignore.
        if (other.CompareTag("Block"))
        {
            if (OnTriggerBlock != null)
            {
                OnTriggerBlock();
            }
            // A headstart protects the same way that a shield does.
            if (!IsShielded && !HeadstartManager.Instance.IsActive)
            {
                IsCrashed = true;
                GameManager.Instance.Crash();
            }
            // The block itself stays in the level.
            return;
        }
        // Destroy runs for any tag, even one that Pickup does not recognise.
        Pickup(other.tag, other.transform.position);
        Destroy(other.gameObject);
    }

    void Pickup(string kind, Vector3 position)
    {
        Settings settings = OnlineSettingsManager.Settings;
        StatisticsManager stats = StatisticsManager.Instance;
        switch (kind)
        {
            case "Strawberry":
                ScorePoints(settings.SmallPointPickup, position);
                stats.AddPickup(Condition.PropertyType.StrawberryPickUp);
                break;
            case "Grape":
                ScorePoints(settings.MediumPointPickup, position);
                stats.AddPickup(Condition.PropertyType.GrapePickUp);
                break;
            case "Pineapple":
                ScorePoints(settings.BigPointPickup, position);
                stats.AddPickup(Condition.PropertyType.PineapplePickUp);
                break;
            // Candy adds to the coins directly and counts as both a candy pickup and coins.
            case "Candy":
                stats.Coins += settings.CoinPickup;
                stats.AddPickup(Condition.PropertyType.CandyPickUp);
                stats.AddPickup(Condition.PropertyType.Coins);
                break;
            case "Cheese":
                stats.AddPickup(Condition.PropertyType.CheesePickup);
                break;
            case "Chili":
                stats.AddPickup(Condition.PropertyType.ChiliPickup);
                break;
            case "Shield":
                ActivateShield();
                stats.AddPickup(Condition.PropertyType.ShieldPickUp);
                break;
            // An unknown tag returns before the effect, so no effect is spawned.
            default:
                return;
        }
        if (pickupEffect != null)
        {
            // The effect comes from the pool for its prefab and appears where the pickup was.
            ObjectPoolManager.Instance.PoolForObject(pickupEffect).Pop(position);
        }
    }

    /// <summary>
    /// Only the fruit pickups reach this; the points are handed to the DistancePanel overlay at the
    /// pickup's position.
    /// </summary>
    void ScorePoints(int points, Vector3 position)
    {
        UIManager.Instance.GetOverlay<DistancePanel>().InstantiateScorePoints(points, position);
    }
}

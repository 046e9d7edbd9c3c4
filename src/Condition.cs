using Newtonsoft.Json;

/// <summary>
/// One objective of a mission: a statistic of StatisticsManager compared with Value. An
/// accumulative objective counts over all games from when its mission became current, the others
/// look at one game (the current run, or the last one once it has ended).
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class Condition
{
    public enum PropertyType
    {
        Distance,
        Coins,
        StrawberryPickUp,
        GrapePickUp,
        PineapplePickUp,
        SpecificCharacter,
        GrapeLastGame,
        PineappleLastGame,
        ShieldLastGame,
        StrawberryLastGame,
        CandyPickUp,
        CheesePickup,
        ChiliPickup,
        ShieldPickUp
    }

    public enum OperatorType
    {
        /// <summary>
        /// Reached: the value is at least Value.
        /// </summary>
        Higher,
        Equal
    }

    /// <summary>
    /// The Value of a SpecificCharacter objective that stands for the daily challenge's character.
    /// </summary>
    private const float DAILY_CHARACTER = -1;

    [JsonProperty] private readonly PropertyType property;
    [JsonProperty] private readonly OperatorType operatorType;
    [JsonProperty] private readonly float value;
    [JsonProperty] private readonly bool accumulative;

    public Condition(PropertyType property, OperatorType operatorType, float value, bool accumulative)
    {
        this.property = property;
        this.operatorType = operatorType;
        this.value = value;
        this.accumulative = accumulative;
    }

    public PropertyType Property { get { return property; } }

    public bool Accumulative { get { return accumulative; } }

    /// <summary>
    /// The target; for SpecificCharacter a character ID, where -1 means the character that the
    /// daily challenge chose.
    /// </summary>
    public float Value
    {
        get
        {
            if (property == PropertyType.SpecificCharacter && value == DAILY_CHARACTER)
            {
                return DailyChallengeManager.Instance.CharacterID;
            }
            return value;
        }
    }

    /// <summary>
    /// The statistic's total over all games when the mission became current; accumulative values
    /// count from it. Zero for statistics that are a run's own (the character, the *LastGame
    /// kinds).
    /// </summary>
    public int Baseline { get; set; }

    /// <summary>
    /// Counted over all games since the baseline when accumulative, else in one game.
    /// </summary>
    public float GetCurrentValue(bool accumulative)
    {
        if (accumulative)
        {
            return StatisticsManager.Instance.GetStatistic(property, true) - Baseline;
        }
        return StatisticsManager.Instance.GetStatistic(property, false);
    }

    public bool IsMet()
    {
        float current = GetCurrentValue(accumulative);
        return operatorType == OperatorType.Equal ? current == Value : current >= Value;
    }

    /// <summary>
    /// Counting starts now: the baseline becomes the current total.
    /// </summary>
    public void StartCounting()
    {
        switch (property)
        {
            case PropertyType.SpecificCharacter:
            case PropertyType.GrapeLastGame:
            case PropertyType.PineappleLastGame:
            case PropertyType.ShieldLastGame:
            case PropertyType.StrawberryLastGame:
                Baseline = 0;
                break;
            default:
                Baseline = StatisticsManager.Instance.GetStatistic(property, true);
                break;
        }
    }
}

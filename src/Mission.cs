using System.Collections.Generic;

/// <summary>
/// A mission: objectives that must all be met, and the rewards for meeting them. Its last
/// objective is the one counted (distance, pickups); any before it qualify the game (a character,
/// no candies).
/// </summary>
public class Mission
{
    private readonly int id;
    private readonly string description;
    private readonly List<Condition> objectives;
    private readonly List<MissionReward> rewards;

    public Mission(int id, string description, List<Condition> objectives, List<MissionReward> rewards)
    {
        this.id = id;
        this.description = description;
        this.objectives = objectives;
        this.rewards = rewards;
    }

    public int ID { get { return id; } }

    /// <summary>
    /// Localisation key of the mission's text.
    /// </summary>
    public string Description { get { return description; } }

    public List<Condition> Objectives { get { return objectives; } }

    public List<MissionReward> Rewards { get { return rewards; } }

    /// <summary>
    /// For a daily mission: its challenge is running.
    /// </summary>
    public bool IsActive { get; set; }

    public bool HasBeenShowed { get; set; }

    private Condition CountedObjective
    {
        get { return objectives[objectives.Count - 1]; }
    }

    public int GetObjectiveValue()
    {
        return (int)CountedObjective.Value;
    }

    public int GetObjectiveCurrentValue()
    {
        return (int)CountedObjective.GetCurrentValue(CountedObjective.Accumulative);
    }

    public int GetCoinReward()
    {
        int coins = 0;
        foreach (MissionReward reward in rewards)
        {
            if (reward.Type == MissionReward.RewardType.Coins)
            {
                coins += reward.Amount;
            }
        }
        return coins;
    }

    public bool AreObjectivesMet()
    {
        return objectives.TrueForAll(objective => objective.IsMet());
    }
}

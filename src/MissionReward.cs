/// <summary>
/// One reward of a mission: an amount of coins or of experience.
/// </summary>
public class MissionReward
{
    public enum RewardType
    {
        Coins,
        Experience
    }

    private readonly RewardType type;
    private readonly int amount;

    public MissionReward(RewardType type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }

    public RewardType Type { get { return type; } }

    public int Amount { get { return amount; } }
}

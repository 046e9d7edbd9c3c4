/// <summary>
/// What a level-up gives, as listed in Settings.LevelRewards.
/// </summary>
public enum LevelReward
{
    Token,
    headstart,
    Candy,
    Lives
}

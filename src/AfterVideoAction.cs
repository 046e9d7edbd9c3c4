/// <summary>
/// What the result screen does when the rewarded video it showed has ended.
/// </summary>
public enum AfterVideoAction
{
    None,
    AdToCoin,
    FreeSpin,
    TryFree
}

/// <summary>
/// The game's states; GameManager opens each state's panels.
/// </summary>
public enum GameState
{
    Game,
    TapToStart,
    Result,
    Popup,
    Shop,
    Pause,
    Roulette,
    Settings,
    FacebookIncentive
}

/// <summary>
/// Roulette options shared by the screens: with givingCandies a character-token prize is paid in
/// candies instead.
/// </summary>
public class RouletteManager : SingletonMonoBehaviour<RouletteManager>
{
    public bool givingCandies;
}

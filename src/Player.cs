/// <summary>
/// A friend on the games platform (only counted; no member is read).
/// </summary>
public class Player
{
}

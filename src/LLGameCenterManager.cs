/// <summary>
/// Friends of the games platform.
/// </summary>
public class LLGameCenterManager : SingletonMonoBehaviour<LLGameCenterManager>
{
    /// <summary>
    /// The platform here has no friends list: always empty.
    /// </summary>
    public Player[] Friends()
    {
        return new Player[0];
    }
}

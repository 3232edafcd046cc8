using TinyRoar.Framework;

public class MatchManager : Singleton<MatchManager>
{
    /// <summary>
    /// Starts a new game, as the Play button does.
    /// </summary>
    public void Init()
    {
        GameManager.instance.ResetGame();
    }
}

/// <summary>
/// Target practice's difficulty: the size of the rings.
/// </summary>
public class GameTypeTarget
{
    public enum TARGET_DIFFICULTY
    {
        EASY,
        MEDIUM,
        HARD
    }
}

/// <summary>
/// What the next-club popup asks of a practice game.
/// </summary>
public interface IGameImprovementGameType
{
    void NextPoint();
    void RedoPoint();
    void RedoShot();
}

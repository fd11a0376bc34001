/// <summary>
/// One player of a game: an id, the name shown on the boards and the handedness.
/// </summary>
public class CPlayer
{
    public string playerId;
    public string playerName;
    public bool isLHanded;
}

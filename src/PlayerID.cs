/// <summary>
/// The players by number: PlayerOne is 0 and PlayerTwo is 1, the same as Goose.playerNumber and
/// the index into GameManager.allGeese.
/// </summary>
public enum PlayerID
{
    PlayerOne,
    PlayerTwo
}

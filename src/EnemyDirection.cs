/// <summary>
/// Two directions, with LEFT as the zero default, then RIGHT.
/// </summary>
public enum EnemyDirection
{
    LEFT,
    RIGHT
}

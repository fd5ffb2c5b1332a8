/// <summary>
/// Eight spawn points; GameScene places each one and keys waves by them.
/// </summary>
public enum EnemySpawnLocations
{
    SouthWest,
    West,
    NorthWest,
    NorthNorthWest,
    SouthEast,
    East,
    NorthEast,
    NorthNorthEast
}

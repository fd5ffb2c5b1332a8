/// <summary>
/// The game starts by day, so DAY comes first as the default phase.
/// </summary>
public enum DayCycle
{
    DAY,
    NIGHT
}

/// <summary>
/// Four upgrade levels; GameScene maps hit counts to them by position.
/// </summary>
public enum ArmUpgrade
{
    NONE,
    BOXING_GLOVES,
    STEEL_FISTS,
    HULK_FISTS
}

/// <summary>
/// Three arm positions, none, up and down, with NONE as default.
/// </summary>
public enum ArmState
{
    NONE,
    UP,
    DOWN
}

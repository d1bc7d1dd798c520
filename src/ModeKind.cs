/// <summary>
/// The four predefined modes, and Custom for the custom canvas.
/// </summary>
public enum ModeKind
{
    EasyNLimit,
    EasyLimited,
    HardNLimit,
    HardLimited,
    Custom
}

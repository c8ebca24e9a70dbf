/// <summary>
/// Material the player is supposed to clean off the floor
/// </summary>
public enum SpillType
{
    /// <summary>
    /// Water is zero, the default spill.
    /// </summary>
    Water,
    Dirt
}

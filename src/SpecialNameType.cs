/// <summary>
/// Different types of npc with special names
/// </summary>
public enum SpecialNameType
{
    /// <summary>
    /// Asm is zero, so it is the default type.
    /// </summary>
    Asm,
    CapSupervisor
}

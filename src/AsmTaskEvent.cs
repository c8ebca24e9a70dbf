/// <summary>
/// event nexus for events relating to ASM tasks
/// </summary>
public static class AsmTaskEvent
{
    /// <summary>
    /// an ASM task has been added
    /// </summary>
    public const string AsmTaskAdded = "asmTaskAdded";

    /// <summary>
    /// an ASM task has been seen
    /// </summary>
    public const string AsmTaskSeen = "asmTaskSeen";
}

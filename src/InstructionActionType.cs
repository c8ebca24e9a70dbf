/// <summary>
/// Instruction types of tasks
/// </summary>
public enum InstructionActionType
{
    /// <summary>
    /// CleanSpill is the only member and the zero default.
    /// </summary>
    CleanSpill
}

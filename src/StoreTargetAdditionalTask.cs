/// <summary>
/// It represents a modification on a task to check the leaf nodes of a tree of tasks.
/// </summary>
public enum StoreTargetAdditionalTask
{
    /// <summary>
    /// None is zero, so by default there is no extra check.
    /// </summary>
    None,
    SectionFill,
    SectionChangeVariant
}

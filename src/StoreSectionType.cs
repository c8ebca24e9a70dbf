/// <summary>
/// enum of store section types
/// </summary>
public enum StoreSectionType
{
    /// <summary>
    /// Standard is zero, the default section type.
    /// </summary>
    Standard,
    EndCap,
    Feature,
    Plants,
    Display
}

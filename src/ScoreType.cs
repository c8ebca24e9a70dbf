/// <summary>
/// The emblem that can be earned.  Needed for evaluating which emblem we've earned.
/// </summary>
public enum ScoreType
{
    /// <summary>
    /// Invalid is last, not zero, so an unset value reads as Sales.
    /// </summary>
    Sales,
    Osca,
    CFF,
    Invalid
}

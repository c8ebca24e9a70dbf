/// <summary>
/// current state of the merchandising activity for the endcap
/// </summary>
public enum MerchandisingActivityState
{
    /// <summary>
    /// Invalid is zero, so an unset state reads as Invalid.
    /// </summary>
    Invalid,
    Started,
    Planning,
    WaitForStock,
    Stocking,
    Underperforming,
    Success,
}

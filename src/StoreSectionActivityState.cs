/// <summary>
/// current state of the stocking/selecting activity for the store section
/// </summary>
public enum StoreSectionActivityState
{
    /// <summary>
    /// Invalid is zero, so an unset state reads as Invalid.
    /// </summary>
    Invalid,
    NeedsSelection,
    MadeSelection,
    NeedsStock,
    Stocked,
    Reselect,
    Finalized,
    ResultsPerforming,
    ResultsUnderperforming,
    ReStocked,
    ReStockedUnderperforming
}

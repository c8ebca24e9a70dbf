/// <summary>
/// Curveball type for the customer
/// </summary>
public enum CustomerCurveBallType
{
    /// <summary>
    /// None is zero, the default for a customer without a curveball.
    /// </summary>
    None,
    CodeWhite,
    TenFoot,
    Directions,
    PersonalShopper,
    AssetProtection,
    WantsLargeItem
}

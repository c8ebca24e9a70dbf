/// <summary>
/// enum of products display scenarios
/// </summary>
public enum StoreSectionProductsDisplayed
{
    /// <summary>
    /// Base is zero, the default display scenario.
    /// </summary>
    Base,
    Low,
    Variant,
}

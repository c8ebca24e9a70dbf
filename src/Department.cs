/// <summary>
/// The departments as they are defined in our wonderful list of possible departments.
/// </summary>
public enum Department
{
    /// <summary>
    /// Invalid is zero, so an unset Department reads as Invalid.
    /// </summary>
    Invalid,
    GroceryDryGoods,
    LawnGarden,
    Electronics,
    Apparel,
    Registers
}

/// <summary>
/// Rates an option; Invalid is zero, the default for an unset value.
/// </summary>
public enum MerchandisingValue
{
    Invalid,
    Great,
    Ok,
    Poor
}

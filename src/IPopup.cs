/// <summary>
/// A popup that can be opened.
/// </summary>
public interface IPopup
{
    /// <summary>
    /// Only opening is required. Closing is left to each popup.
    /// </summary>
    void Open();
}

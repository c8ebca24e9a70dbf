/// <summary>
/// Tone of a message popup.
/// </summary>
public enum MessageUIType
{
    /// <summary>
    /// Neutral is zero, the default tone.
    /// </summary>
    Neutral,
    Positve,
    Negative
}

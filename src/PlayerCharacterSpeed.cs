/// <summary>
/// The speed of the player character.
/// </summary>
public enum PlayerCharacterSpeed
{
    /// <summary>
    /// Standard is zero, the default speed.
    /// </summary>
    Standard,
    HelpingCustomer,
    Emergency
}

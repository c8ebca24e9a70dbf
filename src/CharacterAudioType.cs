/// <summary>
/// A type of NPC chatter to partner with an animation.
/// </summary>
public enum CharacterAudioType
{
    /// <summary>
    /// SimpleInteraction is the zero value and therefore the default.
    /// </summary>
    SimpleInteraction,
    NegativeInteraction,
    Cheer,
    Sad
}

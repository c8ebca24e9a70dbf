/// <summary>
/// Body part of a character.
/// </summary>
public enum BodyPartType
{
    /// <summary>
    /// Head is the zero value, so default(BodyPartType) reads as Head.
    /// </summary>
    Head,
    Top,
    Bottom,
    Hair
}

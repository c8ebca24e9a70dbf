/// <summary>
/// event nexus for events relating to the run
/// </summary>
public static class RunEventList
{
    /// <summary>
    /// whether or not the game is paused
    /// </summary>
    public const string Pause = "pause";

    /// <summary>
    /// attempting to resume the game
    /// </summary>
    public const string Resume = "resume";

    /// <summary>
    /// the run has finished loading
    /// </summary>
    public const string IntroFinished = "introFinished";
}

/// <summary>
/// event nexus for events relating to player items/tasks
/// </summary>
public static class EventList
{
    /// <summary>
    /// child tasks array has been modified
    /// </summary>
    public const string ChildTasksChanged = "ctc";

    /// <summary>
    /// any type of task has finished
    /// </summary>
    public const string TaskFinished = "tf";

    /// <summary>
    /// any task related to an AssociateTask has finished
    /// </summary>
    public const string TaskFinishedAssociate = "tfa";
}

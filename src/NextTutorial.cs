/*
 * Names the next tutorial; None, value zero, is the default.
 */
using ObleDor.Data;

public enum NextTutorial
{
    None,
    InteractionGuide,
}

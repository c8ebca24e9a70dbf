/*
 * Popup close steps; None, value zero, is the default.
 */
using ObleDor.Data;

public enum TutorialPopupCloseSteps
{
    None,
    OpenMap,
};

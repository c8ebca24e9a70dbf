/// <summary>
/// interface to return whether or not we have our desired data on who's selected
/// </summary>
public interface IValidateSelectAssociate
{
    /// <summary>
    /// Returns whether the given associate is an acceptable selection.
    /// </summary>
    bool ValidateAssociate(AssociateCharacter associate);
    bool ValidatePlayer();
}

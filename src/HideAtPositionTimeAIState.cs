/*
 * Hides the character on arrival at the target position and shows it again on state exit.
 */
using UnityEngine;

public class HideAtPositionTimeAIState : PositionTimeAIState
{
    protected override void OnReachedDestination()
    {
        base.OnReachedDestination();

        character.gameObject.SetActive(false);
    }

    public override void ExitState()
    {
        base.ExitState();

        character.gameObject.SetActive(true);
    }
}

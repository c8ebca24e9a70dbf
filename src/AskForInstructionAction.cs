using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class AskForInstructionAction : AInteractionAction
{
    [SerializeField]
    private InstructionActionType instruction;
    
    /// <summary>
    /// Finishes at once; any wait belongs to HandleInstruction.
    /// </summary>
    public override void Play(Character character, IInteractable interactableObject)
    {
        Singleton<GameSceneManager>.Instance.HandleInstruction(instruction, character, interactableObject);
        isFinished = true;
    }
}

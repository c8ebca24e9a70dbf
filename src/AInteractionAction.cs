/*
 * Base for scriptable interaction steps: Play runs a step on a character and target, IsFinished
 * reports completion, and Stop resets it.
 */
using UnityEngine;

public abstract class AInteractionAction : ScriptableObject
{
    [HideInInspector]
    [SerializeField]
    public InteractionBlock block;

    protected bool isFinished = false;
    
    public virtual bool IsFinished { get { return isFinished; } }

    public abstract void Play(Character character, IInteractable interactableObject);

    public virtual void Stop()
    {
        isFinished = false;
    }
}

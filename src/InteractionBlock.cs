/*
 * A reusable asset holding an ordered list of interaction actions that a handler plays in
 * sequence. Pools read the InUse flag to tell whether an instance is free. Clone produces an
 * independent copy whose actions point back to the new block, so two characters never share action
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

// Importable list of interactions for reuse
[CreateAssetMenu(menuName = "Interaction Block", fileName = "interactionBlock")]
public class InteractionBlock : ScriptableObject
{
  [SerializeField] List<AInteractionAction> interactions = default;
  [SerializeField] bool debug = false;

  Coroutine coroutine = null;
  Coroutine task = null;
  bool inUse = false;

  /// <summary>
  /// Null-safe, so an asset saved without a list reports zero actions.
  /// </summary>
  public int Count => null != interactions ? interactions.Count : 0;
  public List<AInteractionAction> Interactions => interactions;
  public bool Debug => debug;
  public bool InUse { get => inUse; set => inUse = value; }

  /// <summary>
  /// Stops whichever stored coroutines are set, using the GameController singleton, and nulls them
  /// so a repeated call does nothing.
  /// </summary>
  public void Stop()
  {
    // Shut down current coroutines
    if (null != coroutine)
    {
      Singleton<GameController>.Instance.StopCoroutine(coroutine);
      coroutine = null;
    }
    if (null != task)
    {
      Singleton<GameController>.Instance.StopCoroutine(task);
      task = null;
    }
  }

  /// <summary>
  /// Creates the list lazily so actions can be added to an asset saved without one.
  /// </summary>
  public void AddInteraction(AInteractionAction action)
  {
    if (null == interactions)
    {
      interactions = new List<AInteractionAction>();
    }
    interactions.Add(action);
  }

  public void RemoveInteraction(AInteractionAction action)
  {
    if (null == interactions)
    {
      interactions = new List<AInteractionAction>();
    }
    interactions.Remove(action);
  }

  /// <summary>
  /// Instantiate copies the block, but the copy's list still refers to the source's actions. Each
  /// entry is therefore replaced by a fresh clone whose block field points at the copy, leaving the
  /// two blocks with no actions in common.
  /// </summary>
  public InteractionBlock Clone()
  {
    // Create a copy of this block
    InteractionBlock newBlock = Instantiate(this);
    for(int i=0;i<interactions.Count;++i)
    {
      // Create a copy of the child interaction actions
      AInteractionAction child = Instantiate(interactions[i]);
      child.block = newBlock;
      newBlock.interactions[i] = child;
    }
    return newBlock;
  }
}

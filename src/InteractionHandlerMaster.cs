using UnityEngine;
using System.Collections.Generic;
using ObleDor.Data;

public class InteractionHandlerMaster : Singleton<InteractionHandlerMaster>
{
  /// <summary>
  /// Handlers are reused once idle; new ones are added as components on this object.
  /// </summary>
  List<InteractionHandler> handlers = new List<InteractionHandler>(10);
  Dictionary<string, InteractionBlockPool> interactionBlockQueue = new Dictionary<string, InteractionBlockPool>();

  // Try to find an idle handler
  public InteractionHandler GetHandler()
  {
    foreach (InteractionHandler handler in handlers)
    {
      if (!handler.HasInteraction)
      {
        return handler;
      }
    }

    // Make a new one
    InteractionHandler newHandler = gameObject.AddComponent<InteractionHandler>();
    handlers.Add(newHandler);
    return newHandler;
  }

  public InteractionBlock GetInstance(InteractionBlock block)
  {
    InteractionBlockPool pool = null;
    // Pools are keyed by asset name, so two different blocks with the same name share one pool.
    if (!interactionBlockQueue.ContainsKey(block.name))
    {
      pool = new InteractionBlockPool(block);
      interactionBlockQueue.Add(block.name, pool);
    }
    else
    {
      pool = interactionBlockQueue[block.name];
    }

    // Returns null if the pool's source block is null.
    return pool.Get();
  }

  /// <summary>
  /// Each call gets its own block instance, so characters can run the same block at once.
  /// </summary>
  public InteractionHandler Play(InteractionBlock interactionBlock, Character character, IInteractable interactableObject, System.Action onFinished = null)
  {
    // Grab a handler and interaction block from their respective pools
    InteractionHandler handler = GetHandler();
    InteractionBlock block = GetInstance(interactionBlock);

    // Play the interaction block instance
    handler.Play(block, character, interactableObject, onFinished);

    // Return the handler for targeted stopping
    return handler;
  }
}

public class InteractionBlockPool
{
  InteractionBlock interactionBlock;
  List<InteractionBlock> instantiated = new List<InteractionBlock>();

  public InteractionBlockPool(InteractionBlock so)
  {
    interactionBlock = so;
  }

  public InteractionBlock Get()
  {
    if (null == interactionBlock)
    {
      return null;
    }

    // See if any are not in use
    foreach (InteractionBlock block in instantiated)
    {
      // The first idle clone is reused; nothing resets its fields beyond what Play sets.
      if (!block.InUse)
      {
        return block;
      }
    }

    // No unused, need another instance
    InteractionBlock newBlock = interactionBlock.Clone();
    instantiated.Add(newBlock);
    // Numbered by pool size for inspector readability, e.g. "Walk (3)".
    newBlock.name = string.Format("{0} ({1})", interactionBlock.name, instantiated.Count);

    return newBlock;
  }
}

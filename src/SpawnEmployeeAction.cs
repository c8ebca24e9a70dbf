/*
 * Spawns an employee to run performAction against either the player or the player's current
 * target. It finishes immediately and does not wait for the employee.
 */
using UnityEngine;
using ObleDor.Data;

public class SpawnEmployeeAction : AInteractionAction
{
  [SerializeField] InteractionBlock performAction = default;
  [SerializeField] bool targetPlayer = true;
  [SerializeField] bool targetPlayerInteractable;
  [SerializeField] EquipmentState equipmentState;
  [SerializeField] bool ignoreOtherCharacters = false;
  [SerializeField] bool closestSpawnerToPlayer = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    Employee spawned = null;

    // targetPlayer wins when both flags are set; with neither set, only an error is logged and
    // nothing spawns.
    if (targetPlayer)
    {
      // Get the current player interactable
      spawned = Singleton<GameSceneManager>.Instance.SpawnEmployeeInteractWithPlayer(performAction, null, equipmentState, closestSpawnerToPlayer);
    }
    else if (targetPlayerInteractable)
    {
      spawned = Singleton<GameSceneManager>.Instance.SpawnEmployeeInteractWithPlayerTarget(performAction, null, equipmentState, closestSpawnerToPlayer);
    }
    else
    {
      Debug.LogError("Spawning employees current required interaction with player");
    }

    isFinished = true;

    // The navigation exemption is applied only when the spawn call actually returned an employee.
    if (null != spawned && ignoreOtherCharacters)
    {
      Singleton<GameSceneManager>.Instance.NavigationIgnoreOtherCharacters(spawned);
    }
  }
}

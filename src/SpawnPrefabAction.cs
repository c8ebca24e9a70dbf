/*
 * Spawns a prefab, from the object pool or as a fresh instance. It can copy the character's facing
 * and record the object in the character's brain for later actions.
 */
using UnityEngine;
using ObleDor.Data;

public class SpawnPrefabAction : AInteractionAction
{
  [SerializeField] GameObject prefab = null;
  [SerializeField] bool spawnAtCharacter = true;
  [SerializeField] bool facePlayerDirection = true;
  [SerializeField] Vector3 offset = Vector3.zero;
  [SerializeField] bool pooled = true;
  [SerializeField] bool remember = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    GameObject spawn = pooled ? Singleton<GameObjectPool>.Instance.Load(prefab) : Instantiate(prefab);
    // Without spawnAtCharacter the offset is an absolute world position; for example, (0,1,0)
    // places the object one unit above the world origin.
    spawn.transform.position = spawnAtCharacter ? character.transform.position + offset : offset;
    if (facePlayerDirection)
    {
      spawn.transform.rotation = character.transform.rotation;
    }

    if (remember)
    {
      character.InteractionBrain.spawned = spawn;
    }

    isFinished = true;
  }
}

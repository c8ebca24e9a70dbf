/*
 * Sets the character's brain target to a spawner's interactable object, chosen by the configured
 * type. It takes any employee spawner at random, a random one marked for lunch, or the primary
 * spawner, then finishes in the same call.
 */
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class PickRandomStaticInteractableAction : AInteractionAction
{
    public enum InteractableType
    {
        EmployeeSpawners,
        LunchEmployeeSpawners,
        PrimaryEmployeeSpawner
    }

    [SerializeField]
    private InteractableType interactableType;

    public override void Play(Character character, IInteractable interactableObject)
    {
        switch (interactableType)
        {
            case InteractableType.EmployeeSpawners:
                EmployeeSpawner[] spawners = Singleton<GameSceneManager>.Instance.EmployeeSpawners;
                InteractableObject returnTarget = spawners[Random.Range(0, spawners.Length)].InteractableObject;
                // Random.Range with int bounds excludes the upper one, so indices run from 0 to
                // Length - 1.
                character.InteractionBrain.target = spawners[Random.Range(0, spawners.Length)].InteractableObject;
                break;
            case InteractableType.LunchEmployeeSpawners:
                EmployeeSpawner[] lunchSpawners = Singleton<GameSceneManager>.Instance.EmployeeSpawners;
                EmployeeSpawner lunchSpawner = null;
                // Draws repeatedly until the drawn spawner has UseForLunch set, so only those can
                // become the target.
                do
                {
                    lunchSpawner = lunchSpawners[Random.Range(0, lunchSpawners.Length)];
                } while (!lunchSpawner.UseForLunch);
                character.InteractionBrain.target = lunchSpawner.InteractableObject;
                break;
            case InteractableType.PrimaryEmployeeSpawner:
                EmployeeSpawner employeeSpawner = Singleton<GameSceneManager>.Instance.PrimaryEmployeeSpawner;
                // Without a primary spawner, the brain target is left unchanged.
                if (null != employeeSpawner)
                {
                    character.InteractionBrain.target = employeeSpawner.InteractableObject;
                }
                break;
            default:
                break;
        }

        isFinished = true;
    }
}

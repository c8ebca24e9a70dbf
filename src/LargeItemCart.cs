/*
 * Controls a large cart that is placed at a given position and facing, hidden behind a despawn
 * animation, and attached to one character at a time. After both singletons are active and one
 * more frame has passed, it hides itself unless Spawn has already run. Equipping disables its
 * NavMeshObstacle and puts the character into the LCart equipment state with this object; Unequip
 * reverses both steps. It also exposes two associate interaction points and a handle point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ObleDor.Data;

public class LargeItemCart : MonoBehaviour {
    [SerializeField] private GameObject items;
    [SerializeField] private InteractableObject associateAInteractable;
    public InteractableObject AssociateAInteractable {
        get {
            return associateAInteractable;
        }
    }

    [SerializeField] private InteractableObject associateBInteractable;
    public InteractableObject AssociateBInteractable {
        get {
            return associateBInteractable;
        }
    }

    [SerializeField] private InteractableObject handlePosition;
    public InteractableObject HandlePosition {
        get {
            return handlePosition;
        }
    }

    private Transform cachedTransform;

    /// <summary>
    /// True from Spawn until Despawn actually runs; during the despawn delay it is still true.
    /// </summary>
    private bool spawned;
    [SerializeField] private Animator targetAnimator;
    [SerializeField] private string despawnTrigger = "Despawn";
    [SerializeField] private float despawnDelay = .5f;

    [SerializeField] private NavMeshObstacle obstacle;
    private Character character;

    public bool Spawned {
        get {
            return spawned;
        }
    }

    private void Awake() {
        cachedTransform = transform;
    }

    private IEnumerator Start() {
        // Here both singletons must be active, unlike a wait on either one.
        while(!Singleton<GameSceneManager>.IsActive || !Singleton<GameController>.IsActive) {
            yield return null;
        }
        yield return null;
        // Checked one frame after readiness, so a Spawn made before then keeps the cart visible.
        if(!spawned) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns at the interactable's walk point, facing along its forward direction.
    /// </summary>
    public void Spawn(InteractableObject interactableObject) {
        Spawn(interactableObject.WalkTransform.position, interactableObject.Forward);
    }

    public void Spawn(Vector3 position, Vector3 forward) {
        cachedTransform.position = position;
        cachedTransform.forward = forward;

        gameObject.SetActive(true);
        // Rebind only when not already spawned, so spawning a visible cart again just moves it
        // without restarting its animation.
        if(null != targetAnimator && !spawned) {
            targetAnimator.Rebind();
        }
        spawned = true;
    }

    public void Hide() {
        if(null != targetAnimator) {
            targetAnimator.SetTrigger(despawnTrigger);
        }
        // Despawn runs after despawnDelay, scheduled through CoroutineUtil.InvokeRealtime, letting
        // the despawn animation play before deactivation.
        StartCoroutine(CoroutineUtil.InvokeRealtime(Despawn, despawnDelay));
    }

    private void Despawn() {
        gameObject.SetActive(false);
        spawned = false;
    }

    public void EquipToCharacter(Character character) {
        // Equipping the same character again does nothing; passing null is treated as unequip.
        if(this.character == character) {
            return;
        }
        if(null == character) {
            Unequip();
        } else {
            this.character = character;
            if(null != obstacle) {
                obstacle.enabled = false;
            }
            character.SetEquipmentState(EquipmentState.LCart, gameObject);
        }
    }

    public void Unequip() {
        // Does nothing when no character holds the cart; otherwise clears its equipment, restores
        // the obstacle so agents route around the cart again, and forgets the character.
        if(null != character) {
            character.SetEquipmentState(EquipmentState.None, null);
            if(null != obstacle) {
                obstacle.enabled = true;
            }
            character = null;
        }
    }

    public void ToggleItems(bool on) {
        if(null != items) {
            items.SetActive(on);
        }
    }
}

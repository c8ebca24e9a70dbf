/*
 * Drives the heavy-item flow after the base step 0. The associates walk to a cart placed at the
 * target section, then a two-second pause fails a lone associate carrying 50 or more. Otherwise
 * associate A takes the cart handle, the group walks to the customer, and everyone leaves through
 * the building exit before Finish. Each step calls SpawnCart, so the cart matches the stored step
 * when a saved step is resumed.
 */
using UnityEngine;

public class HeavyItemCoordinatorProcess : LargeItemCoordinatorProcess {
	protected StoreSection targetSection = null;

	private void Update() {
		if (null != updateMethod) {
			updateMethod();
		}
	}

	/// <summary>
	/// Adds the target section, looked up by the profile's section id, to the references the base
	/// gathers.
	/// </summary>
	override public void Connect() {
		targetSection = gameSceneManager.GetStoreSection(gameProfile.largeItemSectionId);

		base.Connect();
	}

	public override void ContinueProcess() {
		if (gameProfile.largeItemStep == -1) {
			return;
		}

		// References are gathered again before the stored step restarts, so a resumed step has its
		// customer, register and associates.
		Connect();

		switch (gameProfile.largeItemStep) {
			case 0:
				StartStep0();
				break;
			case 1:
				StartStep1();
				break;
			case 2:
				StartStep2();
				break;
			case 3:
				StartStep3();
				break;
			case 4:
				StartStep4();
				break;
			case 5:
				StartStep5();
				break;
			default:
				Debug.Log("Unsupported step: " + gameProfile.largeItemStep, this);
				return;
		}
	}

	override public void StopProcess() {
		base.StopProcess();
		targetSection = null;
	}

	/// <summary>
	/// Cart state follows the stored step: items show from step 3, and from step 4 associate A
	/// carries the cart instead of it sitting at the section. For example, resuming at step 2
	/// places an empty cart at the section.
	/// </summary>
	private void SpawnCart() {
		if(3 <= gameProfile.largeItemStep) {
			largeItemCart.ToggleItems(true);
		} else {
			largeItemCart.ToggleItems(false);
		}
		if (4 <= gameProfile.largeItemStep) {
			largeItemCart.EquipToCharacter(associateA);
		} else {
			largeItemCart.Spawn(targetSection.InteractableObject);
		}
	}
	public override void StartStep1() {
		gameProfile.largeItemStep = 1;
		// Ready flags are reset so that flags left over from an earlier step cannot end this step
		// early.
		customerReady = false;
		associateAReady = false;
		associateBReady = false;
		// make customer wait by the register
		MakeCustomerWaitAtRegister();
		// cart spawn
		SpawnCart();
		// associate and player go to cart
		if (null != associateA) {
			associateA.Move(largeItemCart.AssociateAInteractable, OnAssociateAReady);
		}
		if (null != associateB) {
			associateB.Move(largeItemCart.AssociateBInteractable, OnAssociateBReady);
		}
		updateMethod = UpdateStep1;
	}

	public void UpdateStep1() {
		// A missing associate counts as ready, so a single associate can advance alone.
		if ((null != associateA && !associateAReady) ||
			(null != associateB && !associateBReady)) {
			return;
		}
		StartStep2();
	}


	public void StartStep2() {
		gameProfile.largeItemStep = 2;

		MakeCustomerWaitAtRegister();

		SpawnCart();

		// Two seconds of game time pass before the weight check.
		endTimer = Time.time + 2f;
		updateMethod = UpdateStep2;
	}

	public void UpdateStep2() {
		while (Time.time < endTimer) {
			return;
		}
		// Only a single associate with a weight of 50 or more fails. For example, a weight of 60
		// with two associates goes on to step 3.
		if (gameProfile.largeItemAssociates.Count == 1 && gameProfile.largeItemWeight >= 50) {
			Fail();
		} else {
			StartStep3();
		}
	}
	private void OnAssociateEquipCart() {
		associateAReady = true;
		largeItemCart.EquipToCharacter(associateA);
	}
	public void StartStep3() {
		gameProfile.largeItemStep = 3;
		MakeCustomerWaitAtRegister();
		SpawnCart();

		// A is marked not ready until OnAssociateEquipCart runs at the handle, which is what
		// UpdateStep3 waits for.
		associateAReady = false;

		associateA.Move(largeItemCart.HandlePosition, OnAssociateEquipCart);
		updateMethod = UpdateStep3;
	}
	public void UpdateStep3() {
		while (!associateAReady) {
			return;
		}

		StartStep4();
	}

	public void StartStep4() {
		gameProfile.largeItemStep = 4;
		endTimer = Time.time + 5;
		SpawnCart();
		MakeCustomerWaitAtRegister();
		associateAReady = false;
		associateBReady = false;

		if (null != associateA) {
			// Both associates walk to where the customer stands at this moment, not to a position
			// that is tracked afterwards.
			associateA.Move(customer.transform.position, OnAssociateAReady);
		}
	
		if (null != associateB) {
			associateB.Move(customer.transform.position, OnAssociateBReady);
		}
		updateMethod = UpdateStep4;
	}

	public void UpdateStep4() {
		if (!customerReady ||
			(null != associateA && !associateAReady) ||
			(null != associateB && !associateBReady)) {
			return;
		}
		StartStep5();
	}
	private void OnCustomerHide() {
		customerReady = true;
		customer.Leave();
		customer = null;
	}
	private void OnAssociateAHide() {
		associateAReady = true;
		associateA.gameObject.SetActive(false);
		// The cart is detached and hidden with associate A, because A carries it from step 4
		// onward.
		largeItemCart.Unequip();
		largeItemCart.Hide();
	}
	private void OnAssociateBHide() {
		associateBReady = true;
		associateB.gameObject.SetActive(false);
	}
	public void StartStep5() {
		gameProfile.largeItemStep = 5;
		CustomerSpawner spawner = gameSceneManager.GetBuildingExit();
		associateAReady = false;
		associateBReady = false;
		customerReady = false;
		SpawnCart();
		// The customer, the cart carrier and the helper all head to the same exit, and UpdateStep5
		// waits for every one of them before Finish.
		customer.Move(spawner.InteractableObject, OnCustomerHide);

		if (null != associateA) {
			associateA.Move(spawner.InteractableObject, OnAssociateAHide);
		}

		if (null != associateB) {
			associateB.Move(spawner.InteractableObject, OnAssociateBHide);
		}

		updateMethod = UpdateStep5;
	}

	public void UpdateStep5() {
		if (!customerReady ||
			(null != associateA && !associateAReady) ||
			(null != associateB && !associateBReady)) {
			return;
		}
		Finish();
	}
}

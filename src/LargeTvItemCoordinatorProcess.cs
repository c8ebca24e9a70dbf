/*
 * Drives the large TV flow after the base step 0. The associates walk to the back room access and
 * vanish, then wait ten seconds off screen. They return with the cart equipped, or fail when a
 * lone associate faces a weight of 50 or more. Next they walk to the customer, and finally they
 * leave through the building exit with the customer before Finish. The step is stored in the
 * profile, and ContinueProcess restarts it after gathering references again.
 */
using UnityEngine;

public class LargeTvItemCoordinatorProcess : LargeItemCoordinatorProcess {
	protected IInteractable backroomAccess = null;

	override public void Init() {
		base.Init();

		// find backroom access
		foreach (EmployeeSpawner spawner in gameSceneManager.EmployeeSpawners) {
			if (spawner.BackRoomAccess) {
				backroomAccess = spawner.InteractableObject;
				break;
			}
		}
	}

	private void Update() {
		if (null != updateMethod) {
			updateMethod();
		}
	}

	public override void ContinueProcess() {
		if (gameProfile.largeItemStep == -1) {
			return;
		}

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
			default:
				Debug.Log("Unsupported step: " + gameProfile.largeItemStep, this);
				return;
		}
	}

	/// <summary>
	/// The cart is never placed in the store here. Before step 3 only its items are hidden, and
	/// from step 3 it is activated and carried by associate A.
	/// </summary>
	private void SpawnCart() {
		Debug.Log("SpawnCart: " + gameProfile.largeItemStep, this);
		if (3 <= gameProfile.largeItemStep) {
			largeItemCart.ToggleItems(true);
		} else {
			largeItemCart.ToggleItems(false);
		}
		if (3 <= gameProfile.largeItemStep) {
			largeItemCart.EquipToCharacter(associateA);
			largeItemCart.gameObject.SetActive(true);
		}
	}
	private void OnAssociateAGoToBackRoom() {
		OnAssociateAReady();
		// An associate who reaches the back room is hidden until step 2 ends.
		associateA.gameObject.SetActive(false);
	}
	private void OnAssociateBGoToBackRoom() {
		OnAssociateBReady();
		associateB.gameObject.SetActive(false);
	}
	public override void StartStep1() {
		gameProfile.largeItemStep = 1;
		customerReady = false;
		associateAReady = false;
		associateBReady = false;
		MakeCustomerWaitAtRegister();
		
		if (null != associateA) {
			associateA.Move(backroomAccess, OnAssociateAGoToBackRoom);
		}
		if (null != associateB) {
			associateB.Move(backroomAccess, OnAssociateBGoToBackRoom);
		}
		updateMethod = UpdateStep1;
	}

	public void UpdateStep1() {
		if ((null != associateA && !associateAReady) ||
			(null != associateB && !associateBReady)) {
			return;
		}
		StartStep2();
	}


	public void StartStep2() {
		gameProfile.largeItemStep = 2;
		MakeCustomerWaitAtRegister();
		// Unity's object test is false for null or destroyed associates. A resumed step 2 puts
		// each associate at the back room point and hides them, as step 1 would have left them.
		if (associateA) {
			associateA.transform.position = backroomAccess.WalkTransform.position;
			associateA.gameObject.SetActive(false);

		}
		if (associateB) {
			associateB.transform.position = backroomAccess.WalkTransform.position;
			associateB.gameObject.SetActive(false);

		}
		// Ten seconds of game time are spent off screen.
		endTimer = Time.time + 10;
		updateMethod = UpdateStep2;
	}

	public void UpdateStep2() {
		while (Time.time < endTimer) {
			return;
		}
		// Associates reappear before the weight check, so one who fails is visible when the slip
		// is reported.
		if (associateA) {
			associateA.gameObject.SetActive(true);

		}
		if (associateB) {
			associateB.gameObject.SetActive(true);

		}
		// A single associate with a weight of 50 or more fails; for example, two associates with
		// 80 go on to step 3.
		if (gameProfile.largeItemAssociates.Count == 1 && gameProfile.largeItemWeight >= 50) {
			Fail();
		} else {
			StartStep3();
		}
	}

	public void StartStep3() {
		gameProfile.largeItemStep = 3;
		SpawnCart();

		MakeCustomerWaitAtRegister();

		associateAReady = false;
		associateBReady = false;

		if (null != associateA) {
			// The associates walk to the customer's position at this moment while the customer
			// waits at the register.
			associateA.Move(customer.transform.position, OnAssociateAReady);
		}
		if (null != associateB) {
			associateB.Move(customer.transform.position, OnAssociateBReady);
		}
		updateMethod = UpdateStep3;
	}

	public void UpdateStep3() {
		if (!customerReady ||
			(null != associateA && !associateAReady) ||
			(null != associateB && !associateBReady)) {
			return;
		}
		StartStep4();
	}
	private void OnCustomerHide() {
		customerReady = true;
		customer.Leave();
		customer = null;
	}
	private void OnAssociateAHide() {
		associateAReady = true;
		associateA.gameObject.SetActive(false);
		// The cart is detached and deactivated with associate A, who carries it from step 3
		// onward.
		largeItemCart.Unequip();
		largeItemCart.gameObject.SetActive(false);
	}
	private void OnAssociateBHide() {
		associateBReady = true;
		associateB.gameObject.SetActive(false);
	}
	public void StartStep4() {
		gameProfile.largeItemStep = 4;
		CustomerSpawner spawner = gameSceneManager.GetBuildingExit();
		associateAReady = false;
		associateBReady = false;
		customerReady = false;
		SpawnCart();
		// The customer reference stays set until OnCustomerHide clears it, after which StopProcess
		// runs through Finish.
		customer.Move(spawner.InteractableObject, OnCustomerHide);

		if (null != associateA) {
			associateA.Move(spawner.InteractableObject, OnAssociateAHide);
		}

		if (null != associateB) {
			associateB.Move(spawner.InteractableObject, OnAssociateBHide);
		}

		updateMethod = UpdateStep4;
	}

	public void UpdateStep4() {
		if (!customerReady ||
			(null != associateA && !associateAReady) ||
			(null != associateB && !associateBReady)) {
			return;
		}
		Finish();
	}
}

/*
 * Base for the large-item curve ball, run as a step machine whose current step lives in the game
 * profile so ContinueProcess can resume it. Connect resolves the customer, register and up to two
 * associates from the profile's ids. Each StartStep method stores its step, issues moves whose
 * callbacks set ready flags, and assigns updateMethod, which Update polls every frame until the
 * flags allow the next step. Finish and Fail report to the curve ball controller, and StopProcess
 * clears references and stores step -1.
 */
using UnityEngine;

/// <summary>
/// process that gathers available stuff,
/// gets everything it needs and keeps it through out the process
/// </summary>
public abstract class LargeItemCoordinatorProcess : ACoordinatorProcess {
	protected BaseCustomerCharacter customer = null;
	protected Character associateA = null;
	protected Character associateB = null;
	protected RegisterHandler targetRegister = null;

	protected LargeItemCart largeItemCart = null;
	protected bool customerReady = false;
	protected bool associateAReady = false;
	protected bool associateBReady = false;

	protected float endTimer = 0;
	protected int currectStep = 0;
	/// <summary>
	/// Poll for the active step; while it is null, Update does nothing.
	/// </summary>
	protected System.Action updateMethod;

	/// <summary>
	/// gathers all the objects that this coordinator process needs
	/// </summary>
	virtual public void Connect() {
		customer = gameSceneManager.GetCustomer(gameProfile.largeItemCustomerId);
		targetRegister = gameSceneManager.GetRegister(gameProfile.largeItemRegister);
		// need to know how many associates there are.
		if (null != gameProfile.largeItemAssociates) {
			if (gameProfile.largeItemAssociates.Count == 1) {
				associateA = GetAssociate(gameProfile.largeItemAssociates[0]);
				associateB = null;
			} else if (gameProfile.largeItemAssociates.Count == 2) {
				associateA = GetAssociate(gameProfile.largeItemAssociates[0]);
				associateB = GetAssociate(gameProfile.largeItemAssociates[1]);
			} else {
				associateA = null;
				associateB = null;
			}
		} else {
			associateA = null;
			associateB = null;
		}
	}

	protected Character GetAssociate(string associateID) {
		return gameSceneManager.GetAssociateOrPlayer(associateID);
	}

	public bool IsActive {
		get { return gameProfile.HasLargeItemCurveBall; }
	}

	override public void Init() {
		base.Init();
		largeItemCart = gameSceneManager.LargeItemCart;
		// Init resumes whatever step the profile holds, so a process saved partway through picks
		// up at that step.
		ContinueProcess();
	}

	private void Update() {
		if (null != updateMethod) {
			updateMethod();
		}
	}


	public void Begin() {
		Connect();
		StartStep0();
	}

	public void AdvanceProcess() {
		Connect();
		customer.CheckIndicator();
		StartStep1();
	}

	public abstract void ContinueProcess();

	virtual public void StopProcess() {
		updateMethod = null;
		customer = null;
		associateA = null;
		associateB = null;
		targetRegister = null;
		// A step of -1 marks that no process is running; ContinueProcess returns early on it.
		gameProfile.largeItemStep = -1;
	}

	protected void Finish() {
		gameController.CurveBallController.LargeItemCurveBall.ContinueWithCustomer();
		StopProcess();
	}

	protected void Fail() {
		// The slip is reported for associate A, or for B when A is missing.
		gameController.CurveBallController.LargeItemCurveBall.AssociateSlip((null != associateA) ? associateA : associateB);
		largeItemCart.Hide();
		StopProcess();
	}

	protected void OnCustomerReady() {
		customerReady = true;
	}

	protected void OnAssociateAReady() {
		associateAReady = true;
	}

	protected void OnAssociateBReady() {
		associateBReady = true;
	}

	protected void MakeCustomerWaitAtRegister() {
		// A squared distance of 1 or more means at least one unit away. For example, a customer
		// 0.8 units off (0.64) counts as already waiting and is ready at once.
		if (MathUtil.DistanceSq(customer.transform, targetRegister.WaitInteractable.WalkTransform) >= 1) {
			//if the customer is away from the target register walk transform,
			//then set ready false and move the customer to the target register
			customerReady = false;
			customer.Move(targetRegister.WaitInteractable, OnCustomerReady);
		} else {
			customerReady = true;
		}
	}

	virtual public void StartStep0() {
		gameProfile.largeItemStep = 0;
		customerReady = false;
		MakeCustomerWaitAtRegister();
		updateMethod = UpdateStep0;
	}

	public virtual void UpdateStep0() {

	}
	public virtual void StartStep1() {
	}
}

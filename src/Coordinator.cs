/*
 * Holds the two coordinator processes assigned in the inspector and initializes whichever are set,
 * skipping any left unassigned. The large-item process resumes its saved step inside its own Init.
 */
using UnityEngine;

public class Coordinator : MonoBehaviour {
	[SerializeField]
	private LargeItemCoordinatorProcess largeItemCoordinator = null;
	[SerializeField]
	private PlantsDeliveryCoordinatorProcess plantsDeliveryCoordinator = null;

	public LargeItemCoordinatorProcess LargeItemCoordinator { get { return largeItemCoordinator; } }
	public PlantsDeliveryCoordinatorProcess PlantsDeliveryCoordinator { get { return plantsDeliveryCoordinator; } }

	public void Init() {
		Init(largeItemCoordinator);
		Init(plantsDeliveryCoordinator);
	}

	private void Init(ACoordinatorProcess process) {
		if (null != process) {
			process.Init();
		}

	}
}

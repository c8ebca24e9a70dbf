/*
 * Drives the plant delivery. Init hides the truck and its obstacle and turns off updates.
 * StartPlantsDelivery shows them, reads the delivery window and turns updates on. While enabled,
 * Update moves boxes from the truck group to the patio as game time advances.
 */
using UnityEngine;
using ObleDor.Data;

public class PlantsDeliveryHandler : MonoBehaviour
{
	[SerializeField]
	private Vector3 indicatorOffset;
	[SerializeField]
	private InteractableObject interactionPoint;
	[SerializeField]
	private GameObject truck;
	[SerializeField]
	private GameObject obstacle;
	[SerializeField]
	private GameObjectGroupActivate boxesGroup;
	private int startTime;
	private int endTime;
	private PatioHandler patioHandler;

	public InteractableObject InteractionPoint
	{
		get
		{
			return interactionPoint;
		}
	}

	public void Init()
	{
		truck.SetActive(false);
		obstacle.SetActive(false);
		patioHandler = Singleton<GameSceneManager>.Instance.PatioHandler;
		base.enabled = false;
	}

	public void StartPlantsDelivery()
	{
		truck.SetActive(true);
		obstacle.SetActive(true);
		GameProperties instance = GameProperties.Instance;
		startTime = instance.plantDeliveryTime;
		endTime = instance.PlantsDeliveryFinishTime;
		base.enabled = true;
	}

	public void EndPlantsDelivery()
	{
		truck.SetActive(false);
		obstacle.SetActive(false);
		base.enabled = false;
	}

	private void Update()
	{
		// InverseLerp clamps its result to 0..1; for a 600 to 660 window, time 630 gives 0.5, so
		// half the truck boxes stay and the patio gets 0.5.
		float num = Mathf.InverseLerp(startTime, endTime, GameTime.Time);
		boxesGroup.ActivateGameObjects(1f - num);
		if (null != patioHandler)
		{
			patioHandler.ActivateBoxes(num);
		}
	}
}

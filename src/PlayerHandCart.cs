/*
 * A hand cart prop that shows one item per carried cap. Start waits for the scene and game
 * singletons, binds to the profile's cart data, subscribes Refresh to the item and ctc events,
 * then hides the object. Spawn places and shows the cart. Update despawns it once the player is
 * more than hideDistance away, using an optional animator trigger followed by a delayed
 * deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ObleDor.Data;
using ObleDor.Event;


public class PlayerHandCart : MonoBehaviour
{
	[SerializeField]
	private float hideDistance = 3f;
	[SerializeField]
	private GameObject[] items;
	[SerializeField]
	private Animator targetAnimator;
	[SerializeField]
	private string despawnTrigger = "Despawn";
	[SerializeField]
	private float despawnDelay = 0.5f;

	private CapBinCartData cartData;
	private List<OverstockCartData> overstockCarts;
	private PlayerCharacter playerCharacter;

	private Transform cachedTransform;
	private bool despawning;
	

	void Awake()
	{
		cachedTransform = transform;
	}


	IEnumerator Start()
	{
		// Wait while our stuff isn't ready yet.
		while (!Singleton<GameSceneManager>.IsActive || !Singleton<GameController>.IsActive) { yield return null; }
		yield return null; // Extra frame, just to be extra safe


		GameProfile gameProfile = Singleton<GameController>.Instance.GameProfile;
		cartData = gameProfile.capBinCart;
		overstockCarts = gameProfile.overstockCarts;
		EventManager em = Singleton<GameSceneManager>.Instance.EventManager;
		em.AddListener("itemAdded", Refresh);
		em.AddListener("itemRemoved", Refresh);
		Singleton<GameController>.Instance.EventManager.AddListener("ctc", Refresh);
		Refresh();

		playerCharacter = Singleton<GameSceneManager>.Instance.PlayerCharacter;

		// The cart stays hidden until Spawn, and Update does not run while it is inactive.
		gameObject.SetActive(false); // Immediately turn ourself off
	}


	public void Spawn(Vector3 position, Vector3 forward)
	{
		cachedTransform.position = position;
		cachedTransform.forward = forward;
		gameObject.SetActive(true);

		// Rebind resets the animator, so a cart reused after a despawn animation starts fresh
		// instead of in its despawn state.
		if (null != targetAnimator)
			targetAnimator.Rebind();

		despawning = false;
	}


	void Update()
	{
		if (null == playerCharacter || despawning)
			{ return; }

		float squareDistance = (playerCharacter.transform.position - cachedTransform.position).sqrMagnitude;
		// Squared distances avoid the square root: with hideDistance 3 the limit is 9, so a player
		// 4 units away (16) starts the despawn.
		if (squareDistance > hideDistance * hideDistance)
		{
			// The flag is set first so later frames don't start another delayed Despawn while one
			// is pending; Spawn clears it.
			despawning = true;

			// Animator-based deactivation if applicable
			if (null != targetAnimator)
				{ targetAnimator.SetTrigger(despawnTrigger); }

			// Coroutine deactivation
			StartCoroutine(CoroutineUtil.InvokeRealtime(Despawn, despawnDelay));
		}
	}


	private void Despawn()
	{
		gameObject.SetActive(false);
	}


	void OnDestroy()
	{
		// Listeners are removed only from managers that are still active, so a manager that is
		// already gone is never touched.
		if (Singleton<GameSceneManager>.IsActive)
		{
			EventManager em = Singleton<GameSceneManager>.Instance.EventManager;
			em.RemoveListener("itemAdded", Refresh);
			em.RemoveListener("itemRemoved", Refresh);
		}
		if (Singleton<GameController>.IsActive)
		{
			Singleton<GameController>.Instance.EventManager.RemoveListener("ctc", Refresh);
		}
	}


	private void Refresh()
	{
		// Visible item count is the cart count plus one per overstock cart being investigated; for
		// example, 2 plus one investigating gives 3, so items 0 to 2 show and the rest hide.
		int capCount = cartData.Count;
		foreach (OverstockCartData overstock in overstockCarts)
		{
			if (overstock.startInvestigating)
			{
				capCount += 1;
			}
		}

		for (int i = 0; i < items.Length; ++i)
		{
			items[i].SetActive(i < capCount);
		}
	}
}

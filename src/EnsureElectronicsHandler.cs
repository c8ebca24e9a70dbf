/*
 * Shows or hides one indicator over this object, depending on whether the game profile needs
 * electronics ensured and nobody is already ensuring them, and hands out store sections in order.
 * Init must run first, since it caches the managers that RefreshState reads.
 */
using UnityEngine;
using ObleDor.Data;

public class EnsureElectronicsHandler : MonoBehaviour {
	public const string EnsureElectronicsIndicatorType = "ensureElectronics";

	[SerializeField] private StoreSection[] targets;
	[SerializeField] private Vector3 indicatorOffset = new Vector3(0, 3, 0);

	private GameController gameController;
	private GameSceneManager gameSceneManager;
	private Indicator indicator;

	public int Count { get { return targets.Length; } }
	public StoreSection[] Targets { get { return targets; } }

	public void Init() {
		gameController = Singleton<GameController>.Instance;
		gameSceneManager = Singleton<GameSceneManager>.Instance;
		RefreshState();
	}

	public void RefreshState() {
		bool ensureElectronics = gameController.GameProfile.ensureElectronicsNeeded;
		bool indicate = ensureElectronics &&
			!gameSceneManager.IsSomeoneEnsuringElectronics();

		// Creating only when none is held, and clearing the field after returning it, keeps at
		// most one indicator across repeated calls.
		if (indicate && null == indicator) {
			indicator = gameSceneManager.IndicatorLayer
				.GetIndicator(
					EnsureElectronicsIndicatorType,
					transform,
					indicatorOffset,
					gameSceneManager.OpenAssignEnsureElectronics
				);
		} else if (!indicate && null != indicator) {
			indicator.Return();
			indicator = null;
		}
	}

	/// <summary>
	/// Counts from the end: with 4 targets, remaining 4 gives targets[0] and remaining 1 gives
	/// targets[3]. Zero or below logs an error and returns the last target; above Count logs an
	/// error and returns the first.
	/// </summary>
	public StoreSection GetNext(int remaining) {
		if (remaining <= 0) {
			Debug.LogError("Bad remaining count: " + remaining, this);
			return targets[targets.Length - 1];
		} else if (remaining > targets.Length) {
			Debug.LogError("Bad remaining count: " + remaining, this);
		} else {
			return targets[targets.Length - remaining];
		}

		return targets[0];
	}
}

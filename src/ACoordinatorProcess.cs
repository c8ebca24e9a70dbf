using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// abstract coordinator process.
/// determines what abstractions this is required for a general coordinator process
/// </summary>
public abstract class ACoordinatorProcess : MonoBehaviour {
	protected GameController gameController = null;
	protected GameSceneManager gameSceneManager = null;
	protected GameProfile gameProfile = null;
	protected GameProperties gameProperties = null;

	/// <summary>
	/// The same dictionary as the profile's gameKeys, so writes land directly in the profile.
	/// </summary>
	Dictionary<string, object> gameKeys = null;

	bool initted = false;
	public bool Initted { get { return initted; } }

	/// figures out all the pieces i need for the current game profile.
	public virtual void Init() {
		// Must run before any game key access, since gameKeys is null until then.
		gameController = GameController.Instance;
		gameSceneManager = GameSceneManager.Instance;
		gameProfile = gameController.GameProfile;
		gameKeys = gameProfile.gameKeys;
		gameProperties = GameProperties.Instance;

		initted = true;
	}

	/// <summary>
	/// interface for cleaning up the process.
	/// </summary>
	public virtual void SceneLeave() {

	}

	protected void WriteGameKey<T>(string key, T value) {
		gameKeys[key] = value;
	}

	protected T GetGameKey<T>(string name) {
		object val;
		if (gameKeys.TryGetValue(name, out val)) {
			// A missing key gives default(T). A stored value of another type makes the cast throw.
			return (T)val;
		}
		return default(T);
	}

	protected void RemoveGameKey(string name) {
		gameKeys.Remove(name);
	}
}

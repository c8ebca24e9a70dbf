using System;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Debug;

/// <summary>
/// The helper functions.
/// </summary>
public static class AssetManager
{
	/// <summary>
	/// Instantiate the specified resourcePath and retObject.
	/// </summary>
	/// <param name="resourcePath">Resource path.</param>
	/// <param name="retObject">Ret object.</param>
	public static bool Instantiate(string resourcePath, out GameObject retObject)
	{
		GameObject useObject = null;
		
		// A missing path makes Resources.Load return null and Instantiate throw, which lands in
		// the catch and yields false.
		try
		{
			UnityEngine.Object resource = Resources.Load(resourcePath);
			// A resource that is not a GameObject becomes null here, so the method returns false
			// without logging.
			useObject = UnityEngine.Object.Instantiate(resource) as GameObject;
		}
		catch (Exception e)
		{
			Debugger.LogWarning("Unable to load resource: " + resourcePath);
			Debugger.LogWarning("Reason: " + e.Message);
			retObject = null;
			return false;
		}

		retObject = useObject;
		return (null != retObject);
	}
	
	/// <summary>
	/// Instantiate the specified resourcePath and retObject.
	/// </summary>
	/// <param name="resourcePath">Resource path.</param>
	/// <param name="retObject">Ret object.</param>
	public static bool Instantiate<T>(string resourcePath, out T retObject) where T : MonoBehaviour
	{
		GameObject useObject = null;
        
		try
		{
			UnityEngine.Object resource = Resources.Load(resourcePath);
			useObject = UnityEngine.Object.Instantiate(resource) as GameObject;
		}
		catch (Exception e)
		{
			Debugger.LogWarning("Unable to load resource: " + resourcePath);
			Debugger.LogWarning("Reason: " + e.Message);
			retObject = default(T);
			return false;
		}

		// Also false when the spawned object has no T component.
		retObject = useObject.GetComponent<T>();
		return (null != retObject);
	}

	/// <summary>
	/// Instantiates the asset.
	/// </summary>
	/// <returns><c>true</c>, if asset was instantiated, <c>false</c> otherwise.</returns>
	/// <param name="resourcePath">Resource path.</param>
	/// <param name="retObject">Ret object.</param>
	public static bool InstantiateAsset<T>(string resourcePath, out T retObject) where T : UnityEngine.Object
	{
		T useObject = null;
		
		try
		{
			// This only loads the asset and never instantiates it; a missing path returns null
			// rather than throwing.
			useObject = Resources.Load<T>(resourcePath);
		}
		catch (Exception e)
		{
			Debugger.LogWarning("Unable to load resource: " + resourcePath);
			Debugger.LogWarning("Reason: " + e.Message);
			retObject = default(T);
			return false;
		}

		retObject = useObject;
		return (null != retObject);
	}
	
	/// <summary>
	/// Releases the amount of memory using Destroy().
	/// </summary>
	/// <param name="go">Go.</param>
	public static void Destroy(GameObject go)
	{
		// Unity destroys the object at the end of the frame, not immediately.
		UnityEngine.Object.Destroy(go);
	}

	public static bool LoadSprite(string url, out Sprite retSprite)
	{
		// A null or empty url returns false without touching Resources.
		if (!string.IsNullOrEmpty(url))
		{
			Sprite useSprite = null;

			if (InstantiateAsset(url, out useSprite))
			{
				retSprite = useSprite;
				return true;
			}
		}

		retSprite = null;
		return false;
	}
}

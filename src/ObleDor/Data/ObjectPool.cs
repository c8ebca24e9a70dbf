using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// Reusable ObjectPool. Instances of prefab are created on demand when no inactive instance is available.
    /// </summary>
    [Serializable]
    public class ObjectPool
    {
        /// <summary>
        /// The prefab to represent in pool.
        /// </summary>
        [SerializeField]
        private GameObject prefab;

        /// <summary>
        /// The instantiated represenations of prefabs.
        /// </summary>
        private List<GameObject> instantiated = new List<GameObject>();

        /// <summary>
        /// Parameterless constructor lets Unity serialization create the pool; prefab then comes
        /// from the serialized field.
        /// </summary>
        public ObjectPool() { }

        /// <summary>
        /// Initialise pool with prefab.
        /// </summary>
        /// <param name="prefab">Prefab to load out.</param>
        public ObjectPool(GameObject prefab)
        {
            this.prefab = prefab;
        }

        /// <summary>
        /// Load in a prefab from the pool and retrieve relevant component of template type specifed.
        /// </summary>
        /// <typeparam name="T">Template type of an instantiated component.</typeparam>
        /// <returns>An instantiated object from pool that has the componnent of template type attached.</returns>
        public T Load<T>() where T : MonoBehaviour
        {
            GameObject go = Load();
            // Throws if prefab is unset, since Load then returns null.
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Load in a prefab from the pool.
        /// </summary>
        public GameObject Load()
        {
            if (null == this.prefab)
            {
                return null;
            }

            GameObject instance = GetInstance();
            instance.SetActive(true);
            instance.SendMessage("OnPoolLoad", SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        /// <summary>
        /// Unloads prefab and returns back to pool.
        /// </summary>
        /// <param name="obj">Instantiated object.</param>
        public void Unload<T>(T obj) where T : MonoBehaviour
        {
            if (null == obj)
            {
                return;
            }

            Unload(obj.gameObject);
        }

        /// <summary>
        /// Unloads prefab and returns back to pool.
        /// </summary>
        /// <param name="go">Instantiated object.</param>
        public void Unload(GameObject go)
        {
            if (null == go)
            {
                return;
            }

            // The instance stays listed; deactivating it is what makes it available to GetInstance
            // again.
            go.SendMessage("OnPoolUnload", SendMessageOptions.DontRequireReceiver);
            go.SetActive(false);
        }

        /// <summary>
        /// Retrieved available prefab object from pool. A new prefab is created if no instance available.
        /// </summary>
        private GameObject GetInstance()
        {
            GameObject instance = null;

            for (int i = 0; i < instantiated.Count; i++)
            {
                instance = instantiated[i];

                // Any inactive instance counts as free, so an object deactivated by other code is
                // handed out too.
                if (!instance.activeSelf)
                {
                    return instance;
                }
            }

            // Created under no parent, at the prefab's own position and rotation.
            instance = UnityEngine.Object.Instantiate(prefab);
            instantiated.Add(instance);

            return instance;
        }
    }
}

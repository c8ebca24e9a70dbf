using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// Scene singleton keeping a list of instances per prefab; free instances are the inactive ones
    /// parented under this object.
    /// </summary>
    public class GameObjectPool : Singleton<GameObjectPool>
    {
        private Dictionary<GameObject, List<GameObject>> instantiated = new Dictionary<GameObject, List<GameObject>>();

        /// <summary>
        /// Load in a prefab from the pool.
        /// </summary>
        public T Load<T>(GameObject prefab) where T : MonoBehaviour
        {
            if (null == prefab)
            {
                return null;
            }

            GameObject go = Load(prefab);
            // Returns null if the instance lacks a component of type T.
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Load in a prefab from the pool and retrieve relevant component of template type specifed.
        /// </summary>
        /// <param name="prefab">Object prefab.</param>
        public T Load<T>(T prefab) where T : MonoBehaviour
        {
            if (null == prefab)
            {
                return null;
            }

            return Load<T>(prefab.gameObject);
        }

        /// <summary>
        /// Load in a prefab from the pool and retrieve relevant component of template type specifed.
        /// </summary>
        /// <param name="prefab">Object prefab.</param>
        public GameObject Load(GameObject prefab)
        {
            if (null == prefab)
            {
                return null;
            }

            GameObject instance = GetInstance(prefab);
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

            // Parenting under the pool is half of what marks an object as free for GetInstance;
            // the other half is being inactive.
            go.transform.SetParent(transform, false);
            go.SendMessage("OnPoolUnload", SendMessageOptions.DontRequireReceiver);
            // SendMessage happens before deactivation so OnPoolUnload handlers still run on an
            // active object.
            go.SetActive(false);
        }

        /// <summary>
        /// Return an instantiated effect back to the pool.
        /// Caller requires a monobehaviour script receiver at least with OnPoolLoad or OnPoolUnload functions attached to listen to these.
        /// </summary>
        /// <param name="go">The target game object</param>
        /// <param name="time">The time to wait before unloading.</param>
        public void Return<T>(T obj, float time) where T : MonoBehaviour
        {
            if (null == obj)
            {
                return;
            }

            Return(obj.gameObject, time);
        }

        /// <summary>
        /// Return an instantiated effect back to the pool.
        /// Caller requires a monobehaviour script receiver at least with OnPoolLoad or OnPoolUnload functions attached to listen to these.
        /// </summary>
        /// <param name="go">The target game object</param>
        /// <param name="time">The time to wait before unloading.</param>
        public void Return(GameObject go, float time)
        {
            if (null == go)
            {
                return;
            }

            // Times below float.Epsilon, including zero and negatives, unload at once instead of
            // starting a coroutine.
            if (time < float.Epsilon)
            {
                Unload(go);
            }
            else
            {
                // The delay runs on this pool's GameObject and stops if the pool is destroyed or
                // disabled.
                StartCoroutine(_Return(go, time));
            }
        }

        /// <summary>
        /// Retrieved available prefab object from pool. A new prefab is created if no instance available.
        /// </summary>
        private GameObject GetInstance(GameObject prefab)
        {
            GameObject instance = null;
            List<GameObject> instances = null;

            // Keyed by the prefab reference, so each distinct source object has its own list.
            if (!instantiated.TryGetValue(prefab, out instances))
            {
                instances = new List<GameObject>();
                instantiated.Add(prefab, instances);
            }

            for (int i = 0; i < instances.Count; i++)
            {
                instance = instances[i];

                if (instance == null)
                {
                    instances.RemoveAt(i--);
                    continue;
                }

                // An inactive object moved elsewhere, such as one still held by a
                // ContentPopulator, is not handed out again.
                if (!instance.activeSelf && instance.transform.parent == transform)
                {
                    return instance;
                }
            }

            // New instances are parented under the pool before Load activates them.
            instance = GameObject.Instantiate(prefab);
            instance.transform.SetParent(transform, false);
            instances.Add(instance);

            return instance;
        }

        /// <summary>
        /// Scaled time: a delayed return waits forever while timeScale is 0.
        /// </summary>
        private IEnumerator _Return(GameObject go, float time)
        {
            yield return new WaitForSeconds(time);
            Unload(go);
        }
    }
}

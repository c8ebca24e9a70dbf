using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// One CircleObjectPool per prefab, each capped at the limit passed on that prefab's first
    /// Load.
    /// </summary>
    public class CirclePoolManager : Singleton<CirclePoolManager>
    {
        private Dictionary<GameObject, CircleObjectPool> instantiated = new Dictionary<GameObject, CircleObjectPool>();

        /// <summary>
        /// Load in a prefab from the pool.
        /// </summary>
        public T Load<T>(GameObject prefab, int limit) where T : MonoBehaviour
        {
            if (null == prefab)
            {
                return null;
            }

            GameObject go = Load(prefab, limit);
            // Returns null if the instance lacks a component of type T.
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Load in a prefab from the pool.
        /// </summary>
        public T Load<T>(T prefab, int limit) where T : MonoBehaviour
        {
            if (null == prefab)
            {
                return null;
            }

            return Load<T>(prefab.gameObject, limit);
        }

        /// <summary>
        /// Load in a prefab from the pool and retrieve relevant component of template type specifed.
        /// </summary>
        /// <param name="prefab">Object prefab.</param>
        public GameObject Load(GameObject prefab, int limit)
        {
            if (null == prefab)
            {
                return null;
            }

            // Later calls with a different limit for the same prefab are ignored; the first limit
            // stays.
            GameObject instance = GetInstance(prefab, limit);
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

            // Reparenting under the manager keeps unloaded objects together, but it does not
            // return them to any free list; reuse is strictly oldest-first.
            go.transform.SetParent(transform, false);
            go.SendMessage("OnPoolUnload", SendMessageOptions.DontRequireReceiver);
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
                // The delayed unload runs on this manager, so it is cancelled if the manager is
                // destroyed or disabled first.
                StartCoroutine(_Return(go, time));
            }
        }

        /// <summary>
        /// Retrieved available prefab object from pool. A new prefab is created if no instance available.
        /// </summary>
        private GameObject GetInstance(GameObject prefab, int limit)
        {
            CircleObjectPool pool = null;

            // The prefab asset reference is the key, so a scene instance passed as prefab gets a
            // separate pool.
            if (!instantiated.TryGetValue(prefab, out pool))
            {
                pool = new CircleObjectPool(prefab, limit);
                instantiated.Add(prefab, pool);
            }

            return pool.Load(prefab);
        }

        private IEnumerator _Return(GameObject go, float time)
        {
            // Scaled time: a delayed return never completes while timeScale is 0.
            yield return new WaitForSeconds(time);
            Unload(go);
        }
    }
}

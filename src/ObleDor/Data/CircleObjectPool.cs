using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObleDor.Data
{
    /// <summary>
    /// Reusable CircleObjectPool. Instances of prefab are created on demand until the limit is reached, after which the oldest instance is reused.
    /// </summary>
    [Serializable]
    public class CircleObjectPool
    {
        /// <summary>
        /// The prefab to represent in pool.
        /// </summary>
        private GameObject prefab;

        /// <summary>
        /// The instantiated represenations of prefabs.
        /// </summary>
        private Queue<GameObject> instantiated;
        /// <summary>
        /// Upper count limit on how many instances are created for prefab.
        /// </summary>
        private int limit = -1;

        /// <summary>
        /// Get prefab.
        /// </summary>
        public GameObject Prefab
        {
            // Fixed at construction; Load takes its own prefab argument, which is what actually
            // gets instantiated.
            get
            {
                return prefab;
            }
        }

        /// <summary>
        /// Get limit.
        /// </summary>
        public int Limit
        {
            get
            {
                return limit;
            }
        }

        /// <summary>
        /// Initialise pool with prefab and the upper limit of instances.
        /// </summary>
        /// <param name="prefab">Prefab to load out.</param>
        /// <param name="limit">Upper count limit of instances.</param>
        public CircleObjectPool(GameObject prefab, int limit)
        {
            // Instances are created on demand until limit exist, after which the oldest is reused
            // in turn even while still active.
            this.prefab = prefab;
            this.limit = limit;
            // A negative limit throws here, since the Queue capacity cannot be negative.
            instantiated = new Queue<GameObject>(limit);
        }

        /// <summary>
        /// Load in a prefab from the pool.
        /// </summary>
        public GameObject Load(GameObject prefab)
        {
            if (null == prefab)
            {
                return null;
            }

            GameObject instance = GetInstance(prefab);
            instance.SetActive(true);
            // DontRequireReceiver lets pooled objects skip the OnPoolLoad handler without logging
            // an error.
            instance.SendMessage("OnPoolLoad", SendMessageOptions.DontRequireReceiver);
            return instance;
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

            go.SendMessage("OnPoolUnload", SendMessageOptions.DontRequireReceiver);
            // The instance stays in the queue, so unloading only deactivates it; the object is
            // reused when its turn comes round.
            go.SetActive(false);
        }

        /// <summary>
        /// Retrieved available prefab object from pool. A new prefab is created if the limit is not yet reached.
        /// </summary>
        private GameObject GetInstance(GameObject prefab)
        {
            GameObject instance = null;

            // Count never exceeds limit, so equality means full: the oldest is dequeued and
            // re-enqueued at the back, whatever its active state. With limit 3 the fourth Load
            // reuses the first instance.
            if (limit == instantiated.Count)
            {
                instance = instantiated.Dequeue();
            }
            else
            {
                // A limit of 0 never reaches equality once the queue holds an instance, so the
                // pool keeps growing without bound.
                instance = UnityEngine.Object.Instantiate(prefab);
            }

            instantiated.Enqueue(instance);

            return instance;
        }
    }
}

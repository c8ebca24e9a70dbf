/*
 * Keeps a list of prefab instances taken from the shared GameObjectPool singleton and placed under
 * parentTransform. Get adds an instance to the list, while Return and Clear hand instances back to
 * the pool. Items must be returned through this class so the list matches what is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using ObleDor.Data;
using Object = UnityEngine.Object;

namespace ObleDor.UI
{
    public class ContentPopulator : MonoBehaviour
    {
        public Transform parentTransform;

        public GameObject prefab;

        private List<GameObject> populatedItems = new List<GameObject>();

        public int ActiveCount { get { return populatedItems.Count; } }

        public List<GameObject> Items { get { return populatedItems; } }

        public GameObject this[int idx]
        {
            get
            {
                if (null != populatedItems && populatedItems.Count > idx)
                {
                    return populatedItems[idx];
                }

                return null;
            }
        }

        public GameObject Get()
        {
            GameObject pooledObject = GameObjectPool.Instance.Load(prefab);
            if (null != pooledObject)
            {
                pooledObject.SetActive(true);
                // Passing false keeps the prefab's local layout under the new parent instead of
                // preserving its world position.
                pooledObject.transform.SetParent(parentTransform, false);
                populatedItems.Add(pooledObject);
            }
            return pooledObject;
        }

        public T Get<T>() where T : MonoBehaviour
        {
            return Get().GetComponent<T>();
        }

        public void Return<T>(T t) where T : MonoBehaviour
        {
            Return(t.gameObject);
        }

        public void Return(GameObject go)
        {
            populatedItems.Remove(go);
            GameObjectPool.Instance.Unload(go);
        }

        public void Clear()
        {
            foreach (GameObject item in populatedItems)
            {
                GameObjectPool.Instance.Unload(item);
            }

            // The list is emptied after the loop because it cannot change while being enumerated.
            populatedItems.Clear();
        }
    }
}

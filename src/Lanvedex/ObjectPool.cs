using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Reuses copies of prefabs: Spawn takes an idle copy (or makes one), Recycle puts it back.
    /// </summary>
    public static class ObjectPool
    {
        private static readonly Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
        private static readonly Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

        public static GameObject Spawn(GameObject prefab, Transform parent)
        {
            return Spawn(prefab, parent, prefab.transform.localPosition, prefab.transform.localScale);
        }

        public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position)
        {
            return Spawn(prefab, parent, position, prefab.transform.localScale);
        }

        public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Vector3 scale)
        {
            List<GameObject> list;
            if (!pooledObjects.TryGetValue(prefab, out list))
            {
                list = new List<GameObject>();
                pooledObjects.Add(prefab, list);
            }

            GameObject obj = null;
            while (obj == null && list.Count > 0)
            {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
            if (obj == null)
            {
                obj = Object.Instantiate(prefab);
            }

            Transform trans = obj.transform;
            trans.SetParent(parent, false);
            trans.localPosition = position;
            trans.localScale = scale;
            obj.SetActive(true);
            spawnedObjects[obj] = prefab;
            return obj;
        }

        public static T Spawn<T>(T prefab) where T : Component
        {
            return Spawn(prefab.gameObject, null).GetComponent<T>();
        }

        public static T Spawn<T>(T prefab, Transform parent) where T : Component
        {
            return Spawn(prefab.gameObject, parent).GetComponent<T>();
        }

        public static T Spawn<T>(T prefab, Transform parent, Vector3 position) where T : Component
        {
            return Spawn(prefab.gameObject, parent, position).GetComponent<T>();
        }

        public static void Recycle(GameObject obj)
        {
            GameObject prefab;
            if (spawnedObjects.TryGetValue(obj, out prefab))
            {
                spawnedObjects.Remove(obj);
                obj.SetActive(false);
                obj.transform.SetParent(null, false);
                pooledObjects[prefab].Add(obj);
            }
            else
            {
                Object.Destroy(obj);
            }
        }

        public static void Recycle<T>(T component) where T : Component
        {
            Recycle(component.gameObject);
        }
    }
}

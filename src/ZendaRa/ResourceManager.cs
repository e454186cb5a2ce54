/*
 * Pools GameObjects by resource path. GetObjectFromPool reuses a free object when one exists, or
 * else instantiates at least one new copy, adds the given PoolObject type and calls its InitOnce.
 * ReturnObjectToPool deactivates an object and puts it back into the list for its path. Yielders
 * likewise caches one WaitForSeconds per duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZendaRa
{
    /// <summary>
    /// 对象池中的对象，创建时InitOnce只调用一次
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        public virtual void InitOnce()
        {
        }
    }

    /// <summary>
    /// 缓存WaitForSeconds，避免重复创建
    /// </summary>
    public static class Yielders
    {
        private static readonly Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

        public static WaitForSeconds GetWaitForSeconds(float seconds)
        {
            WaitForSeconds wait;
            // Keys are exact floats, so 0.1f and a computed 0.1000001f get separate instances.
            if (!waits.TryGetValue(seconds, out wait))
            {
                waits[seconds] = wait = new WaitForSeconds(seconds);
            }
            return wait;
        }
    }

    /// <summary>
    /// 资源管理器，对象池
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        private readonly Dictionary<string, List<GameObject>> freeObjects = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<GameObject, string> objectPaths = new Dictionary<GameObject, string>();

        public GameObject GetObjectFromPool(string path, bool autoActive, int autoCreate, Type poolObjectType)
        {
            List<GameObject> free;
            if (!freeObjects.TryGetValue(path, out free))
            {
                freeObjects[path] = free = new List<GameObject>();
            }
            // Objects destroyed with their scene are dropped.
            free.RemoveAll(obj => obj == null);
            // autoCreate below 1 still creates one object; for example, autoCreate 3 on an empty
            // pool creates three, returns one and keeps two free.
            if (free.Count == 0)
            {
                GameObject prefab = Resources.Load<GameObject>(path);
                for (int i = 0; i < Math.Max(autoCreate, 1); i++)
                {
                    GameObject obj = Object.Instantiate(prefab);
                    ((PoolObject)obj.AddComponent(poolObjectType)).InitOnce();
                    obj.SetActive(false);
                    objectPaths[obj] = path;
                    free.Add(obj);
                }
            }
            // The most recently freed object is handed out first.
            GameObject pooled = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            if (autoActive)
            {
                pooled.SetActive(true);
            }
            return pooled;
        }

        public void ReturnObjectToPool(GameObject obj)
        {
            obj.SetActive(false);
            // Uses the path recorded at creation; an object that did not come from
            // GetObjectFromPool throws KeyNotFoundException.
            freeObjects[objectPaths[obj]].Add(obj);
        }
    }
}

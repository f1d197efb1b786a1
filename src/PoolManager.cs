/*
 * Reuses GameObjects by name: RecycleObj deactivates an object and files it under its name, and
 * CreatePool hands back a pooled one or, when none is left, instantiates a prefab loaded from
 * Resources under a folder picked by PoolType. Loaded prefabs are cached by name, and new
 * instances are named to match the pool key so they return to the same list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum PoolType
{
    None,
    Weapon,
    Bullet,
    Object,
    Effect,
    Map
}

public class PoolManager : Singleton<PoolManager>
{

    public GameObject CreatePool(string objName, Transform parent)
    {
        return CreatePool(objName, PoolType.None, parent);
    }

    /// <summary>
    /// A pooled object is reused from the front of its name's list; parent is applied only to new
    /// instances, so a reused object keeps the parent it had when recycled.
    /// </summary>
    public GameObject CreatePool(string objName, PoolType type = PoolType.None, Transform parent = null)
    {
        GameObject obj = null;
        if (_poolDic.ContainsKey(objName) && _poolDic[objName].Count > 0)
        {
            obj = _poolDic[objName][0];
            // An entry destroyed while pooled compares as null in Unity; it is dropped and the
            // call retries with the rest of the list.
            if (obj)
            {
                obj.SetActive(true);
                _poolDic[objName].Remove(obj);
                return obj;
            }
            else
            {
                _poolDic[objName].RemoveAt(0);
                return CreatePool(objName, type, parent);
            }
        }
        else {
            GameObject prefab = null;
            if (_prefabs.ContainsKey(objName))
            {
                prefab = _prefabs[objName];
            }
            else
            {
                // The folder is chosen by type only the first time a name is loaded; PoolType.None
                // leaves the path empty, so the name is looked up at the Resources root.
                string path = "";
                switch (type)
                {
                    case PoolType.Weapon:
                        path = "Entities/Prefabs/Weapon/";
                        break;
                    case PoolType.Bullet:
                        path = "Entities/Prefabs/Bullets/";
                        break;
                    case PoolType.Object:
                        path = "Entities/Prefabs/";
                        break;
					case PoolType.Effect:
						path = "Effect/";
						break;
                    case PoolType.Map:
                        path = "Entities/Prefabs/Map/";
                        break;
                }
                prefab = Resources.Load<GameObject>(path + objName);
                _prefabs.Add(objName, prefab);
            }
            obj = Instantiate(prefab, parent);
            // Renaming drops the "(Clone)" suffix Instantiate adds, so RecycleObj files the object
            // under the same key CreatePool looks up.
            obj.name = objName;
            return obj;
        }

    }

    public void RecycleObj(GameObject obj)
    {
        if (!obj) {
            return;
        }
        obj.SetActive(false);
        if (_poolDic.ContainsKey(obj.name))
        {
            _poolDic[obj.name].Add(obj);
        }
        else
        {
            _poolDic.Add(obj.name, new List<GameObject>() { obj });
        }
    }

    /// <summary>
    /// Only pooled, inactive objects are destroyed; objects handed out and not recycled are not
    /// tracked here.
    /// </summary>
    public void DestroyAllObj()
    {
        foreach (List<GameObject> lis in _poolDic.Values)
        {
            for (int i = 0; i < lis.Count; i++)
            {
                GameObject.Destroy(lis[i]);
            }
        }
        _poolDic.Clear();
    }

    public void DestroyObj(GameObject obj)
    {
        if (_poolDic.ContainsKey(obj.name))
        {
            _poolDic[obj.name].Remove(obj);
        }
        GameObject.Destroy(obj);
    }

    public Dictionary<string, List<GameObject>> _poolDic = new Dictionary<string, List<GameObject>>();

    private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
}

/*
 * Keeps reusable copies of one prefab behind a static instance. Start builds pooledAmount inactive
 * copies. GetPooledObject hands out the first inactive copy. Failing that, and if willGrow is set,
 * it makes a new copy until maxPooledAmount exist; otherwise it returns null. Callers activate
 * what they get, and deactivating an object puts it back in the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour {

    public static ObjectPooler currentInstance;
    public GameObject pooledObject;
    public int pooledAmount = 20;
    public int maxPooledAmount = 50;
    public bool willGrow = true;
    List<GameObject> pooledObjects;

    void Start() {

        if (currentInstance == null)
        {
            currentInstance = this;
        }
        else
        {
            Destroy(this);
        }

        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObject);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }

    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }  
        }

        if (willGrow && (pooledObjects.Count < maxPooledAmount))
        {
            GameObject obj = Instantiate(pooledObject);
            pooledObjects.Add(obj);
            return obj;
        }
        return null;

    }
    
}

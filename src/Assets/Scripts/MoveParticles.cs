/*
 * Object pool for a single prefab, reached through the static instance set in Awake. Start fills
 * the pool with poolAmount inactive copies under this transform. GetPooledObject returns the first
 * inactive copy, otherwise a new inactive copy when willGrow is set, or null. Callers activate the
 * object themselves, and it counts as free again once deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveParticles : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake is the one reachable here.
    /// </summary>
    public static MoveParticles instance;
    
    public GameObject pooledObject;
    List<GameObject> pooledObjects;
    public int poolAmount = 2;
    public bool willGrow = true;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        pooledObjects = new List<GameObject>();
        for(var i = 0; i < poolAmount; i++)
        {
            //Add Object To Parent
            GameObject obj = Instantiate(pooledObject, transform);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }

    /// <summary>
    /// Must not be called before Start has built the list.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for(var i = 0; i < pooledObjects.Count; i++)
        {
            // activeInHierarchy also treats a copy under an inactive parent as free.
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }

        if (willGrow)
        {
            //Add Object To Parent
            GameObject obj = Instantiate(pooledObject, transform);
            pooledObjects.Add(obj);
            obj.SetActive(false);
            return obj;
        }

        return null;
    }
}

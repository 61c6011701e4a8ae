/*
 * Keeps tagged queues of prebuilt objects. Start instantiates each configured pool as inactive
 * children of this manager, and SpawnFromPool hands them out in rotation. Awake stores the
 * instance in a static field that other scripts use to reach it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour
{
    public const string strTagPsRainbowBeam = "ps-rainbow-beam";
    public const string strTagPsRainbowHit = "ps-rainbow-hit";
    public const string strTagPsRainbowGlow = "ps-rainbow-glow";

    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    #region Singleton
    public static ObjectPoolManager instance;
    #endregion

    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;

    private Vector3 recyclePos = new Vector3(0f, 1000f);

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools)
        {
            Queue<GameObject> objectPool = new Queue<GameObject>();

            for (int i = 0; i < pool.size; i++)
            {
                GameObject obj = Instantiate(pool.prefab);
                obj.transform.SetParent(transform);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }

            // Dictionary.Add throws on a duplicate tag, so every configured tag must be unique.
            poolDictionary.Add(pool.tag, objectPool);
        }
    }


    public GameObject SpawnFromPool(string tag, Vector3 position)
    {
        if (!poolDictionary.ContainsKey(tag))
        {
            Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
            return null;
        }

        // A pool configured with size zero has an empty queue, and Dequeue throws.
        GameObject objectToSpawn = poolDictionary[tag].Dequeue();

        objectToSpawn.SetActive(true);
        objectToSpawn.transform.position = position;

        IPooledObject pooledObj = objectToSpawn.GetComponent<IPooledObject>();

        if (pooledObj != null)
        {
            // Runs after activation and positioning, so the object can reset itself at its new
            // place.
            pooledObj.OnObjectSpawn();
        }

        // The object goes straight back to the end of the queue, so a pool cycles: with size 3 the
        // fourth spawn reuses the first object even if it is still showing.
        poolDictionary[tag].Enqueue(objectToSpawn);

        return objectToSpawn;
    }

    /// <summary>
    /// Parks the object inactive at y 1000 under this manager; the queues are left untouched
    /// because spawned objects never leave them.
    /// </summary>
    public void Recycle(GameObject g)
    {
        g.transform.SetParent(transform);
        g.transform.position = recyclePos;
        g.SetActive(false);
    }
}

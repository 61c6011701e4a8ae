/*
 * A growable pool of one prefab. GetPooledObject returns the first inactive instance; if every
 * instance is active, it adds a new one when willGrow is set and otherwise returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class RewardCoins : MonoBehaviour {
    public static RewardCoins instance;

    [SerializeField] private GameObject pooledObject;
    public int poolAmount = 2;
    public bool willGrow = true;

    private List<GameObject> pool;

    private void Awake() {
        instance = this;
    }

    private void Start() {
        pool = new List<GameObject>();

        for (int i = 0; i < poolAmount; ++i) {
            GameObject go = Instantiate(pooledObject, transform);
            go.SetActive(false);
            pool.Add(go);
        }
    }

    public GameObject GetPooledObject() {
        for (int i = 0; i < pool.Count; ++i) {
            if (pool[i].activeInHierarchy == false) {
                return pool[i];
            }
        }

        // Objects are returned inactive and count as free until the caller activates them, so two
        // calls with no activation between them return the same object.
        if (willGrow) {
            GameObject go = Instantiate(pooledObject, transform);
            pool.Add(go);
            go.SetActive(false);
            return go;
        }

        return null;
    }
}

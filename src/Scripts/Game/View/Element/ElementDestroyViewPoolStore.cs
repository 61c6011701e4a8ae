using UnityEngine;
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.framework.api;
using strange.extensions.pool.impl;

/// <summary>
/// Keeps one pool per prototype, so repeated calls with the same prototype share a single pool.
/// </summary>
public sealed class ElementDestroyViewPoolStore
{
    public ElementDestroyViewPoolStore()
    {
        poolMap = new Dictionary<int, IPool<GameObject>>(8);
    }

    private Dictionary<int, IPool<GameObject>> poolMap;

    /// <summary>
    /// Takes a MonoBehaviour prototype, creates a pool from it, maps it against the hashCode of the prototype.
    /// Therefore, for each instance of an old ElementDestroyView a new pool is needed!
    /// Parent must not be null.
    /// </summary>
    /// <param name="prototype">MonoBehaviour prototype to be used for pool instances</param>
    /// <param name="parent">Transform as parent. Must NOT be null!</param>
    /// <param name="capacity">int as pool instance capacity.</param>
    /// <returns></returns>
    public IPool<GameObject> GetPool(ElementDestroyView prototype, Transform parent, int capacity = 0)
    {
        IPool<GameObject> pool = null;

        if (prototype != null)
        {
            // The key is the prototype object's hash code, so two distinct prototype objects get
            // separate pools.
            int prototypeId = prototype.GetHashCode();
            // A null prototype returns null and creates nothing.
            poolMap.TryGetValue(prototypeId, out pool);

            if (pool == null)
            {
                if(prototype.gameObject != null)
                {
                    pool = new QueuePool<GameObject>();

                    ElementDestroyViewInstanceProvider instanceProvider =
                        new ElementDestroyViewInstanceProvider(prototype.gameObject, parent);
                    pool.instanceProvider = instanceProvider;
                    // INCREMENT makes the pool grow by one instance each time it runs dry.
                    pool.inflationType = PoolInflationType.INCREMENT;
                    // Capacity pre-fills only when the pool is first created; later calls return
                    // the cached pool and ignore capacity.
                    if (capacity > 0)
                    {
                        pool.Add(capacity);
                    }

                    poolMap[prototypeId] = pool;
                }
            }
        }

        return pool;
    }
}

/// <summary>
/// Clones the prototype under the stored parent. The requested type is ignored and a GameObject, or
/// null, is always returned.
/// </summary>
internal class ElementDestroyViewInstanceProvider :  IInstanceProvider
{
    private GameObject prototype;
    private Transform parent;

    public ElementDestroyViewInstanceProvider(GameObject prototype, Transform parent)
    {
        this.prototype = prototype;
        this.parent = parent;
    }

    public T GetInstance<T>()
    {
        return (T)GetInstance(typeof(T));
    }

    public object GetInstance(System.Type key)
    {
        GameObject instance = null;
        if (prototype != null)
        {
            instance = Object.Instantiate(prototype, parent);
        }

        return instance;
    }
}

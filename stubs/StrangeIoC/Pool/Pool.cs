// Stand-in for StrangeIoC's strange.extensions.pool.impl (Pool, QueuePool<T>): a small working pool written from the game's calls.
using System;
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.framework.api;

namespace strange.extensions.pool.impl
{
    public class Pool : IPool
    {
        // Every instance the pool holds, and the ones that are not handed out.
        private readonly HashSet<object> instances = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<object> availableSet = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly Stack<object> available = new Stack<object>();

        public Pool()
        {
        }

        public IInstanceProvider instanceProvider { get; set; }
        public PoolInflationType inflationType { get; set; }
        // The type asked of the instance provider.
        public Type poolType { get; set; }

        public virtual IManagedList Add(object value)
        {
            instances.Add(value);
            if (availableSet.Add(value))
            {
                putAvailable(value);
            }
            return this;
        }

        // An available instance, else new ones from the instance provider as the inflation type says (null if it makes none).
        public virtual object GetInstance()
        {
            if (availableSet.Count == 0)
            {
                if (instanceProvider == null)
                {
                    throw new InvalidOperationException(string.Format("Pool of {0}: empty and no instanceProvider.", poolType != null ? poolType.FullName : "?"));
                }
                int count = inflationType == PoolInflationType.DOUBLE ? Math.Max(1, instances.Count) : 1;
                for (int i = 0; i < count; i++)
                {
                    object instance = instanceProvider.GetInstance(poolType);
                    if (instance != null)
                    {
                        Add(instance);
                    }
                }
                if (availableSet.Count == 0)
                {
                    return null;
                }
            }
            object taken = takeAvailable();
            availableSet.Remove(taken);
            return taken;
        }

        public virtual void ReturnInstance(object value)
        {
            if (value != null)
            {
                Add(value);
            }
        }

        protected virtual void putAvailable(object value)
        {
            available.Push(value);
        }

        protected virtual object takeAvailable()
        {
            return available.Pop();
        }
    }

    // Hands out the instance that has waited longest.
    public class QueuePool<T> : Pool, IPool<T>
    {
        private readonly Queue<object> queue = new Queue<object>();

        public QueuePool()
        {
            poolType = typeof(T);
        }

        public new T GetInstance()
        {
            return (T)base.GetInstance();
        }

        protected override void putAvailable(object value)
        {
            queue.Enqueue(value);
        }

        protected override object takeAvailable()
        {
            return queue.Dequeue();
        }
    }
}

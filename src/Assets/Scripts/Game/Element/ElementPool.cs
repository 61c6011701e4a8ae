/*
 * Pools elements and calls onInstantiated on each IElement the pool hands out; the generic form
 * only sets poolType to T and casts results.
 */
using strange.extensions.pool.api;
using strange.extensions.pool.impl;

public class ElementPool<T> : ElementPool, IPool<T> where T : IElement
{
    public ElementPool()
    {
        poolType = typeof(T);
    }

    public new T GetInstance()
    {
        return (T)base.GetInstance();
    }

}

public class ElementPool : Pool
{
    public ElementPool()
    {
    }

    public override object GetInstance()
    {
        object instance = base.GetInstance();

        if (instance is IElement) (instance as IElement).onInstantiated();

        return instance;
    }

    public override strange.framework.api.IManagedList Add(object value)
    {
        // An int argument with a provider means create that many instances of poolType and add
        // each, so Add(3) adds three new elements; otherwise the value itself is added.
        if (value is int && instanceProvider != null)
        {
            int newInstanceCount = (int)value;
            for (int iInstance = 0; iInstance < newInstanceCount; iInstance++)
            {
                object newInstance = instanceProvider.GetInstance(poolType);
                base.Add(newInstance);
            }
        }
        else
        {
            base.Add(value);
        }
        return this;
    }
}

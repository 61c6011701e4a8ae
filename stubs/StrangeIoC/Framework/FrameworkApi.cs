// Stand-in for StrangeIoC's strange.framework.api (IInstanceProvider, IManagedList): only what the game uses.
using System;

namespace strange.framework.api
{
    public interface IInstanceProvider
    {
        T GetInstance<T>();
        object GetInstance(Type key);
    }

    public interface IManagedList
    {
        IManagedList Add(object value);
    }
}

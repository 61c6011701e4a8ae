// Stand-in for StrangeIoC's strange.extensions.pool.api (IPool, IPool<T>, PoolInflationType): only what the game uses.
using strange.framework.api;

namespace strange.extensions.pool.api
{
    public interface IPool : IManagedList
    {
        IInstanceProvider instanceProvider { get; set; }
        PoolInflationType inflationType { get; set; }
        object GetInstance();
        void ReturnInstance(object value);
    }

    public interface IPool<T> : IPool
    {
        new T GetInstance();
    }

    public enum PoolInflationType
    {
        // An empty pool makes one new instance.
        INCREMENT,
        // An empty pool makes as many new instances as it holds (at least one).
        DOUBLE,
    }
}

// Stand-in for StrangeIoC's strange.extensions.context.api (IContext, ContextKeys, ContextStartupFlags, ICrossContextCapable): only what the game uses.
namespace strange.extensions.context.api
{
    public interface IContext
    {
        // A View asks its context to inject it; until the context has started it waits in the context's queue.
        void AddView(object view);
        void RemoveView(object view);
        // The context's view is destroyed: its own singletons are deconstructed; cross-context ones live on.
        void OnRemove();
    }

    public enum ContextKeys
    {
        CONTEXT_VIEW,
    }

    public enum ContextStartupFlags
    {
        AUTOMATIC,
    }

    public interface ICrossContextCapable
    {
        // From now on the child context sees every binding that this context's family binds CrossContext().
        void AssignCrossContext(ICrossContextCapable childContext);
    }
}

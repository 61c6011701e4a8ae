// Stand-in for StrangeIoC's strange.extensions.injector.api (IInjectionBinder, IInjectionBinding): only what the game calls.
namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjectionBinding Bind<T>();
        T GetInstance<T>();
        T GetInstance<T>(object name);
    }

    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();
        IInjectionBinding ToValue(object value);
        IInjectionBinding ToSingleton();
        IInjectionBinding ToName(object name);
        IInjectionBinding CrossContext();
    }
}

/*
 * Supplies IElement instances from the injection binder, always using the ElementType given at
 * construction as the binding name, whatever type is requested; without a binder it returns null.
 */
using strange.extensions.injector.api;

internal class ElementInstanceProvider : strange.framework.api.IInstanceProvider
{
    private IInjectionBinder injectionBinder;
    private ElementType elementType;

    public ElementInstanceProvider(ElementType elementType, IInjectionBinder injectionBinder)
    {
        this.elementType = elementType;
        this.injectionBinder = injectionBinder;
    }

    public T GetInstance<T>()
    {
        return (T)GetInstance(typeof(T));
    }

    /// <summary>
    /// The key is ignored; only the stored element type picks the binding.
    /// </summary>
    public object GetInstance(System.Type key)
    {
        IElement instance = null;
        
        if (injectionBinder != null)
        {
            instance = injectionBinder.GetInstance<IElement>(elementType);
        }

        return instance;
    }
}

// Stand-in for StrangeIoC's injection binder and bindings: a small working injector written from the game's calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder : IInjectionBinder
    {
        private const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MAX_DEPTH = 100;

        private static readonly ConcurrentDictionary<Type, Injectable> injectables = new ConcurrentDictionary<Type, Injectable>();

        private readonly List<InjectionBinding> bindings = new List<InjectionBinding>();
        private int depth;

        // The binder that holds the CrossContext() bindings, shared by every context assigned to the same cross context.
        public InjectionBinder crossContextBinder { get; set; }

        public IInjectionBinding Bind<T>()
        {
            InjectionBinding binding = new InjectionBinding(this, typeof(T));
            bindings.Add(binding);
            return binding;
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T), null);
        }

        public T GetInstance<T>(object name)
        {
            return (T)GetInstance(typeof(T), name);
        }

        // Resolves a binding of this binder (the latest one wins), else one of the cross context; the instance is made
        // and injected by this binder, so that it also gets what only this context binds.
        public object GetInstance(Type type, object name)
        {
            InjectionBinding binding = findBinding(type, name);
            if (binding == null)
            {
                // Nothing bound throws InvalidOperationException in this stub, unlike StrangeIoC,
                // whose injector reports a missing binding with its own InjectionException.
                throw new InvalidOperationException(name == null
                    ? string.Format("Injection: nothing is bound to {0}.", type.FullName)
                    : string.Format("Injection: nothing is bound to {0} with the name {1}.{2}.", type.FullName, name.GetType().Name, name));
            }

            if (++depth > MAX_DEPTH)
            {
                depth = 0;
                throw new InvalidOperationException(string.Format("Injection: endless chain of new instances while making {0} (a non-singleton that needs itself?).", type.FullName));
            }
            try
            {
                return instantiate(binding);
            }
            finally
            {
                if (depth > 0)
                {
                    depth--;
                }
            }
        }

        // Sets the [Inject] properties of target, then calls its [PostConstruct] methods (base class first).
        public void Inject(object target)
        {
            Injectable injectable = injectables.GetOrAdd(target.GetType(), analyse);
            foreach (InjectionPoint point in injectable.points)
            {
                if (point.setter == null)
                {
                    throw new InvalidOperationException(string.Format("Injection: {0}.{1} has [Inject] but no setter.", target.GetType().FullName, point.propertyName));
                }
                object value = GetInstance(point.type, point.name);
                call(() => point.setter.SetValue(target, value));
            }
            foreach (MethodInfo method in injectable.postConstructs)
            {
                call(() => method.Invoke(target, null));
            }
        }

        // A View is injected once, by the first context that asks for it or that it registers with.
        public void InjectView(View view)
        {
            if (!view.injected)
            {
                view.injected = true;
                Inject(view);
            }
        }

        public void Deconstruct(object target)
        {
            Injectable injectable = injectables.GetOrAdd(target.GetType(), analyse);
            foreach (MethodInfo method in injectable.deconstructs)
            {
                call(() => method.Invoke(target, null));
            }
        }

        // Called when the context is removed: the singletons of its own bindings are done with; cross-context ones live on.
        public void DeconstructSingletons()
        {
            foreach (InjectionBinding binding in bindings)
            {
                if (binding.isSingleton && !binding.isCrossContext && !binding.hasValue && binding.singleton != null)
                {
                    object instance = binding.singleton;
                    binding.singleton = null;
                    Deconstruct(instance);
                }
            }
        }

        internal void addCrossContext(InjectionBinding binding)
        {
            if (crossContextBinder == null)
            {
                throw new InvalidOperationException(string.Format("Injection: {0} is bound CrossContext() but the context has no cross context.", binding.keyType.FullName));
            }
            if (!crossContextBinder.bindings.Contains(binding))
            {
                crossContextBinder.bindings.Add(binding);
            }
        }

        private InjectionBinding findBinding(Type type, object name)
        {
            for (int i = bindings.Count - 1; i >= 0; i--)
            {
                if (bindings[i].matches(type, name))
                {
                    return bindings[i];
                }
            }
            if (crossContextBinder != null && crossContextBinder != this)
            {
                return crossContextBinder.findBinding(type, name);
            }
            return null;
        }

        private object instantiate(InjectionBinding binding)
        {
            if (binding.hasValue)
            {
                return binding.value;
            }
            if (binding.isSingleton && binding.singleton != null && !isDestroyed(binding.singleton))
            {
                return binding.singleton;
            }

            Type type = binding.valueType ?? binding.keyType;
            object instance;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Components live in the scene: the bound one is found there (made only if missing). A View found before
                // its Awake is injected now, so that it is ready whatever the order of the scene's Awakes.
                instance = findComponent(type);
                if (binding.isSingleton)
                {
                    binding.singleton = instance;
                }
                if (instance is View view)
                {
                    InjectView(view);
                }
                else
                {
                    Inject(instance);
                }
                return instance;
            }

            instance = construct(type);
            if (binding.isSingleton)
            {
                // Kept before injecting so that singletons that need each other get the same instance.
                binding.singleton = instance;
            }
            Inject(instance);
            return instance;
        }

        private object construct(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InvalidOperationException(string.Format("Injection: cannot make {0}: it is abstract; bind it To<a class>().", type.FullName));
            }
            ConstructorInfo constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                return Activator.CreateInstance(type);
            }
            object[] arguments = constructor.GetParameters().Select(p => GetInstance(p.ParameterType, null)).ToArray();
            object instance = null;
            call(() => instance = constructor.Invoke(arguments));
            return instance;
        }

        private static object findComponent(Type type)
        {
            // This stub looks a bound Component type up in the scene with FindObjectOfType, or
            // adds it to a new GameObject, whereas StrangeIoC's injector does not search the scene
            // for bound types.
            UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(type);
            if (found != null)
            {
                return found;
            }
            return new GameObject(type.Name).AddComponent(type);
        }

        private static bool isDestroyed(object instance)
        {
            return instance is UnityEngine.Object unityObject && unityObject == null;
        }

        private static void call(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static Injectable analyse(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }

            // An overridden property counts once: the most derived [Inject] and the most derived setter win.
            Dictionary<(Type, string), InjectionPoint> points = new Dictionary<(Type, string), InjectionPoint>();
            List<InjectionPoint> order = new List<InjectionPoint>();
            HashSet<(Type, int)> postConstructKeys = new HashSet<(Type, int)>();
            HashSet<(Type, int)> deconstructKeys = new HashSet<(Type, int)>();
            Injectable injectable = new Injectable();

            foreach (Type t in chain)
            {
                foreach (PropertyInfo property in t.GetProperties(DECLARED))
                {
                    MethodInfo accessor = property.GetMethod ?? property.SetMethod;
                    if (accessor == null || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    (Type, string) key = (accessor.GetBaseDefinition().DeclaringType, property.Name);
                    if (!points.TryGetValue(key, out InjectionPoint point))
                    {
                        point = new InjectionPoint { propertyName = property.Name, type = property.PropertyType };
                        points.Add(key, point);
                        order.Add(point);
                    }
                    InjectAttribute attribute = property.GetCustomAttribute<InjectAttribute>(false);
                    if (attribute != null)
                    {
                        point.injected = true;
                        point.name = attribute.name;
                    }
                    if (property.SetMethod != null)
                    {
                        point.setter = property;
                    }
                }

                foreach (MethodInfo method in t.GetMethods(DECLARED))
                {
                    MethodInfo baseDefinition = method.GetBaseDefinition();
                    (Type, int) key = (baseDefinition.DeclaringType, baseDefinition.MetadataToken);
                    if (method.IsDefined(typeof(PostConstructAttribute), false) && postConstructKeys.Add(key))
                    {
                        injectable.postConstructs.Add(method);
                    }
                    if (method.IsDefined(typeof(DeconstructAttribute), false) && deconstructKeys.Add(key))
                    {
                        injectable.deconstructs.Add(method);
                    }
                }
            }

            injectable.points.AddRange(order.Where(p => p.injected));
            return injectable;
        }

        private sealed class InjectionPoint
        {
            public string propertyName;
            public Type type;
            public bool injected;
            public object name;
            public PropertyInfo setter;
        }

        private sealed class Injectable
        {
            public readonly List<InjectionPoint> points = new List<InjectionPoint>();
            public readonly List<MethodInfo> postConstructs = new List<MethodInfo>();
            public readonly List<MethodInfo> deconstructs = new List<MethodInfo>();
        }
    }

    public class InjectionBinding : IInjectionBinding
    {
        private readonly InjectionBinder binder;
        private readonly List<object> names = new List<object>();

        internal InjectionBinding(InjectionBinder binder, Type keyType)
        {
            this.binder = binder;
            this.keyType = keyType;
        }

        public Type keyType { get; }
        public Type valueType { get; private set; }
        public object value { get; private set; }
        public bool hasValue { get; private set; }
        public bool isSingleton { get; private set; }
        public bool isCrossContext { get; private set; }
        internal object singleton { get; set; }

        public IInjectionBinding To<T>()
        {
            if (!keyType.IsAssignableFrom(typeof(T)))
            {
                throw new InvalidOperationException(string.Format("Injection: {0} cannot be bound to {1}.", keyType.FullName, typeof(T).FullName));
            }
            valueType = typeof(T);
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            this.value = value;
            hasValue = true;
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            isSingleton = true;
            return this;
        }

        // A binding may take several names; each resolves to this binding (and so to the same singleton).
        public IInjectionBinding ToName(object name)
        {
            names.Add(name);
            return this;
        }

        public IInjectionBinding CrossContext()
        {
            isCrossContext = true;
            binder.addCrossContext(this);
            return this;
        }

        internal bool matches(Type type, object name)
        {
            if (type != keyType)
            {
                return false;
            }
            return name == null ? names.Count == 0 : names.Any(n => Equals(n, name));
        }
    }
}

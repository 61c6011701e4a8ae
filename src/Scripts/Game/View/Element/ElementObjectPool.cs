/*
 * Pools element view GameObjects by element type. Each pool is backed by a provider that
 * instantiates a prefab loaded from Resources under prefab/. postConstruct must run first, since
 * it creates the default pool and the per-type pools; types without their own pool share the
 * default one. getInstance points the provider at the requested parent, takes an instance, tags
 * its view with the type and reparents it if needed. returnInstance finds the pool again from that
 * tag, so a view must come from getInstance before it is returned.
 */
using System.IO;
using UnityEngine;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using System.Collections.Generic;
using strange.framework.api;

public sealed class ElementObjectPool
{
    private Dictionary<ElementType, IPool<GameObject>> elementPoolMap;
    private IPool<GameObject> defaultPool;

    public ElementObjectPool()
    {
        elementPoolMap = new Dictionary<ElementType, IPool<GameObject>>(new ElementTypeComparer());
    }

    /// <summary>
    /// The StrangeIoC injector calls this after construction; no other code in this class creates
    /// pools.
    /// </summary>
    [PostConstruct]
    public void postConstruct()
    {
        defaultPool = createPool("element-default-view");

        addPool(ElementType.BOOSTER_STRIPE_VERTICAL, "element-booster-stripe-vertical-view");
        addPool(ElementType.BOOSTER_STRIPE_HORIZONTAL, "element-booster-stripe-horizontal-view");
        addPool(ElementType.BOOSTER_DIAGONALS, "element-booster-stripe-diagonal-view");
		addPool(ElementType.BOOSTER_SQUARE, "element-booster-square-view");
        addPool(ElementType.BOOSTER_SUPER_COLOR, "element-booster-rainbow-view");
        addPool(ElementType.BOOSTER_FLYER, "element-booster-flyer-view");

        addPool(ElementType.COLOR_FLOWER, "element-flower-color-view");
        addPool(ElementType.COLOR_CHANGING, "element-color-changing-view");

        addPool(ElementType.CAGE, "element-cage-view");
        addPool(ElementType.STEELCAGE, "element-steel-cage-view");
		addPool (ElementType.SINKER_TURTLE, "element-turtle-view");

        addPool(ElementType.BLOCKER_CHARGING_FLOWER, "element-charging-flower-view");
        addPool(ElementType.BLOCKER_BUSH, "element-bush-view");
        addPool(ElementType.BLOCKER_STONE, "element-stone-view");
        addPool(ElementType.SURPRISE_BOX, "element-surprise-box-view");
        addPool(ElementType.CLAM, "element-clam-view");
        addPool(ElementType.BEE, "element-bee-view");
        addPool(ElementType.BEE_HONEY, "element-honey-view");
        addPool(ElementType.JELLY, "element-jelly-view");
        addPool(ElementType.CHARGING_CRYSTAL, "element-charging-crystal-view");
        addPool(ElementType.ICE, "element-ice-view");
        addPool(ElementType.ICE_GENERATOR, "element-ice-generator-view");
        addPool(ElementType.BLOCKER_DJEMBE_DRUM, "element-djembe-drum-view");
        addPool(ElementType.EGG_NEST, "element-egg-nest-view");
        addPool(ElementType.EGG, "element-egg-view");
        addPool(ElementType.CHEST, "element-chest-view");
        addPool(ElementType.KAKAPO, "element-kakapo-view");

        addPool(ElementType.TORCH, "element-torch-view");
        addPool(ElementType.CALENDAR, "element-calendar-view");
        addPool(ElementType.CACTUS, "element-cactus-view");
        addPool(ElementType.CACTUS_FLOWER, "element-cactus-flower-view");
        addPool(ElementType.GEYSER, "element-geyser-view");
        addPool(ElementType.SPIDER, "element-spider-view");
        addPool(ElementType.SPIDER_PLANK, "element-spider-plank-view");

        addPool(ElementType.JELLY_CHAIN, "element-jelly-chain-view");
        addPool(ElementType.FRUIT_PLATE, "element-fruit-plate-view");
        addPool(ElementType.SPREADING_GRASS, "element-spreading-grass-view");
        addPool(ElementType.STONE_ROCK, "element-stone-rock-view");
        addPool(ElementType.BUTTERFLY, "element-butterfly-view");
        addPool(ElementType.PAPER_LANTERN_LAMP, "element-paper-lantern-view");
        addPool(ElementType.FIREFLY_JAR, "element-firefly-jar-view");
    }

    private IPool<GameObject> createPool(string resourceName)
    {
        QueuePool<GameObject> pool = new QueuePool<GameObject>();
        ResourceInstanceProvider provider = new ResourceInstanceProvider(resourceName);
        // The prefab is loaded here once, so every later instance from this pool is a copy of that
        // one prototype.
        provider.init();
        pool.instanceProvider = provider;
        // INCREMENT makes the pool create one new instance at a time when its queue is empty.
        pool.inflationType = PoolInflationType.INCREMENT;

        return pool;
    }

    private void addPool(ElementType elementType, string resourceName)
	{
        IPool<GameObject> pool = createPool(resourceName);
        // Dictionary.Add throws ArgumentException if a type is registered twice.
        elementPoolMap.Add(elementType, pool);
	}

    private IPool<GameObject> getPool(ElementType elementType)
    {
        IPool<GameObject> pool = null;
        // An unregistered type and a null entry both fall back to the default pool, so such views
        // share one prefab.
        if (!elementPoolMap.TryGetValue(elementType, out pool) || pool == null)
        {
            pool = defaultPool;
        }

        return pool;
    }

    public ElementViewAbstract getInstance(ElementType elementType, Transform parent)
    {
        ElementViewAbstract elementView = null;

        IPool<GameObject> pool = getPool(elementType);
        // The cast holds because createPool gives every pool a ResourceInstanceProvider. The
        // parent is set first so any newly created instance is instantiated directly under it.
        if(pool != null)
        {
            (pool.instanceProvider as ResourceInstanceProvider).setParent(parent);

            GameObject newInstance = pool.GetInstance();
            if (newInstance != null)
            {
                elementView = newInstance.GetComponent<ElementViewAbstract>();
                if (elementView != null)
                {
                    // Storing the type lets returnInstance pick the same pool the view came from.
                    elementView.SetElementType(elementType);
                }
                // An instance taken back out of the queue may still sit under an earlier parent,
                // so it is moved here.
                if (newInstance.transform != null && newInstance.transform.parent != parent)
                {
                    newInstance.transform.SetParent(parent);
                }
            }
        }

        return elementView;
    }

    public bool returnInstance(ElementViewAbstract elementView)
    {
        bool result = false;
        // Returns false only when the view or its GameObject is missing; otherwise the object goes
        // back to the pool of its stored type.
        if (elementView != null && elementView.gameObject != null)
        {
            IPool<GameObject> pool = getPool(elementView.ElementType);
            if (pool != null)
            {
                pool.ReturnInstance(elementView.gameObject);
                result = true;
            }
        }
        return result;
    }
}

/// <summary>
/// Creates pool instances by instantiating one prefab, loaded by name from Resources under prefab/,
/// under whichever parent was last set.
/// </summary>
class ResourceInstanceProvider : IInstanceProvider
{
    private string resourceName;
    private GameObject prototype;
    /// <summary>
    /// This parent applies to all later instantiations until setParent changes it; a null parent
    /// creates instances at the scene root.
    /// </summary>
    private Transform parentTransform;

    public ResourceInstanceProvider(string name)
    {
        resourceName = name;
        prototype = null;
        parentTransform = null;
    }

    public void init()
    {
        if (prototype == null)
        {
            string path = Path.Combine("prefab", resourceName);

            prototype = Resources.Load<GameObject>(path);
        }
    }

    public T GetInstance<T>()
    {
        // The generic version calls the non-generic one, which ignores the type key. Casting the
        // GameObject it returns to any T other than GameObject or a base type throws
        // InvalidCastException.
        return (T)GetInstance(typeof(T));
    }

    public void setParent(Transform transform)
    {
        parentTransform = transform;
    }

    public object GetInstance(System.Type key)
    {
        GameObject instance = null;
        // If the prefab failed to load, prototype stays null and null is returned, which
        // getInstance passes on as a null view.
        if (prototype != null)
        {
            instance = GameObject.Instantiate(prototype, parentTransform);
        }

        return instance;
    }
}

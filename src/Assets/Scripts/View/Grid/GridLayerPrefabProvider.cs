/*
 * Loads the layer-view prefab from Resources once after injection and exposes it; Prefab stays
 * null before then or if the load fails.
 */
using System.IO;
using UnityEngine;

public class GridLayerPrefabProvider
{

    private GameObject prefab;

    public GridLayerPrefabProvider()
    {
        prefab = null;
    }

    public GameObject Prefab
    {
        get
        {
            return prefab;
        }
    }

    [PostConstruct]
    public bool init()
    {
        string rawFileName = Path.Combine("prefab", "layer-view");
        prefab = Resources.Load<GameObject>(rawFileName);
        return prefab != null;
    }
}

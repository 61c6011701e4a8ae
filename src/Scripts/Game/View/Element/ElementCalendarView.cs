/*
 * Calendar element view that plays a pooled particle effect when destroyed. init fetches a pool
 * for destroyPrefab from the injected pool store, parented to the grid view, so calendars sharing
 * the prefab share one pool. startDestroying takes an instance, plays it at this position and
 * returns it to the pool when the effect completes. The element itself finishes destroying after
 * 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.pool.api;

public sealed class ElementCalendarView : ElementViewAbstract
{
    [SerializeField]
    Image skin;
    [SerializeField]
    ElementDestroyView destroyPrefab;
    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }
    [Inject]
    public ElementDestroyViewPoolStore elementDestroyViewPoolStore { get; set; }
    IPool<GameObject> elementDestroyViewPool;

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        ResetSkin(elementData);
        elementDestroyViewPool = elementDestroyViewPoolStore.GetPool(destroyPrefab, gridView.transform);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetSkin(elementData);
        base.onChanged(elementData);
    }

    void PlayDestruction()
    {
        if (elementDestroyViewPool != null)
        {
            GameObject instance = elementDestroyViewPool.GetInstance();
            if (instance != null)
            {
                instance.transform.position = transform.position;
                ElementDestroyView destroyView = instance.GetComponent<ElementDestroyView>();
                if(destroyView != null)
                {
                    destroyView.Play();
                    // The callback fires only after ElementDestroyView has seen its particle
                    // system playing and then no longer alive, so the instance goes back to the
                    // pool after the effect ends.
                    destroyView.OnComplete(delegate
                    {
                        elementDestroyViewPool.ReturnInstance(instance);
                    });
                }
            }
        }
    }

    void SetSkin(Sprite sprite)
    {
        if (skin != null)
        {
            // A null sprite hides the image instead of drawing an empty one.
            skin.enabled = sprite != null;
            skin.sprite = sprite;
        }
    }
    void ResetSkin(ElementData elementData)
    {
    }

    public override void startDestroying()
    {
        PlayDestruction();
        Invoke("onFinishDestroying", 0.1f);
    }

}

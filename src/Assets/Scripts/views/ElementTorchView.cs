/*
 * Shows the torch's flame particles only while its charge is zero and hides them for any positive
 * charge; a negative charge or a missing skin image leaves them as they are.
 */
using UnityEngine;
using UnityEngine.UI;


public sealed class ElementTorchView : ElementViewAbstract
{

    [SerializeField]
    public Image skin;

    public ParticleSystem[] psFlames;
    
    private void ResetView(ElementData elementData)
    {
        if (skin != null && elementData.charge >= 0)
        {
            if (elementData.charge == 0)
                for (int i = 0; i < psFlames.Length; i++)
                    psFlames[i].gameObject.SetActive(true);
            else
                for (int i = 0; i < psFlames.Length; i++)
                    psFlames[i].gameObject.SetActive(false);
        }
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    /// <summary>
    /// Flames go off before base.startDestroying, which tells the grid the removal is finished.
    /// </summary>
    public override void startDestroying()
    {
        for (int i = 0; i < psFlames.Length; i++)
            psFlames[i].gameObject.SetActive(false);
        base.startDestroying();
    }
}

/*
 * Game-over popup: retry only hides it, while cancel rolls the level back in the model before the
 * base popup cancel runs.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class GameOverView : PopupView
{
    [Inject]
    public ModelInterface modelInterface { get; set; }

    public void OnRetry()
    {
        Hide();
    }

    public override void OnCancel(DG.Tweening.TweenCallback callback)
    {
        modelInterface.rollbackLevel();
        base.OnCancel(callback);
    }
}

/*
 * Closes popups from the top of the shared stack: one when dismissAll is false, otherwise all.
 * Destroyed entries are popped and skipped without counting as the one closed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class PopupDismissCommand
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }

    [Inject]
    public Stack<PopupView> popups { get; set; }

    public void Execute(bool dismissAll)
    {
        while (popups.Count > 0)
        {
            PopupView popupView = popups.Pop();
            if (popupView)
            {
                popupView.Hide(null);
                if (!dismissAll)
                {
                    break;
                }
            }
        }
    }
}

using System.Collections;
using UnityEngine;
using strange.extensions.context.impl;

public abstract class LevelMapCommandAbstract
{
    // runs on the context view of the scene that is loaded now
    protected Coroutine StartCoroutine(IEnumerator routine)
    {
        ContextView contextView = Object.FindObjectOfType<ContextView>();
        return contextView != null ? contextView.StartCoroutine(routine) : null;
    }
}

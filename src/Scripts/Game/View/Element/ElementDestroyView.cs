/*
 * Wraps the particle system on the same GameObject and reports each time a play has finished.
 * Update waits until the system is seen playing, then until IsAlive turns false, and then calls
 * the registered callback. OnComplete replaces any earlier callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class ElementDestroyView: MonoBehaviour
{
    ParticleSystem ps;
    private Action onComplete = null;
    private bool completeIsOnStop = false;
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Play() {
        if (ps != null)
        {
            ps.Play();    
        }
    }

    public void OnComplete(Action action)
    {
        this.onComplete = action;
    }

    public void Update() {
        if (ps != null)
        {
            if (completeIsOnStop)
            {
                if (!ps.IsAlive()) {
                    completeIsOnStop = false;
                    if (onComplete != null) {
                        onComplete();
                    }
                }
            }else
                if(ps.isPlaying)
                    completeIsOnStop = true;
        }
    }
}

// Stand-in for StrangeIoC's strange.extensions.mediation.impl.View: a MonoBehaviour that its context injects when it awakes.
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour
    {
        internal bool injected;

        protected virtual void Awake()
        {
            Context.registerView(this);
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            Context.unregisterView(this);
        }
    }
}

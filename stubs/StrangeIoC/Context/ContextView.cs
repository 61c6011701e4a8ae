// Stand-in for StrangeIoC's ContextView: the MonoBehaviour that makes a context (the game does it in Awake) and removes it when destroyed.
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        public IContext context { get; set; }

        protected virtual void OnDestroy()
        {
            if (context != null)
            {
                context.OnRemove();
            }
        }
    }
}
